/*
 * Tests reminders from the main window to NotifyForm and back, then tests TaskListControl on its
 * own. Tasks are made due five minutes from the current minute and added to a running main window.
 * Each test answers the NotifyForm that appears and checks the sound, Done now, the next time of a
 * routinely task, and After 1 minute. The later tests paint a bare TaskListControl onto a bitmap
 * and feed it keys through its protected handlers. They check edge cases of drawing and the
 * context menu. Notification and NotifyByRing are static on ConstantValue, so each test sets them
 * before starting the window and clears them at its end.
 */
using System;
using System.Linq;
using System.Threading;
using Evravel.ToDoList;
using TodoList_for_SP;
using Xunit;
using Task = Evravel.ToDoList.Task;

namespace TodoList.Tests
{
    /// <summary>
    /// Reminders from the main window to NotifyForm and back.
    /// </summary>
    public class ReminderTests
    {
        static Task Due(string name, Task.enuTmMethod method)
        {
            // not across the turn of a minute
            while (DateTime.Now.Second >= 58)
                Thread.Sleep(500);
            Task t = TaskTreeTests.Make(name);
            t.TmMethod = method;
            // the reminder comes the lead time (5 minutes) before: now
            t.BeginTime = t.TmLastTime = Time.DeleteSecond(DateTime.Now).AddMinutes(5);
            return t;
        }

        /// <summary>
        /// Adds the tasks in the main window and waits for the reminder they are due for.
        /// </summary>
        static NotifyForm Remind(FormMain main, params Task[] tasks)
        {
            // Adds the tasks at the root through viewmanager, then waits for a NotifyForm that is
            // visible.
            Ui.Do(main, delegate
            {
                foreach (Task t in tasks)
                    main.viewmanager.Add(main.workingtasks.RootTask, t);
            });
            return Ui.Wait<NotifyForm>(f => f.Visible);
        }

        /// <summary>
        /// Ticks the rows and picks what to do with each (Done now, After 1 minute, ...), then OK.
        /// </summary>
        static void Answer(NotifyForm f, Func<string, string> choice)
        {
            // lv_notifies is a TaskListControl whose rows are TaskListItem.
            TaskListControl list = (TaskListControl)Ui.Field(f, "lv_notifies");
            Ui.Do(f, delegate
            {
                foreach (TaskListItem row in list.Items)
                {
                    // A null choice leaves the row unticked, so only rows given a choice are acted
                    // on when OK is clicked.
                    row.ComboBoxResult = choice(row.TaskName);
                    row.Checked = row.ComboBoxResult != null;
                }
            });
            Ui.Click(f, "menu_ok");
        }

        [Fact]
        public void ADueReminderPopsUpWithItsSoundAndDoneNowMarksItDone()
        {
            Ui.ClearSaveFolder();
            // Sound is turned on as well, because the test checks the player.
            ConstantValue.Notification = ConstantValue.NotifyByRing = true;
            FormMain main = Ui.StartMain();
            Task call = Due("Call Bob", Task.enuTmMethod.duetime);
            Task water = Due("Water plants", Task.enuTmMethod.routinely);
            DateTime waterTime = water.TmLastTime;
            NotifyForm f = Remind(main, call, water);
            TaskListControl list = (TaskListControl)Ui.Field(f, "lv_notifies");
            // Both due tasks are in one NotifyForm, compared sorted.
            Assert.Equal(new[] { "Call Bob", "Water plants" }, Ui.Get(f, () => list.Items.Cast<TaskListItem>().Select(r => r.TaskName).OrderBy(n => n).ToArray()));
            // a choice stays when the choice box opens on another row, and when the main window
            // updates the row's task
            TaskListItem first = Ui.Get(f, () => (TaskListItem)list.Items[0]), second = Ui.Get(f, () => (TaskListItem)list.Items[1]);
            Ui.Do(f, delegate
            {
                // Each row gets its own choice, and then the choice box is opened on each row in
                // turn. The first row's task is then changed from the main window: the row's Tag
                // is a Notify, and that Notify's Tag is the task.
                first.ComboBoxResult = "After 2 minute";
                second.ComboBoxResult = "After 1 minute";
                Ui.Call(list, "ShowNotifyComBox", first);
                Ui.Call(list, "ShowNotifyComBox", second);
                main.viewmanager.UnDone((Task)((Notify)first.Tag).Tag);
            });
            Assert.Equal("After 2 minute", first.ComboBoxResult);
            // The same two row objects are still listed, still ticked, and the first keeps its
            // choice.
            Assert.Equal(new[] { first, second }, Ui.Get(f, () => list.Items.Cast<TaskListItem>().ToArray()));
            Assert.True(first.Checked && second.Checked);
            // the alarm sounds through the player, and ends
            SoundPlayer sound = (SoundPlayer)Ui.Field(main.taskNotifies, "Player");
            Assert.NotNull(sound);
            // Polls up to 40 times at 100 ms for canplay to turn true.
            for (int i = 0; i < 40 && !(bool)Ui.Field(sound, "canplay"); i++)
                Thread.Sleep(100);
            Assert.True((bool)Ui.Field(sound, "canplay"));

            Answer(f, name => "Done now");
            // For the routinely task, Done now only reports the next time, and the OK answers that
            // message.
            Assert.StartsWith("The routinely task \"Water plants\" will notify at", Ui.Answer("OK"));
            MainWindowTests.WaitClosed(f);
            Assert.Equal(Task.enuStatus.Done, call.DoneStatus);
            Assert.Contains("Call Bob[x]", MainWindowTests.Tree(main));
            // a routinely task moves on to its next time
            Assert.Equal(Task.enuStatus.Todo, water.DoneStatus);
            Assert.Equal(waterTime.AddDays(1), water.TmLastTime);
            // The static flags are cleared so later tests start with notification off.
            ConstantValue.Notification = ConstantValue.NotifyByRing = false;
            Ui.Close(main);
        }

