// Stand-in for OpenNETCF.Net.Ftp.FTPResponse (not served by any registry): the server's answer to
// a command, passed with FTP.ResponseReceived. The callers read nothing from it.
namespace OpenNETCF.Net.Ftp
{
    public class FTPResponse
    {
        internal FTPResponse()
        {
        }
    }
}
