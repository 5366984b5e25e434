/*
 * Decides whether a DateTime falls within a six-field schedule text (seconds, minutes, hours,
 * days, months, week days) and is not on a list of excluded dates. IsAllowed checks the exclusion
 * list through IsDateListed first. It then calls IsScheduled, which parses the text with
 * parseRangeTime into a CronSchedule, and equalsParseValue tests each calendar part against that
 * schedule. The schedule is parsed again on every call.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

static partial class CronMatcher
{
    private static CronSchedule parseRangeTime(String fiteQuantumTimes)
    {
        int type;
        String[] timeStrs;
        // Without the StringTable marker the hours are plain (mode 0). With it, the text after the
        // first '|' must be an integer mode, else int.Parse throws, and only the text before the
        // '|' is split into fields.
        if (!fiteQuantumTimes.Contains(StringTable.edr(-922859245)))
        {
            type = 0;
        }
        else
        {
            int startStopFlag = fiteQuantumTimes.IndexOf('|');
            type = int.Parse(fiteQuantumTimes.Substring(startStopFlag + 1));
            fiteQuantumTimes = fiteQuantumTimes.Substring(0, startStopFlag);
        }

        timeStrs = Regex.Split(fiteQuantumTimes, StringTable.edr(-922859237), RegexOptions.IgnoreCase);
        // Fewer than six fields throws, with the input appended to the message. Fields after the
        // sixth are ignored.
        if (timeStrs.Length < 6)
        {
            StringBuilder s = new StringBuilder(StringTable.edr(-922859257));
            s.Append(fiteQuantumTimes);
            throw new System.Exception(s.ToString());
        } 

        CronSchedule result = new CronSchedule();
        result.halfHourMode = type;
        result.seconds = timeStrs[0];
        result.minutes = timeStrs[1];
        result.hours = timeStrs[2];
        result.days = timeStrs[3];
        result.months = timeStrs[4];
        result.weekDays = timeStrs[5];
        return result;
    }
    
    private static bool equalsParseValue(DateTime calendar, CronSchedule result) 
    {
        if (!result.MatchesSecond(calendar.Second))
        {
            return false;
        }

        if (!result.MatchesMinute(calendar.Minute))
        {
            return false;
        }

        // In mode 1 the hour field is matched against a half-hour slot from 1 to 48. For example,
        // 13:45 gives (780 + 45) / 30 + 1 = 28, 00:00 gives 1 and 23:59 gives 48.
        int hour = calendar.Hour;
        int tempHour = hour;
        if (result.halfHourMode == 1)
        {
            tempHour = ((hour * 60) + calendar.Minute) / 30 + 1;
        }
        if (!result.MatchesHour(tempHour))
        {
            return false;
        }

        if (!result.MatchesDay(calendar.Day))
        {
            return false;
        }

        if (!result.MatchesMonth(calendar.Month))
        {
            return false;
        }

        // DayOfWeek counts Sunday as 0, so week days are matched as 1 (Sunday) through 7
        // (Saturday).
        return result.MatchesWeekDay(Convert.ToInt32(calendar.DayOfWeek) + 1);
    }

    public static bool IsDateListed(DateTime calendar, String fiteQuantumTime)
    {
        if (null == fiteQuantumTime)
        {
            return false;
        }

        fiteQuantumTime = fiteQuantumTime.Trim();
        if (string.Empty.Equals(fiteQuantumTime))
        {
            return false;
        }

        // A date is listed only when one split item, trimmed, equals the FormatDateTime text
        // exactly.
        string currentDate = DateTimeHelper.FormatDateTime(calendar);
        foreach (String fiteTime in Regex.Split(fiteQuantumTime, StringTable.edr(-922859204), RegexOptions.IgnoreCase))
        {
            if (fiteTime != null)
            {
                if (currentDate.Equals(fiteTime.Trim()))
                {
                    return true;
                }
            }
        }
        return false;
    }
    // fiteQuantumTime 适当时间    delectTime 不适当时间
    public static bool IsAllowed(DateTime calendar, String fiteQuantumTime, String delectTime)
    {
        if (IsDateListed(calendar, delectTime))
        {
            return false;
        }

        // With no schedule text, every date that is not excluded is allowed.
        if (null != fiteQuantumTime && !string.Empty.Equals(fiteQuantumTime.Trim()))
        {
            return IsScheduled(calendar, fiteQuantumTime.Trim());
        }

        return true;
    }
    
    public static bool IsScheduled(DateTime calendar, String fiteQuantumTimes)
    {
       if (null == fiteQuantumTimes)
        {
            throw new System.Exception(StringTable.edr(-922859224));
        }

        fiteQuantumTimes = fiteQuantumTimes.Trim();
        if (string.Empty.Equals(fiteQuantumTimes))
        {
            throw new System.Exception(StringTable.edr(-922858804));
        }

        return equalsParseValue(calendar, parseRangeTime(fiteQuantumTimes));
    }

    private sealed partial class CronSchedule
    {
        public string weekDays;
        public int halfHourMode;
        public string seconds;
        public string minutes;
        public string hours;
        public string days;
        public string months;
    }
}
