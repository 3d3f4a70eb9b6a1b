/*
 * Code-behind for a user control whose constructor only loads its XAML-defined visual tree, adding
 * no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace GarbeLia.Core.Viewer.Views.Controls
{
    /// <summary>
    /// Interaction logic for CircularProgress.xaml
    /// </summary>
    public sealed partial class CircularProgress : UserControl
    {
        public CircularProgress()
        {
            this.InitializeComponent();
        }
    }
}
