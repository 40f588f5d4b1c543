using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Fennovik.Mobile.Communication;
using Fennovik.Mobile.DiverMobile.Control;
using Fennovik.Mobile.General;
using Timer = System.Windows.Forms.Timer;

namespace Fennovik.Mobile.DiverMobile.Forms.SimpleMode
{
    /// <summary>
    /// Step 1: scans for loggers in a wake-up session and reads the information of each one found,
    /// then leads on to steps 1a and 2; a rescan from either starts the scan again.
    /// </summary>
    public sealed class FrmStep1 : Form
    {
        #region Variables
        private Panel pnlMain;
        private Label lblTitle;
        private PictureBox pboDiverGateBatt;
        private StatusListview lstLoggers;
        private Label lblStatus;
        private OpenNETCF.Windows.Forms.ProgressBar2 pbMain;
        private Label lblInfo;

        private readonly MobileService _mobileService;
        private readonly Timer _timer = new Timer();
        private readonly Timer _countDownTimer = new Timer();
        private readonly int _duration = MobileSettings.Instance.Step1Duration;
        private int _count;
        private Thread _scanThread;
        private bool _closingAllowed;

        /// <summary>
        /// When set, creates the step shown after the scan in place of steps 1a and 2 (the DXT
        /// start program's step 1a); Retry from it scans again.
        /// </summary>
        public static Func<MobileService, Image, Form> NextStep;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public FrmStep1(MobileService mobileService, Image battery)
        {
            InitializeComponent();

            _mobileService = mobileService;
            Text = MobileResourceManager.GetStringFromResource("MSG_APPLICATION_TITLE");
            pboDiverGateBatt.Image = battery;

            // The scan starts from the first tick, once the form is on screen.
            _timer.Tick += TimerTick;
            _timer.Interval = 1000;
            _timer.Enabled = true;

            _countDownTimer.Tick += CountDownTimerTick;
            _countDownTimer.Interval = 1000;
        }
        #endregion

        #region Private Methods

        private void StartScan()
        {
            lstLoggers.Items.Clear();
            lblStatus.Text = string.Empty;
            lblInfo.Text = string.Empty;
            _count = 0;
            pbMain.Value = 0;
            pbMain.Step = 1;
            pbMain.Maximum = _duration;
            _countDownTimer.Enabled = true;

            _mobileService.GatewayLoggerDetected += MobileServiceGatewayLoggerDetected;
            _mobileService.GatewayErrorReceived += MobileServiceGatewayErrorReceived;

            // StartWakeUpSession blocks until the session ends, so the scan runs off the UI thread.
            _scanThread = new Thread(Scan) { IsBackground = true };
            _scanThread.Start();
        }

        /// <summary>
        /// Runs on the scan thread: the wake-up session, then the information of every detected
        /// logger, one MAC address at a time; step 1a follows on the UI thread.
        /// </summary>
        private void Scan()
        {
            try
            {
                if (!_mobileService.IsInTransparantMode)
                {
                    _mobileService.StartTransparantMode();
                }
                _mobileService.StartWakeUpSession();
                Invoke(new MethodInvoker(WakeUpSessionFinished));
                ReadLoggerInformation(new List<Logger>(_mobileService.DetectedLoggers));
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }
            BeginInvoke(new MethodInvoker(GotoStep1a));
        }

        private void WakeUpSessionFinished()
        {
            _countDownTimer.Enabled = false;

            int count = _mobileService.DetectedLoggers.Count;
            lblStatus.Text = string.Format("{0} {1}", MobileResourceManager.GetStringFromResource("MSG_WAKEUP_SESSION_FINISHED"),
                count == 0
                    ? MobileResourceManager.GetStringFromResource("MSG_NO_DIVERS_DETECTED")
                    : string.Format(MobileResourceManager.GetStringFromResource("MSG_LOGGERS_DETECTED"), count));
        }

        /// <summary>
        /// The list rows follow the order of detection, so row i shows loggers[i]. The loggers
        /// that could not be saved are taken out of the detected ones, with their location.
        /// </summary>
        private void ReadLoggerInformation(List<Logger> loggers)
        {
            if (loggers.Count == 0)
            {
                return;
            }
            lblStatus.SetControlPropertyThreadSafe("Text", MobileResourceManager.GetStringFromResource("MSG_PROCESSING_DIVERS"));
            pbMain.SetControlPropertyThreadSafe("Value", 0);
            pbMain.SetControlPropertyThreadSafe("Maximum", loggers.Count);

            int done = 0;
            int read = 0;
            foreach (var group in loggers.GroupBy(logger => logger.MacAddress))
            {
                bool awake = _mobileService.StartWakeUpSessionLogger(group.Key);
                foreach (Logger detected in group)
                {
                    Logger logger = detected;
                    int row = loggers.IndexOf(detected);
                    lstLoggers.ChangeListItem(row, ListviewImageIndex.Process, logger.DisplayName);
                    bool ok = awake && _mobileService.InitLogger(ref logger);
                    lstLoggers.ChangeListItem(row, ok ? ListviewImageIndex.Ok : ListviewImageIndex.Error, logger.DisplayName);
                    if (ok)
                    {
                        read++;
                    }
                    done++;
                    lblInfo.SetControlPropertyThreadSafe("Text", string.Format("{0} / {1}", done, loggers.Count));
                    pbMain.SetControlPropertyThreadSafe("Value", done);
                }
                if (awake)
                {
                    _mobileService.EndAwakeSlotLogger(group.Key);
                }
                // Step 2 keys its rows by the loggers' database ids, and steps 1a and 2 show a
                // location by its DXT: a location goes on only when all its loggers were saved.
                if (group.Any(logger => !logger.Id.HasValue))
                {
                    foreach (Logger logger in group)
                    {
                        _mobileService.DetectedLoggers.Remove(logger);
                    }
                }
            }
            lblStatus.SetControlPropertyThreadSafe("Text", string.Format(MobileResourceManager.GetStringFromResource("MSG_DIVERS_PROCESSED"), read, loggers.Count));
        }

