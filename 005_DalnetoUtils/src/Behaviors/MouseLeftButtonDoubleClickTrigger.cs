/*
 * Runs its actions on a left-button double press. A press counts when WPF reports a click count of
 * 2 or more, or when it follows the previous press within Interval milliseconds, 500 by default.
 * UsePreview switches to the tunnelling preview event.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Dalneto.Utils.Behaviors
{
    public class MouseLeftButtonDoubleClickTrigger : EventTriggerBase<UIElement>
    {
        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register("Interval", typeof(Int64), typeof(MouseLeftButtonDoubleClickTrigger),
            new UIPropertyMetadata(500L));

        public static readonly DependencyProperty UsePreviewProperty =
            DependencyProperty.Register("UsePreview", typeof(Boolean), typeof(MouseLeftButtonDoubleClickTrigger),
            new UIPropertyMetadata(false));

        private Int64 _prevClickTicks;

        public MouseLeftButtonDoubleClickTrigger()
        {
        }

        public Int64 Interval
        {
            get { return (Int64)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        public Boolean UsePreview
        {
            get { return (Boolean)GetValue(UsePreviewProperty); }
            set { SetValue(UsePreviewProperty, value); }
        }

        protected override String GetEventName()
        {
            return UsePreview ? "PreviewMouseLeftButtonDown" : "MouseLeftButtonDown";
        }

        protected override void OnEvent(EventArgs eventArgs)
        {
            var e = eventArgs as MouseButtonEventArgs;
            // Ticks are 100-nanosecond units, so presses 300 ms apart give 300 ≤ 500 and fire. The
            // first press compares against zero ticks, which gives a huge interval.
            if (e.ClickCount >= 2 || new TimeSpan(DateTime.Now.Ticks - _prevClickTicks).TotalMilliseconds <= this.Interval)
            {
                base.OnEvent(eventArgs);
                e.Handled = true;
            }
            // Recorded on every press, whether it fired or not, so each press is timed against the
            // one just before it.
            _prevClickTicks = DateTime.Now.Ticks;
        }
    }
}
