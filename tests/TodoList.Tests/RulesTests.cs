/*
 * These tests cover the task lists and searches of TaskView, urgency, how UpdateLasttime
 * reschedules a routinely task, the reminder timer of Notifies, and saving settings and places.
 * Each task is a bare task from TaskTreeTests.Make with its method, times and importance set by
 * Timed, and is hung under a WorkingTasks root before a TaskView reads it. Some tests write static
 * ConstantValue fields such as FactorImpotant, FactorUrgency and ctRemindUnit, and those values
 * stay set for the tests that run after them.
 */
using System;
using System.IO;
using System.Linq;
using Evravel.ToDoList;
using Xunit;
using Task = Evravel.ToDoList.Task;

namespace TodoList.Tests
{
    /// <summary>
    /// The rules the lists, reminders, settings and places rest on.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// The expected times below are built from this rather than from raw DateTime.Now, because
        /// the assertions compare DateTime values exactly.
        /// </summary>
        static DateTime Minute(DateTime t)
        {
            return Time.TimeExactMinute(t);
        }

        static Task Timed(string name, Task.enuTmMethod method, DateTime due, int importance = 3)
        {
            Task t = TaskTreeTests.Make(name);
            t.TmMethod = method;
            // Begin time and last time start out equal, so a routinely task counts its intervals
            // from the due time it is given. Importance defaults to 3.
            t.BeginTime = t.TmLastTime = due;
            t.Importance = importance;
            return t;
        }

        [Fact]
        public void TodoListsOpenTasksByImportanceAndUrgencyAndDoneListsByPlaceAndText()
        {
            WorkingTasks wt = new WorkingTasks();
            Place home = new Place("Home");
            // With both factors at 5, a task's rank is importance*5 + urgency*5, worked out in the
            // comment before the first assertion. These are static fields, so the values stay set
            // for later tests.
            ConstantValue.FactorImpotant = ConstantValue.FactorUrgency = 5;
            Task low = Timed("low", Task.enuTmMethod.once, DateTime.Now, 1);
            Task high = Timed("high", Task.enuTmMethod.once, DateTime.Now, 4);
            // This is a duetime task whose time passed an hour ago, which is what gives it the top
            // urgency checked below.
            Task overdue = Timed("overdue", Task.enuTmMethod.duetime, DateTime.Now.AddHours(-1), 1);
            Task done = Timed("done milk", Task.enuTmMethod.once, DateTime.Now);
            Task doneHome = Timed("done bread", Task.enuTmMethod.once, DateTime.Now);
            done.DoneStatus = doneHome.DoneStatus = Task.enuStatus.Done;
            doneHome.Place = home;
            foreach (Task t in new[] { low, high, overdue, done, doneHome })
                wt.RootTask.SubTasks.Add(wt.RootTask, t);
            TaskView view = new TaskView(wt);

            // 1*5 + 5*5 (overdue: urgency 5) = 30, 4*5 + 1*5 = 25, 1*5 + 1*5 = 10
            Assert.Equal(new[] { "overdue", "high", "low" }, view.ToDo(null).Select(t => t.Name).ToArray());
            Assert.Equal(5, overdue.Urgency);
            // None of the open tasks has the home place, so the home list is empty.
            Assert.Empty(view.ToDo(home));
            // Empty text and a null place match both done tasks.
            Assert.Equal(2, view.Done("", null).Count);
            // The text search ignores case, since "BREAD" finds "done bread", and it keeps only
            // tasks at the given place.
            Assert.Equal(new[] { "done bread" }, view.Done("BREAD", home).Select(t => t.Name).ToArray());
            // "done milk" matches the text but is not at home.
            Assert.Empty(view.Done("milk", home));
        }

        [Fact]
        public void SearchMatchesTextAndMethod()
        {
            WorkingTasks wt = new WorkingTasks();
            wt.RootTask.SubTasks.Add(wt.RootTask, Timed("Buy milk", Task.enuTmMethod.once, DateTime.Now));
            wt.RootTask.SubTasks.Add(wt.RootTask, Timed("Milk the cow", Task.enuTmMethod.duetime, DateTime.Now.AddDays(1)));
            wt.RootTask.SubTasks.Add(wt.RootTask, Timed("Call Bob", Task.enuTmMethod.duetime, DateTime.Now.AddDays(1)));
            TaskView view = new TaskView(wt);
            // "milk" finds "Buy milk" and "Milk the cow" whatever their case, and "Call Bob" is
            // left out. A null method means any method.
            Assert.Equal(2, view.TaskMethod("milk", null).Count);
            Assert.Equal(new[] { "Milk the cow" }, view.TaskMethod("milk", Task.enuTmMethod.duetime).Select(t => t.Name).ToArray());
            // Empty text matches every task, so only the method filter applies here.
            Assert.Equal(new[] { "Buy milk" }, view.TaskMethod("", Task.enuTmMethod.once).Select(t => t.Name).ToArray());
        }

