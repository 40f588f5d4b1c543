namespace Fennovik.Mobile.DxtStart.Forms.SimpleMode
{
    partial class FrmStep2
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmStep2));
            this.pbMain = new OpenNETCF.Windows.Forms.ProgressBar2();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.btnQuit = new System.Windows.Forms.Button();
            this.btnFTP = new System.Windows.Forms.Button();
            this.btnReScan = new System.Windows.Forms.Button();
            this.btnSkip = new System.Windows.Forms.Button();
            this.lblInfo = new System.Windows.Forms.Label();
            this.lstInfo = new Fennovik.Mobile.DiverMobile.Control.CollectingListview();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pboBattery = new System.Windows.Forms.PictureBox();
            this.imlIcons = new System.Windows.Forms.ImageList();
            this.imageList1 = new System.Windows.Forms.ImageList();
            this.pbWakeUpSession = new OpenNETCF.Windows.Forms.ProgressBar2();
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
            // btnQuit
            // 
            resources.ApplyResources(this.btnQuit, "btnQuit");
            this.btnQuit.Name = "btnQuit";
            this.btnQuit.Click += new System.EventHandler(this.MnuQuitClick);
            // 
            // btnFTP
            // 
            resources.ApplyResources(this.btnFTP, "btnFTP");
            this.btnFTP.Name = "btnFTP";
            this.btnFTP.Click += new System.EventHandler(this.MnuFtpClick);
            // 
            // btnReScan
            // 
            resources.ApplyResources(this.btnReScan, "btnReScan");
            this.btnReScan.Name = "btnReScan";
            this.btnReScan.Click += new System.EventHandler(this.MnuRescanClick);
            // 
            // btnSkip
            // 
            resources.ApplyResources(this.btnSkip, "btnSkip");
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Click += new System.EventHandler(this.MnuSkipClick);
            // 
            // lblInfo
            // 
            resources.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            // 
            // lstInfo
            // 
            resources.ApplyResources(this.lstInfo, "lstInfo");
            this.lstInfo.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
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
            this.imlIcons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imlIcons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            // 
            // imageList1
            // 
            resources.ApplyResources(this.imageList1, "imageList1");
            // 
            // pbWakeUpSession
            // 
            resources.ApplyResources(this.pbWakeUpSession, "pbWakeUpSession");
            this.pbWakeUpSession.BackColor = System.Drawing.SystemColors.Control;
            this.pbWakeUpSession.BarColor = System.Drawing.SystemColors.Highlight;
            this.pbWakeUpSession.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbWakeUpSession.ForeColor = System.Drawing.SystemColors.Control;
            this.pbWakeUpSession.Name = "pbWakeUpSession";
            // 
            // FrmStep2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pnlMain);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "FrmStep2";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmStep2_Closing);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private OpenNETCF.Windows.Forms.ProgressBar2 pbMain;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.ImageList imlIcons;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label lblInfo;
        private Fennovik.Mobile.DiverMobile.Control.CollectingListview lstInfo;
        private System.Windows.Forms.PictureBox pboBattery;
        private System.Windows.Forms.Button btnQuit;
        private System.Windows.Forms.Button btnFTP;
        private System.Windows.Forms.Button btnReScan;
        private System.Windows.Forms.Button btnSkip;
        private OpenNETCF.Windows.Forms.ProgressBar2 pbWakeUpSession;
    }
}
