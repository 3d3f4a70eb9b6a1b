/*
 * Builds a modal message window in code, with the notice asking to close the running app and a
 * Close button. When LimitTimeButton is called before ShowMessage, a DispatcherTimer also closes
 * the window after five seconds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GarbeLia.Properties;

namespace GarbeLia.EnvChecker
{
    /// <summary>
    /// The timed message window that asks to close the running app. After LimitTimeButton its
    /// button closes it, or it closes by itself when the time runs out.
    /// </summary>
    internal sealed class MfMsgBox
    {
        /// <summary>
        /// Zero means no timer. Without LimitTimeButton, the window stays open until its button or
        /// title bar closes it.
        /// </summary>
        private TimeSpan limit = TimeSpan.Zero;

        public void LimitTimeButton()
        {
            this.limit = TimeSpan.FromSeconds(5);
        }

        public void ShowMessage()
        {
            var button = new Button { Content = Resources.Close, MinWidth = 80, HorizontalAlignment = HorizontalAlignment.Right };
            var panel = new StackPanel { Margin = new Thickness(12), MaxWidth = 420 };
            panel.Children.Add(new TextBlock
            {
                Text = String.Format(Resources.InitAppNoteAboutCloseRunnningApp, AppInfo.AppName),
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0, 0, 0, 12),
            });
            panel.Children.Add(button);
            var window = new Window
            {
                Title = AppInfo.AppName,
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };
            button.Click += delegate { window.Close(); };
            if (this.limit > TimeSpan.Zero)
            {
                var timer = new DispatcherTimer { Interval = this.limit };
                // The timer stops itself before closing so it cannot tick again. It is started
                // before ShowDialog, which blocks until the window closes while its dispatcher
                // loop still runs the Tick.
                timer.Tick += delegate { timer.Stop(); window.Close(); };
                timer.Start();
            }
            window.ShowDialog();
        }
    }
}
