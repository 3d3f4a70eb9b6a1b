using System.Windows.Controls;

namespace ValviZo
{
    /// <summary>
    /// GraffitiEditView.xaml: the graffiti editor's counts, drawn and saved.
    /// </summary>
    public sealed partial class GraffitiEditView : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; the data context is supplied by the owner.
        /// </summary>
        public GraffitiEditView()
        {
            InitializeComponent();
        }
    }
}
