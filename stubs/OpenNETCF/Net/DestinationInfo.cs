// Stand-in for OpenNETCF.Net.DestinationInfo (not served by any registry): a network the
// handheld's connection manager can connect to.
using System;

namespace OpenNETCF.Net
{
    public class DestinationInfo
    {
        internal DestinationInfo(Guid guid, string description)
        {
            Guid = guid;
            Description = description;
        }

        public Guid Guid { get; private set; }

        public string Description { get; private set; }
    }
}
