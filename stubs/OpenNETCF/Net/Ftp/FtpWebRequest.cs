// Stand-in for OpenNETCF.Net.Ftp.FtpWebRequest (not served by any registry): an FTP request made
// by FtpRequestCreator and carried out by the framework's System.Net.FtpWebRequest.
using System;
using System.IO;
using System.Net;

namespace OpenNETCF.Net.Ftp
{
    public class FtpWebRequest : WebRequest
    {
        private readonly System.Net.FtpWebRequest _request;

        internal FtpWebRequest(Uri uri)
        {
            _request = FtpRequestCreator.CreateFrameworkRequest(uri);
        }

        public override ICredentials Credentials
        {
            get { return _request.Credentials; }
            set { _request.Credentials = value; }
        }

        public override string Method
        {
            get { return _request.Method; }
            set { _request.Method = value; }
        }

        public override long ContentLength
        {
            get { return _request.ContentLength; }
            set { _request.ContentLength = value; }
        }

        /// <summary>
        /// Logs in and starts the command; closing the returned stream ends the transfer and throws
        /// when the server does not confirm it.
        /// </summary>
        public override Stream GetRequestStream()
        {
            return new RequestStream(_request);
        }

        /// <summary>
        /// The server's reply to the command; a refused command throws a WebException.
        /// </summary>
        public override WebResponse GetResponse()
        {
            return _request.GetResponse();
        }

        private sealed class RequestStream : Stream
        {
            private readonly System.Net.FtpWebRequest _request;
            private Stream _stream;

            public RequestStream(System.Net.FtpWebRequest request)
            {
                _request = request;
                _stream = request.GetRequestStream();
            }

            public override bool CanRead { get { return false; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            public override long Length { get { throw new NotSupportedException(); } }

            public override long Position
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                _stream.Write(buffer, offset, count);
            }

            public override void Flush()
            {
                _stream.Flush();
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }

            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && _stream != null)
                {
                    _stream.Close();
                    _stream = null;
                    // The server's final reply; a refused transfer throws a WebException here.
                    _request.GetResponse().Close();
                }
                base.Dispose(disposing);
            }
        }
    }
}
