// Gateway stand-in (see Program.cs): the data file that gives the gateway its settings and the
// loggers around it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Gateway
{
    /// <summary>
    /// The data file: "key = value" lines ('#' starts a comment). Lines before the first section
    /// describe the gateway; each section "[MAC DN]" describes one diver number of a MAC address.
    /// </summary>
    internal sealed class DataFile
    {
        public byte[] Address;
        public int Battery;
        public byte[] EncryptionKey;
        public byte[] NetworkId;
        public int WakeupDuration;
        public readonly List<LoggerEntry> Loggers = new List<LoggerEntry>();

        public static DataFile Load(string path)
        {
            var file = new DataFile();
            var values = new Dictionary<string, string>();
            string section = null;
            foreach (var raw in File.ReadAllLines(path).Concat(new[] { "[]" }))
            {
                var line = raw.Split('#')[0].Trim();
                if (line.Length == 0)
                    continue;
                if (line.StartsWith("["))
                {
                    if (section == null)
                        file.SetGateway(values);
                    else
                        file.Loggers.Add(new LoggerEntry(section, values));
                    section = line.Trim('[', ']').Trim();
                    values = new Dictionary<string, string>();
                    continue;
                }
                var pair = line.Split(new[] { '=' }, 2);
                values[pair[0].Trim()] = pair.Length > 1 ? pair[1].Trim() : "";
            }
            return file;
        }

        private void SetGateway(Dictionary<string, string> values)
        {
            Address = Hex(values["address"]);
            Battery = int.Parse(values["battery"], CultureInfo.InvariantCulture);
            EncryptionKey = Hex(values["key"]);
            NetworkId = Hex(values["network"]);
            WakeupDuration = int.Parse(values["wakeup"], CultureInfo.InvariantCulture);
        }

        public static byte[] Hex(string text)
        {
            return text.Split('-').Select(b => byte.Parse(b, NumberStyles.HexNumber)).ToArray();
        }
    }
}
