/*
 * Base window that hosts a GarbeLiaViewer. It opens a book either from the startup arguments once
 * the window has loaded or from a file dropped on it. If ViewerInstanceManager reports the file is
 * already open, that existing window is activated instead. Books whose reading limit has passed
 * are blocked. The window also switches between its normal frame and a borderless, topmost,
 * maximized full-screen mode, and gives the viewer a restore command only while in full screen. A
 * nested view model is the DataContext. Subclasses call BindViewer before the window loads,
 * because opening, full screen and the Tool handlers all use _Viewer.
 */
using GarbeLia.Core.Library.Models;
using GalaSoft.MvvmLight.Command;
using GarbeLia.Two.ViewModel;
using GarbeLia.Viewer.Util.Windows;
using Info.GarbeLia.Database;
using Dalneto.Utils.Diagnostics;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;
using Trace = Dalneto.Utils.Diagnostics.Trace;

namespace GarbeLia.Core.Viewer
{
    public class ViewerWindow : WindowBase
    {
        #region WindowViewModel Class

        /// <summary>
        /// View model bound as the window's DataContext. It keeps the parent window so the Closing
        /// setter can change that window's cursor.
        /// </summary>
        private sealed class WindowViewModel : ViewModelBase
        {
            #region Fields

            private ViewerWindow PARENT;

            private bool _IsFullScreen = false;

            private ICommand _FullScreenCommand;

            private ICommand _CloseCommand;

            private ICommand _CancelClosingCommand;

            private bool _Closing = false;

            private bool _ShowRightsExpired = false;

            private bool _IgnoreRightsExpired = false;

            /// <summary>
            /// Reading limit in seconds since the Unix epoch, copied from the library detail by
            /// IsReadingLimitExpired.
            /// </summary>
            private long _ReadingLimitDateTime = 0;

            #endregion Fields

            #region Constructors

            public WindowViewModel(ViewerWindow parent)
            {
                PARENT = parent;
            }

            #endregion Constructors

            #region Properties

            public bool IsFullScreen
            {
                get
                {
                    return _IsFullScreen;
                }
                set
                {
                    _IsFullScreen = value;
                    this.RaisePropertyChanged(() => IsFullScreen);
                }
            }

            public ICommand FullScreenCommand
            {
                get
                {
                    return _FullScreenCommand;
                }
                set
                {
                    _FullScreenCommand = value;
                    this.RaisePropertyChanged(() => FullScreenCommand);
                }
            }

            public ICommand CloseCommand
            {
                get
                {
                    return _CloseCommand ?? (_CloseCommand = new RelayCommand(() =>
                    {
                        _CancelClosingCommand.Execute(null);
                    }));
                }
            }

            public ICommand CancelClosingCommand
            {
                get
                {
                    return _CancelClosingCommand ?? (_CancelClosingCommand = new RelayCommand(() =>
                    {
                        Closing = false;
                    }));
                }
            }

            public bool Closing
            {
                get
                {
                    return _Closing;
                }
                // True shows the wait cursor on the parent window. False clears the override so
                // the default cursor returns.
                set
                {
                    _Closing = value;
                    if (_Closing)
                    {
                        PARENT.Cursor = Cursors.Wait;
                    }
                    else
                    {
                        PARENT.Cursor = null;
                    }
                    this.RaisePropertyChanged(() => Closing);
                }
            }

            public bool ShowRightsExpired
            {
                get
                {
                    return _ShowRightsExpired;
                }
                set
                {
                    _ShowRightsExpired = value;
                    this.RaisePropertyChanged(() => ShowRightsExpired);
                }
            }

            public bool IgnoreRightsExpired
            {
                get
                {
                    return _IgnoreRightsExpired;
                }
                set
                {
                    _IgnoreRightsExpired = value;
                    this.RaisePropertyChanged(() => IgnoreRightsExpired);
                }
            }

            public long ReadingLimitDateTime
            {
                get
                {
                    return _ReadingLimitDateTime;
                }
                set
                {
                    _ReadingLimitDateTime = value;
                    this.RaisePropertyChanged(() => ReadingLimitDateTime);
                }
            }

            #endregion Properties
        }

