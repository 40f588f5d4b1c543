// Stand-in for OpenNETCF.Timers.Timer2 (not served by any registry): the framework's
// System.Timers.Timer does the work, raising Elapsed on a pool thread every Interval milliseconds
// while enabled.
using System;

namespace OpenNETCF.Timers
{
    public class Timer2 : IDisposable
    {
        private readonly System.Timers.Timer _timer = new System.Timers.Timer();

        public Timer2()
        {
            _timer.Elapsed += (sender, e) =>
            {
                var handler = Elapsed;
                if (handler != null)
                    handler(this, new ElapsedEventArgs(e.SignalTime));
            };
        }

        public event ElapsedEventHandler Elapsed;

        /// <summary>
        /// Milliseconds between two Elapsed events.
        /// </summary>
        public double Interval
        {
            get { return _timer.Interval; }
            set { _timer.Interval = value; }
        }

        public bool Enabled
        {
            get { return _timer.Enabled; }
            set { _timer.Enabled = value; }
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
