/*
 * Backs a WPF window that reports the detected OpenGL version and swaps which of two preset files
 * is active beside the executable. Construction runs InitCommon, which reads the version, shows it
 * through DetectResult and preselects a preset by comparing the version against 1.5. UI events
 * then change that selection through the internal Exec overload. ExecCommand runs the private
 * Exec, which wraps DoDeployAndSucceed in a wait cursor and turns exceptions into Error text.
 * Deployment copies files in a fixed order inside the folder returned by GetMyFolder, and every
 * bound property raises PropertyChanged through NotifyPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using GarbeLia.Properties;

namespace GarbeLia.EnvChecker.ViewModels
{
    public enum SwitcherMode
    {
        MODE_AUTO,

        MODE_MANUAL,
    }

    /// <summary>
    /// The cast in InitCommon depends on this order: OPENGL_OVER15 must stay 0 and OPENGL_UNDER15
    /// must stay 1.
    /// </summary>
    public enum ManualOpenGLVer
    {
        OPENGL_OVER15,

        OPENGL_UNDER15,
    }

    public sealed class MainWindowViewModel : INotifyPropertyChanged
    {
        public MainWindowViewModel()
        {
            InitCommon();
        }

#pragma warning disable SA1514

        /// <summary>
        /// All four names are resolved in the executable's folder. The default file is the active
        /// one that deployment overwrites, the temp file gets a copy of it before each overwrite,
        /// and the over file is also filled on a first deploy when it is missing.
        /// </summary>
        private static readonly string ModeOverFilename = "opengl1.5-over.ffp";
        private static readonly string ModeUnderFilename = "opengl1.5-under.ffp";
        private static readonly string ModeBackupFilename = "opengl1.5-default.ffp";
        private static readonly string ModeTempFilename = "opengl1.5-temp.ffp";
        /// <summary>
        /// Searched for inside the OriginalFilename version field of the active file to tell which
        /// preset is in place.
        /// </summary>
        private static readonly string OpenGLLibPattern = "software opengl";

#pragma warning restore SA1514

        /// <summary>
        /// Versions strictly below 1.5 select the under preset, so 1.5 itself counts as over.
        /// </summary>
        private static readonly Version OpenGLBoundary = new Version(1, 5);

        public event PropertyChangedEventHandler PropertyChanged;

        public string InitAppNoteAboutCloseRunnningAppMsg
        {
            get
            {
                return String.Format(GarbeLia.Properties.Resources.InitAppNoteAboutCloseRunnningApp, AppInfo.AppName);
            }
        }

        public SwitcherMode MyMode
        {
            get
            {
                return this.mode;
            }

            set
            {
                this.mode = value;
                this.NotifyPropertyChanged(nameof(this.MyMode));
            }
        }

        public ManualOpenGLVer ManualOpenGLVer
        {
            get
            {
                return this.manualOpenGLVer;
            }

            set
            {
                this.manualOpenGLVer = value;
                this.NotifyPropertyChanged(nameof(this.ManualOpenGLVer));
            }
        }

        public string DetectResult
        {
            get
            {
                return this.detectResult;
            }

            private set
            {
                this.detectResult = value;
                this.NotifyPropertyChanged(nameof(this.DetectResult));
            }
        }

        public string DetectError
        {
            get
            {
                return this.detectError;
            }

            private set
            {
                this.detectError = value;
                this.NotifyPropertyChanged(nameof(this.DetectError));
            }
        }

        public string Error
        {
            get
            {
                return this.error;
            }

            private set
            {
                this.error = value;
                this.NotifyPropertyChanged(nameof(this.Error));
            }
        }

        public string FinishedMessage
        {
            get
            {
                return this.finishedMessage;
            }

            private set
            {
                this.finishedMessage = value;
                this.NotifyPropertyChanged(nameof(this.FinishedMessage));
            }
        }

        public bool ShowResultMessage
        {
            get
            {
                return this.showResultMessage;
            }

            private set
            {
                this.showResultMessage = value;
                this.NotifyPropertyChanged(nameof(this.ShowResultMessage));
            }
        }

        public bool ShowExecuteButton
        {
            get
            {
                return this.showExecuteButton;
            }
        }

        /// <summary>
        /// Kept private so only a successful deploy hides the execute button, and only a new
        /// selection shows it again.
        /// </summary>
        private void SetShowExecuteButton(bool value)
        {
            this.showExecuteButton = value;
            this.NotifyPropertyChanged(nameof(this.ShowExecuteButton));
        }

        // ===============================
        // Command
        // ===============================

        public ICommand CloseCommand
        {
            get
            {
                // Created on first access and cached, so bindings always get the same command
                // instance; it can always execute.
                return this.closeCommand ?? (this.closeCommand = new DelegateCommand(arg =>
                {
                    Application.Current.Shutdown();
                }, (arg) =>
                {
                    return true;
                }));
            }
        }

        public ICommand ExecCommand
        {
            get
            {
                // With arg typed as object, overload resolution picks the private Exec(object)
                // that deploys, not the internal Exec(Addattr) used for UI events.
                return this.execCommand ?? (this.execCommand = new DelegateCommand(arg =>
                {
                    this.Exec(arg);
                }, (arg) =>
                {
                    return true;
                }));
            }
        }

        private string GetMyFolder()
        {
            // Caches the directory of the executing assembly on the first call, because all preset
            // files are looked up beside the executable.
            if (string.IsNullOrWhiteSpace(this.myFolderPath))
            {
                var filepath = Assembly.GetExecutingAssembly().Location;
                this.myFolderPath = Path.GetDirectoryName(filepath);
            }

            return this.myFolderPath;
        }

        // ===============================
        // Internal
        // ===============================

        /// <summary>
        /// init at start and change combo-box Auto
        /// </summary>
        protected void InitCommon()
        {
            try
            {
                // Any version string that Version cannot parse throws at the constructor below and
                // falls to the catch. DetectResult has already been set by then, and
                // ManualOpenGLVer stays unchanged.
                var verStr = AppInfo.GetOpenGLVersion();
                var resultText = String.Format(GarbeLia.Properties.Resources.YourOpenGLverIs, verStr);
                this.DetectResult = resultText;

                Version verObj = new Version(verStr);
                // For example, "1.4" compares true, so short2yes is 1 and the cast gives
                // OPENGL_UNDER15, while "2.1" gives 0 and OPENGL_OVER15.
                var short2yes = Convert.ToInt32(verObj < OpenGLBoundary);
                this.ManualOpenGLVer = (ManualOpenGLVer)short2yes;
            }
            catch (Exception)
            {
                this.DetectError = GarbeLia.Properties.Resources.ErrorOnDetectOpenGL;
            }
        }

        private void Exec(object arg)
        {
            // The previous cursor is saved and then restored after the try block, which is always
            // reached because every catch handles its exception without rethrowing.
            Cursor prevInitCursor = Application.Current.MainWindow.Cursor;
            Application.Current.MainWindow.Cursor = Cursors.Wait;

            try
            {
                this.DoDeployAndSucceed();
                this.ShowResultMessage = true;
            }
            catch (FileNotFoundException fnfEx)
            {
                // fnfEx.FileName names the file that File.Copy could not find, and it is shown on
                // its own line under the message.
                this.Error = GarbeLia.Properties.Resources.ErrorFileNotFound + Environment.NewLine + fnfEx.FileName;
                this.ShowResultMessage = true;
            }
            catch (IOException)
            {
                // An IO failure gets a specific message only when one of the other apps is
                // running; otherwise Error keeps its previous value.
                if (AppInfo.IsApp3Runnning() || AppInfo.IsApp2Runnning())
                {
                    this.Error = String.Format(
                        GarbeLia.Properties.Resources.WarnInitAppCauseRunnningApp,
                        AppInfo.AppName);
                }

                this.ShowResultMessage = true;
            }
            catch (Exception)
            {
                // Keeps any earlier message instead of overwriting it with the generic one.
                if (string.IsNullOrEmpty(this.Error))
                {
                    this.Error = GarbeLia.Properties.Resources.ErrorFailedUnknown;
                }

                this.ShowResultMessage = true;
            }

            Application.Current.MainWindow.Cursor = prevInitCursor;
        }

        private void DoDeployAndSucceed()
        {
            // When either app is running, a message box warns the user and then five seconds pass
            // before any file is touched, and this thread is blocked the whole time.
            if (AppInfo.IsApp3Runnning() || AppInfo.IsApp2Runnning())
            {
                MfMsgBox mf = new MfMsgBox();
                mf.LimitTimeButton();
                mf.ShowMessage();

                System.Threading.Thread.Sleep(5000); // wait 5 seconds.
            }

            // If the over file is missing and the active default file currently holds the over
            // preset, that preset is first copied out so it can still be selected later. This copy
            // does not overwrite, so it throws if the target already exists.
            var backupFile = System.IO.Path.Combine(this.GetMyFolder(), ModeOverFilename);
            if (!File.Exists(backupFile))
            {
                if (this.IsPresetFileOpenGLover15())
                {
                    File.Copy(
                        System.IO.Path.Combine(this.GetMyFolder(), ModeBackupFilename),
                        System.IO.Path.Combine(this.GetMyFolder(), ModeOverFilename));
                }
            }

            // The active file is copied to temp before it is replaced, and overwrite: true lets
            // repeated deploys replace the previous temp copy.
            File.Copy(
                System.IO.Path.Combine(this.GetMyFolder(), ModeBackupFilename),
                System.IO.Path.Combine(this.GetMyFolder(), ModeTempFilename),
                overwrite: true);

            // The chosen preset replaces the active default file. If its source is absent,
            // File.Copy throws FileNotFoundException, which Exec then reports.
            var selectedSourceFilename = this.ManualOpenGLVer == ManualOpenGLVer.OPENGL_UNDER15 ? ModeUnderFilename : ModeOverFilename;
            var selectedPath = Path.Combine(this.GetMyFolder(), selectedSourceFilename);
            File.Copy(
                selectedPath,
                Path.Combine(this.GetMyFolder(), ModeBackupFilename),
                overwrite: true);

            // The success text is chosen by inspecting the file just written, not by reading the
            // selection.
            var finishMsg = this.IsPresetFileOpenGLover15() ? GarbeLia.Properties.Resources.SuccessMessageOver15 : GarbeLia.Properties.Resources.SuccessMessageUnder15;
            this.FinishedMessage = String.Format(GarbeLia.Properties.Resources.SuccessMessageBase, finishMsg);

            // Clearing Error matters because the generic catch in Exec only fills an Error that is
            // empty.
            this.Error = string.Empty;

            // Hides the button until a UI event calls the internal Exec overload.
            this.SetShowExecuteButton(false);
        }

        private bool IsPresetFileOpenGLover15()
        {
            var activeBackupFilepath = Path.Combine(this.GetMyFolder(), ModeBackupFilename);
            // Reads the Win32 version resource of the active file, which supplies
            // OriginalFilename.
            var activeFile = FileVersionInfo.GetVersionInfo(activeBackupFilepath);

            var fileDescription = activeFile.OriginalFilename;
            // IndexOf returns -1 when the pattern is absent, so the method returns true unless the
            // pattern appears after the first character.
            if (0 < fileDescription.IndexOf(OpenGLLibPattern))
            {
                // CASE: OpenGL(Not GDI) is applied now
                return false;
            }

            return true;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // The event is null when nothing is subscribed, and in that case raising it is
            // skipped.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Handles UI events and updates the selection; the execute command deploys it. The execute
        /// button shows again, so a new selection can be deployed after an earlier one.
        /// </summary>
        internal void Exec(Addattr arg1)
        {
            switch (arg1)
            {
                case Addattr.MAIN_COMBO_MANUAL_MODE_CHANGED:
                    // Rerunning detection resets the selection to match the detected version.
                    this.InitCommon();
                    break;

                case Addattr.MAIN_MODE_SELECT_RadioBtn_OVER:
                    this.ManualOpenGLVer = ManualOpenGLVer.OPENGL_OVER15;
                    break;

                case Addattr.MAIN_MODE_SELECT_RadioBtn_UNDER:
                    this.ManualOpenGLVer = ManualOpenGLVer.OPENGL_UNDER15;
                    break;
            }

            // Runs for every event, including values not matched above, so the execute button is
            // shown again.
            this.SetShowExecuteButton(true);
        }

        private SwitcherMode mode;
        /// <summary>
        /// The constructor replaces this value when detection succeeds.
        /// </summary>
        private ManualOpenGLVer manualOpenGLVer = ManualOpenGLVer.OPENGL_OVER15;

        private string detectResult;
        private string detectError;
        private string error;
        private string finishedMessage;
        private bool showResultMessage;
        /// <summary>
        /// Starts true so the first deploy is possible before any UI event.
        /// </summary>
        private bool showExecuteButton = true;

        private ICommand closeCommand;
        private ICommand execCommand;

        private string myFolderPath;
    }
}
