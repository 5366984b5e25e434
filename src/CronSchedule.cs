using System;

static partial class CronMatcher
{
    /// <summary>
    /// One field of a schedule matches a value when any of its comma-separated parts does: "*" or
    /// "?" (any value), "n", "a-b", or either of these followed by "/step".
    /// </summary>
    private sealed partial class CronSchedule
    {
        public bool MatchesSecond(int second)
        {
            return Matches(seconds, second, 0);
        }

        public bool MatchesMinute(int minute)
        {
            return Matches(minutes, minute, 0);
        }

        public bool MatchesHour(int hour)
        {
            return Matches(hours, hour, 0);
        }

        public bool MatchesDay(int day)
        {
            return Matches(days, day, 1);
        }

        public bool MatchesMonth(int month)
        {
            return Matches(months, month, 1);
        }

        public bool MatchesWeekDay(int weekDay)
        {
            return Matches(weekDays, weekDay, 1);
        }

        private static bool Matches(string field, int value, int lowest)
        {
            foreach (string part in field.Split(','))
            {
                string[] rangeAndStep = part.Trim().Split('/');
                string range = rangeAndStep[0];
                int step = rangeAndStep.Length > 1 ? int.Parse(rangeAndStep[1]) : 1;
                int from = lowest, to = int.MaxValue;
                if (range != "*" && range != "?")
                {
                    string[] bounds = range.Split('-');
                    from = int.Parse(bounds[0]);
                    // A single value with a step runs from that value on, as "*/step" runs from the lowest.
                    to = bounds.Length > 1 ? int.Parse(bounds[1]) : (rangeAndStep.Length > 1 ? int.MaxValue : from);
                }
                if (value >= from && value <= to && (value - from) % step == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
