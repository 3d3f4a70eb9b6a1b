// Stand-in for Microsoft.Expression.Interactions (Blend SDK, not served): ei:DataTrigger as the
// CircularProgress views use it: runs its actions whenever the bound value changes and then
// equals Value (given as text in XAML).
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interactivity;

namespace Microsoft.Expression.Interactivity.Core
{
    public class DataTrigger : TriggerBase<DependencyObject>
    {
        public static readonly DependencyProperty BindingProperty =
            DependencyProperty.Register("Binding", typeof(object), typeof(DataTrigger), new PropertyMetadata(null, OnConditionChanged));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(DataTrigger), new PropertyMetadata(null, OnConditionChanged));

        public object Binding
        {
            get { return GetValue(BindingProperty); }
            set { SetValue(BindingProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnConditionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trigger = (DataTrigger)d;
            if (Matches(trigger.Binding, trigger.Value))
                trigger.InvokeActions(e.NewValue);
        }

        private static bool Matches(object left, object right)
        {
            if (left != null && right != null && left.GetType() != right.GetType())
            {
                // XAML hands Value over as text; it takes the type of the bound value.
                var converter = TypeDescriptor.GetConverter(left.GetType());
                if (converter.CanConvertFrom(right.GetType()))
                {
                    try { right = converter.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, right); }
                    catch (Exception) { return false; }
                }
            }
            return Equals(left, right);
        }
    }
}
