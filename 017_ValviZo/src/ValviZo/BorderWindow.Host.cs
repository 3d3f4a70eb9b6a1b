using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ViewerSDK;

namespace ValviZo {
    /// <summary>
    /// The frame's side of the viewer: the UI window laid over it, the area that takes the focus
    /// for the engine view, and the size notifications passed on to the engine.
    /// </summary>
    public partial class BorderWindow {
        /// <summary>
        /// The viewer UI window (MainWindow) shown over this frame.
        /// </summary>
        public MainWindow _uiwin;

        /// <summary>
        /// The engine view area of the frame; it takes the keyboard focus back from the UI.
        /// </summary>
        public readonly Grid _com = new Grid { Focusable = true };

        /// <summary>
        /// Set on a size change, cleared when the engine has finished reflowing.
        /// </summary>
        public bool isImageSizeChanged;

        public ICommand ToggleWinSizeCommand {
            get { return CreateToggleFullScreenCommand(); }
        }

        public ICommand RestoreWinSizeCommand {
            get { return CreateWindowedCommand(); }
        }

        public void OnWindowSizeChanged() {
            isImageSizeChanged = true;
            ViewerSdk.OnWindowSizeChanged((int)Cocos2dView_Width, (int)Cocos2dView_Height, IsFullScreen);
        }

        /// <summary>
        /// Opens the frame with its viewer UI: the frame shows the engine area, and the UI window
        /// is owned by it and becomes the application's main window.
        /// </summary>
        public static void Open() {
            BorderWindow basewin = new BorderWindow();
            basewin.Content = basewin._com;
            basewin.BindViewModel();
            basewin._uiwin = new MainWindow(basewin);
            Application.Current.MainWindow = basewin._uiwin;
            basewin.Show();
            basewin._uiwin.Owner = basewin;
            basewin._uiwin.Show();
        }
    }
}
