using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Fennovik.Mobile.Communication;
using Fennovik.Mobile.Data.DatabaseObjects;
using Fennovik.Mobile.DiverMobile.Forms;
using Fennovik.Mobile.DiverMobile.Forms.SimpleMode;
using Fennovik.Mobile.General;
using Fennovik.Mobile.Tests;
using Xunit;

namespace Fennovik.Mobile.DiverMobile.Tests
{
    /// <summary>
    /// The jobs against the gateway stand-in serving loggers.txt: North (read in full), South (its
    /// diver keeps no start date), Weir (a long recording) and a silent MAC address.
    /// </summary>
    public class JobTests : IClassFixture<GatewayFixture>
    {
        private readonly GatewayFixture _gateway;

        public JobTests(GatewayFixture gateway)
        {
            _gateway = gateway;
            Ui.StartAfresh();
        }

        [Fact]
        public void StartEndsOnAFailedInitElseBringsTheGatewaySettingsInLineAndAllowsOneCopy()
        {
            // A file where the queue folder belongs fails the initialisation: the start ends
            // after its message, before any word to the gateway.
            string queue = MobileSettings.Instance.QueueFolder;
            Directory.Delete(queue, true);
            File.WriteAllText(queue, "");
            int from = _gateway.Records.Length;
            var failed = Ui.Run(() =>
            {
                MobileApplication.StartApplication(ApplicationMode.ExtendedMode);
                return true;
            });
            Ui.Answer("OK");
            Assert.True(Ui.Result(failed));
            File.Delete(queue);
            Directory.CreateDirectory(queue);
            Assert.Equal(from, _gateway.Records.Length);

            var started = Ui.Run(() =>
            {
                MobileApplication.StartApplication(ApplicationMode.ExtendedMode);
                return true;
            });
            Ui.WaitFor<FrmSplash>();
            Assert.True(Ui.Result(started));
            // loggers.txt gives the gateway another key, network id 00-01 and 2 seconds.
            Assert.True(_gateway.WaitForRecord(r => r == "applied key=00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00 network=12-34 wakeup=3", from));

            // The first copy holds the named mutex; a second finds it held. The mutex's lock
            // files go to a folder of this test's own.
            var program = typeof(MobileApplication).Assembly.GetType("Fennovik.Mobile.DiverMobile.Program");
            string tmp = Environment.GetEnvironmentVariable("TMPDIR");
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            Environment.SetEnvironmentVariable("TMPDIR", folder);
            try
            {
                Assert.False((bool)program.GetMethod("IsInstanceRunning").Invoke(null, null));
                Assert.True((bool)program.GetMethod("IsInstanceRunning").Invoke(null, null));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TMPDIR", tmp);
            }
        }

        [Fact]
        public void ScanReadsTheDetectedLoggersForStep1aWhichRescansAndQuits()
        {
            var service = new MobileService();
            var shown = Ui.ShowDialog(() => new FrmStep1(service, null));
            var step1a = Ui.WaitFor<FrmStep1a>();
            var step1 = Ui.WaitFor<FrmStep1>();

            Assert.Equal(new[]
            {
                "North [Diver] Ok", "DXT00001 [Baro] Ok", "South [Diver] Ok", "DXT00002 [Baro] Ok", "Weir [Diver] Ok", "DXT00003 [Baro] Ok",
                "00-11-22-33-44-55-66-04 [Diver] Error", "00-11-22-33-44-55-66-04 [Baro] Error"
            }, Ui.Rows(step1, "lstLoggers"));
            // The silent location could not be read, so it is not offered. Icons by the DXT's
            // battery, signal and correlation.
            Ui.Until(() => Ui.Rows(step1a, "lstNewLocations").Length == 3, "the new locations");
            Assert.Equal(new[] { "North True G3B3C1", "South True G2B2C2", "Weir True G1B1C3" }, Ui.Rows(step1a, "lstNewLocations"));
            Assert.Empty(Ui.Rows(step1a, "lstProcessedLocations"));

            int from = _gateway.Records.Length;
            Ui.Click(step1a, "btnRescan");
            Ui.Until(() => !step1a.Visible, "step 1a to close");
            step1a = Ui.WaitFor<FrmStep1a>();
            Assert.True(_gateway.WaitForRecord(r => r.StartsWith("wakeup session "), from));

            Ui.Click(step1a, "btnQuit");
            Assert.Equal("Do you want to quit the application?", Ui.Answer("Cancel"));
            Assert.True(step1a.Visible);
            Ui.Click(step1a, "btnQuit");
            Ui.Answer("OK");
            Assert.Equal(DialogResult.Abort, Ui.Result(shown));
            service.Dispose();
        }