        #endregion WindowViewModel Class

        #region Fields

        /// <summary>
        /// The chrome that was in place before entering full screen, saved so SwitchNormalScreen
        /// can put it back.
        /// </summary>
        private WindowChrome _WindowChrome = null;

        private WindowViewModel UIData;

        /// <summary>
        /// Path of the book currently shown. It is unregistered from ViewerInstanceManager when
        /// another book replaces it or the window closes.
        /// </summary>
        private string _Path;

        private GarbeLiaViewer _Viewer;

        private ICommand _EnableSwitchFullScreenCommand;

        private ICommand _EnableRestoreFullScreenCommand;

        #endregion Fields

        #region Constructors

        public ViewerWindow()
        {
            UIData = new WindowViewModel(this);

            // The startup book opens once the window is loaded; a book dropped on it opens too.
            this.Loaded += Window_Loaded;
            this.Drop += OnDrop;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The viewer and the view model receive the same lazily created switch command. The
        /// StateChanged subscription keeps full-screen state in step with changes made outside
        /// these commands.
        /// </summary>
        protected void BindViewer(GarbeLiaViewer viewer)
        {
            _Viewer = viewer;
            _Viewer.SwitchFullScreenCommand = EnableSwitchFullScreenCommand;
            UIData.FullScreenCommand = EnableSwitchFullScreenCommand;

            this.DataContext = UIData;

            this.StateChanged += OnStateChanged;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Releases this window's claim on its current file with ViewerInstanceManager after
            // the base Closing handling has run.
            ViewerInstanceManager.UnregisterFile(_Path, false);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewerApp.GetStartupArgs() == null) return;

            // Uses the same filter as ViewerApp.GetStartupFile: the first argument that is not
            // blank and names an existing file.
            var path = ViewerApp.GetStartupArgs().Where(item => !string.IsNullOrWhiteSpace(item) && File.Exists(item)).FirstOrDefault();
            if (path == null) return;

            bool speech = false;
            string arg_speech = AppInfo.TextToSpeechArgument;
            foreach (var arg in ViewerApp.GetStartupArgs())
            {
                // Compares case-insensitively against every argument. For example, {"book.epub",
                // the speech argument in upper case} opens book.epub with speech on.
                if (string.Compare(arg_speech, arg, true) == 0)
                {
                    speech = true;
                    break;
                }
            }

            Open(path, speech);
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            if (e == null || e.Data == null) return;

            var paths = e.Data.GetData(DataFormats.FileDrop) as string[];
            // Only the first dropped path is used. Dropping the file that is already open does
            // nothing, and an empty drop reaches Open as null and stops there.
            if (paths == null || (_Path != null && _Path.Equals(paths.FirstOrDefault()))) return;

            Open(paths.FirstOrDefault(), false);
        }

        /// <summary>
        /// The order matters: first hand off to a window that already shows the path, then check
        /// the limit, register the new path, open it, and only then release the old path and
        /// remember the new one.
        /// </summary>
        private void Open(string path, bool speech)
        {
            if (string.IsNullOrWhiteSpace(path)) return;

            if (ViewerInstanceManager.ActivateExisting(path)) return;

            if (AppInfo.IsReadingLimitEnabled && IsReadingLimitExpired(path))
            {
                UIData.ShowRightsExpired = true;
                return;
            }

            ViewerInstanceManager.RegisterFile(path);
            _Viewer.Open(path, speech);
            ViewerInstanceManager.UnregisterFile(_Path, false);
            _Path = path;
        }

