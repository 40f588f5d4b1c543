// Gateway stand-in (see Program.cs): one logger behind the gateway, as the data file describes it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Gateway
{
    /// <summary>
    /// One diver number behind a MAC address (0: the DXT, 1: the diver) and its memory. The memory
    /// image is what a .DAT file holds: a 384-byte header (the identification code at 59, the start
    /// date where the logger's channel keeps it), then the recorded samples, then erased bytes
    /// (0xFF).
    /// </summary>
    internal sealed class LoggerEntry
    {
        private const int HeaderSize = 384;
        private const int SampleSize = 8;

        public readonly string MacAddress;
        public readonly byte DiverNumber;
        public readonly string Serial;
        public readonly string Instrument;
        public readonly string Location;
        public readonly byte Type;
        public readonly byte Channel;
        public readonly double Battery;
        public readonly int Signal;
        public readonly int Correlation;
        public readonly string Code;
        public readonly bool Silent;
        public string StartDate;
        public int Samples;

        public LoggerEntry(string section, Dictionary<string, string> values)
        {
            var parts = section.Split(' ');
            MacAddress = parts[0].ToUpperInvariant();
            DiverNumber = byte.Parse(parts[1]);
            Serial = values["serial"];
            Instrument = values["instrument"];
            Location = values["location"];
            Type = byte.Parse(values["type"]);
            Channel = byte.Parse(values["channel"]);
            Battery = double.Parse(values["battery"], CultureInfo.InvariantCulture);
            Signal = int.Parse(values["signal"]);
            Correlation = int.Parse(values["correlation"]);
            StartDate = values["start"];
            Code = values["code"];
            Samples = int.Parse(values["samples"]);
            Silent = values["silent"] == "yes";
        }

        /// <summary>
        /// Starting a logger begins a new recording: the start date is now, the samples are gone.
        /// </summary>
        public void Start()
        {
            StartDate = DateTime.Now.ToString("yy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
            Samples = 0;
        }

        public byte[] ReadMemory(int address, int count)
        {
            var image = new byte[HeaderSize + Samples * SampleSize];
            for (var i = 0; i < HeaderSize; i++)
                image[i] = (byte)' ';
            Encoding.ASCII.GetBytes(Code.PadRight(20)).CopyTo(image, 59);
            var startOffset = Channel == 1 ? 160 : Channel == 2 ? 244 : Channel == 3 ? 328 : -1;
            if (startOffset >= 0)
                Encoding.ASCII.GetBytes(StartDate).CopyTo(image, startOffset);
            for (var i = 0; i < Samples; i++)
                Encoding.ASCII.GetBytes((i + 1).ToString("D8")).CopyTo(image, HeaderSize + i * SampleSize);

            var bytes = new byte[count];
            for (var i = 0; i < count; i++)
                bytes[i] = address + i < image.Length ? image[address + i] : (byte)0xFF;
            return bytes;
        }
    }
}
