/*
 * Checks CustomInstaller's BeforeInstall step against CEAPPMGR.exe run under mono. The constructor
 * registers a fresh temp install folder with it and points CEAPPMGR_LOG at a temp file; each test
 * then raises OnBeforeInstall through Ui.Call. With CEUTIL_DEVICE_ID set, the log must name the
 * ini, the product and the CAB. Without it, the test answers No through Ui, and the log must stay
 * empty. Dispose clears both variables and deletes the log and the folder.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using InstallerDll;
using Xunit;

namespace TodoList.Tests
{
    /// <summary>
    /// The installer's BeforeInstall, with the ActiveSync stand-in set up as the README does.
    /// </summary>
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// A Guid in the name gives each test instance its own folder.
        /// </summary>
        readonly string installedDir = Path.Combine(Path.GetTempPath(), "activesync-" + Guid.NewGuid().ToString("N"));
        readonly string log = Path.GetTempFileName();

        public InstallerTests()
        {
            // The path is quoted so that a temp path with spaces stays one argument; CEAPPMGR.exe
            // is run from the test output directory.
            ProcessStartInfo register = new ProcessStartInfo("mono", "CEAPPMGR.exe /register \"" + installedDir + "\"");
            register.UseShellExecute = false;
            register.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Process p = Process.Start(register);
            // Waits at most 30 s, then requires exit code 0 before any test runs.
            Assert.True(p.WaitForExit(30000));
            Assert.Equal(0, p.ExitCode);
            // Set only after the register run has exited, so that run does not inherit it.
            Environment.SetEnvironmentVariable("CEAPPMGR_LOG", log);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("CEAPPMGR_LOG", null);
            Environment.SetEnvironmentVariable("CEUTIL_DEVICE_ID", null);
            File.Delete(log);
            if (Directory.Exists(installedDir))
                Directory.Delete(installedDir, true);
        }

        /// <summary>
        /// What the install host (installutil) does first: it raises BeforeInstall.
        /// </summary>
        static void BeforeInstall()
        {
            CustomInstaller installer = new CustomInstaller();
            Ui.Call(installer, "OnBeforeInstall", new Hashtable());
        }

        /// <summary>
        /// Polls every 100 ms, up to seconds*10 times, until the log is non-empty, then returns
        /// whatever it holds. Report(2) waits about 2 s, and an empty result means nothing was
        /// written.
        /// </summary>
        string Report(int seconds)
        {
            for (int i = 0; i < seconds * 10 && new FileInfo(log).Length == 0; i++)
                Thread.Sleep(100);
            return File.ReadAllText(log);
        }

        [Fact]
        public void WithADeviceCradledTheProgramGoesToCeAppMgr()
        {
            Environment.SetEnvironmentVariable("CEUTIL_DEVICE_ID", "7");
            BeforeInstall();
            Assert.True(Directory.Exists(Path.Combine(installedDir, "Evravel/TodoList")));
            string ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MB_TodoList_Install/Evravel_TodoList_SP.ini");
            Assert.Equal(ini + ": Evravel TodoList: TodoList_for_SP.CAB", Report(30).Trim());
        }

        [Fact]
        public void WithNoDeviceNoEndsTheInstallWithoutCeAppMgr()
        {
            Environment.SetEnvironmentVariable("CEUTIL_DEVICE_ID", null);
            bool installed = false;
            // Ui.Begin starts the install so that this thread can answer its prompt with
            // Ui.Answer; installed turns true only once BeforeInstall returns.
            Ui.Begin(delegate { BeforeInstall(); installed = true; });
            Assert.StartsWith("Now install Evravel TodoList on Smart Device.", Ui.Answer("No"));
            // Waits up to about 10 s for BeforeInstall to return after the No answer.
            for (int i = 0; i < 100 && !installed; i++)
                Thread.Sleep(100);
            Assert.True(installed);
            Assert.True(Directory.Exists(Path.Combine(installedDir, "Evravel/TodoList")));
            // An empty log after the wait shows that the install did not run CEAPPMGR.
            Assert.Equal("", Report(2));
        }
    }
}
