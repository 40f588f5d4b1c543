using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Fennovik.Mobile.General {

    /// <summary>The serial port helper class contains methods to retrieve available serial ports from the active mobile device.</summary>
    public class SerialPortHelper {

        /// <summary>
        /// Gets available Com Port Names.
        /// </summary>
        /// <returns>An array of strings (including friendly name) containing the available serial port names, e.g. "COM1 - Built-in serial port"</returns>
        public static List<string[]> GetComPortInfo() {
            var results = new List<string[]>();
            RegistryKey keySerial, subKey;

            try {
                keySerial = Registry.LocalMachine;
                keySerial = keySerial.OpenSubKey(@"Drivers\Active");

                // Each active driver key may carry a Name value such as "COM1:". Entries without a
                // Name are skipped.
                foreach (String keyname in keySerial.GetSubKeyNames()) {
                    var name = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Drivers\Active\" + keyname, "Name", null) as String;
                    if (String.IsNullOrEmpty(name))
                        continue;
                    // A Name shorter than three characters makes Substring throw, and the catch
                    // below rethrows it as a general failure.
                    var port = name.Substring(0, 3);
                    if (port == "COM") {
                        var key = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Drivers\Active\" + keyname, "Key", null) as String;
                        var friendlyName = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + key, "FriendlyName", null) as String;
                        // The first four characters are taken, so "COM1:" becomes "COM1". Port
                        // numbers with two digits are cut to their first digit.
                        results.Add(new[] { name.Substring(0, 4), friendlyName == null ? String.Empty : friendlyName });
                    }
                }
                keySerial.Close();
            } catch {
                throw new Exception("Unable to get com port information from Drivers\\Active");
            }
            // Special treatment of bluetooth serial ports because they don't appear in Drivers\Active
            try {
                keySerial = Registry.LocalMachine;
                keySerial = keySerial.OpenSubKey(@"Software\Microsoft\Bluetooth\Serial\Ports");

                // The Bluetooth step runs only after the active-driver step succeeds. A device
                // without this registry key has no Bluetooth ports; the COM ports found are returned.
                if (keySerial == null) return results;
                foreach (String subkeyname in keySerial.GetSubKeyNames()) {
                    subKey = Registry.LocalMachine;
                    subKey = subKey.OpenSubKey(string.Format(@"Software\Microsoft\Bluetooth\Serial\Ports\{0}", subkeyname));
                    var port = subKey.GetValue("Port").ToString().Substring(0, 4);
                    subKey.Close();
                    results.Add(new[] { port, "Bluetooth" });
                }
                keySerial.Close();
            } catch {
                throw new Exception(@"Unable to get com port information from Software\Microsoft\Bluetooth\Serial\Ports");
            }

            return results;
        }
    }
}
