namespace DTMBase
{
    partial class HART8ChObserveUC
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HART8ChObserveUC));
            this.imageIcons = new System.Windows.Forms.ImageList(this.components);
            this.picVendor = new System.Windows.Forms.PictureBox();
            this.picDevice = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.picStatusOverview = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblDeviceName = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.treeNav = new System.Windows.Forms.TreeView();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.pnlAppArea = new System.Windows.Forms.Panel();
            this.panelChannelStatus = new System.Windows.Forms.Panel();
            this.lblCalibrationVoltageUser = new System.Windows.Forms.Label();
            this.lblCalibrationVoltageFactory = new System.Windows.Forms.Label();
            this.lblCalibrationCurrentUser = new System.Windows.Forms.Label();
            this.lblCalibrationCurrentFactory = new System.Windows.Forms.Label();
            this.lblCalibrationVoltageStatus = new System.Windows.Forms.Label();
            this.lblLoopState = new System.Windows.Forms.Label();
            this.picHARTStatsDeviceOfflineCount = new System.Windows.Forms.PictureBox();
            this.lblBurstMode = new System.Windows.Forms.Label();
            this.lblHARTStatsDeviceOfflineCount = new System.Windows.Forms.Label();
            this.lblDualMaster = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblAnalogFilter = new System.Windows.Forms.Label();
            this.picHARTStatsRelayRxCount = new System.Windows.Forms.PictureBox();
            this.lblCalibrationCurrentStatus = new System.Windows.Forms.Label();
            this.lblHARTStatsRelayRxCount = new System.Windows.Forms.Label();
            this.lblOverRange = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.lblUnderRange = new System.Windows.Forms.Label();
            this.picHARTStatsRelayTxCount = new System.Windows.Forms.PictureBox();
            this.lblHARTEnabled = new System.Windows.Forms.Label();
            this.lblHARTStatsRelayTxCount = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.picHARTStatsTimeOutErrors = new System.Windows.Forms.PictureBox();
            this.picVoltageValue = new System.Windows.Forms.PictureBox();
            this.picHARTStatsCommsErrors = new System.Windows.Forms.PictureBox();
            this.picCurrentValue = new System.Windows.Forms.PictureBox();
            this.picHARTStatsRxCount = new System.Windows.Forms.PictureBox();
            this.picScaledValue = new System.Windows.Forms.PictureBox();
            this.picHARTStatsTxCount = new System.Windows.Forms.PictureBox();
            this.lblVoltageValue = new System.Windows.Forms.Label();
            this.lblHARTStatsTimeOutErrors = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label32 = new System.Windows.Forms.Label();
            this.lblCurrentValue = new System.Windows.Forms.Label();
            this.lblHARTStatsCommsErrors = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label34 = new System.Windows.Forms.Label();
            this.lblScaledValue = new System.Windows.Forms.Label();
            this.lblHARTStatsRxCount = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label36 = new System.Windows.Forms.Label();
            this.label38 = new System.Windows.Forms.Label();
            this.lblHARTStatsTxCount = new System.Windows.Forms.Label();
            this.lblHeading = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.picVendor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDevice)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picStatusOverview)).BeginInit();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.pnlAppArea.SuspendLayout();
            this.panelChannelStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsDeviceOfflineCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsRelayRxCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsRelayTxCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsTimeOutErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picVoltageValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsCommsErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCurrentValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsRxCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picScaledValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsTxCount)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageIcons
            // 
            this.imageIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageIcons.ImageStream")));
            this.imageIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageIcons.Images.SetKeyName(0, "");
            this.imageIcons.Images.SetKeyName(1, "");
            this.imageIcons.Images.SetKeyName(2, "");
            this.imageIcons.Images.SetKeyName(3, "");
            this.imageIcons.Images.SetKeyName(4, "");
            // 
            // picVendor
            // 
            this.picVendor.BackColor = System.Drawing.SystemColors.Control;
            this.picVendor.Location = new System.Drawing.Point(2, 20);
            this.picVendor.Margin = new System.Windows.Forms.Padding(8, 6, 8, 6);
            this.picVendor.MinimumSize = new System.Drawing.Size(179, 79);
            this.picVendor.Name = "picVendor";
            this.picVendor.Size = new System.Drawing.Size(179, 88);
            this.picVendor.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picVendor.TabIndex = 2;
            this.picVendor.TabStop = false;
            // 
            // picDevice
            // 
            this.picDevice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picDevice.Location = new System.Drawing.Point(8, 6);
            this.picDevice.Margin = new System.Windows.Forms.Padding(8, 6, 8, 6);
            this.picDevice.MinimumSize = new System.Drawing.Size(125, 116);
            this.picDevice.Name = "picDevice";
            this.picDevice.Size = new System.Drawing.Size(125, 116);
            this.picDevice.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picDevice.TabIndex = 1;
            this.picDevice.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.picVendor);
            this.panel2.Location = new System.Drawing.Point(1016, 4);
            this.panel2.Margin = new System.Windows.Forms.Padding(4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(184, 120);
            this.panel2.TabIndex = 2;
            // 
            // picStatusOverview
            // 
            this.picStatusOverview.BackColor = System.Drawing.SystemColors.Control;
            this.picStatusOverview.Location = new System.Drawing.Point(4, 4);
            this.picStatusOverview.Margin = new System.Windows.Forms.Padding(4);
            this.picStatusOverview.Name = "picStatusOverview";
            this.picStatusOverview.Size = new System.Drawing.Size(25, 22);
            this.picStatusOverview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picStatusOverview.TabIndex = 5;
            this.picStatusOverview.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 4);
            this.label1.Margin = new System.Windows.Forms.Padding(4);
            this.label1.MinimumSize = new System.Drawing.Size(100, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 48);
            this.label2.Margin = new System.Windows.Forms.Padding(4);
            this.label2.MinimumSize = new System.Drawing.Size(84, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(84, 17);
            this.label2.TabIndex = 1;
            this.label2.Text = "";
            // 
            // lblDeviceName
            // 
            this.lblDeviceName.AutoEllipsis = true;
            this.lblDeviceName.AutoSize = true;
            this.lblDeviceName.Font = new System.Drawing.Font("", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDeviceName.Location = new System.Drawing.Point(112, 4);
            this.lblDeviceName.Margin = new System.Windows.Forms.Padding(4);
            this.lblDeviceName.Name = "lblDeviceName";
            this.lblDeviceName.Size = new System.Drawing.Size(81, 17);
            this.lblDeviceName.TabIndex = 2;
            this.lblDeviceName.Text = "";
            this.lblDeviceName.UseMnemonic = false;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(32, 6);
            this.lblStatus.Margin = new System.Windows.Forms.Padding(4, 4, 4, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(16, 17);
            this.lblStatus.TabIndex = 6;
            this.lblStatus.Text = "";
            // 
            // lblDescription
            // 
            this.lblDescription.AutoEllipsis = true;
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(112, 48);
            this.lblDescription.Margin = new System.Windows.Forms.Padding(4);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(48, 17);
            this.lblDescription.TabIndex = 3;
            this.lblDescription.Text = "";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.lblStatus);
            this.panel1.Controls.Add(this.picStatusOverview);
            this.panel1.Location = new System.Drawing.Point(108, 88);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(268, 34);
            this.panel1.TabIndex = 5;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.BackColor = System.Drawing.SystemColors.Control;
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 108F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.lblDeviceName, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.lblDescription, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.panel1, 1, 2);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(141, 2);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(2);
            this.tableLayoutPanel3.MinimumSize = new System.Drawing.Size(219, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 3;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 44F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 44F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(869, 124);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(4, 92);
            this.label3.Margin = new System.Windows.Forms.Padding(4);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 17);
            this.label3.TabIndex = 4;
            this.label3.Text = "";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.BackColor = System.Drawing.SystemColors.Control;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 139F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 192F));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.picDevice, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel2, 2, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 18);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.MinimumSize = new System.Drawing.Size(0, 128);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 128F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(1204, 128);
            this.tableLayoutPanel2.TabIndex = 2;
            // 
            // treeNav
            // 
            this.treeNav.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeNav.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeNav.HideSelection = false;
            this.treeNav.Location = new System.Drawing.Point(0, 0);
            this.treeNav.Margin = new System.Windows.Forms.Padding(4);
            this.treeNav.Name = "treeNav";
            this.treeNav.Size = new System.Drawing.Size(333, 549);
            this.treeNav.TabIndex = 0;
            this.treeNav.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeNav_AfterSelect);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Location = new System.Drawing.Point(4, 150);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(4);
            this.splitContainer1.MinimumSize = new System.Drawing.Size(0, 138);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeNav);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Panel2.Controls.Add(this.pnlAppArea);
            this.splitContainer1.Size = new System.Drawing.Size(1196, 553);
            this.splitContainer1.SplitterDistance = 337;
            this.splitContainer1.SplitterWidth = 2;
            this.splitContainer1.TabIndex = 1;
            // 
            // pnlAppArea
            // 
            this.pnlAppArea.AutoScroll = true;
            this.pnlAppArea.BackColor = System.Drawing.SystemColors.Control;
            this.pnlAppArea.Controls.Add(this.panelChannelStatus);
            this.pnlAppArea.Controls.Add(this.lblHeading);
            this.pnlAppArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlAppArea.Location = new System.Drawing.Point(0, 0);
            this.pnlAppArea.Margin = new System.Windows.Forms.Padding(4);
            this.pnlAppArea.Name = "pnlAppArea";
            this.pnlAppArea.Size = new System.Drawing.Size(853, 549);
            this.pnlAppArea.TabIndex = 0;
            // 
            // panelChannelStatus
            // 
            this.panelChannelStatus.Controls.Add(this.lblCalibrationVoltageUser);
            this.panelChannelStatus.Controls.Add(this.lblCalibrationVoltageFactory);
            this.panelChannelStatus.Controls.Add(this.lblCalibrationCurrentUser);
            this.panelChannelStatus.Controls.Add(this.lblCalibrationCurrentFactory);
            this.panelChannelStatus.Controls.Add(this.lblCalibrationVoltageStatus);
            this.panelChannelStatus.Controls.Add(this.lblLoopState);
            this.panelChannelStatus.Controls.Add(this.picHARTStatsDeviceOfflineCount);
            this.panelChannelStatus.Controls.Add(this.lblBurstMode);
            this.panelChannelStatus.Controls.Add(this.lblHARTStatsDeviceOfflineCount);
            this.panelChannelStatus.Controls.Add(this.lblDualMaster);
            this.panelChannelStatus.Controls.Add(this.label5);
            this.panelChannelStatus.Controls.Add(this.lblAnalogFilter);
            this.panelChannelStatus.Controls.Add(this.picHARTStatsRelayRxCount);
            this.panelChannelStatus.Controls.Add(this.lblCalibrationCurrentStatus);
            this.panelChannelStatus.Controls.Add(this.lblHARTStatsRelayRxCount);
            this.panelChannelStatus.Controls.Add(this.lblOverRange);
            this.panelChannelStatus.Controls.Add(this.label20);
            this.panelChannelStatus.Controls.Add(this.lblUnderRange);
            this.panelChannelStatus.Controls.Add(this.picHARTStatsRelayTxCount);
            this.panelChannelStatus.Controls.Add(this.lblHARTEnabled);
            this.panelChannelStatus.Controls.Add(this.lblHARTStatsRelayTxCount);
            this.panelChannelStatus.Controls.Add(this.label18);
            this.panelChannelStatus.Controls.Add(this.label24);
            this.panelChannelStatus.Controls.Add(this.label17);
            this.panelChannelStatus.Controls.Add(this.picHARTStatsTimeOutErrors);
            this.panelChannelStatus.Controls.Add(this.picVoltageValue);
            this.panelChannelStatus.Controls.Add(this.picHARTStatsCommsErrors);
            this.panelChannelStatus.Controls.Add(this.picCurrentValue);
            this.panelChannelStatus.Controls.Add(this.picHARTStatsRxCount);
            this.panelChannelStatus.Controls.Add(this.picScaledValue);
            this.panelChannelStatus.Controls.Add(this.picHARTStatsTxCount);
            this.panelChannelStatus.Controls.Add(this.lblVoltageValue);
            this.panelChannelStatus.Controls.Add(this.lblHARTStatsTimeOutErrors);
            this.panelChannelStatus.Controls.Add(this.label10);
            this.panelChannelStatus.Controls.Add(this.label32);
            this.panelChannelStatus.Controls.Add(this.lblCurrentValue);
            this.panelChannelStatus.Controls.Add(this.lblHARTStatsCommsErrors);
            this.panelChannelStatus.Controls.Add(this.label13);
            this.panelChannelStatus.Controls.Add(this.label34);
            this.panelChannelStatus.Controls.Add(this.lblScaledValue);
            this.panelChannelStatus.Controls.Add(this.lblHARTStatsRxCount);
            this.panelChannelStatus.Controls.Add(this.label15);
            this.panelChannelStatus.Controls.Add(this.label36);
            this.panelChannelStatus.Controls.Add(this.label38);
            this.panelChannelStatus.Controls.Add(this.lblHARTStatsTxCount);
            this.panelChannelStatus.Location = new System.Drawing.Point(21, 49);
            this.panelChannelStatus.Name = "panelChannelStatus";
            this.panelChannelStatus.Size = new System.Drawing.Size(817, 476);
            this.panelChannelStatus.TabIndex = 14;
            // 
            // lblCalibrationVoltageUser
            // 
            this.lblCalibrationVoltageUser.BackColor = System.Drawing.SystemColors.Window;
            this.lblCalibrationVoltageUser.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCalibrationVoltageUser.ForeColor = System.Drawing.Color.Black;
            this.lblCalibrationVoltageUser.Location = new System.Drawing.Point(721, 353);
            this.lblCalibrationVoltageUser.Name = "lblCalibrationVoltageUser";
            this.lblCalibrationVoltageUser.Size = new System.Drawing.Size(72, 25);
            this.lblCalibrationVoltageUser.TabIndex = 102;
            this.lblCalibrationVoltageUser.Text = "";
            this.lblCalibrationVoltageUser.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCalibrationVoltageFactory
            // 
            this.lblCalibrationVoltageFactory.BackColor = System.Drawing.SystemColors.Window;
            this.lblCalibrationVoltageFactory.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCalibrationVoltageFactory.ForeColor = System.Drawing.Color.Black;
            this.lblCalibrationVoltageFactory.Location = new System.Drawing.Point(637, 353);
            this.lblCalibrationVoltageFactory.Name = "lblCalibrationVoltageFactory";
            this.lblCalibrationVoltageFactory.Size = new System.Drawing.Size(72, 25);
            this.lblCalibrationVoltageFactory.TabIndex = 101;
            this.lblCalibrationVoltageFactory.Text = "";
            this.lblCalibrationVoltageFactory.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCalibrationCurrentUser
            // 
            this.lblCalibrationCurrentUser.BackColor = System.Drawing.SystemColors.Window;
            this.lblCalibrationCurrentUser.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCalibrationCurrentUser.ForeColor = System.Drawing.Color.Black;
            this.lblCalibrationCurrentUser.Location = new System.Drawing.Point(721, 311);
            this.lblCalibrationCurrentUser.Name = "lblCalibrationCurrentUser";
            this.lblCalibrationCurrentUser.Size = new System.Drawing.Size(72, 25);
            this.lblCalibrationCurrentUser.TabIndex = 100;
            this.lblCalibrationCurrentUser.Text = "";
            this.lblCalibrationCurrentUser.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCalibrationCurrentFactory
            // 
            this.lblCalibrationCurrentFactory.BackColor = System.Drawing.SystemColors.Window;
            this.lblCalibrationCurrentFactory.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCalibrationCurrentFactory.ForeColor = System.Drawing.Color.Black;
            this.lblCalibrationCurrentFactory.Location = new System.Drawing.Point(637, 311);
            this.lblCalibrationCurrentFactory.Name = "lblCalibrationCurrentFactory";
            this.lblCalibrationCurrentFactory.Size = new System.Drawing.Size(72, 25);
            this.lblCalibrationCurrentFactory.TabIndex = 99;
            this.lblCalibrationCurrentFactory.Text = "";
            this.lblCalibrationCurrentFactory.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCalibrationVoltageStatus
            // 
            this.lblCalibrationVoltageStatus.BackColor = System.Drawing.SystemColors.Window;
            this.lblCalibrationVoltageStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCalibrationVoltageStatus.ForeColor = System.Drawing.Color.Black;
            this.lblCalibrationVoltageStatus.Location = new System.Drawing.Point(416, 353);
            this.lblCalibrationVoltageStatus.Name = "lblCalibrationVoltageStatus";
            this.lblCalibrationVoltageStatus.Size = new System.Drawing.Size(200, 25);
            this.lblCalibrationVoltageStatus.TabIndex = 98;
            this.lblCalibrationVoltageStatus.Text = "";
            this.lblCalibrationVoltageStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblLoopState
            // 
            this.lblLoopState.BackColor = System.Drawing.SystemColors.Window;
            this.lblLoopState.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblLoopState.ForeColor = System.Drawing.Color.Black;
            this.lblLoopState.Location = new System.Drawing.Point(416, 143);
            this.lblLoopState.Name = "lblLoopState";
            this.lblLoopState.Size = new System.Drawing.Size(200, 25);
            this.lblLoopState.TabIndex = 97;
            this.lblLoopState.Text = "";
            this.lblLoopState.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picHARTStatsDeviceOfflineCount
            // 
            this.picHARTStatsDeviceOfflineCount.BackColor = System.Drawing.SystemColors.Control;
            this.picHARTStatsDeviceOfflineCount.Location = new System.Drawing.Point(183, 312);
            this.picHARTStatsDeviceOfflineCount.Margin = new System.Windows.Forms.Padding(4);
            this.picHARTStatsDeviceOfflineCount.Name = "picHARTStatsDeviceOfflineCount";
            this.picHARTStatsDeviceOfflineCount.Size = new System.Drawing.Size(25, 22);
            this.picHARTStatsDeviceOfflineCount.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHARTStatsDeviceOfflineCount.TabIndex = 27;
            this.picHARTStatsDeviceOfflineCount.TabStop = false;
            // 
            // lblBurstMode
            // 
            this.lblBurstMode.BackColor = System.Drawing.SystemColors.Window;
            this.lblBurstMode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblBurstMode.ForeColor = System.Drawing.Color.Black;
            this.lblBurstMode.Location = new System.Drawing.Point(416, 101);
            this.lblBurstMode.Name = "lblBurstMode";
            this.lblBurstMode.Size = new System.Drawing.Size(200, 25);
            this.lblBurstMode.TabIndex = 96;
            this.lblBurstMode.Text = "";
            this.lblBurstMode.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHARTStatsDeviceOfflineCount
            // 
            this.lblHARTStatsDeviceOfflineCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHARTStatsDeviceOfflineCount.Location = new System.Drawing.Point(232, 312);
            this.lblHARTStatsDeviceOfflineCount.Name = "lblHARTStatsDeviceOfflineCount";
            this.lblHARTStatsDeviceOfflineCount.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblHARTStatsDeviceOfflineCount.Size = new System.Drawing.Size(112, 22);
            this.lblHARTStatsDeviceOfflineCount.TabIndex = 26;
            this.lblHARTStatsDeviceOfflineCount.Text = "";
            // 
            // lblDualMaster
            // 
            this.lblDualMaster.BackColor = System.Drawing.SystemColors.Window;
            this.lblDualMaster.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDualMaster.ForeColor = System.Drawing.Color.Black;
            this.lblDualMaster.Location = new System.Drawing.Point(416, 59);
            this.lblDualMaster.Name = "lblDualMaster";
            this.lblDualMaster.Size = new System.Drawing.Size(200, 25);
            this.lblDualMaster.TabIndex = 95;
            this.lblDualMaster.Text = "";
            this.lblDualMaster.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(26, 315);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(137, 17);
            this.label5.TabIndex = 25;
            this.label5.Text = "";
            // 
            // lblAnalogFilter
            // 
            this.lblAnalogFilter.BackColor = System.Drawing.SystemColors.Window;
            this.lblAnalogFilter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblAnalogFilter.ForeColor = System.Drawing.Color.Black;
            this.lblAnalogFilter.Location = new System.Drawing.Point(416, 269);
            this.lblAnalogFilter.Name = "lblAnalogFilter";
            this.lblAnalogFilter.Size = new System.Drawing.Size(200, 25);
            this.lblAnalogFilter.TabIndex = 94;
            this.lblAnalogFilter.Text = "";
            this.lblAnalogFilter.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picHARTStatsRelayRxCount
            // 
            this.picHARTStatsRelayRxCount.BackColor = System.Drawing.SystemColors.Control;
            this.picHARTStatsRelayRxCount.Location = new System.Drawing.Point(183, 396);
            this.picHARTStatsRelayRxCount.Margin = new System.Windows.Forms.Padding(4);
            this.picHARTStatsRelayRxCount.Name = "picHARTStatsRelayRxCount";
            this.picHARTStatsRelayRxCount.Size = new System.Drawing.Size(25, 22);
            this.picHARTStatsRelayRxCount.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHARTStatsRelayRxCount.TabIndex = 24;
            this.picHARTStatsRelayRxCount.TabStop = false;
            // 
            // lblCalibrationCurrentStatus
            // 
            this.lblCalibrationCurrentStatus.BackColor = System.Drawing.SystemColors.Window;
            this.lblCalibrationCurrentStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCalibrationCurrentStatus.ForeColor = System.Drawing.Color.Black;
            this.lblCalibrationCurrentStatus.Location = new System.Drawing.Point(416, 311);
            this.lblCalibrationCurrentStatus.Name = "lblCalibrationCurrentStatus";
            this.lblCalibrationCurrentStatus.Size = new System.Drawing.Size(200, 25);
            this.lblCalibrationCurrentStatus.TabIndex = 93;
            this.lblCalibrationCurrentStatus.Text = "";
            this.lblCalibrationCurrentStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHARTStatsRelayRxCount
            // 
            this.lblHARTStatsRelayRxCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHARTStatsRelayRxCount.Location = new System.Drawing.Point(232, 396);
            this.lblHARTStatsRelayRxCount.Name = "lblHARTStatsRelayRxCount";
            this.lblHARTStatsRelayRxCount.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblHARTStatsRelayRxCount.Size = new System.Drawing.Size(112, 22);
            this.lblHARTStatsRelayRxCount.TabIndex = 23;
            this.lblHARTStatsRelayRxCount.Text = "";
            // 
            // lblOverRange
            // 
            this.lblOverRange.BackColor = System.Drawing.SystemColors.Window;
            this.lblOverRange.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblOverRange.ForeColor = System.Drawing.Color.Black;
            this.lblOverRange.Location = new System.Drawing.Point(416, 227);
            this.lblOverRange.Name = "lblOverRange";
            this.lblOverRange.Size = new System.Drawing.Size(200, 25);
            this.lblOverRange.TabIndex = 92;
            this.lblOverRange.Text = "";
            this.lblOverRange.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(26, 399);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(135, 17);
            this.label20.TabIndex = 22;
            this.label20.Text = "";
            // 
            // lblUnderRange
            // 
            this.lblUnderRange.BackColor = System.Drawing.SystemColors.Window;
            this.lblUnderRange.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblUnderRange.ForeColor = System.Drawing.Color.Black;
            this.lblUnderRange.Location = new System.Drawing.Point(416, 185);
            this.lblUnderRange.Name = "lblUnderRange";
            this.lblUnderRange.Size = new System.Drawing.Size(200, 25);
            this.lblUnderRange.TabIndex = 91;
            this.lblUnderRange.Text = "";
            this.lblUnderRange.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picHARTStatsRelayTxCount
            // 
            this.picHARTStatsRelayTxCount.BackColor = System.Drawing.SystemColors.Control;
            this.picHARTStatsRelayTxCount.Location = new System.Drawing.Point(183, 354);
            this.picHARTStatsRelayTxCount.Margin = new System.Windows.Forms.Padding(4);
            this.picHARTStatsRelayTxCount.Name = "picHARTStatsRelayTxCount";
            this.picHARTStatsRelayTxCount.Size = new System.Drawing.Size(25, 22);
            this.picHARTStatsRelayTxCount.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHARTStatsRelayTxCount.TabIndex = 19;
            this.picHARTStatsRelayTxCount.TabStop = false;
            // 
            // lblHARTEnabled
            // 
            this.lblHARTEnabled.BackColor = System.Drawing.SystemColors.Window;
            this.lblHARTEnabled.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHARTEnabled.ForeColor = System.Drawing.Color.Black;
            this.lblHARTEnabled.Location = new System.Drawing.Point(416, 17);
            this.lblHARTEnabled.Name = "lblHARTEnabled";
            this.lblHARTEnabled.Size = new System.Drawing.Size(200, 25);
            this.lblHARTEnabled.TabIndex = 90;
            this.lblHARTEnabled.Text = "";
            this.lblHARTEnabled.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHARTStatsRelayTxCount
            // 
            this.lblHARTStatsRelayTxCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHARTStatsRelayTxCount.Location = new System.Drawing.Point(232, 354);
            this.lblHARTStatsRelayTxCount.Name = "lblHARTStatsRelayTxCount";
            this.lblHARTStatsRelayTxCount.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblHARTStatsRelayTxCount.Size = new System.Drawing.Size(112, 22);
            this.lblHARTStatsRelayTxCount.TabIndex = 18;
            this.lblHARTStatsRelayTxCount.Text = "";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(350, 105);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(17, 17);
            this.label18.TabIndex = 89;
            this.label18.Text = "";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(26, 357);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(134, 17);
            this.label24.TabIndex = 17;
            this.label24.Text = "";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(350, 63);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(28, 17);
            this.label17.TabIndex = 88;
            this.label17.Text = "";
            // 
            // picHARTStatsTimeOutErrors
            // 
            this.picHARTStatsTimeOutErrors.BackColor = System.Drawing.SystemColors.Control;
            this.picHARTStatsTimeOutErrors.Location = new System.Drawing.Point(183, 270);
            this.picHARTStatsTimeOutErrors.Margin = new System.Windows.Forms.Padding(4);
            this.picHARTStatsTimeOutErrors.Name = "picHARTStatsTimeOutErrors";
            this.picHARTStatsTimeOutErrors.Size = new System.Drawing.Size(25, 22);
            this.picHARTStatsTimeOutErrors.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHARTStatsTimeOutErrors.TabIndex = 11;
            this.picHARTStatsTimeOutErrors.TabStop = false;
            // 
            // picVoltageValue
            // 
            this.picVoltageValue.BackColor = System.Drawing.SystemColors.Control;
            this.picVoltageValue.Location = new System.Drawing.Point(183, 102);
            this.picVoltageValue.Margin = new System.Windows.Forms.Padding(4);
            this.picVoltageValue.Name = "picVoltageValue";
            this.picVoltageValue.Size = new System.Drawing.Size(25, 22);
            this.picVoltageValue.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picVoltageValue.TabIndex = 86;
            this.picVoltageValue.TabStop = false;
            // 
            // picHARTStatsCommsErrors
            // 
            this.picHARTStatsCommsErrors.BackColor = System.Drawing.SystemColors.Control;
            this.picHARTStatsCommsErrors.Location = new System.Drawing.Point(183, 228);
            this.picHARTStatsCommsErrors.Margin = new System.Windows.Forms.Padding(4);
            this.picHARTStatsCommsErrors.Name = "picHARTStatsCommsErrors";
            this.picHARTStatsCommsErrors.Size = new System.Drawing.Size(25, 22);
            this.picHARTStatsCommsErrors.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHARTStatsCommsErrors.TabIndex = 10;
            this.picHARTStatsCommsErrors.TabStop = false;
            // 
            // picCurrentValue
            // 
            this.picCurrentValue.BackColor = System.Drawing.SystemColors.Control;
            this.picCurrentValue.Location = new System.Drawing.Point(183, 60);
            this.picCurrentValue.Margin = new System.Windows.Forms.Padding(4);
            this.picCurrentValue.Name = "picCurrentValue";
            this.picCurrentValue.Size = new System.Drawing.Size(25, 22);
            this.picCurrentValue.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picCurrentValue.TabIndex = 85;
            this.picCurrentValue.TabStop = false;
            // 
            // picHARTStatsRxCount
            // 
            this.picHARTStatsRxCount.BackColor = System.Drawing.SystemColors.Control;
            this.picHARTStatsRxCount.Location = new System.Drawing.Point(183, 186);
            this.picHARTStatsRxCount.Margin = new System.Windows.Forms.Padding(4);
            this.picHARTStatsRxCount.Name = "picHARTStatsRxCount";
            this.picHARTStatsRxCount.Size = new System.Drawing.Size(25, 22);
            this.picHARTStatsRxCount.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHARTStatsRxCount.TabIndex = 9;
            this.picHARTStatsRxCount.TabStop = false;
            // 
            // picScaledValue
            // 
            this.picScaledValue.BackColor = System.Drawing.SystemColors.Control;
            this.picScaledValue.Location = new System.Drawing.Point(183, 18);
            this.picScaledValue.Margin = new System.Windows.Forms.Padding(4);
            this.picScaledValue.Name = "picScaledValue";
            this.picScaledValue.Size = new System.Drawing.Size(25, 22);
            this.picScaledValue.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picScaledValue.TabIndex = 84;
            this.picScaledValue.TabStop = false;
            // 
            // picHARTStatsTxCount
            // 
            this.picHARTStatsTxCount.BackColor = System.Drawing.SystemColors.Control;
            this.picHARTStatsTxCount.Location = new System.Drawing.Point(183, 144);
            this.picHARTStatsTxCount.Margin = new System.Windows.Forms.Padding(4);
            this.picHARTStatsTxCount.Name = "picHARTStatsTxCount";
            this.picHARTStatsTxCount.Size = new System.Drawing.Size(25, 22);
            this.picHARTStatsTxCount.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHARTStatsTxCount.TabIndex = 8;
            this.picHARTStatsTxCount.TabStop = false;
            // 
            // lblVoltageValue
            // 
            this.lblVoltageValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblVoltageValue.Location = new System.Drawing.Point(232, 102);
            this.lblVoltageValue.Name = "lblVoltageValue";
            this.lblVoltageValue.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblVoltageValue.Size = new System.Drawing.Size(112, 22);
            this.lblVoltageValue.TabIndex = 83;
            this.lblVoltageValue.Text = "";
            // 
            // lblHARTStatsTimeOutErrors
            // 
            this.lblHARTStatsTimeOutErrors.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHARTStatsTimeOutErrors.Location = new System.Drawing.Point(232, 270);
            this.lblHARTStatsTimeOutErrors.Name = "lblHARTStatsTimeOutErrors";
            this.lblHARTStatsTimeOutErrors.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblHARTStatsTimeOutErrors.Size = new System.Drawing.Size(112, 22);
            this.lblHARTStatsTimeOutErrors.TabIndex = 7;
            this.lblHARTStatsTimeOutErrors.Text = "";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(26, 105);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(96, 17);
            this.label10.TabIndex = 82;
            this.label10.Text = "";
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(26, 273);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(102, 17);
            this.label32.TabIndex = 6;
            this.label32.Text = "";
            // 
            // lblCurrentValue
            // 
            this.lblCurrentValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCurrentValue.Location = new System.Drawing.Point(232, 60);
            this.lblCurrentValue.Name = "lblCurrentValue";
            this.lblCurrentValue.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblCurrentValue.Size = new System.Drawing.Size(112, 22);
            this.lblCurrentValue.TabIndex = 81;
            this.lblCurrentValue.Text = "";
            // 
            // lblHARTStatsCommsErrors
            // 
            this.lblHARTStatsCommsErrors.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHARTStatsCommsErrors.Location = new System.Drawing.Point(232, 228);
            this.lblHARTStatsCommsErrors.Name = "lblHARTStatsCommsErrors";
            this.lblHARTStatsCommsErrors.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblHARTStatsCommsErrors.Size = new System.Drawing.Size(112, 22);
            this.lblHARTStatsCommsErrors.TabIndex = 5;
            this.lblHARTStatsCommsErrors.Text = "";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(26, 63);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(95, 17);
            this.label13.TabIndex = 80;
            this.label13.Text = "";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(26, 231);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(97, 17);
            this.label34.TabIndex = 4;
            this.label34.Text = "";
            // 
            // lblScaledValue
            // 
            this.lblScaledValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblScaledValue.Location = new System.Drawing.Point(232, 18);
            this.lblScaledValue.Name = "lblScaledValue";
            this.lblScaledValue.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblScaledValue.Size = new System.Drawing.Size(112, 22);
            this.lblScaledValue.TabIndex = 79;
            this.lblScaledValue.Text = "";
            // 
            // lblHARTStatsRxCount
            // 
            this.lblHARTStatsRxCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHARTStatsRxCount.Location = new System.Drawing.Point(232, 186);
            this.lblHARTStatsRxCount.Name = "lblHARTStatsRxCount";
            this.lblHARTStatsRxCount.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblHARTStatsRxCount.Size = new System.Drawing.Size(112, 22);
            this.lblHARTStatsRxCount.TabIndex = 3;
            this.lblHARTStatsRxCount.Text = "";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(26, 21);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(91, 17);
            this.label15.TabIndex = 78;
            this.label15.Text = "";
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(26, 189);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(65, 17);
            this.label36.TabIndex = 2;
            this.label36.Text = "";
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(26, 147);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(64, 17);
            this.label38.TabIndex = 0;
            this.label38.Text = "";
            // 
            // lblHARTStatsTxCount
            // 
            this.lblHARTStatsTxCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHARTStatsTxCount.Location = new System.Drawing.Point(232, 144);
            this.lblHARTStatsTxCount.Name = "lblHARTStatsTxCount";
            this.lblHARTStatsTxCount.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblHARTStatsTxCount.Size = new System.Drawing.Size(112, 22);
            this.lblHARTStatsTxCount.TabIndex = 1;
            this.lblHARTStatsTxCount.Text = "";
            // 
            // lblHeading
            // 
            this.lblHeading.AutoSize = true;
            this.lblHeading.Font = new System.Drawing.Font("", 12F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeading.Location = new System.Drawing.Point(16, 11);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(85, 25);
            this.lblHeading.TabIndex = 0;
            this.lblHeading.Text = "";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(555, 315);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 128F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1204, 707);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // timerRefresh
            // 
            this.timerRefresh.Interval = 500;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // HART8ChObserveUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "HART8ChObserveUC";
            this.Size = new System.Drawing.Size(1204, 707);
            ((System.ComponentModel.ISupportInitialize)(this.picVendor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDevice)).EndInit();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picStatusOverview)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.pnlAppArea.ResumeLayout(false);
            this.pnlAppArea.PerformLayout();
            this.panelChannelStatus.ResumeLayout(false);
            this.panelChannelStatus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsDeviceOfflineCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsRelayRxCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsRelayTxCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsTimeOutErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picVoltageValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsCommsErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCurrentValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsRxCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picScaledValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsTxCount)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ImageList imageIcons;
        private System.Windows.Forms.PictureBox picVendor;
        private System.Windows.Forms.PictureBox picDevice;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox picStatusOverview;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblDeviceName;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TreeView treeNav;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel pnlAppArea;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.PictureBox picHARTStatsRelayRxCount;
        private System.Windows.Forms.Label lblHARTStatsRelayRxCount;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.PictureBox picHARTStatsRelayTxCount;
        private System.Windows.Forms.Label lblHARTStatsRelayTxCount;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.PictureBox picHARTStatsTimeOutErrors;
        private System.Windows.Forms.PictureBox picHARTStatsCommsErrors;
        private System.Windows.Forms.PictureBox picHARTStatsRxCount;
        private System.Windows.Forms.PictureBox picHARTStatsTxCount;
        private System.Windows.Forms.Label lblHARTStatsTimeOutErrors;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Label lblHARTStatsCommsErrors;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.Label lblHARTStatsRxCount;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.Label lblHARTStatsTxCount;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.Panel panelChannelStatus;
        private System.Windows.Forms.Timer timerRefresh;
        private System.Windows.Forms.PictureBox picHARTStatsDeviceOfflineCount;
        private System.Windows.Forms.Label lblHARTStatsDeviceOfflineCount;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblCalibrationVoltageUser;
        private System.Windows.Forms.Label lblCalibrationVoltageFactory;
        private System.Windows.Forms.Label lblCalibrationCurrentUser;
        private System.Windows.Forms.Label lblCalibrationCurrentFactory;
        private System.Windows.Forms.Label lblCalibrationVoltageStatus;
        private System.Windows.Forms.Label lblLoopState;
        private System.Windows.Forms.Label lblBurstMode;
        private System.Windows.Forms.Label lblDualMaster;
        private System.Windows.Forms.Label lblAnalogFilter;
        private System.Windows.Forms.Label lblCalibrationCurrentStatus;
        private System.Windows.Forms.Label lblOverRange;
        private System.Windows.Forms.Label lblUnderRange;
        private System.Windows.Forms.Label lblHARTEnabled;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.PictureBox picVoltageValue;
        private System.Windows.Forms.PictureBox picCurrentValue;
        private System.Windows.Forms.PictureBox picScaledValue;
        private System.Windows.Forms.Label lblVoltageValue;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label lblCurrentValue;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label lblScaledValue;
        private System.Windows.Forms.Label label15;
    }
}
