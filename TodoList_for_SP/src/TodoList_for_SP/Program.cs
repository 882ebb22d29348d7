using System;
using System.Windows.Forms;
using Evravel.ToDoList;
using System.Reflection;
using System.Diagnostics;

namespace TodoList_for_SP
{
    /// <summary>
    /// Starts the app. The app refuses to open a second copy of itself.
    /// </summary>
    static class Program
    {
        private const String programexe = ".exe";

        ///// <summary>
        ///// The main entry point for the application.
        ///// </summary>
        [MTAThread]
        static void Main(string[] args)
        {
            if (ProcessIsRunning())
            {
                Application.Exit();
                return;
            }

            Application.Run(new FormMain());
        }

        /// <summary>
        /// Procedure to determine if another instance of this program is running
        /// </summary>
        private static bool ProcessIsRunning()
        {
            // The match is made by file name only, so any running process with the same exe name
            // counts as another copy.
            String pvfilename = Assembly.GetExecutingAssembly().GetName().Name + programexe;
            Process instance = Process.GetCurrentProcess();
            ProcessEntry[] processes = GetGrocessesEntry();
            foreach (ProcessEntry p in processes)
            {
                // The current process is excluded by its ID, because its own entry also matches
                // the name.
                if (p.ExeFile == pvfilename && p.ProcessID != instance.Id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gives the process list one retry, because the snapshot call can fail once when it is hit
        /// concurrently. A second failure is rethrown with the original exception's text as its
        /// message.
        /// </summary>
        public static ProcessEntry[] GetGrocessesEntry()
        {
            ProcessEntry[] processListCopy = null; // null

            // In case this thread has multiple concurrent accesses on the same thread,
            // sometimes the TH32CS_SNAPPROCESS call comes back as ERROR_BAD_LENGTH.
            // We therefore accept one failure before allowing throw.
            try
            {
                processListCopy = ProcessEntry.GetProcesses();
            }
            catch (Exception)
            {
                try
                {
                    processListCopy = ProcessEntry.GetProcesses();
                }
                catch (Exception new_ex)
                {
                    throw new Exception(new_ex.ToString());
                }
            }
            return processListCopy;
        }
    }
}
