using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Fennovik.Mobile.Data;
using Fennovik.Mobile.Data.DatabaseObjects;
using Fennovik.Mobile.General;
using Fennovik.Mobile.Tests;
using Xunit;

namespace Fennovik.Mobile.Communication.Tests
{
    [CollectionDefinition("Gateway")]
    public class GatewayCollection : ICollectionFixture<GatewayFixture>
    {
    }

    /// <summary>
    /// MobileService and Logger as the programs use them, against the gateway stand-in serving
    /// loggers.txt. Each test starts from a database without loggers, data blocks or log rows.
    /// </summary>
    [Collection("Gateway")]
    public class MobileServiceTests
    {
        private const string Mac1 = "00-11-22-33-44-55-66-01";
        private const string Mac2 = "00-11-22-33-44-55-66-02";
        private const string Mac3 = "00-11-22-33-44-55-66-03";
        private const string Mac4 = "00-11-22-33-44-55-66-04";
        private const string Mac5 = "00-11-22-33-44-55-66-05";
        private const string SilentMac = "00-11-22-33-44-55-66-06";

        private readonly GatewayFixture _gateway;

        public MobileServiceTests(GatewayFixture gateway)
        {
            _gateway = gateway;
            // As MobileApplication.InitApplication does.
            DatabaseConnection.ConnectionString = MobileSettings.Instance.DatabaseConnectionString;
            DatabaseConnection.DatabaseName = MobileSettings.Instance.DatabaseName;
            DatabaseConnection.ConnectToDatabase();
            Clear(new TblLoggerDataCollection());
            Clear(new TblLoggerCollection());
            Clear(new TblLoggingCollection());
        }

        [Fact]
        public void ReadsTheGatewayClockAndBatteryLevel()
        {
            using (var service = new MobileService())
            {
                var clock = service.GetDatetime();
                Assert.InRange(clock.Value, DateTime.Now.AddMinutes(-2), DateTime.Now);
                Assert.Equal("77", service.GetBatteryLevel());
            }
        }

        [Fact]
        public void SetsReadsAndAppliesKeyNetworkIdAndWakeupDuration()
        {
            var from = _gateway.Records.Length;
            using (var service = new MobileService())
            {
                Assert.True(service.SetEncryptionKey("fennovik"));
                Assert.True(service.SetNetworkID(MobileSettings.Instance.NetworkID));
                Assert.True(service.SetWakeupSessionDuration(MobileSettings.Instance.WakeupSessionDuration));

                const string key = "66-65-6E-6E-6F-76-69-6B-00-00-00-00-00-00-00-00";
                Assert.Equal(key, service.GetEncryptionKey());
                Assert.Equal("12-34", service.GetNetworkID());
                Assert.Equal(MobileSettings.Instance.WakeupSessionDuration, service.GetWakeupSessionDuration());
                Assert.True(service.ApplySettings());
                Assert.True(_gateway.WaitForRecord(r => r == string.Format("applied key={0} network=12-34 wakeup={1}",
                    key, MobileSettings.Instance.WakeupSessionDuration), from));
            }
        }

        [Fact]
        public void TurnsTransparentModeOnAndOff()
        {
            var from = _gateway.Records.Length;
            using (var service = new MobileService())
            {
                Assert.True(service.StartTransparantMode());
                Assert.True(service.IsInTransparantMode);
                Assert.True(service.EndTransparantMode());
                Assert.False(service.IsInTransparantMode);
                Assert.True(_gateway.WaitForRecord(r => r == "transparent off", from));
                Assert.Contains("transparent on", _gateway.Records.Skip(from));
            }
        }

        /// <summary>
        /// With its radio off the gateway answers transparent mode with a Nack, until a reboot.
        /// </summary>
        [Fact]
        public void TurnsTheRadioOffWhichRefusesTransparentModeUntilAReboot()
        {
            var from = _gateway.Records.Length;
            using (var service = new MobileService())
            {
                Assert.True(service.TurnOffSR());
                Assert.False(service.StartTransparantMode());
                Assert.Contains(LogMessages(), m => m == "After 0 retries still no Ack received from gateway!");

                Assert.True(service.RebootGateway());
                Assert.True(service.StartTransparantMode());
                Assert.True(_gateway.WaitForRecord(r => r == "reboot", from));
                Assert.Contains("sr off", _gateway.Records.Skip(from));
            }
        }

