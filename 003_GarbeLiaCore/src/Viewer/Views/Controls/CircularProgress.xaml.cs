/*
 * A WPF user control whose constructor only loads its XAML-declared content.
 */
namespace GarbeLia.Core.Viewer.Views.Controls
{
    public partial class CircularProgress : System.Windows.Controls.UserControl
    {
        public CircularProgress()
        {
            // Builds the elements declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
