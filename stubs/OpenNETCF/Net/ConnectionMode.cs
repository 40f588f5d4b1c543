// Stand-in for OpenNETCF.Net.ConnectionMode (not served by any registry): whether
// ConnectionManager.Connect returns before or after the connection is made.
namespace OpenNETCF.Net
{
    public enum ConnectionMode
    {
        Synchronous,
        Asynchronous
    }
}
