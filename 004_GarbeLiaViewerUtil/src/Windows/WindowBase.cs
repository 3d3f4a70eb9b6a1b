/*
 * Window base providing handlers for the system close, minimize, maximize/restore, restore and
 * show-system-menu commands. Each handler acts on the Window passed as the command parameter, or
 * on this window when none is passed.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace GarbeLia.Viewer.Util.Windows
{
    public class WindowBase : Window
    {
        public WindowBase()
        {
        }

        /// <summary>
        /// Loadedイベントハンドラ
        /// </summary>
        [Obfuscation(Feature = "renaming")]
        protected void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Closeコマンドの実行
        /// </summary>
        [Obfuscation(Feature = "renaming")]
        protected void OnClose(object sender, ExecutedRoutedEventArgs e)
        {
            // The target comes from GetWindow, so a command bound on one window can close another
            // window given as the parameter.
            SystemCommands.CloseWindow(GetWindow(e));
        }

        /// <summary>
        /// Minimizeコマンドの実行
        /// </summary>
        [Obfuscation(Feature = "renaming")]
        protected void OnMinimize(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(GetWindow(e));
        }

        /// <summary>
        /// Maximizeコマンドの実行
        /// </summary>
        [Obfuscation(Feature = "renaming")]
        protected void OnMaximize(object sender, ExecutedRoutedEventArgs e)
        {
            var window = GetWindow(e);
            // Acts as a toggle: a maximized window is restored, while a normal or minimized one is
            // maximized.
            if (window.WindowState == WindowState.Maximized)
            {
                SystemCommands.RestoreWindow(window);
            }
            else
            {
                SystemCommands.MaximizeWindow(window);
            }
        }

        /// <summary>
        /// Restoreコマンドの実行
        /// </summary>
        [Obfuscation(Feature = "renaming")]
        protected void OnRestore(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(GetWindow(e));
        }

        /// <summary>
        /// ShowSystemMenuコマンドの実行
        /// </summary>
        [Obfuscation(Feature = "renaming")]
        protected void OnShowSystemMenu(object sender, ExecutedRoutedEventArgs e)
        {
            // Places the menu just inside the non-client frame. A maximized window sits at the
            // screen origin, so only the frame thickness is used; otherwise the window's Left and
            // Top are added.
            var margin = SystemParameters.WindowNonClientFrameThickness;
            var window = GetWindow(e);
            Point point;
            if (window.WindowState == WindowState.Maximized)
            {
                point = new Point(margin.Left, margin.Top);
            }
            else
            {
                point = new Point(window.Left + margin.Left, window.Top + margin.Top);
            }
            SystemCommands.ShowSystemMenu(window, point);
        }

        /// <summary>
        /// ExecutedRoutedEventArgsからコマンドの対象となったWindowを取得する
        /// </summary>
        protected Window GetWindow(ExecutedRoutedEventArgs e)
        {
            // A null parameter, or one that is not a Window, falls back to this window.
            return e.Parameter as Window ?? this;
        }
    }
}
