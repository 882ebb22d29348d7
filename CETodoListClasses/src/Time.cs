/*
 * Minute-level time helpers for reminders. Times are cut to the whole minute before they are
 * compared, so two times within the same minute count as equal.
 */
using System;

namespace Evravel.ToDoList
{
    public static class Time
    {
        public static DateTime TimeExactMinute(DateTime t)
        {
            return new DateTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, 0);
        }

        public static int TimeApproximate(DateTime d1, DateTime d2)
        {
            DateTime minute1 = TimeExactMinute(d1);
            DateTime minute2 = TimeExactMinute(d2);

            if (minute1 < minute2)
            {
                return -1;
            }

            if (minute1 == minute2)
            {
                return 0;
            }

            return 1;
        }

        public static DateTime TimeBeforeRemind(Task t)
        {
            return TimeExactMinute(TodoGlobal.GetNotifyTime(t));
        }

        /// <summary>
        /// True when now falls from Global.Remindtime seconds before t through t, both ends
        /// inclusive at minute level. With Remindtime 300 and t at 10:00, any time from 9:55:00 to
        /// 10:00:59 qualifies.
        /// </summary>
        public static bool NotifytimeisReach(DateTime t)
        {
            DateTime begin = t - new TimeSpan(0, 0, Global.Remindtime);
            DateTime end = t;
            DateTime now = DateTime.Now;

            return (TimeApproximate(begin, now) <= 0)
                && (TimeApproximate(now, end) <= 0);
        }

        /// <summary>
        /// True only once t's minute is before the current minute; during t's own minute it is
        /// still false.
        /// </summary>
        public static bool NotifyOutTime(DateTime t)
        {
            return TimeApproximate(t, DateTime.Now) < 0;
        }

        /// <summary>
        /// Returns −1 once the minute has passed and 1 during that minute. Otherwise it returns the
        /// milliseconds until the start of the target minute: target 10:05:40 and now 10:03:20 give
        /// 100000 (until 10:05:00).
        /// </summary>
        public static int TimeLeftMilliseconds(DateTime t)
        {
            DateTime target = TimeExactMinute(t);
            DateTime current = TimeExactMinute(DateTime.Now);

            if (target < current)
            {
                return -1;
            }

            if (target == current)
            {
                return 1;
            }

            return (int)(target - DateTime.Now).TotalMilliseconds;
        }

        public static DateTime DeleteSecond(DateTime now)
        {
            return new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
        }
    }
}