        /// <summary>
        /// Only library ids above zero are checked. The limit applies when the detail has a
        /// notification date or a limit set, and the current Unix seconds are compared with
        /// readingLimit. For example, with a limit of 5000, a time of 4999 is not expired, while
        /// 5000 is expired because the test is greater-or-equal.
        /// </summary>
        private bool IsReadingLimitExpired(string path)
        {
            int programId = ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(path);
            if (programId > 0)
            {
                LibraryProgramDetailWrapper detail = ViewModelLocator.GetViewerLibraryRepository().GetLibraryProgramDetail(programId);
                if (detail != null)
                {
                    if (detail.readingNotificationDate != 0L || detail.readingLimit != 0L)
                    {
                        TimeSpan elapsed = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        // Stored before the comparison, so the value is already set when Open
                        // shows the rights-expired state.
                        UIData.ReadingLimitDateTime = detail.readingLimit;
                        if ((long)elapsed.TotalSeconds >= detail.readingLimit)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                else
                {
                    Trace.Debug(TraceCode.Carrel, "Library program detail not found");
                }
            }
            return false;
        }

        /// <summary>
        /// Counts only when the window is both maximized and borderless, so an ordinary maximized
        /// window is not full screen.
        /// </summary>
        public bool IsFullScreen => WindowState == WindowState.Maximized && WindowStyle == WindowStyle.None;

        #region FullScreen

        private ICommand EnableSwitchFullScreenCommand => _EnableSwitchFullScreenCommand ?? (_EnableSwitchFullScreenCommand = new RelayCommand(() => SwitchFullScreen()));

        private ICommand EnableRestoreFullScreenCommand => _EnableRestoreFullScreenCommand ?? (_EnableRestoreFullScreenCommand = new RelayCommand(() => RestoreFullScreen()));

        private void SwitchFullScreen()
        {
            if (IsFullScreen)
            {
                SwitchNormalScreen();
            }
            else
            {
                SwitchMaximize();
            }
        }

        /// <summary>
        /// The window goes back to Normal before the border is removed and it is maximized again,
        /// so it re-maximizes with the borderless style. Topmost keeps it above other windows.
        /// </summary>
        private void SwitchMaximize()
        {
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowState = WindowState.Normal;
            this.WindowStyle = WindowStyle.None;
            this.WindowState = WindowState.Maximized;
            this.Topmost = true;

            // The chrome is saved and then removed so the full-screen window has no custom frame.
            // The viewer then gets the restore command.
            _WindowChrome = WindowChrome.GetWindowChrome(this);
            WindowChrome.SetWindowChrome(this, null);
            _Viewer.RestoreFullScreenCommand = EnableRestoreFullScreenCommand;
        }

        private void RestoreFullScreen()
        {
            SwitchNormalScreen();
        }

        /// <summary>
        /// Puts back the saved chrome if one was captured, then returns to a normal, resizable,
        /// bordered window and withdraws the viewer's restore command.
        /// </summary>
        private void SwitchNormalScreen()
        {
            if (_WindowChrome != null)
            {
                WindowChrome.SetWindowChrome(this, _WindowChrome);
            }
            this.Topmost = false;
            this.WindowState = WindowState.Normal;
            this.WindowStyle = WindowStyle.SingleBorderWindow;
            this.ResizeMode = ResizeMode.CanResizeWithGrip;
            _Viewer.RestoreFullScreenCommand = null;
        }

        #endregion FullScreen

        #region Tool

        /// <summary>
        /// Syncs the pinned state with the checkbox once it loads. A null IsChecked counts as
        /// unpinned.
        /// </summary>
        protected void Tool_Loaded(object sender, RoutedEventArgs e)
        {
            var tool = sender as CheckBox;
            if (tool == null) return;

            _Viewer.IsAppBarPinned = tool.IsChecked ?? false;
        }

        protected void Tool_Checked(object sender, RoutedEventArgs e)
        {
            _Viewer.IsAppBarPinned = true;
        }

        protected void Tool_Unchecked(object sender, RoutedEventArgs e)
        {
            _Viewer.IsAppBarPinned = false;
        }

        /// <summary>
        /// Hovering the tool opens the app bar. Closing it is left to the viewer.
        /// </summary>
        protected void Tool_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            _Viewer.IsAppBarOpened = true;
        }

        #endregion Tool

        #region Event

        /// <summary>
        /// Mirrors the actual window state after every change, including ones not made through
        /// SwitchFullScreen, and gives the viewer a restore command only while in full screen.
        /// </summary>
        private void OnStateChanged(object sender, EventArgs e)
        {
            UIData.IsFullScreen = IsFullScreen;
            _Viewer.RestoreFullScreenCommand = UIData.IsFullScreen ? this.EnableRestoreFullScreenCommand : null;
        }

        #endregion Event

        #endregion Methods
    }
}
