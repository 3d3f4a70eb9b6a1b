using System.Windows;
using System.Windows.Controls;
using GarbeLia.EnvChecker.ViewModels;

namespace GarbeLia.EnvChecker
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public sealed partial class MainWindow : Window
    {
        private readonly MainWindowViewModel viewModel = new MainWindowViewModel();

        public MainWindow()
        {
            InitializeComponent();
            this.Title = AppInfo.AppName;
            this.DataContext = this.viewModel;
            this.ShowSelection();
        }

        /// <summary>
        /// The manual mode lets the radio buttons pick the preset; going back to the automatic
        /// mode detects the version again. The execute button then deploys the selected preset.
        /// </summary>
        private void OnModeChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.IsLoaded)
                return;
            this.viewModel.MyMode = (SwitcherMode)this.modeCombo.SelectedIndex;
            bool manual = this.viewModel.MyMode == SwitcherMode.MODE_MANUAL;
            this.overButton.IsEnabled = manual;
            this.underButton.IsEnabled = manual;
            if (!manual)
            {
                this.viewModel.Exec(Addattr.MAIN_COMBO_MANUAL_MODE_CHANGED);
                this.ShowSelection();
            }
        }

        private void OnOverClick(object sender, RoutedEventArgs e)
        {
            this.viewModel.Exec(Addattr.MAIN_MODE_SELECT_RadioBtn_OVER);
        }

        private void OnUnderClick(object sender, RoutedEventArgs e)
        {
            this.viewModel.Exec(Addattr.MAIN_MODE_SELECT_RadioBtn_UNDER);
        }

        private void ShowSelection()
        {
            this.overButton.IsChecked = this.viewModel.ManualOpenGLVer == ManualOpenGLVer.OPENGL_OVER15;
            this.underButton.IsChecked = this.viewModel.ManualOpenGLVer == ManualOpenGLVer.OPENGL_UNDER15;
        }
    }
}
