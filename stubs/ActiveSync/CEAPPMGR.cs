// Stand-in for ActiveSync, the Windows desktop sync software, as CustomInstaller meets it.
// "CEAPPMGR /register FOLDER" leaves what ActiveSync's setup leaves: this program copied into
// FOLDER as the application manager, FOLDER as the value InstalledDir of HKLM\SOFTWARE\Microsoft\
// Windows CE Services and the copy as the App Paths entry of CEAPPMGR.EXE (Mono keeps HKLM in
// $MONO_REGISTRY_PATH/LocalMachine, without it in /etc/mono/registry/LocalMachine).
// Any other call is the application manager CEAPPMGR.EXE: it writes the arguments it was given,
// one a line, to CEAPPMGR.log beside itself.
using System.IO;
using Microsoft.Win32;

namespace ActiveSync
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string self = typeof(Program).Assembly.Location;
            if (args.Length == 2 && args[0] == "/register")
            {
                string folder = Path.GetFullPath(args[1]);
                string manager = Path.Combine(folder, Path.GetFileName(self));
                Directory.CreateDirectory(folder);
                File.Copy(self, manager, true);
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows CE Services"))
                {
                    key.SetValue("InstalledDir", folder);
                }
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CEAPPMGR.EXE"))
                {
                    key.SetValue(null, manager);
                }
                return;
            }
            File.AppendAllLines(Path.ChangeExtension(self, ".log"), args);
        }
    }
}
