/*
 * Returns the current local time as text, in a format taken from the string table.
 */
using System;

internal sealed class TimeFormatter
{
    public TimeFormatter()
    {
    }

    public static string CurrentTimeText()
    {
        return DateTime.Now.ToString(StringTable.edr(-922840604));
    }
}
