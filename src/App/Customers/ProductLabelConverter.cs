/*
 * Builds a product display label from bound values: values[0] is the base label. When the session
 * industry is 103 and values[1] and values[2] are both present and neither is "0" nor "null", they
 * are appended with spaces; for example "Tee", "M", "Red" gives "Tee M Red". ConvertBack splits
 * the text on spaces.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace App.Customers
{
    /// <summary>
    /// 商品显示名称转换
    /// </summary>
    internal sealed class ProductLabelConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string label = values[0].ToString();
            // Missing or null extra values become empty strings, which then block the append.
            string first = values.Length > 1 && values[1] != null ? values[1].ToString() : string.Empty;
            string second = values.Length > 2 && values[2] != null ? values[2].ToString() : string.Empty;
            if (AppSession.GetInstance().Industry == 103
                && !string.IsNullOrEmpty(first) && !string.IsNullOrEmpty(second)
                && first != "0" && first != "null"
                && second != "0" && second != "null")
            {
                label = string.Format("{0} {1} {2}", label, values[1], values[2]);
            }
            return label;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Each space-separated word becomes its own part, so a base label that contains spaces
            // splits into more parts than there were sources.
            object[] parts = ((string)value).Split(new char[] { ' ' });
            return parts;
        }
    }
}
