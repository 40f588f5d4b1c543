using System;
using System.IO;

namespace Fennovik.Mobile.General {
    /// <summary>The data file class contains the methods to create data files which can be send to e.g. an web service or an FTP server.</summary>	
    public class DataFile {
        /// <summary>The file naming conventions.</summary>
        /// <remarks>
        /// This enumeration contains all the parts that make up the complete file name of the binary data file. 
        /// The applications can select which of these file name parts should be included in the complete file name. 
        /// The File name part will only be included if this part in the surround application configuration is set to true.
        /// </remarks>
        public enum NameConventions {
            /// <summary>Identifies the location as a file name part.</summary>
            Location,
            /// <summary>Identifies the datetime as a file name part.</summary>
            DateTime,
            /// <summary>Identifies the serial number as a file name part.</summary>
            SerialNumber,
            /// <summary>No file name part selected.</summary>
            None
        }

        private readonly byte[] _data;
        private readonly string _dateTime;
        private readonly string _fileLocation;
        private readonly string _location;
        private readonly NameConventions[] _nameConventionParts;
        private readonly string _serialNumber;

        /// <summary>Initializes a new instance of the <see cref="DataFile"/> class.</summary>
        /// <param name="data">The data bytes.</param>
        /// <param name="fileLocation">The file location e.g. storage\user.</param>
        /// <param name="dateTime">The date time value which is stored with the data file.</param>
        /// <param name="location">The location value which is stored with the data file.</param>
        /// <param name="serialNumber">The serial number value which is stored with the data file.</param>
        /// <param name="nameConventionParts">The combination of file name conventions.</param>
        public DataFile(byte[] data, string fileLocation, DateTime dateTime, string location, string serialNumber, params NameConventions[] nameConventionParts) {
            _data = data;
            // The date and time to the second are kept, for example 2009-03-05 14:07:00 becomes
            // "20090305140700", so a logger read again within the hour keeps its earlier file.
            _dateTime = dateTime.ToString("yyyyMMddHHmmss");
            _fileLocation = fileLocation;
            _location = location;
            _serialNumber = serialNumber;
            _nameConventionParts = nameConventionParts;
        }

        /// <summary>
        /// These characters are removed rather than replaced, so "A/B" becomes "AB".
        /// </summary>
        private string RemoveReservedCharacters(string s) {
            string[] reservedCharacters = { "<", ">", ":", "/", "\\", "|", "?", "*" };

            foreach (string c in reservedCharacters) {
                while (s.Contains(c)) s = s.Remove(s.IndexOf(c), 1);
            }
            return s;
        }

        private string GenerateFileName() {
            if (_nameConventionParts == null) return String.Empty;

            var buffer = new System.Text.StringBuilder();
            var bufferList = new System.Collections.Generic.List<string>();

            // Parts appear in the order given. A part whose value is empty is skipped entirely,
            // and None contributes nothing.
            for (int i = 0; i < _nameConventionParts.Length; i++) {
                NameConventions convention = _nameConventionParts[i];
                if (convention == NameConventions.DateTime && !String.IsNullOrEmpty(_dateTime))
                    bufferList.Add(RemoveReservedCharacters(_dateTime).Trim());
                else if (convention == NameConventions.Location && !String.IsNullOrEmpty(_location))
                    bufferList.Add(RemoveReservedCharacters(_location).Trim());
                else if (convention == NameConventions.SerialNumber && !String.IsNullOrEmpty(_serialNumber))
                    bufferList.Add(RemoveReservedCharacters(_serialNumber).Trim());
            }
            // Parts are joined with "_", and ".dat" follows only the last one, for example
            // "20090305140700_SiteA.dat". If no part is added the name stays empty.
            for (int i = 0; i < bufferList.Count; i++) {
                var item = bufferList[i];
                buffer.Append(item);
                if (i < bufferList.Count - 1)
                    buffer.Append("_");
                else
                    buffer.Append(".dat");
            }
            return buffer.ToString();
        }

        /// <summary>Saves this instance to the location as specified by the 'fileLocation' parameter of the <see cref="DataFile(byte[], string, DateTime, string, string, NameConventions[])"/> method.</summary>
        /// <returns>Returns true if data file created otherwise false.</returns>
        /// <exception cref="Exception">Unable to write data file: {exception.Message}.</exception>
        public bool Save() {
            string fileName = GenerateFileName();
            // An empty name, an empty location or null data makes Save return false without
            // touching disk.
            if (!String.IsNullOrEmpty(fileName) && (!String.IsNullOrEmpty(_fileLocation) && (_data != null))) {
                try {
                    // FileMode.Create overwrites any existing file with the same name.
                    using (var fileStream = new FileStream(Path.Combine(_fileLocation, fileName), FileMode.Create, FileAccess.ReadWrite)) {
                        using (var binaryWriter = new BinaryWriter(fileStream)) {
                            binaryWriter.Write(_data);
                        }
                    }
                    return true;
                } catch (Exception exception) {
                    // Only the message of the underlying exception is kept, not its type or stack.
                    throw new Exception(String.Format("Unable to write data file: {0}", exception.Message));
                }
            }
            return false;
        }
    }
}