        [Fact]
        public void UrgencyRisesAsTheDueTimeNears()
        {
            // Worked example with a one-hour lead time: at three hours out the urgency is 1, at
            // ninety minutes it is 2, and at thirty minutes, inside the lead time, it is 3.
            Task t = Timed("t", Task.enuTmMethod.duetime, DateTime.Now.AddHours(3));
            t.TmLeadTimeValue = 1;
            t.TmLeadTimeUnit = Task.enuTimeUnit.Hour;
            TaskView.UpdateTaskUrgency(t);
            Assert.Equal(1, t.Urgency);
            t.BeginTime = DateTime.Now.AddMinutes(90);
            TaskView.UpdateTaskUrgency(t);
            Assert.Equal(2, t.Urgency);
            t.BeginTime = DateTime.Now.AddMinutes(30);
            TaskView.UpdateTaskUrgency(t);
            Assert.Equal(3, t.Urgency);
        }

        /// <summary>
        /// A routinely task that is done once its reminder came moves on to its next time.
        /// </summary>
        static DateTime NextTime(Task.enuTimeUnit unit, int value, DateTime begin)
        {
            Task t = Timed("r", Task.enuTmMethod.routinely, begin);
            t.TmIntervalUnit = unit;
            t.TmIntervalValue = value;
            t.DoneStatus = Evravel.ToDoList.Task.enuStatus.Done;
            t.UpdateLasttime();
            Assert.Equal(Evravel.ToDoList.Task.enuStatus.Todo, t.DoneStatus);
            return t.TmLastTime;
        }

        [Fact]
        public void UpdateLasttimeMovesARoutinelyTaskToItsNextTimeInEachUnit()
        {
            DateTime now = Minute(DateTime.Now), today = DateTime.Today;
            DateTime month = new DateTime(today.Year, today.Month, 1);
            // Worked example: the task began 25 minutes ago and repeats every 10 minutes. Its
            // times run -15, -5, then +5, and +5 is the first one after now.
            Assert.Equal(now.AddMinutes(5), NextTime(Task.enuTimeUnit.Minute, 10, now.AddMinutes(-25)));
            // Hourly from 150 minutes ago: the times run -90, -30, then +30.
            Assert.Equal(now.AddMinutes(30), NextTime(Task.enuTimeUnit.Hour, 1, now.AddMinutes(-150)));
            // Daily from three days back: today at midnight has already passed, so the next time
            // is tomorrow.
            Assert.Equal(today.AddDays(1), NextTime(Task.enuTimeUnit.Day, 1, today.AddDays(-3)));
            // Weekly from 15 days back: the times run -8, -1, then +6 days.
            Assert.Equal(today.AddDays(6), NextTime(Task.enuTimeUnit.Week, 1, today.AddDays(-15)));
            // Monthly from the first of the month three months back: the next first of a month
            // still to come is next month's.
            Assert.Equal(month.AddMonths(1), NextTime(Task.enuTimeUnit.Month, 1, month.AddMonths(-3)));
            // begun a day later in the month a year ago: its twelfth month is tomorrow
            DateTime lastYear = today.AddMonths(-12).AddDays(1);
            Assert.Equal(lastYear.AddMonths(12), NextTime(Task.enuTimeUnit.Month, 1, lastYear));
            // Yearly from two years back: this month's first has passed, so the next time is a
            // year on from it.
            Assert.Equal(month.AddYears(1), NextTime(Task.enuTimeUnit.Year, 1, month.AddYears(-2)));
            // done on its reminder, a little before its time: one interval on
            Assert.Equal(now.AddMinutes(63), NextTime(Task.enuTimeUnit.Hour, 1, now.AddMinutes(3)));
        }

        [Fact]
        public void UpdateLasttimeLeavesATaskWhoseReminderHasNotCome()
        {
            DateTime due = Minute(DateTime.Now).AddHours(2);
            // This task is not done, so its last time stays put even though it is two days old.
            Task open = Timed("r", Task.enuTmMethod.routinely, due.AddDays(-2));
            open.UpdateLasttime();
            Assert.Equal(due.AddDays(-2), open.TmLastTime);
            // This task is done, but its time is two hours off and its reminder has not come, so
            // it is not moved.
            Task early = Timed("r", Task.enuTmMethod.routinely, due);
            early.DoneStatus = Task.enuStatus.Done;
            early.UpdateLasttime();
            Assert.Equal(due, early.TmLastTime);
            Task once = Timed("o", Task.enuTmMethod.once, due);
            // For a once task, UpdateLasttime puts the last time back to the begin time instead of
            // stepping it forward.
            once.TmLastTime = DateTime.MinValue;
            once.UpdateLasttime();
            Assert.Equal(due, once.TmLastTime);
        }

