using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Nini.Config;
using OpenNETCF.Configuration;

namespace Fennovik.Mobile.General {

    /// <summary>
    /// Class wich holds the settings
    /// </summary>
    public sealed class MobileSettings {

        /// <summary>
        /// The ConfigSource used in the settings
        /// </summary>
        private static readonly IConfigSource _settingsFile = new DotNetConfigSource(String.Format(@"{0}\Config.xml", System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase)));

        /// <summary>
        /// Gets all the settings defined in the config file
        /// </summary>
        public Dictionary<string, string> AllSettings {
            get {
                // These values come from OpenNETCF ConfigurationSettings, not from the Nini source
                // used by the other properties, so they may not reflect values written through
                // SetSettingValue.
                return ConfigurationSettings.AppSettings.AllKeys.ToDictionary(keyName => keyName, keyName => ConfigurationSettings.AppSettings[keyName]);
            }
        }

        #region Singleton
        /// <summary>
        /// Instance of the settings
        /// </summary>
        private static readonly MobileSettings _instance = new MobileSettings();
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static MobileSettings Instance {
            get {
                return _instance;
            }
        }
        #endregion

        #region Singleton helpers
        /// <summary>
        /// Holds the settings
        /// </summary>
        private static readonly Dictionary<string, object> _settings = new Dictionary<string, object>();

        /// <summary>
        /// Gets the setting value.
        /// </summary>
        /// <typeparam name="T">The type of the setting value</typeparam>
        /// <param name="keyName">The key name of the setting</param>
        /// <param name="masks">The values filled in for {0} and later placeholders of the stored text</param>
        /// <returns>The value of the setting</returns>
        private static T GetSettingValue<T>(string keyName, params string[] masks) {
            object buffer;
            // Reads go to the "appSettings" section of Config.xml next to the assembly. A missing
            // key yields the type's default, such as 0, false or null.
            var value = _settingsFile.Configs["appSettings"].Get(keyName);
            if (value == null) return default(T);
            // Conversion uses the invariant culture, so decimals need a dot. A value that cannot
            // be converted to T throws.
            buffer = Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            // Masks replace {0} and later placeholders in the stored text. For example "Data
            // Source={0}\GSA_DB.sdf" with the assembly folder fills in the path. The result is a
            // string, so the cast on return works only when T is string.
            if (masks.Length > 0)
                buffer = String.Format(buffer.ToString(), masks);
            return buffer != null ? (T)buffer : default(T);
        }

        /// <summary>
        /// Sets the value of the setting and saves the settingsfile
        /// </summary>
        /// <param name="keyName">The key name of the setting</param>
        /// <param name="value">The new value of the setting</param>
        private static void SetSettingValue(string keyName, object value) {
            _settingsFile.Configs["appSettings"].Set(keyName, value);
            // Every set writes the whole file immediately, so several setters in a row mean
            // several disk writes.
            _settingsFile.Save();
        }
        #endregion

        #region Database

