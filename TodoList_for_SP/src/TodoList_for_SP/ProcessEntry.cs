using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace TodoList_for_SP
{
    /// <summary>
    /// One running process: its id and the file name of the program it runs. Mono runs a program
    /// as the process "mono-sgen"; the .exe it runs is then the first one on its command line
    /// (/proc/&lt;pid&gt;/cmdline).
    /// </summary>
    public class ProcessEntry
    {
        public int ProcessID;
        public string ExeFile;

        public static ProcessEntry[] GetProcesses()
        {
            List<ProcessEntry> entries = new List<ProcessEntry>();
            foreach (Process p in Process.GetProcesses())
            {
                try
                {
                    entries.Add(GetEntry(p));
                }
                catch (InvalidOperationException)
                {
                    // The process ended after the list was taken.
                }
                catch (IOException)
                {
                }
            }
            return entries.ToArray();
        }

        static ProcessEntry GetEntry(Process p)
        {
            ProcessEntry entry = new ProcessEntry();
            entry.ProcessID = p.Id;
            entry.ExeFile = p.ProcessName + ".exe";
            string cmdline = "/proc/" + p.Id + "/cmdline";
            if (p.ProcessName.StartsWith("mono") && File.Exists(cmdline))
            {
                foreach (string arg in File.ReadAllText(cmdline).Split('\0'))
                {
                    if (arg.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                    {
                        entry.ExeFile = Path.GetFileName(arg);
                        break;
                    }
                }
            }
            return entry;
        }
    }
}
