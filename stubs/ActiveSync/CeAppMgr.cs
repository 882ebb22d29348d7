// Stand-in for ActiveSync's application manager, CEAPPMGR.EXE, which hands the CAB files that an
// ini file names to the cradled device. No device can be reached here, so it reads the ini and
// reports each CAB file it names: on standard output, and in the file that CEAPPMGR_LOG names.
// "CEAPPMGR.exe /register DIR" leaves the registry values that installing ActiveSync leaves:
// InstalledDir = DIR, and the App Paths entry of CEAPPMGR.EXE, whose default value is this program.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

static class CeAppMgr
{
    static int Main(string[] args)
    {
        if (args.Length == 2 && args[0] == "/register")
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows CE Services"))
                key.SetValue("InstalledDir", Path.GetFullPath(args[1]));
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CEAPPMGR.EXE"))
                key.SetValue("", typeof(CeAppMgr).Assembly.Location);
            return 0;
        }
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: CEAPPMGR.exe INI | CEAPPMGR.exe /register DIR");
            return 2;
        }

        // section name -> its key = value pairs
        Dictionary<string, Dictionary<string, string>> ini = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> section = null;
        foreach (string raw in File.ReadAllLines(args[0]))
        {
            string line = raw.Trim();
            int eq = line.IndexOf('=');
            if (line.StartsWith("[") && line.EndsWith("]"))
                ini[line.Substring(1, line.Length - 2).Trim()] = section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            else if (section != null && eq > 0)
                section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
        }

        Dictionary<string, string> manager;
        string components;
        if (!ini.TryGetValue("CEAppManager", out manager) || !manager.TryGetValue("Component", out components))
        {
            Report(args[0] + ": no [CEAppManager] Component");
            return 1;
        }
        foreach (string name in components.Split(','))
        {
            Dictionary<string, string> component;
            string cabs;
            if (!ini.TryGetValue(name.Trim(), out component) || !component.TryGetValue("CabFiles", out cabs))
            {
                Report(args[0] + ": " + name.Trim() + ": no CabFiles");
                return 1;
            }
            foreach (string cab in cabs.Split(','))
                Report(args[0] + ": " + name.Trim() + ": " + cab.Trim());
        }
        return 0;
    }

    static void Report(string line)
    {
        Console.WriteLine("CEAPPMGR: " + line);
        string log = Environment.GetEnvironmentVariable("CEAPPMGR_LOG");
        if (!string.IsNullOrEmpty(log))
            File.AppendAllText(log, line + Environment.NewLine);
    }
}
