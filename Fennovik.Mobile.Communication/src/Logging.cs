/*
 * Writes timestamped log output to the debug stream, a log file and a database table, governed by
 * switches in MobileSettings. One shared instance, reached through Instance, connects to the
 * database when it is created. Exception overloads flatten the exception and its inner chain into
 * one string, then pass it on to the string overloads, which apply the per-type switches. A
 * failure while saving to the database is caught and handed to the file writer.
 */
using System;
using System.IO;
using Fennovik.Mobile.Data;
using Fennovik.Mobile.Data.DatabaseObjects;
using Fennovik.Mobile.General;

namespace Fennovik.Mobile.Communication
{
    public enum LogType
    {
        Information = 0,
        Error = 1,
        Warning = 2,
        Fatal = 3,
        CommunicationError = 4
    }

    public sealed class Logging
    {
        /// <summary>
        /// Static initialisation builds the instance, so the database connection is opened once, on
        /// first use of the class.
        /// </summary>
        private static readonly Logging _instance = new Logging();
        public static Logging Instance
        {
            get { return _instance; }
        }

        static Logging()
        {
            m_offset = 0;
        }

        private Logging()
        {
            DatabaseConnection.ConnectToDatabase();
        }

        public void WriteDebugLine(string message)
        {
            // The line is the local time with milliseconds from Momentje, a tab, the message and a
            // trailing tab.
            message = string.Format("{0}\t{1}\t", Momentje.ToString("dd-MM-yyyy HH:mm:ss.fff"), message);
            if (MobileSettings.Instance.UseLogging)
            {
                using (StreamWriter sw = new StreamWriter(MobileSettings.Instance.LogFilename, true))
                {
                    sw.WriteLine(message);
                }
            }
            System.Diagnostics.Debug.WriteLine(message);

        }

        // Unlike DateTime.Now, DateTime.UtcNow adds correct ms.
        // Unfortunately I need local time as well.
        // Last attempt: begin with ms = 0 and correct with the difference
        static int m_offset;

        public static DateTime Momentje
        {
            get
            {
                // Milliseconds come from the tick counter, not the clock; with m_offset at 0 as
                // set in the static constructor, a tick count of 123456 gives 456 ms.
                int tickCount = Environment.TickCount % 1000;
                // When the remainder is below the offset the difference wraps through 1000, e.g.
                // offset 900 and remainder 100 give 200.
                int offsetTickCount = tickCount >= m_offset ? tickCount - m_offset : 1000 - (m_offset - tickCount);

                DateTime now = DateTime.Now;

                return new DateTime(now.Year,
                                    now.Month,
                                    now.Day,
                                    now.Hour,
                                    now.Minute,
                                    now.Second,
                                    offsetTickCount);
            }
        }

        public int? LogToDatabase(Exception ex)
        {
            Exception exception = ex;
            string exceptionString = string.Empty;

            // Each exception in the InnerException chain appends its ToString text, outermost
            // first.
            while (exception != null)
            {
                exceptionString += exception.ToString();
                exception = exception.InnerException;
            }
            // Logs as Error and, unlike the overload below, writes no file entry first.
            return LogToDatabase(ex.Message, exceptionString, "", DateTime.Now, LogType.Error);
        }

        public int? LogToDatabase(Exception ex, LogType type)
        {
            Exception exception = ex;
            string exceptionString = string.Empty;

            while (exception != null)
            {
                exceptionString += exception.ToString();
                exception = exception.InnerException;
            }
            LogToFile(ex, LogType.Error);
            return LogToDatabase(ex.Message, exceptionString, "", DateTime.Now, type);
        }

        public int? LogToDatabase(string message, string stacktrace, string methodname, DateTime logdatetime, LogType type)
        {
            try
            {
                // The debug line is written before any switch is checked, so it appears even when
                // logging is off.
                WriteDebugLine(string.Format("Exception {0}", message));
                if(!MobileSettings.Instance.UseLogging)
                {
                    return null;
                }
                // Only Error, Warning and Information can be stored; Fatal and CommunicationError
                // fall through and return null.
                if (((type == LogType.Error) && (MobileSettings.Instance.LogError)) || ((type == LogType.Warning) && (MobileSettings.Instance.LogWarning))
                    || ((type == LogType.Information) && (MobileSettings.Instance.LogInfo)))
                {
                    TblLogging log = new TblLogging
                                         {
                                             LogMessage = message,
                                             LogMethodname = methodname,
                                             LogStacktrace = stacktrace,
                                             LogDatetime = logdatetime,
                                             LogType = type.ToString()[0].ToString()
                                         };
                    log.Save();
                    return log.LogId;
                }
            }
            catch (Exception ex)
            {
                // A failure while saving is written to the log file and the method returns null.
                LogToFile(ex, LogType.Error);
            }
            return null;
        }

        public void LogToFile(string message, string stacktrace, string methodname, DateTime logdatetime, LogType type)
        {
            // Same per-type filter as the database path, but UseLogging is not checked here.
            if(((type == LogType.Error) && (MobileSettings.Instance.LogError)) || ((type == LogType.Warning) && (MobileSettings.Instance.LogWarning))
                || ((type == LogType.Information) && (MobileSettings.Instance.LogInfo)))
            {
                using (StreamWriter sw = new StreamWriter(MobileSettings.Instance.LogFilename, true))
                {
                    // Fields are tab separated: type letter, date, message, method name and stack
                    // text.
                    sw.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}\t{4}", type.ToString()[0], logdatetime, message, methodname, stacktrace));
                }
            }
        }

        public void LogToFile(Exception ex, LogType type)
        {
            Exception exception = ex;
            string exceptionString = string.Empty;

            while (exception != null)
            {
                exceptionString += exception.ToString();
                exception = exception.InnerException;
            }
            LogToFile(ex.Message, exceptionString, "", DateTime.Now, type);
        }

   }
}
