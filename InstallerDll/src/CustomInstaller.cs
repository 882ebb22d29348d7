/*
 * Runs during installation. Before files are copied, it reads the ActiveSync install directory
 * from the registry and creates an application subfolder under it. It then finds CEAPPMGR.EXE
 * through its App Paths key and starts it with the quoted path of an .ini file stored beside this
 * assembly. It starts the program at once if a device answers. Otherwise it keeps prompting the
 * user until a device appears or they answer No. The uninstall hook does nothing.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Security.AccessControl;


namespace InstallerDll
{
    /// <summary>
    /// Lets installer tools find this class and run it.
    /// </summary>
    [RunInstaller(true)]
    public class CustomInstaller : System.Configuration.Install.Installer
    {
        private const String CEAPPMGR_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CEAPPMGR.EXE";
        private const String ACTIVESYNC_INSTALL_PATH = @"SOFTWARE\Microsoft\Windows CE Services";
        private const String INSTALLED_DIR = @"InstalledDir";
        private const String CEAPPMGR_EXE_FILE = @"CEAPPMGR.EXE";
        /// <summary>
        /// Relative path, joined to this assembly's folder in the BeforeInstall handler.
        /// </summary>
        private const String CEAPPMGR_INI_FILE = @"MB_TodoList_Install/Evravel_TodoList_SP.ini";
        private const String APP_SUBDIR = @"/Evravel/TodoList";
        private const String iconPath = @"\Icon";

        private const String installOnPPCmsg1 = "Now install Evravel TodoList on Smart Device. Please cradle your Smart Device, than press YES (press NO to skip)";
        private const String installOnPPCmsg2 = "There are no cradled Smart Device, retry?";
        private const String installOnPPCtitle = "Install On Smart Device";

        System.ComponentModel.IContainer components;

        /// <summary>
        /// PPCConnected treats a zero result as meaning no device is cradled.
        /// </summary>
        [DllImport("ceutil.dll")]
        public static extern IntPtr CeGetDeviceId();

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        public CustomInstaller()
            : base()
        {
            // This call is required by the Designer
            InitializeComponent();

            // Add any initialization after the InitialiseComponent() call
            this.BeforeInstall += new System.Configuration.Install.InstallEventHandler(this.CostomInstaller_BeforeInstall);

            this.BeforeUninstall += new System.Configuration.Install.InstallEventHandler(this.CostomInstaller_BeforeUninstall);
        }

        private Boolean PPCConnected()
        {
            return CeGetDeviceId().ToInt32() != 0;
        }

        /// <summary>
        /// Reads the Registry to determine the location to install the files.
        /// </summary>
        private String GetAppInstallDirectory()
        {
            RegistryKey appPathKey = Registry.LocalMachine.OpenSubKey(ACTIVESYNC_INSTALL_PATH);
            if (appPathKey == null)
            {
                throw new Exception("ActiveSync is not installed.");
            }

            // If InstalledDir is missing, GetValue returns null, and concatenation with null
            // leaves just the relative APP_SUBDIR.
            String installDirectory = (String)appPathKey.GetValue(INSTALLED_DIR);
            String instDirWAppSpecPath = installDirectory + APP_SUBDIR;
            appPathKey.Close();

            return instDirWAppSpecPath;
        }

        private void CostomInstaller_BeforeUninstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
        }

        private void CostomInstaller_BeforeInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            string appSubDir = GetAppInstallDirectory();
            // CreateDirectory creates any missing parent folders and does nothing if the folder
            // already exists.
            System.IO.Directory.CreateDirectory(appSubDir);

            String iniFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), CEAPPMGR_INI_FILE);

            RegistryKey ceappmgrKey = Registry.LocalMachine.OpenSubKey(CEAPPMGR_PATH);
            // Passing null reads the key's default value, the executable's path. If the App Paths
            // key is absent, OpenSubKey returned null and this line throws.
            String ceappmgrFile = (String)ceappmgrKey.GetValue(null);
            ceappmgrKey.Close();

            if (PPCConnected() == true)
            {
                // The quotes keep an .ini path containing spaces as a single argument.
                Process.Start(ceappmgrFile, "\"" + iniFilePath + "\"");
            }
            else
            {
                DialogResult rslt = MessageBox.Show(installOnPPCmsg1, installOnPPCtitle, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                // Each Yes re-checks the connection. No, or a device appearing, ends the loop.
                while (rslt == DialogResult.Yes && !PPCConnected())
                {
                    rslt = MessageBox.Show(installOnPPCmsg2, installOnPPCtitle, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }

                // Reaching here with Yes means the loop saw a device. The check is repeated before
                // launching.
                if (rslt == DialogResult.Yes && PPCConnected() == true)
                {
                    Process.Start(ceappmgrFile, "\"" + iniFilePath + "\"");
                }
            }
        }
    }
}
