// Stand-in for OpenNETCF.Configuration (not served by any registry): the application's settings
// come from the framework's own configuration.
using System.Collections.Specialized;

namespace OpenNETCF.Configuration
{
    public static class ConfigurationSettings
    {
        public static NameValueCollection AppSettings
        {
            get { return System.Configuration.ConfigurationManager.AppSettings; }
        }
    }
}
