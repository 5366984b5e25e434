using System;

///  <summary>
///  日期时间转换
///  </summary>
internal sealed class DateTimeHelper
{
    /// <summary>
    /// 24-hour clock to whole seconds. Fractional seconds are dropped when formatting.
    /// </summary>
    private static string s_dateTimeFormat = "yyyy-MM-dd HH:mm:ss";

    ///  <summary>
    ///  将字符串转换成日期时间
    ///  </summary>
    ///  <param name="value"></param>
    ///  <returns></returns>
    public static DateTime ParseDateTime(string value)
    {
        // Parses with the current culture, not with the format above. Unparseable text throws
        // FormatException.
        return DateTime.Parse(value);
    }

    ///  <summary>
    ///  将日期时间格式化成字符串
    ///  </summary>
    ///  <param name="value"></param>
    ///  <returns></returns>
    public static string FormatDateTime(DateTime value)
    {
        return value.ToString(s_dateTimeFormat);
    }
}
