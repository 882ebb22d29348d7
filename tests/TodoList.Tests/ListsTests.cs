using System;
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
    /// The search, and the To Todo List and To Done List views.
    /// </summary>
    public class ListsTests : IDisposable
    {
        readonly FormMain main;
        readonly Place office = new Place("Office");

        public ListsTests()
        {
            Ui.ClearSaveFolder();
            main = Ui.StartMain();
            Ui.Do(main, delegate
            {
                // The place goes into workingtasks.places before GetPlaces is called, so the
                // window's places already include it when GetPlaces runs.
                main.workingtasks.places.Add(office);
                main.GetPlaces();
                // A search for "milk" is expected to match three of these names whatever their
                // case. Two tasks are once and two are duetime, and only "Old milk" is Done.
                Add("Buy milk", Task.enuTmMethod.once, office, Task.enuStatus.Todo);
                Add("Milk the cow", Task.enuTmMethod.duetime, null, Task.enuStatus.Todo);
                Add("Call Bob", Task.enuTmMethod.duetime, null, Task.enuStatus.Todo);
                Add("Old milk", Task.enuTmMethod.once, office, Task.enuStatus.Done);
            });
        }

        public void Dispose()
        {
            Ui.Close(main);
        }

        /// <summary>
        /// Builds a task with TaskTreeTests.Make and gives it the method, a due time one day ahead,
        /// the place, the status and a note of name + " note". It adds the task under the root
        /// through viewmanager, so both the tree and the lists see it.
        /// </summary>
        void Add(string name, Task.enuTmMethod method, Place place, Task.enuStatus status)
        {
            Task t = TaskTreeTests.Make(name);
            t.TmMethod = method;
            t.BeginTime = t.TmLastTime = DateTime.Now.AddDays(1);
            // A null place falls back to the entry found under ConstantValue.ctAnyPlace.Key.
            t.Place = place ?? main.workingtasks.places.GetFromKey(ConstantValue.ctAnyPlace.Key);
            t.DoneStatus = status;
            t.Note = name + " note";
            main.viewmanager.Add(main.workingtasks.RootTask, t);
        }

        /// <summary>
        /// Returns the texts of the lv_list rows, sorted, so that the assertions compare sets of
        /// names.
        /// </summary>
        string[] List()
        {
            return Ui.Get(main, () => ((ListView)Ui.Field(main, "lv_list")).Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(n => n).ToArray());
        }

        /// <summary>
        /// Casts the window's field of that name to T; a wrong T throws InvalidCastException.
        /// </summary>
        T Control<T>(string name)
        {
            return (T)Ui.Field(main, name);
        }

        [Fact]
        public void SearchByTextAndMethodThenHideSearch()
        {
            TextBox text = Control<TextBox>("txt_task");
            ComboBox method = Control<ComboBox>("cb_filter");
            Ui.Click(main, "m_search");
            Ui.Do(main, delegate
            {
                text.Focus();
                text.Text = "milk";
                // After the text is set, raising OnKeyPress by hand plays the part of a typed key.
                Ui.Call(text, "OnKeyPress", new KeyPressEventArgs('k'));
            });
            // The sleep outlasts ConstantValue.InputTimerInterval by half a second before the
            // results are read.
            Thread.Sleep(ConstantValue.InputTimerInterval + 500);
            Assert.Equal(new[] { "Buy milk", "Milk the cow", "Old milk" }, List());
            Assert.Equal(FormMain.FormTag.search, main.formtag);
            // Edit Task and Remove Task act on the row picked in the results
            ListView lv = Control<ListView>("lv_list");
            // Single makes the test fail if "Milk the cow" appears in the results more than once
            // or not at all.
            Action pick = () => Ui.Do(main, delegate { lv.Focus(); lv.Items.Cast<ListViewItem>().Single(i => i.Text == "Milk the cow").Selected = true; });
            pick();
            FormTask editor = MainWindowTests.Editor(main, "m_task");
            Assert.Equal("Milk the cow", Ui.Get(editor, () => ((TextBox)Ui.Field(editor, "txt_name")).Text));
            MainWindowTests.Press(editor, "m_cancel");
            pick();
            Ui.Click(main, "m_remove");
            // Answering No keeps the task, which the filter checks further down still need.
            Assert.Equal("Remove the task \"Milk the cow\"?", Ui.Answer("No"));

            // Index 1 of cb_filter must read DueTime, and then only the one duetime match for
            // "milk" is left. Index 2 leaves the two once tasks.
            Ui.Do(main, delegate { text.Focus(); text.Text = "milk"; method.SelectedIndex = 1; });
            Assert.Equal("DueTime", Ui.Get(main, () => method.Text));
            Assert.Equal(new[] { "Milk the cow" }, List());
            Ui.Do(main, delegate { method.SelectedIndex = 2; });
            Assert.Equal(new[] { "Buy milk", "Old milk" }, List());

            // A second click on m_search hides p_top, resets the menu text and returns the window
            // to the tree.
            Ui.Click(main, "m_search");
            Assert.False(Ui.Get(main, () => Control<Panel>("p_top").Visible));
            Assert.Equal(ConstantValue.MenuSearch, Control<MenuItem>("m_search").Text);
            Assert.True(Ui.Get(main, () => main.tv_task.Visible));
            Assert.Equal(FormMain.FormTag.task, main.formtag);

            // a method alone lists too, and hiding the search goes back to the tree
            Ui.Click(main, "m_search");
            Ui.Do(main, delegate { method.SelectedIndex = 1; });
            // Both duetime tasks are listed, including one without "milk" in its name, so the
            // earlier text no longer filters the list.
            Assert.Equal(new[] { "Call Bob", "Milk the cow" }, List());
            Ui.Click(main, "m_search");
            Assert.True(Ui.Get(main, () => main.tv_task.Visible && !lv.Visible));
        }

        [Fact]
        public void TodoAndDoneListsFollowThePlace()
        {
            ComboBox place = Control<ComboBox>("cb_place");
            Ui.Click(main, "m_totodo");
            Assert.Equal(ConstantValue.FormToDo, Ui.Get(main, () => main.Text));
            Assert.Equal(new[] { "Buy milk", "Call Bob", "Milk the cow" }, List());
            Ui.Do(main, delegate { place.SelectedItem = office; });
            Assert.Equal(new[] { "Buy milk" }, List());

            // The office pick carries over to To Done, which shows only the done task at office.
            Ui.Click(main, "m_todone");
            Assert.Equal(ConstantValue.FormDone, Ui.Get(main, () => main.Text));
            Assert.Equal(new[] { "Old milk" }, List());
            // a picked row keeps its note and date in their columns
            ListView lv = Control<ListView>("lv_list");
            Ui.Do(main, () => lv.Items[0].Selected = true);
            // The third subitem reads "Once", the method of this task.
            Assert.Equal(new[] { "Old milk", "Old milk note", "Once" }, Ui.Get(main, () => lv.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()));
            Ui.Do(main, delegate { place.SelectedItem = main.workingtasks.places.GetFromKey(ConstantValue.ctAnyPlace.Key); });
            // The list is empty because the only done task sits at office, not at the any-place
            // entry.
            Assert.Empty(List());
        }
    }
}
