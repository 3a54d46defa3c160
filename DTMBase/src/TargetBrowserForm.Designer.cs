namespace DTMBase
{
    partial class TargetBrowserForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TargetBrowserForm));
            this.label4 = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtFilterPattern = new System.Windows.Forms.TextBox();
            this.lblProduct = new System.Windows.Forms.Label();
            this.lblCurrentPath = new System.Windows.Forms.Label();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOk = new System.Windows.Forms.Button();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.toolAddIPNode = new System.Windows.Forms.ToolStripButton();
            this.toolIPScan = new System.Windows.Forms.ToolStripButton();
            this.toolScanDevice = new System.Windows.Forms.ToolStripButton();
            this.toolProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStatus = new System.Windows.Forms.ToolStripLabel();
            this.toolAbort = new System.Windows.Forms.ToolStripButton();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.cmdDebug = new System.Windows.Forms.Button();
            this.browserUC = new TargetBrowser.Browser();
            this.toolStripMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(34, 470);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(60, 17);
            this.label4.TabIndex = 34;
            this.label4.Text = "Status:";
            this.label4.Visible = false;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.ForeColor = System.Drawing.Color.Blue;
            this.lblStatus.Location = new System.Drawing.Point(108, 470);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(56, 17);
            this.lblStatus.TabIndex = 33;
            this.lblStatus.Text = "status";
            this.lblStatus.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(514, 494);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 17);
            this.label3.TabIndex = 32;
            this.label3.Text = "Product:";
            this.label3.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(514, 474);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(49, 17);
            this.label1.TabIndex = 31;
            this.label1.Text = "Path:";
            this.label1.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(34, 489);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 17);
            this.label2.TabIndex = 30;
            this.label2.Text = "Filter:";
            this.label2.Visible = false;
            // 
            // txtFilterPattern
            // 
            this.txtFilterPattern.Location = new System.Drawing.Point(111, 489);
            this.txtFilterPattern.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtFilterPattern.Name = "txtFilterPattern";
            this.txtFilterPattern.Size = new System.Drawing.Size(53, 22);
            this.txtFilterPattern.TabIndex = 29;
            this.txtFilterPattern.Visible = false;
            // 
            // lblProduct
            // 
            this.lblProduct.AutoSize = true;
            this.lblProduct.ForeColor = System.Drawing.Color.Blue;
            this.lblProduct.Location = new System.Drawing.Point(589, 494);
            this.lblProduct.Name = "lblProduct";
            this.lblProduct.Size = new System.Drawing.Size(66, 17);
            this.lblProduct.TabIndex = 28;
            this.lblProduct.Text = "product";
            this.lblProduct.Visible = false;
            // 
            // lblCurrentPath
            // 
            this.lblCurrentPath.AutoSize = true;
            this.lblCurrentPath.ForeColor = System.Drawing.Color.Blue;
            this.lblCurrentPath.Location = new System.Drawing.Point(589, 474);
            this.lblCurrentPath.Name = "lblCurrentPath";
            this.lblCurrentPath.Size = new System.Drawing.Size(46, 17);
            this.lblCurrentPath.TabIndex = 27;
            this.lblCurrentPath.Text = "path";
            this.lblCurrentPath.Visible = false;
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.cmdCancel.Location = new System.Drawing.Point(416, 478);
            this.cmdCancel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(92, 28);
            this.cmdCancel.TabIndex = 26;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdOk
            // 
            this.cmdOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.cmdOk.Location = new System.Drawing.Point(254, 478);
            this.cmdOk.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Size = new System.Drawing.Size(92, 28);
            this.cmdOk.TabIndex = 25;
            this.cmdOk.Text = "OK";
            this.cmdOk.UseVisualStyleBackColor = true;
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            // 
            // toolStripMain
            // 
            this.toolStripMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolAddIPNode,
            this.toolIPScan,
            this.toolScanDevice,
            this.toolProgress,
            this.toolStatus,
            this.toolAbort});
            this.toolStripMain.Location = new System.Drawing.Point(0, 0);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Size = new System.Drawing.Size(762, 27);
            this.toolStripMain.Stretch = true;
            this.toolStripMain.TabIndex = 36;
            this.toolStripMain.Text = "toolStrip";
            // 
            // toolAddIPNode
            // 
            this.toolAddIPNode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolAddIPNode.Image = ((System.Drawing.Image)(resources.GetObject("toolAddIPNode.Image")));
            this.toolAddIPNode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolAddIPNode.Name = "toolAddIPNode";
            this.toolAddIPNode.Size = new System.Drawing.Size(24, 24);
            this.toolAddIPNode.Text = "Add IP node";
            // 
            // toolIPScan
            // 
            this.toolIPScan.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolIPScan.Image = ((System.Drawing.Image)(resources.GetObject("toolIPScan.Image")));
            this.toolIPScan.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolIPScan.Name = "toolIPScan";
            this.toolIPScan.Size = new System.Drawing.Size(24, 24);
            this.toolIPScan.Text = "IP scan";
            this.toolIPScan.ToolTipText = "Scan IP addresses";
            // 
            // toolScanDevice
            // 
            this.toolScanDevice.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolScanDevice.Image = ((System.Drawing.Image)(resources.GetObject("toolScanDevice.Image")));
            this.toolScanDevice.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolScanDevice.Name = "toolScanDevice";
            this.toolScanDevice.Size = new System.Drawing.Size(24, 24);
            this.toolScanDevice.Text = "Scan device";
            this.toolScanDevice.Visible = false;
            // 
            // toolProgress
            // 
            this.toolProgress.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolProgress.ForeColor = System.Drawing.Color.Teal;
            this.toolProgress.Margin = new System.Windows.Forms.Padding(1, 2, 15, 1);
            this.toolProgress.Name = "toolProgress";
            this.toolProgress.Size = new System.Drawing.Size(100, 24);
            this.toolProgress.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // toolStatus
            // 
            this.toolStatus.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStatus.Name = "toolStatus";
            this.toolStatus.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.toolStatus.Size = new System.Drawing.Size(65, 24);
            this.toolStatus.Text = "status";
            // 
            // toolAbort
            // 
            this.toolAbort.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolAbort.Image = ((System.Drawing.Image)(resources.GetObject("toolAbort.Image")));
            this.toolAbort.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolAbort.Name = "toolAbort";
            this.toolAbort.Size = new System.Drawing.Size(24, 24);
            this.toolAbort.Text = "Abort";
            // 
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Interval = 200;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // cmdDebug
            // 
            this.cmdDebug.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.cmdDebug.Location = new System.Drawing.Point(658, 478);
            this.cmdDebug.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmdDebug.Name = "cmdDebug";
            this.cmdDebug.Size = new System.Drawing.Size(92, 28);
            this.cmdDebug.TabIndex = 37;
            this.cmdDebug.Text = "Debug";
            this.cmdDebug.UseVisualStyleBackColor = true;
            this.cmdDebug.Visible = false;
            this.cmdDebug.Click += new System.EventHandler(this.cmdDebug_Click);
            // 
            // browserUC
            // 
            this.browserUC.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browserUC.BackColor = System.Drawing.SystemColors.Control;
            this.browserUC.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.browserUC.ENIPAutoDiscovery = false;
            this.browserUC.HighlightCriteria = "";
            this.browserUC.Location = new System.Drawing.Point(12, 41);
            this.browserUC.LogEventThresholdType = Utilities.LogEventThresholdType.High;
            this.browserUC.Name = "browserUC";
            this.browserUC.Size = new System.Drawing.Size(741, 412);
            this.browserUC.SupportSelectOption = false;
            this.browserUC.TabIndex = 35;
            this.browserUC.WindowsIcon = null;
            this.browserUC.TargetItemSelected += new TargetBrowser.Browser.TargetSelectEventHandler(this.browserUC_TargetItemSelected);
            this.browserUC.TargetItemDoubleClick += new TargetBrowser.Browser.TargetItemDoubleClickEventHandler(this.browserUC_TargetItemDoubleClick);
            this.browserUC.Load += new System.EventHandler(this.browserUC_Load);
            // 
            // TargetBrowserForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(762, 525);
            this.Controls.Add(this.cmdDebug);
            this.Controls.Add(this.toolStripMain);
            this.Controls.Add(this.browserUC);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtFilterPattern);
            this.Controls.Add(this.lblProduct);
            this.Controls.Add(this.lblCurrentPath);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOk);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TargetBrowserForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Target Browser";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TargetBrowserForm_FormClosed);
            this.Load += new System.EventHandler(this.TargetBrowserForm_Load);
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtFilterPattern;
        private System.Windows.Forms.Label lblProduct;
        private System.Windows.Forms.Label lblCurrentPath;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOk;
        private TargetBrowser.Browser browserUC;
        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.ToolStripButton toolAddIPNode;
        private System.Windows.Forms.ToolStripButton toolIPScan;
        private System.Windows.Forms.ToolStripButton toolScanDevice;
        private System.Windows.Forms.ToolStripProgressBar toolProgress;
        private System.Windows.Forms.ToolStripLabel toolStatus;
        private System.Windows.Forms.ToolStripButton toolAbort;
        private System.Windows.Forms.Timer timerRefresh;
        private System.Windows.Forms.Button cmdDebug;
    }
}
