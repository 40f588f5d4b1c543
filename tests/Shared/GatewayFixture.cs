using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Fennovik.Mobile.General;

namespace Fennovik.Mobile.Tests
{
    /// <summary>
    /// The gateway stand-in (stubs/Gateway) for a test run: socat links a pty pair in the working
    /// directory, Config.xml's PortName and the same name with "Far" after it, and Gateway.exe
    /// (beside the tests) serves the loggers of the data file loggers.txt at the far end. The lines
    /// the gateway writes about what it did are kept in Records. Both are stopped on dispose.
    /// </summary>
    public class GatewayFixture : IDisposable
    {
        public const string DataFileName = "loggers.txt";

        private readonly Process _socat;
        private readonly Process _gateway;
        private readonly List<string> _records = new List<string>();
        private readonly string _nearEnd;
        private readonly string _farEnd;

        public GatewayFixture()
        {
            _nearEnd = Path.GetFullPath(MobileSettings.Instance.PortName);
            _farEnd = _nearEnd + "Far";
            File.Delete(_nearEnd);
            File.Delete(_farEnd);

            _socat = Start("socat", string.Format("pty,raw,echo=0,link=\"{0}\" pty,raw,echo=0,link=\"{1}\"", _nearEnd, _farEnd));
            if (!WaitFor(() => File.Exists(_nearEnd) && File.Exists(_farEnd)))
            {
                kill(_socat.Id, 15);
                throw new InvalidOperationException("socat did not link the pty pair: " + _socat.StandardError.ReadToEnd());
            }

            var folder = AppDomain.CurrentDomain.BaseDirectory;
            _gateway = Start("mono", string.Format("\"{0}\" \"{1}\" \"{2}\"",
                Path.Combine(folder, "Gateway.exe"), Path.Combine(folder, DataFileName), _farEnd));
            _gateway.OutputDataReceived += (sender, e) =>
            {
                if (e.Data != null)
                    lock (_records) _records.Add(e.Data);
            };
            _gateway.BeginOutputReadLine();
            if (!WaitForRecord(r => r.StartsWith("ready")))
            {
                Stop();
                throw new InvalidOperationException("The gateway stand-in did not start: " + _gateway.StandardError.ReadToEnd());
            }
        }

        /// <summary>
        /// What the gateway did so far, one line each, e.g. "applied key=... network=12-34 wakeup=3",
        /// "started 00-11-22-33-44-55-66-01 0", "slot open ...", "transparent on".
        /// </summary>
        public string[] Records
        {
            get { lock (_records) return _records.ToArray(); }
        }

        /// <summary>
        /// Waits up to five seconds for a record line that matches, among those after the first
        /// <paramref name="from"/> lines.
        /// </summary>
        public bool WaitForRecord(Func<string, bool> match, int from = 0)
        {
            return WaitFor(() => Records.Skip(from).Any(match));
        }

        public void Dispose()
        {
            Stop();
            _gateway.Dispose();
            _socat.Dispose();
        }

        private void Stop()
        {
            if (!_gateway.HasExited)
                _gateway.Kill();
            _gateway.WaitForExit();
            // SIGTERM lets socat remove its links.
            kill(_socat.Id, 15);
            _socat.WaitForExit();
        }

        private static Process Start(string program, string arguments)
        {
            return Process.Start(new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
        }

        private static bool WaitFor(Func<bool> condition)
        {
            for (var attempt = 0; attempt < 100; attempt++)
            {
                if (condition())
                    return true;
                Thread.Sleep(50);
            }
            return false;
        }

        [DllImport("libc")]
        private static extern int kill(int pid, int signal);
    }
}