        [Fact]
        public void SkipBeforeStep2HasALoggerToReadChangesNothing()
        {
            // Step 2 waits in vain for the silent MAC address to answer; no logger is read yet.
            // Skip is clicked on the form's thread, where a fault in its handler comes back here.
            var service = new MobileService();
            var silent = new DiverBaro(new Logger("00-11-22-33-44-55-66-04", DiverNumber.Baro) { LocationCode = "Silent" });
            var shown = Ui.ShowDialog(() => new FrmStep2(service, new Dictionary<string, DiverBaro> { { silent.MacAddress, silent } }));
            var step2 = Ui.WaitFor<FrmStep2>();
            Ui.On(step2, () => Ui.Field<Button>(step2, "btnSkip").PerformClick());

            Ui.Until(() => Ui.Enabled(step2, "btnQuit"), "the reading to end");
            Assert.Equal(new[] { "Silent -1", "    Baro  Blank" }, Ui.Rows(step2, "lstInfo"));
            Ui.Click(step2, "btnQuit");
            Ui.Answer("OK");
            Assert.Equal(DialogResult.Abort, Ui.Result(shown));
            service.Dispose();
        }

        [Fact]
        public void Step2ReadsTheTickedLoggersIntoTheDatabaseAndTheQueue()
        {
            var service = new MobileService();
            var shown = Ui.ShowDialog(() => new FrmStep1(service, null));
            var step1a = Ui.WaitFor<FrmStep1a>();
            // Step 1a's countdown goes on to step 2 by itself; here it ends at its next tick.
            Ui.On(step1a, () => step1a.GetType().GetField("_duration", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(step1a, Ui.Field<int>(step1a, "_count") + 1));
            var step2 = Ui.WaitFor<FrmStep2>();

            // The rows: each location above its loggers, the last location first. Weir's diver
            // (a long recording) is skipped while it is read.
            Ui.Until(() => Ui.Rows(step2, "lstInfo")[2].EndsWith(" Process"), "Weir's diver to be read");
            Ui.Click(step2, "btnSkip");
            Ui.Until(() => Ui.Enabled(step2, "btnQuit"), "the reading to end");
            Assert.Equal(new[]
            {
                "Weir G1B1C3", "    Baro  448 bytes Ok", "    Diver # bytes Skipped",
                "South G2B2C2", "    Baro  448 bytes Ok", "    Diver Error",
                "North G3B3C1", "    Baro  448 bytes Ok", "    Diver 512 bytes Ok"
            }, Ui.Rows(step2, "lstInfo").Select(row => Regex.Replace(row, @"\d+ bytes Skipped", "# bytes Skipped")));
            Assert.False(Ui.Enabled(step2, "btnSkip"));

            // Each block read is in the database, and the .DAT files in the queue hold them.
            var loggers = new TblLoggerCollection();
            loggers.LoadAll();
            var data = new TblLoggerDataCollection();
            data.LoadAll();
            var blocks = loggers.ToDictionary(logger => logger.LgSerialNumber, logger => data.Count(block => block.LgId == logger.LgId));
            Assert.Equal(8, blocks["DIV00001"]);
            Assert.Equal(7, blocks["DXT00001"]);
            Assert.Equal(0, blocks["DIV00002"]);
            Assert.InRange(blocks["DIV00003"], 1, 630);
            var files = Directory.GetFiles(MobileSettings.Instance.QueueFolder)
                .ToDictionary(file => Regex.Replace(Path.GetFileName(file), @"_\d{14}_", "_#_"), file => new FileInfo(file).Length);
            Assert.Equal(new[] { "North_#_DIV00001.dat", "North_#_DXT00001.dat", "South_#_DXT00002.dat", "Weir_#_DIV00003.dat", "Weir_#_DXT00003.dat" },
                files.Keys.OrderBy(name => name));
            Assert.Equal(512, files["North_#_DIV00001.dat"]);
            Assert.Equal(blocks["DIV00003"] * 64, files["Weir_#_DIV00003.dat"]);

            // A rescan finds North processed today: below, not ticked.
            Ui.Click(step2, "btnReScan");
            step1a = Ui.WaitFor<FrmStep1a>();
            Ui.Until(() => Ui.Rows(step1a, "lstNewLocations").Length == 2, "the new locations");
            Assert.Equal(new[] { "South True G2B2C2", "Weir True G1B1C3" }, Ui.Rows(step1a, "lstNewLocations"));
            Assert.Equal(new[] { "North False G3B3C1" }, Ui.Rows(step1a, "lstProcessedLocations"));

            Ui.Click(step1a, "btnQuit");
            Ui.Answer("OK");
            Assert.Equal(DialogResult.Abort, Ui.Result(shown));
            service.Dispose();
        }
    }
}
