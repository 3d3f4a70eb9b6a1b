/*
 * The main viewer window: it builds its XAML content and passes its Viewer element to BindViewer,
 * which wires the viewer's commands and the data context.
 */
using GarbeLia.Core.App.DataAccess.Service;
using GarbeLia.Core.Viewer.Models;
using Info.GarbeLia.Database;
using Dalneto.Utils.Diagnostics;
using System.Windows;
using System.Windows.Shell;

namespace GarbeLia.Core.Viewer
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class MainWindow : ViewerWindow
    {
        #region Methods

        public MainWindow()
        {
            InitializeComponent();

            BindViewer(Viewer);
        }

        #endregion Methods
    }
}
