using System;
using System.Windows.Forms;

namespace Evravel.ToDoList
{
    public class Task
    {
        #region enum

        /// <summary>
        /// Shared by all instances and incremented before use, so the first task created gets CurID
        /// 2.
        /// </summary>
        private static int count=1;

        public enum enuStatus
        {
            Todo = 0,
            Done = 1
        }

        public enum enuTimeUnit
        {
            Minute = 0,
            Hour = 1,
            Day = 2,
            Week = 3,
            Month = 4,
            Year = 5
        }

        public enum enuTmMethod
        {
            once=0,
            routinely=1,
            duetime=2
        }

        #endregion

        #region fields

        private string m_name;
        private Task m_parent;
        private int m_importance;
        private int m_urgency;
        private Place m_place;
        private DateTime m_creatingTime;
        private DateTime m_tmLastTime;
        private DateTime m_beginTime;
        private int m_IntervalValue;
        private int m_RemindValue;
        private int m_LeadTimeValue;
        private int m_effort;
        private string m_note;
        private bool m_deleteTag;
        private int m_level;
        private TaskTree m_subTasks;

        private enuStatus m_status;
        private enuTmMethod m_Method;
        private enuTimeUnit m_IntervalUnit;
        private enuTimeUnit m_RemindUnit;
        private enuTimeUnit m_LeadTimeUnit;

        #endregion

        #region propertys

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public Task Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public int Importance
        {
            get { return m_importance; }
            set { m_importance = value; }
        }

        public int Urgency
        {
            get { return m_urgency; }
            set { m_urgency = value; }
        }

        public Place Place
        {
            get { return m_place; }
            set { m_place = value; }
        }

        public DateTime CreatingTime
        {
            get { return m_creatingTime; }
            set { m_creatingTime = value; }
        }

        public DateTime BeginTime
        {
            get { return m_beginTime; }
            set { m_beginTime = value; }
        }

        public int TmIntervalValue
        {
            get { return m_IntervalValue; }
            set { m_IntervalValue = value; }
        }

        public int TmRemindValue
        {
            get { return m_RemindValue; }
            set { m_RemindValue = value; }
        }

        public int TmLeadTimeValue
        {
            get { return m_LeadTimeValue; }
            set { m_LeadTimeValue = value; }
        }
        public Task.enuTimeUnit TmLeadTimeUnit
        {
            get { return m_LeadTimeUnit; }
            set { m_LeadTimeUnit = value; }
        }

        public int Effort
        {
            get { return m_effort; }
            set { m_effort = value; }
        }

        public string Note
        {
            get { return m_note; }
            set { m_note = value; }
        }

        public bool DeleteTag
        {
            get { return m_deleteTag; }
            set { m_deleteTag = value; }
        }

        public int Level
        {
            get { return m_level; }
            set { m_level = value; }
        }

        //The last time of this task that notify user.For routinely task,keep to update the value using UpdateLasttime function
        public DateTime TmLastTime
        {
            get { return m_tmLastTime; }
            set { m_tmLastTime = value; }
        }

        public TaskTree SubTasks
        {
            get { return m_subTasks; }
            set { m_subTasks = value; }
        }

        public enuStatus DoneStatus
        {
            get { return m_status; }
            set { m_status = value; }
        }
        public enuTmMethod TmMethod
        {
            get { return m_Method; }
            set { m_Method = value; }
        }
        public enuTimeUnit TmIntervalUnit
        {
            get { return m_IntervalUnit; }
            set { m_IntervalUnit = value; }
        }
        public enuTimeUnit TmRemindUnit
        {
            get { return m_RemindUnit; }
            set { m_RemindUnit = value; }
        }

