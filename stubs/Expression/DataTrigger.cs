// Stand-in for Microsoft.Expression.Interactions (Blend SDK, not served): ei:DataTrigger as the
// CircularProgress views use it: runs its actions whenever the bound value changes and then
// compares to Value (given as text in XAML) by Comparison.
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

        public static readonly DependencyProperty ComparisonProperty =
            DependencyProperty.Register("Comparison", typeof(ComparisonConditionType), typeof(DataTrigger),
                new PropertyMetadata(ComparisonConditionType.Equal, OnConditionChanged));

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

        public ComparisonConditionType Comparison
        {
            get { return (ComparisonConditionType)GetValue(ComparisonProperty); }
            set { SetValue(ComparisonProperty, value); }
        }

        private static void OnConditionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trigger = (DataTrigger)d;
            if (trigger.Matches(trigger.Binding, trigger.Value, trigger.Comparison))
                trigger.InvokeActions(e.NewValue);
        }

        private bool Matches(object left, object right, ComparisonConditionType comparison)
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
            if (comparison == ComparisonConditionType.Equal)
                return Equals(left, right);
            if (comparison == ComparisonConditionType.NotEqual)
                return !Equals(left, right);
            var comparable = left as IComparable;
            if (comparable == null || right == null || left.GetType() != right.GetType())
                return false;
            int result = comparable.CompareTo(right);
            switch (comparison)
            {
                case ComparisonConditionType.LessThan: return result < 0;
                case ComparisonConditionType.LessThanOrEqual: return result <= 0;
                case ComparisonConditionType.GreaterThan: return result > 0;
                default: return result >= 0;
            }
        }
    }
}
