/*
 * Window that App shows modally, with a LoadData error as its DataContext, when opening fails.
 */
using System.Windows;
using System.Windows.Controls;
using GarbeLia.Viewer.Util.Windows;

namespace GarbeLia.Watcher
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public sealed partial class MainWindow : WindowBase
    {
        public MainWindow()
        {
            this.InitializeComponent();
        }
    }
}
