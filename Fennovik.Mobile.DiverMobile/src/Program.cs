using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EntitySpaces.DynamicQuery;
using Fennovik.Mobile.Communication;

namespace Fennovik.Mobile.DiverMobile
{
    /// <summary>
    /// Allows only one running copy; a second launch exits quietly, and a start-up failure is shown
    /// to the user.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Last-error value that CreateMutex sets when a mutex of the same name already exists.
        /// </summary>
        public const int NATIVE_ERROR_ALREADY_EXISTS = 183;       // From WinError.h

        #region Native Methods

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern IntPtr CreateMutex(
            IntPtr lpMutexAttributes,
            bool InitialOwner,
            string MutexName);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool ReleaseMutex(
            IntPtr hMutex);
        
        #endregion

        /// <summary>
        /// The mutex handle is never released or closed here, so it stays held for the life of the
        /// process and blocks later copies.
        /// </summary>
        public static bool IsInstanceRunning()
        {
            // CreateMutex still returns a handle when the name exists, so only the last error
            // tells a second copy apart.
            IntPtr mutex = CreateMutex(IntPtr.Zero, true, "ApplicationName");
            if (mutex == IntPtr.Zero)
            {
                // Error occurred.  Consider this process can't run.
                throw new ApplicationException(String.Format("Failure creating mutex: {0}", Marshal.GetLastWin32Error().ToString("X")));
            }
            if (Marshal.GetLastWin32Error() == NATIVE_ERROR_ALREADY_EXISTS)
            {
                // The mutex already exists, so another instance of
                // our application must have the mutex.
                return true;
            }

            return false;
        }
        [MTAThread]
        static void Main()
        {
            if (IsInstanceRunning())
            {
                return;
            }
            else
            {

                try
                {
                    // Any exception escaping start-up ends here: it is logged, the user sees a
                    // generic message and the process exits.
                    MobileApplication.StartApplication(ApplicationMode.SimpleMode);
                }
                catch (Exception ex)
                {
                    Logging.Instance.LogToDatabase(ex, LogType.Fatal);
                    MessageBox.Show("See log file for details.\r\nClosing this application.", "Fatal Application Error");
                }
            }
        }
    }
}
