using System.Windows.Controls;

namespace ValviZo
{
    /// <summary>
    /// BookGuideView.xaml: the next/preview volume guide.
    /// </summary>
    public sealed partial class BookGuideView : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; the data context is supplied by the owner.
        /// </summary>
        public BookGuideView()
        {
            InitializeComponent();
        }
    }
}
