/*
 * Converts a quantity to one of three Localizer.edr texts by sign: negative, positive or zero.
 * Converting back always gives 0.
 */
using Localizer = StringTable;
using System;
using System.Globalization;
using System.Windows.Data;

namespace App.Customers
{
    [ValueConversion(typeof(decimal), typeof( String))]
    internal sealed class QuantitySignConverter : IValueConverter
    {
        // Methods
        public QuantitySignConverter()
        {
        }

        public object Convert(object input, Type targetType, object parameter, CultureInfo culture)
        {
            // Parses the text form with the current thread culture, not the culture argument. For
            // example, -2.5 gives the negative text, and a null input throws.
            Decimal value  =Decimal.Parse( input.ToString());
            if (  value<0)
                return Localizer.edr(-922842923);
            else if(value > 0)
                return Localizer.edr(-922841344);
            else
                return Localizer.edr(-922828752);
        }

        public object ConvertBack(object input, Type targetType, object parameter, CultureInfo culture)
        {
            return 0;
        }
    }
}
