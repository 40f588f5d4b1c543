using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Fennovik.Mobile.General {

    /// <summary>The directory helper class can be used to retrieve specific folders.</summary>
    public class DirectoryHelper {

        /// <summary>The special folders.</summary>
        public enum SpecialFolders {
            /// <summary>
            /// These values are the CSIDL folder identifiers passed to SHGetSpecialFolderPath.
            /// </summary>
            Favorites = 0x0006,
            Fonts = 0x0014,
            Personal = 0x0005,
            ProgramFiles = 0x0026,
            Programs = 0x0002,
            StartUp = 0x0007,
            Windows = 0x0024
        }

        [DllImport("coredll.dll")]
        static extern int SHGetSpecialFolderPath(IntPtr hwndOwner, StringBuilder lpszPath, int nFolder, int fCreate);

        /// <summary>Gets the specific folder on the mobile device.</summary>
        /// <param name="folder">The <see cref="SpecialFolders"/> e.g. Windows or StartUp.</param> 
        /// <returns>Returns the specified folder path.</returns>
        public static string GetFolderPath(SpecialFolders folder) {
            // The buffer capacity is handed to the native call, which writes the path into it.
            StringBuilder sb = new StringBuilder(255);
            // The native call returns zero on failure, and fCreate = 0 means a missing folder is
            // not created.
            if (!Convert.ToBoolean(SHGetSpecialFolderPath(IntPtr.Zero, sb, (int)folder, 0)))
                throw new Exception("Cannot get folder path!");
            return sb.ToString();
        }

        /// <summary>Gets an array of the names of the existing Storage cards.</summary>
        /// <returns>Returns an array of strings containing the available storage card names.</returns>
        public static string[] GetStorageCardNames() {
            var bufferInfo = new ArrayList();
            var rootDirectoryInfo = new DirectoryInfo("\\");

            // Both Directory and Temporary must be set, as on the root folder of a storage card. A
            // root entry with only one of these flags is not treated as a storage card.
            FileAttributes storageDevice = FileAttributes.Directory | FileAttributes.Temporary;

            foreach (DirectoryInfo directoryInfo in rootDirectoryInfo.GetDirectories()) {
                if ((directoryInfo.Attributes & storageDevice) == storageDevice) {
                    bufferInfo.Add(directoryInfo.Name);
                }
            }
            // Cast buffer list to string[]  
            return (string[])bufferInfo.ToArray(typeof(string));
        }
    }
}