        [Fact]
        public void WakeUpSessionDetectsEachLoggerThenTheCommSessionExpires()
        {
            using (var service = new MobileService())
            using (var expired = new ManualResetEvent(false))
            {
                var detected = new List<Logger>();
                List<Logger> finished = null;
                service.GatewayLoggerDetected += detected.Add;
                service.GatewayWakeupFinished += loggers => finished = loggers;
                service.GatewayCommSessionDurationExpired += () => expired.Set();
                Assert.True(service.StartTransparantMode());

                service.StartWakeUpSession();

                var macAddresses = new[] { Mac1, Mac2, Mac3, Mac4, Mac5, SilentMac };
                Assert.Equal(macAddresses.SelectMany(m => new[] { m + " Diver", m + " Baro" }),
                    detected.Select(l => l.MacAddress + " " + l.DiverNumber));
                Assert.Same(service.DetectedLoggers, finished);
                Assert.False(service.CommSessionDurationExpired);
                Assert.True(expired.WaitOne((MobileSettings.Instance.GatewayCommSessionDuration + 2) * 1000));
                Assert.True(service.CommSessionDurationExpired);
            }
        }

        /// <summary>
        /// While the first detection is handled, as a screen does on its UI thread, the next
        /// frames arrive; they come in together and are each detected.
        /// </summary>
        [Fact]
        public void FramesArrivingWhileADetectionIsHandledAreDetectedToo()
        {
            using (var service = new MobileService())
            {
                var detected = new List<Logger>();
                service.GatewayLoggerDetected += logger =>
                {
                    if (detected.Count == 0)
                        Thread.Sleep(1000);
                    detected.Add(logger);
                };
                Assert.True(service.StartTransparantMode());

                service.StartWakeUpSession();

                Assert.Equal(12, detected.Count);
            }
        }

        [Fact]
        public void OpensAndEndsTheSlotOfALogger()
        {
            var from = _gateway.Records.Length;
            using (var service = new MobileService())
            {
                Assert.True(service.StartTransparantMode());
                Assert.True(service.StartWakeUpSessionLogger(Mac1));
                Assert.True(service.EndAwakeSlotLogger(Mac1));
                Assert.True(_gateway.WaitForRecord(r => r == "slot end " + Mac1, from));
                Assert.Contains("slot open " + Mac1, _gateway.Records.Skip(from));
            }
        }

        [Fact]
        public void InitLoggerReadsAndSavesTheDiverAndTheDxtOfAMacAddress()
        {
            using (var service = new MobileService())
            {
                var diver = new Logger(Mac1, DiverNumber.Diver);
                var dxt = new Logger(Mac1, DiverNumber.Baro);
                Assert.True(service.StartTransparantMode());
                Assert.True(service.StartWakeUpSessionLogger(Mac1));
                Assert.True(service.InitLogger(ref diver));
                Assert.True(service.InitLogger(ref dxt));
                service.EndAwakeSlotLogger(Mac1);

                Assert.Equal("DIV00001", diver.SerialNumber);
                Assert.Equal("Canal north", diver.LocationCode.Trim());
                Assert.Equal("3.60V", diver.BatteryVoltage);
                Assert.Equal("DXT00001", dxt.SerialNumber);
                Assert.Equal("Canal north", dxt.LocationCode.Trim());
                Assert.Equal(3.45, double.Parse(dxt.BatteryVoltage), 2);
                Assert.Equal(-68, dxt.SignalStrength);
                Assert.Equal(70, dxt.CorrelationLevel);

                var saved = new TblLoggerCollection();
                saved.Query.Where(saved.Query.LgMacAddress == Mac1);
                saved.Query.Load();
                Assert.Equal(new[] { "0 DXT00001 14", "1 DIV00001 14" },
                    saved.Select(l => l.DnNumber + " " + l.LgSerialNumber + " " + l.LtType).OrderBy(l => l));
            }
        }

        [Fact]
        public void ReadDataFromLoggerStoresEveryBlockOfItsMemory()
        {
            using (var service = new MobileService())
            {
                var logger = new Logger(Mac2, DiverNumber.Diver);
                var blocksRead = 0;
                service.GatewayLoggerInfoReceived += (name, bytes) => blocksRead++;
                Assert.True(service.StartTransparantMode());
                Assert.True(service.StartWakeUpSessionLogger(Mac2));
                Assert.True(service.InitLogger(ref logger));

                Assert.Equal(1, service.ReadDataFromLogger(ref logger));

                var blocks = logger.DataBlocks().OrderBy(b => b.LdBlockNumber).ToList();
                Assert.Equal(10, blocksRead);
                Assert.Equal(Enumerable.Range(0, 10).Select(i => i * 64), blocks.Select(b => b.LdBlockNumber.Value));
                Assert.Equal(Enumerable.Range(0, 10).Select(i => i < 9), blocks.Select(b => b.LdCompleteRead.Value));
                // The .DAT file step 2 saves: the blocks in order, the identification code at 59.
                var data = blocks.SelectMany(b => (byte[])b.LdDataBlock).ToArray();
                Assert.Equal("DIVER", Encoding.ASCII.GetString(data, 59, 20).Trim());
                Assert.Equal("00000030", Encoding.ASCII.GetString(data, 384 + 29 * 8, 8));

                logger.SkipLogger();
                Assert.Equal(2, service.ReadDataFromLogger(ref logger));
                Assert.False(logger.Skip);
                service.EndAwakeSlotLogger(Mac2);
            }
        }

