/*
 * Loads the window's XAML content on construction and closes the window from its close click
 * handler.
 */
using System.Windows;

namespace GarbeLia.Report
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public sealed partial class MainWindow : Window
    {
        public MainWindow() { InitializeComponent(); }
        private void OnClose_Click(object sender, RoutedEventArgs e) { Close(); }
    }
}