        /// <summary>
        /// Shows step 1a and, when it carries on, step 2. A rescan from either scans again; any
        /// other result (Abort from Quit) closes this form with it.
        /// </summary>
        private void GotoStep1a()
        {
            _countDownTimer.Enabled = false;
            _mobileService.GatewayLoggerDetected -= MobileServiceGatewayLoggerDetected;
            _mobileService.GatewayErrorReceived -= MobileServiceGatewayErrorReceived;

            DialogResult result;
            if (NextStep != null)
            {
                using (var next = NextStep(_mobileService, pboDiverGateBatt.Image))
                {
                    result = next.ShowDialog();
                }
            }
            else using (var step1a = new FrmStep1a(_mobileService, pboDiverGateBatt.Image))
            {
                result = step1a.ShowDialog();
                if (result == DialogResult.Yes)
                {
                    using (var step2 = new FrmStep2(_mobileService, step1a.DiverBaroList, pboDiverGateBatt.Image))
                    {
                        result = step2.ShowDialog();
                    }
                }
            }

            if (result == DialogResult.Retry)
            {
                StartScan();
            }
            else
            {
                _closingAllowed = true;
                DialogResult = result;
            }
        }

        #endregion

        #region Event Handlers

        private void TimerTick(object sender, EventArgs e)
        {
            _timer.Enabled = false;
            StartScan();
        }

        private void CountDownTimerTick(object sender, EventArgs e)
        {
            if (_count < _duration)
            {
                _count++;
                lblInfo.Text = string.Format("{0} / {1} sec", _count, _duration);
                pbMain.PerformStep();
            }
        }

        /// <summary>
        /// Raised on the scan thread for every logger the wake-up session finds.
        /// </summary>
        private void MobileServiceGatewayLoggerDetected(Logger logger)
        {
            lstLoggers.AddListItem(ListviewImageIndex.Blank, logger.DisplayName);
            lblStatus.SetControlPropertyThreadSafe("Text", string.Format(MobileResourceManager.GetStringFromResource("MSG_LOGGER_DETECTED"), logger.DisplayName));
        }

        private void MobileServiceGatewayErrorReceived(MobileException ex)
        {
            lblStatus.SetControlPropertyThreadSafe("Text", string.Format(MobileResourceManager.GetStringFromResource("MSG_ERROR_RECEIVED"), ex.Message));
        }

        private void FrmStep1_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = !_closingAllowed;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
                _countDownTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(FrmStep1));
            pnlMain = new Panel();
            lblTitle = new Label();
            pboDiverGateBatt = new PictureBox();
            lstLoggers = new StatusListview();
            lblStatus = new Label();
            pbMain = new OpenNETCF.Windows.Forms.ProgressBar2();
            lblInfo = new Label();
            pnlMain.SuspendLayout();
            SuspendLayout();
            // 
            // pnlMain
            // 
            pnlMain.Controls.Add(lblTitle);
            pnlMain.Controls.Add(pboDiverGateBatt);
            pnlMain.Controls.Add(lstLoggers);
            pnlMain.Controls.Add(lblStatus);
            pnlMain.Controls.Add(pbMain);
            pnlMain.Controls.Add(lblInfo);
            resources.ApplyResources(pnlMain, "pnlMain");
            pnlMain.Name = "pnlMain";
            // 
            // lblTitle
            // 
            resources.ApplyResources(lblTitle, "lblTitle");
            lblTitle.Name = "lblTitle";
            // 
            // pboDiverGateBatt
            // 
            resources.ApplyResources(pboDiverGateBatt, "pboDiverGateBatt");
            pboDiverGateBatt.Name = "pboDiverGateBatt";
            // 
            // lstLoggers
            // 
            resources.ApplyResources(lstLoggers, "lstLoggers");
            lstLoggers.HeaderStyle = ColumnHeaderStyle.None;
            lstLoggers.Name = "lstLoggers";
            // 
            // lblStatus
            // 
            resources.ApplyResources(lblStatus, "lblStatus");
            lblStatus.Name = "lblStatus";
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
            // FrmStep1
            // 
            AutoScaleDimensions = new SizeF(192F, 192F);
            AutoScaleMode = AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            Controls.Add(pnlMain);
            KeyPreview = true;
            MinimizeBox = false;
            Name = "FrmStep1";
            Closing += FrmStep1_Closing;
            pnlMain.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