        /// <summary>
        /// Gets the database Connectionstring.
        /// </summary>
        /// <value>The database Connectionstring.</value>
        /// <remarks>Sample : Provider=System.Data.SqlServerCe.3.5;Data Source={0};
        /// Provider=System.Data.SqlServerCe.3.5;Data Source={0}\GSA_DB.sdf;Persist Security Info=False;Password=&lt;password&gt;
        /// </remarks>
        public string DatabaseConnectionString {
            get {
                // The assembly folder is substituted for {0} in the stored connection string.
                return GetSettingValue<string>("ConnectionString", Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase));
            }
        }

        /// <summary>
        /// Gets the name of the database.
        /// </summary>
        /// <value>The name of the database.</value>
        public string DatabaseName {
            get {
                return GetSettingValue<string>("DatabaseName");
            }
        }

        #endregion

        #region Logging

        /// <summary>
        /// Gets a value indicating whether [use logging].
        /// </summary>
        /// <value><c>true</c> if [use logging]; otherwise, <c>false</c>.</value>
        public bool UseLogging {
            get {
                return GetSettingValue<bool>("UseLogging");
            }
        }

        /// <summary>
        /// Gets a value indicating whether [log info].
        /// </summary>
        /// <value><c>true</c> if [log info]; otherwise, <c>false</c>.</value>
        public bool LogInfo {
            get {
                return GetSettingValue<bool>("LogInfo");
            }
        }

        /// <summary>
        /// Gets a value indicating whether [log warning].
        /// </summary>
        /// <value><c>true</c> if [log warning]; otherwise, <c>false</c>.</value>
        public bool LogWarning {
            get {
                return GetSettingValue<bool>("LogWarning");
            }
        }

        /// <summary>
        /// Gets a value indicating whether [log error].
        /// </summary>
        /// <value><c>true</c> if [log error]; otherwise, <c>false</c>.</value>
        public bool LogError {
            get {
                return GetSettingValue<bool>("LogError");
            }
        }

        /// <summary>
        /// Gets the log filename.
        /// </summary>
        /// <value>The log filename.</value>
        public string LogFilename {
            get {
                // The assembly folder is substituted for {0} in the stored log file name.
                return GetSettingValue<string>("LogFilename", Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase));
            }
        }


        #endregion

        #region Serial

        /// <summary>
        /// Gets a value indicating whether [use port name value].
        /// </summary>
        /// <value><c>true</c> if [use port name value]; otherwise, <c>false</c>.</value>
        public bool UsePortNameValue {
            get {
                return GetSettingValue<bool>("UsePortNameValue");
            }
        }

        /// <summary>
        /// Gets the name of the port.
        /// </summary>
        /// <value>The name of the port.</value>
        public string PortName {
            get {
                return GetSettingValue<string>("PortName");
            }
        }

        /// <summary>
        /// Gets the data receive delay.
        /// </summary>
        /// <value>The data receive delay.</value>
        public int DataReceiveDelay {
            get {
                return GetSettingValue<int>("DataReceiveDelay");
            }
        }

        /// <summary>
        /// Gets the maximum buffer waiting time.
        /// </summary>
        /// <value>The maximum buffer waiting time.</value>
        public int MaximumWaitingTime {
            get {
                return GetSettingValue<int>("MaximumWaitingTime");
            }
        }

        /// <summary>
        /// Gets the gateway message start byte.
        /// </summary>
        /// <value>The gateway message start byte.</value>
        public byte GatewayMessageStartByte {
            get {
                // The setting must be a decimal from 0 to 255 for the byte conversion to succeed.
                return GetSettingValue<byte>("GatewayMessageStartByte");
            }
        }

        /// <summary>
        /// Gets the gateway message end byte.
        /// </summary>
        /// <value>The gateway message end byte.</value>
        public byte GatewayMessageEndByte {
            get {
                // The setting must be a decimal from 0 to 255 for the byte conversion to succeed.
                return GetSettingValue<byte>("GatewayMessageEndByte");
            }
        }

        #endregion

        #region Gateway

        /// <summary>
        /// Gets the M40 memory start address.
        /// </summary>
        /// <value>The M40 memory start address.</value>
        public int M40MemoryStartAddress {
            get {
                return GetSettingValue<int>("M40MemoryStartAddress");
            }
        }

        /// <summary>
        /// Gets the size of the M40 block.
        /// </summary>
        /// <value>The size of the M40 block.</value>
        public int M40BlockSize {
            get {
                return GetSettingValue<int>("M40BlockSize");
            }
        }

        /// <summary>
        /// Gets the M40 endof byte.
        /// </summary>
        /// <value>The M40 endof byte.</value>
        public byte M40EndofByte {
            get {
                // The key is "M40EndOfByte" with a capital O, which differs from the property
                // name.
                return GetSettingValue<byte>("M40EndOfByte");
            }
        }

        /// <summary>
        /// Gets the keep logger awake interval.
        /// </summary>
        /// <value>The keep logger awake interval.</value>
        public int KeepLoggerAwakeInterval {
            get {
                return GetSettingValue<int>("KeepLoggerAwakeInterval");
            }
        }

        /// <summary>
        /// Gets or sets the wakeup session duration.
        /// </summary>
        /// <value>The wakeup session duration.</value>
        public int WakeupSessionDuration {
            get {
                return GetSettingValue<int>("WakeupSessionDuration");
            }
            set {
                SetSettingValue("WakeupSessionDuration", value);
            }
        }

        /// <summary>
        /// Gets or sets the gateway comm session duration.
        /// </summary>
        /// <value>The gateway comm session duration.</value>
        public int GatewayCommSessionDuration {
            get {
                return GetSettingValue<int>("GatewayCommSessionDuration");
            }
            set {
                SetSettingValue("GatewayCommSessionDuration", value);
            }
        }

        /// <summary>
        /// Gets the battery level treshold in percentage to send an alarm message.
        /// </summary>
        /// <value>The battery level treshold.</value>
        public int BatteryLevelTreshold {
            get {
                return GetSettingValue<int>("BatteryLevelTreshold");
            }
        }

        /// <summary>
        /// Gets the battery voltage treshold to send an alarm message.
        /// </summary>
        /// <value>The battery voltage treshold.</value>
        public double BatteryVoltageTreshold {
            get {
                // This is parsed with the invariant culture, so the stored value must use a dot,
                // for example 3.6.
                return GetSettingValue<double>("BatteryVoltageTreshold");
            }
        }

        /// <summary>
        /// Gets the RSSI treshold in percentage to send an alarm message.
        /// </summary>
        /// <value>The RSSI treshold.</value>
        public int RSSITreshold {
            get {
                return GetSettingValue<int>("RSSITreshold");
            }
        }

        /// <summary>
        /// Gets the COR treshold in percentage to send an alarm message.
        /// </summary>
        /// <value>The COR treshold.</value>
        public int CorTreshold {
            get {
                return GetSettingValue<int>("CorTreshold");
            }
        }
        /// <summary>
        /// Encryption key for mesh encryption
        /// </summary>
        /// <value>The encryption key.</value>
        public string EncryptionKey {
            get {
                return GetSettingValue<string>("EncryptionKey");
            }
        }
        /// <summary>
        /// Network ID
        /// </summary>
        /// <value>The Network ID.</value>
        public string NetworkID {
            get {
                return GetSettingValue<string>("NetworkID");
            }
            set {
                SetSettingValue("NetworkID", value);
            }
        }
        /// <summary>
        /// Auto data block save interval in milliseconds
        /// </summary>							
        /// <value>The Data Block Save Interval.</value>
        public int DataBlockSaveInterval {
            get {
                return GetSettingValue<int>("DataBlockSaveInterval");
            }
        }
        /// <summary>
        /// Maximum message retry
        /// </summary>
        /// <value>The Message Retry.</value>
        public int MessageRetry {
            get {
                return GetSettingValue<int>("MessageRetry");
            }
        }
        /// <summary>
        /// Mobile queue folder
        /// </summary>
        /// <value>The Queue Folder.</value>
        public string QueueFolder {
            get {
                // The first storage card found is preferred for {0}. Without a card, the assembly
                // folder is used instead.
                var storagecards = DirectoryHelper.GetStorageCardNames();
                if(storagecards!=null && storagecards.Length > 0)
                    return GetSettingValue<string>("QueueFolder", String.Format(@"\{0}", storagecards[0]));
                // The assembly folder path already starts with a backslash, so it is used as it is.
                return GetSettingValue<string>("QueueFolder", System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase));
            }
        }

        /// <summary>
        /// Gets or sets the FTP host name.
        /// </summary>
        /// <value>The FTP host name.</value>
        /// <example>For example: ftp.mydomain.example</example>
        public string FtpHostName {
            get {
                return GetSettingValue<string>("FtpHostName");
            }
            set {
                SetSettingValue("FtpHostName", value);
            }
        }

        /// <summary>
        /// Gets or sets the FTP port number.
        /// </summary>
        /// <value>The FTP port number.</value>
        /// <example>For example: 21</example>
        public int FtpPortNumber {
            get {
                return GetSettingValue<int>("FtpPortNumber");
            }
            set {
                SetSettingValue("FtpPortNumber", value);
            }
        }

        /// <summary>
        /// Gets or sets the FTP password.
        /// </summary>
        /// <value>The FTP password.</value>
        /// <example>For example : *qwerty*</example>
        public string FtpPassword {
            get {
                return GetSettingValue<string>("FtpPassword");
            }
            set {
                SetSettingValue("FtpPassword", value);
            }
        }

        /// <summary>
        /// Gets or sets the FTP remote directory.
        /// </summary>
        /// <value>The FTP remote directory.</value>
        /// <example>For example: /home/user/</example>
        public string FtpRemoteDirectory {
            get {
                return GetSettingValue<string>("FtpRemoteDirectory");
            }
            set {
                SetSettingValue("FtpRemoteDirectory", value);
            }
        }

        /// <summary>
        /// Gets or sets the FTP user name.
        /// </summary>
        /// <value>The FTP user name.</value>
        /// <example>For example : GSA_user</example>
        public string FtpUserName {
            get {
                return GetSettingValue<string>("FtpUserName");
            }
            set {
                SetSettingValue("FtpUserName", value);
            }
        }

        /// <summary>
        /// Gets the step 1 duration.
        /// </summary> 
        /// <value>The step 1 duration.</value>
        public int Step1Duration {
            get {
                return GetSettingValue<int>("Step1Duration");
            }
        }
        /// <summary>
        /// Gets the step 1a duration.
        /// </summary> 
        /// <value>The step 1a duration.</value> 
        public int Step1aDuration {
            get {
                return GetSettingValue<int>("Step1aDuration");
            }
        }
        /// <summary>
        /// Gets the gateway battery level 1.
        /// </summary>
        /// <value>The gateway battery level 1.</value> 
        public int GatewayBatteryLevel1 {
            get {
                return GetSettingValue<int>("GatewayBatteryLevel1");
            }
        }
        /// <summary>
        /// Gets the gateway battery level 2.
        /// </summary>
        /// <value>The gateway battery level 2.</value> 
        public int GatewayBatteryLevel2 {
            get {
                return GetSettingValue<int>("GatewayBatteryLevel2");
            }
        }
        /// <summary>
        /// Gets the gateway battery level 3.
        /// </summary>
        /// <value>The gateway battery level 3.</value> 
        public int GatewayBatteryLevel3 {
            get {
                return GetSettingValue<int>("GatewayBatteryLevel3");
            }
        }
        /// <summary>
        /// Gets the gateway battery level 4.
        /// </summary>
        /// <value>The gateway battery level 4.</value> 
        public int GatewayBatteryLevel4 {
            get {
                return GetSettingValue<int>("GatewayBatteryLevel4");
            }
        }
        /// <summary>
        /// Gets the gateway battery level 5.
        /// </summary>
        /// <value>The gateway battery level 5.</value> 
        public int GatewayBatteryLevel5 {
            get {
                return GetSettingValue<int>("GatewayBatteryLevel5");
            }
        }
        /// <summary>
        /// Gets the logger battery level 1.
        /// </summary>
        /// <value>The logger battery level 1.</value> 
        public double LoggerBatteryLevel1 {
            get {
                return GetSettingValue<double>("LoggerBatteryLevel1");
            }
        }
        /// <summary>
        /// Gets the logger battery level 2.
        /// </summary>
        /// <value>The logger battery level 2.</value> 
        public double LoggerBatteryLevel2 {
            get {
                return GetSettingValue<double>("LoggerBatteryLevel2");
            }
        }
        /// <summary>
        /// Gets the logger battery level 3.
        /// </summary>
        /// <value>The logger battery level 3.</value> 
        public double LoggerBatteryLevel3 {
            get {
                return GetSettingValue<double>("LoggerBatteryLevel3");
            }
        }
        /// <summary>
        /// Gets the logger signal 1.
        /// </summary>
        /// <value>The logger signal 1.</value> 
        public int LoggerSignal1 {
            get {
                return GetSettingValue<int>("LoggerSignal1");
            }
        }
        /// <summary>
        /// Gets the logger signal 2.
        /// </summary>
        /// <value>The logger signal 2.</value> 
        public int LoggerSignal2 {
            get {
                return GetSettingValue<int>("LoggerSignal2");
            }
        }
        /// <summary>
        /// Gets the logger correlation 1.
        /// </summary>
        /// <value>The logger correlation 1.</value> 
        public int LoggerCorrelation1 {
            get {
                return GetSettingValue<int>("LoggerCorrelation1");
            }
        }
        /// <summary>
        /// Gets the logger correlation 2.
        /// </summary>
        /// <value>The logger correlation 2.</value> 
        public int LoggerCorrelation2 {
            get {
                return GetSettingValue<int>("LoggerCorrelation2");
            }
        }
        #endregion
    }
}
