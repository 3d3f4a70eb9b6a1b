/*
 * Provides handlers for caption-button commands and the system menu. Each handler acts on the
 * Window passed as the command parameter, or on this window when none is passed. Maximize switches
 * between maximized and restored. The system menu is placed just inside the window frame, using
 * the system's non-client frame thickness.
 */
using System.Windows;
using System.Windows.Input;

/// <summary>
/// SystemMenuが表示できるWindow
/// </summary>
public class ChromeWindow : Window
{
    /// <summary> 閉じるボタンが押されたときの動作
    /// </summary>
    protected void OnClose(object sender, ExecutedRoutedEventArgs e)
    {
        SystemCommands.CloseWindow(GetWindow(e));
    }
    /// <summary> 最小化ボタンが押されたときの動作
    /// </summary>
    protected void OnMinimize(object sender, ExecutedRoutedEventArgs e)
    {
        SystemCommands.MinimizeWindow(GetWindow(e));
    }
    /// <summary> 最大化ボタンが押されたときの動作
    /// </summary>
    protected void OnMaximize(object sender, ExecutedRoutedEventArgs e)
    {
        Window window = GetWindow(e);
        // An already maximized window is restored instead, so one button serves both actions.
        if (window.WindowState == WindowState.Maximized)
        {
            SystemCommands.RestoreWindow(window);
            return;
        }
        SystemCommands.MaximizeWindow(window);
    }
    /// <summary> リストアボタンが押されたときの動作
    /// </summary>
    protected void OnRestore(object sender, ExecutedRoutedEventArgs e)
    {
        SystemCommands.RestoreWindow(GetWindow(e));
    }

    /// <summary>タイトルバーを右クリックしたときの動作
    /// </summary>
    protected void OnShowSystemMenu(object sender, ExecutedRoutedEventArgs e)
    {
        Thickness frameMargin = SystemParameters.WindowNonClientFrameThickness;
        Window window = GetWindow(e);

        Point targetPoint;
        // For a maximized window, Left and Top are not added, so the menu opens at the frame
        // offset alone.
        if (window.WindowState == WindowState.Maximized)
        {
            targetPoint = new Point(frameMargin.Left, frameMargin.Top);
        }
        else
        {
            targetPoint = new Point(
                    window.Left + frameMargin.Left,
                    window.Top + frameMargin.Top);
        }
        SystemCommands.ShowSystemMenu(window, targetPoint);
    }

    /// <summary>コマンドのパラメータから
    /// 該当するWindowを取得する
    /// null の場合はこのWindowを返す
    /// </summary>
    protected Window GetWindow(ExecutedRoutedEventArgs e)
    {
        // A parameter that is not a Window is treated the same as null.
        return (e.Parameter as Window) ?? this;
    }
}
