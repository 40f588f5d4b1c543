// Stand-in for OpenNETCF.Net.ConnectionManager (not served by any registry), which drives the
// connection manager of the handheld's OS (GPRS, Wi-Fi, cradle). Here the network is the
// machine's own and always there: the manager knows one destination, "The Internet", connects to
// it when asked, fails any other destination, and disconnects on request, changing Status and
// raising the events as the handheld's would.
using System;
using System.Threading;

namespace OpenNETCF.Net
{
    public delegate void ConnectionStateChangedHandler(object sender, ConnectionStatus newStatus);

    public class ConnectionManager
    {
        private static readonly DestinationInfo Internet =
            new DestinationInfo(new Guid("7e1c1682-308f-4c4d-8bf6-b790212d6891"), "The Internet");

        public event EventHandler Connected;
        public event EventHandler ConnectionFailed;
        public event EventHandler Disconnected;
        public event ConnectionStateChangedHandler ConnectionStateChanged;

        public ConnectionStatus Status { get; private set; }

        public DestinationInfoCollection EnumDestinations()
        {
            return new DestinationInfoCollection(new[] { Internet });
        }

        /// <summary>
        /// Every URL is reached through the one destination.
        /// </summary>
        public Guid MapUrl(string url)
        {
            return Internet.Guid;
        }

        /// <summary>
        /// Synchronous connects before returning; Asynchronous returns at once and connects on a
        /// pool thread, raising the events there.
        /// </summary>
        public void Connect(Guid destinationGuid, bool exclusive, ConnectionMode mode)
        {
            if (mode == ConnectionMode.Synchronous)
                Establish(destinationGuid);
            else
                ThreadPool.QueueUserWorkItem(state => Establish(destinationGuid));
        }

        public void RequestDisconnect()
        {
            if (Status != ConnectionStatus.Connected)
                return;

            ChangeStatus(ConnectionStatus.Disconnected);
            if (Disconnected != null)
                Disconnected(this, EventArgs.Empty);
        }

        private void Establish(Guid destinationGuid)
        {
            if (destinationGuid != Internet.Guid)
            {
                if (ConnectionFailed != null)
                    ConnectionFailed(this, EventArgs.Empty);
                return;
            }

            ChangeStatus(ConnectionStatus.Connected);
            if (Connected != null)
                Connected(this, EventArgs.Empty);
        }

        private void ChangeStatus(ConnectionStatus status)
        {
            if (Status == status)
                return;

            Status = status;
            if (ConnectionStateChanged != null)
                ConnectionStateChanged(this, status);
        }
    }
}
