// Stand-in for OpenNETCF.IO.Serial.Port (not served by any registry), the handheld's serial port:
// here the port name is the device path of a pseudo-terminal (one end of a socat pty pair, set
// raw,echo=0 by socat), opened as a file. Mono's System.IO.Ports cannot open a pty (its DTR ioctl
// fails). A reader thread waits for bytes with poll(2), so closing the port also ends it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace OpenNETCF.IO.Serial
{
    public delegate void CommEvent();

    public class Port : IDisposable
    {
        private const short PollIn = 1;
        private const int PollTimeout = 100;

        private readonly string _portName;
        private readonly List<byte> _input = new List<byte>();
        private FileStream _stream;
        private Thread _reader;
        private volatile bool _closing;

        public Port(string portName)
        {
            _portName = portName;
        }

        /// <summary>
        /// Raised from the reader thread after bytes arrived; they wait in Input.
        /// </summary>
        public event CommEvent DataReceived;

        public bool IsOpen
        {
            get { return _stream != null; }
        }

        /// <summary>
        /// The bytes received since the last read of Input.
        /// </summary>
        public byte[] Input
        {
            get
            {
                lock (_input)
                {
                    var bytes = _input.ToArray();
                    _input.Clear();
                    return bytes;
                }
            }
        }

        /// <summary>
        /// Setting it sends the bytes.
        /// </summary>
        public byte[] Output
        {
            set
            {
                _stream.Write(value, 0, value.Length);
                _stream.Flush();
            }
        }

        public bool Open()
        {
            _stream = new FileStream(_portName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            _closing = false;
            _reader = new Thread(Read) { IsBackground = true, Name = "Port " + _portName };
            _reader.Start();
            return true;
        }

        public bool Close()
        {
            if (_stream == null)
                return false;
            _closing = true;
            _reader.Join();
            _stream.Dispose();
            _stream = null;
            return true;
        }

        public void Dispose()
        {
            Close();
        }

        private void Read()
        {
            var descriptors = new[] { new PollDescriptor { Descriptor = (int)_stream.SafeFileHandle.DangerousGetHandle(), Events = PollIn } };
            var buffer = new byte[4096];
            while (!_closing)
            {
                if (poll(descriptors, 1, PollTimeout) <= 0)
                    continue;
                // Anything but "readable" means the far end is gone: reading ends.
                if ((descriptors[0].ReturnedEvents & PollIn) == 0)
                    break;
                int count;
                try
                {
                    count = _stream.Read(buffer, 0, buffer.Length);
                }
                catch (IOException)
                {
                    break;
                }
                if (count <= 0)
                    break;
                lock (_input)
                {
                    for (var i = 0; i < count; i++)
                        _input.Add(buffer[i]);
                }
                var handler = DataReceived;
                if (handler != null)
                    handler();
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PollDescriptor
        {
            public int Descriptor;
            public short Events;
            public short ReturnedEvents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int poll([In, Out] PollDescriptor[] descriptors, uint count, int timeout);
    }
}
