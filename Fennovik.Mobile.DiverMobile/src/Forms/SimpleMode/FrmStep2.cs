/*
 * Reads the data loggers listed in a station dictionary on a background thread, shows one status
 * row per station and per logger, and then writes each processed logger's stored data blocks as a
 * file into the queue folder. The constructor builds the logger list and the id-keyed row
 * dictionaries, subscribes to the gateway events and starts a thread that runs ProcessDataLoggers,
 * then SaveDataFiles, then re-enables the buttons. Row positions are derived from the key order of
 * _viewList, which the list build and each status update share. Control changes from other threads
 * are marshalled, and the form closes only once _magSluiten is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using Fennovik.Mobile.Communication;
using Fennovik.Mobile.Data.DatabaseObjects;
using Fennovik.Mobile.DiverMobile.Control;
using Fennovik.Mobile.General;
using EntitySpaces.DynamicQuery;

namespace Fennovik.Mobile.DiverMobile.Forms.SimpleMode
{
    /// <summary>
    /// Ends with DialogResult Retry from ReScan or Abort from Quit; FTP opens FrmStep3 on top
    /// without closing this form.
    /// </summary>
    public sealed class FrmStep2 : Form
    {
        /// <summary>
        /// Closing is cancelled while this is false; GotoStep1 and MnuQuitClick set it just before
        /// assigning DialogResult.
        /// </summary>
        private bool _magSluiten;
        /// <summary>
        /// Baro and Diver loggers of each station in dictionary order, built once in the
        /// constructor; its count is the main progress bar maximum and the "n / total" denominator.
        /// </summary>
        private readonly List<Logger> _initialDetectedLoggers;
        /// <summary>
        /// Loggers whose read returned 1 or 2, filled by the processing thread and read afterwards
        /// by SaveDataFiles on that same thread.
        /// </summary>
        private readonly List<Logger> _processedLoggers = new List<Logger>();
        private readonly MobileService _mobileService;
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Station entries keyed by station key; an entry can carry a Diver, a Baro, both or
        /// neither.
        /// </summary>
        private Dictionary<string, DiverBaro> _diverBaroList;
        private Logger _currentLogger;
        /// <summary>
        /// Row text by key: logger ids map to an indented type label, later with a byte count, and
        /// station keys to the station name; key order fixes each row's position.
        /// </summary>
        private Dictionary<string, string> _viewList = new Dictionary<string, string>();
        private Dictionary<string, string> _typeList = new Dictionary<string, string>();
        /// <summary>
        /// Running byte total per logger id, starting at 0 and raised by each logger info event.
        /// </summary>
        private Dictionary<string, int> _byteList = new Dictionary<string, int>();
        /// <summary>
        /// ListviewImageIndex value per row key, stored as int.
        /// </summary>
        private Dictionary<string, int> _statusList = new Dictionary<string, int>();
        /// <summary>
        /// Runs TimerTick off the UI thread; started at the end of the constructor.
        /// </summary>
        private Thread processThread;
        private delegate void ClearListDelegate();
        private delegate void ShowProgressBarDelegate(ProgressBar2 pb, bool show, bool reset);
        private delegate void EnableMenuItemsDelegate(bool enable, Button btn);
        private delegate void UpdateMainProgressBarDelegate(int counter, int loggerCount);
        private delegate void UpdateWakeupSessionProgressBarDelegate(int step, int total);
        /// <summary>
        /// Created by StartWakeUpSession for each wake-up session and disposed when the gateway
        /// reports the session finished.
        /// </summary>
        private System.Threading.Timer _wakeUpSessionTimer;
        /// <summary>
        /// Seconds counted in the current wake-up session, reset to 0 when the session finishes.
        /// </summary>
        private int _wakeUpSessionCount;

        private System.ComponentModel.IContainer components;
        private ProgressBar2 pbMain;
        private Panel pnlMain;
        private Label lblTitle;
        private ImageList imlIcons;
        private ImageList imageList1;
        private Label lblInfo;
        private CollectingListview lstInfo;
        private PictureBox pboBattery;
        private Button btnQuit;
        private Button btnFTP;
        private Button btnReScan;
        private Button btnSkip;
        private ProgressBar2 pbWakeUpSession;

        /// <summary>
        /// Runs the two-argument constructor first, so the reading thread is already started when
        /// the battery image is set.
        /// </summary>
        public FrmStep2(MobileService mobileService, Dictionary<string, DiverBaro> dbList, Image batt)
            : this(mobileService, dbList)
        {
            pboBattery.Image = batt;
            pboBattery.Refresh();
        }

        public FrmStep2(MobileService mobileService, Dictionary<string, DiverBaro> diverBaroList)
        {
            // Controls must exist before BuildListView fills lstInfo and before the progress bar
            // limits are set.
            InitializeComponent();

            _diverBaroList = diverBaroList;
            _initialDetectedLoggers = BuildLoggerList(_diverBaroList);
            _mobileService = mobileService;
            _mobileService.GatewayErrorReceived += MobileServiceGatewayErrorReceived;
            _mobileService.GatewayLoggerInfoReceived += MobileServiceGatewayLoggerInfoReceived;
            _mobileService.GatewayWakeupFinished += MobileServiceWakeupSessionFinished;

            // _viewList and _statusList hold station keys and logger ids, _typeList and _byteList
            // only logger ids, so lookups by logger id in the event handler and UpdateStatus find
            // an entry in each.
            BuildDictionaries(ref _viewList, ref _typeList, ref _byteList, ref _statusList);
            BuildListView(_viewList);

            Text = MobileResourceManager.GetStringFromResource("MSG_APPLICATION_TITLE");
            pbMain.Step = 1;
            // One step per logger; with 2 stations each holding a Diver and a Baro the bar runs to
            // 4.
            pbMain.Maximum = _initialDetectedLoggers.Count;
            pbWakeUpSession.Step = 1;
            // One step per second of the configured session duration, matching the one-second
            // timer started in StartWakeUpSession.
            pbWakeUpSession.Maximum = MobileSettings.Instance.WakeupSessionDuration;
            processThread = new Thread(TimerTick);
            // Started last, after the lists, handlers and bars are set up, because the thread
            // reads them at once.
            processThread.Start();
        }

        private void BuildDictionaries(ref Dictionary<string, string> viewList, ref Dictionary<string, string> typeList,
                                       ref Dictionary<string, int> byteList, ref Dictionary<string, int> statusList)
        {
            // Order matters for the status list only: it takes its keys from the view list just
            // built, so station rows get a status too.
            viewList = BuildViewList(_diverBaroList);
            typeList = BuildTypeList(_diverBaroList);
            byteList = BuildByteList(_diverBaroList);
            statusList = BuildStatusList(viewList);
        }

        private Dictionary<string, int> BuildStatusList(Dictionary<string, string> viewList)
        {
            Dictionary<string, int> returnValue = new Dictionary<string, int>();
            foreach (KeyValuePair<string, string> pair in viewList)
            {
                // Every row starts Blank; ProcessDataLoggers later sets Process while reading,
                // Error, Ok or Skipped from the read result.
                returnValue.Add(pair.Key, (int)ListviewImageIndex.Blank);
            }
            return returnValue;
        }

        private Dictionary<string, int> BuildByteList(Dictionary<string, DiverBaro> diverBaroList)
        {
            Dictionary<string, int> returnValue = new Dictionary<string, int>();
            foreach (KeyValuePair<string, DiverBaro> pair in diverBaroList)
            {
                // Dictionary.Add throws ArgumentException when the same logger id occurs twice
                // across entries, which aborts the constructor.
                if (pair.Value != null && pair.Value.Diver != null)
                {
                    returnValue.Add(pair.Value.Diver.Id.ToString(), 0);
                }
                if (pair.Value != null && pair.Value.Baro != null)
                {
                    returnValue.Add(pair.Value.Baro.Id.ToString(), 0);
                }
            }
            return returnValue;
        }

        private Dictionary<string, string> BuildTypeList(Dictionary<string, DiverBaro> diverBaroList)
        {
            Dictionary<string, string> returnValue = new Dictionary<string, string>();
            foreach (KeyValuePair<string, DiverBaro> pair in diverBaroList)
            {
                if (pair.Value != null && pair.Value.Diver != null)
                {
                    returnValue.Add(pair.Value.Diver.Id.ToString(), "Diver");
                }
                if (pair.Value != null && pair.Value.Baro != null)
                {
                    // The trailing space makes "Baro " the same length as "Diver".
                    returnValue.Add(pair.Value.Baro.Id.ToString(), "Baro ");
                }
            }
            return returnValue;
        }

        private Dictionary<string, string> BuildViewList(Dictionary<string, DiverBaro> diverBaroList)
        {
            Dictionary<string, string> returnValue = new Dictionary<string, string>();
            foreach (KeyValuePair<string, DiverBaro> pair in diverBaroList)
            {
                if (pair.Value != null && pair.Value.Diver != null)
                {
                    // The four leading spaces indent logger rows; the station name, added after
                    // its loggers, is shown above them because BuildListView adds rows in reverse
                    // key order.
                    returnValue.Add(pair.Value.Diver.Id.ToString(), string.Format("    {0}", "Diver"));
                }
                if (pair.Value != null && pair.Value.Baro != null)
                {
                    returnValue.Add(pair.Value.Baro.Id.ToString(), string.Format("    {0}", "Baro "));
                }
                if (pair.Value != null)
                {
                    // Station rows use the dictionary key, so a station key equal to a logger id
                    // string makes Add throw.
                    returnValue.Add(pair.Key, pair.Value.Name);
                }
            }
            return returnValue;
        }

        private List<Logger> BuildLoggerList(Dictionary<string, DiverBaro> diverBaroList)
        {
            List<Logger> returnValue = new List<Logger>();
            foreach (KeyValuePair<string, DiverBaro> pair in diverBaroList)
            {
                // Per entry the Baro is listed before the Diver; ProcessDataLoggers walks each MAC
                // group backwards, so for an entry whose two loggers share a MAC address the Diver
                // is read first.
                if (pair.Value != null && pair.Value.Baro != null)
                {
                    returnValue.Add(pair.Value.Baro);
                }
                if (pair.Value != null && pair.Value.Diver != null)
                {
                    returnValue.Add(pair.Value.Diver);
                }
            }
            return returnValue;
        }

        private void ChangeListItem(int index, string key)
        {
            // index is the list row, key the dictionary key; the row gets the key's current status
            // icon and text.
            lstInfo.ChangeListItem(index, (ListviewImageIndex)_statusList[key], _viewList[key]);
        }

        private void ShowList(Dictionary<string, string> list)
        {
            // Rewrites rows already in lstInfo without adding items; key i goes to row Count-1-i,
            // the same mapping as BuildListView and UpdateStatus.
            List<string> keyList = new List<string>();
            foreach (string key in list.Keys)
            {
                keyList.Add(key);
            }
            for (int i = keyList.Count - 1; i >= 0; i--)
            {
                string key = keyList[i];
                string item = list[key];
                lstInfo.ChangeListItem(keyList.Count - 1 - i, (ListviewImageIndex)_statusList[key], item);
            }
        }

        private void BuildListView(Dictionary<string, string> list)
        {
            // Rebuilds the whole list; rows are added from the last key to the first, so keys
            // [diverId, baroId, station] show as station, Baro, Diver.
            lstInfo.ClearList();

            List<string> keyList = new List<string>(list.Keys);
            for (int i = keyList.Count - 1; i >= 0; i--)
            {
                string key = keyList[i];
                string item = list[key];
                DiverBaro db = null;
                try
                {
                    // Logger-id keys are not in _diverBaroList, so this lookup throws and is
                    // swallowed, leaving db null.
                    db = _diverBaroList[key];
                }
                catch
                {
                }
                if (db != null)
                {
                    // Station rows take their icon from lstInfo.GetImageIndex for the station's
                    // Baro; logger rows start with their Blank status.
                    int imageId = lstInfo.GetImageIndex(db.Baro);
                    lstInfo.AddListViewItem((ListviewImageIndex)imageId, item);
                }
                else
                {
                    lstInfo.AddListViewItem((ListviewImageIndex)_statusList[key], item);
                }
            }
            lstInfo.RefreshList();
        }

        private void MobileServiceGatewayLoggerInfoReceived(string loggerId, int bytesRead)
        {
            try
            {
                // Runs on the thread that raises the gateway event; a logger id not in _byteList
                // or _typeList throws here and is only logged, so the byte count for that event is
                // lost.
                _byteList[loggerId] = _byteList[loggerId] + bytesRead;
                // Example: a Diver at 1024 bytes that receives 512 shows "    Diver 1536 bytes".
                _viewList[loggerId] = string.Format("    {0} {1} bytes", _typeList[loggerId], _byteList[loggerId]);
                UpdateStatus(loggerId, (int)ListviewImageIndex.Process); //Reading data
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }
        }

        public void ClearList()
        {
            // Marshals to the UI thread and returns, so the clear runs once, on that thread.
            if (InvokeRequired)
            {
                Invoke(new ClearListDelegate(ClearList));
                return;
            }
            if (lstInfo == null)
            {
                return;
            }
            lstInfo.Items.Clear();
        }

        private void MobileServiceWakeupSessionFinished(List<Logger> loggers)
        {
            // Guarded because _wakeUpSessionTimer is only set when StartWakeUpSession found the
            // session expired.
            if (_wakeUpSessionTimer != null)
            {
                _wakeUpSessionTimer.Dispose();
                _wakeUpSessionTimer = null;
                _wakeUpSessionCount = 0;
            }

            // Switches back to the main bar: the wake-up bar is hidden and zeroed for the next
            // session, while the main bar keeps its value.
            ShowProgressBar(pbWakeUpSession, false, true);
            ShowProgressBar(pbMain, true, false);
            // Skip was disabled for the wake-up session.
            DoEnableButton(true, btnSkip);
        }

        /// <summary>
        /// Doel van de timer callback methode is het updaten van de progress bar.
        /// Één keer per seconde wordt een tick op de timer callback methode gegenereerd.
        /// Daarbij wordt aan de hand van variabele _wakeUpSessionCount bepaald welke stap van de progress bar dient te worden weergegeven.
        /// Het maximum voor de progress bar wordt apart met een afzondelijke instructie gezet.
        /// </summary>
        /// <param name="stateInfo">informatie mbt de state van de timer</param>
        private void WakeUpSessionTimerTick(object stateInfo)
        {
            // The counter starts at 0 and is incremented through WakeupSessionDuration, the bar
            // maximum, so with 3 seconds the label reaches "3 / 3 sec" and then stops changing
            // while the timer keeps firing until the session finishes.
            if (_wakeUpSessionCount <= MobileSettings.Instance.WakeupSessionDuration)
            {
                // Post-increment: the label shows the value before counting, so the first tick, at
                // time 0, shows "0 / n".
                int current = _wakeUpSessionCount++;
                UpdateWakeUpSessionProgressBar(current, MobileSettings.Instance.WakeupSessionDuration);
            }
        }

        private void StartWakeUpSession()
        {
            // Starts a session only when the service reports the communication session time has
            // run out; otherwise the call does nothing, so ProcessDataLoggers can call it before
            // each group and each logger.
            if (_mobileService.CommSessionDurationExpired)
            {
                if (!_mobileService.IsInTransparantMode)
                {
                    _mobileService.StartTransparantMode();
                }
                // Due time 0 and period 1000 ms: the first tick fires at once on a thread-pool
                // thread, then once a second until disposed in MobileServiceWakeupSessionFinished.
                _wakeUpSessionTimer = new System.Threading.Timer(WakeUpSessionTimerTick, null, 0, 1000);
                ShowProgressBar(pbMain, false, false);
                ShowProgressBar(pbWakeUpSession, true, true);
                DoEnableButton(false, btnSkip);
                // The bars and Skip are switched before the service call, so the wake-up progress
                // is visible while it runs.
                _mobileService.StartWakeUpSession();
            }
        }

        private void ProcessDataLoggers()
        {
            try
            {
                // Counts loggers actually read, starting at 1 so the label shows "1 / n" after the
                // first.
                int loggerCounter = 1;
                int loggerCount = _initialDetectedLoggers.Count;
                // Loggers sharing a MAC address are woken together once per group.
                var groups = from logger in _initialDetectedLoggers
                             group logger by logger.MacAddress into grp
                             select grp;
                foreach (var grp in groups)
                {
                    string macAddress = grp.Key;
                    var logs = _initialDetectedLoggers.FindAll(logger => logger.MacAddress == macAddress).ToList();
                    StartWakeUpSession();
                    bool awake = _mobileService.StartWakeUpSessionLogger(macAddress);
                    // A group that does not wake is skipped whole: its rows keep their status and
                    // the main bar does not advance for it.
                    if (awake)
                    {
                        // Walks the group from last to first.
                        for (int ix = logs.Count - 1; ix >= 0; ix--)
                        {
                            StartWakeUpSession();
                            Logger logger = logs[ix];
                            _currentLogger = logger;
                            UpdateStatus(logger.Id.ToString(), (int)ListviewImageIndex.Process);
                            // Result 0 marks the row Error and does not queue the logger;
                            // 1 stamps and saves the logger before queueing it; 2 queues it
                            // without saving. Any other value leaves the row at Process.
                            int result = _mobileService.ReadDataFromLogger(ref logger);
                            // Because logger is passed by ref, the status updates and saving below
                            // use whatever logger the service leaves in the variable.
                            if (result == 0)
                            {
                                UpdateStatus(logger.Id.ToString(), (int)ListviewImageIndex.Error);
                            }
                            else if (result == 1)
                            {
                                logger.LastProcessTime = DateTime.Now;
                                logger.SaveLogger();
                                _processedLoggers.Add(logger);
                                UpdateStatus(logger.Id.ToString(), (int)ListviewImageIndex.Ok);
                            }
                            else if (result == 2)
                            {
                                _processedLoggers.Add(logger);
                                UpdateStatus(logger.Id.ToString(), (int)ListviewImageIndex.Skipped);
                            }
                            // The bar advances for each logger read whatever its result; with 3
                            // loggers the label goes 1 / 3, 2 / 3, 3 / 3.
                            UpdateMainProgressBar(loggerCounter++, loggerCount);
                        }
                        // Reached only for groups that woke up.
                        _mobileService.EndAwakeSlotLogger(macAddress);
                    }
                }
            }
            catch (MobileException me)
            {
                // An exception stops all remaining loggers; loggers already in _processedLoggers
                // are still saved by SaveDataFiles.
                Logging.Instance.LogToDatabase(me, LogType.Error);
            }
            catch (Exception e)
            {
                Logging.Instance.LogToDatabase(e, LogType.Error);
            }
        }

        private void ShowProgressBar(ProgressBar2 pb, bool show, bool reset)
        {
            if (InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has applied the change.
                Invoke(new ShowProgressBarDelegate(ShowProgressBar), pb, show, reset);
            }
            else
            {
                // reset zeroes Value before the bar is shown or hidden.
                if (reset)
                {
                    pb.Value = 0;
                }
                pb.Visible = show;
            }
        }

        private void UpdateMainProgressBar(int step, int total)
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateMainProgressBarDelegate(UpdateMainProgressBar), step, total);
            }
            else
            {
                lblInfo.Text = string.Format("{0} / {1}", step, total);
                lblInfo.Refresh();
                // Step is 1, so each call moves the bar by one logger.
                pbMain.PerformStep();
                pbMain.Update();
            }
        }

        private void UpdateWakeUpSessionProgressBar(int step, int total)
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateWakeupSessionProgressBarDelegate(UpdateWakeUpSessionProgressBar), step, total);
            }
            else
            {
                // Example with a 30 second session: the sixth tick shows "Wake up session 5 / 30
                // sec".
                lblInfo.Text = string.Format("Wake up session {0} / {1} sec", step, total);
                lblInfo.Refresh();
                pbWakeUpSession.PerformStep();
                pbWakeUpSession.Update();
            }
        }

        private void UpdateStatus(string loggerId, int status)
        {
            // The row comes from the key's position in _viewList: with keys [diverId, baroId,
            // station], baroId at index 1 maps to row 3 - 1 - 1 = 1.
            List<string> keyList = new List<string>(_viewList.Keys);
            // For an id not in _viewList the status is still stored, and ChangeListItem then
            // throws when it looks up the row text.
            _statusList[loggerId] = status;
            int index = keyList.IndexOf(loggerId);
            int row = keyList.Count - 1 - index;
            ChangeListItem(row, loggerId);
        }

        private void TimerTick()
        {
            if (_timer != null)
            {
                _timer.Enabled = false;
            }
            // Saving starts only after all reading has finished, on this same thread.
            ProcessDataLoggers();
            SaveDataFiles();
            Cursor.Current = Cursors.Default;
            // Runs after SaveDataFiles, so the FTP state set here is the one that remains.
            DoEnableButton(false, btnSkip);
            DoEnableButton(true, btnReScan);
            DoEnableButton(true, btnFTP);
            DoEnableButton(true, btnQuit);
        }

        private void DoEnableButton(bool enable, Button btn)
        {
            if (InvokeRequired)
            {
                // Returns after Invoke so the UI-thread call does the work once.
                Invoke(new EnableMenuItemsDelegate(DoEnableButton), enable, btn);
                return;
            }
            btn.Enabled = enable;
        }

        private bool SaveDataFiles()
        {
            // Counted before the loop; skipped loggers (result 2) count too, so FTP is enabled
            // when any logger was queued.
            int processedCount = _processedLoggers.Count;
            try
            {
                foreach (Logger processedLogger in _processedLoggers)
                {
                    TblLoggerDataCollection tblLoggerDataCollection = new TblLoggerDataCollection();
                    // Loads only the data block and read date of this logger's rows, in ascending
                    // block number so the blocks join in sequence.
                    tblLoggerDataCollection.Query
                        .Select(tblLoggerDataCollection.Query.LdDataBlock,
                        tblLoggerDataCollection.Query.LdDateRead)
                        .Where(
                            tblLoggerDataCollection.Query.LgId ==
                            processedLogger.Id).OrderBy(
                       tblLoggerDataCollection.Query.LdBlockNumber.Ascending);

                    tblLoggerDataCollection.Query.Load();

                    List<byte> dataToSave = new List<byte>();
                    DateTime? dateRead = null;
                    for (int ix = 0; ix < tblLoggerDataCollection.Count; ix++)
                    {
                        TblLoggerData loggerData = tblLoggerDataCollection[ix];
                        dataToSave.AddRange((byte[])loggerData.LdDataBlock);
                        // The read date comes from the last row, the highest block number; a
                        // logger with no rows writes no file.
                        if (ix == (tblLoggerDataCollection.Count - 1)) dateRead = loggerData.LdDateRead;
                    }
                    if (dataToSave.Count > 0)
                    {
                        // Without a read date the current time is used; the file name parts are
                        // location, date-time and serial number, in that order.
                        DataFile dataFile = new DataFile(dataToSave.ToArray(), MobileSettings.Instance.QueueFolder, dateRead ?? DateTime.Now,
                                                processedLogger.LocationCode, processedLogger.SerialNumber, DataFile.NameConventions.Location, DataFile.NameConventions.DateTime, DataFile.NameConventions.SerialNumber);
                        dataFile.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                // The first failure stops the remaining loggers and returns false; the finally
                // block still sets FTP.
                Logging.Instance.LogToDatabase(ex, LogType.Error);
                return false;
            }
            finally
            {
                // SetControlPropertyThreadSafe is used because this runs on the processing thread.
                btnFTP.SetControlPropertyThreadSafe("Enabled", processedCount > 0);
            }
            return true;
        }

        private void GotoStep1()
        {
            Cursor.Current = Cursors.Default;

            // Detaching all three handlers stops gateway events from updating this form after it
            // closes.
            _mobileService.GatewayErrorReceived -= MobileServiceGatewayErrorReceived;
            _mobileService.GatewayLoggerInfoReceived -= MobileServiceGatewayLoggerInfoReceived;
            _mobileService.GatewayWakeupFinished -= MobileServiceWakeupSessionFinished;
            // Must be set before DialogResult, whose assignment starts the close that
            // FrmStep2_Closing would otherwise cancel.
            _magSluiten = true;
            DialogResult = DialogResult.Retry;
        }

        private void GotoStep3()
        {
            Cursor.Current = Cursors.Default;

            _mobileService.GatewayErrorReceived -= MobileServiceGatewayErrorReceived;
            _mobileService.GatewayLoggerInfoReceived -= MobileServiceGatewayLoggerInfoReceived;
            // Only the error handler is attached again when FrmStep3 returns and this form stays
            // open; the reading has ended by then.
            _mobileService.GatewayWakeupFinished -= MobileServiceWakeupSessionFinished;

            Cursor.Current = Cursors.WaitCursor;

            // FrmStep3 is shown modally and disposed by the using block; this form stays open
            // behind it.
            using (var frm = new FrmStep3(pboBattery.Image))
            {
                frm.ShowDialog();
                _mobileService.GatewayErrorReceived += MobileServiceGatewayErrorReceived;
                Cursor.Current = Cursors.Default;
                // When FrmStep3 leaves the queue folder empty, FTP is disabled; otherwise its
                // state is left as it was.
                string[] files = System.IO.Directory.GetFiles(MobileSettings.Instance.QueueFolder);
                if(files == null || files.Length == 0)
                {
                    btnFTP.SetControlPropertyThreadSafe("Enabled", false);
                }
            }
        }

        private void MobileServiceGatewayErrorReceived(MobileException ex)
        {
            // Only threshold warnings are collected, into the application-wide list; other gateway
            // errors are ignored by this form.
            if (ex.IsThresHoldWarning)
            {
                MobileApplication.Instance.ThresholdWarnings.Add(ex);
            }
        }

        private void MnuQuitClick(object sender, EventArgs e)
        {
            // If MustQuitApplication returns false nothing changes and the form stays open.
            if (MobileApplication.MustQuitApplication())
            {
                _mobileService.GatewayErrorReceived -= MobileServiceGatewayErrorReceived;
                _mobileService.GatewayLoggerInfoReceived -= MobileServiceGatewayLoggerInfoReceived;
                _mobileService.GatewayWakeupFinished -= MobileServiceWakeupSessionFinished;
                _magSluiten = true;
                // Abort distinguishes this exit from the Retry set by GotoStep1.
                DialogResult = DialogResult.Abort;
            }
        }

        private void MnuSkipClick(object sender, EventArgs e)
        {
            // _currentLogger is null until the first logger is read; Skip is enabled before then
            // (at the start and by the wake-up finish), and a click then has nothing to skip.
            if (_currentLogger != null)
                _currentLogger.SkipLogger();
        }

        private void MnuRescanClick(object sender, EventArgs e)
        {
            GotoStep1();
        }

        private void MnuFtpClick(object sender, EventArgs e)
        {
            GotoStep3();
        }

        private void FrmStep2_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Each close, including from the title bar, is cancelled until Quit or ReScan has set
            // _magSluiten.
            e.Cancel = !_magSluiten;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls from the form's resources; the button Click handlers and the Closing
        /// handler are wired here, and imlIcons receives two images from resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmStep2));
            this.pbMain = new ProgressBar2();
            this.pnlMain = new Panel();
            this.pbWakeUpSession = new ProgressBar2();
            this.btnQuit = new Button();
            this.btnFTP = new Button();
            this.btnReScan = new Button();
            this.btnSkip = new Button();
            this.lblInfo = new Label();
            this.lstInfo = new CollectingListview();
            this.lblTitle = new Label();
            this.pboBattery = new PictureBox();
            this.imlIcons = new ImageList();
            this.imageList1 = new ImageList();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbMain
            // 
            resources.ApplyResources(this.pbMain, "pbMain");
            this.pbMain.BackColor = SystemColors.Control;
            this.pbMain.BarColor = SystemColors.Highlight;
            this.pbMain.BorderStyle = BorderStyle.FixedSingle;
            this.pbMain.ForeColor = SystemColors.Control;
            this.pbMain.Name = "pbMain";
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pbWakeUpSession);
            this.pnlMain.Controls.Add(this.btnQuit);
            this.pnlMain.Controls.Add(this.btnFTP);
            this.pnlMain.Controls.Add(this.btnReScan);
            this.pnlMain.Controls.Add(this.btnSkip);
            this.pnlMain.Controls.Add(this.lblInfo);
            this.pnlMain.Controls.Add(this.lstInfo);
            this.pnlMain.Controls.Add(this.lblTitle);
            this.pnlMain.Controls.Add(this.pbMain);
            this.pnlMain.Controls.Add(this.pboBattery);
            resources.ApplyResources(this.pnlMain, "pnlMain");
            this.pnlMain.Name = "pnlMain";
            // 
            // pbWakeUpSession
            // 
            resources.ApplyResources(this.pbWakeUpSession, "pbWakeUpSession");
            this.pbWakeUpSession.BackColor = SystemColors.Control;
            this.pbWakeUpSession.BarColor = SystemColors.Highlight;
            this.pbWakeUpSession.BorderStyle = BorderStyle.FixedSingle;
            this.pbWakeUpSession.ForeColor = SystemColors.Control;
            this.pbWakeUpSession.Name = "pbWakeUpSession";
            // 
            // btnQuit
            // 
            resources.ApplyResources(this.btnQuit, "btnQuit");
            this.btnQuit.Name = "btnQuit";
            this.btnQuit.Click += new EventHandler(this.MnuQuitClick);
            // 
            // btnFTP
            // 
            resources.ApplyResources(this.btnFTP, "btnFTP");
            this.btnFTP.Name = "btnFTP";
            this.btnFTP.Click += new EventHandler(this.MnuFtpClick);
            // 
            // btnReScan
            // 
            resources.ApplyResources(this.btnReScan, "btnReScan");
            this.btnReScan.Name = "btnReScan";
            this.btnReScan.Click += new EventHandler(this.MnuRescanClick);
            // 
            // btnSkip
            // 
            resources.ApplyResources(this.btnSkip, "btnSkip");
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Click += new EventHandler(this.MnuSkipClick);
            // 
            // lblInfo
            // 
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            // 
            // lstInfo
            // 
            resources.ApplyResources(this.lstInfo, "lstInfo");
            this.lstInfo.HeaderStyle = ColumnHeaderStyle.None;
            this.lstInfo.Name = "lstInfo";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // pboBattery
            // 
            resources.ApplyResources(this.pboBattery, "pboBattery");
            this.pboBattery.Name = "pboBattery";
            // 
            // imlIcons
            // 
            resources.ApplyResources(this.imlIcons, "imlIcons");
            this.imlIcons.Images.Clear();
            this.imlIcons.Images.Add((Image)resources.GetObject("resource"));
            this.imlIcons.Images.Add((Image)resources.GetObject("resource1"));
            // 
            // imageList1
            // 
            resources.ApplyResources(this.imageList1, "imageList1");
            // 
            // FrmStep2
            // 
            this.AutoScaleDimensions = new SizeF(192F, 192F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pnlMain);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "FrmStep2";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmStep2_Closing);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
