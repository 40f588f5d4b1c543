/*
 * Runs the installer assembly through Mono's installutil, with a registry and folders of the
 * test's own. It checks that an install takes the five payload files into a Diver-Mobile folder
 * under the registered ActiveSync folder and hands the four .ini files to CEAPPMGR, and that an
 * uninstall removes that folder again. A second test raises BeforeInstall directly through a
 * subclass, so the install is refused when no ActiveSync key exists. Dispose removes the folders
 * the run made.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Fennovik.Mobile.InstallDLL.Tests
{
    public class CustomInstallerTests : IDisposable
    {
        // Environment.SystemDirectory is empty under Mono, so with MONO_IOMAP=all the installer's
        // TEMP_PATH is this folder; the installer host puts the payload there.
        private const string PayloadFolder = "/TEMP/Diver-Mobile";

        /// <summary>
        /// This is read when the instance is built, before any test makes /TEMP, so Dispose knows
        /// whether to remove the whole of /TEMP or only the payload folder.
        /// </summary>
        private readonly bool _tempExisted = Directory.Exists("/TEMP");
        private readonly string _run = Path.Combine(Path.GetTempPath(), "InstallDLL." + Guid.NewGuid().ToString("N"));

        [Fact]
        public void InstallUtilInstallsThePayloadAndUninstallsIt()
        {
            string activeSync = Path.Combine(_run, "Microsoft ActiveSync");
            // The folder is registered before the install, under the same registry path that
            // installutil later gets, and the assertions expect the application folder inside it.
            Run("CEAPPMGR.exe", "/register \"" + activeSync + "\"");
            Directory.CreateDirectory(PayloadFolder);
            foreach (string file in new[] { "NETCFv35.ini", "NETCFv35StringResource.ini", "SQLCEv35.ini", "Diver-Mobile.ini", "Diver-Mobile.CAB" })
            {
                File.WriteAllText(Path.Combine(PayloadFolder, file), file);
            }

            Run(InstallUtil, "Fennovik.Mobile.InstallDLL.dll");

            string appDir = Path.Combine(activeSync, "Diver-Mobile");
            Assert.Equal(5, Directory.GetFiles(appDir).Length);
            Assert.Equal("Diver-Mobile.CAB", File.ReadAllText(Path.Combine(appDir, "Diver-Mobile.CAB")));
            // The payload files are moved, not copied, so the source folder ends up empty.
            Assert.Empty(Directory.GetFiles(PayloadFolder));
            // The application manager is not waited for; each quoted path is one argument.
            string log = Path.Combine(activeSync, "CEAPPMGR.log");
            // Polls up to 100 times, 100 ms apart (about ten seconds), until the log holds at
            // least the four lines checked below.
            for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllLines(log).Length >= 4); i++)
            {
                Thread.Sleep(100);
            }
            // The CAB is not logged, every path but the last ends with a comma, and backslashes
            // become slashes before the compare.
            Assert.Equal(new[] { appDir + "/NETCFv35.ini,", appDir + "/NETCFv35StringResource.ini,", appDir + "/SQLCEv35.ini,", appDir + "/Diver-Mobile.ini" },
                File.ReadAllText(log).Replace('\\', '/').Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));

            Run(InstallUtil, "/uninstall Fennovik.Mobile.InstallDLL.dll");
            Assert.False(Directory.Exists(appDir));
        }

        [Fact]
        public void InstallStopsWithoutTheSyncSoftware()
        {
            // This registry holds no ActiveSync key; the host raises BeforeInstall first.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(_run, "registry"));
            Exception e = Assert.Throws<Exception>(() => new Host().RaiseBeforeInstall());
            Assert.Equal("ActiveSync is not installed.", e.Message);
        }

        public void Dispose()
        {
            string made = _tempExisted ? PayloadFolder : "/TEMP";
            if (Directory.Exists(made))
            {
                Directory.Delete(made, true);
            }
            if (Directory.Exists(_run))
            {
                Directory.Delete(_run, true);
            }
        }

        /// <summary>
        /// installutil.exe is looked for beside the core library, which is the folder of the
        /// running Mono framework.
        /// </summary>
        private static string InstallUtil
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "installutil.exe"); }
        }

        /// <summary>Runs a program under Mono from the bin folder, with the run's registry.</summary>
        private void Run(string program, string arguments)
        {
            // The bin folder as working folder lets installutil find the assembly by its bare
            // name. Exit codes go unchecked; only the files on disk are checked.
            var start = new ProcessStartInfo("mono", "\"" + program + "\" " + arguments) { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(_run, "registry");
            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
            }
        }

        private class Host : CustomInstaller
        {
            public void RaiseBeforeInstall()
            {
                OnBeforeInstall(new Hashtable());
            }
        }
    }
}
