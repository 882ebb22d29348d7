/*
 * These tests cover the TaskTree under a WorkingTasks root: adding, inserting, moving, removing
 * and putting back, replacing, refreshing a tree view, and saving and loading the file. xUnit
 * builds a new instance for each test, so every test starts from a, b and c at level 1 with b1 and
 * b2 under b. Names prints a tree as "a,b(b1,b2),c", which lets a single string comparison check a
 * whole shape.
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
    /// The rules of the task tree and the file it is kept in.
    /// </summary>
    public class TaskTreeTests
    {
        readonly WorkingTasks wt = new WorkingTasks();
        readonly TaskTree tree;
        readonly Task a = Make("a"), b = Make("b"), c = Make("c"), b1 = Make("b1"), b2 = Make("b2");

        public TaskTreeTests()
        {
            tree = wt.RootTask.SubTasks;
            tree.Add(wt.RootTask, a);
            tree.Add(wt.RootTask, b);
            tree.Add(wt.RootTask, c);
            tree.Add(b, b1);
            tree.Add(b, b2);
        }

        /// <summary>
        /// RulesTests also builds its tasks with this.
        /// </summary>
        internal static Task Make(string name)
        {
            Task t = new Task();
            t.Name = name;
            return t;
        }

        internal static string Names(TaskTree t)
        {
            // This recurses into subtasks, and a task without subtasks gets no parentheses.
            return string.Join(",", t.Tasks.Select(x => x.Name + (x.SubTasks.Count > 0 ? "(" + Names(x.SubTasks) + ")" : "")));
        }

        [Fact]
        public void AddAndInsertPutTheTaskUnderItsParent()
        {
            Task x = Make("x");
            // Insert puts x just before b2, under b2's parent b.
            tree.Insert(b2, x);
            Assert.Equal("a,b(b1,x,b2),c", Names(tree));
            Assert.Same(b, x.Parent);
            // Tasks directly under the root are at level 1.
            Assert.Equal(1, a.Level);
            Assert.Equal(2, x.Level);
        }

        [Fact]
        public void EachPositionMoveMovesTheTask()
        {
            // Move Up: c before its previous sibling
            Assert.True(tree.MoveBefore(b, c));
            Assert.Equal("a,c,b(b1,b2)", Names(tree));
            // Move Down: a's next sibling goes before it
            Assert.True(tree.MoveBefore(a, c));
            Assert.Equal("c,a,b(b1,b2)", Names(tree));
            // Up a Level: b2 before its parent
            Assert.True(tree.MoveBefore(b, b2));
            Assert.Equal("c,a,b2,b(b1)", Names(tree));
            Assert.Equal(1, b2.Level);
            Assert.Same(wt.RootTask, b2.Parent);
            // Down a Level: b under its previous sibling, with its subtasks
            Assert.True(tree.MoveTo(b2, b));
            Assert.Equal("c,a,b2(b(b1))", Names(tree));
            Assert.Equal(3, b1.Level);
        }

        [Fact]
        public void ATaskCannotMoveIntoItsOwnSubtree()
        {
            // A task cannot go under its own child, under itself, or before its own child. Each
            // attempt returns false and leaves the tree as it was.
            Assert.False(tree.MoveTo(b1, b));
            Assert.False(tree.MoveTo(b, b));
            Assert.False(tree.MoveBefore(b1, b));
            Assert.Equal("a,b(b1,b2),c", Names(tree));
        }

        [Fact]
        public void RemovedTasksAndTheirSubtasksLeaveTheListsUntilUnRemove()
        {
            TaskView view = new TaskView(wt);
            // Remove keeps b and its subtasks in the tree but drops all three from the TaskView
            // lists.
            tree.Remove(b);
            Assert.Equal("a,c", string.Join(",", view.TaskMethod("", null).Select(t => t.Name).OrderBy(n => n)));
            Assert.Equal("a,b(b1,b2),c", Names(tree));
            tree.UnRemove(b);
            Assert.Equal(5, view.TaskMethod("", null).Count);
        }

        [Fact]
        public void RefreshOfFiveHundredTasksClearsTheTreeViewAndKeepsTheTasks()
        {
            TaskTreeviewManager manager = new TaskTreeviewManager(wt);
            System.Windows.Forms.TreeView tv = new System.Windows.Forms.TreeView();
            manager.AddView(new ViewTreeView(tv, wt));
            manager.Refresh();
            // At first there is one tree view node for each of the three top-level tasks.
            Assert.Equal(3, tv.Nodes.Count);
            // Top-level tasks are added until tree.Count reaches 500.
            while (tree.Count < 500)
                tree.Add(wt.RootTask, Make("t"));
            manager.Refresh();
            Assert.Equal(500, tree.Count);
            Assert.Equal(2, b.SubTasks.Count);
            // At 500 tasks, Refresh leaves the tree view empty, while the tasks and b's subtasks
            // stay as they are.
            Assert.Empty(tv.Nodes);
        }

        [Fact]
        public void ChangeKeepsThePlaceAndTheSubtasks()
        {
            Task nb = Make("B");
            // Change puts nb in b's place. b's subtasks come under nb, and nb takes b's level.
            tree.Change(b, nb);
            Assert.Equal("a,B(b1,b2),c", Names(tree));
            Assert.Same(nb, b1.Parent);
            Assert.Equal(1, nb.Level);
        }

        [Fact]
        public void SaveAndLoadGiveTheSameTree()
        {
            wt.places = new Places();
            Place office = new Place("Office");
            // Anyplace and Office are both put in the place list before saving, so that the places
            // of the loaded tasks can be found.
            wt.places.Add(ConstantValue.ctAnyPlace);
            wt.places.Add(office);
            b1.Place = office;
            b1.DoneStatus = Task.enuStatus.Done;
            b1.TmMethod = Task.enuTmMethod.routinely;
            b1.TmIntervalUnit = Task.enuTimeUnit.Week;
            // The begin time has no seconds, and it must read back exactly.
            b1.BeginTime = new DateTime(2026, 3, 4, 5, 6, 0);
            b1.Note = "note";
            // A deleted task is still saved, and it loads with its DeleteTag set.
            c.DeleteTag = true;
            string file = Path.GetTempFileName();
            wt.SaveToFile(file);

            WorkingTasks loaded = new WorkingTasks();
            // The loaded tree shares the same place list, so the place that is read back is the
            // very Office instance.
            loaded.places = wt.places;
            Assert.True(loaded.LoadFromFile(file));
            File.Delete(file);
            Assert.Equal("a,b(b1,b2),c", Names(loaded.RootTask.SubTasks));
            Task l1 = loaded.RootTask.SubTasks.Tasks[1].SubTasks.Tasks[0];
            Assert.Same(office, l1.Place);
            Assert.Equal(Task.enuStatus.Done, l1.DoneStatus);
            Assert.Equal(Task.enuTmMethod.routinely, l1.TmMethod);
            Assert.Equal(Task.enuTimeUnit.Week, l1.TmIntervalUnit);
            Assert.Equal(b1.BeginTime, l1.BeginTime);
            Assert.Equal("note", l1.Note);
            Assert.Equal(2, l1.Level);
            Assert.Equal("b", l1.Parent.Name);
            Assert.True(loaded.RootTask.SubTasks.Tasks[2].DeleteTag);
        }
    }
}
