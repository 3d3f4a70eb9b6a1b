using System;
using System.Windows;
using System.Windows.Data;

namespace GarbeLia.Report.Models.Converters
{
    /// <summary>
    /// Boolean to visibility converter, set converter
    /// parameter to "Not" for negate action
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    internal sealed class BooleanToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a System.Boolean or an integer to System.Windows.Visibility.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value always collapses the element, even with the "Not" parameter.
            if (value != null)
            {
                // The parameter must be exactly "Not". The comparison is case-sensitive, so "not"
                // is treated as no parameter.
                if (parameter != null && parameter.ToString().Equals("Not"))
                {
                    if (!checkable(value))
                        return Visibility.Visible;
                }
                else
                {
                    if (checkable(value))
                        return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Int16, Int32 and Int64 count as true when non-zero. They are checked before the bool
        /// cast, and any other non-bool type makes that cast throw InvalidCastException.
        /// </summary>
        private bool checkable(Object value)
        {
            {
                var data = value as Int16?; if (data.HasValue) { if (data.GetValueOrDefault() == (Int16)0) return false; else return true; }
            }

            {
                var data = value as Int32?; if (data.HasValue) { if (data.GetValueOrDefault() == (Int32)0) return false; else return true; }
            }

            {
                var data = value as Int64?; if (data.HasValue) { if (data.GetValueOrDefault() == (Int64)0) return false; else return true; }
            }

            return (bool)value;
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
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
