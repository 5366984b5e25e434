using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;

namespace App.Customers
{
    internal sealed class LabelPrefixConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            String strBilly = values[0].ToString();

            // The second value selects the caption only when present, non-null and its text parses
            // as true; text that is not "true" or "false" counts as false.
            bool blnFlag;
            if (values.Count() > 1 && values[1] != null && bool.TryParse(values[1].ToString(), out blnFlag) && blnFlag)
            {
                return "ถอมิสก แตฬลฬ " + strBilly;
            }
            return "ฃญธเิสก แตฬลฬ " + strBilly;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Splits on every space, so each word of the caption comes back as a separate value.
            object[] results = ((string)value).Split(' ');

            return results;
        }
    }
}
