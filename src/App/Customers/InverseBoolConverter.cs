/*
 * WPF binding converter that hands the target the negation of a bound bool, so true displays as
 * false; the casts throw on null or non-bool values.
 */
namespace App.Customers
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    [ValueConversion(typeof(bool), typeof(bool))]
    internal sealed class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => 
            !((bool) value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => 
            ((bool) value);
    }
}
