using System;
using System.Globalization;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.Text;

namespace Fennovik.Mobile.General {

    /// <summary>The mobile extensions class contains different helper methods which can be used in mobile applications throughout the Fennovik mobile libraries.</summary>
    public static class MobileExtensions {

        /// <summary>Converts a string-formatted HEX string into a byte array.</summary>
        /// <param name="hexString">The hex string that has to be converted.</param>
        /// <returns>The byte array for the provided hex string.</returns>
        public static byte[] HexStringToByteArray(this string hexString) {
            // Each dash-separated token is parsed as one byte, so "00-21-FF" gives three bytes. An
            // empty string yields one empty token and makes Byte.Parse throw, and a token above FF
            // overflows a byte and throws as well.
            String[] hexValuesSplit = hexString.Split('-');
            byte[] data = new byte[hexValuesSplit.Length];
            for (int i = 0; i < hexValuesSplit.Length; i++)
                data[i] = Byte.Parse(hexValuesSplit[i], NumberStyles.HexNumber);
            return data;
        }

        /// <summary>Converts a byte array into a string-formatted hex string e.g. 00-21-01-...</summary>
        /// <param name="bytes">An array of byte(s) to convert into a string.</param>
        /// <returns>A string representing the byte array .e.g 00-21-01-..</returns>
        public static string ByteArrayToHexString(this byte[] bytes) {
            var strBuilder = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++) {
                // X2 pads each byte to two uppercase digits, so 0x0A becomes "0A" and the output
                // can be split again by HexStringToByteArray.
                strBuilder.AppendFormat(bytes[i].ToString("X2"));
                // The dash goes only between bytes, never after the last one, so an empty array
                // gives an empty string.
                if (i != bytes.Length - 1)
                    strBuilder.Append("-");
            }
            return strBuilder.ToString();
        }

        /// <summary>Converts an int value into a 2 digit uppercase Hexadecimal representation</summary>
        /// <returns>Returns an uppercase Hexadecimal representation of the int value.</returns>	
        /// <param name="i">The integer to convert</param>
        /// <example>13.ToHex() = "0D".</example>
        public static string ToHex(this Int32 i) {
            // X2 is a minimum width, not a maximum: 255 gives "FF", but 256 gives "100" and
            // negative values give eight digits.
            return i.ToString("X2");
        }

        /// <summary>Converts an integer into a block number.</summary>
        /// <param name="value">The integer that must be converted.</param>
        /// <param name="length">Indicates how long the block number must be.</param>
        /// <returns>A block number from an integer value, based on the length.</returns>	
        public static string ToHexBlockNumber(this Int32 value, int length) {
            // The hex text is padded to the requested length and then each character is sent as
            // its ASCII code. For example, 10 with length 4 gives "000A", which becomes
            // "30-30-30-41".
            string hexString = value.ToHex().PadLeft(length, '0');
            return ByteArrayToHexString(System.Text.Encoding.ASCII.GetBytes(hexString.ToUpper()));
        }

        /// <summary>Converts string value into datetime</summary>
        /// <returns>Returns a <see cref="DateTime"/> from a string value.</returns>
        /// <param name="value">The string that must be converted into datetime.</param>
        public static DateTime? ParseDatetime(this string value) {
            // Only 17-character input is accepted, matching the length of both formats below, so
            // null, empty or other lengths throw instead of returning null.
            if (String.IsNullOrEmpty(value) || value.Length != 17)
                throw new ArgumentOutOfRangeException("value", "Cannot parse string to datetime.");
            // Two layouts are tried: year first, and the same fields written in reverse order.
            string[] formats = { "yy/MM/dd HH:mm:ss", "ss:mm:HH dd/MM/yy" };
            try {
                return DateTime.ParseExact(value, formats, CultureInfo.InvariantCulture, DateTimeStyles.None);
            } catch { }

            // This general parse is a fallback for 17-character text that matches neither exact
            // format.
            try {
                return DateTime.Parse(value, CultureInfo.InvariantCulture);
            } catch { }

            // Null means the text had the right length but could not be read as a date.
            return null;
        }

