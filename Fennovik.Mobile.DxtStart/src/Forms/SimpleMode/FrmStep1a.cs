/*
 * Shows the barometer loggers found before this step as a checklist, starts the ticked ones and
 * writes a CSV that pairs each barometer with its diver. The constructor copies the detected
 * loggers and arms a one-second, one-shot timer. That timer builds _diverBaroList keyed by MAC and
 * adds one list row per entry, in the same order. Start copies the checkbox states into that
 * dictionary, then a worker thread wakes, starts and reports on each ticked logger through Invoke,
 * while a thread-pool timer advances the wake-up progress bar. The form closes only through Quit
 * (Abort) or Rescan (Retry), which first set _closingAllowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Fennovik.Mobile.Communication;
using Fennovik.Mobile.DiverMobile;
using Fennovik.Mobile.DiverMobile.Control;
using Fennovik.Mobile.DiverMobile.Forms.SimpleMode;
using Fennovik.Mobile.General;

namespace Fennovik.Mobile.DxtStart.Forms.SimpleMode {

    public sealed class FrmStep1a : Form {
        private System.ComponentModel.IContainer components;
        private OpenNETCF.Windows.Forms.ProgressBar2 pbMain;
        private Panel pnlMain;
        private Label lblTitle;
        private ImageList imlIcons;
        private ImageList imageList1;
        private Label lblInfo;
        private PictureBox pboDiverGateBatt;
        private Button btnStart;
        private ListView lstLocations;
        private Button btnFTP;
        private Button btnQuit;
        private Button btnRescan;

        /// <summary>
        /// Read by FrmStep1a_Closing. Only MnuQuitClick and GotoStep1 set it, and always before
        /// they set DialogResult.
        /// </summary>
        private bool _closingAllowed;
        /// <summary>
        /// Copy of MobileService.DetectedLoggers taken in the constructor, so later changes to the
        /// service's list do not reach the rows or the CSV.
        /// </summary>
        private readonly List<Logger> _initialDetectedLoggers;
        private readonly MobileService _mobileService;
        private Thread _startDxtsThread;
        /// <summary>
        /// Created by StartWakeUpSession. Its callback runs on a thread-pool thread, so every UI
        /// change it causes goes through Invoke.
        /// </summary>
        private System.Threading.Timer _wakeUpSessionTimer;

        /// <summary>
        /// One-shot Windows Forms timer. Its tick runs on the UI thread, which lets BuildList touch
        /// lstLocations directly.
        /// </summary>
        private readonly System.Windows.Forms.Timer _buildListTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Keyed by logger MAC address. BuildList replaces the whole dictionary, and its
        /// enumeration order is the row order of lstLocations, which UpdateListItem depends on.
        /// </summary>
        private Dictionary<string, DiverBaro> _diverBaroList = new Dictionary<string, DiverBaro>();
        /// <summary>
        /// Image list actually attached to lstLocations by InitializeListView. Each image is 96 by
        /// 32 pixels so one picture can hold several status indicators.
        /// </summary>
        private ImageList _imlIcons = new ImageList {
            ImageSize = new System.Drawing.Size(96, 32)
        };
        /// <summary>
        /// Returns the live dictionary, not a copy, so callers see later Checked changes and any
        /// replacement made by BuildList only if they read the property again.
        /// </summary>
        public Dictionary<string, DiverBaro> DiverBaroList {
            get { return _diverBaroList; }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and applies their layout and texts from the form's resources. It
        /// wires the four buttons to their click handlers and Closing to FrmStep1a_Closing. The
        /// list view has checkboxes and no header, and its icons come from _imlIcons rather than
        /// from the two designer image lists.
        /// </summary>
        private void InitializeComponent() {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmStep1a));
            this.pbMain = new OpenNETCF.Windows.Forms.ProgressBar2();
            this.pnlMain = new Panel();
            this.btnFTP = new Button();
            this.btnQuit = new Button();
            this.btnRescan = new Button();
            this.lstLocations = new ListView();
            this.btnStart = new Button();
            this.lblInfo = new Label();
            this.lblTitle = new Label();
            this.pboDiverGateBatt = new PictureBox();
            this.imlIcons = new ImageList();
            this.imageList1 = new ImageList();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbMain
            // 
            resources.ApplyResources(this.pbMain, "pbMain");
            this.pbMain.BackColor = System.Drawing.SystemColors.Control;
            this.pbMain.BarColor = System.Drawing.SystemColors.Highlight;
            this.pbMain.BorderStyle = BorderStyle.FixedSingle;
            this.pbMain.ForeColor = System.Drawing.SystemColors.Control;
            this.pbMain.Name = "pbMain";
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.btnFTP);
            this.pnlMain.Controls.Add(this.btnQuit);
            this.pnlMain.Controls.Add(this.btnRescan);
            this.pnlMain.Controls.Add(this.lstLocations);
            this.pnlMain.Controls.Add(this.btnStart);
            this.pnlMain.Controls.Add(this.lblInfo);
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
            this.btnFTP.Click += new EventHandler(this.MnuFtpClick);
            // 
            // btnQuit
            // 
            resources.ApplyResources(this.btnQuit, "btnQuit");
            this.btnQuit.Name = "btnQuit";
            this.btnQuit.Click += new EventHandler(this.MnuQuitClick);
            // 
            // btnRescan
            // 
            resources.ApplyResources(this.btnRescan, "btnRescan");
            this.btnRescan.Name = "btnRescan";
            this.btnRescan.Click += new EventHandler(this.MnuRescanClick);
            // 
            // lstLocations
            // 
            this.lstLocations.CheckBoxes = true;
            this.lstLocations.HeaderStyle = ColumnHeaderStyle.None;
            resources.ApplyResources(this.lstLocations, "lstLocations");
            this.lstLocations.Name = "lstLocations";
            this.lstLocations.View = System.Windows.Forms.View.Details;
            // 
            // btnStart
            // 
            resources.ApplyResources(this.btnStart, "btnStart");
            this.btnStart.Name = "btnStart";
            this.btnStart.Click += new EventHandler(this.MnuStartClick);
            // 
            // lblInfo
            // 
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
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
            this.imlIcons.Images.Add((System.Drawing.Image)resources.GetObject("resource"));
            this.imlIcons.Images.Add((System.Drawing.Image)resources.GetObject("resource1"));
            // 
            // imageList1
            // 
            resources.ApplyResources(this.imageList1, "imageList1");
            // 
            // FrmStep1a
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pnlMain);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "FrmStep1a";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmStep1a_Closing);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public FrmStep1a(MobileService mobileService) {
            // Must run first, because the steps below set up controls that it creates.
            InitializeComponent();

            // Copy parameters to member variables
            this._mobileService = mobileService;
            _initialDetectedLoggers = new List<Logger>(this._mobileService.DetectedLoggers);

            // Set the title
            Text = MobileResourceManager.GetStringFromResource("MSG_APPLICATION_TITLE");

            // The list is built one second after construction rather than here, so the form can
            // appear before the rows are filled.
            _buildListTimer.Tick += BuildListTimerTick;
            _buildListTimer.Interval = 1000;
            _buildListTimer.Enabled = true;
            // Step 1 with Maximum 30 matches the 30-second count in WakeUpSessionTimerTick, one
            // step per tick.
            pbMain.Step = 1;
            pbMain.Maximum = 30;

            // Adds the icons and the single column before BuildList adds rows that refer to them
            // by image index.
            InitializeListView();
        }

        /// <summary>
        /// Same as the main constructor, but also shows the given battery picture. GotoStep3 later
        /// hands that picture on to FrmStep3.
        /// </summary>
        public FrmStep1a(MobileService mobileService, System.Drawing.Image battery)
            : this(mobileService) {
                this.pboDiverGateBatt.Image = battery;
                this.pboDiverGateBatt.Refresh();
            }

        /// <summary>
        /// DXT-2123
        /// </summary>
        private void CreateCsv()
        {
          // The output file is named QueueFolder\<date as yyyyMMdd>_links.csv. After a header row,
          // each row holds the time as dd-MM-yyyy HH:mm:ss, then the barometer serial, then the
          // diver serial.
          const string delimiter = ",";

          var output = new List<string[]> {
            new[] { "DateTime", "DXT", "Diver" }
          };

          // One timestamp is taken for the whole file, so every row and the file name share the
          // same moment.
          var date = DateTime.Now;
          // Every logger detected at start is paired, whether or not its row was ticked. A MAC
          // gives a row only when it has both a Baro entry and a Diver entry.
          // Only the first of each is used.
          var values = _initialDetectedLoggers.GroupBy(logger => logger.MacAddress);
          foreach (var value in values) {
            Logger parent = null;
            Logger child = null;
            try {
              // First throws when the group has no matching entry. The empty catch then leaves
              // parent or child null, and the null check below skips the group. If no Baro entry
              // exists, child is never looked up.
              parent = value.First(logger => logger.DiverNumber == DiverNumber.Baro);
              child = value.First(logger => logger.DiverNumber == DiverNumber.Diver);
            } catch {} // Supress exceptions
            if (parent != null && child != null) {
              output.Add(new[] {
                date.ToString("dd-MM-yyyy HH:mm:ss"),
                parent.SerialNumber,
                child.SerialNumber
              });
            }
          }

          try {
            // StreamWriter with only a path creates the file or overwrites it, so a second run on
            // the same day replaces the earlier links file.
            using (TextWriter tw = new StreamWriter(string.Format("{0}\\{1}_links.csv", MobileSettings.Instance.QueueFolder, date.ToString("yyyyMMdd")))) {
              for (var i = 0; i < output.Count; i++) {
                tw.WriteLine(string.Join(delimiter, output[i]));
              }
            }
          } catch (Exception exception) {
            // Write failures are logged and not rethrown, so StartSelectedLoggers goes on
            // normally.
            Logging.Instance.LogToDatabase(exception);
          }

        }
      

        private delegate void UpdateWakeupSessionProgressBarDelegate(int step, int total);

        /// <summary>
        /// Called from the wake-up timer's thread-pool thread. Invoke blocks that thread until the
        /// UI thread has run the else branch, which shows, for example, "Wake up session 5 / 30
        /// sec" and moves the bar one step.
        /// </summary>
        private void UpdateWakeUpSessionProgressBar(int step, int total) {
            if (this.InvokeRequired) {
                this.Invoke(new UpdateWakeupSessionProgressBarDelegate(UpdateWakeUpSessionProgressBar), new object[] { step, total });
            } else {
                lblInfo.Text = String.Format("Wake up session {0} / {1} sec", step, total);
                lblInfo.Refresh();
                pbMain.PerformStep();
                pbMain.Update();
            }
        }

        /// <summary>
        /// Stops the wake-up progress updates and resets the count, so the next StartWakeUpSession
        /// counts from 0 again.
        /// </summary>
        private void MobileServiceCommSessionDurationExpired()
        {
            if (this._wakeUpSessionTimer != null) {
                _wakeUpSessionTimer.Dispose();
                _wakeUpSessionTimer = null;
                _wakeUpSessionCount = 0;
            }
        }

        /// <summary>
        /// Number of timer ticks shown so far. It is reset to 0 only where the timer is disposed,
        /// in MobileServiceCommSessionDurationExpired and GotoStep1.
        /// </summary>
        private int _wakeUpSessionCount;
        private void WakeUpSessionTimerTick(Object stateInfo) {
            // Passes 0 through 30 to the display, which is 31 updates. After that the timer keeps
            // firing but changes nothing until it is disposed.
            if (this._wakeUpSessionCount <= 30) {
                UpdateWakeUpSessionProgressBar(_wakeUpSessionCount++, 30);
            }
        }
        private void StartWakeUpSession() {
            // A new session is started only once the service reports that the previous
            // communication session has expired. Otherwise nothing happens and the current session
            // is reused.
            if (this._mobileService.CommSessionDurationExpired) {
                if (!this._mobileService.IsInTransparantMode) {
                    // Transparent mode is switched on first, if needed, and the wake-up session is
                    // started only after that.
                    this._mobileService.StartTransparantMode();
                }
                // This timer fires on a thread-pool thread every second from now on. It is only
                // stopped by disposing it, which happens in
                // MobileServiceCommSessionDurationExpired, GotoStep1 or on Quit.
                _wakeUpSessionTimer = new System.Threading.Timer(WakeUpSessionTimerTick, null, 0, 1000);
                // The timer is created before the service call, so the progress display starts at
                // 0 even if that call takes a while.
                this._mobileService.StartWakeUpSession();
            }
        }
        /// <summary>
        /// Runs on _startDxtsThread, so every list update goes through UpdateListItem's Invoke. It
        /// relies on SynchronizeDictionary having already copied the checkbox states into each
        /// DiverBaro.Checked.
        /// </summary>
        private void StartSelectedLoggers() {
            try {
                // The loop walks a copy of the keys, in the dictionary's own order, and reads each
                // entry back by key.
                var keys = new List<string>(_diverBaroList.Keys);
                foreach (var macAddress in keys) {
                    var diverBaro = _diverBaroList[macAddress];
                    if (diverBaro.Checked) {
                        // Start a wake-up session, unless the previous one is still running
                        StartWakeUpSession();
                        // Each logger gets its own awake slot. The slot is ended after the start
                        // attempt, but only when the wake-up call for it succeeded. A logger whose
                        // wake-up fails is left untouched and shows as failed.
                        if (this._mobileService.StartWakeUpSessionLogger(macAddress)) {

                            if (diverBaro.Baro == null) {
                                this.UpdateListItem(lstLocations, macAddress, String.Format("{0} failed to start", diverBaro.Name));
                            }
                            this.UpdateListItem(lstLocations, macAddress, String.Format("{0} starting...", diverBaro.Name));
                            var logger = diverBaro.Baro;
                            // StartLogger gets the barometer Logger of this entry by ref. Its bool
                            // result alone decides between "started" and "failed to start".
                            if (this._mobileService.StartLogger(ref logger)) {
                                this.UpdateListItem(lstLocations, macAddress, String.Format("{0} started", diverBaro.Name));
                            } else {
                                this.UpdateListItem(lstLocations, macAddress, String.Format("{0} failed to start", diverBaro.Name));
                            }
                            // Ends the awake slot opened by StartWakeUpSessionLogger for this MAC
                            // before the next checked logger is handled.
                            this._mobileService.EndAwakeSlotLogger(macAddress);
                        } else {
                            this.UpdateListItem(lstLocations, macAddress, String.Format("{0} failed to start", diverBaro.Name));
                        }
                    }
                }

                // DXT-2123
                CreateCsv();

            } catch (MobileException mex) {
                // Both catch branches log with LogType.CommunicationError and end the thread
                // quietly. The rows keep whatever text they last received.
                Logging.Instance.LogToDatabase(mex, LogType.CommunicationError);
            } catch (Exception exc) {
                Logging.Instance.LogToDatabase(exc, LogType.CommunicationError);
            }
        }

        /// <summary>
        /// The add order fixes each image's position: the five status icons take positions 0 to 4,
        /// then G1B1C1 to G4B3C3 take 5 to 40. The ListviewImageIndex values that GetImageIndex
        /// returns are used directly as these positions, so the enum and this order must agree.
        /// </summary>
        public void InitializeListView() {
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("MOBILE_ERROR"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("MOBILE_OK"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("MOBILE_PROCESS"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("MOBILE_SKIPPED"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("MOBILE_BLANK"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B1C1"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B1C2"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B1C3"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B2C1"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B2C2"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B2C3"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B3C1"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B3C2"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G1B3C3"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B1C1"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B1C2"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B1C3"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B2C1"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B2C2"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B2C3"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B3C1"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B3C2"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G2B3C3"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B1C1"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B1C2"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B1C3"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B2C1"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B2C2"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B2C3"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B3C1"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B3C2"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G3B3C3"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B1C1"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B1C2"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B1C3"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B2C1"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B2C2"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B2C3"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B3C1"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B3C2"));
            this._imlIcons.Images.Add(MobileResourceManager.GetImageFromResource("G4B3C3"));

            this.lstLocations.SmallImageList = this._imlIcons;
            this.lstLocations.View = System.Windows.Forms.View.Details;
            // One unnamed column, 40 pixels narrower than the form, holds the icon and the logger
            // name.
            this.lstLocations.Columns.Add("", this.Width - 40, HorizontalAlignment.Left);
        }

        /// <summary>
        /// Creates a list of Diver - Barometer objects from the loggers that were detected before the start of the wake up session.
        /// </summary>
        /// <param name="initialDetectedLoggers">List of all loggers that where detected before the start of the wake up session.</param>
        /// <returns>A list of all Diver - Barometer objects that will be located.</returns>
        private Dictionary<string, DiverBaro> CreateDiverBaroList(List<Logger> initialDetectedLoggers) {
            // Result maps MAC to DiverBaro. Its insertion order follows DisplayName, and that
            // order becomes the row order in BuildList.
            var diverBaroList = new Dictionary<string, DiverBaro>();
            // Get detected loggers that were detected at the initial start of the application
            foreach (var barologger in initialDetectedLoggers.OrderBy(logger => logger.DisplayName)) {
                // Only Baro entries get a row; Diver entries are used only for
                // the CSV. If a MAC appears twice, the one first in DisplayName order wins.
                if (barologger.DiverNumber == DiverNumber.Baro) {
                    if (!diverBaroList.ContainsKey(barologger.MacAddress)) {
                        diverBaroList.Add(barologger.MacAddress, new DiverBaro(barologger));
                    }
                }
            }

            return diverBaroList;
        }

        private void BuildListTimerTick(Object sender, EventArgs e) {
            // Disabling the timer first makes the tick one-shot, so BuildList runs once per form.
            if (this._buildListTimer != null) {
                this._buildListTimer.Enabled = false;
            }
            BuildList();
        }

        private delegate void AddListItemDelegate(ListView lst, ListviewImageIndex imageIndex, string text);

        /// <summary>
        /// When called off the UI thread, Invoke re-runs this method on the UI thread and waits for
        /// it. The enum value becomes the item's ImageIndex without any check.
        /// </summary>
        public void AddListItemToListView(ListView lst, ListviewImageIndex imageIndex, string text) {
            if (this.InvokeRequired) {
                this.Invoke(new AddListItemDelegate(AddListItemToListView), new object[] { lst, imageIndex, text });
            } else {
                lst.Items.Add(new ListViewItem {
                    Text = text,
                    ImageIndex = (int)imageIndex
                });
                this.Refresh();
            }
        }

        private delegate void UpdateListItemDelegate(ListView lst, string macAddress, string displayText);

        /// <summary>
        /// Finds the row by the position of macAddress among the dictionary keys, so it depends on
        /// rows having been added in key enumeration order and on the dictionary not being replaced
        /// since. macAddress must be one of those keys.
        /// </summary>
        private void UpdateListItem(ListView lst, string macAddress, string displayText) {
            if (this.InvokeRequired) {
                this.Invoke(new UpdateListItemDelegate(UpdateListItem), new object[] { lst, macAddress, displayText });
            } else {
                var keys = new List<string>(_diverBaroList.Keys);
                var index = keys.IndexOf(macAddress);
                lst.Items[index].Text = displayText;
                lst.Refresh();
            }
        }

        private delegate void ShowProgressBarDelegate(OpenNETCF.Windows.Forms.ProgressBar2 pb, bool show, bool reset);

        private void BuildList() {
            // Replaces the dictionary before adding rows, so row i belongs to the i-th key.
            _diverBaroList = this.CreateDiverBaroList(this._initialDetectedLoggers);

            // Each row's icon comes from the barometer's battery, signal and correlation values,
            // and its text from DiverBaro.Name.
            foreach (var pair in _diverBaroList) {
                var imageIndex = this.GetImageIndex(pair.Value.Baro);
                AddListItemToListView(lstLocations, (ListviewImageIndex)imageIndex, pair.Value.Name);
            }
            // Every row starts ticked. The ListView's Checked state is copied into the DiverBaro
            // objects only when Start is pressed.
            foreach (ListViewItem item in lstLocations.Items) {
                item.Checked = true;
            }

            this.lstLocations.Refresh();
        }

        private void MnuQuitClick(object sender, EventArgs e) {
            // The form closes only if MustQuitApplication returns true.
            if (MobileApplication.MustQuitApplication()) {
                if (this._wakeUpSessionTimer != null) {
                    _wakeUpSessionTimer.Dispose();
                    _wakeUpSessionTimer = null;
                }
                // The flag must be set before DialogResult, because setting DialogResult closes
                // the modal form and FrmStep1a_Closing would otherwise cancel that.
                this._closingAllowed = true;
                this.DialogResult = DialogResult.Abort;
            }
        }

        private void MnuStartClick(object sender, EventArgs e) {

            // Runs on the UI thread before the worker starts, so the worker reads settled Checked
            // values and never touches the ListView's checkboxes itself.
            SynchronizeDictionary(lstLocations, _diverBaroList);

            // Execute method StartSelectedLoggers in a different thread
            _startDxtsThread = new Thread(this.StartSelectedLoggers);
            // Each press starts a new thread, and nothing here waits for or checks an earlier one.
            _startDxtsThread.Start();
        }

        /// <summary>
        /// Matches rows to entries by comparing the row text with DiverBaro.Name, and the first
        /// entry with that name wins. Once UpdateListItem has changed a row's text to a status
        /// message, it no longer matches, and that entry keeps its previous Checked value.
        /// </summary>
        private void SynchronizeDictionary(ListView listView, Dictionary<string, DiverBaro> diverBaroList) {
            foreach (ListViewItem tmpListViewItem in listView.Items) {
                try {
                    foreach (var keyValuePair in diverBaroList) {
                        if (keyValuePair.Value.Name == tmpListViewItem.Text) {
                            diverBaroList[keyValuePair.Key].Checked = tmpListViewItem.Checked;
                            break;
                        }
                    }
                } catch (KeyNotFoundException) { }

            }
        }

      
      
      

        private void MnuRescanClick(object sender, EventArgs e) {
            GotoStep1();
        }

        private void MnuFtpClick(object sender, EventArgs e) {
            GotoStep3();
        }

        /// <summary>
        /// Stops and disposes the list timer and the wake-up timer, then returns Retry so the
        /// caller can run the scan again.
        /// </summary>
        private void GotoStep1() {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            _buildListTimer.Enabled = false;
            _buildListTimer.Dispose();

            if (this._wakeUpSessionTimer != null) {
                _wakeUpSessionTimer.Dispose();
                _wakeUpSessionTimer = null;
                _wakeUpSessionCount = 0;
            }
            this._closingAllowed = true;
            this.DialogResult = DialogResult.Retry;
        }

        private void GotoStep3() {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            // A wait cursor is shown while FrmStep3 is being built.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            using (FrmStep3 frmStep3 = new FrmStep3(this.pboDiverGateBatt.Image)) {
                frmStep3.ShowDialog();
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                // After the FTP step, the FTP button is turned off if the queue folder holds no
                // files, for example once the CSV and other queued files have been sent.
                string[] queueFiles = Directory.GetFiles(MobileSettings.Instance.QueueFolder);
                if (queueFiles == null || queueFiles.Length == 0)
                    ControlExtension.SetControlPropertyThreadSafe(btnFTP, "Enabled", false);
            }
        }

        /// <summary>
        /// A null BatteryVoltage returns -1, which BuildList passes on as the row's image index.
        /// Otherwise the voltage text loses its last character, so "3.6V" is read as 3.6, using the
        /// current culture's number format.
        /// </summary>
        public int GetImageIndex(Logger diver) {
            if (diver.BatteryVoltage == null) {
               return  -1;
            }

            double voltage = double.Parse(diver.BatteryVoltage.Substring(0, diver.BatteryVoltage.Length - 1));

            // Voltage picks G1 to G4, tested against LoggerBatteryLevel1, 2 and 3 in that order,
            // with G4 for anything at or above Level3. Signal picks B3 when above LoggerSignal1,
            // B2 when above LoggerSignal2, otherwise B1. Correlation picks C3 below
            // LoggerCorrelation1, C2 below LoggerCorrelation2, otherwise C1. For example, voltage
            // under Level1, signal above Signal1 and correlation under Correlation1 give G1B3C3.
            // Each comparison is strict, so a value equal to a limit falls to the next branch.
            int index = 0;
            if (voltage < MobileSettings.Instance.LoggerBatteryLevel1) {
                if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal1) {
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        index = (int)ListviewImageIndex.G1B3C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        index = (int)ListviewImageIndex.G1B3C2;
                    } else {
                        index = (int)ListviewImageIndex.G1B3C1;
                    }
                } else if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal2) {
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        index = (int)ListviewImageIndex.G1B2C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        index = (int)ListviewImageIndex.G1B2C2;
                    } else {
                        index = (int)ListviewImageIndex.G1B2C1;
                    }
                } else {
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        index = (int)ListviewImageIndex.G1B1C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        index = (int)ListviewImageIndex.G1B1C2;
                    } else {
                        index = (int)ListviewImageIndex.G1B1C1;
                    }
                }
            } else if (voltage < MobileSettings.Instance.LoggerBatteryLevel2) {
                if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal1) {
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        index = (int)ListviewImageIndex.G2B3C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        index = (int)ListviewImageIndex.G2B3C2;
                    } else {
                        index = (int)ListviewImageIndex.G2B3C1;
                    }
                } else if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal2) {
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        index = (int)ListviewImageIndex.G2B2C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        index = (int)ListviewImageIndex.G2B2C2;
                    } else {
                        index = (int)ListviewImageIndex.G2B2C1;
                    }
                } else {
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        index = (int)ListviewImageIndex.G2B1C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        index = (int)ListviewImageIndex.G2B1C2;
                    } else {
                        index = (int)ListviewImageIndex.G2B1C1;
                    }
                }
            } else if (voltage < MobileSettings.Instance.LoggerBatteryLevel3) {
                if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal1) {
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        index = (int)ListviewImageIndex.G3B3C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        index = (int)ListviewImageIndex.G3B3C2;
                    } else {
                        index = (int)ListviewImageIndex.G3B3C1;
                    }
                } else if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal2) {
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        index = (int)ListviewImageIndex.G3B2C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        index = (int)ListviewImageIndex.G3B2C2;
                    } else {
                        index = (int)ListviewImageIndex.G3B2C1;
                    }
                } else {
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        index = (int)ListviewImageIndex.G3B1C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        index = (int)ListviewImageIndex.G3B1C2;
                    } else {
                        index = (int)ListviewImageIndex.G3B1C1;
                    }
                }
            } else {
                if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal1) {
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        index = (int)ListviewImageIndex.G4B3C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        index = (int)ListviewImageIndex.G4B3C2;
                    } else {
                        index = (int)ListviewImageIndex.G4B3C1;
                    }
                } else if (diver.SignalStrength > MobileSettings.Instance.LoggerSignal2) {
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        index = (int)ListviewImageIndex.G4B2C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        index = (int)ListviewImageIndex.G4B2C2;
                    } else {
                        index = (int)ListviewImageIndex.G4B2C1;
                    }
                } else {
                    if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation1) {
                        index = (int)ListviewImageIndex.G4B1C3;
                    } else if (diver.CorrelationLevel < MobileSettings.Instance.LoggerCorrelation2) {
                        index = (int)ListviewImageIndex.G4B1C2;
                    } else {
                        index = (int)ListviewImageIndex.G4B1C1;
                    }
                }
            }

            return index;
        }


        private void FrmStep1a_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // Cancels every close attempt until Quit or Rescan has set _closingAllowed.
            e.Cancel = !this._closingAllowed;
        }
    }
}
