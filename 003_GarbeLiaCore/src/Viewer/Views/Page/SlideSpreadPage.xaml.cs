/*
 * A WPF user control whose constructor only loads its XAML-declared layout.
 */
namespace GarbeLia.Core.Viewer.Views.Page
{
    public partial class SlideSpreadPage : System.Windows.Controls.UserControl
    {
        public SlideSpreadPage()
        {
            // Without this call the control shows none of its markup content.
            InitializeComponent();
        }
    }
}
