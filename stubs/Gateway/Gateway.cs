// Gateway stand-in (see Program.cs): the radio gateway itself, answering requests over the line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using OpenNETCF.IO.Serial;

namespace Gateway
{
    /// <summary>
    /// The gateway: reads requests off the line, answers them and keeps its settings and modes.
    /// Requests (see Protocol.sql): STX command ETX for the three framed ones, answered by an
    /// acknowledge frame STX 'A' command Ack/Nack ETX and a reply; every other request is a command
    /// byte and a fixed-length payload. Replies of the gateway itself are command byte, its address,
    /// data. Radio requests (wake-up, logger slots, logger requests) are served in transparent mode
    /// with the short-range radio on; a logger answers only while its slot is open.
    /// </summary>
    internal sealed class Gateway
    {
        private const byte StartByte = 0x02;
        private const byte Ack = 0x01;
        private const byte Nack = 0x02;
        private const byte Success = 1;
        private const byte SrNotReady = 6;

        private readonly DataFile _data;
        private readonly Port _port;
        private readonly object _lock = new object();
        private readonly List<byte> _received = new List<byte>();
        private readonly HashSet<string> _openSlots = new HashSet<string>();
        private byte[] _encryptionKey;
        private byte[] _networkId;
        private int _wakeupDuration;
        private int _activeWakeupDuration;
        private bool _transparent;
        private bool _radioOff;
        private int _wakeupSession;

        public Gateway(DataFile data, Port port)
        {
            _data = data;
            _port = port;
            _encryptionKey = data.EncryptionKey;
            _networkId = data.NetworkId;
            _wakeupDuration = _activeWakeupDuration = data.WakeupDuration;
        }

        public int LoggerCount
        {
            get { return _data.Loggers.Count; }
        }

        private bool RadioReady
        {
            get { return _transparent && !_radioOff; }
        }

        /// <summary>
        /// DataReceived of the port: handles every complete request received so far.
        /// </summary>
        public void Receive()
        {
            lock (_lock)
            {
                _received.AddRange(_port.Input);
                int length;
                while (_received.Count > 0 && _received.Count >= (length = RequestLength()))
                {
                    var request = _received.GetRange(0, length).ToArray();
                    _received.RemoveRange(0, length);
                    Handle(request);
                }
            }
        }

        private int RequestLength()
        {
            switch ((char)_received[0])
            {
                case (char)StartByte:
                case '+':
                case 'N':
                    return 3;
                case 'W':
                case 'D':
                    return 2;
                case 'L':
                case 'E':
                    return 9;
                case 'K':
                    return 17;
                case (char)0x03:
                    return 10;
                case 'F':
                    // Relayed to a logger: 'F', MAC, diver number, operation; a memory read adds
                    // its address, count and checksum.
                    return _received.Count >= 13 && Text(_received.GetRange(10, 3)) == "MEM" ? 25 : 13;
                default:
                    return 1;
            }
        }

        private void Handle(byte[] request)
        {
            switch ((char)request[0])
            {
                case (char)StartByte:
                    HandleFramed(request[1]);
                    break;
                case '+':
                    _transparent = false;
                    Record("transparent off");
                    break;
                case 'W':
                    if (RadioReady)
                        StartWakeupSession(request[1]);
                    break;
                case 'L':
                    OpenSlot(Hex(request, 1, 8));
                    break;
                case 'E':
                    if (_openSlots.Remove(Hex(request, 1, 8)))
                        Record("slot end " + Hex(request, 1, 8));
                    break;
                case 'k':
                    Send(Reply(request[0], _encryptionKey));
                    break;
                case 'K':
                    _encryptionKey = request.Skip(1).ToArray();
                    Record("key " + Hex(_encryptionKey, 0, 16));
                    Send(Reply(request[0], 0));
                    break;
                case 'n':
                    Send(Reply(request[0], _networkId));
                    break;
                case 'N':
                    _networkId = request.Skip(1).ToArray();
                    Record("network " + Hex(_networkId, 0, 2));
                    Send(Reply(request[0], 0));
                    break;
                case 'd':
                    Send(Reply(request[0], (byte)_wakeupDuration));
                    break;
                case 'D':
                    _wakeupDuration = request[1];
                    Record("wakeup " + _wakeupDuration);
                    Send(Reply(request[0], 0));
                    break;
                case 'S':
                    _activeWakeupDuration = _wakeupDuration;
                    Record(string.Format("applied key={0} network={1} wakeup={2}", Hex(_encryptionKey, 0, 16),
                        Hex(_networkId, 0, 2), _activeWakeupDuration));
                    Send(Reply(request[0], 0));
                    break;
                case 'R':
                    Reset();
                    Record("reboot");
                    break;
                case 'O':
                    Reset();
                    _radioOff = true;
                    Record("sr off");
                    Send(Reply(request[0], Success));
                    break;
                case (char)0x03:
                    ReadDxtLevels(request);
                    break;
                case 'F':
                    Relay(request);
                    break;
                default:
                    Record(string.Format("ignored {0:X2}", request[0]));
                    break;
            }
        }

