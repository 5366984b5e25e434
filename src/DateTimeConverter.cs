/*
 * WPF binding converter between date strings and DateTime: strings that parse under the current
 * culture become DateTime, anything else yields UnsetValue; ConvertBack writes yyyy年MM月dd日, or an
 * empty string for null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

//日期格式化的绑定转换
internal sealed class DateTimeConverter : IValueConverter
{
    public DateTimeConverter()
    {

    }
    #region IValueConverter 成员
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DateTime.TryParse(value as string, out DateTime result))
        {
            return result;
        }
        else
        {
            return DependencyProperty.UnsetValue;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return String.Empty;
        }
        return ((DateTime)value).ToString("yyyy年MM月dd日");
    }
    #endregion
}
