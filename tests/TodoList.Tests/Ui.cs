using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Evravel.ToDoList;
using TodoList_for_SP;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TodoList.Tests
{
    /// <summary>
    /// Drives the program's forms as a user would: they run on a UI thread of their own, and the
    /// test waits for a form to show, then presses its menu items and message box buttons.
    /// The tests run in a home of their own (test.runsettings), emptied before the first test.
    /// </summary>
    public static class Ui
    {
        public static readonly string Home = Environment.GetEnvironmentVariable("HOME");
        static Control pump;
        static Exception failure;

        static Ui()
        {
            foreach (string dir in new[] { ".mono", ".config" })
            {
                if (Directory.Exists(Path.Combine(Home, dir)))
                    Directory.Delete(Path.Combine(Home, dir), true);
            }
            Application.ThreadException += OnThreadException;
            // The UI thread must not touch this class's statics while this constructor waits.
            ManualResetEvent ready = new ManualResetEvent(false);
            Control control = null;
            Exception error = null;
            Thread t = new Thread(delegate ()
            {
                try
                {
                    control = new Control();
                    IntPtr handle = control.Handle;
                }
                catch (Exception e)
                {
                    error = e;
                }
                ready.Set();
                if (error == null)
                    Application.Run();
            });
            t.IsBackground = true;
            t.Start();
            ready.WaitOne();
            // Mono's Windows Forms can fail to open the display; the run then fails, not hangs.
            if (error != null)
                throw new Exception("the UI thread did not start: " + error.Message, error);
            pump = control;
        }

        static void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            failure = e.Exception;
        }

        public static string SaveFolder { get { return ConstantValue.DefaultSavePath; } }

        /// <summary>
        /// Runs a on the thread of c and waits for it.
        /// </summary>
        public static void Do(Control c, Action a)
        {
            Exception error = null;
            c.Invoke(new MethodInvoker(delegate { try { a(); } catch (Exception e) { error = e; } }));
            if (error != null)
                throw new Exception("on the UI thread: " + error.Message, error);
        }

        public static T Get<T>(Control c, Func<T> f)
        {
            T result = default(T);
            Do(c, delegate { result = f(); });
            return result;
        }

        /// <summary>
        /// Starts a on the UI thread without waiting: it may open a modal form.
        /// </summary>
        public static void Begin(Action a)
        {
            pump.BeginInvoke(a);
        }

        public static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Calls a method the program's own code calls (a handler, a paint), as it calls it.
        /// </summary>
        public static object Call(object o, string method, params object[] args)
        {
            try
            {
                return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Waits until a form of type T (and match) is shown and returns the newest such.
        /// </summary>
        public static T Wait<T>(Func<T, bool> match = null) where T : Form
        {
            for (int i = 0; i < 300; i++)
            {
                Check();
                T found = null;
                foreach (Form f in OpenForms())
                {
                    if (f is T && f.Visible && !f.IsDisposed && (match == null || match((T)f)))
                        found = (T)f;
                }
                if (found != null)
                    return found;
                Thread.Sleep(100);
            }
            string open = "";
            foreach (Form f in OpenForms())
                open += " " + f.GetType().Name + (f.Visible ? "" : "(hidden)");
            throw new TimeoutException("no " + typeof(T).Name + " showed; open:" + open);
        }

        public static Form WaitMessageBox()
        {
            return Wait<Form>(f => f.GetType().Name == "MessageBoxForm");
        }

        public static bool IsShown<T>() where T : Form
        {
            foreach (Form f in OpenForms())
            {
                if (f is T && f.Visible && !f.IsDisposed)
                    return true;
            }
            return false;
        }

        static Form[] OpenForms()
        {
            while (true)
            {
                try
                {
                    List<Form> forms = new List<Form>();
                    foreach (Form f in Application.OpenForms)
                        forms.Add(f);
                    return forms.ToArray();
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        /// <summary>
        /// Presses the menu item that the form holds in the field of that name.
        /// </summary>
        public static void Click(Form f, string menuItem)
        {
            MenuItem item = (MenuItem)Field(f, menuItem);
            f.BeginInvoke(new MethodInvoker(item.PerformClick));
        }

        /// <summary>
        /// Waits for a message box, presses its button and returns the message.
        /// </summary>
        public static string Answer(string button)
        {
            Form box = WaitMessageBox();
            string text = (string)Field(box, "msgbox_text");
            foreach (Control c in box.Controls)
            {
                if (c is Button && c.Text == button)
                    box.BeginInvoke(new MethodInvoker(((Button)c).PerformClick));
            }
            for (int i = 0; i < 100 && box.Visible; i++)
                Thread.Sleep(50);
            return text;
        }

        /// <summary>
        /// Throws what the UI thread threw, if anything.
        /// </summary>
        public static void Check()
        {
            Exception e = failure;
            failure = null;
            if (e != null)
                throw new Exception("the UI thread threw: " + e.Message, e);
        }

        /// <summary>
        /// Starts the main window as Program.Main does, after emptying the save folder (or
        /// writing the files given), and passes the Register screen with Try.
        /// </summary>
        public static FormMain StartMain()
        {
            Begin(delegate { new FormMain().Show(); });
            Click(Wait<FormReg>(), "menuItem1");
            FormMain main = Wait<FormMain>(m => m.taskNotifies != null);
            Do(main, delegate { main.Activate(); main.tv_task.Focus(); });
            return main;
        }

        public static void ClearSaveFolder()
        {
            if (Directory.Exists(SaveFolder))
                Directory.Delete(SaveFolder, true);
        }

        /// <summary>
        /// Exit from the main window's menu: saves and closes.
        /// </summary>
        public static void Close(Form f)
        {
            Do(f, delegate { f.Close(); });
            Check();
        }
    }
}
