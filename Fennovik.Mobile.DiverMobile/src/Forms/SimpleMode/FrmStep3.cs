/*
 * Uploads the queued .dat logger files to an FTP server and shows per-file status. The constructor
 * brings up a GPRS connection, starts an FTP connect and enables a one-second timer. On its first
 * tick the timer lists the queue folder and adds a status row for each file with a display name.
 * After a five-second wait it sends the files in the same order, updating each row and deleting
 * each file after its upload. GetFileName serves both the list build and the send loop, so both
 * skip the same files and row indexes stay aligned. The form refuses to close until the Close
 * button has run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Text;
using OpenNETCF.Net;
using OpenNETCF.Net.Ftp;
using Fennovik.Mobile.Communication;
using Fennovik.Mobile.DiverMobile.Control;
using Fennovik.Mobile.General;
using Timer = System.Windows.Forms.Timer;

namespace Fennovik.Mobile.DiverMobile.Forms.SimpleMode
{
    /// <summary>
    /// Form 3
    /// </summary>
    public sealed class FrmStep3 : Form
    {
        #region Variables
        private IContainer components;
        private Label lblStep3Title;
        private Panel pnlMain;
        private StatusListview statusListView;
        private OpenNETCF.Windows.Forms.ProgressBar2 pbMain;
        private Label lblInfo;
        private PictureBox pboBattery;
        private Button btnClose;

        /// <summary>
        /// FTP-client
        /// </summary>
        readonly FTP ftp;

        /// <summary>
        /// Timer whose first tick lists and sends the queued files, once the form is shown
        /// </summary>
        private readonly Timer _timer = new Timer();
        /// <summary>
        /// Set only by the Close button handler; FrmStep3_Closing cancels any close while it is
        /// false.
        /// </summary>
        private bool _closingAllowed;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public FrmStep3(Image batt):this()
        {
            pboBattery.Image = batt;
            pboBattery.Refresh();
        }

        public FrmStep3()
        {
            Text = MobileResourceManager.GetStringFromResource("MSG_APPLICATION_TITLE");
            InitializeComponent();

            // The result is ignored; a failure is logged inside, and the FTP connection attempt
            // follows regardless.
            ConnectToGprs();

            ftp = new FTP(MobileSettings.Instance.FtpHostName, MobileSettings.Instance.FtpPortNumber);
            // The connection is asynchronous, so the send loop checks IsConnected for every file.
            ftp.BeginConnect(MobileSettings.Instance.FtpUserName, MobileSettings.Instance.FtpPassword);
            ftp.Connected += Ftp_Connected;
            ftp.CommandSent += Ftp_CommandSent;
            ftp.ResponseReceived += Ftp_ResponseReceived;

            _timer.Tick += TimerTick;
            _timer.Interval = 1000;

            _timer.Enabled = true;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns null when the buffer holds fewer than 79 bytes (59 + 20), because BlockCopy then
        /// throws into the empty catch. The 20 bytes are decoded as Windows-1252 and trimmed.
        /// </summary>
        private string GetIdentificationCode(byte[] datFile)
        {
            string idCode = null;
            try
            {
                // Always set at position 59, length = 20
                var dest = new byte[20];
                Buffer.BlockCopy(datFile, 59, dest, 0, dest.Length);

                idCode = Encoding.GetEncoding(1252).GetString(dest, 0, dest.Length).Trim();
            }
            catch
            {
            }
            return idCode;
        }

        private void Ftp_Connected(FTP source)
        {
        }
        
        private void Ftp_CommandSent(FTP source, string request)
        {
        }

        private void Ftp_ResponseReceived(FTP source, FTPResponse Response)
        {
        }

        /// <summary>
        /// Send logger files to the ftp-location
        /// </summary>
        /// <param name="files"> </param>
        /// <returns></returns>
        private bool SendFilesToFtpLocation(string[] files)
        {

            try
            {
                // Returns false for a null or empty list; the caller ignores the result.
                if (files == null || files.Length == 0)
                {
                    return false;
                }

                int amount = 0;
                bool inRemoteDirectory = false;

                // The list row index is amount, the count of files listed before this one, as
                // BuildFtpFileList skips the same files.
                for (int i = 0; i < files.Length; i++)
                {
                    var fileString = files[i];
                    // A file without a display name advances neither the row index, the counter
                    // label nor the progress bar.
                    string fileName = GetFileName(fileString);
                    if (string.IsNullOrEmpty(fileName))
                        continue;

                    statusListView.ChangeListItem
                        (amount, ListviewImageIndex.Process, fileName);

                    try
                    {
                        if (ftp.IsConnected)
                        {
                            // The remote directory is entered once: a relative one would be
                            // taken from inside itself for every later file.
                            if (!inRemoteDirectory && !string.IsNullOrEmpty(MobileSettings.Instance.FtpRemoteDirectory))
                            {
                                ftp.ChangeDirectory(MobileSettings.Instance.FtpRemoteDirectory);
                                inRemoteDirectory = true;
                            }

                            // The using block closes the stream before the delete. The file is
                            // removed only after SendFile returns and its row shows Ok. With no
                            // connection, or after an exception, the file stays in the queue
                            // folder.
                            using (var file = File.OpenRead(fileString))
                            {
                                var fileInfo = new FileInfo(fileString);

                                ftp.SendFile(file, fileInfo.Name);
                            }

                            statusListView.ChangeListItem
                                (amount, ListviewImageIndex.Ok, fileName);

                            File.Delete(fileString); //Delete the file from the disk
                        }
                        else
                        {
                            statusListView.ChangeListItem(amount, ListviewImageIndex.Error, string.Format("{0} {1}", 
                                fileName, "no connection"));
                        }
                    }
                    catch (Exception ex)
                    {
                        statusListView.ChangeListItem(amount, ListviewImageIndex.Error, string.Format("{0} {1}",
                            fileName, ex.Message));
                    }
                    amount++;
                    // With five files that all have names, the label reads "3 / 5" after the
                    // third.
                    lblInfo.Text = string.Format("{0} / {1}", amount, files.Length);
                    lblInfo.Refresh();
                    pbMain.PerformStep();
                    pbMain.Update();
                }

                return true;
            }
            catch (Exception exc)
            {
                // Reached only by failures outside the per-file catch; these are logged and the
                // method returns false.
                Logging.Instance.LogToDatabase(exc, LogType.Fatal);
            }
            return false;
        }

        /// <summary>
        /// Reads the whole stream from position 0, whatever the current position, and restores that
        /// position in the finally. The 4096-byte buffer is probed for one more byte whenever it
        /// fills, and doubled if one exists. For a 5000-byte stream, reads fill 4096 bytes; the
        /// probe finds byte 4097, the buffer grows to 8192, and reading continues to 5000; the
        /// result is trimmed to 5000 bytes. For exactly 4096 bytes, the probe returns -1 and the
        /// next read asks for 0 bytes, so the loop ends and the buffer is returned without copying.
        /// </summary>
        public static byte[] ReadToEnd(Stream stream)
        {
            long originalPosition = stream.Position;
            stream.Position = 0;

            try
            {
                byte[] readBuffer = new byte[4096];

                int totalBytesRead = 0;
                int bytesRead;
                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    if (totalBytesRead == readBuffer.Length)
                    {
                        int nextByte = stream.ReadByte();
                        if (nextByte != -1)
                        {
                            byte[] temp = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                            Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                            readBuffer = temp;
                            totalBytesRead++;
                        }
                    }
                }

                byte[] buffer = readBuffer;
                if (readBuffer.Length != totalBytesRead)
                {
                    buffer = new byte[totalBytesRead];
                    Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
                }
                return buffer;
            }
            finally
            {
                stream.Position = originalPosition;
            }
        }

        /// <summary>
        /// Builds "serial [DXT]" or "serial [Diver]". It returns null when the file cannot be
        /// opened, is empty, yields no identification code, or yields no serial number.
        /// </summary>
        private string GetFileName(string fullPath)
        {
            FileStream f;
            try
            {
                f = File.Open(fullPath, System.IO.FileMode.Open);
            }
            catch
            {
                return null;
            }
            byte[] fileBytes = ReadToEnd(f);
            f.Close();
            if (fileBytes == null || fileBytes.Length == 0)
                return null;

            string idCode = GetIdentificationCode(fileBytes);

            string serialNumber = null;

            try
            {
                var fi = new FileInfo(fullPath);
                // Takes the text between the last '_' and the last '.', so "X_12345.dat" gives
                // "12345". With no '_', the serial is everything before the last '.'. A '.' before
                // the last '_' gives a negative length, which throws and leaves the serial null.
                serialNumber = fi.Name.Substring(fi.Name.LastIndexOf('_') + 1,
                    fi.Name.LastIndexOf('.') - (fi.Name.LastIndexOf('_') + 1));
            }
            catch { }

            if (string.IsNullOrEmpty(idCode) || string.IsNullOrEmpty(serialNumber))
                return null;

            // An identification code starting with DXT-BARO or PRESSURE is labelled DXT; any other
            // code is labelled Diver.
            var name = idCode.StartsWith("DXT-BARO") || idCode.StartsWith("PRESSURE")
                ? "DXT"
                : "Diver";

            return string.Format("{0} [{1}]", serialNumber, name);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Clicking the Close button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MnuQuitClick(object sender, EventArgs e)
        {
            try
            {
                // Errors while stopping the timer or disconnecting are logged, and closing is
                // still allowed.
                Cursor.Current = Cursors.Default;
                if (_timer != null)
                {
                    _timer.Enabled = false;
                    _timer.Dispose();
                }
                if (_timer != null)
                {
                    ftp.Connected -= Ftp_Connected;
                    ftp.ResponseReceived -= Ftp_ResponseReceived;
                    ftp.Disconnect();
                }
            }
            catch (Exception ec)
            {
                Logging.Instance.LogToDatabase(ec, LogType.Fatal);
            }
            // Must be set before DialogResult, because setting the result closes the form and the
            // Closing handler would otherwise cancel it.
            _closingAllowed = true;
            DialogResult = DialogResult.OK;
            
        }

        private void TimerTick(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            if (_timer != null)
                _timer.Enabled = false;

            try
            {
                // Only files ending in .dat are queued. Maximum counts all of them, including
                // files that later get no display name.
                var files = Directory.GetFiles(MobileSettings.Instance.QueueFolder, "*.dat");

                pbMain.Maximum = files.Length;
                pbMain.Step = 1;

                BuildFtpFileList(files);

                // The Close button stays disabled through the wait and the upload and is
                // re-enabled in the finally, whatever the outcome. Thread.Sleep blocks the UI
                // thread for the five seconds.
                btnClose.SetControlPropertyThreadSafe("Enabled", false);
                Thread.Sleep(5000);

                SendFilesToFtpLocation(files);
            }
            finally
            {
                btnClose.SetControlPropertyThreadSafe("Enabled", true);
                Cursor.Current = Cursors.Default;
            }
        }
        
        /// <summary>
        /// Adds one Blank row per named file, using the same order and skip rule as
        /// SendFilesToFtpLocation, whose row indexes depend on it.
        /// </summary>
        private void BuildFtpFileList(string[] files)
        {
            statusListView.Items.Clear();
            foreach (var fileString in files)
            {
                string fileName = GetFileName(fileString);
                if (!string.IsNullOrEmpty(fileName))
                {
                    statusListView.AddListItem(ListviewImageIndex.Blank, fileName);    
                }

            }
            statusListView.Refresh();
        }

        /// <summary>
        /// Connect to GPRS
        /// </summary>
        private static bool ConnectToGprs()
        {
            try
            {
                var cmgr = new ConnectionManager();

                // Get destinations
                DestinationInfoCollection dests = cmgr.EnumDestinations();
                // Picks the first destination whose description contains "internet", ignoring
                // case. If none matches, First throws, and the catch logs the exception and
                // returns false.
                DestinationInfo inetDest = dests.First(obj => obj.Description.IndexOf("internet",
                                                                             StringComparison.InvariantCultureIgnoreCase) != -1);

                if (inetDest != null)
                {
                    cmgr.Connect(inetDest.Guid, false, ConnectionMode.Synchronous);
                }
                // A synchronous connect, so the status read next reflects the attempt's result.
                return cmgr.Status == ConnectionStatus.Connected;
            }
            catch (Exception ec)
            {
                Logging.Instance.LogToDatabase(ec, LogType.Fatal);
            }	
            return false;
        }

        #endregion

        private void FrmStep3_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = !_closingAllowed;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(FrmStep3));
            pbMain = new OpenNETCF.Windows.Forms.ProgressBar2();
            lblInfo = new Label();
            lblStep3Title = new Label();
            pnlMain = new Panel();
            btnClose = new Button();
            statusListView = new StatusListview();
            pboBattery = new PictureBox();
            pnlMain.SuspendLayout();
            SuspendLayout();
            // 
            // pbMain
            // 
            resources.ApplyResources(pbMain, "pbMain");
            pbMain.BackColor = SystemColors.Control;
            pbMain.BarColor = SystemColors.Highlight;
            pbMain.BorderStyle = BorderStyle.FixedSingle;
            pbMain.ForeColor = SystemColors.Control;
            pbMain.Name = "pbMain";
            // 
            // lblInfo
            // 
            resources.ApplyResources(lblInfo, "lblInfo");
            lblInfo.Name = "lblInfo";
            // 
            // lblStep3Title
            // 
            resources.ApplyResources(lblStep3Title, "lblStep3Title");
            lblStep3Title.Name = "lblStep3Title";
            // 
            // pnlMain
            // 
            pnlMain.Controls.Add(btnClose);
            pnlMain.Controls.Add(lblInfo);
            pnlMain.Controls.Add(pbMain);
            pnlMain.Controls.Add(statusListView);
            pnlMain.Controls.Add(lblStep3Title);
            pnlMain.Controls.Add(pboBattery);
            resources.ApplyResources(pnlMain, "pnlMain");
            pnlMain.Name = "pnlMain";
            // 
            // btnClose
            // 
            resources.ApplyResources(btnClose, "btnClose");
            btnClose.Name = "btnClose";
            btnClose.Click += MnuQuitClick;
            // 
            // statusListView
            // 
            resources.ApplyResources(statusListView, "statusListview1");
            statusListView.HeaderStyle = ColumnHeaderStyle.None;
            statusListView.Name = "statusListview1";
            // 
            // pboBattery
            // 
            resources.ApplyResources(pboBattery, "pboBattery");
            pboBattery.Name = "pboBattery";
            // 
            // FrmStep3
            // 
            AutoScaleDimensions = new SizeF(192F, 192F);
            AutoScaleMode = AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            Controls.Add(pnlMain);
            KeyPreview = true;
            MinimizeBox = false;
            Name = "FrmStep3";
            Closing += FrmStep3_Closing;
            pnlMain.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
