// Stand-in for OpenNETCF.Threading.EventWaitHandle (not served by any registry): the framework's
// own System.Threading.EventWaitHandle does the work.
namespace OpenNETCF.Threading
{
    public class EventWaitHandle : System.Threading.EventWaitHandle
    {
        public EventWaitHandle(bool initialState, EventResetMode mode)
            : base(initialState, (System.Threading.EventResetMode)mode)
        {
        }
    }
}
