/*
 * Holds shared static helpers: parsing stored names back into Task enums, month lengths, the wait
 * cursor, writing a string option under the current user's registry key, and the reminder time of
 * a task. The parsers and GetTheLastDay throw a plain Exception on any input they do not handle.
 * GetNotifyTime is what Task.UpdateLasttime uses to decide whether a repeating task may advance.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;


namespace Evravel.ToDoList
{
    public class TodoGlobal
    {

        private const string todolist = "ToDoList";
        private const string Evravel = "Evravel";

        public enum Version { Beta, official, crack, overtime };

        private const string onceTaskerror = "Task type error";
        public const string registed = "Thank you for registering Evravel InfoKeeper";
        public const string unregisted = "Unregistered ";

        public const string productversion = "";

        public static TodoGlobal.Version version;

        /// <summary>
        /// Accepts only the exact, case-sensitive enum member names, so it inverts the enum's
        /// ToString. The other two parsers follow the same rule.
        /// </summary>
        public static Task.enuTmMethod StringtoMethorEnum(string s)
        {
            switch (s)
            {
                case "once":
                    return Task.enuTmMethod.once;
                case "duetime":
                    return Task.enuTmMethod.duetime;
                case "routinely":
                    return Task.enuTmMethod.routinely;
                default:
                    throw new Exception("Error enuTmMethod");
            }
        }

        public static Task.enuStatus StringtoStatusEnum(string s)
        {
            switch (s)
            {
                case "Todo":
                    return Task.enuStatus.Todo;
                case "Done":
                    return Task.enuStatus.Done;
                default:
                    throw new Exception("Error enuStatus");
            }
        }

        public static Task.enuTimeUnit StringtoTimeEnum(string s)
        {
            switch (s)
            {
                case "Day":
                    return Task.enuTimeUnit.Day;
                case "Hour":
                    return Task.enuTimeUnit.Hour;
                case "Minute":
                    return Task.enuTimeUnit.Minute;
                case "Month":
                    return Task.enuTimeUnit.Month;
                case "Week":
                    return Task.enuTimeUnit.Week;
                case "Year":
                    return Task.enuTimeUnit.Year;
                default:
                    throw new Exception("Error enuTimeUnit");
            }
        }

        public static string XmltextConvert(string s)
        {
            s.Replace("&", "&amp;");
            s.Replace("'", "&apos;");
            s.Replace("\"", "&quot;");
            s.Replace(">", "&gt;");
            s.Replace("<", "&lt;");
            return s;

        }

        /// <summary>
        /// The leap-year test comes first because the switch alone always gives 28 for month 2. A
        /// month outside 1 to 12 throws.
        /// </summary>
        public static int GetTheLastDay(int year, int month)
        {
            if(DateTime.IsLeapYear(year) && month==2)
                return 29;

            switch (month)
            {
                case 2:
                    return 28;
                case 4:
                case 6:
                case 9:
                case 11:
                    return 30;
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    return 31;
                default:
                    throw new Exception("Invalid month");
            }
        }

        public static void SetCursor(Boolean busy)
        {
            if (busy)
            {
                Cursor.Current = Cursors.WaitCursor;                            
            }
            else
            {
                Cursor.Current = Cursors.Default;                            
            }
        }

        /// <summary>
        /// Writes the value under the current user's Software key, two levels down, creating either
        /// subkey when it does not exist yet. The keys are closed innermost first after writing,
        /// and an existing value of the same name is overwritten.
        /// </summary>
        public static void CreateOption(string option,string value)
        {
            RegistryKey SoftWare = Registry.CurrentUser.OpenSubKey("Software",true);
            RegistryKey Evravel = SoftWare.OpenSubKey("Evravel",true);
            if(Evravel==null)
                Evravel=SoftWare.CreateSubKey(TodoGlobal.Evravel);
            RegistryKey TodoList = Evravel.OpenSubKey(TodoGlobal.todolist,true);           
            if (TodoList == null)
                TodoList = Evravel.CreateSubKey(TodoGlobal.todolist);

            TodoList.SetValue(option,value);
            TodoList.Close();
            Evravel.Close();
            SoftWare.Close();
        }      

        #region task notify time
        //刚开始本来是以前提时间来替代触发时间
        public static DateTime GetNotifyTime(Task t)
        {
            // The lead span is computed from TmLastTime, so month and year lead units get their
            // real calendar length. A negative span is clamped to zero, so the reminder is never
            // later than TmLastTime. Example: a TmLastTime of 10:00 with a lead of 5 minutes gives
            // 09:55.
            TimeSpan ts=t.GetTimeSpan(t.TmLeadTimeValue, t.TmLeadTimeUnit,t.TmLastTime);
            TimeSpan no = new TimeSpan(0,0,0);
            if (ts < no)
                ts = no;
            return t.TmLastTime-ts  ;
        }

        #endregion

    }
}
