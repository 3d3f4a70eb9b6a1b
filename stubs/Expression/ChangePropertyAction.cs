// Stand-in for Microsoft.Expression.Interactions (Blend SDK, not served): ei:ChangePropertyAction
// as 003's GarbeLiaViewer uses it: sets PropertyName on the element named by TargetName to Value.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Interactivity;

namespace Microsoft.Expression.Interactivity.Core
{
    /// <summary>
    /// There is no Duration, Increment or Ease here, so each change is set at once as a plain
    /// value, whereas the Blend SDK class can animate the change over Duration or add Value to the
    /// current one.
    /// </summary>
    public class ChangePropertyAction : TargetedTriggerAction<object>
    {
        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.Register("PropertyName", typeof(string), typeof(ChangePropertyAction), new PropertyMetadata(null));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(ChangePropertyAction), new PropertyMetadata(null));

        public string PropertyName
        {
            get { return (string)GetValue(PropertyNameProperty); }
            set { SetValue(PropertyNameProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            if (AssociatedObject == null || Target == null || string.IsNullOrEmpty(PropertyName))
                return;
            var property = Target.GetType().GetProperty(PropertyName);
            if (property == null || !property.CanWrite)
                throw new ArgumentException(PropertyName + " is not a settable property of " + Target.GetType().Name);

            object value = Value;
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (ReadLocalValue(ValueProperty) == DependencyProperty.UnsetValue && type == typeof(bool))
            {
                // Without a Value, a check state flips: Ctrl+B on the bookmark check box.
                value = !(property.GetValue(Target) as bool? ?? false);
            }
            else if (value != null && !type.IsInstanceOfType(value))
            {
                value = TypeDescriptor.GetConverter(type).ConvertFrom(null, CultureInfo.InvariantCulture, value);
            }
            property.SetValue(Target, value);
        }
    }
}
