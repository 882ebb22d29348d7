/*
 * Covers the main window's Load, About and Help menus against a save folder that the constructor
 * empties. For Load, the test writes the PC files itself with Places and WorkingTasks. It then
 * checks that the window shows their contents, backs up what it had, and deletes the uploaded task
 * file. About leads to the registration form and back. Help is checked through a stub iexplore
 * placed first on PATH, which records the page it is given.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Evravel.ToDoList;
using TodoList_for_SP;
using Xunit;

namespace TodoList.Tests
{
    /// <summary>
    /// Load, About... and Help from the main window's menu.
    /// </summary>
    public class MenuTests : IDisposable
    {
        readonly FormMain main;

        public MenuTests()
        {
            Ui.ClearSaveFolder();
            main = Ui.StartMain();
        }

        public void Dispose()
        {
            Ui.Close(main);
        }

        /// <summary>
        /// Full path of a file in the save folder.
        /// </summary>
        static string Saved(string name)
        {
            return Path.Combine(Ui.SaveFolder, name);
        }

        [Fact]
        public void LoadTakesTheFilesFromThePcAndKeepsBackups()
        {
            Ui.Do(main, () => main.viewmanager.Add(main.workingtasks.RootTask, TaskTreeTests.Make("Mine")));
            // the files the PC client uploads
            Places pcPlaces = new Places();
            Place desk = new Place("Desk");
            pcPlaces.Add(ConstantValue.ctAnyPlace);
            pcPlaces.Add(desk);
            pcPlaces.SaveToFile(Saved("AllPlacesformpc.xml"));
            WorkingTasks pc = new WorkingTasks();
            Evravel.ToDoList.Task fromPc = TaskTreeTests.Make("From PC");
            fromPc.Place = desk;
            pc.RootTask.SubTasks.Add(pc.RootTask, fromPc);
            pc.SaveToFile(Saved("AllTasksformpc.xml"));

            Ui.Click(main, "m_load");
            Assert.StartsWith("Load information uploaded from PC client?", Ui.Answer("Yes"));
            Assert.Equal("From PC", MainWindowTests.Tree(main));
            // The loaded task keeps Desk as its place, and the window's places can now find Desk
            // by its key.
            Assert.Equal("Desk", main.workingtasks.RootTask.SubTasks.Tasks[0].Place.Name);
            Assert.NotNull(main.workingtasks.places.GetFromKey(desk.Key));
            // The earlier task "Mine" survives in AllTasksbackup.xml and a places backup exists.
            // AllTasks.xml now holds the PC task, and AllTasksformpc.xml has been deleted.
            Assert.Contains("Mine", File.ReadAllText(Saved("AllTasksbackup.xml")));
            Assert.True(File.Exists(Saved("AppPlacesbackup.xml")));
            Assert.Contains("From PC", File.ReadAllText(Saved("AllTasks.xml")));
            Assert.False(File.Exists(Saved("AllTasksformpc.xml")));
        }

        [Fact]
        public void LoadWithoutTheFilesFromThePcSaysSo()
        {
            Ui.Do(main, () => main.viewmanager.Add(main.workingtasks.RootTask, TaskTreeTests.Make("Mine")));
            Ui.Click(main, "m_load");
            // Without the PC files only a message appears, and the tree still shows "Mine".
            Assert.StartsWith("Files form PC are not founded.", Ui.Answer("OK"));
            Assert.Equal("Mine", MainWindowTests.Tree(main));
        }

        [Fact]
        public void AboutShowsTheVersionAndTheTrialAndRegisterReturnsToIt()
        {
            Ui.Click(main, "m_about");
            FormAbout about = Ui.Wait<FormAbout>();
            Assert.Equal("Version 1.2.0, Build 388", Ui.Get(about, () => ((Label)Ui.Field(about, "lb_version")).Text));
            Assert.Equal(TodoGlobal.unregisted, Ui.Get(about, () => ((Label)Ui.Field(about, "lb_state")).Text));

            Ui.Click(about, "m_reg");
            FormReg reg = Ui.Wait<FormReg>();
            Assert.Equal("Return", ((MenuItem)Ui.Field(reg, "menuItem2")).Text);
            // The code "999" is expected to be refused with the "error code" message.
            Ui.Do(reg, () => ((TextBox)Ui.Field(reg, "textBox1")).Text = "999");
            Ui.Click(reg, "menuItem1");
            Assert.Equal("error code", Ui.Answer("OK"));
            // Return closes only the registration form, so About is still showing.
            MainWindowTests.Press(reg, "menuItem2");
            Assert.True(about.Visible);
            MainWindowTests.Press(about, "m_close");
        }

        [Fact]
        public void HelpOpensItsPageInTheBrowser()
        {
            // Goes five levels up from the test binaries' folder to stubs/iexplore.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/iexplore"));
            string log = Path.GetTempFileName();
            string path = Environment.GetEnvironmentVariable("PATH");
            // The stub folder is put ahead of the old PATH so that its iexplore is found first.
            Environment.SetEnvironmentVariable("PATH", stubs + ":" + path);
            Environment.SetEnvironmentVariable("IEXPLORE_LOG", log);
            try
            {
                Ui.Click(main, "m_help");
                // Polls up to 100 times at 100 ms, about 10 seconds, for the log file to stop
                // being empty.
                for (int i = 0; i < 100 && new FileInfo(log).Length == 0; i++)
                    Thread.Sleep(100);
                string page = File.ReadAllText(log).Trim();
                // The page must be the help file under ConstantValue.AppPath, and that file must
                // exist and mention "New Sub Task".
                Assert.Equal(ConstantValue.AppPath + "Help/Evravel Todo Help.htm", page);
                Assert.Contains("New Sub Task", File.ReadAllText(page));
            }
            finally
            {
                // PATH and IEXPLORE_LOG are restored and the log is deleted even if an assertion
                // failed.
                Environment.SetEnvironmentVariable("PATH", path);
                Environment.SetEnvironmentVariable("IEXPLORE_LOG", null);
                File.Delete(log);
            }
        }
    }
}