        [Fact]
        public void AfterOneMinuteBringsTheReminderBackAMinuteLater()
        {
            Ui.ClearSaveFolder();
            ConstantValue.Notification = true;
            FormMain main = Ui.StartMain();
            Task rent = Due("Pay rent", Task.enuTmMethod.duetime);
            NotifyForm f = Remind(main, rent);
            Answer(f, name => "After 1 minute");
            MainWindowTests.WaitClosed(f);
            Assert.Equal(Task.enuStatus.Todo, rent.DoneStatus);
            Notify later = main.taskNotifies.Items.Single(n => n.Tag == rent);
            // The snoozed notify falls 50 to 61 seconds from now. The cycle timer runs with an
            // interval of at most 61 000 ms, and ReachItem holds only this task.
            Assert.InRange(later.notifyTime, DateTime.Now.AddSeconds(50), DateTime.Now.AddSeconds(61));
            Assert.True(main.taskNotifies.timerCycle.Enabled);
            Assert.InRange(main.taskNotifies.timerCycle.Interval, 1, 61000);
            Assert.Same(rent, main.taskNotifies.ReachItem.Single().Tag);
            ConstantValue.Notification = false;
            Ui.Close(main);
        }

        /// <summary>
        /// Calls the protected OnPaint with a Graphics over a 300 by 300 bitmap and the list's
        /// client rectangle, so drawing runs without a screen.
        /// </summary>
        static void Paint(TaskListControl list)
        {
            using (System.Drawing.Bitmap b = new System.Drawing.Bitmap(300, 300))
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b))
                Ui.Call(list, "OnPaint", new System.Windows.Forms.PaintEventArgs(g, list.ClientRectangle));
        }

        /// <summary>
        /// Sends the key to the protected OnKeyDown the given number of times.
        /// </summary>
        static void Key(TaskListControl list, System.Windows.Forms.Keys key, int times = 1)
        {
            for (int i = 0; i < times; i++)
                Ui.Call(list, "OnKeyDown", new System.Windows.Forms.KeyEventArgs(key));
        }

        static TaskListItem Row(string name)
        {
            return new TaskListItem(name, 3, "a note", "Todo", "duetime", 1, DateTime.Now, false);
        }

        [Fact]
        public void TheListDrawsAndTakesKeysAfterItsRowsShrinkAndWhenNarrow()
        {
            TaskListControl list = new TaskListControl();
            list.CheckBox = true;
            list.Size = new System.Drawing.Size(240, 100);
            // Twenty rows in a list 100 pixels tall, and fifteen Down presses that must move the
            // view away from its top.
            for (int i = 0; i < 20; i++)
                list.AddItem(Row("Task " + i));
            Paint(list);
            Key(list, System.Windows.Forms.Keys.Down, 15);
            Paint(list);
            // replaced by a shorter list: drawn from its top, and Return has no row to act on
            list.Items = new System.Collections.ArrayList { Row("Left") };
            Paint(list);
            Key(list, System.Windows.Forms.Keys.Return);
            Assert.False(((TaskListItem)list.Items[0]).Checked);
            Key(list, System.Windows.Forms.Keys.Return);
            Key(list, System.Windows.Forms.Keys.Down);
            Key(list, System.Windows.Forms.Keys.Return);
            Assert.True(((TaskListItem)list.Items[0]).Checked);
            // emptied while scrolled down
            for (int i = 0; i < 20; i++)
                list.AddItem(Row("Task " + i));
            Paint(list);
            Key(list, System.Windows.Forms.Keys.Down, 15);
            Paint(list);
            // ClearList while scrolled down, and the list must still paint afterwards.
            list.ClearList();
            Paint(list);
            // too narrow for any text
            list.AddItem(Row("A long task name"));
            // At 30 pixels wide there is no room for any text, yet the row must still paint.
            list.Width = 30;
            Paint(list);
        }

        [Fact]
        public void TheListMenuSwitchesTheSecondLineBetweenDateAndUrgency()
        {
            TaskListControl list = new TaskListControl();
            // The menu holds two choices with a separator between them, and Show Date is checked
            // at the start.
            Assert.Equal(new[] { "Show Date", "-", "Show Urgency" }, list.ContextMenu.MenuItems.Cast<System.Windows.Forms.MenuItem>().Select(m => m.Text).ToArray());
            Assert.True(list.DisplayDate && list.ContextMenu.MenuItems[0].Checked);
            // Each click checks its own item, unchecks the other, and sets DisplayDate to match.
            list.ContextMenu.MenuItems[2].PerformClick();
            Assert.False(list.DisplayDate);
            Assert.True(list.ContextMenu.MenuItems[2].Checked);
            Assert.False(list.ContextMenu.MenuItems[0].Checked);
            list.ContextMenu.MenuItems[0].PerformClick();
            Assert.True(list.DisplayDate);
        }
    }
}
