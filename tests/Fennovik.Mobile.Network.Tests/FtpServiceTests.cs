/*
 * Tests FtpService uploads against the pyftpdlib server of FtpServerFixture, one server for the
 * whole class, by reading the files back from the folder it serves. Each test instance writes its
 * local files to a fresh folder. On success the service is expected to delete the local copy, and
 * on failure the copy stays. The served folder is shared by all the tests in the class, so each
 * test uses file names of its own.
 */
using System;
using System.IO;
using System.Net;
using Fennovik.Mobile.Communication;
using Fennovik.Mobile.Tests;
using Xunit;

namespace Fennovik.Mobile.Network.Tests
{
    public class FtpServiceTests : IClassFixture<FtpServerFixture>, IDisposable
    {
        /// <summary>
        /// This path is relative to the served root, and an empty remote dir puts files in the root
        /// itself.
        /// </summary>
        private const string RemoteDir = "upload";
        private readonly FtpServerFixture _server;
        private readonly string _localDir = Path.Combine(Path.GetTempPath(), "ftplocal-" + Guid.NewGuid().ToString("N"));

        public FtpServiceTests(FtpServerFixture server)
        {
            _server = server;
            Directory.CreateDirectory(_localDir);
            // Every test creates this again, and CreateDirectory does nothing if an earlier test
            // already made it.
            Directory.CreateDirectory(Path.Combine(_server.RootFolder, RemoteDir));
        }

        public void Dispose()
        {
            Directory.Delete(_localDir, true);
        }

        private FtpService Service(string remoteDir, string password)
        {
            // The service takes host and port as one "host:port" string.
            return new FtpService(_server.Host + ":" + _server.Port, remoteDir, _server.UserName, password);
        }

        private string LocalFile(string name, string content)
        {
            string path = Path.Combine(_localDir, name);
            File.WriteAllText(path, content);
            return path;
        }

        private string Remote(params string[] parts)
        {
            // Reads a file as the server stored it, straight from the served folder on disk.
            return File.ReadAllText(Path.Combine(_server.RootFolder, Path.Combine(parts)));
        }

        [Fact]
        public void UploadFilePutsTheFileInTheRemoteDirOrTheRootAndDeletesIt()
        {
            string first = LocalFile("A_1.DAT", new string('x', 5000));
            string second = LocalFile("B_2.DAT", "second");

            // A 5000-character file checks that longer content arrives complete, not only a short
            // one.
            Assert.True(Service(RemoteDir, _server.Password).UploadFile(first));
            Assert.True(Service("", _server.Password).UploadFile(second));

            Assert.Equal(new string('x', 5000), Remote(RemoteDir, "A_1.DAT"));
            Assert.Equal("second", Remote("B_2.DAT"));
            Assert.False(File.Exists(first));
            Assert.False(File.Exists(second));
        }

        [Fact]
        public void UploadDirectoryPutsEveryFileOnTheServerAndEmptiesTheFolder()
        {
            LocalFile("C_3.DAT", "third");
            LocalFile("D_4.DAT", "fourth");

            Assert.True(Service(RemoteDir, _server.Password).UploadDirectory(_localDir));

            Assert.Equal("third", Remote(RemoteDir, "C_3.DAT"));
            Assert.Equal("fourth", Remote(RemoteDir, "D_4.DAT"));
            Assert.Empty(Directory.GetFiles(_localDir));
        }

        [Fact]
        public void UploadDirectoryRefusesAMissingOrEmptyFolder()
        {
            var service = Service(RemoteDir, _server.Password);

            Assert.Throws<FileNotFoundException>(() => service.UploadDirectory(Path.Combine(_localDir, "missing")));
            // An existing folder with no files is refused the same way as a missing one.
            Assert.Throws<FileNotFoundException>(() => service.UploadDirectory(_localDir));
        }

        [Fact]
        public void UploadMultipleFilesStopsAtTheFirstFailureAfterDeletingWhatWasSent()
        {
            string sent = LocalFile("E_5.DAT", "fifth");
            string left = LocalFile("F_6.DAT", "sixth");

            // The middle path does not exist. The first file is sent and deleted, then the
            // exception stops the loop, so the third is neither sent nor deleted.
            Assert.Throws<FileNotFoundException>(() => Service(RemoteDir, _server.Password)
                .UploadMultipleFiles(new[] { sent, Path.Combine(_localDir, "gone.DAT"), left }));

            Assert.Equal("fifth", Remote(RemoteDir, "E_5.DAT"));
            Assert.False(File.Exists(sent));
            Assert.True(File.Exists(left));
            Assert.False(File.Exists(Path.Combine(_server.RootFolder, RemoteDir, "F_6.DAT")));
        }

        [Fact]
        public void UploadFileWithAWrongPasswordThrowsAndKeepsTheFile()
        {
            string file = LocalFile("G_7.DAT", "seventh");

            // The server refuses the login, which reaches the caller as a WebException before any
            // file is deleted.
            Assert.Throws<WebException>(() => Service(RemoteDir, "wrong").UploadFile(file));

            Assert.True(File.Exists(file));
            Assert.False(File.Exists(Path.Combine(_server.RootFolder, RemoteDir, "G_7.DAT")));
        }
    }
}
