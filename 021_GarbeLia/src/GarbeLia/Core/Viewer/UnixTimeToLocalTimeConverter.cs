using Dalneto.Controls.Utils;
using System;
using System.Globalization;
using System.Windows.Data;

namespace GarbeLia.Core.Viewer
{
    /// <summary>
    /// Shows a time kept as seconds since the Unix epoch (UTC), such as the window's reading
    /// limit, as local date and time.
    /// </summary>
    public sealed class UnixTimeToLocalTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((long)value).FromUnixTime().ToLocalTime();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
