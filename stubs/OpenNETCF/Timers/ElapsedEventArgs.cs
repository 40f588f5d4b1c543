// Stand-in for OpenNETCF.Timers.ElapsedEventArgs and ElapsedEventHandler (not served by any
// registry): what a Timer2 passes when its interval elapsed.
using System;

namespace OpenNETCF.Timers
{
    public delegate void ElapsedEventHandler(object sender, ElapsedEventArgs e);

    public class ElapsedEventArgs : EventArgs
    {
        public ElapsedEventArgs(DateTime signalTime)
        {
            SignalTime = signalTime;
        }

        public DateTime SignalTime { get; private set; }
    }
}
