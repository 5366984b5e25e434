/*
 * Converts between bool and WPF Visibility for bindings. True shows an element and false collapses
 * it so it takes no layout space; converting back maps only Visible to true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace App.Customers
{
    /// <summary>
    /// bool -> Visibility
    /// </summary>
    [ValueConversion(typeof(bool), typeof(System.Windows.Visibility))]
    internal sealed class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws for null or any value that is not a bool.
            return (bool)value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((System.Windows.Visibility)value == System.Windows.Visibility.Visible);
        }
    }
}
