/*
 * Builds filtered, sorted task lists from the shared WorkingTasks tree. Each public query clears
 * the single Result list, walks the tree depth-first with a predicate, then sorts Result and
 * returns that same list object. Because the list is reused, a list returned earlier changes when
 * the next query runs, so copy it to keep it. Sorting by factor and the notify check also write
 * TmLastTime and Urgency back into the tasks.
 */
using System;
using System.Collections.Generic;

namespace Evravel.ToDoList
{
    public class TaskView
    {
        public WorkingTasks workTasks;
        /// <summary>
        /// Shared output buffer for every query. It is cleared at the start of each call and
        /// returned by reference.
        /// </summary>
        public List<Task> Result;
        public TaskView(WorkingTasks worktasks)
        {
            this.workTasks = worktasks;
            this.Result = new List<Task>();
        }

        #region Tools
/// <summary>
/// for compare,*** condition can be null
/// </summary>
/// <param name="t"></param>
/// <param name="condition" ></param>
/// <returns></returns>
        delegate bool ChecktaskExe(Task t, object condition, object filter);

        /// <summary>
        /// A parent is tested before its children, so before sorting it comes ahead of them in
        /// Result. A task with DeleteTag set is skipped together with its whole subtree, including
        /// children that are not deleted.
        /// </summary>
        private void StatusTravering(TaskTree tasktree, ChecktaskExe checktask, object condition, object filter)
        {
            foreach (Task t in tasktree)
            {
                if (t.DeleteTag)
                {
                    continue;
                }

                if (checktask(t, condition, filter))
                {
                    this.Result.Add(t);
                }
                if (t.SubTasks.Count != 0)
                {
                    this.StatusTravering(t.SubTasks, checktask, condition, filter);
                }
            }
        }

        /// <summary>
        /// With method null only the name is matched. Otherwise the reminder method must match too.
        /// filter must be a non-null string; an empty string matches every name.
        /// </summary>
        private bool TaskFilterCheck(Task t, object method, object filter)
        {
            if (method == null)
            {
                return t.Name.ToLower().IndexOf(((string)filter).ToLower()) >= 0;
            }
            else
            {
                return (t.TmMethod == (Task.enuTmMethod)method
                    && (t.Name.ToLower().IndexOf(((string)filter).ToLower()) >= 0));
            }
        }

        /// <summary>
        /// A null place, or one with an empty Name, means any place. Otherwise the task's Place
        /// must be the same object as place; an equal Key alone does not match, since Place defines
        /// no == operator.
        /// </summary>
        private bool TodoCheck(Task t, object place, object filter)
        {
            if (place == null || ((Place)place).Name == "")   //if any place
            {
                return t.DoneStatus == Task.enuStatus.Todo;
            }
            else              //place is set
            {
                return t.DoneStatus == Task.enuStatus.Todo
                    && t.Place == (Place)place; //because any place using true
            }
        }

        /// <summary>
        /// When a place is set, the match is by Key, and the task name must also contain filter,
        /// ignoring case. With any place, filter is ignored.
        /// </summary>
        private bool DoneCheck(Task t, object place, object filter)
        {
            if (place == null || ((Place)place).Name == "")   //if any place
            {
                return t.DoneStatus == Task.enuStatus.Done;
            }
            else              //place is set
            {
                return (t.DoneStatus == Task.enuStatus.Done
                    && t.Place.Key == ((Place)place).Key                    //because any place using true
                && (t.Name.ToLower().IndexOf(((string)filter).ToLower()) >= 0));
            }
        }

        /// <summary>
        /// need call update lasttime,
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        private bool NotifyCheck(Task t,object condition,object filter)
        {
            // Done tasks and once tasks never qualify. A duetime task qualifies only while
            // TmLastTime is still ahead. A routinely task always qualifies; if its TmLastTime has
            // passed, UpdateLasttime runs, so this query changes the task.
            if ((t.DoneStatus == Task.enuStatus.Done)
                || (t.TmMethod == Task.enuTmMethod.once))
            {
                return false;
            }
            switch (t.TmMethod)
            {
                case Task.enuTmMethod.duetime:
                    if (t.TmLastTime < DateTime.Now)
                    {
                        return false;
                    }

                    return true;
                case Task.enuTmMethod.routinely:
                    if (t.TmLastTime < DateTime.Now)
                    {
                        t.UpdateLasttime();
                    }
                    return true;
                default:
                    return false;
            }

        }
        #endregion

