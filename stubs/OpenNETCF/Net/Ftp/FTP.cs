// Stand-in for OpenNETCF.Net.Ftp.FTP (not served by any registry), the FTP client the handheld
// program drives. Each command is carried out by a request of the framework's own
// System.Net.FtpWebRequest, which logs in for itself; this client keeps the login and the current
// remote directory between them.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace OpenNETCF.Net.Ftp
{
    public delegate void FTPConnectedHandler(FTP source);

    public delegate void FTPCommandSentHandler(FTP source, string command);

    public delegate void FTPResponseReceivedHandler(FTP source, FTPResponse response);

    public class FTP
    {
        private readonly string _host;
        private readonly int _port;
        private NetworkCredential _credentials;
        private string _directory = "/";

        public FTP(string host, int port)
        {
            _host = host;
            _port = port;
        }

        public event FTPConnectedHandler Connected;
        public event FTPCommandSentHandler CommandSent;
        public event FTPResponseReceivedHandler ResponseReceived;

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Logs in on a pool thread. When the server accepts the login, IsConnected turns true and
        /// Connected is raised; a refused login leaves the client unconnected.
        /// </summary>
        public void BeginConnect(string user, string password)
        {
            _credentials = new NetworkCredential(user, password);
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    Execute(WebRequestMethods.Ftp.PrintWorkingDirectory, _directory, null);
                }
                catch (WebException)
                {
                    return;
                }
                IsConnected = true;
                if (Connected != null)
                    Connected(this);
            });
        }

        /// <summary>
        /// A directory starting with '/' is taken from the root, any other from the current
        /// directory. Throws a WebException when the server has no such directory.
        /// </summary>
        public void ChangeDirectory(string directory)
        {
            string path = directory.StartsWith("/") ? directory : _directory + directory;
            if (!path.EndsWith("/"))
                path += "/";

            Execute(WebRequestMethods.Ftp.ListDirectory, path, null);
            _directory = path;
        }

        /// <summary>
        /// Stores the stream's content as the named file in the current directory.
        /// </summary>
        public void SendFile(Stream stream, string remoteFileName)
        {
            Execute(WebRequestMethods.Ftp.UploadFile, _directory + remoteFileName, stream);
        }

        public void Disconnect()
        {
            IsConnected = false;
        }

        private void Execute(string method, string path, Stream upload)
        {
            var request = FtpRequestCreator.CreateFrameworkRequest(new UriBuilder("ftp", _host, _port, path).Uri);
            request.Credentials = _credentials;
            request.Method = method;

            if (CommandSent != null)
                CommandSent(this, method + " " + path);

            if (upload != null)
            {
                using (Stream requestStream = request.GetRequestStream())
                {
                    upload.CopyTo(requestStream);
                }
            }
            request.GetResponse().Close();

            if (ResponseReceived != null)
                ResponseReceived(this, new FTPResponse());
        }
    }
}