        [Fact]
        public void StartLoggerBeginsANewRecordingWhoseStartDateClearsTheOldBlocks()
        {
            var from = _gateway.Records.Length;
            using (var service = new MobileService())
            {
                Assert.True(service.StartTransparantMode());
                Assert.True(service.StartWakeUpSessionLogger(Mac4));
                var dxt = new Logger(Mac4, DiverNumber.Baro);
                Assert.True(service.InitLogger(ref dxt));
                Assert.Equal(1, service.ReadDataFromLogger(ref dxt));
                Assert.Equal(8, dxt.DataBlocks().Count());

                Assert.True(service.StartLogger(ref dxt));
                Assert.True(_gateway.WaitForRecord(r => r == "started " + Mac4 + " 0", from));

                // Read again in a later session: the start date changed.
                var next = new Logger(Mac4, DiverNumber.Baro);
                Assert.True(service.InitLogger(ref next));
                Assert.Equal(1, service.ReadDataFromLogger(ref next));
                service.EndAwakeSlotLogger(Mac4);

                var blocks = next.DataBlocks().OrderBy(b => b.LdBlockNumber).ToList();
                Assert.Equal(Enumerable.Range(0, 7).Select(i => i * 64), blocks.Select(b => b.LdBlockNumber.Value));
                var startDate = Encoding.ASCII.GetString((byte[])blocks[2].LdDataBlock, 32, 17).ParseDatetime();
                Assert.InRange(startDate.Value, DateTime.Now.AddMinutes(-1), DateTime.Now);
            }
        }

        [Fact]
        public void AnIncompleteLastBlockIsReadAgainInPlace()
        {
            using (var service = new MobileService())
            {
                Assert.True(service.StartTransparantMode());
                Assert.True(service.StartWakeUpSessionLogger(Mac3));
                var logger = new Logger(Mac3, DiverNumber.Diver);
                Assert.True(service.InitLogger(ref logger));
                Assert.Equal(1, service.ReadDataFromLogger(ref logger));

                // A later session: the logger is known from the database, its last block (1152)
                // was incomplete, so that block alone is read, into its own row.
                var next = new Logger(Mac3, DiverNumber.Diver);
                var blocksRead = new List<int>();
                service.GatewayLoggerInfoReceived += (name, bytes) => blocksRead.Add(next.MemoryBlockNumberToRead);
                Assert.True(service.InitLogger(ref next));
                Assert.Equal(logger.Id, next.Id);
                Assert.Equal(1, service.ReadDataFromLogger(ref next));
                service.EndAwakeSlotLogger(Mac3);

                Assert.Equal(new[] { 1152 }, blocksRead);
                Assert.Equal(Enumerable.Range(0, 19).Select(i => i * 64),
                    next.DataBlocks().Select(b => b.LdBlockNumber.Value).OrderBy(b => b));
            }
        }

        [Fact]
        public void AReplyOfTheWrongLengthIsRefused()
        {
            using (var service = new MobileService())
            {
                // Its location code is longer than the 20 characters the mask reads.
                var logger = new Logger(Mac5, DiverNumber.Diver);
                Assert.True(service.StartTransparantMode());
                Assert.True(service.StartWakeUpSessionLogger(Mac5));
                Assert.False(service.GetLocationCode(ref logger));

                Assert.True(service.InitLogger(ref logger));
                service.EndAwakeSlotLogger(Mac5);
                Assert.Equal("DIV00005", logger.SerialNumber);
                Assert.Null(logger.LocationCode);
            }
        }

        [Fact]
        public void ALoggerThatDoesNotAnswerFailsAndTheErrorIsLogged()
        {
            using (var service = new MobileService())
            {
                var errors = new List<MobileException>();
                service.GatewayErrorReceived += errors.Add;
                Assert.True(service.StartTransparantMode());
                Assert.False(service.StartWakeUpSessionLogger(SilentMac));

                var logger = new Logger(SilentMac, DiverNumber.Baro);
                Assert.Equal(0, service.ReadDataFromLogger(ref logger));

                Assert.Contains(errors, e => e.Message == "Response timed out. Retry...");
                var message = "Logger did not respond to GetBasicInformation call. id=, mac=" + SilentMac;
                Assert.Contains(message, LogMessages());
                Assert.Contains(message, File.ReadAllText(MobileSettings.Instance.LogFilename));
            }
        }

        private static IEnumerable<string> LogMessages()
        {
            var log = new TblLoggingCollection();
            log.LoadAll();
            return log.Select(l => l.LogMessage).ToList();
        }

        private static void Clear<T>(EntitySpaces.Core.esEntityCollection<T> rows) where T : EntitySpaces.Core.esEntity, new()
        {
            rows.LoadAll();
            rows.MarkAllAsDeleted();
            rows.Save();
        }
    }
}
