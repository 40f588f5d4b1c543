using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using OpenNETCF.Net.Ftp;
using FtpWebRequest = OpenNETCF.Net.Ftp.FtpWebRequest;

namespace Fennovik.Mobile.Communication
{
    public class FtpService : NetworkConnection
    {
        public string Hostname { get; set; }
        public string RemoteDir { get; set; }
        public ICredentials Credentials { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public FtpService(string hostname, string remoteDir, string username, string password)
        {
            Hostname = hostname;
            RemoteDir = remoteDir;

            Username = username;
            Password = password;

            // Built once here, so setting Username or Password later does not change Credentials.
            Credentials = new NetworkCredential(Username, Password);
        }

        public bool UploadFile(string localFile)
        {
            var bytesBuffer = new byte[2048];
            string fileName = Path.GetFileName(localFile);

            FtpWebRequest req;
            var requestCreator = new FtpRequestCreator();

            // Registers the OpenNETCF creator for "ftp:" on every call, so the casts below receive
            // its FtpWebRequest.
            WebRequest.RegisterPrefix("ftp:", requestCreator);

            if (string.IsNullOrEmpty(RemoteDir))
                req = (FtpWebRequest)WebRequest.Create(string.Format("ftp://{0}/{1}", Hostname, fileName));
            else
                req = (FtpWebRequest)WebRequest.Create(string.Format("ftp://{0}/{1}/{2}", Hostname, RemoteDir, fileName));

            req.Credentials = Credentials;
            req.Method = "STOR";

            using (FileStream stream = new FileStream(localFile, FileMode.Open, FileAccess.Read))
            {
                req.ContentLength = stream.Length;
                using (Stream requestStream = req.GetRequestStream())
                {
                    var readLength = stream.Read(bytesBuffer, 0, 2048);
                    while (readLength != 0)
                    {
                        requestStream.Write(bytesBuffer, 0, readLength);
                        readLength = stream.Read(bytesBuffer, 0, 2048);
                    }
                }
            }

            // The server's reply to the stored file; a refused or failed store throws here.
            req.GetResponse().Close();

            // The local file is deleted only after the whole file has been written and the server
            // has confirmed it. Any failure before this throws and leaves the file on the device.
            // This method never returns false.
            File.Delete(localFile);

            return true;
        }

        public bool UploadMultipleFiles(string[] files)
        {
            // An empty array returns true. An exception stops the remaining uploads, and files
            // sent before it are already deleted.
            return files.All(UploadFile);
        }

        /// <summary>
        /// Takes all files in directory and tries to upload them to FTP server
        /// </summary>
        /// <param name="localDir">Directory containing files for FTP upload</param>
        public bool UploadDirectory(string localDir)
        {

            if (!Directory.Exists(localDir))
                throw new FileNotFoundException(string.Format("Directory '{0}' does not exist!", localDir));

            var files = Directory.GetFiles(localDir);

            // An empty folder throws rather than returning true.
            if (files == null || files.Length == 0)
                throw new FileNotFoundException(string.Format("No files were found in folder {0}", localDir));

            return UploadMultipleFiles(files);
        }
    }
}
