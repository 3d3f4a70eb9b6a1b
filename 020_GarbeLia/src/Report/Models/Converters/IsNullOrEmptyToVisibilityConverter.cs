using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace GarbeLia.Report.Models.Converters
{
    /// <summary>
    /// Null or empty to visibility converter, set converter
    /// parameter to "Not" for negate action
    /// </summary>
    [ValueConversion(typeof(object), typeof(Visibility))]
    internal sealed class IsNullOrEmptyToVisibilityConverter : IsNullOrEmptyToBooleanConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a value to System.Windows.Visibility, visible when it is not null or empty.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The mapping is reversed from the base converter. Without a parameter, the element
            // shows when the value has content. With "Not", it shows when the value is null or
            // empty, which is how the done message appears only when Error is empty.
            if (parameter != null && parameter.ToString() == "Not")
            {
                if (checkable(value))
                    return Visibility.Visible;
            }
            else
            {
                if (!checkable(value))
                    return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        ///  Only for one-way then it simply throws new exceptions
        /// </summary>
        /// <returns>
        ///    Returns throw new exception.
        /// </returns>
        /// <param name="value">Not used.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
