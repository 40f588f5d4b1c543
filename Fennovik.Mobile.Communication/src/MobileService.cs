/*
 * Drives a serial gateway that talks to field loggers. Each operation looks up a hex command
 * template and an XML parse mask, fills in the template, sends it through the com service and
 * waits for the reply. Gateway commands are queried from the database on each call, and logger
 * commands come from rows cached at construction. Incoming bytes collect in DataBuffer through the
 * com service callback. ParseResponseData cuts them into frames on CommandQueue, and
 * SendMessageToComservice dequeues one frame and parses it into a dictionary. The current
 * template, mask and timeout live in shared fields: a lookup fills them before every send, so
 * operations must not overlap.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using OpenNETCF.IO.Ports;
using OpenNETCF.Timers;
using Fennovik.Mobile.Data.DatabaseObjects;
using Fennovik.Mobile.General;
using System.Text.RegularExpressions;
using System.Text;
using System.Threading;

#endregion

namespace Fennovik.Mobile.Communication
{
    /// <summary>
    /// Most public operations catch their own errors, log them, often raise GatewayErrorReceived,
    /// and report failure as false or null rather than throwing.
    /// </summary>
    public class MobileService : IDisposable
    {
        #region Delegates

        public delegate void GwCommSessionDurationExpired();

        public delegate void GwErrorReceived(MobileException ex);

        public delegate void GwInfoReceived(string info);

        public delegate void GwLoggerCommSessionOpened(Logger logger);

        public delegate void GwLoggerDetected(Logger logger);

        /// <summary>
        /// Raised from RetrieveDataBlocks once per memory block read, with the logger id as text
        /// and the length of that block in bytes.
        /// </summary>
        public delegate void GwLoggerInfoReceived(string loggerId, int bytesRead);

        /// <summary>
        /// Handlers receive the DetectedLoggers list itself, not a snapshot, so later additions or
        /// a Clear at the next session are visible to them.
        /// </summary>
        public delegate void GwWakeupFinished(List<Logger> loggers);

        #endregion

        #region Fields

        /// <summary>
        /// Serial transport whose data and error events feed DataBuffer and GatewayErrorReceived.
        /// It stays null if the constructor throws before this object is created.
        /// </summary>
        private readonly ComServiceOpenNETCF _comService;
        /// <summary>
        /// Set only when the comm session timer elapses, and cleared again at the start of each
        /// StartWakeUpSession.
        /// </summary>
        private bool _commSessionDurationExpired = false;
        /// <summary>
        /// Logger command rows, loaded once in the constructor. GetLoggerProtocolMessage searches
        /// only this in-memory list and never queries the database.
        /// </summary>
        private readonly TblLoggerProtocolCollection _loggerCommandCollection = new TblLoggerProtocolCollection();
        /// <summary>
        /// Protocol data rows whose PdMask supplies the XML parse mask for logger commands.
        /// </summary>
        private readonly TblProtocolDataCollection _loggerXmlCollection = new TblProtocolDataCollection();
        /// <summary>
        /// Reply timeout in milliseconds for the last protocol looked up. While it is null,
        /// SendMessageToComservice does not wait for any reply.
        /// </summary>
        private int? _maximumWaitingTime;
        /// <summary>
        /// Template of the current command. Public methods pass it by ref to a lookup, format any
        /// extra placeholders into it, and then send it.
        /// </summary>
        private string _messageHexString;
        /// <summary>
        /// Mask of the current command. SendMessageToComservice stores it here, and
        /// ParseResponseData reads it to decode frames that carry no start byte, such as logger
        /// detection frames.
        /// </summary>
        private string _xmlParseFragment;
        /// <summary>
        /// Set by StartTransparantMode from the reply status and cleared by EndTransparantMode
        /// after its send.
        /// </summary>
        private bool _transparentMode = false;
        /// <summary>
        /// Enabled when ParseResponseData sees the wake-up finish frame. When it elapses, the comm
        /// session is marked as expired.
        /// </summary>
        private readonly Timer2 _commSessionDurationTimer = new Timer2();
        /// <summary>
        /// Started by StartWakeUpSession. When it elapses, the session ends even if no finish frame
        /// has arrived.
        /// </summary>
        private readonly Timer2 _wakeupSessionTimer = new Timer2();
        #endregion

        #region Properties

        public bool CommSessionDurationExpired
        {
            get { return _commSessionDurationExpired; }
        }

        /// <summary>
        /// Frames cut from DataBuffer by ParseResponseData, oldest first. Every access in this
        /// class takes a lock on the queue itself.
        /// </summary>
        public Queue<byte[]> CommandQueue { get; private set; }

        /// <summary>
        /// Raw received bytes, appended by the com service callback. The list also serves as the
        /// lock object shared by that callback and ParseResponseData.
        /// </summary>
        public List<byte> DataBuffer { get; private set; }

        /// <summary>
        /// Holds two entries per MAC address, one for each DiverNumber. StartWakeUpSession clears
        /// it at the start of every session.
        /// </summary>
        public List<Logger> DetectedLoggers { get; private set; }

        public bool IsInTransparantMode
        {
            get { return _transparentMode; }
        }

        /// <summary>
        /// Written by StartWakeUpSession when a session begins. The class never reads it itself.
        /// </summary>
        public DateTime WakeupSessionStarttime { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Picks the serial port, wires the timers and com service events, then loads the two
        /// protocol caches. Any exception is logged and swallowed, so the object can be left
        /// without a com service or with empty caches.
        /// </summary>
        public MobileService()
        {
            try
            {
                CommandQueue = new Queue<byte[]>();
                DataBuffer = new List<byte>();
                DetectedLoggers = new List<Logger>();

                // With UsePortNameValue off, the first enumerated port whose description contains
                // "bluetooth" in any case is used. If none matches, or if enumeration throws, the
                // configured PortName is used.
                string portName = null;
                if (MobileSettings.Instance.UsePortNameValue)
                    portName = MobileSettings.Instance.PortName;
                else
                {
                    try
                    {
                        foreach (var comport in SerialPortHelper.GetComPortInfo())
                        {
                            // Element 0 of each entry is used as the port name and element 1 as
                            // the text searched for the port type.
                            if (comport[1].ToLower().Contains("bluetooth"))
                            {
                                portName = comport[0];
                                break;
                            }
                        }
                        if (portName == null)
                            portName = MobileSettings.Instance.PortName;
                    }
                    catch (Exception exception)
                    {
                        Logging.Instance.LogToDatabase(exception);

                        portName = MobileSettings.Instance.PortName;
                    }
                }

                _comService = new ComServiceOpenNETCF(portName);

                // One second is added to the configured duration: a WakeupSessionDuration of 30
                // gives an interval of 31000 ms.
                _wakeupSessionTimer.Interval = (MobileSettings.Instance.WakeupSessionDuration + 1) * 1000;
                _wakeupSessionTimer.Elapsed += WakeupSessionTimer_Elapsed;

                // Converts seconds to milliseconds. This timer is only enabled when
                // ParseResponseData sees a wake-up finish frame.
                _commSessionDurationTimer.Interval = MobileSettings.Instance.GatewayCommSessionDuration * 1000;
                _commSessionDurationTimer.Elapsed += CommSessionDurationTimer_Elapsed;

                _comService.ComServiceDataReceived += ComServiceComServiceDataReceived;
                _comService.ComServiceErrorReceived += ComServiceComServiceErrorReceived;

                // Load the two collections into memory
                Fennovik.Mobile.Data.DatabaseConnection.ConnectToDatabase();

                // Loaded after the database connection is opened. The gateway lookups in
                // GetGatewayProtocolMessage query through the same connection later.
                _loggerCommandCollection.LoadAll();
                _loggerXmlCollection.LoadAll();
            }

            catch (MobileException e)
            {
                Logging.Instance.LogToDatabase(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e);
            }
        }
        #endregion

        #region Events

        public event GwCommSessionDurationExpired GatewayCommSessionDurationExpired;
        public event GwErrorReceived GatewayErrorReceived;
        public event GwLoggerCommSessionOpened GatewayLoggerCommSessionOpened;
        public event GwLoggerDetected GatewayLoggerDetected;
        public event GwWakeupFinished GatewayWakeupFinished;
        public event GwLoggerInfoReceived GatewayLoggerInfoReceived;
        #endregion

        #region Callbacks

        /// <summary>
        /// Only appends bytes and does no framing. Frames are cut out later, whenever a sender or
        /// the wake-up loop calls ParseResponseData.
        /// </summary>
        private void ComServiceComServiceDataReceived(byte[] dataReceived)
        {
            // Waits while ParseResponseData holds the buffer.
            lock (DataBuffer)
                DataBuffer.AddRange(dataReceived);
        }

        /// <summary>
        /// Com service errors are logged first and then forwarded unchanged to GatewayErrorReceived
        /// subscribers.
        /// </summary>
        private void ComServiceComServiceErrorReceived(MobileException ex)
        {
            Logging.Instance.LogToDatabase(ex);
            RaiseGatewayErrorReceived(ex);
        }
        #endregion
        #region private methods

        /// <summary>
        /// Sets the flag before stopping the timer and notifying, so handlers that read
        /// CommSessionDurationExpired already see true.
        /// </summary>
        private void RaiseGatewayCommSessionDurationExpired()
        {
            _commSessionDurationExpired = true;
            if (_commSessionDurationTimer.Enabled)
                _commSessionDurationTimer.Stop();
            if (GatewayCommSessionDurationExpired != null)
                GatewayCommSessionDurationExpired();
        }

        private void RaiseGatewayErrorReceived(MobileException ex)
        {
            if (GatewayErrorReceived != null)
                GatewayErrorReceived(ex);
        }

        private void RaiseGatewayLoggerCommSessionOpened(Logger logger)
        {
            if (GatewayLoggerCommSessionOpened != null)
                GatewayLoggerCommSessionOpened(logger);
        }

        private void RaiseGatewayLoggerDetected(Logger logger)
        {
            if (GatewayLoggerDetected != null)
                GatewayLoggerDetected(logger);
        }

        /// <summary>
        /// Reached from the timer's Elapsed handler and from a parsed finish frame. Setting the
        /// flag ends the polling loop in StartWakeUpSession.
        /// </summary>
        private void RaiseGatewayWakeUpFinished()
        {
            _wakeUpSessionFinished = true;
            if (_wakeupSessionTimer.Enabled)
                _wakeupSessionTimer.Stop();
            if (GatewayWakeupFinished != null)
                GatewayWakeupFinished(DetectedLoggers);
        }

        private void CommSessionDurationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            RaiseGatewayCommSessionDurationExpired();
        }

        private void WakeupSessionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            RaiseGatewayWakeUpFinished();
        }

        /// <summary>
        /// For a MAC not yet in the list, adds a Diver entry and then a Baro entry, raising
        /// GatewayLoggerDetected for each in that order. A MAC already present is ignored, so a
        /// logger seen twice in one session is reported once.
        /// </summary>
        private void AddLogger(string macAddress)
        {
            var logger = new Logger(macAddress, DiverNumber.Diver);
            var baro = new Logger(macAddress, DiverNumber.Baro);

            if (DetectedLoggers.Find(x => x.MacAddress == macAddress) == null)
            {
                DetectedLoggers.Add(logger);
                RaiseGatewayLoggerDetected(logger);

                DetectedLoggers.Add(baro);
                RaiseGatewayLoggerDetected(baro);
            }
        }

        /// <summary>
        /// Variant for commands that need no MAC address in their template.
        /// </summary>
        private bool GetGatewayProtocolMessage(GatewayProtocol gatewayProtocol, ref string messageAsHexString,
            ref string xmlParseFragment)
        {
            return GetGatewayProtocolMessage(gatewayProtocol, ref messageAsHexString, ref xmlParseFragment, null);
        }

        /// <summary>
        /// Loads the gateway command row whose CoCode equals the enum name and returns its template
        /// and optional mask through the refs. It also sets the reply timeout. A missing row or any
        /// exception is logged and gives false, and the refs may then hold values from a partial
        /// run.
        /// </summary>
        private bool GetGatewayProtocolMessage(GatewayProtocol gatewayProtocol, ref string messageAsHexString,
            ref string xmlParseFragment, string macadress)
        {
            try
            {
                Logging.Instance.WriteDebugLine(gatewayProtocol.ToString());

                // Get the message from the database
                var gwcommand = new TblGatewayProtocol();
                gwcommand.Query.Where(gwcommand.Query.CoCode == gatewayProtocol.ToString());
                if (!gwcommand.Query.Load())
                    throw new MobileException("No Gateway protocol message found in database for '{0}'.",
                        gatewayProtocol);

                // Get the XML parse fragment
                if (gwcommand.PdId != null)
                {
                    // Get the XML mask from its protocol data row
                    var xmlCommand = new TblProtocolData();
                    xmlCommand.Query.Where(xmlCommand.Query.PdId == gwcommand.PdId);
                    if (xmlCommand.Query.Load())
                        xmlParseFragment = xmlCommand.PdMask;
                    else
                        xmlParseFragment = null;
                }
                else
                {
                    xmlParseFragment = null;
                }

                // Only two commands are formatted here. Callers such as SetNetworkID or
                // EndAwakeSlotLogger fill the placeholders of their own templates afterwards.
                messageAsHexString = gwcommand.GpMessage;

                switch (gatewayProtocol)
                {
                    case GatewayProtocol.GW_START_WAKEUPSESSION:
                        // Placeholder {0} receives the comm session duration from the settings,
                        // rendered by ToHex.
                        messageAsHexString = string.Format(messageAsHexString,
                            MobileSettings.Instance.GatewayCommSessionDuration.ToHex());
                        break;

                    case GatewayProtocol.GW_READ_BATTERY:
                        messageAsHexString = string.Format(messageAsHexString, macadress);
                        break;
                }
                // Runs only on success, so the following send waits with this command's timeout
                // rather than the previous one's.
                SetMaximumWaitingTime(gatewayProtocol.ToString());
                return true;
            }
            catch (MobileException e)
            {
                Logging.Instance.LogToDatabase(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// Looks the command up in the cached rows. With a known logger type, it takes the first
        /// row whose CoCode matches and whose LtType is either that type or -1, so -1 rows serve
        /// every type. With no type yet, it takes the first row matching CoCode alone.
        /// </summary>
        public bool GetLoggerProtocolMessage(LoggerProtocol loggerProtocol, Logger logger, ref string messageAsHexString,
            ref string xmlParseFragment)
        {
            try
            {
                Logging.Instance.WriteDebugLine(loggerProtocol.ToString());
                // Get the message from the list
                TblLoggerProtocol loggerCommand;

                if (logger.LoggerType != null)
                {
                    loggerCommand = _loggerCommandCollection.FirstOrDefault(
                        cmd => cmd.CoCode == loggerProtocol.ToString() && (cmd.LtType == logger.LoggerType || cmd.LtType == -1));
                }
                else
                {
                    loggerCommand = _loggerCommandCollection.FirstOrDefault(cmd => cmd.CoCode == loggerProtocol.ToString());
                }
                if (loggerCommand == null)
                    throw new MobileException("No Logger protocol message found in database for '{0}'.",
                        loggerProtocol);

                // Get the XML parse fragment
                if (loggerCommand.PdId != null)
                {
                    // Get the XML mask from its protocol data row
                    var xmlCommand = _loggerXmlCollection.FirstOrDefault(xml => xml.PdId == loggerCommand.PdId);
                    if (xmlCommand != null)
                        xmlParseFragment = xmlCommand.PdMask;
                    else
                        xmlParseFragment = null;
                }
                else
                {
                    xmlParseFragment = null;
                }

                // Builds the diver field by prefixing a zero: a DiverNumber whose value is 1 gives
                // "01".
                var diverNumber = "0" + (int) logger.DiverNumber;
                switch (loggerProtocol)
                {
                    case LoggerProtocol.LG_GET_BASE_INFO:
                    case LoggerProtocol.LG_GET_DATETIME:
                    case LoggerProtocol.LG_GET_IDENTIFICATION_CODE:
                    case LoggerProtocol.LG_GET_STATUS:
                    case LoggerProtocol.LG_START_LOGGER:
                        messageAsHexString = string.Format(loggerCommand.LpMessage, logger.MacAddress,
                            diverNumber);
                        break;

                    case LoggerProtocol.LG_GET_BAT_VOLTAGE:
                    case LoggerProtocol.LG_GET_LOCACTION_CODE:
                        // These two commands always address the Diver number, even when called for
                        // a Baro logger entry.
                        diverNumber = "0" + (int)DiverNumber.Diver;
                        messageAsHexString = string.Format(loggerCommand.LpMessage, logger.MacAddress,
                            diverNumber);
                        break;

                    case LoggerProtocol.LG_GET_DATABLOCK:

                        // The first pass fills the checksum slot with the literal text CHECKSUM so
                        // the fixed offsets below apply to a formatted string. The summed span
                        // must lie before that slot, because the placeholder is longer than the
                        // final two digits.
                        var placeholderMessage = string.Format(loggerCommand.LpMessage, logger.MacAddress, diverNumber,
                            logger.MemoryBlockNumberToRead.ToHexBlockNumber(5), "CHECKSUM");

                        // Takes 32 characters from index 39. With two-digit bytes joined by
                        // dashes, that is 11 bytes starting at the 14th byte of the message.
                        var summedSpan = placeholderMessage.Substring(39, 32);

                        var asArray = summedSpan.HexStringToByteArray();

                        // A plain integer sum of the byte values, with no carry handling.
                        var sum = asArray.Aggregate(0, (current, b) => current + b);


                        // Keeps only the last two hex digits, which is the sum modulo 256: a sum
                        // of 419 renders as "1A3" and becomes "A3".
                        var hex = sum.ToHex();
                        if (hex.Length > 2)
                            hex = hex.Substring(hex.Length - 2).ToUpper();

                        // The second pass renders the same template again with the computed
                        // checksum in place of the placeholder.
                        messageAsHexString = string.Format(loggerCommand.LpMessage, logger.MacAddress, diverNumber,
                            logger.MemoryBlockNumberToRead.ToHexBlockNumber(5), hex);
                        break;

                    default:
                        // Any protocol not listed above ends here and is reported to the caller as
                        // a false return.
                        throw new MobileException("protocol");
                }

                // Called after formatting succeeds, so a failed lookup leaves the previous timeout
                // in place.
                SetMaximumWaitingTime(loggerProtocol.ToString());
                return true;
            }
            catch (MobileException e)
            {
                Logging.Instance.LogToDatabase(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// Splits received bytes into frames and acts on them. Frames bracketed by the configured
        /// start and end bytes go to CommandQueue whole. Frames without a start byte are recognised
        /// by a byte value of 4 or 6. Consumed bytes are always removed from the front of the list.
        /// Callers pass DataBuffer itself, and the finally block clears it, so anything left
        /// unparsed, such as a partial frame, is dropped after each call.
        /// </summary>
        private void ParseResponseData(List<byte> dataReceived)
        {
            // Bytes received while parsing wait until the buffer has been cleared below.
            Monitor.Enter(DataBuffer);
            try
            {
                // messageCounter counts the bytes of the frame being collected. beginOfMessage
                // holds its start index, or null while outside a frame.
                var messageCounter = 0;
                int? beginOfMessage = null;

                for (var i = 0; i < dataReceived.Count; i++)
                {
                    var data = dataReceived[i];
                    // Example with S as start byte and E as end byte: for S a b E, S sets begin to
                    // 0 and the counter to 1. a and b raise the counter to 3, and E copies 3 - 0 +
                    // 1 = 4 bytes.
                    if (data == MobileSettings.Instance.GatewayMessageStartByte && beginOfMessage == null)
                    {
                        beginOfMessage = messageCounter;
                        messageCounter++;
                    }
                    else if (beginOfMessage != null && data == MobileSettings.Instance.GatewayMessageEndByte)
                    {
                        // Copy the message into a seperate byte array
                        var messageArray = new byte[messageCounter - beginOfMessage.Value + 1];
                        // ToArray copies the whole list each time, and the copy starts at the
                        // remembered start index.
                        Buffer.BlockCopy(dataReceived.ToArray(), beginOfMessage.Value, messageArray, 0,
                            messageCounter + 1 - beginOfMessage.Value);

                        Logging.Instance.WriteDebugLine("Response 1: " + messageArray.ByteArrayToHexString());

                        // and put it in the outputqueue
                        lock (CommandQueue)
                        {
                            CommandQueue.Enqueue(messageArray);
                        }

                        // Consumed bytes are removed from the front of the list, and parsing
                        // starts again at index 0. This relies on the message having started at
                        // index 0.
                        dataReceived.RemoveRange(0, messageArray.Count());
                        beginOfMessage = null;
                        messageCounter = 0;
                        // The loop increment then brings i back to 0 for the next frame.
                        i = -1;
                    }
                    else if (beginOfMessage != null)
                    {
                        messageCounter++;
                    }
                    else
                    {
                        // Reached when a byte appears outside any frame and is not a start byte.
                        // The inner scan checks every byte except the last and dispatches on its
                        // value.
                        for (var e = 0; e < dataReceived.Count - 1; e++)
                        {
                            var b = dataReceived[e];
                            switch (b)
                            {
                                // A frame led by 4 is 11 bytes long. When fewer than 11 bytes
                                // remain from this position, only the switch is left and the scan
                                // moves on to the next byte.
                                case 4:
                                    var distance = dataReceived.Count - e;
                                    if (distance < 11)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        var transparantMsg = new byte[11];
                                        // The 11 bytes are copied from the front of the list,
                                        // where the frame is expected to start.
                                        Buffer.BlockCopy(dataReceived.ToArray(), 0, transparantMsg, 0, 11);

                                        Logging.Instance.WriteDebugLine("Response 2: " + transparantMsg.ByteArrayToHexString());

                                        // Decoded with the mask of the most recently sent command,
                                        // which must provide a MAC_ADDRESS field, otherwise the
                                        // indexer throws into the catch below.
                                        var result = transparantMsg.ParseResponseToDictionary(_xmlParseFragment);
                                        var macAddress = result["MAC_ADDRESS"].ToString();

                                        AddLogger(macAddress);
                                        // The next frame is now at the front.
                                        e = -1;
                                        dataReceived.RemoveRange(0, 11);
                                    }
                                break;

                                // A frame led by 6 takes 11 bytes when that many remain and 9
                                // otherwise. With fewer than 9 remaining, the switch is left and
                                // nothing is consumed.
                                case 6:
                                    byte[] msgTrans = null;
                                    var dist = dataReceived.Count - e;

                                    Logging.Instance.WriteDebugLine("Response 6: " + dataReceived.ToArray().ByteArrayToHexString());

                                    if (dist >= 11)
                                    {
                                        msgTrans = new byte[11];
                                        Buffer.BlockCopy(dataReceived.ToArray(), e, msgTrans, 0, 11);
                                    }
                                    else if (dist >= 9)
                                    {
                                        msgTrans = new byte[9];
                                        Buffer.BlockCopy(dataReceived.ToArray(), e, msgTrans, 0, 9);
                                    }
                                    else
                                    {
                                        break;
                                    }

                                    // Only the first nine bytes are compared, so an 11-byte copy
                                    // can also match, and only 9 bytes are then removed. A match
                                    // moves from the wake-up phase into the comm session by
                                    // swapping which timer is enabled.
                                    if (msgTrans.Take(9).ToArray().ByteArrayToHexString() == "06-00-00-00-00-00-00-00-00")    // Wakeup finished
                                    {
                                        dataReceived.RemoveRange(0, 9);
                                        if (_wakeupSessionTimer != null)
                                            _wakeupSessionTimer.Enabled = false;
                                        _commSessionDurationTimer.Enabled = true;

                                        RaiseGatewayWakeUpFinished();
                                    }
                                    else
                                    {
                                        // Any other frame led by 6 is queued as a reply. Its bytes
                                        // 1 to 8 are read as a MAC address, and the first detected
                                        // logger with that MAC is reported. Because AddLogger adds
                                        // Diver before Baro, the Diver entry is the one reported.
                                        lock (CommandQueue)
                                        {
                                            CommandQueue.Enqueue(msgTrans);
                                        }
                                        dataReceived.RemoveRange(0, msgTrans.Count());

                                        var macNumber = new byte[8];
                                        Buffer.BlockCopy(msgTrans, 1, macNumber, 0, 8);

                                        foreach (var logger in DetectedLoggers)
                                        {
                                            if (logger.MacAddress == macNumber.ByteArrayToHexString())
                                            {
                                                RaiseGatewayLoggerCommSessionOpened(logger);
                                                break;
                                            }
                                        }
                                    }
                                    // The removed bytes were at the front, where the next frame
                                    // now starts.
                                    e = -1;
                                    break;

                                // Any other leading byte sends the whole remaining buffer to
                                // CommandQueue as a single message and ends parsing. The finally
                                // block still runs.
                                default:
                                    Logging.Instance.WriteDebugLine("Response 4: " + dataReceived.ToArray().ByteArrayToHexString());

                                    lock (CommandQueue)
                                    {
                                        CommandQueue.Enqueue(dataReceived.ToArray());
                                    }
                                    dataReceived.RemoveRange(0, dataReceived.Count());
                                    return;
                            }
                        }
                        // Once the inner scan finishes, the outer loop stops, and nothing more is
                        // parsed in this call.
                        break;
                    }
                }
            }
            catch (MobileException e)
            {
                Logging.Instance.LogToDatabase(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }
            finally
            {
                // Runs on every path, including the early return and any exception, so no bytes
                // carry over into the next call.
                DataBuffer.Clear();
                Monitor.Exit(DataBuffer);
            }
        }

        /// <summary>
        /// Sends one command and returns its parsed reply, or null. The expected reply length is
        /// the value of the first attribute on the mask's root DATA element. Without a mask, a
        /// timeout or an expected length, the method parses whatever is already buffered and
        /// returns null at once. Callers that retry on null therefore send such a command
        /// MessageRetry times.
        /// </summary>
        private Dictionary<string, object> SendMessageToComservice(string messageAsHexString, string xmlParseFragment,
            bool mustAcknowledge)
        {
            try
            {
                var retryCounter = 0;
                var expectedResponseBytes = 0;

                // Stored because ParseResponseData decodes frames without a start byte using the
                // current command's mask.
                _messageHexString = messageAsHexString;
                _xmlParseFragment = xmlParseFragment;

                if (xmlParseFragment != null)
                {
                    var doc = new XmlDocument();
                    doc.LoadXml(xmlParseFragment);

                    // Example: a root DATA element whose first attribute value is 12 means 12
                    // bytes are expected, or 17 when an acknowledgement is required.
                    expectedResponseBytes = String.IsNullOrEmpty(xmlParseFragment) ? 0 : int.Parse(
                        doc["DATA"].Attributes[0].Value);
                }

                lock (CommandQueue)
                {
                    // Drops earlier frames so that the frames dequeued below belong to this
                    // command.
                    CommandQueue.Clear();
                }

                Logging.Instance.WriteDebugLine("Request: " + _messageHexString);

                _comService.SendMessage(messageAsHexString.HexStringToByteArray());
                
                // _maximumWaitingTime is set by the Get...ProtocolMessage lookups. A zero expected
                // length means no reply is awaited.
                if (String.IsNullOrEmpty(xmlParseFragment) || !_maximumWaitingTime.HasValue ||
                    expectedResponseBytes == 0)
                {                    
                    ParseResponseData(DataBuffer);

                    return null;
                }

                // The deadline is 2000 ms for data blocks and wake-up start and 1000 ms for
                // everything else, as set by SetMaximumWaitingTime.
                var timeout = DateTime.Now.AddMilliseconds(_maximumWaitingTime.Value);

                // If we must wait for a specific amount of bytes we will do the parsing here
                while (DataBuffer.Count() < (mustAcknowledge
                    ? expectedResponseBytes + 5
                    : expectedResponseBytes))
                {
                    // Throws on timeout. The catch below logs the error, raises
                    // GatewayErrorReceived and returns null.
                    if (timeout < DateTime.Now)
                        throw new MobileException("Response timed out. Retry...");

                    Thread.Sleep(MobileSettings.Instance.DataReceiveDelay);
                }

                ParseResponseData(DataBuffer);

                if (mustAcknowledge)
                {
                    var ackNackResult = string.Empty;
                    lock (CommandQueue)
                    {
                        // Takes byte 3 of the first frame as a decimal string. Enum.Parse accepts
                        // a numeric string and yields the member with that value.
                        ackNackResult = CommandQueue.Dequeue()[3].ToString();
                    }
                    var ackNackMessageStatus = (AckNackMessageStatus)Enum.Parse(typeof(AckNackMessageStatus), ackNackResult, true);
                    if (ackNackMessageStatus != AckNackMessageStatus.Ack)
                    {
                        throw new MobileException("After {0} retries still no Ack received from gateway!", retryCounter);
                    }
                }

                // return the first element
                Dictionary<string, object> dictionary = null;
                lock (CommandQueue)
                {
                    // Dequeue throws when no frame was queued. That exception reaches the general
                    // catch, is logged, and gives null without raising an error event.
                    dictionary = CommandQueue.Dequeue().ParseResponseToDictionary(_xmlParseFragment);
                }
                return dictionary;
            }
            catch (MobileException e)
            {
                Logging.Instance.LogToDatabase(e);
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }
            return null;
        }

        /// <summary>
        /// Switches on the enum name as a string, so a renamed enum member falls through to the
        /// 1000 ms default.
        /// </summary>
        private void SetMaximumWaitingTime(string protocolEnum)
        {
            switch (protocolEnum)
            {
                case "LG_GET_DATABLOCK":
                case "GW_START_WAKEUPSESSION":
                    _maximumWaitingTime = 2000;
                    break;

                default:
                    _maximumWaitingTime = 1000;
                    break;
            }
        }
        #endregion
        #region public methods

        /// <summary>
        /// Returns true only when the reply's RESULT field parses to 0. A missing reply, a failed
        /// lookup or an exception gives false. The command is sent once, without retries.
        /// </summary>
        public bool ApplySettings()
        {
            try
            {
                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_APPLY_SETTINGS, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                var result = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);

                if (result != null)
                {
                    return int.Parse(result["RESULT"].ToString()) == 0;
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return false;
        }

        /// <summary>
        /// Clears the mode flag once the command has been sent, whatever the reply, then waits one
        /// second before returning true.
        /// </summary>
        public bool EndTransparantMode()
        {
            try
            {
                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_END_TRANSPARANTMODE, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                SendMessageToComservice(_messageHexString, _xmlParseFragment, false);
                _transparentMode = false;

                Thread.Sleep(1000);

                return true;
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return false;
        }

        /// <summary>
        /// Tries up to MessageRetry times and copies the type, channel, serial and instrument
        /// number from the first reply into the logger. A MessageRetry of 0 sends nothing and
        /// returns false. The channel later selects which blocks GetStartDatetimeLogger reads.
        /// </summary>
        private bool GetBasicInformation(ref Logger logger)
        {
            try
            {
                if (!GetLoggerProtocolMessage(LoggerProtocol.LG_GET_BASE_INFO, logger, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                Dictionary<string, object> result = null;
                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    result = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);
                    if (result != null)
                    {
                        break;
                    }
                }

                if (result != null)
                {
                    logger.LoggerType = int.Parse(result["TYPE"].ToString());
                    logger.Channel = int.Parse(result["CHANNEL"].ToString());
                    logger.SerialNumber = result["SERIAL"].ToString();
                    logger.InstrumentNumber = result["INSTRUMENT_NO"].ToString();
                    return true;
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return false;
        }

        public string GetBatteryLevel()
        {
            try
            {
                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_GET_BAT_LVL, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                // Sent with mustAcknowledge, so an acknowledgement frame must come before the
                // reply. Only one attempt is made.
                var result = SendMessageToComservice(_messageHexString, _xmlParseFragment, true);

                if (result != null)
                {
                    return result["BATTERYLEVEL"].ToString();
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return null;
        }

        public DateTime? GetDatetime()
        {
            try
            {
                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_GET_DATETIME, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                Dictionary<string, object> result = null;
                result = SendMessageToComservice(_messageHexString, _xmlParseFragment, true);

                if (result != null)
                {
                    // The year field is added to 2000, and the seconds are always set to 0. A
                    // field out of range makes the DateTime constructor throw, which gives null.
                    return new DateTime(int.Parse(result["YEAR"].ToString()) + 2000,
                        int.Parse(result["MONTH"].ToString()),
                        int.Parse(result["DAY"].ToString()),
                        int.Parse(result["HOUR"].ToString()),
                        int.Parse(result["MINUTE"].ToString()),
                        0);
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return null;
        }

        public string GetEncryptionKey()
        {
            try
            {
                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_READ_ENCRYPTION_KEY, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                Dictionary<string, object> result = null;
                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    result = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);

                    if (result != null)
                    {
                        break;
                    }
                }

                if (result != null)
                {
                    return result["VALUE"].ToString();
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return null;
        }

        /// <summary>
        /// Reads battery, signal and correlation values through the gateway's battery command, with
        /// the logger's MAC filled into its template.
        /// </summary>
        public bool GetDxtLevels(ref Logger logger)
        {
            try
            {
                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_READ_BATTERY, ref _messageHexString,
                    ref _xmlParseFragment, logger.MacAddress))
                    throw new MobileException("Problems getting protocol.");

                Dictionary<string, object> result = null;
                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    result = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);
                    if (result != null)
                    {
                        break;
                    }
                }

                if (result != null)
                {
                    var battery = double.Parse(result["VALUE"].ToString());
                    // Divides the raw value by 272.8 and stores the result as text: a VALUE of
                    // 1364 gives "5".
                    logger.BatteryVoltage = (battery/272.8).ToString();

                    // RSSI is parsed as hex and shifted by 256: "C8" is 200 and becomes -56. An
                    // empty field counts as 0 and therefore becomes -256.
                    var rssi = string.IsNullOrEmpty(result["RSSI"].ToString()) ? 0 : int.Parse(result["RSSI"].ToString(), System.Globalization.NumberStyles.HexNumber);
                    logger.SignalStrength = rssi - 256;

                    // Also parsed as hex, with an empty field giving 0.
                    logger.CorrelationLevel = string.IsNullOrEmpty(result["COR_LVL"].ToString()) ? 0 : int.Parse(result["COR_LVL"].ToString(), System.Globalization.NumberStyles.HexNumber);

                    Logging.Instance.WriteDebugLine(string.Format("Read Battery {0} BAT {1} {2}", logger.MacAddress, result["VALUE"].ToString(), logger.BatteryVoltage));
                    Logging.Instance.WriteDebugLine(string.Format("Read Battery {0} RSI {1} {2}", logger.MacAddress, result["RSSI"].ToString(), logger.SignalStrength));
                    Logging.Instance.WriteDebugLine(string.Format("Read Battery {0} COR {1} {2}", logger.MacAddress, result["COR_LVL"].ToString(), logger.CorrelationLevel));

                        return true;
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return false;
        }

        /// <summary>
        /// Returns the reply's VALUE text unchanged, or null when every attempt fails.
        /// </summary>
        public string GetNetworkID()
        {
            try
            {
                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_READ_NETWORK_ID, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                Dictionary<string, object> result = null;
                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    result = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);

                    if (result != null)
                    {
                        break;
                    }
                }
                if (result != null)
                {
                    return result["VALUE"].ToString();
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return null;
        }

        public int? GetWakeupSessionDuration()
        {
            try
            {
                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_GET_WAKEUP_SESSION_DURATION, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                Dictionary<string, object> result = null;
                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    result = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);
                    if (result != null)
                    {
                        break;
                    }
                }
                if (result != null)
                {
                    // VALUE is hex: "1E" gives 30.
                    return int.Parse(result["VALUE"].ToString(), System.Globalization.NumberStyles.HexNumber);
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return null;
        }

        /// <summary>
        /// Returns true once the command has been sent, without checking any reply. Only
        /// MobileException is caught here.
        /// </summary>
        public bool RebootGateway()
        {
            try
            {
                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_REBOOT, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                SendMessageToComservice(_messageHexString, _xmlParseFragment, false);

                return true;
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            return false;
        }

        /// <summary>
        /// Turns the key text into sixteen ASCII bytes written as dash-separated hex, then sends
        /// them through the write template with retries. Encoding.ASCII turns any non-ASCII
        /// character into '?'.
        /// </summary>
        public bool SetEncryptionKey(string encryptionKey)
        {
            try
            {
                if (String.IsNullOrEmpty(encryptionKey))
                    encryptionKey = "00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00";
                else if (encryptionKey.Length > 16)
                    encryptionKey =
                        Encoding.ASCII.GetBytes(encryptionKey.Substring(0, 16)).ByteArrayToHexString();
                else if (encryptionKey.Length < 16)
                {
                    // A shorter key is padded with zero bytes up to 16: "abc" gives 61-62-63
                    // followed by thirteen 00 bytes, all separated by dashes.
                    var countZeros = 16 - encryptionKey.Length;

                    var sb =
                        new StringBuilder(
                            Encoding.ASCII.GetBytes(encryptionKey).ByteArrayToHexString());
                    sb.Append("-");
                    for (var i = 0; i < countZeros; i++)
                    {
                        sb.Append("00");
                        if (i != countZeros - 1)
                            sb.Append("-");
                    }
                    encryptionKey = sb.ToString();
                }
                else
                    encryptionKey = Encoding.ASCII.GetBytes(encryptionKey).ByteArrayToHexString();


                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_WRITE_ENCRYPTION_KEY, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                // Placeholder {0} in the template receives the prepared key.
                _messageHexString = String.Format(_messageHexString, encryptionKey);

                Dictionary<string, object> result = null;
                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    result = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);

                    if (result != null)
                    {
                        break;
                    }
                }

                if (result != null)
                {
                    return int.Parse(result["RESULT"].ToString()) == 0;
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return false;
        }

        /// <summary>
        /// Accepts two hex bytes written as "AB-CD" or "ABCD", in any case, and writes them through
        /// the gateway template. Empty input falls back to a fixed default.
        /// </summary>
        public bool SetNetworkID(string networkID)
        {
            try
            {
                if (string.IsNullOrEmpty(networkID))
                    networkID = "12-34";

                // check on string format with hyphen
                const string pattern = @"^[0-9A-F][0-9A-F]-[0-9A-F][0-9A-F]$";

                // check on string format without hyphen
                const string pattern2 = @"^[0-9A-F][0-9A-F][0-9A-F][0-9A-F]$";

                // string with no hyphen gets an hyphen in the right place
                if (Regex.IsMatch(networkID, pattern2, RegexOptions.IgnoreCase))
                    networkID = String.Format("{0}{1}-{2}{3}",
                                              networkID[0],
                                              networkID[1],
                                              networkID[2],
                                              networkID[3]);

                // throw an exception on all other deviation
                if (!Regex.IsMatch(networkID, pattern, RegexOptions.IgnoreCase))
                    throw new Exception("Network id does not match criterium. Only the following characters are allowed: 0-9 and A-F");

                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_WRITE_NETWORK_ID, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                _messageHexString = String.Format(_messageHexString, networkID);

                Dictionary<string, object> result = null;
                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    result = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);
                    if (result != null)
                    {
                        break;
                    }
                }

                if (result != null)
                {
                    return int.Parse(result["RESULT"].ToString()) == 0;
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return false;
        }

        public bool SetWakeupSessionDuration(int seconds)
        {
            try
            {
                // Out-of-range input likewise ends in the general catch, giving false with no
                // error event.
                if (seconds < 0 || seconds > 255)
                    throw new Exception("Value is out of range. Value must be between 0 and 255");

                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_SET_WAKEUP_SESSION_DURATION, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                // Formats as two uppercase hex digits: 30 becomes "1E" and 255 becomes "FF".
                _messageHexString = string.Format(_messageHexString, string.Format("{0:X2}", seconds));

                Dictionary<string, object> result = null;

                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    result = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);

                    if (result != null)
                    {
                        break;
                    }
                }

                if (result != null)
                {
                    return int.Parse(result["RESULT"].ToString()) == 0;
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return false;
        }

        /// <summary>
        /// Sends an acknowledged command and sets the mode flag only when a reply carries STATUS 1.
        /// It waits one second before returning. Exceptions other than MobileException, such as
        /// from a non-numeric STATUS, leave this method.
        /// </summary>
        public bool StartTransparantMode()
        {
            try
            {
                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_START_TRANSPARANTMODE, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                Dictionary<string, object> result = null;
                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    result = SendMessageToComservice(_messageHexString, _xmlParseFragment, true);
                    if (result != null)
                    {
                        break;
                    }
                }
                _transparentMode = result != null && int.Parse(result["STATUS"].ToString()) == 1;

                Thread.Sleep(1000);

                return _transparentMode;
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            return false;
        }

        /// <summary>
        /// Blocks the caller until the session ends. It resets the previous session's state, sends
        /// the start command and then polls the buffer, parsing only once at least nine bytes are
        /// present. The loop ends when the finish frame is parsed or the wake-up timer elapses,
        /// both through RaiseGatewayWakeUpFinished. A failed lookup throws out of this method.
        /// </summary>
        public void StartWakeUpSession()
        {
            _commSessionDurationExpired = false;
            _wakeUpSessionFinished = false;
            WakeupSessionStarttime = DateTime.Now;

            // Stopping the timer before the send keeps a timer left over from an earlier session
            // from ending this one early.
            if (_wakeupSessionTimer.Enabled)
                _wakeupSessionTimer.Stop();

            // Cleared before the send, so loggers detected during this session are the only ones
            // reported at its end.
            DetectedLoggers.Clear();

            if (!GetGatewayProtocolMessage(GatewayProtocol.GW_START_WAKEUPSESSION, ref _messageHexString,
                ref _xmlParseFragment))
                throw new MobileException("Problems getting protocol.");

            SendMessageToComservice(_messageHexString, _xmlParseFragment, false);

            Logging.Instance.WriteDebugLine("WAKE UP SESSION START");

            // Started only after the send, so the interval counts from the moment the command has
            // gone out.
            _wakeupSessionTimer.Start();

            while (!_wakeUpSessionFinished)
            {
                if (DataBuffer.Count() < 9)
                    Thread.Sleep(MobileSettings.Instance.DataReceiveDelay);
                else
                    ParseResponseData(DataBuffer);
            }

            Logging.Instance.WriteDebugLine("WAKE UP SESSION END");
        }

        /// <summary>
        /// Returns true when the reply's STATUS is 1. Only MobileException is caught here.
        /// </summary>
        public bool TurnOffSR()
        {
            try
            {
                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_TURN_OFF_SR, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");
                Dictionary<string, object> result = null;
                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    result = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);
                    if (result != null)
                    {
                        break;
                    }
                }

                if (result != null)
                {
                    return int.Parse(result["STATUS"].ToString()) == 1;
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            return false;
        }
        #endregion


        /// <summary>
        /// Written by RaiseGatewayWakeUpFinished from both the timer's Elapsed handler and the
        /// parser, and read by the polling loop in StartWakeUpSession.
        /// </summary>
        private bool _wakeUpSessionFinished = false;

        private ManualResetEvent _shutdownEvent = new ManualResetEvent(false);
        private ManualResetEvent _pauseEvent = new ManualResetEvent(false);

        /// <summary>
        /// Resetting the event makes any thread waiting on it block until ResumeWakeUpSessionThread
        /// sets it again.
        /// </summary>
        private void PauseWakeUpSessionThread()
        {
            _pauseEvent.Reset();
        }

        private void ResumeWakeUpSessionThread()
        {
            _pauseEvent.Set();
        }

        /// <summary>
        /// Returns true once the command has been sent with the MAC filled into its template. The
        /// reply is not checked, and failures are only logged, without an error event.
        /// </summary>
        public bool EndAwakeSlotLogger(string macAddress)
        {
            try
            {
                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_END_AWAKESLOT_LOGGER, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");
                _messageHexString = string.Format(_messageHexString, macAddress);
                SendMessageToComservice(_messageHexString, _xmlParseFragment, false);

                return true;
            }
            catch (MobileException e)
            {
                Logging.Instance.LogToDatabase(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }
            return false;
        }



        /// <summary>
        /// Returns the BATTERY_LEVEL text and also stores it on the logger, or null when no reply
        /// arrives. The command always addresses the Diver number.
        /// </summary>
        public string GetBatteryVoltageDiver(ref Logger logger)
        {
            string batteryVoltage = null;
            try
            {
                if (!GetLoggerProtocolMessage(LoggerProtocol.LG_GET_BAT_VOLTAGE, logger, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                Dictionary<string, object> result = null;
                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    result = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);
                    if (result != null)
                    {
                        break;
                    }
                }

                if (result != null)
                {
                    logger.BatteryVoltage = result["BATTERY_LEVEL"].ToString();
                    batteryVoltage = logger.BatteryVoltage;
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return batteryVoltage;
        }

        /// <summary>
        /// Stores the LOCATION_CODE text on the logger and returns true after the first reply.
        /// InitLogger treats a false result as non-fatal.
        /// </summary>
        public bool GetLocationCode(ref Logger logger)
        {
            try
            {
                if (!GetLoggerProtocolMessage(LoggerProtocol.LG_GET_LOCACTION_CODE, logger, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                Dictionary<string, object> result = null;
                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    result = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);
                    if (result != null)
                    {
                        break;
                    }
                }

                if (result != null)
                {
                    logger.LocationCode = result["LOCATION_CODE"].ToString();
                    return true;
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return false;
        }

        /// <summary>
        /// Writes the block address onto the logger, because GetLoggerProtocolMessage reads it from
        /// there to build the command and its checksum. Returns the RAWBYTES field as bytes, or
        /// null. The logger keeps the last address requested.
        /// </summary>
        private byte[] GetM40DataBlock(ref Logger logger, int memoryBlockNumberToRead)
        {
            try
            {
                logger.MemoryBlockNumberToRead = memoryBlockNumberToRead;

                if (!GetLoggerProtocolMessage(LoggerProtocol.LG_GET_DATABLOCK, logger, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                Dictionary<string, object> result = null;
                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    result = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);
                    if (result != null)
                    {
                        break;
                    }
                }

                if (result != null)
                {
                    return result["RAWBYTES"].ToString().HexStringToByteArray();
                }
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return null;
        }

        /// <summary>
        /// Reads the block or blocks holding the start time and parses 17 ASCII characters from an
        /// offset that depends on the channel. A null block throws inside the try, and the general
        /// catch then returns null.
        /// </summary>
        private DateTime? GetStartDatetimeLogger(ref Logger logger)
        {
            try
            {

                byte[] msg;
                string datetimeStr;

                switch (logger.Channel)
                {
                    case 1:
                        msg = GetM40DataBlock(ref logger, 128);
                        // Uses characters 32 to 48 of block 128.
                        datetimeStr = Encoding.ASCII.GetString(msg, 0, msg.Length).Substring(32, 17);
                        break;
                    case 2:
                        msg = new byte[128];
                        // Joins the first 64 bytes of blocks 192 and 256 into one 128-byte buffer,
                        // then uses characters 52 to 68. Each block must hold at least 64 bytes.
                        Buffer.BlockCopy(GetM40DataBlock(ref logger, 192), 0,
                            msg, 0, 64);
                        Buffer.BlockCopy(GetM40DataBlock(ref logger, 256), 0,
                            msg, 64, 64);
                        datetimeStr = Encoding.ASCII.GetString(msg, 0, msg.Length).Substring(52, 17);
                        break;
                    case 3:
                        msg = GetM40DataBlock(ref logger, 320);
                        // Uses characters 8 to 24 of block 320.
                        datetimeStr = Encoding.ASCII.GetString(msg, 0, msg.Length).Substring(8, 17);
                        break;

                    default:
                        throw new MobileException("Logger channmel {0} not supported.", logger.Channel);
                }

                return datetimeStr.ParseDatetime();
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return null;
        }

        /// <summary>
        /// Returns 1 when all blocks were read, 2 when the logger was skipped, and 0 on any
        /// failure. The steps run in a fixed order: basic info, start time, possible wipe of stored
        /// data, save, then block retrieval from the address SetDataBlockToRead chooses.
        /// </summary>
        public int ReadDataFromLogger(ref Logger logger)
        {
            try
            {
                // Read basic information
                if (!GetBasicInformation(ref logger))
                    throw new MobileException("Logger did not respond to GetBasicInformation call. id={0}, mac={1}",
                        logger.Id, logger.MacAddress);

                // Read TMU (begin datetime) block of logger
                Logging.Instance.WriteDebugLine(string.Format("GetStartDatetimeLogger {0}", logger.MacAddress));
                var startDatetimeNew = GetStartDatetimeLogger(ref logger);
                if (!startDatetimeNew.HasValue)
                    throw new MobileException("Logger did not respond to GetStartDatetimeLogger. id={0}, mac={1}",
                        logger.Id, logger.MacAddress);
                // Check if startdatetime was different last time
                if (logger.StartupTime == null)
                    logger.StartupTime = startDatetimeNew;

                // A logger with no stored start time takes the new one, so stored data are deleted
                // only when an earlier time differs from the one just read.
                if (logger.StartupTime != startDatetimeNew)
                {
                    Logging.Instance.WriteDebugLine(string.Format("DeleteAllLoggerData {0}", logger.MacAddress));
                    if (!logger.DeleteAllLoggerData())
                        throw new MobileException("Failed to delete existing data blocks from database.");
                }

                if (!logger.SaveLogger())
                    throw new MobileException("Failed to save logger information to database. id={0}, mac={1}",
                        logger.Id, logger.MacAddress);

                logger.SetDataBlockToRead();
                Logging.Instance.WriteDebugLine(string.Format("SetDataBlckToRead {0}", logger.DataBlockNumberStartAddress));

                // Retrieve all datablocks
                var retVal = RetrieveDataBlocks(ref logger);

                // A 0 from RetrieveDataBlocks is turned into a logged error and a 0 return.
                if (retVal == 0)
                {
                    Logging.Instance.WriteDebugLine("Error retrieving data block");
                    throw new MobileException(
                        "Logger did not respond to ReadAllDataBlocks. id={0}, mac={1}", logger.Id, logger.MacAddress);
                }
                Logging.Instance.WriteDebugLine(string.Format("Logger read finished: {0}[{1}]", logger.MacAddress,
                    logger.MacAddress));

                return retVal;
            }
            catch (MobileException e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }
            Logging.Instance.WriteDebugLine(string.Format("Logger read did not finish: {0}[{1}]", logger.MacAddress,
                logger.MacAddress));
            return 0;
        }

        /// <summary>
        /// Collects the metadata for one logger entry and saves it. Basic info and location are
        /// optional, but the battery read for the entry's diver number must succeed. Diver entries
        /// need battery text containing "v" in any case, and Baro entries need GetDxtLevels to
        /// succeed.
        /// </summary>
        public bool InitLogger(ref Logger logger)
        {
            try
            {
                // Read basic information          
                Logging.Instance.WriteDebugLine(string.Format("GetBasicInformation {0}", logger.MacAddress));
                if (GetBasicInformation(ref logger))
                    logger.TryLoadLoggerInfoFromDatabase(logger.MacAddress, logger.DiverNumber, logger.SerialNumber);

                Logging.Instance.WriteDebugLine(string.Format("GetLocationCode {0}", logger.MacAddress));
                if (!GetLocationCode(ref logger))
                {
                    logger.LocationCode = null;
                    Logging.Instance.WriteDebugLine(string.Format("Logger did not respond to GetLocationCode. id={0}, mac={1}", logger.Id, logger.MacAddress));
                }

                Logging.Instance.WriteDebugLine(string.Format("GetBatteryVoltage logger {0}", logger.MacAddress));

                if (logger.DiverNumber == DiverNumber.Diver)
                {
                    Logging.Instance.WriteDebugLine(string.Format("GetBatteryVoltageDiver {0}", logger.MacAddress));
                    var result = GetBatteryVoltageDiver(ref logger);
                    if (String.IsNullOrEmpty(result) || !result.ToLower().Contains("v"))
                        throw new MobileException(
                        "Logger did not respond to GetBatteryVoltageDiver. id={0}, mac={1}", logger.Id, logger.MacAddress);
                        
                }
                else if(logger.DiverNumber == DiverNumber.Baro)
                {
                    Logging.Instance.WriteDebugLine(string.Format("GetDxtLevels {0}", logger.MacAddress));
                    if (!GetDxtLevels(ref logger))
                        throw new MobileException(
                        "Logger did not respond to GetDxtLevels. id={0}, mac={1}", logger.Id, logger.MacAddress);
                }

                Logging.Instance.WriteDebugLine(string.Format("Save {0} {1}", logger.DiverNumber, logger.MacAddress));
                // Overwrites whatever type GetBasicInformation read, just before the logger is
                // saved.
                logger.LoggerType = 14; 
                if (!logger.SaveLogger())
                    throw new MobileException("Failed to save logger information to database. id={0}, mac={1}",
                        logger.Id, logger.MacAddress);

                Logging.Instance.WriteDebugLine(string.Format("ReadDataFromLoggerInit END: {0}[{1}]", logger.MacAddress,
                    logger.DiverNumber));

                return true;
            }
            catch (MobileException e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }
            Logging.Instance.WriteDebugLine(string.Format("Logger read did not finish: {0}[{1}]", logger.MacAddress,
                logger.DiverNumber));
            return false;
        }


        /// <summary>
        /// Reads consecutive blocks from DataBlockNumberStartAddress, stepping by M40BlockSize, and
        /// passes each to SaveDataBlock, which decides whether to continue. Returns 1 when the last
        /// read succeeded and no further block is wanted, 2 when Skip is set, and 0 otherwise.
        /// FlushData runs on every exit.
        /// </summary>
        private int RetrieveDataBlocks(ref Logger logger)
        {
            var retVal = 0;
            try
            {
                var memoryBlockNumberToRead = logger.DataBlockNumberStartAddress;

                var timeout = DateTime.Now.AddMilliseconds(MobileSettings.Instance.MaximumWaitingTime);
                // An interval of 0 disables the keep-awake call by pushing the deadline to
                // DateTime.MaxValue.
                var keepLoggerAwake = MobileSettings.Instance.KeepLoggerAwakeInterval == 0
                    ? DateTime.MaxValue
                    : DateTime.Now.AddSeconds(MobileSettings.Instance.KeepLoggerAwakeInterval);

                // The deadline is renewed at the end of each pass, so it bounds a single pass.
                // With a MaximumWaitingTime of 5000, a pass that takes 6 seconds ends the loop
                // with 0.
                while (timeout > DateTime.Now)
                {
                    var fetchNextBlock = false;


                    var dataBlock = GetM40DataBlock(ref logger, memoryBlockNumberToRead);
                    if (dataBlock != null)
                    {
                        //monitor events for data blocks received
                        if (GatewayLoggerInfoReceived != null)
                        {
                            GatewayLoggerInfoReceived(logger.Id.ToString(), dataBlock.Length);

                        }

                        Logging.Instance.WriteDebugLine(string.Format("Memory block {0} has been read for logger {1}.",
                            memoryBlockNumberToRead, logger.MacAddress));

                        logger.SaveDataBlock(memoryBlockNumberToRead, dataBlock, out fetchNextBlock);
                    }

                    // Skip is checked after every attempt, even a failed one, and overrides that
                    // attempt's result.
                    if (logger.Skip)
                    {
                        logger.LoggerSkipped();
                        retVal = 2;
                        break;
                    }

                    if (!fetchNextBlock)
                    {
                        // Gives 1 if this block arrived and 0 if the read failed. A null block
                        // never sets fetchNextBlock.
                        retVal = Convert.ToInt32(dataBlock != null);
                        break;
                    }

                    // With a block size of 64, for example, a start at 128 is followed by 192,
                    // then 256, and so on.
                    memoryBlockNumberToRead += MobileSettings.Instance.M40BlockSize;

                    // Check if we have to keep the logger awake
                    if (DateTime.Now > keepLoggerAwake)
                    {
                        // Reopens the logger's wake-up slot. A failure aborts the read, and the
                        // MobileException catch below logs and raises it.
                        if (!StartWakeUpSessionLogger(logger.MacAddress))
                            throw new MobileException("Failed to keep logger awake!");
                        if (MobileSettings.Instance.KeepLoggerAwakeInterval > 0)
                            keepLoggerAwake =
                                DateTime.Now.AddSeconds(MobileSettings.Instance.KeepLoggerAwakeInterval);
                    }

                    timeout = DateTime.Now.AddMilliseconds(MobileSettings.Instance.MaximumWaitingTime);
                }
            }
            catch (MobileException e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }
            finally
            {
                logger.FlushData();
            }

            return retVal;
        }

        /// <summary>
        /// Returns true only when a reply arrives with FRAME_TYPE 6 and a MAC_ADDRESS string
        /// exactly equal to the given one. The caller's MAC must therefore be in the form the mask
        /// produces.
        /// </summary>
        public bool StartWakeUpSessionLogger(string macAddress)
        {
            try
            {
                if (!GetGatewayProtocolMessage(GatewayProtocol.GW_START_WAKEUP_SESSION_LOGGER, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");
                _messageHexString = string.Format(_messageHexString, macAddress);

                Dictionary<string, object> result = null;
                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    result = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);

                    if (result != null)
                    {
                        break;
                    }
                }

                if (result != null)
                {
                    var frameType = int.Parse(result["FRAME_TYPE"].ToString());

                    if (frameType == 6)     // response from logger
                    {
                        if (result["MAC_ADDRESS"].ToString() == macAddress)
                            return true;
                    }
                }
            }
            catch (MobileException e)
            {
                Logging.Instance.LogToDatabase(e);
            }
            return false;
        }

        /// <summary>
        /// Any reply within MessageRetry attempts counts as success, and its contents are not
        /// inspected.
        /// </summary>
        public bool StartLogger(ref Logger logger)
        {
            bool result = false;

            try
            {
                if (!GetLoggerProtocolMessage(LoggerProtocol.LG_START_LOGGER, logger, ref _messageHexString,
                    ref _xmlParseFragment))
                    throw new MobileException("Problems getting protocol.");

                Dictionary<string, object> res = null;
                for (var i = 0; i < MobileSettings.Instance.MessageRetry; i++)
                {
                    res = SendMessageToComservice(_messageHexString, _xmlParseFragment, false);
                    if (res != null)
                    {
                        break;
                    }
                }
                if (res != null)
                    result = true;
            }
            catch (MobileException e)
            {
                RaiseGatewayErrorReceived(e);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }

            return result;
        }

        /// <summary>
        /// The null checks cover a constructor that failed before the com service was created. Each
        /// timer is disabled before it is disposed.
        /// </summary>
        public void Dispose()
        {
            if (_comService != null)
            {
                _comService.Close();
                _comService.Dispose();
            }
            if (_commSessionDurationTimer != null)
            {
                _commSessionDurationTimer.Enabled = false;
                _commSessionDurationTimer.Dispose();
            }
            if (_wakeupSessionTimer != null)
            {
                _wakeupSessionTimer.Enabled = false;
                _wakeupSessionTimer.Dispose();
            }
        }
    }
}