        /// <summary>
        /// Parses data retrieved from M500, M200 or M300 message into key/value pairs.
        /// </summary>
        /// <param name="bytes">Data received from Gateway or Logger.</param>
        /// <param name="xmlFragment">XML fragment that contains data format.</param>
        /// <returns>Parsed data from raw response.</returns>
        public static Dictionary<string, object> ParseResponseToDictionary(this Byte[] bytes, string xmlFragment) {
            var dict = new Dictionary<string, object>();
            var xmlResponses = new XmlDocument();
            xmlResponses.LoadXml(xmlFragment);
            var rootElement = xmlResponses["DATA"];
            if (rootElement == null)
                throw new Exception("There is no root element named 'DATA' available in xml fragment!");
            // The declared length on DATA must be an integer, otherwise int.Parse throws before
            // any bytes are checked.
            int messageLength = int.Parse(rootElement.Attributes["length"].Value);

            // If VNR error occurs
            if (bytes.Length == 9 && bytes[0] == 6) {
                return null;
            }
            // Any reply whose size differs from the declared length returns null. This keeps every
            // field offset below within the array.
            if (bytes.Length != messageLength) {
                return null;
            }

            foreach (XmlNode node in xmlResponses.SelectSingleNode("DATA").ChildNodes) {
                // Each child element supplies its own byte offset and length, and the element name
                // becomes the dictionary key. A repeated element name makes Add throw.
                int start = int.Parse(node.Attributes["start"].Value);
                int length = int.Parse(node.Attributes["length"].Value);
                string dataType = (node.Attributes["datatype"] != null) ? node.Attributes["datatype"].Value : null;

                var fieldBytes = new byte[length];
                // This copies the field's bytes out of the reply. If an offset plus length runs
                // past the declared length, BlockCopy throws.
                Buffer.BlockCopy(bytes, start, fieldBytes, 0, length);
                if (dataType != null) {
                    // Type.GetType needs a full type name such as System.UInt16. A name it cannot
                    // resolve returns null and falls through to the hex-string branch.
                    if (Type.GetType(dataType) == typeof(int))
                        dict.Add(node.Name, (int)fieldBytes[0]);
                    else if (Type.GetType(dataType) == typeof(System.UInt16)) {
                        // VALUE is byte-swapped only when REGISTER decoded to "FF". That requires
                        // REGISTER to appear earlier in the format and to have no datatype, so
                        // that it is stored as BitConverter hex text.
                        if (node.Name == "VALUE") // Response to ADS Read always Low Endian!!
                            if (dict["REGISTER"].ToString() == "FF") {
                                if (BitConverter.IsLittleEndian)
                                    Array.Reverse(fieldBytes);
                            }
                        // BitConverter reads in the device's native byte order, so the swap above
                        // flips a two-byte VALUE from the other order on little-endian hardware.
                        dict.Add(node.Name, BitConverter.ToUInt16(fieldBytes, 0));
                    }
                    else if (Type.GetType(dataType) == typeof(System.UInt32))
                        dict.Add(node.Name, BitConverter.ToUInt32(fieldBytes, 0));
                    else if (Type.GetType(dataType) == typeof(System.UInt64))
                        dict.Add(node.Name, BitConverter.ToUInt64(fieldBytes, 0));
                    else if (Type.GetType(dataType) == typeof(System.String))
                        dict.Add(node.Name, Encoding.ASCII.GetString(fieldBytes, 0, fieldBytes.Length));
                    else if (Type.GetType(dataType) == typeof(System.DateTime))
                        dict.Add(node.Name, Encoding.ASCII.GetString(fieldBytes, 0, fieldBytes.Length).ParseDatetime());
                    else
                        dict.Add(node.Name, BitConverter.ToString(fieldBytes, 0));
                }
                else
                    dict.Add(node.Name, BitConverter.ToString(fieldBytes, 0));
            }
            // Fields without a datatype, or with an unhandled one, are stored as dash-separated
            // hex, for example "4F-10".
            return dict;
        }

        /// <summary>
        /// Bytes example
        /// </summary>
        public static readonly byte[] Bytes = { 0x03, 0x00, 0x15, 0x4F, 0x10, 0x00, 0x20, 0x00, 0x53, 0x00, 0xFF, 0x03, 0x94, 0xE7, 0x6B };
        /// <summary>
        /// Xml string example
        /// </summary>
        public static readonly string XmlString = "<DATA length='15'><HAYES_COMMAND_BYTE start='0' length='1' /><DEVICE_ADDRESS start='1' length='8' /><RESULT start='9' length='1' /><REGISTER start='10' length='1' /><VALUE start='11' length='2' datatype='System.UInt16' /><RSSI start='13' length='1' /><COR_LVL start='14' length='1' /></DATA>";
    }
}
