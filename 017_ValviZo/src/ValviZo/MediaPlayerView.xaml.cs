/*
 * Code-behind for the media player control; its constructor only loads the layout defined in XAML
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ValviZo
{
    /// <summary>
    /// MediaPlayerView.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class MediaPlayerView : UserControl
    {
        public MediaPlayerView()
        {
            InitializeComponent();
        }
    }
}
