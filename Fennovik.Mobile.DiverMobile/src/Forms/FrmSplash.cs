/*
 * Splash form that also runs startup, one second after it is built, when its timer first fires. It
 * initialises the application, then polls the gateway for up to 30 seconds until it answers a date
 * request. It then picks a battery image from the gateway's reported level and switches the
 * gateway to transparent mode. Next it compares the gateway's encryption key, network ID and
 * wake-up session duration with the settings, writes any that differ and applies them once. Simple
 * mode then hands the service and battery image to FrmStep1; extended mode returns OK. Closing the
 * form disposes the timer and service and exits the application.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Fennovik.Mobile.Communication;
using Fennovik.Mobile.DiverMobile.Forms.SimpleMode;
using Fennovik.Mobile.General;
using Timer = System.Windows.Forms.Timer;

namespace Fennovik.Mobile.DiverMobile.Forms
{
    /// <summary>
    /// Splash Screen
    /// </summary>
	public class FrmSplash : Form
	{
		#region Delegates

		#endregion

		#region Events

		#endregion

		#region Variables

        private IContainer components;
        private Label lblVersion;
        private PictureBox picSplash;
        private readonly ApplicationMode _applicationMode;
        /// <summary>
        /// Created in EnsureGatewayConnection, shared with FrmStep1, and disposed in the Closed
        /// handler.
        /// </summary>
        private MobileService _mobileService;
        private readonly Timer _timer;
        /// <summary>
        /// Starts as the full-battery image and is replaced once the gateway level is read;
        /// FrmStep1 receives whichever image is current.
        /// </summary>
        private Image batt;

		#endregion

		#region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public FrmSplash(ApplicationMode mode)
        {
            _timer = new Timer();
            batt = MobileResourceManager.GetImageFromResource("GW_BATT_100");
            InitializeComponent();
            _applicationMode = mode;
            // Centres the form in the primary screen's working area.
            Left = (Screen.PrimaryScreen.WorkingArea.Width - Width) / 2;
            Top = (Screen.PrimaryScreen.WorkingArea.Height - Height) / 2;
            lblVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            _timer.Tick += TimerTick;
            // The startup work runs on this WinForms timer's tick, on the UI thread, once
            // ShowDialog's message loop is running.
            _timer.Interval = 1000;
            _timer.Enabled = true;
        }

        private bool EnsureGatewayConnection()
        {
            _mobileService = new MobileService();
            // Transparent mode is ended before polling and is started again in TimerTick after the
            // battery read.
            _mobileService.EndTransparantMode();
            // Polls every 50 ms. The first non-null date returns true, and reaching the 30-second
            // deadline returns false.
            DateTime dtEnd = DateTime.Now.AddSeconds(30);

            while (dtEnd > DateTime.Now)
            {
                DateTime? dt = _mobileService.GetDatetime();
                if (dt != null)
                {
                    return true;
                }
                Thread.Sleep(50);
            }

            return false;
        }
		#endregion

		#region Methods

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
            var resources = new ComponentResourceManager(typeof(FrmSplash));
            lblVersion = new Label();
            picSplash = new PictureBox();
            SuspendLayout();
            // 
            // lblVersion
            // 
            lblVersion.BackColor = Color.White;
            lblVersion.Font = new Font("Tahoma", 6F, FontStyle.Regular);
            lblVersion.ForeColor = Color.Black;
            lblVersion.Location = new Point(314, 55);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new Size(74, 20);
            lblVersion.Text = "x.x.x.x";
            lblVersion.TextAlign = ContentAlignment.TopRight;
            // 
            // picSplash
            // 
            picSplash.BackColor = Color.Transparent;
            picSplash.Dock = DockStyle.Fill;
            picSplash.Image = (Image)resources.GetObject("picSplash.Image");
            picSplash.Location = new Point(0, 0);
            picSplash.Name = "picSplash";
            picSplash.Size = new Size(400, 400);
            // 
            // FrmSplash
            // 
            AutoScaleDimensions = new SizeF(192F, 192F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScroll = true;
            BackColor = Color.FromArgb(0, 128, 255);
            ClientSize = new Size(400, 400);
            ControlBox = false;
            Controls.Add(lblVersion);
            Controls.Add(picSplash);
            FormBorderStyle = FormBorderStyle.None;
            Location = new Point(0, 0);
            MinimizeBox = false;
            Name = "FrmSplash";
            Closed += FrmSplash_Closed;
            ResumeLayout(false);
        }

		#endregion

		#region Event Handlers

        private void FrmSplash_Closed(object sender, EventArgs e)
        {
            if (_timer != null)
                _timer.Dispose();
            if (_mobileService != null)
            {
                _mobileService.Dispose();
            }

            Application.Exit();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // Disabled first so the startup sequence runs only once.
            _timer.Enabled = false;

            // A failed init ends the start here: the result closes the form, and the Closed
            // handler exits the application.
            if (!MobileApplication.InitApplication())
            {
                DialogResult = DialogResult.Cancel;
                return;
            }

            if (!EnsureGatewayConnection())
            {
                // Close raises Closed, whose handler disposes the service and exits the
                // application.
                MessageBox.Show("Unable to connect to the Diver-Gate(M). The application will exit.");
                Close();
                return;
            }

            try
            {
                string gwBatteryLevel = _mobileService.GetBatteryLevel();
                if (!string.IsNullOrEmpty(gwBatteryLevel))
                {
                    // Picks the first threshold the reading is below. With thresholds 2 to 5 set
                    // to 20, 40, 60 and 80, a reading of 55 is not below 20 or 40 but is below 60,
                    // so GW_BATT_060 is shown. A MobileException from the read leaves the current
                    // image in place.
                    int gatewayBatteryLevel = Convert.ToInt32(gwBatteryLevel);

                    if (gatewayBatteryLevel < MobileSettings.Instance.GatewayBatteryLevel2)
                        batt = MobileResourceManager.GetImageFromResource("GW_BATT_020");
                    else if (gatewayBatteryLevel < MobileSettings.Instance.GatewayBatteryLevel3)
                        batt = MobileResourceManager.GetImageFromResource("GW_BATT_040");
                    else if (gatewayBatteryLevel < MobileSettings.Instance.GatewayBatteryLevel4)
                        batt = MobileResourceManager.GetImageFromResource("GW_BATT_060");
                    else if (gatewayBatteryLevel < MobileSettings.Instance.GatewayBatteryLevel5)
                        batt = MobileResourceManager.GetImageFromResource("GW_BATT_080");
                    else
                        batt = MobileResourceManager.GetImageFromResource("GW_BATT_100");
                }
            }
            catch (MobileException)
            {
            }
            if (!_mobileService.IsInTransparantMode)
                _mobileService.StartTransparantMode();

            string currentEncryptionKey = _mobileService.GetEncryptionKey();
            string encryptionKey = MobileSettings.Instance.EncryptionKey;
            string hexKey = string.Empty;
            string currentNetworkId = _mobileService.GetNetworkID();
            // Formats the first four characters of the setting as two pairs around a dash, so
            // "ABCD" becomes "AB-CD". A null or empty setting passes through unchanged.
            string networkIdMask = string.IsNullOrEmpty(MobileSettings.Instance.NetworkID) ? MobileSettings.Instance.NetworkID : string.Format("{0}{1}-{2}{3}", MobileSettings.Instance.NetworkID[0],
                                                                                                                                           MobileSettings.Instance.NetworkID[1],
                                                                                                                                           MobileSettings.Instance.NetworkID[2], MobileSettings.Instance.NetworkID[3]);

            if (string.IsNullOrEmpty(encryptionKey))
            {
                hexKey = "00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00";
            }
            else if (encryptionKey.Length >= 16)
            {
                hexKey = Encoding.ASCII.GetBytes(encryptionKey.Substring(0, 16)).ByteArrayToHexString();
            }
            else if (encryptionKey.Length < 16)
            {
                // Pads to 16 bytes with dash-separated "00" groups. For "abc", missing is 13, so
                // the code appends one dash and then thirteen "00" groups with a dash between each
                // pair but none after the last.
                int missing = 16 - encryptionKey.Length;
                var sb = new StringBuilder(Encoding.ASCII.GetBytes(encryptionKey).ByteArrayToHexString());
                sb.Append("-");
                for (int i = 0; i < missing; i++)
                {
                    sb.Append("00");
                    if (i != missing - 1)
                        sb.Append("-");
                }
                hexKey = sb.ToString();
            }

            //SET ENCRYPTION KEY
            if (currentEncryptionKey != hexKey)
            {
                _mobileService.SetEncryptionKey(encryptionKey);
            }
            //SET NETWORK ID
            if (currentNetworkId != networkIdMask)
            {
                _mobileService.SetNetworkID(networkIdMask);
            }
            int? currentWakeupDuration = _mobileService.GetWakeupSessionDuration();
            int settingWakeupDuration = MobileSettings.Instance.WakeupSessionDuration;
            // A null duration from the gateway compares as 0.
            if (currentWakeupDuration.GetValueOrDefault() != settingWakeupDuration)
            {
                _mobileService.SetWakeupSessionDuration(settingWakeupDuration);
            }
            // Repeats the three comparisons so that ApplySettings runs once after any of the
            // setters, and not at all when nothing differed.
            if (currentEncryptionKey != hexKey || currentNetworkId != networkIdMask || currentWakeupDuration.GetValueOrDefault() != settingWakeupDuration)
            {
                _mobileService.ApplySettings();
            }

            if (_applicationMode == ApplicationMode.SimpleMode)
            {
                // The splash hides while FrmStep1 runs modally and takes that form's dialog result
                // as its own, which closes the splash.
                using (var step1 = new FrmStep1(_mobileService, batt))
                {
                    Hide();
                    DialogResult = step1.ShowDialog();
                }
            }
            else if (_applicationMode == ApplicationMode.ExtendedMode)
            {
                Hide();
                // Setting the result closes this modal form, which raises Closed and its
                // Application.Exit call.
                DialogResult = DialogResult.OK;
            }
        }
	    #endregion
	}
}
