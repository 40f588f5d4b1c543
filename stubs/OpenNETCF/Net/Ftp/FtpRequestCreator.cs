// Stand-in for OpenNETCF.Net.Ftp.FtpRequestCreator (not served by any registry): registered for
// "ftp:" it makes OpenNETCF's FtpWebRequest, whose transfer the framework's own
// System.Net.FtpWebRequest carries out.
using System;
using System.Net;
using System.Reflection;

namespace OpenNETCF.Net.Ftp
{
    public class FtpRequestCreator : IWebRequestCreate
    {
        public WebRequest Create(Uri uri)
        {
            return new FtpWebRequest(uri);
        }

        /// <summary>
        /// The framework's FTP request for the URI. Once this creator is registered for "ftp:",
        /// WebRequest.Create hands every ftp URI back to it, so the framework's request is made
        /// through its own non-public constructor.
        /// </summary>
        internal static System.Net.FtpWebRequest CreateFrameworkRequest(Uri uri)
        {
            return (System.Net.FtpWebRequest)Activator.CreateInstance(typeof(System.Net.FtpWebRequest),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { uri }, null);
        }
    }
}