        /// <summary>
        /// True once the current time has passed TmLastTime.
        /// </summary>
        public bool Overtime
        {
            get { return DateTime.Now > TmLastTime; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Every new task points at the same ConstantValue.ctAnyPlace object and gets its own empty
        /// TaskTree. BeginTime is not set here and keeps the DateTime default value.
        /// </summary>
        public Task()
        {
            m_creatingTime = DateTime.Now;
            m_name = ConstantValue.ctName;
            m_importance = ConstantValue.ctImportance;
            m_urgency = ConstantValue.ctUrgency;
            m_place = ConstantValue.ctAnyPlace;
            m_Method = ConstantValue.ctTmMethod;
            m_IntervalValue = ConstantValue.ctTmIntervalValue;
            m_IntervalUnit = ConstantValue.ctTmIntervalUnit;
            m_RemindValue = ConstantValue.ctRemindValue;
            m_RemindUnit = ConstantValue.ctRemindUnit;
            m_LeadTimeValue = ConstantValue.ctTmLeadTimeValue;
            m_LeadTimeUnit = ConstantValue.ctTmLeadTimeUnit;
            TmLastTime = ConstantValue.ctLastTime;
            m_effort = ConstantValue.ctEffort;
            m_note = ConstantValue.ctNote;
            m_deleteTag = ConstantValue.ctDeleteTag;
            m_level = ConstantValue.ctLevel;
            m_status = ConstantValue.ctStatus;
            m_parent = null;
            m_subTasks = new TaskTree();
            count++;
            CurID = count;
        }

        /// <summary>
        /// Instance number taken from count, which GetHashCode returns. Equals is not overridden,
        /// so equality stays reference equality, and this per-instance value agrees with it.
        /// </summary>
        int CurID;

        // update TmLastTime
        public void UpdateLasttime()
        {
            

            if (TmMethod == enuTmMethod.duetime || TmMethod==enuTmMethod.once )
            {
                TmLastTime = BeginTime;
            }
            else
            {
                if (DoneStatus == Task.enuStatus.Todo )
                    return;
                
                if (TmLastTime < BeginTime)
                    TmLastTime = BeginTime;

                // Advancing waits until the reminder point (TmLastTime minus the lead time) has
                // passed. Until then the task stays Done.
                if (TodoGlobal.GetNotifyTime(this) > DateTime.Now)
                    return;

                // Yearly and monthly steps are counted from BeginTime, not from TmLastTime. This
                // keeps the start's day of month and time of day.
                if (m_IntervalUnit == enuTimeUnit.Year)
                {
                    int year = DateTime.Now.Year - m_beginTime.Year;
                    int month = DateTime.Now.Month - m_beginTime.Month;

                    if (month < 0)
                        year--;

                    // counts is the number of whole intervals since the start, plus one. Example:
                    // a start in month 2 of year Y, interval 1, and now in month 6 of year Y+3
                    // give year 3, month 4 and counts 4, so the next time falls in month 2 of year
                    // Y+4. An interval value of zero makes the division throw.
                    int counts = year / m_IntervalValue;
                    counts++;

                    int day = m_beginTime.Day;
                    int dy = TodoGlobal.GetTheLastDay(m_beginTime.Year + counts * m_IntervalValue, m_beginTime.Month);
                    DateTime newdate;
                    // A start day missing from the target month moves to that month's last day. A
                    // start on day 29 of month 2 therefore lands on day 28 in a non-leap year.
                    if (dy < day)
                        newdate = new DateTime(m_beginTime.Year + counts * m_IntervalValue, m_beginTime.Month, dy);
                    else
                        newdate = new DateTime(m_beginTime.Year + counts * m_IntervalValue, m_beginTime.Month, day);

                    m_tmLastTime = newdate + m_beginTime.TimeOfDay;
                }
                else if (m_IntervalUnit == enuTimeUnit.Month)
                {
                    int year = DateTime.Now.Year - m_beginTime.Year;
                    int month = DateTime.Now.Month - m_beginTime.Month;
                    int day = DateTime.Now.Day - m_beginTime.Day;

                    // Borrowing a month when the day is earlier, and a year when the month goes
                    // negative, gives the whole months elapsed since the start. Example: start day
                    // 31 of month 1, now day 10 of month 4 of the same year. The day difference is
                    // -21, so month 3 becomes 2, and counts is 2 / 1 + 1 = 3 with interval 1.
                    // AddMonths then gives month 4, where day 31 is clamped to 30.
                    if (day < 0)
                        month--;

                    if (month < 0)
                    {
                        year--;
                        month += 12;
                    }

                    int counts = (year * 12 + month) / m_IntervalValue;
                    counts++;

                    DateTime tmpTime = m_beginTime.AddMonths(counts * m_IntervalValue);

                    int day1 = m_beginTime.Day;
                    int dy = TodoGlobal.GetTheLastDay(tmpTime.Year, tmpTime.Month);
                    DateTime newdate;
                    if (dy < day1)
                        newdate = new DateTime(tmpTime.Year, tmpTime.Month, dy);
                    else
                        newdate = new DateTime(tmpTime.Year, tmpTime.Month, day1);

                    TmLastTime = newdate + m_beginTime.TimeOfDay;
                }
                else
                {
                    // Fixed-length units: step forward in whole intervals until the time passes
                    // now. Example: last 08:00, now 10:30, interval 1 hour: 150 / 60 = 2, so tmp
                    // is 3 hours and the time becomes 11:00.
                    TimeSpan totalMinute = DateTime.Now - TmLastTime;
                    // Only Minute, Hour, Day and Week reach this branch, and the two-argument
                    // GetTimeSpan accepts all four. An interval of zero length makes perInterval 0
                    // and the division below throw.
                    int perInterval = (int)GetTimeSpan(m_IntervalValue, m_IntervalUnit).TotalMinutes;
                    // The cast truncates toward zero, so when TmLastTime is still ahead of now the
                    // step is still one interval. Example: last 10:05, now 10:02 and interval 60
                    // minutes give count 0 and a new time of 11:05.
                    int count = (int)totalMinute.TotalMinutes / perInterval;
                    TimeSpan tmp = TimeSpan.FromMinutes(perInterval * (count + 1));
                    m_tmLastTime += tmp;
                }
            }

            // set status
            DoneStatus = Task.enuStatus.Todo;
        }

        /// <summary>
        /// Throws for month and year intervals, as the two-argument GetTimeSpan does.
        /// </summary>
        public TimeSpan GetIntervalTimeSpan()
        {
            return GetTimeSpan(m_IntervalValue, m_IntervalUnit);
        }

        // get TimeSpan
        public TimeSpan GetTimeSpan(int value, enuTimeUnit unit)
        {
            // Month and Year have no fixed length, so they fall to the default, which throws.
            // Every other unit assigns ts, so the MinValue start is never returned. A negative
            // value yields a negative span.
            TimeSpan ts = TimeSpan.MinValue;
            switch (unit)
            {
                case enuTimeUnit.Day:
                    ts = TimeSpan.FromDays(value);
                    break;
                case enuTimeUnit.Hour:
                    ts = TimeSpan.FromHours(value);
                    break;
                case enuTimeUnit.Minute:
                    ts = TimeSpan.FromMinutes(value);
                    break;
                case enuTimeUnit.Week:
                    ts = new TimeSpan( 7 * value, 0, 0, 0, 0);
                    break;
                default:
                    throw new Exception("TimeUnit error");
            }           
            return ts;
        }

        // get TimeSpan
        public TimeSpan GetTimeSpan(int value, enuTimeUnit unit, DateTime relativetime)
        {
            // For Month and Year, the span is measured from relativetime and so depends on the
            // calendar there. One month from day 31 of a month followed by a 30-day month ends on
            // day 30, a span of 30 days.
            TimeSpan ts = TimeSpan.MinValue;
            switch (unit)
            {
                case enuTimeUnit.Day:
                    ts = TimeSpan.FromDays(value);
                    break;
                case enuTimeUnit.Hour:
                    ts = TimeSpan.FromHours(value);
                    break;
                case enuTimeUnit.Minute:
                    ts = TimeSpan.FromMinutes(value);
                    break;
                case enuTimeUnit.Month:
                    ts = relativetime.AddMonths(value) - relativetime;
                    break;
                case enuTimeUnit.Week:
                    ts = new TimeSpan(7 * value, 0, 0, 0, 0);
                    break;
                case enuTimeUnit.Year:
                    ts = relativetime.AddYears(value) - relativetime;
                    break;
                default:
                    throw new Exception("TimeUnit error");
            }
            return ts;
        }


        public override int GetHashCode()
        {
            return CurID;
        }

        #endregion

    }
}
