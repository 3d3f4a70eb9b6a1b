
/*
 * Forwards the popup's mouse, context-menu and touch input to the PopupViewModel found in its
 * DataContext, passing positions relative to this control. On the first DataContext assignment it
 * hands itself to that view model, which sizes the image and may scroll to the right edge, and
 * then plays the AnimStart storyboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace ValviZo
{
    public partial class PopupView : UserControl
    {
        private PopupViewModel _vm = null;

        public PopupView()
        {
            InitializeComponent();
        }

        private void ImageSample_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the first DataContext is wired up; later changes leave _vm pointing at the
            // first view model.
            if (_vm == null)
            {
                _vm = this.DataContext as PopupViewModel;
                // Must come before SetVerticalMode, which scrolls through popupView's
                // ContentScroller.
                _vm.popupView = this;
                _vm.SetVerticalMode(); // 縦書き時にスタート地点を右にスクロールさせる

                //表示アニメ
                Storyboard storyboard = this.FindResource("AnimStart") as Storyboard;
                storyboard.Begin();
            }
        }

        private void PopupView_MouseMove(object sender, MouseEventArgs e)
        {
            var pos = e.GetPosition(this);
            _vm.OnMouseMove(pos.X, pos.Y);
        }

        private void PopupView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var up = e.GetPosition(this);
            _vm.OnMouseUp(up.X, up.Y);
        }

        private void PopupView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dc = e.GetPosition(this);
            _vm.OnMouseDoubleClick(dc.X, dc.Y);
        }

        private void menuItemClick(object sender, RoutedEventArgs e)
        {
            // The Tag holds a percentage, so "150" gives a scale of 1.5; a Tag that does not parse
            // as a number makes double.Parse throw.
            double scale = double.Parse((sender as MenuItem).Tag.ToString());
            _vm.OnContextMenuClick(scale / 100);
        }

        private void OnManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            e.Handled = true; // イベントを有効に
        }

        private void OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            // The pinch factor is applied to the current scale and then clamped to 1.0–2.0; e.g. a
            // delta of 1.1 at scale 1.5 gives 1.65, while at scale 1.9 it gives 2.09, clamped to
            // 2.0.
            double relativeScale = Math.Max(e.DeltaManipulation.Scale.X, e.DeltaManipulation.Scale.Y) * _vm._scale;
            if (relativeScale > 2.0) // 拡大率で制限
            {
                relativeScale = 2.0;
            }
            else if (relativeScale < 1.0)
            {
                relativeScale = 1.0;
            }
            // Each delta event re-applies the clamped scale, even when it is unchanged, and then
            // pans by the translation multiplied by the current scale.
            _vm.OnContextMenuClick(relativeScale);
            // 上下左右スワイプ
            _vm.OnSwipe(e.DeltaManipulation.Translation.X * _vm._scale, e.DeltaManipulation.Translation.Y * _vm._scale);

            e.Handled = true;
        }
    }
}
