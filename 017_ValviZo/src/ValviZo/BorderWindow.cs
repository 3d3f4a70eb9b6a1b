/*
 * Hosts the application's chrome window and its view model. The view model holds the title, the
 * start and Cocos2d view visibility flags and a full screen flag for binding, while the window
 * switches between full screen, maximized and normal states. Going full screen removes the custom
 * WindowChrome and saves it in _wc, and each later restore or maximize puts it back. BindViewModel
 * has to be called after construction to attach the toggle command, set DataContext and subscribe
 * to StateChanged, which copies the window's IsFullScreen into the view model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;
using GalaSoft.MvvmLight;
using GarbeLia.Properties;
using GarbeLia.Two.ViewModel;
using ViewerSDK;

namespace ValviZo {
    public partial class BorderWindow : ChromeWindow {
        public class BorderWindowViewModel : ViewModelBase {
            BorderWindow parent;

            //フルスクリーン
            private bool _isFullScreen;
            public bool IsFullScreen {
                get { return _isFullScreen; }
                set {
                    _isFullScreen = value;
                    RaisePropertyChanged(() => IsFullScreen);
                }
            }

            private ICommand _fullScreenCommand;
            public ICommand FullScreenCommand {
                get { return _fullScreenCommand; }
                set {
                    _fullScreenCommand = value;
                    RaisePropertyChanged(() => FullScreenCommand);
                }
            }

            public BorderWindowViewModel(BorderWindow parent) {
                this.parent = parent;
            }

            bool _isStartViewVisible = true;
            public bool StartViewIsVisible {
                get { return _isStartViewVisible; }
                set {
                    _isStartViewVisible = value;
                    this.RaisePropertyChanged(() => StartViewIsVisible);
                }
            }

            bool _isCocos2dViewVisible = false;
            public bool Cocos2dViewIsVisible {
                get { return _isCocos2dViewVisible; }
                set {
                    _isCocos2dViewVisible = value;
                    this.RaisePropertyChanged(() => Cocos2dViewIsVisible);
                }
            }

            /// <summary>
            /// Holds LicenseChecker.AppName until SetTitle is first called; there is no setter, so
            /// SetTitle is the only way to change it and raise the change.
            /// </summary>
            private string _title = LicenseChecker.AppName;
            public string Title {
                get { return _title; }
            }
            private bool _isMaxUpdate = false;

            public void SetTitle(string title) {
                // Until the last page update has been reported, the title carries the
                // AnalyzingPage prefix: with the flag false, "Book" becomes AnalyzingPage followed
                // by "Book".
                if (this._isMaxUpdate) {
                    this._title = title;
                } else {
                    this._title = global::GarbeLia.Properties.Resources.AnalyzingPage + title;
                }
                RaisePropertyChanged(() => Title);
            }

            public void SetIsMaxUpdatePage(bool maxUpdate) {
                // The title is not refreshed here; the prefix only goes away on the next SetTitle
                // call.
                this._isMaxUpdate = maxUpdate;
                if (this.parent != null) {
                    // Both references are checked for null, so the flag is forwarded only when
                    // _uiwin exists.
                    if (this.parent._uiwin != null) {
                        this.parent._uiwin._vm.IsMaxUpdate = maxUpdate;
                    }
                }
            }

            public void SetMaxWindow(bool isMaxWindow, bool isFullScreen) {
                // While the window is full screen its state is left alone, so a maximize or
                // restore does not take it out of full screen.
                if (isFullScreen) {
                    return;
                }
                var parentwindow = this.parent;
                if (parentwindow == null) {
                    return;
                }
                if (isMaxWindow) {
                    parentwindow.Maximized();
                } else {
                    parentwindow.Restored();
                }
            }
        }

        private WindowChrome _wc;
        public BorderWindowViewModel ViewModel;

        public BorderWindow() {
            ViewModel = new BorderWindowViewModel(this);
        }

        protected void BindViewModel() {
            // The command is built once and cached in _fullScreenCommand, so binding again reuses
            // it.
            this.ViewModel.FullScreenCommand = this.CreateToggleFullScreenCommand();

            DataContext = ViewModel;
            // StateChanged fires on each WindowState change made in the methods below, and this is
            // how the view model's IsFullScreen keeps up with the window.
            StateChanged += OnStateChanged;
        }

        protected override void OnClosing(CancelEventArgs e) {
            base.OnClosing(e);
        }

        #region Cocos2d表示のための大きさ

        private double _cocos2dView_Width;
        public double Cocos2dView_Width {
            get { return _cocos2dView_Width; }
            set { _cocos2dView_Width = value; }
        }
        private double _cocos2dView_Height;
        public double Cocos2dView_Height {
            get { return _cocos2dView_Height; }
            set { _cocos2dView_Height = value; }
        }
        #endregion

        public void ShowCocos2dView() {
            ViewModel.Cocos2dViewIsVisible = true;
        }

        private bool _isFullScreen;
        public bool IsFullScreen {
            get { return _isFullScreen; }
            set { _isFullScreen = value; }
        }

        public ICommand CreateToggleFullScreenCommand() {
            return _fullScreenCommand ?? (_fullScreenCommand = new RelayCommand3(() => ExecuteFullScreen()));
        }

        public ICommand CreateWindowedCommand() {
            return _restoreCommand ?? (_restoreCommand = new RelayCommand3(() => ExecuteRestore()));
        }

        void ExecuteFullScreen() {
            if (IsFullScreen) {
                ExecuteRestore();
            }
            else {
                FullScreen();
            }
        }

        void FullScreen() {
            // Set before WindowState changes so that OnStateChanged already sees the new value.
            IsFullScreen = true;
            this.ResizeMode = ResizeMode.NoResize;
            // Going back to Normal and maximizing again after WindowStyle.None makes Windows
            // recompute the maximized bounds for a borderless window, so it covers the whole
            // screen.
            WindowState = WindowState.Normal;
            WindowStyle = WindowStyle.None;
            WindowState = WindowState.Maximized;
            //フルスクリーンだとカスタムのChrome消えるけど、Windowに対する設定は分からんかったので
            _wc = WindowChrome.GetWindowChrome(this);
            WindowChrome.SetWindowChrome(this, null);
        }

        void ExecuteRestore() {
            // Cleared first for the same reason as in FullScreen: the state change below triggers
            // OnStateChanged.
            IsFullScreen = false;
            // _wc stays null until FullScreen has run once, and in that case the current chrome is
            // left as it is.
            if (_wc != null) {
                WindowChrome.SetWindowChrome(this, _wc);
            }
            WindowState = WindowState.Normal;
            WindowStyle = WindowStyle.SingleBorderWindow;
            this.ResizeMode = ResizeMode.CanResizeWithGrip;
        }

        private void Maximized() {
            // Restores the chrome the same way ExecuteRestore does, but leaves the window
            // maximized.
            if (_wc != null) {
                WindowChrome.SetWindowChrome(this, _wc);
            }
            WindowState = WindowState.Maximized;
            WindowStyle = WindowStyle.SingleBorderWindow;
            this.ResizeMode = ResizeMode.CanResizeWithGrip;
        }

        private void Restored() {
            if (_wc != null) {
                WindowChrome.SetWindowChrome(this, _wc);
            }
            WindowState = WindowState.Normal;
            WindowStyle = WindowStyle.SingleBorderWindow;
            this.ResizeMode = ResizeMode.CanResizeWithGrip;
        }

        void OnStateChanged(object sender, EventArgs args) {
            ViewModel.IsFullScreen = IsFullScreen;
        }

        ICommand _fullScreenCommand;
        ICommand _restoreCommand;
    }
}
