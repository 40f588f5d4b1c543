// Stand-in for OpenNETCF.Threading.EventResetMode (not served by any registry): how an
// EventWaitHandle resets, with the framework's values.
namespace OpenNETCF.Threading
{
    public enum EventResetMode
    {
        ManualReset = 1
    }
}
