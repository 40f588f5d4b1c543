/*
 * Starts pyftpdlib on a free port before the tests of a class and points the FtpPortNumber setting
 * at it, so code that reads the port from settings talks to this server. The constructor picks the
 * port, starts the process, collects its output and waits until a TCP connection succeeds. Only
 * then is the setting changed, so a failed start leaves Config.xml as it was. Dispose restores the
 * port, stops the server and removes the served folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Fennovik.Mobile.General;

namespace Fennovik.Mobile.Tests
{
    /// <summary>
    /// An FTP server on this machine for one test class: Debian's python3-pyftpdlib on the host,
    /// user and password of Config.xml, on a free port that it writes to the FtpPortNumber setting
    /// (given back on dispose), serving a fresh folder that holds the FtpRemoteDirectory.
    /// </summary>
    public sealed class FtpServerFixture : IDisposable
    {
        private readonly Process _server;
        /// <summary>
        /// Collects the server's standard output and error lines, which the reader threads deliver,
        /// hence the lock. The text becomes the message when the start fails.
        /// </summary>
        private readonly StringBuilder _log = new StringBuilder();
        private readonly int _configuredPort;

        public FtpServerFixture()
        {
            var settings = MobileSettings.Instance;
            Host = settings.FtpHostName;
            UserName = settings.FtpUserName;
            Password = settings.FtpPassword;
            RootFolder = Path.Combine(Path.GetTempPath(), "ftproot-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(RootFolder, settings.FtpRemoteDirectory.Trim('/')));

            // Port 0 lets the system pick a free port on the host's first address, and the
            // listener is stopped again so the server can bind that port.
            var listener = new TcpListener(Dns.GetHostAddresses(Host)[0], 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // The pyftpdlib options are: -i the address, -p the port, -u and -P the login, -d the
            // folder served as root, and -w write access for the user.
            _server = new Process
            {
                StartInfo = new ProcessStartInfo("/usr/bin/python3",
                    string.Format("-m pyftpdlib -i {0} -p {1} -u {2} -P {3} -d \"{4}\" -w", Host, Port, UserName, Password, RootFolder))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                }
            };
            _server.OutputDataReceived += (s, e) => { lock (_log) _log.AppendLine(e.Data); };
            _server.ErrorDataReceived += (s, e) => { lock (_log) _log.AppendLine(e.Data); };
            _server.Start();
            _server.BeginOutputReadLine();
            _server.BeginErrorReadLine();
            WaitUntilListening();

            _configuredPort = settings.FtpPortNumber;
            settings.FtpPortNumber = Port;
        }

        public string Host { get; private set; }
        public int Port { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }

        /// <summary>
        /// The folder the server serves as "/".
        /// </summary>
        public string RootFolder { get; private set; }

        private void WaitUntilListening()
        {
            // Tries up to 100 times, 100 ms apart (about ten seconds), and ends early if the
            // process has quit.
            for (int attempt = 0; attempt < 100 && !_server.HasExited; attempt++)
            {
                try
                {
                    using (new TcpClient(Host, Port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            if (!_server.HasExited)
                _server.Kill();
            lock (_log)
                throw new InvalidOperationException("The FTP server did not start: " + _log);
        }

        public void Dispose()
        {
            MobileSettings.Instance.FtpPortNumber = _configuredPort;
            if (!_server.HasExited)
                _server.Kill();
            _server.WaitForExit();
            _server.Dispose();
            Directory.Delete(RootFolder, true);
        }
    }
}
