/*
 * Builds the cleaner's main window: a new MainViewModel becomes its data context, and the window
 * title is taken from that view model's app name.
 */
using System.Windows;
using GarbeLia.Cleaner.ViewModels;

namespace GarbeLia.Cleaner
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public sealed partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            var viewModel = new MainViewModel();
            this.Title = viewModel.GetAppName();
            this.DataContext = viewModel;
        }
    }
}
