// Stand-in for OpenNETCF.Net.ConnectionStatus (not served by any registry): the state of the
// handheld's connection manager.
namespace OpenNETCF.Net
{
    public enum ConnectionStatus
    {
        Disconnected,
        Connected
    }
}
