/// <summary>
/// Static helpers that format the current local time, or a given date, with patterns fetched from
/// StringTable. ParseDate reads date text back using the same date pattern that FormatToday and
/// FormatDate write with.
/// </summary>
internal sealed class DateHelper
{
    public DateHelper()
    {
    }

    public static string FormatNow(string format)
    {
        return System.DateTime.Now.ToString(format);
    }

    public static string FormatToday()
    {
        return FormatNow(StringTable.Get(-922842310));
    }

    public static string FormatTimeOfDay()
    {
        return FormatNow(StringTable.Get(-923176562));
    }

    public static string FormatDate(System.DateTime date)
    {
        return date.ToString(StringTable.Get(-922842310));
    }

    public static System.DateTime ParseDate(string text)
    {
        // Null, empty or whitespace-only text yields the current local time instead of throwing.
        // Other text that cannot be parsed makes Convert.ToDateTime throw.
        if (string.IsNullOrWhiteSpace(text))
        {
            return System.DateTime.Now;
        }
        System.Globalization.DateTimeFormatInfo formatInfo = new System.Globalization.DateTimeFormatInfo
        {
            ShortDatePattern = StringTable.Get(-922842310)
        };
        return System.Convert.ToDateTime(text, formatInfo);
    }
}
