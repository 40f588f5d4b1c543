namespace Fennovik.Mobile.DiverMobile.Forms.SimpleMode {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.IO;

    using Fennovik.Mobile.Communication;
    using Fennovik.Mobile.DiverMobile.Control;
    using Fennovik.Mobile.General;
    using Fennovik.Mobile.Data;


    public sealed partial class FrmStep1a : Form {
        private System.ComponentModel.IContainer components;
        private OpenNETCF.Windows.Forms.ProgressBar2 pbMain;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.ImageList imlIcons;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Label lblHeader1;
        private System.Windows.Forms.Label lblHeader2;
        private System.Windows.Forms.PictureBox pboDiverGateBatt;
        private System.Windows.Forms.Button btnQuit;
        private System.Windows.Forms.Button btnRescan;
        private System.Windows.Forms.Button btnResume;
        private System.Windows.Forms.ListView lstNewLocations;
        private System.Windows.Forms.ListView lstProcessedLocations;
        private System.Windows.Forms.Button btnFTP;
        private bool _closingAllowed;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmStep1a));
            this.pbMain = new OpenNETCF.Windows.Forms.ProgressBar2();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.btnFTP = new System.Windows.Forms.Button();
            this.lstProcessedLocations = new System.Windows.Forms.ListView();
            this.lstNewLocations = new System.Windows.Forms.ListView();
            this.btnQuit = new System.Windows.Forms.Button();
            this.btnRescan = new System.Windows.Forms.Button();
            this.btnResume = new System.Windows.Forms.Button();
            this.lblInfo = new System.Windows.Forms.Label();
            this.lblHeader1 = new System.Windows.Forms.Label();
            this.lblHeader2 = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pboDiverGateBatt = new System.Windows.Forms.PictureBox();
            this.imlIcons = new System.Windows.Forms.ImageList();
            this.imageList1 = new System.Windows.Forms.ImageList();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbMain
            // 
            resources.ApplyResources(this.pbMain, "pbMain");
            this.pbMain.BackColor = System.Drawing.SystemColors.Control;
            this.pbMain.BarColor = System.Drawing.SystemColors.Highlight;
            this.pbMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbMain.ForeColor = System.Drawing.SystemColors.Control;
            this.pbMain.Name = "pbMain";
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.btnFTP);
            this.pnlMain.Controls.Add(this.lstProcessedLocations);
            this.pnlMain.Controls.Add(this.lstNewLocations);
            this.pnlMain.Controls.Add(this.btnQuit);
            this.pnlMain.Controls.Add(this.btnRescan);
            this.pnlMain.Controls.Add(this.btnResume);
            this.pnlMain.Controls.Add(this.lblInfo);
            this.pnlMain.Controls.Add(this.lblHeader1);
            this.pnlMain.Controls.Add(this.lblHeader2);
            this.pnlMain.Controls.Add(this.lblTitle);
            this.pnlMain.Controls.Add(this.pbMain);
            this.pnlMain.Controls.Add(this.pboDiverGateBatt);
            resources.ApplyResources(this.pnlMain, "pnlMain");
            this.pnlMain.Name = "pnlMain";
            // 
            // btnFTP
            // 
            resources.ApplyResources(this.btnFTP, "btnFTP");
            this.btnFTP.Name = "btnFTP";
            this.btnFTP.Click += new System.EventHandler(this.MnuFtpClick);
            // 
            // lstProcessedLocations
            // 
            this.lstProcessedLocations.CheckBoxes = true;
            this.lstProcessedLocations.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            resources.ApplyResources(this.lstProcessedLocations, "lstProcessedLocations");
            this.lstProcessedLocations.Name = "lstProcessedLocations";
            this.lstProcessedLocations.View = System.Windows.Forms.View.Details;
            // 
            // lstNewLocations
            // 
            this.lstNewLocations.CheckBoxes = true;
            this.lstNewLocations.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            resources.ApplyResources(this.lstNewLocations, "lstNewLocations");
            this.lstNewLocations.Name = "lstNewLocations";
            this.lstNewLocations.View = System.Windows.Forms.View.Details;
            // 
            // btnQuit
            // 
            resources.ApplyResources(this.btnQuit, "btnQuit");
            this.btnQuit.Name = "btnQuit";
            this.btnQuit.Click += new System.EventHandler(this.MnuQuitClick);
            // 
            // btnRescan
            // 
            resources.ApplyResources(this.btnRescan, "btnRescan");
            this.btnRescan.Name = "btnRescan";
            this.btnRescan.Click += new System.EventHandler(this.MnuRescanClick);
            // 
            // btnResume
            // 
            resources.ApplyResources(this.btnResume, "btnResume");
            this.btnResume.Name = "btnResume";
            this.btnResume.Click += new System.EventHandler(this.MnuResumeClick);
            // 
            // lblInfo
            // 
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            // 
            // lblHeader1
            // 
            resources.ApplyResources(this.lblHeader1, "lblHeader1");
            this.lblHeader1.Name = "lblHeader1";
            // 
            // lblHeader2
            // 
            resources.ApplyResources(this.lblHeader2, "lblHeader2");
            this.lblHeader2.Name = "lblHeader2";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // pboDiverGateBatt
            // 
            resources.ApplyResources(this.pboDiverGateBatt, "pboDiverGateBatt");
            this.pboDiverGateBatt.Name = "pboDiverGateBatt";
            // 
            // imlIcons
            // 
            resources.ApplyResources(this.imlIcons, "imlIcons");
            this.imlIcons.Images.Clear();
            this.imlIcons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imlIcons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            // 
            // imageList1
            // 
            resources.ApplyResources(this.imageList1, "imageList1");
            // 
            // FrmStep1a
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pnlMain);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "FrmStep1a";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmStep1a_Closing);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private readonly List<Logger> _initialDetectedLoggers;
        private readonly List<Logger> _processedLoggers = new List<Logger>();
        private readonly Timer _buildListTimer = new Timer();

        private Timer _countDownTimer = new Timer();
        private int _duration = MobileSettings.Instance.Step1aDuration;
        private int _count;
        public Dictionary<String, DiverBaro> DiverBaroList { get { return _diverBaroList; } }
        private Dictionary<String, DiverBaro> _diverBaroList = new Dictionary<String, DiverBaro>();

        private Dictionary<String, DiverBaro> _diverBaroViewDictNew = new Dictionary<String, DiverBaro>();
        private Dictionary<String, DiverBaro> _diverBaroViewDictProcessed = new Dictionary<String, DiverBaro>();

        #region Status Lists
        private Dictionary<String, Int32> _statusList;
        private Dictionary<String, Int32> _statusListNew;
        private Dictionary<String, Int32> _statusListToday;
        #endregion

        private readonly MobileService _mobileService;
        private ImageList _imlIcons = new ImageList() { ImageSize = new Size(96, 32) };
        private delegate void ClearListDelegate();
        private delegate void AddListItemDelegate(ListView lst,ListviewImageIndex imageIndex, String text);

        /// <summary>
        /// Constructor
        /// </summary>
        public FrmStep1a(MobileService mobileService) {
            InitializeComponent();

            _count = 0;
            _mobileService = mobileService;
            _mobileService.GatewayErrorReceived += new MobileService.GwErrorReceived(MobileServiceGatewayErrorReceived);

            _initialDetectedLoggers = new List<Logger>(_mobileService.DetectedLoggers);

            // Hook-up progressbar
            pbMain.Value = 0;
            pbMain.Maximum = Duration;
            pbMain.Step = 1;

            // Hook-up window title
            this.Text = MobileResourceManager.GetStringFromResource("MSG_APPLICATION_TITLE");

            _buildListTimer.Tick += new EventHandler(BuildListTimerTick);
            _buildListTimer.Interval = 1000;
            _buildListTimer.Enabled = true;

            _countDownTimer.Tick += new EventHandler(CountDownTimerTick);
            _countDownTimer.Interval = 1000;
            _countDownTimer.Enabled = true;

            InitializeListViews();
        }
        public FrmStep1a(MobileService mobileService, Image battery)
            : this(mobileService) {
            pboDiverGateBatt.Image = battery;
            pboDiverGateBatt.Refresh();
        }

        public void InitializeListViews() {

            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("MOBILE_ERROR"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("MOBILE_OK"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("MOBILE_PROCESS"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("MOBILE_SKIPPED"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("MOBILE_BLANK"));
            
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B1C1"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B1C2"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B1C3"));

            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B2C1"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B2C2"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B2C3"));

            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B3C1"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B3C2"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B3C3"));

            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B1C1"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B1C2"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B1C3"));

            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B2C1"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B2C2"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B2C3"));

            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B3C1"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B3C2"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B3C3"));

            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B1C1"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B1C2"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B1C3"));

            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B2C1"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B2C2"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B2C3"));

            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B3C1"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B3C2"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B3C3"));

            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B1C1"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B1C2"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B1C3"));

            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B2C1"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B2C2"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B2C3"));

            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B3C1"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B3C2"));
            _imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B3C3"));

            lstNewLocations.SmallImageList = _imlIcons;
            lstNewLocations.View = View.Details;
            lstNewLocations.Columns.Add("", Width - 40, HorizontalAlignment.Left);

            lstProcessedLocations.SmallImageList = _imlIcons;
            lstProcessedLocations.View = View.Details;
            lstProcessedLocations.Columns.Add("", Width-40, HorizontalAlignment.Left);
        }

        private Dictionary<String, DiverBaro> CreateDiverBaroList(List<Logger> loggers) {
            Dictionary<String, DiverBaro> diverBaroList = new Dictionary<String, DiverBaro>();
            foreach (Logger l in loggers) {
                if (diverBaroList.ContainsKey(l.MacAddress)) {
                    diverBaroList[l.MacAddress].ProcessLogger(l);
                } else {
                    diverBaroList.Add(l.MacAddress, new DiverBaro(l));
                }
            }
            return diverBaroList;
        }

        /// <summary>
        /// Create the two seperate views, containing those items that haven't been processed and 
        /// those that have been processed. Each container(currently) contain a seperate listview
        /// </summary>
        /// <param name="diverBaroList">The list of items to be sorted into the view containers</param>
        /// <param name="viewDictNew">Reference to store the view for the first container</param>
        /// <param name="viewDictProcessed">Refrence to store the view for the second container</param>
        private void CreateDiverBaroViews(Dictionary<String, DiverBaro> diverBaroList, ref Dictionary<String, DiverBaro> viewDictNew, ref Dictionary<String, DiverBaro> viewDictProcessed) {
            foreach (KeyValuePair<String, DiverBaro> kvp in diverBaroList) {
                Logger baro = kvp.Value.Baro;
                Logger diver = kvp.Value.Diver;

                DateTime? dtBaro = baro == null ? (DateTime?)null : baro.LastProcessTime;
                DateTime? dtDiver = diver == null ? (DateTime?)null : diver.LastProcessTime;

                if (dtBaro != null && dtBaro >= DateTime.Today && dtDiver != null && dtDiver >= DateTime.Today) {
                    viewDictProcessed.Add(kvp.Key, kvp.Value);
                } else {
                    viewDictNew.Add(kvp.Key, kvp.Value);
                }
            }
        }

        private Dictionary<String, DiverBaro> CreateDiverBaroListNew(Dictionary<String, DiverBaro> diverBaroList) {
            Dictionary<String, DiverBaro> diverBaroListNew = new Dictionary<String, DiverBaro>();
            foreach (KeyValuePair<String, DiverBaro> kvp in diverBaroList) {
                Logger baro = kvp.Value.Baro;
                Logger diver = kvp.Value.Diver;

                DateTime? dtBaro = baro == null ? (DateTime?)null : baro.LastProcessTime;
                DateTime? dtDiver = diver == null ? (DateTime?)null : diver.LastProcessTime;

                if (dtBaro != null &&
                    dtBaro < DateTime.Today &&
                    dtDiver != null &&
                    dtDiver < DateTime.Today) {
                    diverBaroListNew.Add(kvp.Key, kvp.Value);
                }
            }

            return diverBaroListNew;
        }

        private Dictionary<String, DiverBaro> CreateDiverBaroListToday(Dictionary<String, DiverBaro> diverBaroList) {
            Dictionary<String, DiverBaro> diverBaroListToday = new Dictionary<String, DiverBaro>();
            foreach (KeyValuePair<String, DiverBaro> kvp in diverBaroList) {
                Logger baro = kvp.Value.Baro;
                Logger diver = kvp.Value.Diver;
                DateTime? dtBaro = baro == null ? (DateTime?)null : baro.LastProcessTime;
                DateTime? dtDiver = diver == null ? (DateTime?)null : diver.LastProcessTime;

                if (dtBaro != null && dtBaro >= DateTime.Today && dtDiver!=null && dtDiver >= DateTime.Today) {
                    diverBaroListToday.Add(kvp.Key, kvp.Value);
                }
            }

            return diverBaroListToday;
        }

        private Dictionary<String, Int32> BuildStatusList(Dictionary<String, DiverBaro> diverBaroList) {
            Dictionary<String, Int32> statusList = new Dictionary<String, Int32>();

            foreach (KeyValuePair<String, DiverBaro> kvp in diverBaroList) {
                statusList.Add(kvp.Key, (int)ListviewImageIndex.Blank);
            }

            return statusList;
        }

        private int Duration {
            get {
                return _duration;
            }
        }

        #region Public Methods

        public void ClearList() {
            if (InvokeRequired) {
                Invoke(new ClearListDelegate(ClearList), new object[0]);
                return;
            }
            if (lstNewLocations == null) {
                return;
            }

                lstNewLocations.Items.Clear();

        }

        #endregion

        #region Event Handlers

        private void BuildListTimerTick(object sender, EventArgs e) {
            if (_buildListTimer != null) _buildListTimer.Enabled = false;

            BuildList();
        }

        public void AddListItemToListView(ListView lst, ListviewImageIndex imageIndex, String text) {
            if (InvokeRequired) {
                Invoke(new AddListItemDelegate(AddListItemToListView), new Object[] { lst, imageIndex, text });
                return;
            }

            lst.Items.Add(new ListViewItem() { Text = text, ImageIndex = (int)imageIndex });
            Refresh();//Needed to show images while bluetooth is busy.
        }

        private void BuildList() {
            _diverBaroList = CreateDiverBaroList(_initialDetectedLoggers);
            CreateDiverBaroViews(_diverBaroList, ref _diverBaroViewDictNew, ref _diverBaroViewDictProcessed);

            _statusList = BuildStatusList(_diverBaroList);
            _statusListNew = BuildStatusList(_diverBaroList);
            _statusListToday = BuildStatusList(_diverBaroList);

            foreach (KeyValuePair<String, DiverBaro> kvp in _diverBaroViewDictNew) {
                Int32 index = GetImageIndex(kvp.Value.Baro);
                AddListItemToListView(lstNewLocations, (ListviewImageIndex)index, kvp.Value.Name);
            }

            foreach (KeyValuePair<String, DiverBaro> kvp in _diverBaroViewDictProcessed) {
                Int32 index = GetImageIndex(kvp.Value.Baro);
                AddListItemToListView(lstProcessedLocations, (ListviewImageIndex)index, kvp.Value.Name);
            }

            foreach (ListViewItem item in lstNewLocations.Items) {
                item.Checked = true;
            }

            foreach (ListViewItem item in lstProcessedLocations.Items) {
                item.Checked = false;
            }

            lstNewLocations.Refresh();
            lstProcessedLocations.Refresh();

        }

        private void GotoStep2() {
            Cursor.Current = Cursors.Default;
            _buildListTimer.Enabled = false;
            _buildListTimer.Dispose();
            _countDownTimer.Enabled = false;
            _countDownTimer.Dispose();

            SynchronizeDictionary(lstNewLocations, _diverBaroViewDictNew);
            SynchronizeDictionary(lstProcessedLocations, _diverBaroViewDictProcessed);

            _diverBaroList = MergeLists(CleanUpDictionary(_diverBaroViewDictNew), CleanUpDictionary(_diverBaroViewDictProcessed));

            _mobileService.GatewayErrorReceived -= new MobileService.GwErrorReceived(MobileServiceGatewayErrorReceived);

            if (_diverBaroList.Count > 0) {
                _closingAllowed = true;
                DialogResult = DialogResult.Yes;
            }
        }

        private void GotoStep3() {

            Cursor.Current = Cursors.Default;
            _mobileService.GatewayErrorReceived -= new MobileService.GwErrorReceived(MobileServiceGatewayErrorReceived);


            Cursor.Current = Cursors.WaitCursor;
            using (FrmStep3 frm = new FrmStep3(pboDiverGateBatt.Image)) {
                frm.ShowDialog();
                _mobileService.GatewayErrorReceived += new MobileService.GwErrorReceived(MobileServiceGatewayErrorReceived);

                Cursor.Current = Cursors.Default;
                // Check queue and disable button when empty
                String[] lst = Directory.GetFiles(MobileSettings.Instance.QueueFolder);
                if (lst == null || lst.Length == 0) {
                    btnFTP.SetControlPropertyThreadSafe("Enabled", false);
                }
            }
        }

        private Dictionary<String, DiverBaro> MergeLists(Dictionary<String, DiverBaro> diverBaroListNew,Dictionary<String, DiverBaro> diverBaroListToday) {
            Dictionary<String, DiverBaro> diverBaroListFinal = new Dictionary<String, DiverBaro>();

            foreach (KeyValuePair<String, DiverBaro> kvp in diverBaroListNew) {
                if (kvp.Value.Checked) {
                    diverBaroListFinal.Add(kvp.Key, kvp.Value);
                }
            }

            foreach (KeyValuePair<String, DiverBaro> kvp in diverBaroListToday) {
                if (kvp.Value.Checked) {
                    diverBaroListFinal.Add(kvp.Key, kvp.Value);
                }
            }
            return diverBaroListFinal;
        }

        private Dictionary<String, DiverBaro> CleanUpDictionary(Dictionary<String, DiverBaro> diverBaroList) {
            Dictionary<String, DiverBaro> diverBaroListFinal = new Dictionary<String, DiverBaro>();
            foreach (KeyValuePair<String, DiverBaro> kvp in diverBaroList) {
                if (kvp.Value.Checked) {
                    diverBaroListFinal.Add(kvp.Key, kvp.Value);
                }
            }
            return diverBaroListFinal;
        }

        private void SynchronizeDictionary(ListView listView, Dictionary<String, DiverBaro> diverBaroList) {
            foreach (ListViewItem item in listView.Items) {
                try {
                    foreach (KeyValuePair<String, DiverBaro> kvp in diverBaroList) {
                        if (kvp.Value.Name == item.Text) {
                            diverBaroList[kvp.Key].Checked = item.Checked;
                            break;
                        }
                    }
                } catch (KeyNotFoundException) {
                }
            }
        }

        private void MobileServiceGatewayErrorReceived(MobileException ex) {
            if (ex.IsThresHoldWarning) {
                MobileApplication.Instance.ThresholdWarnings.Add(ex);
            }
        }

        private void CountDownTimerTick(object sender,EventArgs e) {
            _countDownTimer.Enabled = false;
            _count++;
            lblInfo.Text = String.Format("{0} / {1} sec", _count, Duration);
            lblInfo.Refresh();

            pbMain.PerformStep();
            pbMain.Update();

            if (_count < Duration) {
                    if (_countDownTimer != null) _countDownTimer.Enabled = true;
            } else if (_count == Duration) {
                if (_countDownTimer != null) GotoStep2();
            }
        }

        private void MnuFtpClick(object sender, EventArgs e) {
            GotoStep3();
        }

        private void MnuQuitClick(object sender, EventArgs e) {
            // Exit Step1 without processing the Divers/Baro's
            if (MobileApplication.MustQuitApplication()) {
                _buildListTimer.Enabled = false;
                _buildListTimer.Dispose();
                _countDownTimer.Enabled = false;
                _countDownTimer.Dispose();
                _mobileService.GatewayErrorReceived -= new MobileService.GwErrorReceived(MobileServiceGatewayErrorReceived);
                _closingAllowed = true;
                DialogResult = DialogResult.Abort;
            }
        }

        private void MnuResumeClick(object sender, EventArgs e) {
            GotoStep2();
        }

        private void MnuRescanClick(object sender, EventArgs e) {
            GotoStep1();
        }

        private void GotoStep1() {
            Cursor.Current = Cursors.Default;
            _buildListTimer.Enabled = false;
            _buildListTimer.Dispose();
            _countDownTimer.Enabled = false;
            _countDownTimer.Dispose();

            _mobileService.GatewayErrorReceived -= new MobileService.GwErrorReceived(MobileServiceGatewayErrorReceived);

            _closingAllowed = true;
            DialogResult = DialogResult.Retry;
        }

        #endregion

        /// <summary>
        /// Based on the logger passed it returns an image index to reflect the status of the logger based on signal,correlation
        /// battery level.
        /// </summary>
        /// <param name="diver"></param>
        /// <returns></returns>
        public static Int32 GetImageIndex(Logger diver) {
            #region Bepaal Imagelist Index

            if (diver == null || diver.BatteryVoltage == null) return -1;

            double battery = double.Parse(diver.BatteryVoltage.Substring(0, (diver.BatteryVoltage.Length - 1)));
            int index=0;


            if (battery < MobileSettings.Instance.LoggerBatteryLevel1) {
                //G1
                if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal1) {
                    //B3
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        //C3
                        index = (int)ListviewImageIndex.G1B3C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        //C2
                        index = (int)ListviewImageIndex.G1B3C2;
                    } else {
                        //C1
                        index = (int)ListviewImageIndex.G1B3C1;
                    }
                } else if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal2) {
                    //B2
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        //C3
                        index = (int)ListviewImageIndex.G1B2C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        //C2
                        index = (int)ListviewImageIndex.G1B2C2;
                    } else {
                        //C1
                        index = (int)ListviewImageIndex.G1B2C1;
                    }
                } else {
                    //B1
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        //C3
                        index = (int)ListviewImageIndex.G1B1C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        //C2
                        index = (int)ListviewImageIndex.G1B1C2;
                    } else {
                        //C1
                        index = (int)ListviewImageIndex.G1B1C1;
                    }
                }
            } else if (battery < MobileSettings.Instance.LoggerBatteryLevel2) {
                //G2
                if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal1) {
                    //B3
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        //C3
                        index = (int)ListviewImageIndex.G2B3C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        //C2
                        index = (int)ListviewImageIndex.G2B3C2;
                    } else {
                        //C1
                        index = (int)ListviewImageIndex.G2B3C1;
                    }
                } else if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal2) {
                    //B2
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        //C3
                        index = (int)ListviewImageIndex.G2B2C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        //C2
                        index = (int)ListviewImageIndex.G2B2C2;
                    } else {
                        //C1
                        index = (int)ListviewImageIndex.G2B2C1;
                    }
                } else {
                    //B1
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        //C3
                        index = (int)ListviewImageIndex.G2B1C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        //C2
                        index = (int)ListviewImageIndex.G2B1C2;
                    } else {
                        //C1
                        index = (int)ListviewImageIndex.G2B1C1;
                    }
                }

            } else if (battery < MobileSettings.Instance.LoggerBatteryLevel3) {
                //G3
                if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal1) {
                    //B3
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        //C3
                        index = (int)ListviewImageIndex.G3B3C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        //C2
                        index = (int)ListviewImageIndex.G3B3C2;
                    } else {
                        //C1
                        index = (int)ListviewImageIndex.G3B3C1;
                    }
                } else if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal2) {
                    //B2
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        //C3
                        index = (int)ListviewImageIndex.G3B2C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        //C2
                        index = (int)ListviewImageIndex.G3B2C2;
                    } else {
                        //C1
                        index = (int)ListviewImageIndex.G3B2C1;
                    }
                } else {
                    //B1
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        //C3
                        index = (int)ListviewImageIndex.G3B1C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        //C2
                        index = (int)ListviewImageIndex.G3B1C2;
                    } else {
                        //C1
                        index = (int)ListviewImageIndex.G3B1C1;
                    }
                }
            } else {
                //G4
                if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal1) {
                    //B3
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        //C3
                        index = (int)ListviewImageIndex.G4B3C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        //C2
                        index = (int)ListviewImageIndex.G4B3C2;
                    } else {
                        //C1
                        index = (int)ListviewImageIndex.G4B3C1;
                    }
                } else if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal2) {
                    //B2
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        //C3
                        index = (int)ListviewImageIndex.G4B2C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        //C2
                        index = (int)ListviewImageIndex.G4B2C2;
                    } else {
                        //C1
                        index = (int)ListviewImageIndex.G4B2C1;
                    }
                } else {
                    //B1
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        //C3
                        index = (int)ListviewImageIndex.G4B1C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        //C2
                        index = (int)ListviewImageIndex.G4B1C2;
                    } else {
                        //C1
                        index = (int)ListviewImageIndex.G4B1C1;
                    }
                }
            }

            #endregion
            return index;
        }
        private void FrmStep1a_Closing(object sender, CancelEventArgs e) {
            e.Cancel = !_closingAllowed;
        }
    }
}