        /// <summary>
        /// 'T' clock, 'B' battery level, 'P' transparent mode on (refused while the radio is off).
        /// </summary>
        private void HandleFramed(byte command)
        {
            byte[] reply;
            var acknowledge = Ack;
            switch ((char)command)
            {
                case 'T':
                    var now = DateTime.Now;
                    reply = Reply(command, (byte)(now.Year % 100), (byte)now.Month, (byte)now.Day, (byte)now.Hour,
                        (byte)now.Minute, (byte)now.Second);
                    break;
                case 'B':
                    reply = Reply(command, (byte)_data.Battery);
                    break;
                case 'P':
                    if (_radioOff)
                    {
                        acknowledge = Nack;
                        reply = Reply(command, SrNotReady);
                        break;
                    }
                    _transparent = true;
                    Record("transparent on");
                    reply = Reply(command, Success);
                    break;
                default:
                    Record(string.Format("ignored framed {0:X2}", command));
                    return;
            }
            Send(new byte[] { StartByte, (byte)'A', command, acknowledge, 0x03 }.Concat(reply).ToArray());
        }

        /// <summary>
        /// Confirms with a radio frame of its own, reports each MAC address of the data file in a
        /// detection frame (type 4) spread over the wake-up duration, then sends the wake-up
        /// finished frame. The loggers then stay in the communication session for the given
        /// seconds.
        /// </summary>
        private void StartWakeupSession(int commSessionSeconds)
        {
            var session = ++_wakeupSession;
            var duration = _activeWakeupDuration * 1000;
            var macAddresses = _data.Loggers.Select(l => l.MacAddress).Distinct().ToList();
            Record(string.Format("wakeup session {0} s, comm session {1} s", _activeWakeupDuration, commSessionSeconds));
            Send(RadioFrame((byte)'W', _data.Address, null));
            new Thread(() =>
            {
                for (var i = 0; i < macAddresses.Count; i++)
                {
                    Thread.Sleep(duration / (macAddresses.Count + 1));
                    lock (_lock)
                    {
                        if (session != _wakeupSession)
                            return;
                        Record("detected " + macAddresses[i]);
                        Send(RadioFrame(4, DataFile.Hex(macAddresses[i]), Radio(macAddresses[i])));
                    }
                }
                Thread.Sleep(duration / (macAddresses.Count + 1));
                lock (_lock)
                {
                    if (session != _wakeupSession)
                        return;
                    Record("wakeup session finished");
                    Send(new byte[] { 6, 0, 0, 0, 0, 0, 0, 0, 0 });
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Wakes one logger and opens its slot; it answers with a type 6 frame carrying its MAC.
        /// </summary>
        private void OpenSlot(string macAddress)
        {
            var radio = Radio(macAddress);
            if (!RadioReady || radio == null || radio.Silent)
                return;
            _openSlots.Add(macAddress);
            Record("slot open " + macAddress);
            Send(RadioFrame(6, DataFile.Hex(macAddress), radio));
        }

        /// <summary>
        /// Register read (FF: battery) of the DXT: result, register, value (big-endian raw reading,
        /// volts * 272.8), RSSI (signal + 256) and correlation level.
        /// </summary>
        private void ReadDxtLevels(byte[] request)
        {
            var macAddress = Hex(request, 1, 8);
            var dxt = _data.Loggers.FirstOrDefault(l => l.MacAddress == macAddress && l.DiverNumber == 0);
            if (!RadioReady || !_openSlots.Contains(macAddress) || dxt == null || dxt.Silent || request[9] != 0xFF)
                return;
            var value = (int)Math.Round(dxt.Battery * 272.8);
            Send(request.Take(9).Concat(new byte[]
                { 0, 0xFF, (byte)(value >> 8), (byte)value, (byte)(dxt.Signal + 256), (byte)dxt.Correlation }).ToArray());
        }

        /// <summary>
        /// A request for the logger of a MAC address and diver number: the logger answers with the
        /// request's first 13 bytes and its data.
        /// </summary>
        private void Relay(byte[] request)
        {
            var macAddress = Hex(request, 1, 8);
            var logger = _data.Loggers.FirstOrDefault(l => l.MacAddress == macAddress && l.DiverNumber == request[9]);
            if (!RadioReady || !_openSlots.Contains(macAddress) || logger == null || logger.Silent)
                return;

            byte[] data;
            var operation = Text(request.Skip(10).Take(3));
            switch (operation)
            {
                case "INF":
                    data = new[] { logger.Type, logger.Channel }.Concat(Field(logger.Serial, 8))
                        .Concat(Field(logger.Instrument, 8)).ToArray();
                    break;
                case "BAT":
                    data = Field(logger.Battery.ToString("0.00", CultureInfo.InvariantCulture) + "V", 5);
                    break;
                case "LOC":
                    data = Field(logger.Location, 20);
                    break;
                case "MEM":
                    // Address and count as five ASCII hex digits each; the checksum is the low byte of
                    // the sum of those eleven bytes (address, ',', count).
                    if ((byte)request.Skip(13).Take(11).Sum(b => b) != request[24])
                    {
                        Record("checksum error " + macAddress);
                        return;
                    }
                    data = logger.ReadMemory(int.Parse(Text(request.Skip(13).Take(5)), NumberStyles.HexNumber),
                        int.Parse(Text(request.Skip(19).Take(5)), NumberStyles.HexNumber));
                    break;
                case "RUN":
                    logger.Start();
                    Record(string.Format("started {0} {1}", macAddress, logger.DiverNumber));
                    data = new byte[] { 0 };
                    break;
                default:
                    Record("ignored logger request " + operation);
                    return;
            }
            Send(request.Take(13).Concat(data).ToArray());
        }

        /// <summary>
        /// The radio unit of a MAC address: its DXT, or else its first entry.
        /// </summary>
        private LoggerEntry Radio(string macAddress)
        {
            var entries = _data.Loggers.Where(l => l.MacAddress == macAddress).ToList();
            return entries.FirstOrDefault(l => l.DiverNumber == 0) ?? entries.FirstOrDefault();
        }

        private void Reset()
        {
            _transparent = false;
            _radioOff = false;
            _openSlots.Clear();
            _wakeupSession++;
        }

        private byte[] Reply(byte command, params byte[] data)
        {
            return new[] { command }.Concat(_data.Address).Concat(data).ToArray();
        }

        /// <summary>
        /// Frame type, MAC address, RSSI, correlation level.
        /// </summary>
        private static byte[] RadioFrame(byte frameType, byte[] macAddress, LoggerEntry radio)
        {
            return new[] { frameType }.Concat(macAddress).Concat(radio == null
                ? new byte[] { 0, 0 }
                : new[] { (byte)(radio.Signal + 256), (byte)radio.Correlation }).ToArray();
        }

        /// <summary>
        /// A text padded with spaces to its field; a longer text is sent whole.
        /// </summary>
        private static byte[] Field(string text, int width)
        {
            return Encoding.ASCII.GetBytes(text.PadRight(width));
        }

        private static string Text(IEnumerable<byte> bytes)
        {
            return Encoding.ASCII.GetString(bytes.ToArray());
        }

        private static string Hex(byte[] bytes, int start, int count)
        {
            return BitConverter.ToString(bytes, start, count);
        }

        private void Send(byte[] bytes)
        {
            _port.Output = bytes;
        }

        private static void Record(string line)
        {
            Console.WriteLine(line);
        }
    }
}
