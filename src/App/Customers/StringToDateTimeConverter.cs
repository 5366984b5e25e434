/*
 * Binds a string date to a DateTime-typed target and writes a picked date back as a date-only
 * string.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace App.Customers
{
    internal sealed class StringToDateTimeConverter : IValueConverter
    {
        public StringToDateTimeConverter() { }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime result = default(DateTime);
            // Parses with the current culture, not the culture argument. Null, non-string or
            // unparsable input yields UnsetValue, so the binding falls back.
            bool flag = DateTime.TryParse(value as string, out result);
            bool flag2 = flag;
            object result2;
            if (flag2)
            {
                result2 = result;
            }
            else
            {
                result2 = DependencyProperty.UnsetValue;
            }
            return result2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The time of day is dropped, and null becomes an empty string.
            return (value != null) ? ((DateTime)value).ToString("yyyy-MM-dd") : string.Empty;
        }
    }
}
