/*
 * Lists the loggers handed over from the previous step, reads each one through MobileService on a
 * background thread, and then writes the stored data of the read loggers to files in the queue
 * folder. The constructor builds parallel dictionaries from the same DiverBaro input: row text,
 * type label, byte count and status. It fills the list view from them, and UpdateStatus and the
 * gateway callbacks later rewrite single rows by mapping a key to its row. The worker thread runs
 * ProcessDataLoggers and then SaveDataFiles, and reaches controls through the Invoke-based helpers
 * or ControlExtension. The form closes only after Quit or Rescan set _magSluiten and a
 * DialogResult, while FTP opens FrmStep3 on top of it.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using Fennovik.Mobile.Communication;
using Fennovik.Mobile.Data.DatabaseObjects;
using Fennovik.Mobile.DiverMobile;
using Fennovik.Mobile.DiverMobile.Control;
using Fennovik.Mobile.DiverMobile.Forms.SimpleMode;
using Fennovik.Mobile.General;

#endregion

namespace Fennovik.Mobile.DxtStart.Forms.SimpleMode
{
    public sealed partial class FrmStep2 : Form
    {
        #region Private delegates

        /// <summary>
        /// Each delegate below matches a helper that calls itself through Invoke when it runs off
        /// the UI thread; Invoke waits, so the worker blocks until the control has been updated.
        /// </summary>
        private delegate void ClearListDelegate();

        private delegate void EnableMenuItemsDelegate(bool enable, Button btn);

        private delegate void ShowProgressBarDelegate(ProgressBar2 pb, bool show, bool reset);

        private delegate void UpdateMainProgressBarDelegate(int counter, int loggerCount);

        private delegate void UpdateWakeupSessionProgressBarDelegate(int step, int total);

        #endregion

        #region Private members

        /// <summary>
        /// Set only by MnuQuitClick and GotoStep1; FrmStep2_Closing cancels every close while it is
        /// false.
        /// </summary>
        private bool _magSluiten;
        /// <summary>
        /// Fixed at construction, with the Baro before the Diver for each entry; its count is the
        /// main progress bar maximum.
        /// </summary>
        private readonly List<Logger> _initialDetectedLoggers;
        /// <summary>
        /// Loggers whose read returned 1 or 2; filled by the worker thread in ProcessDataLoggers
        /// and read by SaveDataFiles after it.
        /// </summary>
        private readonly List<Logger> _processedLoggers = new List<Logger>();
        private readonly MobileService _mobileService;
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
        private Dictionary<string, DiverBaro> _diverBaroList;
        /// <summary>
        /// These dictionaries share keys: _viewList and _statusList hold logger ids and entry keys,
        /// _typeList and _byteList only logger ids. The empty instances are replaced by
        /// BuildDictionaries.
        /// </summary>
        private Dictionary<string, string> _viewList = new Dictionary<string, string>();
        private Dictionary<string, string> _typeList = new Dictionary<string, string>();
        private Dictionary<string, int> _byteList = new Dictionary<string, int>();
        private Dictionary<string, int> _statusList = new Dictionary<string, int>();
        /// <summary>
        /// Written by the worker thread for each logger it starts and read by MnuSkipClick on the
        /// UI thread.
        /// </summary>
        private Logger _currentLogger;
        private Thread processThread;
        private System.Threading.Timer _wakeUpSessionTimer;
        /// <summary>
        /// Seconds counted by WakeUpSessionTimerTick; reset to 0 when the communication session
        /// expires.
        /// </summary>
        private int _wakeUpSessionCount;

        #endregion

        #region Constructor

        /// <summary>
        /// Runs the two-argument constructor first, so the worker thread has already started when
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
            InitializeComponent();

            _diverBaroList = diverBaroList;
            // Built from the same dictionary as the view lists, so every logger in it has a row
            // and dictionary entries keyed by its Id.
            _initialDetectedLoggers = BuildLoggerList(_diverBaroList);

            _mobileService = mobileService;
            // These three subscriptions are removed again in GotoStep1 and GotoStep3.
            _mobileService.GatewayErrorReceived +=
                MobileServiceGatewayErrorReceived;
            _mobileService.GatewayLoggerInfoReceived +=
                MobileServiceGatewayLoggerInfoReceived;
            _mobileService.GatewayCommSessionDurationExpired +=
                MobileServiceCommSessionDurationExpired;

            // Must run before BuildListView and before the worker starts, since both read
            // _viewList and _statusList.
            BuildDictionaries(ref _viewList,
                              ref _typeList,
                              ref _byteList,
                              ref _statusList);

            BuildListView(_viewList);

            Text = MobileResourceManager.GetStringFromResource("MSG_APPLICATION_TITLE");

            pbMain.Step = 1;
            pbMain.Maximum = _initialDetectedLoggers.Count;

            pbWakeUpSession.Step = 1;
            // WakeUpSessionTimerTick steps this bar once per second, with its label counting up to
            // 30.
            pbWakeUpSession.Maximum = 30;

            // Processing starts as soon as the form is constructed, on its own thread, so the UI
            // thread stays free for Skip.
            processThread = new Thread(TimerTick);
            processThread.Start();
        }

        #endregion


        #region private methods

        /// <summary>
        /// Assigns all four fields through ref; the status list is derived from the new view list,
        /// so both have exactly the same keys.
        /// </summary>
        private void BuildDictionaries(ref Dictionary<string, string> viewList,
                                       ref Dictionary<string, string> typeList,
                                       ref Dictionary<string, int> byteList,
                                       ref Dictionary<string, int> statusList)
        {
            viewList = BuildViewList(_diverBaroList);
            typeList = BuildTypeList(_diverBaroList);
            byteList = BuildByteList(_diverBaroList);
            statusList = BuildStatusList(viewList);
        }

        /// <summary>
        /// Every row starts as Blank. Status codes are cast to ListviewImageIndex. This form
        /// sets Process while a logger is read or sends bytes, Error after a failed read, Ok after
        /// a successful one, and Skipped for result 2.
        /// </summary>
        private Dictionary<string, int> BuildStatusList(Dictionary<string, string> viewList)
        {
            Dictionary<string, int> statusList = new Dictionary<string, int>();
            foreach (KeyValuePair<string, string> item in viewList)
            {
                statusList.Add(item.Key, (int)ListviewImageIndex.Blank);
            }
            return statusList;
        }

        /// <summary>
        /// One counter per logger id, starting at 0 and raised by
        /// MobileServiceGatewayLoggerInfoReceived. Null entries or missing Diver or Baro add
        /// nothing; a logger id seen twice makes Add throw ArgumentException out of the
        /// constructor.
        /// </summary>
        private Dictionary<string, int> BuildByteList(Dictionary<string, DiverBaro> diverBaroList)
        {
            Dictionary<string, int> byteList = new Dictionary<string, int>();
            foreach (KeyValuePair<string, DiverBaro> item in diverBaroList)
            {
                if (item.Value != null && item.Value.Diver != null)
                {
                    byteList.Add(item.Value.Diver.Id.ToString(), 0);
                }

                if (item.Value != null && item.Value.Baro != null)
                {
                    byteList.Add(item.Value.Baro.Id.ToString(), 0);
                }
            }
            return byteList;
        }

        /// <summary>
        /// "Baro " has a trailing space, making it five characters like "Diver" in the byte text.
        /// </summary>
        private Dictionary<string, string> BuildTypeList(Dictionary<string, DiverBaro> diverBaroList)
        {
            Dictionary<string, string> typeList = new Dictionary<string, string>();
            foreach (KeyValuePair<string, DiverBaro> item in diverBaroList)
            {
                if (item.Value != null && item.Value.Diver != null)
                {
                    typeList.Add(item.Value.Diver.Id.ToString(), "Diver");
                }

                if (item.Value != null && item.Value.Baro != null)
                {
                    typeList.Add(item.Value.Baro.Id.ToString(), "Baro ");
                }
            }
            return typeList;
        }

        /// <summary>
        /// Adds for each entry the Diver row, then the Baro row, then the entry's own row under its
        /// key with the entry name; entry K with Diver 7 and Baro 8 gives keys 7, 8, K. Logger
        /// texts are indented four spaces, and an id equal to another key makes Add throw.
        /// </summary>
        private Dictionary<string, string> BuildViewList(Dictionary<string, DiverBaro> diverBaroList)
        {
            Dictionary<string, string> viewList = new Dictionary<string, string>();
            foreach (KeyValuePair<string, DiverBaro> item in diverBaroList)
            {
                if (item.Value != null && item.Value.Diver != null)
                {
                    viewList.Add(item.Value.Diver.Id.ToString(), string.Format("    {0}", "Diver"));
                }

                if (item.Value != null && item.Value.Baro != null)
                {
                    viewList.Add(item.Value.Baro.Id.ToString(), string.Format("    {0}", "Baro "));
                }

                if (item.Value != null)
                {
                    viewList.Add(item.Key, item.Value.Name);
                }
            }
            return viewList;
        }

        /// <summary>
        /// Puts the Baro before the Diver for each entry, the reverse of BuildViewList;
        /// ProcessDataLoggers then walks each gateway group from its end.
        /// </summary>
        private List<Logger> BuildLoggerList(Dictionary<string, DiverBaro> diverBaroList)
        {
            List<Logger> loggerList = new List<Logger>();
            foreach (KeyValuePair<string, DiverBaro> item in diverBaroList)
            {
                if (item.Value != null && item.Value.Baro != null)
                {
                    loggerList.Add(item.Value.Baro);
                }

                if (item.Value != null && item.Value.Diver != null)
                {
                    loggerList.Add(item.Value.Diver);
                }
            }
            return loggerList;
        }

        /// <summary>
        /// Rewrites one row from the current status and text of key; index is the list view row,
        /// not the key's position in _viewList.
        /// </summary>
        private void ChangeListItem(int index, string key)
        {
            lstInfo.ChangeListItem(index, (ListviewImageIndex)_statusList[key], _viewList[key]);
        }

        /// <summary>
        /// Rewrites every row from list in the reversed key order that BuildListView uses, taking
        /// icons from _statusList; list must have the same keys as _statusList or the lookup
        /// throws.
        /// </summary>
        private void ShowList(Dictionary<string, string> list)
        {
            List<string> items = new List<string>();
            foreach (string item in list.Keys)
            {
                items.Add(item);
            }

            for (var i = items.Count - 1; i >= 0; i--)
            {
                var key = items[i];
                var value = list[key];
                lstInfo.ChangeListItem(items.Count - 1 - i, (ListviewImageIndex)_statusList[key], value);
            }
        }

        /// <summary>
        /// Rows are added from the last key to the first, so keys 7, 8, K give rows K, "    Baro ",
        /// "    Diver", and each entry name sits above its loggers.
        /// </summary>
        private void BuildListView(Dictionary<string, string> list)
        {
            lstInfo.ClearList();

            var items = new List<string>(list.Keys);
            for (var i = items.Count - 1; i >= 0; i--)
            {
                var key = items[i];
                var value = list[key];
                DiverBaro diverbaro = null;
                // Only entry keys are in _diverBaroList; for a logger id the lookup throws, the
                // exception is swallowed, and the row takes its icon from _statusList, which is
                // Blank here.
                try
                {
                    diverbaro = _diverBaroList[key];
                }
                catch { }

                if (diverbaro != null)
                {
                    // Entry rows get their icon from the entry's Baro through GetImageIndex.
                    var imageIndex = lstInfo.GetImageIndex(diverbaro.Baro);
                    lstInfo.AddListViewItem((ListviewImageIndex)imageIndex, value);
                }
                else
                {
                    lstInfo.AddListViewItem((ListviewImageIndex)_statusList[key], value);
                }
            }

            lstInfo.RefreshList();
        }

        /// <summary>
        /// Bytes accumulate per logger. Reports of 512 and then 256 show "    Diver 768 bytes". An
        /// unknown logger id throws KeyNotFoundException, which is logged and not rethrown.
        /// </summary>
        private void MobileServiceGatewayLoggerInfoReceived(string loggerId, int bytesRead)
        {
            try
            {
                _byteList[loggerId] = _byteList[loggerId] + bytesRead;
                _viewList[loggerId] = string.Format("    {0} {1} bytes",
                                                     _typeList[loggerId],
                                                    _byteList[loggerId]);
                // Setting Process also rewrites the row, and that rewrite is what shows the new
                // byte text.
                UpdateStatus(loggerId, (int)ListviewImageIndex.Process);
            }
            catch (Exception ex)
            {
                Logging.Instance.LogToDatabase(ex, LogType.Error);
            }
        }

        /// <summary>
        /// Clears the list view items directly, not through lstInfo.ClearList, after moving to the
        /// UI thread when called from another thread.
        /// </summary>
        public void ClearList()
        {
            if (InvokeRequired)
            {
                Invoke(new ClearListDelegate(ClearList));
                return;
            }

            if (lstInfo == null) return;

            lstInfo.Items.Clear();
        }

        /// <summary>
        /// Handles the end of the communication session: disposes the wake-up timer, swaps the
        /// wake-up bar back for the main bar and enables Skip again.
        /// </summary>
        private void MobileServiceCommSessionDurationExpired()
        {
            if (_wakeUpSessionTimer != null)
            {
                _wakeUpSessionTimer.Dispose();
                _wakeUpSessionTimer = null;
                _wakeUpSessionCount = 0;
            }
            ShowProgressBar(pbWakeUpSession, false, true);
            ShowProgressBar(pbMain, true, false);
            DoEnableButton(true, btnSkip);
        }

        /// <summary>
        /// Runs on a thread-pool thread, first at once and then every second. Counts 0 to 30 are
        /// shown, 31 ticks in all, and later ticks do nothing until the session end disposes the
        /// timer.
        /// </summary>
        private void WakeUpSessionTimerTick(object stateInfo)
        {
            if (_wakeUpSessionCount <= 30)
            {
                UpdateWakeUpSessionProgressBar(_wakeUpSessionCount++, 30);
            }
        }

        private void StartWakeUpSession()
        {
            // Nothing happens unless the previous communication session has expired.
            if (_mobileService.CommSessionDurationExpired)
            {
                if (!_mobileService.IsInTransparantMode)
                {
                    _mobileService.StartTransparantMode();
                }
                // The timer starts before the session request is sent, and Skip stays disabled
                // until MobileServiceCommSessionDurationExpired enables it.
                _wakeUpSessionTimer = new System.Threading.Timer(WakeUpSessionTimerTick, null, 0, 1000);
                ShowProgressBar(pbMain, false, false);
                ShowProgressBar(pbWakeUpSession, true, true);
                DoEnableButton(false, btnSkip);

                _mobileService.StartWakeUpSession();
            }
        }

        /// <summary>
        /// For each gateway, meaning the loggers grouped by MacAddress, this opens a session, reads
        /// its loggers and ends the awake slot. counter runs across all groups, so with 3 loggers
        /// the label goes from 1 / 3 to 3 / 3.
        /// </summary>
        private void ProcessDataLoggers()
        {
            try
            {
                var counter = 1;
                var loggerCount = _initialDetectedLoggers.Count;

                //Gateway
                var gateways = from logger in _initialDetectedLoggers
                               group logger by logger.MacAddress;

                foreach (var item in gateways)
                {
                    var macAddress = item.Key;
                    // Same members as the group, as a list so they can be walked by index.
                    List<Logger> dbVerbonden = _initialDetectedLoggers.FindAll(logger=>logger.MacAddress == macAddress).ToList();

                    #region Start wake up session

                    StartWakeUpSession();

                    #endregion

                    // If the gateway does not answer, its loggers keep their current icon and the
                    // counter is not raised for them, so the main bar stops short of its maximum.
                    if (!_mobileService.StartWakeUpSessionLogger(macAddress))
                    {
                        continue;
                    }
                    // Walks the group from its last logger to its first.
                    for (var i = dbVerbonden.Count - 1; i >= 0; i--)
                    {
                        var logger = dbVerbonden[i];
                        _currentLogger = logger;
                        UpdateStatus(logger.Id.ToString(), (int)ListviewImageIndex.Process);
                        // The logger is passed by ref, and the status calls after this use the Id
                        // of the instance it returns.
                        var result = _mobileService.ReadDataFromLogger(ref logger);

                        // Result 0 marks an error and keeps the logger out of _processedLoggers,
                        // so no file is written for it; any value other than 0, 1 or 2 changes no
                        // icon but still advances the counter.
                        if (result == 0)//Failed
                        {
                            UpdateStatus(logger.Id.ToString(), (int)ListviewImageIndex.Error);
                        }
                        else if (result == 1)//Success
                        {
                            logger.LastProcessTime = DateTime.Now;
                            logger.SaveLogger();
                            _processedLoggers.Add(logger);
                            UpdateStatus(logger.Id.ToString(), (int)ListviewImageIndex.Ok);
                        }
                        else if (result == 2)
                        {
                            // Skipped loggers still reach SaveDataFiles, which writes a file from
                            // whatever blocks are stored for them.
                            _processedLoggers.Add(logger);
                            UpdateStatus(logger.Id.ToString(), (int)ListviewImageIndex.Skipped);
                        }

                        UpdateMainProgressBar(counter++, loggerCount);
                    }

                    // A false result throws, and the catch below ends processing of all remaining
                    // gateways; the worker then goes on to SaveDataFiles.
                    if (!_mobileService.EndAwakeSlotLogger(macAddress))
                    {
                        throw new MobileException(
                            "Logger did not respond to EndAwakeSlotLogger. Mac Address = {0}",
                            macAddress);
                    }
                }
            }
            catch (MobileException mex)
            {
                // Both catches only log, so TimerTick continues to SaveDataFiles and the button
                // updates after any exception here.
                Logging.Instance.LogToDatabase(mex, LogType.Error);
            }
            catch (Exception ex)
            {
                Logging.Instance.LogToDatabase(ex, LogType.Error);
            }
        }

        /// <summary>
        /// With reset, the bar goes back to 0 before its visibility is set.
        /// </summary>
        private void ShowProgressBar(ProgressBar2 pb, bool show, bool reset)
        {
            if (InvokeRequired)
            {
                Invoke(new ShowProgressBarDelegate(ShowProgressBar), new object[] { pb, show, reset });
                return;
            }

            if (reset)
            {
                pb.Value = 0;
            }
            pb.Visible = show;
        }

        /// <summary>
        /// step is the number of loggers done so far and only feeds the label; each call advances
        /// the bar by its Step of 1.
        /// </summary>
        private void UpdateMainProgressBar(int step, int total)
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateMainProgressBarDelegate(UpdateMainProgressBar), new object[] { step, total });
                return;
            }

            lblInfo.Text = String.Format("{0} / {1}", step, total);
            lblInfo.Refresh();
            pbMain.PerformStep();
            pbMain.Update();
        }

        private void UpdateWakeUpSessionProgressBar(int step, int total)
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateWakeupSessionProgressBarDelegate(UpdateWakeUpSessionProgressBar), new object[] { step, total });
                return;
            }

            lblInfo.Text = String.Format("Wake up session {0} / {1} sec", step, total);
            lblInfo.Refresh();
            pbWakeUpSession.PerformStep();
            pbWakeUpSession.Update();
        }

        /// <summary>
        /// The list view holds the _viewList keys in reverse order, so a key at position index sits
        /// in row Count - 1 - index. With 6 keys, the key at position 1 is row 4. This only holds
        /// while keys are never added to or removed from _viewList after BuildListView; later code
        /// only reassigns values. loggerId must be a key of _viewList, or the lookup in
        /// ChangeListItem throws.
        /// </summary>
        private void UpdateStatus(string loggerId, int status)
        {
            var viewList = new List<string>(_viewList.Keys);
            _statusList[loggerId] = status;
            var index = viewList.IndexOf(loggerId);
            var indexInListviewItems = viewList.Count - 1 - index;
            ChangeListItem(indexInListviewItems, loggerId);
        }

        /// <summary>
        /// Entry point of the worker thread: process, save, then leave Skip disabled and enable
        /// Rescan, FTP and Quit.
        /// </summary>
        private void TimerTick()
        {
            if (_timer != null)
            {
                _timer.Enabled = false;
            }

            ProcessDataLoggers();
            SaveDataFiles();
            Cursor.Current = Cursors.Default;
            DoEnableButton(false, btnSkip);
            DoEnableButton(true, btnReScan);
            DoEnableButton(true, btnFTP);
            DoEnableButton(true, btnQuit);
        }

        /// <summary>
        /// Moves to the UI thread through Invoke when needed and waits there.
        /// </summary>
        private void DoEnableButton(bool enable, Button btn)
        {
            if (InvokeRequired)
            {
                Invoke(new EnableMenuItemsDelegate(DoEnableButton), new object[] { enable, btn });
                return;
            }

            btn.Enabled = enable;
        }

        /// <summary>
        /// Builds one file per processed logger from its stored data blocks. Returns false after
        /// the first failure, which is logged, and files saved before it stay in the queue folder.
        /// </summary>
        private bool SaveDataFiles()
        {
            int count = _processedLoggers.Count;
            try
            {
                foreach (var item in _processedLoggers)
                {
                    var dataCollection = new TblLoggerDataCollection();
                    dataCollection.Query.Select(dataCollection.Query.LdDataBlock, dataCollection.Query.LdDateRead);
                    dataCollection.Query.Where(dataCollection.Query.LgId == item.Id);
                    // Blocks are appended in ascending block number, so the file bytes follow
                    // block order, and the date of the last, highest-numbered block becomes
                    // dateRead.
                    dataCollection.Query.OrderBy(dataCollection.Query.LdBlockNumber.Ascending);
                    dataCollection.Query.Load();
                    var fileData = new List<byte>();
                    DateTime? dateRead = null;
                    for (var i = 0; i < dataCollection.Count; i++)
                    {
                        var loggerData = dataCollection[i];
                        fileData.AddRange((byte[])(loggerData.LdDataBlock));
                        if (i == dataCollection.Count - 1)
                        {
                            dateRead = loggerData.LdDateRead;
                        }
                    }

                    // A logger with no stored blocks gets no file, and a missing read date falls
                    // back to the current time.
                    if (fileData.Count > 0)
                    {
                        var file = new DataFile(fileData.ToArray(),
                                                MobileSettings.Instance.QueueFolder,
                                                dateRead.GetValueOrDefault(DateTime.Now),
                                                item.LocationCode,
                                                item.SerialNumber,
                                                    new[]
                                                        {
                                                            DataFile.NameConventions.Location,
                                                            DataFile.NameConventions.DateTime
                                                            , DataFile.NameConventions.SerialNumber}
                            );
                        file.Save();
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logging.Instance.LogToDatabase(ex, LogType.Error);
                return false;
            }
            finally
            {
                // count is taken before the loop, so FTP is enabled whenever any logger was
                // processed, even when saving failed; the thread-safe setter is needed because
                // this runs on the worker thread.
                ControlExtension.SetControlPropertyThreadSafe(btnFTP, "Enabled", count > 0);
            }
        }

        /// <summary>
        /// Unhooks the service events, lets the form close, and sets DialogResult.Retry, which
        /// closes a form shown modally.
        /// </summary>
        private void GotoStep1()
        {
            Cursor.Current = Cursors.Default;

            _mobileService.GatewayErrorReceived -= MobileServiceGatewayErrorReceived;
            _mobileService.GatewayLoggerInfoReceived -=
                MobileServiceGatewayLoggerInfoReceived;
            _mobileService.GatewayCommSessionDurationExpired -=
                MobileServiceCommSessionDurationExpired;

            _magSluiten = true;
            DialogResult = DialogResult.Retry;
        }

        /// <summary>
        /// Unhooks the service events and opens FrmStep3 modally over this form with the same
        /// battery image; this form stays open afterwards.
        /// </summary>
        private void GotoStep3()
        {
            Cursor.Current = Cursors.Default;

            _mobileService.GatewayErrorReceived -=
                MobileServiceGatewayErrorReceived;
            _mobileService.GatewayLoggerInfoReceived -=
                MobileServiceGatewayLoggerInfoReceived;
            _mobileService.GatewayCommSessionDurationExpired -=
                MobileServiceCommSessionDurationExpired;

            Cursor.Current = Cursors.WaitCursor;
            using (var frm = new FrmStep3(pboBattery.Image))
            {
                frm.ShowDialog();

                Cursor.Current = Cursors.Default;
                // After FrmStep3 closes, an empty queue folder disables FTP again.
                var queueFiles = Directory.GetFiles(MobileSettings.Instance.QueueFolder);
                if (queueFiles == null || queueFiles.Length == 0)
                {
                    //Do not allow ftp action when datafile is cleared without processing the logger
                    ControlExtension.SetControlPropertyThreadSafe(btnFTP, "Enabled", false);
                }
            }
        }

        #endregion

        #region MobileService events

        /// <summary>
        /// Only threshold warnings are kept, in the application-wide list; other gateway errors are
        /// ignored here.
        /// </summary>
        private void MobileServiceGatewayErrorReceived(MobileException ex)
        {
            if (ex.IsThresHoldWarning)
            {
                MobileApplication.Instance.ThresholdWarnings.Add(ex);
            }
        }
        #endregion

        #region Controls events

        /// <summary>
        /// Closes with DialogResult.Abort only when MustQuitApplication returns true, and otherwise
        /// leaves the form as it is.
        /// </summary>
        private void MnuQuitClick(object sender, EventArgs e)
        {
            if (MobileApplication.MustQuitApplication())
            {
                _magSluiten = true;
                DialogResult = DialogResult.Abort;
            }
        }

        /// <summary>
        /// This skips the logger most recently started in ProcessDataLoggers; before the first
        /// one there is nothing to skip.
        /// </summary>
        private void MnuSkipClick(object sender, EventArgs e)
        {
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

        /// <summary>
        /// Any close that Quit or Rescan did not request, such as one from the title bar, is
        /// cancelled.
        /// </summary>
        private void FrmStep2_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = !_magSluiten;
        }
        #endregion
    }
}
