/*
 * Turns a bound boolean into a WPF visibility: true shows the element, while false or null
 * collapses it so it takes no layout space. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace App.Customers
{
    internal sealed class BoolToVisibilityConverter2 : IValueConverter
    {
        public BoolToVisibilityConverter2()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null is treated as false rather than being cast.
            bool flag = value != null && ((bool)value);
            return flag ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
