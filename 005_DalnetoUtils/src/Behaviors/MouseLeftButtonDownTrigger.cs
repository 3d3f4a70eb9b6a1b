/*
 * Runs its actions on a left-button press only when the press's click count passes a comparison
 * with Count using Operator. The defaults, Equal and 1, pass single presses only. UsePreview
 * selects the tunnelling PreviewMouseLeftButtonDown event over MouseLeftButtonDown. A press that
 * fires is marked handled so it stops routing; other presses pass on untouched.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Dalneto.Utils.Behaviors
{
    public class MouseLeftButtonDownTrigger : EventTriggerBase<UIElement>
    {
        /// <summary>
        /// Sets how the press's ClickCount, on the left side, is compared with Count.
        /// </summary>
        public enum OperatorType
        {
            Equal,
            NotEqual,
            LessThan,
            LessThanOrEqual,
            GreaterThan,
            GreaterThanOrEqual
        }

        public static readonly DependencyProperty CountProperty =
            DependencyProperty.Register("Count", typeof(Int32), typeof(MouseLeftButtonDownTrigger),
            new UIPropertyMetadata(1));

        public static readonly DependencyProperty OperatorProperty =
            DependencyProperty.Register("Operator", typeof(OperatorType), typeof(MouseLeftButtonDownTrigger),
            new UIPropertyMetadata(OperatorType.Equal));

        public static readonly DependencyProperty UsePreviewProperty =
            DependencyProperty.Register("UsePreview", typeof(Boolean), typeof(MouseLeftButtonDownTrigger),
            new UIPropertyMetadata(false));

        public MouseLeftButtonDownTrigger()
        {
        }

        public Int32 Count
        {
            get { return (Int32)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        public OperatorType Operator
        {
            get { return (OperatorType)GetValue(OperatorProperty); }
            set { SetValue(OperatorProperty, value); }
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
            // Each case returns early when its comparison fails. For example, GreaterThanOrEqual
            // with Count 2 skips a single press (1 < 2) but fires on the second and third presses
            // of a rapid series.
            switch (Operator)
            {
                case OperatorType.Equal:
                    if (e.ClickCount != Count) return;
                    break;
                case OperatorType.NotEqual:
                    if (e.ClickCount == Count) return;
                    break;
                case OperatorType.LessThan:
                    if (e.ClickCount >= Count) return;
                    break;
                case OperatorType.LessThanOrEqual:
                    if (e.ClickCount > Count) return;
                    break;
                case OperatorType.GreaterThan:
                    if (e.ClickCount <= Count) return;
                    break;
                case OperatorType.GreaterThanOrEqual:
                    if (e.ClickCount < Count) return;
                    break;
            }

            base.OnEvent(eventArgs);
            e.Handled = true;
        }
    }
}
