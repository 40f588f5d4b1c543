/*
 * Runs step 3 from step 1a against the FTP server fixture and checks what reaches the server and
 * what is left in the queue. Files are put in the queue with Ui.QueueDataFile, and Ui.VisitStep3
 * returns the rows the step shows for them. The first test expects an emptied queue,
 * byte-identical copies on the server and the FTP button switched off. The second sends into a
 * directory named relative to the server's root and leaves a zero-length queue file where it is.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Fennovik.Mobile.Communication;
using Fennovik.Mobile.DiverMobile.Forms.SimpleMode;
using Fennovik.Mobile.General;
using Fennovik.Mobile.Tests;
using Xunit;

namespace Fennovik.Mobile.DiverMobile.Tests
{
    public class Step3Tests : IClassFixture<FtpServerFixture>
    {
        private readonly FtpServerFixture _server;

        public Step3Tests(FtpServerFixture server)
        {
            _server = server;
            Ui.StartAfresh();
        }

        [Fact]
        public void Step3SendsTheQueuedFilesAndFtpGoesOffWithTheQueueEmpty()
        {
            string diver = Ui.QueueDataFile("North", "DIV00001", "DIVER");
            string dxt = Ui.QueueDataFile("North", "DXT00001", "DXT-BARO");
            // The content is read now, because a sent file leaves the queue.
            byte[] content = File.ReadAllBytes(diver);
            var service = new MobileService();
            var shown = Ui.ShowDialog(() => new FrmStep1a(service));
            var step1a = Ui.WaitFor<FrmStep1a>();

            Assert.Equal(new[] { "DIV00001 [Diver] Ok", "DXT00001 [DXT] Ok" }, Ui.VisitStep3(step1a).OrderBy(row => row));
            Assert.Empty(Directory.GetFiles(MobileSettings.Instance.QueueFolder));
            // The slashes are trimmed so that Path.Combine does not treat the configured directory
            // as rooted and drop the server folder.
            string remote = Path.Combine(_server.RootFolder, MobileSettings.Instance.FtpRemoteDirectory.Trim('/'));
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(remote, Path.GetFileName(diver))));
            Assert.True(File.Exists(Path.Combine(remote, Path.GetFileName(dxt))));
            // With the queue empty there is nothing for the FTP button to send.
            Assert.False(Ui.Enabled(step1a, "btnFTP"));

            Ui.Click(step1a, "btnQuit");
            Ui.Answer("OK");
            Assert.Equal(DialogResult.Abort, Ui.Result(shown));
            service.Dispose();
        }

        [Fact]
        public void Step3MarksEachListedFileInItsRowAndSendsAllIntoARelativeDirectory()
        {
            // An empty file is left out of the list; the remote directory is given relative to the
            // login folder.
            string configured = MobileSettings.Instance.FtpRemoteDirectory;
            MobileSettings.Instance.FtpRemoteDirectory = "relative";
            // The folder is created under the server's root first, since that is where the
            // relative directory resolves.
            string remote = Directory.CreateDirectory(Path.Combine(_server.RootFolder, "relative")).FullName;
            string empty = Path.Combine(MobileSettings.Instance.QueueFolder, "Empty.dat");
            File.WriteAllBytes(empty, new byte[0]);
            string diver = Ui.QueueDataFile("North", "DIV00001", "DIVER");
            string dxt = Ui.QueueDataFile("North", "DXT00001", "DXT-BARO");
            var service = new MobileService();
            try
            {
                var shown = Ui.ShowDialog(() => new FrmStep1a(service));
                var step1a = Ui.WaitFor<FrmStep1a>();

                Assert.Equal(new[] { "DIV00001 [Diver] Ok", "DXT00001 [DXT] Ok" }, Ui.VisitStep3(step1a).OrderBy(row => row));
                // Only the empty file remains, because it was neither listed nor sent.
                Assert.Equal(new[] { empty }, Directory.GetFiles(MobileSettings.Instance.QueueFolder));
                Assert.True(File.Exists(Path.Combine(remote, Path.GetFileName(diver))));
                Assert.True(File.Exists(Path.Combine(remote, Path.GetFileName(dxt))));

                Ui.Click(step1a, "btnQuit");
                Ui.Answer("OK");
                Assert.Equal(DialogResult.Abort, Ui.Result(shown));
            }
            finally
            {
                service.Dispose();
                // This shared setting is restored even when an assertion fails.
                MobileSettings.Instance.FtpRemoteDirectory = configured;
            }
        }
    }
}
