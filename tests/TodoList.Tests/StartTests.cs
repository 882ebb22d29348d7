using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Evravel.ToDoList;
using TodoList_for_SP;
using Xunit;

namespace TodoList.Tests
{
    /// <summary>
    /// The start, the Register screen and the trial.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Runs Program.Main on a thread of its own, as the program's own start.
        /// </summary>
        static Thread StartProgram()
        {
            // Main runs on its own thread with an empty argument array, which leaves the test
            // thread free to act on the windows and then Join the program.
            Thread t = new Thread(delegate () { typeof(FormMain).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }); });
            t.Start();
            return t;
        }

        [Fact]
        public void TryOpensTheMainWindowAndExitSavesTheTasks()
        {
            // The save folder is emptied first, so this start is a first start in the trial.
            Ui.ClearSaveFolder();
            Thread program = StartProgram();
            FormReg reg = Ui.Wait<FormReg>();
            // With the code box empty, the first item reads "Try". Once a code is typed, the same
            // item reads "Register", as the wrong-code test shows.
            Assert.Equal("Try", ((MenuItem)Ui.Field(reg, "menuItem1")).Text);
            Ui.Click(reg, "menuItem1");
            // The main window counts as ready only once taskNotifies has been set.
            FormMain main = Ui.Wait<FormMain>(m => m.taskNotifies != null);
            Assert.Equal("Tasks", Ui.Get(main, () => main.Text));
            Assert.Equal(TodoGlobal.Version.Beta, TodoGlobal.version);

            // As a user would, once the window has come up: Mono can hang closing a window it
            // has only just drawn.
            Thread.Sleep(1000);
            Ui.Click(main, "m_exit");
            Assert.True(program.Join(20000));
            // Exiting writes the tasks to AllTasks.xml in the save folder.
            Assert.True(File.Exists(Path.Combine(Ui.SaveFolder, "AllTasks.xml")));
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            Thread program = StartProgram();
            // The second item of the Register screen quits without opening the main window.
            Ui.Click(Ui.Wait<FormReg>(), "menuItem2");
            Assert.True(program.Join(20000));
            Assert.False(Ui.IsShown<FormMain>());
            Ui.Check();
        }

        [Fact]
        public void RegisterWithAWrongCodeSaysErrorCode()
        {
            Thread program = StartProgram();
            FormReg reg = Ui.Wait<FormReg>();
            Ui.Do(reg, () => ((TextBox)Ui.Field(reg, "textBox1")).Text = "1234");
            Assert.Equal("Register", ((MenuItem)Ui.Field(reg, "menuItem1")).Text);
            Ui.Click(reg, "menuItem1");
            // A wrong code brings up "error code", and the version must not become official.
            Assert.Equal("error code", Ui.Answer("OK"));
            Assert.NotEqual(TodoGlobal.Version.official, TodoGlobal.version);
            Ui.Click(reg, "menuItem2");
            Assert.True(program.Join(20000));
        }

        [Fact]
        public void ASecondStartEndsAtOnce()
        {
            // The built exe is started under mono as a separate process.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TodoList_for_SP.exe");
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\"");
            info.UseShellExecute = false;
            Process first = Process.Start(info);
            try
            {
                bool listed = false;
                // This polls up to 100 times at 100 ms, about 10 seconds, until the process list
                // shows the first copy under its exe name.
                for (int i = 0; i < 100 && !listed; i++)
                {
                    foreach (ProcessEntry p in ProcessEntry.GetProcesses())
                        listed |= p.ProcessID == first.Id && p.ExeFile == "TodoList_for_SP.exe";
                    Thread.Sleep(100);
                }
                Assert.True(listed);
                // While the first copy is listed, a second start must end on its own with exit
                // code 0 and leave the first copy running.
                Process second = Process.Start(info);
                Assert.True(second.WaitForExit(20000));
                Assert.Equal(0, second.ExitCode);
                Assert.False(first.HasExited);
            }
            finally
            {
                // The first copy is killed whether or not the assertions passed.
                first.Kill();
            }
        }

        [Fact]
        public void TheNextStartInTheTrialStaysInTheTrial()
        {
            // One start and close first, so the start that follows is not a first start.
            Ui.Close(Ui.StartMain());
            FormMain main = Ui.StartMain();
            Assert.Equal(TodoGlobal.Version.Beta, TodoGlobal.version);
            Assert.Equal(FormMain.Virsion.Beta, main.virsion);
            Ui.Close(main);
        }

        [Fact]
        public void AnEndedTrialDisablesNewTask()
        {
            Ui.ClearSaveFolder();
            FormMain main = Ui.StartMain();
            MenuItem newTask = (MenuItem)Ui.Field(main, "m_addtaskbef");
            MenuItem taskMenu = (MenuItem)Ui.Field(main, "menu_task");
            Ui.Do(main, () => Popup(taskMenu));
            Assert.True(newTask.Enabled);

            // the trial's own check, with a start date 40 days ago
            DateTime start = DateTime.Now.AddDays(-40);
            // The trial check with a start date 40 days back switches the main window to overtime.
            Ui.Do(main, () => new FormReg(main, true).CheckExeRegTime(start, start));
            Assert.Equal(FormMain.Virsion.overtime, main.virsion);
            // The menu is raised again so that its items take the new state.
            Ui.Do(main, () => Popup(taskMenu));
            Assert.False(newTask.Enabled);
            Assert.False(((MenuItem)Ui.Field(main, "m_addtasksub")).Enabled);

            // The static version is set back so that later tests start in the trial.
            TodoGlobal.version = TodoGlobal.Version.Beta;
            Ui.Close(main);
        }

        /// <summary>
        /// What opening a menu raises.
        /// </summary>
        internal static void Popup(MenuItem menu)
        {
            // OnPopup is raised directly, without opening the menu. The tests read the items'
            // Enabled state after it.
            Ui.Call(menu, "OnPopup", EventArgs.Empty);
        }
    }
}
