// Stand-in for OpenNETCF.Net.DestinationInfoCollection (not served by any registry): the
// destinations the connection manager knows.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace OpenNETCF.Net
{
    public class DestinationInfoCollection : ReadOnlyCollection<DestinationInfo>
    {
        internal DestinationInfoCollection(IList<DestinationInfo> destinations)
            : base(destinations)
        {
        }
    }
}
