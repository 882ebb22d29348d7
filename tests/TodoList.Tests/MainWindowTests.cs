/*
 * Exercises the task tree and the FormTask editor through the main window's menus. Each result is
 * checked on screen and again in AllTasks.xml, which is read back into a separate WorkingTasks.
 * The internal static helpers are shared with the other test classes: one opens the editor from a
 * menu, one fills its fields, and another clicks a menu and waits for the form to hide. Tree
 * flattens tv_task into a string such as "Z,A(A1)", so a single assertion covers names, order,
 * nesting and ticks. Each test starts from an emptied save folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Evravel.ToDoList;
using TodoList_for_SP;
using Xunit;
using Task = Evravel.ToDoList.Task;

namespace TodoList.Tests
{
    /// <summary>
    /// The task tree and the task editor (FormTask), through the main window's menus.
    /// </summary>
    public class MainWindowTests : IDisposable
    {
        readonly FormMain main;

        public MainWindowTests()
        {
            Ui.ClearSaveFolder();
            main = Ui.StartMain();
        }

        public void Dispose()
        {
            // RefreshAndANewStartShowTheSameTree closes the window itself, so Dispose closes the
            // window only while it is still open and shown.
            if (!main.IsDisposed && main.Visible)
                Ui.Close(main);
        }

        /// <summary>
        /// Clicks the menu on the given form, then returns the FormTask that this brings up.
        /// </summary>
        internal static FormTask Editor(Form main, string menu)
        {
            Ui.Click(main, menu);
            return Ui.Wait<FormTask>();
        }

        /// <summary>
        /// Sets the name, importance and method. dtp_begin is set only when due has a value;
        /// otherwise it keeps whatever the editor put there.
        /// </summary>
        internal static void Set(FormTask f, string name, int importance = 3, Task.enuTmMethod method = Task.enuTmMethod.once, DateTime? due = null)
        {
            Ui.Do(f, delegate
            {
                ((TextBox)Ui.Field(f, "txt_name")).Text = name;
                ComboBoxString2Int.SelectItem((ComboBox)Ui.Field(f, "cb_importance"), importance);
                EnumName.ComboBoxSelectTheItem((ComboBox)Ui.Field(f, "cb_method"), typeof(Task.enuTmMethod), method);
                if (due.HasValue)
                    ((DateTimePicker)Ui.Field(f, "dtp_begin")).Value = due.Value;
            });
        }

        /// <summary>
        /// Clicks the menu, then blocks until the form has hidden.
        /// </summary>
        internal static void Press(Form f, string menu)
        {
            Ui.Click(f, menu);
            WaitClosed(f);
        }

        internal static void WaitClosed(Form f)
        {
            // Polls up to 200 times at 50 ms, about 10 seconds, before asserting that the form is
            // hidden.
            for (int i = 0; i < 200 && f.Visible; i++)
                Thread.Sleep(50);
            Ui.Check();
            Assert.False(f.Visible);
        }

        void NewTask(string menu, string name, int importance = 3, Task.enuTmMethod method = Task.enuTmMethod.once, DateTime? due = null)
        {
            FormTask f = Editor(main, menu);
            Set(f, name, importance, method, due);
            Press(f, "m_save");
        }

        /// <summary>
        /// The tree as shown: names, [x] for a ticked check box, subtasks in brackets.
        /// </summary>
        internal static string Tree(FormMain main)
        {
            return Ui.Get(main, () => Nodes(main.tv_task.Nodes));
        }

        /// <summary>
        /// Joins siblings with commas and recurses into children. For example, node A with child A1
        /// followed by a ticked node B gives "A(A1),B[x]".
        /// </summary>
        static string Nodes(TreeNodeCollection nodes)
        {
            return string.Join(",", nodes.Cast<TreeNode>().Select(n => n.Text + (n.Checked ? "[x]" : "") + (n.Nodes.Count > 0 ? "(" + Nodes(n.Nodes) + ")" : "")));
        }

        /// <summary>
        /// Focuses tv_task before choosing the node and asserts that the tree kept focus. If no
        /// node has the name, SelectedNode is set to null and null is returned.
        /// </summary>
        internal static TreeNode Select(FormMain main, string name)
        {
            TreeNode node = null;
            Ui.Do(main, delegate
            {
                main.tv_task.Focus();
                node = Find(main.tv_task.Nodes, name);
                main.tv_task.SelectedNode = node;
            });
            Assert.True(Ui.Get(main, () => main.tv_task.Focused));
            return node;
        }

        /// <summary>
        /// Searches depth first, parent before children, so when names repeat the first one met
        /// wins. Returns null when nothing matches.
        /// </summary>
        static TreeNode Find(TreeNodeCollection nodes, string name)
        {
            foreach (TreeNode n in nodes)
            {
                TreeNode found = n.Text == name ? n : Find(n.Nodes, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The saved tasks, as a new start reads them.
        /// </summary>
        internal static WorkingTasks Saved(FormMain main)
        {
            WorkingTasks wt = new WorkingTasks();
            // Reuses the window's places collection instead of loading places from a file.
            wt.places = main.workingtasks.places;
            Assert.True(wt.LoadFromFile(Path.Combine(Ui.SaveFolder, "AllTasks.xml")));
            return wt;
        }

        /// <summary>
        /// Adds the named tasks at the root in the order given, bypassing the editor.
        /// </summary>
        void Add(params string[] names)
        {
            Ui.Do(main, delegate
            {
                foreach (string name in names)
                    main.viewmanager.Add(main.workingtasks.RootTask, TaskTreeTests.Make(name));
            });
        }

        [Fact]
        public void NewTaskAndNewSubTaskGoWhereTheSelectionSays()
        {
            DateTime due = Time.DeleteSecond(DateTime.Now.AddHours(1));
            // With nothing selected, m_addtaskbef makes A the only root task. With A selected,
            // m_addtasksub puts A1 under A and m_addtaskbef puts Z before A.
            NewTask("m_addtaskbef", "A", 5, Task.enuTmMethod.duetime, due);
            Assert.Equal("A", Tree(main));
            Select(main, "A");
            NewTask("m_addtasksub", "A1");
            Assert.Equal("A(A1)", Tree(main));
            Select(main, "A");
            NewTask("m_addtaskbef", "Z");
            Assert.Equal("Z,A(A1)", Tree(main));

            WorkingTasks saved = Saved(main);
            Assert.Equal("Z,A(A1)", TaskTreeTests.Names(saved.RootTask.SubTasks));
            // Index 1 is A, because Z was put in front of it.
            Task a = saved.RootTask.SubTasks.Tasks[1];
            Assert.Equal(5, a.Importance);
            Assert.Equal(Task.enuTmMethod.duetime, a.TmMethod);
            Assert.Equal(due, a.BeginTime);
            // The place was never set in the editor, and it comes back as "Anyplace".
            Assert.Equal("Anyplace", a.Place.Name);

            Ui.Click(main, "m_totodo");
            Assert.Contains("A", Ui.Get(main, () => ((ListView)Ui.Field(main, "lv_list")).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray()));
        }

        [Fact]
        public void EditChangesTheTaskAndCancelChangesNothing()
        {
            NewTask("m_addtaskbef", "A");
            Select(main, "A");
            FormTask f = Editor(main, "m_task");
            Assert.Equal("A", Ui.Get(f, () => ((TextBox)Ui.Field(f, "txt_name")).Text));
            DateTime due = Time.DeleteSecond(DateTime.Now.AddDays(2));
            Set(f, "B", 3, Task.enuTmMethod.duetime, due);
            Press(f, "m_save");
            Assert.Equal("B", Tree(main));
            Assert.Equal(due, Saved(main).RootTask.SubTasks.Tasks[0].BeginTime);

            Select(main, "B");
            f = Editor(main, "m_task");
            Set(f, "C");
            Press(f, "m_cancel");
            // After Cancel, the editor's formType is TaskCancel and nothing changes on screen or
            // on disk.
            Assert.Equal(FormTask.enuFormType.TaskCancel, f.formType);
            Assert.Equal("B", Tree(main));
            Assert.Equal("B", Saved(main).RootTask.SubTasks.Tasks[0].Name);
        }

        [Fact]
        public void EditingADoneTaskAsksWhetherToUndoIt()
        {
            NewTask("m_addtaskbef", "A");
            Select(main, "A");
            // m_todo ticks the selected task, as "A[x]" shows.
            Ui.Click(main, "m_todo");
            Assert.Equal("A[x]", Tree(main));
            FormTask f = Editor(main, "m_task");
            Ui.Click(f, "m_save");
            // Saving a done task asks with ConstantValue.TaskStateDone, and answering Yes takes
            // the tick off.
            Assert.Equal(ConstantValue.TaskStateDone, Ui.Answer("Yes"));
            WaitClosed(f);
            Assert.Equal("A", Tree(main));
        }

        [Fact]
        public void DoneUndoRemoveAndUnremoveChangeWhatTheTreeShows()
        {
            Add("A", "B");
            Select(main, "A");
            Ui.Click(main, "m_todo");
            Assert.Equal("A[x],B", Tree(main));
            // m_done clears the tick that m_todo set.
            Ui.Click(main, "m_done");
            Assert.Equal("A,B", Tree(main));
            // the check box
            Ui.Do(main, () => Select(main, "B").Checked = true);
            // Ticking B's box in the tree sets that task's DoneStatus to Done, and Tasks[1] is B.
            Assert.Equal(Task.enuStatus.Done, main.workingtasks.RootTask.SubTasks.Tasks[1].DoneStatus);

            Select(main, "A");
            Ui.Click(main, "m_remove");
            Assert.Equal("Remove the task \"A\"?", Ui.Answer("Yes"));
            // A removed task leaves the tree but stays in the file with DeleteTag set. m_unremove
            // puts it back in its old place.
            Assert.Equal("B[x]", Tree(main));
            Assert.True(Saved(main).RootTask.SubTasks.Tasks[0].DeleteTag);
            Ui.Click(main, "m_unremove");
            Assert.Equal("A,B[x]", Tree(main));
        }

        [Fact]
        public void EachPositionMoveMovesTheNodeAndTheTask()
        {
            Add("A", "B", "C");
            Select(main, "C");
            // Traced: C up gives A,C,B. A down gives C,A,B. A down a level goes under C, its
            // previous sibling. A up a level lands before C again. The saved file and the
            // in-memory tasks must agree with this order.
            Ui.Click(main, "m_moveup");
            Assert.Equal("A,C,B", Tree(main));
            Select(main, "A");
            Ui.Click(main, "m_movedowm");
            Assert.Equal("C,A,B", Tree(main));
            Select(main, "A");
            Ui.Click(main, "m_downalevel");
            Assert.Equal("C(A),B", Tree(main));
            Select(main, "A");
            Ui.Click(main, "m_upalevel");
            Assert.Equal("A,C,B", Tree(main));
            Assert.Equal("A,C,B", TaskTreeTests.Names(Saved(main).RootTask.SubTasks));
            Assert.Equal("A,C,B", TaskTreeTests.Names(main.workingtasks.RootTask.SubTasks));
        }

        [Fact]
        public void RefreshAndANewStartShowTheSameTree()
        {
            Add("A", "B");
            Ui.Do(main, delegate
            {
                // A1 goes under A, and B is marked done through viewmanager directly.
                main.viewmanager.Add(main.workingtasks.RootTask.SubTasks.Tasks[0], TaskTreeTests.Make("A1"));
                main.viewmanager.Done(main.workingtasks.RootTask.SubTasks.Tasks[1], false);
            });
            string tree = Tree(main);
            Assert.Equal("A(A1),B[x]", tree);
            // m_refresh must rebuild the same tree. A new start that reads the same save folder,
            // which is not cleared in between, must then show it as well.
            Ui.Click(main, "m_refresh");
            Assert.Equal(tree, Tree(main));
            Ui.Close(main);

            FormMain again = Ui.StartMain();
            Assert.Equal(tree, Tree(again));
            Ui.Close(again);
        }
    }
}