        [Fact]
        public void NotifiesArmsItsTimerForTheEarliestReminderOfAnOpenTimedTask()
        {
            Notifies notifies = new Notifies(null);
            DateTime now = Minute(DateTime.Now);
            Task later = Timed("later", Task.enuTmMethod.duetime, now.AddMinutes(20));
            Task sooner = Timed("sooner", Task.enuTmMethod.routinely, now.AddMinutes(12));
            Task past = Timed("past", Task.enuTmMethod.duetime, now.AddMinutes(-10));
            Task once = Timed("once", Task.enuTmMethod.once, now.AddMinutes(8));
            Task done = Timed("done", Task.enuTmMethod.duetime, now.AddMinutes(8));
            done.DoneStatus = Evravel.ToDoList.Task.enuStatus.Done;
            Task removed = Timed("removed", Task.enuTmMethod.duetime, now.AddMinutes(8));
            removed.DeleteTag = true;
            // Only open timed tasks whose time is still to come are kept. The task in the past,
            // the once task, the done task and the deleted task are all dropped.
            notifies.GetAllNotify(new[] { later, sooner, past, once, done, removed }.ToList());
            Assert.Equal(new[] { "later", "sooner" }, notifies.Items.Select(n => ((Task)n.Tag).Name).ToArray());

            // The earliest reminder becomes the one reached, and the timer is armed for it.
            notifies.GetNextNotify();
            // the reminder comes its lead time (5 minutes) before the time
            Assert.Equal(now.AddMinutes(7), notifies.Items.Single(n => n.Tag == sooner).notifyTime);
            Assert.Same(sooner, notifies.ReachItem.Single().Tag);
            Assert.True(notifies.timerCycle.Enabled);
            // The reminder is at now + 7 minutes. Because now was cut to the minute, up to a
            // minute of real time may already have gone by, so the interval falls between 6 and 7
            // minutes.
            Assert.InRange(notifies.timerCycle.Interval, 6 * 60000, 7 * 60000);

            notifies.DeleteNotify(sooner);
            notifies.DeleteNotify(later);
            // With no reminders left, the timer is switched off.
            notifies.GetNextNotify();
            Assert.False(notifies.timerCycle.Enabled);
        }

        [Fact]
        public void SettingsAndPlacesAreSavedAndReadBack()
        {
            string file = Path.GetTempFileName();
            int factor = ConstantValue.FactorImpotant;
            ConstantValue.FactorImpotant = 7;
            ConstantValue.ctRemindUnit = Task.enuTimeUnit.Hour;
            // Save writes the static ConstantValue values to the file. They are overwritten just
            // below so that Load has to bring them back.
            new Setting().Save(file);
            ConstantValue.FactorImpotant = 1;
            ConstantValue.ctRemindUnit = Task.enuTimeUnit.Minute;
            Assert.True(new Setting().Load(file));
            Assert.Equal(7, ConstantValue.FactorImpotant);
            Assert.Equal(Task.enuTimeUnit.Hour, ConstantValue.ctRemindUnit);
            // the shipped defaults
            Assert.True(new Setting().LoadDefault());
            Assert.Equal(5, ConstantValue.FactorImpotant);
            Assert.Equal(Task.enuTimeUnit.Minute, ConstantValue.ctRemindUnit);
            Assert.False(ConstantValue.Notification);

            Places places = new Places();
            places.Add(new Place("Office"));
            // This place has an empty name and an empty memo. Office, built without a memo, reads
            // back with ConstantValue.ctPlaceMemo.
            places.Add(new Place("") { Memo = "" });
            places.SaveToFile(file);
            Places read = new Places();
            Assert.True(read.LoadFromFile(file));
            // The values are sorted so the check does not depend on the order of places.Values.
            Assert.Equal(new[] { "", "Office" }, read.places.Values.Cast<Place>().Select(p => p.Name).OrderBy(n => n).ToArray());
            Assert.Equal(new[] { "", ConstantValue.ctPlaceMemo }, read.places.Values.Cast<Place>().Select(p => p.Memo).OrderBy(n => n).ToArray());
            File.Delete(file);
            // a first start reads the shipped places: Anyplace alone
            Places shipped = new Places();
            // A file that does not exist gives the shipped places, in which the any-place key
            // holds Anyplace.
            shipped.LoadFromFile(Path.Combine(Path.GetTempPath(), "none.xml"));
            Assert.Equal("Anyplace", shipped.GetFromKey(ConstantValue.ctAnyPlace.Key).Name);
        }
    }
}
