/*
 * Checks rules of the simple-mode forms that need no gateway. It covers how a logger's battery,
 * signal and correlation readings pick an icon, and how step 1a splits detected locations into new
 * and processed ones and hands on the ticked ones. It also checks that a failed FTP upload in step
 * 3 keeps the file queued with the FTP button still enabled. Each test begins from Ui.StartAfresh,
 * and the forms are shown and driven through the Ui helpers.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Fennovik.Mobile.Communication;
using Fennovik.Mobile.DiverMobile.Control;
using Fennovik.Mobile.DiverMobile.Forms.SimpleMode;
using Fennovik.Mobile.General;
using Xunit;

namespace Fennovik.Mobile.DiverMobile.Tests
{
    public class RuleTests
    {
        public RuleTests()
        {
            Ui.StartAfresh();
        }

        [Fact]
        public void ImageIndexBandsBatterySignalAndCorrelation()
        {
            // Config.xml: battery 3.0 / 3.3 / 3.5 V, signal -70 / -90, correlation 30 / 60; a
            // bound belongs to the band above it. Groups of nine from index 5, from the lowest
            // battery (G1) up; within one, the strongest signal and the lowest correlation last.
            // No icon without readings, nor for a location without a barometer entry.
            Assert.Equal(-1, FrmStep1a.GetImageIndex(new Logger("00-00-00-00-00-01", DiverNumber.Baro)));
            Assert.Equal(-1, FrmStep1a.GetImageIndex(null));
            // The expected values read as 5 + 9 × battery group + 3 × signal band + correlation
            // band, each counted from 0. For example, 2.9 V is group 0, -60 the strongest signal
            // band (2) and 10 the lowest correlation band (2), giving 5 + 0 + 6 + 2 = 13; 3.5 V
            // with -69 and 59 gives 5 + 27 + 6 + 1 = 39.
            Assert.Equal(13, Index("2.9V", -60, 10));
            // -70 and 30 fall in the middle bands, so 5 + 9 + 3 + 1 = 18.
            Assert.Equal(18, Index("3.0V", -70, 30));
            // -90 is the weakest signal band and 60 the highest correlation, both 0, so 5 + 18 + 0
            // + 0 = 23.
            Assert.Equal(23, Index("3.4V", -90, 60));
            Assert.Equal(39, Index("3.5V", -69, 59));
            // Step 2's location rows take the same icons.
            Assert.Equal(39, new CollectingListview().GetImageIndex(Levels("3.5V", -69, 59)));
        }

        [Fact]
        public void Step1aTicksTheNewLocationsAndStep2GetsTheTickedOnes()
        {
            // Processed today: both loggers of the location were read today.
            var service = new MobileService();
            // YESTERDAY's diver was read one minute before today began, so that location counts as
            // new; NEVER has no process time at all.
            service.DetectedLoggers.AddRange(new[]
            {
                Located("00-00-00-00-00-0A", DiverNumber.Diver, "TODAY", DateTime.Now),
                Located("00-00-00-00-00-0A", DiverNumber.Baro, "TODAY", DateTime.Now),
                Located("00-00-00-00-00-0B", DiverNumber.Diver, "YESTERDAY", DateTime.Today.AddMinutes(-1)),
                Located("00-00-00-00-00-0B", DiverNumber.Baro, "YESTERDAY", DateTime.Now),
                Located("00-00-00-00-00-0C", DiverNumber.Diver, "NEVER", null),
                Located("00-00-00-00-00-0C", DiverNumber.Baro, "NEVER", null),
            });
            var shown = Ui.ShowDialog(() => new FrmStep1a(service));
            var step1a = Ui.WaitFor<FrmStep1a>();
            Ui.Until(() => Ui.Rows(step1a, "lstNewLocations").Length == 2, "the lists");

            // No readings were set, so every icon is -1; new rows come ticked and processed rows
            // unticked.
            Assert.Equal(new[] { "YESTERDAY True -1", "NEVER True -1" }, Ui.Rows(step1a, "lstNewLocations"));
            Assert.Equal(new[] { "TODAY False -1" }, Ui.Rows(step1a, "lstProcessedLocations"));

            var fresh = Ui.Field<ListView>(step1a, "lstNewLocations");
            var processed = Ui.Field<ListView>(step1a, "lstProcessedLocations");
            Ui.On(step1a, () =>
            {
                // This ticks the processed TODAY row and unticks NEVER, the second of the new
                // rows.
                processed.Items[0].Checked = true;
                fresh.Items[1].Checked = false;
            });
            Ui.Click(step1a, "btnResume");
            Assert.Equal(DialogResult.Yes, Ui.Result(shown));
            // Only ticked rows reach the result, keyed by MAC address: TODAY's 0A and YESTERDAY's
            // 0B.
            Assert.Equal(new[] { "00-00-00-00-00-0A", "00-00-00-00-00-0B" }, step1a.DiverBaroList.Keys.OrderBy(k => k));
            service.Dispose();
        }

        [Fact]
        public void FtpStaysOnWhileAFailedUploadLeavesTheFileQueued()
        {
            // No FTP server listens on the port.
            int configuredPort = MobileSettings.Instance.FtpPortNumber;
            // Port 0 lets the system pick a free port, and the listener is stopped at once, so
            // nothing answers there.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            MobileSettings.Instance.FtpPortNumber = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var service = new MobileService();
            try
            {
                string file = Ui.QueueDataFile("SITE", "77", "DIVER");
                var shown = Ui.ShowDialog(() => new FrmStep1a(service));
                var step1a = Ui.WaitFor<FrmStep1a>();

                Assert.Equal(new[] { "77 [Diver] no connection Error" }, Ui.VisitStep3(step1a));
                Assert.True(File.Exists(file));
                Assert.True(Ui.Enabled(step1a, "btnFTP"));

                Ui.Click(step1a, "btnQuit");
                Assert.Equal("Do you want to quit the application?", Ui.Answer("OK"));
                Assert.Equal(DialogResult.Abort, Ui.Result(shown));
            }
            finally
            {
                service.Dispose();
                // The settings are one shared instance, so the port is put back even when an
                // assertion fails.
                MobileSettings.Instance.FtpPortNumber = configuredPort;
            }
        }

        private static Logger Located(string macAddress, DiverNumber number, string location, DateTime? processed)
        {
            // The location code and last process time are the only fields step 1a's split reads in
            // this test.
            return new Logger(macAddress, number) { LocationCode = location, LastProcessTime = processed };
        }

        private static int Index(string battery, int signal, int correlation)
        {
            return FrmStep1a.GetImageIndex(Levels(battery, signal, correlation));
        }

        private static Logger Levels(string battery, int signal, int correlation)
        {
            // The gateway's readings; they have no public setter.
            var logger = new Logger("00-00-00-00-00-01", DiverNumber.Baro);
            typeof(Logger).GetProperty("BatteryVoltage").SetValue(logger, battery);
            typeof(Logger).GetProperty("SignalStrength").SetValue(logger, signal);
            typeof(Logger).GetProperty("CorrelationLevel").SetValue(logger, correlation);
            return logger;
        }
    }
}
