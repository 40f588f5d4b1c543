/*
 * Startup entry points for the mobile application. StartApplication shows the splash form modally,
 * and the splash calls InitApplication from its timer. InitApplication adds debug trace listeners
 * and copies the database connection settings. It then creates the queue folder beside the
 * executable and test-connects the database. On any failure it logs the error, shows a message and
 * returns false. A singleton instance exposes a threshold-warning list kept in a static field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Fennovik.Mobile.Communication;
using Fennovik.Mobile.DiverMobile.Forms;
using Fennovik.Mobile.Data;
using Fennovik.Mobile.General;
using Console = System.Console;

namespace Fennovik.Mobile.DiverMobile
{
    /// <summary>
    /// MobileApplication initializes the Diver Mobile Application
    /// </summary>
    public sealed class MobileApplication
    {
        #region Variables
        private static readonly MobileApplication _instance = new MobileApplication();
        // Thresholdwarning list
        private static List<MobileException> _thresholdWarnings = new List<MobileException>();
        #endregion

        #region Public methods
        /// <summary>
        /// Singleton instance of MobileApplication
        /// </summary>
        public static MobileApplication Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Initialize the Mobile Application
        /// </summary>
        public static bool InitApplication()
        {
            try
            {
                // Setup trace listeners
                var listeners = new[]{
                    new TextWriterTraceListener("debug.txt"),
                    new TextWriterTraceListener(Console.Out),
                };
                // Each call adds two more listeners: one writes to debug.txt and one to the
                // console.
                foreach (TextWriterTraceListener tl in listeners)
                    Debug.Listeners.Add(tl);

                // Create queue folder
                string startupPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
                string queueFolder = Path.Combine(startupPath, MobileSettings.Instance.QueueFolder);

                DatabaseConnection.ConnectionString = MobileSettings.Instance.DatabaseConnectionString;
                DatabaseConnection.DatabaseName = MobileSettings.Instance.DatabaseName;

                if (!Directory.Exists(queueFolder))
                {
                    Directory.CreateDirectory(queueFolder);
                }

                // Check if were able to connect to the database
                try
                {
                    DatabaseConnection.ConnectToDatabase();
                }
                catch (Exception exc)
                {
                    Logging.Instance.LogToDatabase(exc, LogType.Fatal);
                    // Rethrown with the resource message. The outer catch then logs a second time
                    // and returns false, showing the init error message.
                    throw new Exception(MobileResourceManager.GetStringFromResource("ERR_CONNECTION_FAIL"));
                }

                return true;

            }
            catch (Exception exc)
            {
                Logging.Instance.LogToDatabase(exc, LogType.Fatal);
                MessageBox.Show(MobileResourceManager.GetStringFromResource("ERR_INIT_APPLICATION"));
            }
            return false;
        }

        /// <summary>
        /// Asks the user whether the application must quit
        /// </summary>
        /// <returns></returns>
        public static bool MustQuitApplication()
        {
            // Cancel is the default button; only an OK click returns true.
            if (MessageBox.Show(MobileResourceManager.GetStringFromResource("MSG_QUIT_APPLICATION"),
                                    MobileResourceManager.GetStringFromResource("MSG_QUIT"),
                                    MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation,
                                    MessageBoxDefaultButton.Button2) == DialogResult.OK)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Start the Mobile Application
        /// </summary>
        public static void StartApplication(ApplicationMode mode)
        {
            var splashScreen =
                new FrmSplash(mode);
            // Blocks until the splash form closes, including any form that it opens modally.
            splashScreen.ShowDialog();
        }

        /// <summary>
        /// ThresholdWarning list
        /// </summary>
        public List<MobileException> ThresholdWarnings
        {
            get { return _thresholdWarnings; }
            set { _thresholdWarnings = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MobileApplication()
        {
        }

        #endregion
    }
}
