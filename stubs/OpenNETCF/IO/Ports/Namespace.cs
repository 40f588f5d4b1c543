// Stand-in for the OpenNETCF.IO.Ports namespace (not served by any registry): MobileService names
// it in a using directive and uses nothing from it; a namespace exists only through a type in it.
namespace OpenNETCF.IO.Ports
{
    internal static class Namespace
    {
    }
}