        #region Comparers
        /// <summary>
        /// The arguments are compared in reverse, so sorting with this puts the newest creation
        /// time first.
        /// </summary>
        private int ComparerTaskcreatetime(Task t1, Task t2)
        {
            if (t2.CreatingTime > t1.CreatingTime)
            {
                return 1;
            }
            else if (t2.CreatingTime == t1.CreatingTime)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        private int ComparerTaskLastTime(Task t1, Task t2)
        {
            if (t1.TmLastTime > t2.TmLastTime)
            {
                return 1;
            }
            else if (t1.TmLastTime == t2.TmLastTime)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        private int ComparerTaskImportance(Task t1, Task t2)
        {
            if (t1.Importance > t2.Importance)
            {
                return 1;
            }

            if (t1.Importance == t2.Importance)
            {
                return 0;
            }

            return -1;

        }

        private int ComparerTaskUrgency(Task t1, Task t2)
        {
            if (t1.Urgency > t2.Urgency)
            {
                return 1;
            }

            if (t1.Urgency == t2.Urgency)
            {
                return 0;
            }

            return -1;

        }

        private int ComparerTaskFactor(Task t1, Task t2)
        {
            // The factor of t2 is taken first, so the sort is descending: a task with factor 12
            // comes before one with factor 7. Each comparison recomputes urgency, so sorting
            // updates the tasks.
            int f1 = GetFactorResult(t2);   //desc situation
            int f2 = GetFactorResult(t1);

            if (f1 > f2)
            {
                return 1;
            }

            if (f1 == f2)
            {
                return 0;
            }

            return -1;
        }

        #endregion

        #region Factor

        /// <summary>
        /// Urgency is refreshed first, then Importance and Urgency are weighted by
        /// ConstantValue.FactorImpotant and FactorUrgency. With weights a and b, Importance 2 and
        /// Urgency 3 give 2a + 3b.
        /// </summary>
        public int GetFactorResult(Task t)
        {
            UpdateTaskUrgency(t);
            return t.Importance * ConstantValue.FactorImpotant
                + t.Urgency * ConstantValue.FactorUrgency;
        }

        /// <summary>
        /// Only duetime and routinely tasks get a new Urgency; others keep their stored value. With
        /// lead time L, clamped to at least zero, a now at or before TmLastTime − 2L gives 1, at or
        /// before TmLastTime − L gives 2, at or before TmLastTime gives 3, and later gives 5.
        /// Example: TmLastTime 18:00, L one hour, now 16:30 is after 16:00 but not after 17:00, so
        /// Urgency is 2. With L zero, only 1 or 5 can result.
        /// </summary>
        public static void UpdateTaskUrgency(Task t)
        {
            // This runs for every reminder method, including those whose Urgency is left unchanged
            // below.
            t.UpdateLasttime();//It is necessary.

            if ((t.TmMethod == Task.enuTmMethod.duetime)
                || (t.TmMethod == Task.enuTmMethod.routinely))
            {
                // The lead time is measured back from TmLastTime, which GetTimeSpan receives as
                // its reference date.
                TimeSpan leadtime = t.GetTimeSpan(
                    t.TmLeadTimeValue,
                    t.TmLeadTimeUnit,
                    (t.TmLastTime));

                TimeSpan zero = new TimeSpan(0, 0, 0);
                if (leadtime<zero)
                {
                    leadtime = zero;
                }

                DateTime lasttime = t.TmLastTime - leadtime;
                DateTime lasttime2 = lasttime - leadtime;

                DateTime now = DateTime.Now;

                if (now <= lasttime2)
                {
                    t.Urgency = 1;
                    return;
                }


                if ((now > lasttime2) && (now <= lasttime))
                {
                    t.Urgency = 2;
                    return;
                }

                if ((now > lasttime) && (now <= t.TmLastTime))
                {
                    t.Urgency = 3;
                    return;
                }

                if (now > t.TmLastTime)
                {
                    t.Urgency = 5;
                    return;
                }
            }
        }

        #endregion

        #region Filters
        /// <summary>
        ///  place is set
        /// </summary>
        /// <param name="place"></param>
        /// <returns></returns>
        public List<Task> ToDo(Place place)
        {
            Result.Clear();
            this.StatusTravering(this.workTasks.RootTask.SubTasks,
                new ChecktaskExe(this.TodoCheck), place, null);
            this.Result.Sort(new Comparison<Task>(this.ComparerTaskFactor));
            return this.Result;
        }

        public List<Task> Done(string filter, object place)
        {
            // When a place is set, filter must be non-null because DoneCheck lowercases it.
            // Results are sorted newest first.
            Result.Clear();
            this.StatusTravering(this.workTasks.RootTask.SubTasks,
                new ChecktaskExe(this.DoneCheck), place, filter);
            this.Result.Sort(new Comparison<Task>(this.ComparerTaskcreatetime));
            return this.Result;
        }

        public List<Task> Notifying()
        {
            // Results are tasks with a reminder still to come, newest first. Running this may
            // advance the TmLastTime of routinely tasks.
            Result.Clear();
            this.StatusTravering(this.workTasks.RootTask.SubTasks,
                new ChecktaskExe(this.NotifyCheck), null,null);
            this.Result.Sort(new Comparison<Task>(this.ComparerTaskcreatetime));
            return this.Result;
        }

        public List<Task> TaskMethod(string filter, object method)
        {
            // A null method lists tasks of every method whose name contains filter.
            Result.Clear();
            this.StatusTravering(this.workTasks.RootTask.SubTasks,
                new ChecktaskExe(this.TaskFilterCheck), method, filter);
            this.Result.Sort(new Comparison<Task>(this.ComparerTaskcreatetime));
            return this.Result;
        }
        #endregion
    }
}
