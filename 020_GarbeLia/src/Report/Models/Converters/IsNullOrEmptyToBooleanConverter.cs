using System;
using System.Windows.Data;
using System.Collections;
using System.Globalization;

namespace GarbeLia.Report.Models.Converters
{
    /// <summary>
    /// Null or empty to boolean converter, set converter
    /// parameter to "Not" for negate action
    /// </summary>
    [ValueConversion(typeof(object), typeof(bool))]
    internal class IsNullOrEmptyToBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a value to System.Boolean, true when it is null or empty.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With "Not" the result flips, so the converter returns true for a value that has
            // content.
            if (parameter != null && parameter.ToString() == "Not")
            {
                return !checkable(value);
            }
            else
            {
                return checkable(value);
            }
        }

        /// <summary>
        /// Null, an empty string and a collection with no items count as empty. A whitespace string
        /// such as " " does not count as empty, and neither does any other object.
        /// </summary>
        protected bool checkable(object value)
        {
            if (value == null)
                return true;

            if (value is string)
                return string.IsNullOrEmpty(value as string);

            // Only ICollection is inspected. A plain IEnumerable always counts as non-empty.
            if (value is ICollection)
                if (!(((ICollection)value).Count > 0))
                    return true;

            return false;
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
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
