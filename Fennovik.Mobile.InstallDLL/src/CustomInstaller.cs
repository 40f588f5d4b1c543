/*
 * Installer event handlers that put staged files for a mobile install into the sync software's
 * folder. Before install, the staged files in TEMP_PATH are copied into a Diver-Mobile subfolder
 * there, and the program registered under the CEAPPMGR.EXE App Paths key is launched with four
 * .ini paths from that subfolder. After install, the staged files are deleted. Before uninstall,
 * the subfolder's files and then the folder itself are removed. Both install and uninstall get the
 * target folder from GetAppInstallDirectory, so they act on the same path.
 */
using System;
using System.Configuration.Install;
using System.ComponentModel;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;

namespace Fennovik.Mobile.InstallDLL
{
    [RunInstaller(true)]
    public class CustomInstaller : System.Configuration.Install.Installer
    {
        const string  CEAPPMGR_PATH      = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CEAPPMGR.EXE";
        const string  ACTIVESYNC_INSTALL_PATH = @"SOFTWARE\Microsoft\Windows CE Services";
        const string  INSTALLED_DIR        = "InstalledDir";
        const string  CEAPPMGR_EXE_FILE    = "CEAPPMGR.EXE";
        const string  DIVER_MOBILE_INI_FILE = "Diver-Mobile.ini";
        const string  NETCF35_INI_FILE = "NETCFv35.ini";
        const string NETCF35_SR_INI_FILE = "NETCFv35StringResource.ini";
        const string  SQLCE35_INI_FILE = "SQLCEv35.ini";
        const string APP_SUBDIR = @"\Diver-Mobile";

        /// <summary>
        /// This staging folder must exist when either install handler runs, because
        /// Directory.GetFiles throws if it is missing.
        /// </summary>
        private string TEMP_PATH = System.Environment.SystemDirectory+@"\TEMP\Diver-Mobile";

        public CustomInstaller()
        {
            InitializeComponent();
            // Without these subscriptions none of the copy, launch or cleanup steps would run.
            this.BeforeInstall +=new InstallEventHandler(CustomInstaller_BeforeInstall);
            this.AfterInstall +=new InstallEventHandler(CustomInstaller_AfterInstall);
            this.BeforeUninstall +=new InstallEventHandler(CustomInstaller_BeforeUninstall);
        }

        private string GetAppInstallDirectory()
        {
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(ACTIVESYNC_INSTALL_PATH);

            // Throwing here aborts whichever install or uninstall handler called this method.
            if (regKey == null)
            {
                throw new Exception("ActiveSync is not installed.");
            }

            // installedDir is the sync software's folder; APP_SUBDIR already starts with a
            // backslash, so plain concatenation gives e.g. "...\Microsoft ActiveSync\Diver-Mobile".
            string installedDir = (string) regKey.GetValue(INSTALLED_DIR);
            string installAddDir = installedDir+APP_SUBDIR;
            regKey.Close();
            return installAddDir;
        }

        public void CustomInstaller_BeforeInstall(object sender, InstallEventArgs e)
        {
            string appDir = GetAppInstallDirectory();
            // CreateDirectory does nothing if the folder already exists, so installing over an
            // earlier install does not fail here.
            System.IO.Directory.CreateDirectory(appDir);

            /*
             * Copy the files to the correct folder.
             */
            string[] tempFiles = Directory.GetFiles(TEMP_PATH);
            foreach (string tempFile in tempFiles)
            {
                // Because overwrite is true, files from an earlier install are replaced instead of
                // raising an IOException.
                System.IO.File.Copy(tempFile, Path.Combine(appDir, Path.GetFileName( tempFile )), true );
            }

            /*
             * Install the ini files.
             * // see http://www.microsoft.com/mobile/developer/walkthrough/steponetwo.mspx
             */
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(CEAPPMGR_PATH);
            // Passing a null name reads the key's default value, which holds the executable path.
            string appManagerPath = (string) regKey.GetValue(null);
            regKey.Close();

            // Each path is quoted because the folder may contain spaces, and the four are joined
            // with ", " in this order: NETCFv35, its string resources, SQLCEv35, then
            // Diver-Mobile.
            const string  argStr = "{0}, {1}, {2}, {3}" ;
            string  arguments = string.Format(argStr,
                "\"" + Path.Combine(appDir, NETCF35_INI_FILE) + "\"",
                "\"" + Path.Combine(appDir, NETCF35_SR_INI_FILE) + "\"",
                "\"" + Path.Combine(appDir, SQLCE35_INI_FILE) + "\"",
                "\"" + Path.Combine(appDir, DIVER_MOBILE_INI_FILE) + "\"");
            // Process.Start returns without waiting for the launched program to finish.
            Process.Start(appManagerPath, arguments);
        }

        public void CustomInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
            /*
             * Delete all temp files
             */
            string[] tempFiles = Directory.GetFiles(TEMP_PATH);
            foreach (string tempFile in tempFiles)
            {
                // Only top-level files are deleted, and the staging folder itself is left in
                // place.
                System.IO.File.Delete(tempFile);
            }
        }

        public void CustomInstaller_BeforeUninstall(object sender, InstallEventArgs e)
        {
            string appDir = GetAppInstallDirectory();
            string[] toUninstall = Directory.GetFiles(appDir);

            foreach (string file in toUninstall)
            {
                System.IO.File.Delete(file);
            }
            // The non-recursive Delete succeeds only on an empty folder, so a subfolder left in
            // appDir makes it throw.
            System.IO.Directory.Delete(appDir);
        }

        
		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is disposed only on an explicit Dispose call, not when a finalizer
			// runs.
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
	
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

		#endregion
	}
}
