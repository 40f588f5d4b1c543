/*
 * Drives the DXT start program's step 1a against the gateway fixture, checking which rows start,
 * what the gateway records and what the links file in the queue holds. The first test runs the
 * program from its entry point, scans, starts both answering DXTs and rescans. The second builds
 * the detected loggers by hand through MobileService and shows step 1a directly, with one row
 * unticked and the silent address included. Started reads the gateway's records from a given
 * index, so each check counts only what followed it, and Links reads the day's links file with its
 * time stamps masked.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Fennovik.Mobile.Communication;
using Fennovik.Mobile.DiverMobile.Tests;
using Fennovik.Mobile.DxtStart.Forms.SimpleMode;
using Fennovik.Mobile.General;
using Fennovik.Mobile.Tests;
using Xunit;

namespace Fennovik.Mobile.DxtStart.Tests
{
    /// <summary>
    /// Starting DXTs against the gateway stand-in serving loggers.txt: North and South answer, the
    /// third MAC address is silent.
    /// </summary>
    public class StartTests : IClassFixture<GatewayFixture>
    {
        private const string North = "00-11-22-33-44-55-66-01";
        private const string South = "00-11-22-33-44-55-66-02";
        private const string Silent = "00-11-22-33-44-55-66-03";
        private readonly GatewayFixture _gateway;

        public StartTests(GatewayFixture gateway)
        {
            _gateway = gateway;
            Ui.StartAfresh();
        }

        [Fact]
        public void TheProgramStartsTheTickedDxtsAndLinksThemToTheirDivers()
        {
            // The single-copy check's lock file goes to a folder of this test's own.
            string tmp = Environment.GetEnvironmentVariable("TMPDIR");
            Environment.SetEnvironmentVariable("TMPDIR", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName);
            try
            {
                // The entry point runs through Ui.Run, and Ui.Result below waits for it to return
                // once the program closes.
                var main = Ui.Run(() => typeof(FrmStep1a).Assembly.EntryPoint.Invoke(null, null));
                var step1a = Ui.WaitFor<FrmStep1a>();
                // The scan could not read the silent one, so it is not offered.
                Ui.Until(() => Ui.Rows(step1a, "lstLocations").Length == 2, "the locations");
                Assert.Equal(new[] { "North True G3B3C1", "South True G2B2C2" }, Ui.Rows(step1a, "lstLocations"));

                // Records before this index belong to the scan, so only the start's own records
                // are checked.
                int from = _gateway.Records.Length;
                Start(step1a);
                Assert.Equal(new[] { "North started True G3B3C1", "South started True G2B2C2" }, Ui.Rows(step1a, "lstLocations"));
                Assert.Equal(new[] { "started " + North + " 0", "started " + South + " 0" }, Started(from));
                // Each answering MAC address pairs its DXT and diver serial numbers in one row
                // below the header.
                Assert.Equal(new[] { "DateTime,DXT,Diver", "#,DXT00001,DIV00001", "#,DXT00002,DIV00002" }, Links());

                from = _gateway.Records.Length;
                Ui.Click(step1a, "btnRescan");
                Ui.Until(() => !step1a.Visible, "step 1a to close");
                step1a = Ui.WaitFor<FrmStep1a>();
                // A rescan closes step 1a, opens a new one and wakes the loggers again.
                Assert.True(_gateway.WaitForRecord(r => r.StartsWith("wakeup session "), from));

                Ui.Click(step1a, "btnQuit");
                Assert.Equal("Do you want to quit the application?", Ui.Answer("OK"));
                // This waits for the entry point to return after the quit is confirmed.
                Ui.Result(main);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TMPDIR", tmp);
            }
        }

        [Fact]
        public void StartSkipsUntickedRowsFailsOnSilenceAndLinksOnlyMacAddressesWithBothEntries()
        {
            // As a scan leaves them: North and South read, both entries; the silent one with its
            // DXT entry only.
            var service = new MobileService();
            // Transparent mode comes first; each logger is then woken, both of its entries are
            // read, and its awake slot is ended.
            service.StartTransparantMode();
            foreach (var mac in new[] { North, South })
            {
                Assert.True(service.StartWakeUpSessionLogger(mac));
                foreach (var number in new[] { DiverNumber.Diver, DiverNumber.Baro })
                {
                    var logger = new Logger(mac, number);
                    Assert.True(service.InitLogger(ref logger));
                    service.DetectedLoggers.Add(logger);
                }
                service.EndAwakeSlotLogger(mac);
            }
            // The silent address gets a DXT entry only, never read, so it has no readings.
            service.DetectedLoggers.Add(new Logger(Silent, DiverNumber.Baro));

            var shown = Ui.ShowDialog(() => new FrmStep1a(service, null));
            var step1a = Ui.WaitFor<FrmStep1a>();
            Ui.Until(() => Ui.Rows(step1a, "lstLocations").Length == 3, "the locations");
            var list = Ui.Field<ListView>(step1a, "lstLocations");
            // The rows come as the silent address, North, then South, so index 2 unticks South.
            Ui.On(step1a, () => list.Items[2].Checked = false);

            int from = _gateway.Records.Length;
            Start(step1a);
            // The silent row fails and keeps icon -1, South stays unticked and unstarted, and only
            // North reaches the gateway.
            Assert.Equal(new[] { Silent + " [Baro] failed to start True -1", "North started True G3B3C1", "South False G2B2C2" },
                Ui.Rows(step1a, "lstLocations"));
            Assert.Equal(new[] { "started " + North + " 0" }, Started(from));
            // Unticked South is linked all the same; the silent one has no diver entry.
            Assert.Equal(new[] { "DateTime,DXT,Diver", "#,DXT00001,DIV00001", "#,DXT00002,DIV00002" }, Links());

            Ui.Click(step1a, "btnRescan");
            // Here a rescan closes the dialog with Retry.
            Assert.Equal(DialogResult.Retry, Ui.Result(shown));
            service.Dispose();
        }

        /// <summary>
        /// Clicks Start and waits for the starting to end.
        /// </summary>
        private static void Start(Form step1a)
        {
            Ui.Click(step1a, "btnStart");
            Ui.Until(() =>
            {
                // The field is null until the Start handler creates the thread, so only a thread
                // that exists and has ended counts as done.
                var thread = Ui.Field<Thread>(step1a, "_startDxtsThread");
                return thread != null && !thread.IsAlive;
            }, "the start");
        }

        private string[] Started(int from)
        {
            // Only records after index from that begin with "started " are returned, in the order
            // the gateway logged them.
            return _gateway.Records.Skip(from).Where(r => r.StartsWith("started ")).ToArray();
        }

        /// <summary>
        /// The queue's one links file, named by the day, its time stamps as #.
        /// </summary>
        private static string[] Links()
        {
            // Single fails unless exactly one links file is in the queue.
            string file = Directory.GetFiles(MobileSettings.Instance.QueueFolder, "*_links.csv").Single();
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd") + "_links.csv", Path.GetFileName(file));
            // A leading time stamp such as 01-06-2010 12:30:15 followed by a comma becomes "#,";
            // the header line has none and stays as it is.
            return File.ReadAllLines(file).Select(line => Regex.Replace(line, @"^\d\d-\d\d-\d{4} \d\d:\d\d:\d\d,", "#,")).ToArray();
        }
    }
}
