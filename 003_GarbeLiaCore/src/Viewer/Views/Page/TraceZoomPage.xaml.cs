/*
 * A WPF user control whose constructor only loads its XAML-declared layout.
 */
namespace GarbeLia.Core.Viewer.Views.Page
{
    public partial class TraceZoomPage : System.Windows.Controls.UserControl
    {
        public TraceZoomPage()
        {
            // Creates the visual tree and named fields from the XAML markup.
            InitializeComponent();
        }
    }
}
