using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Jigfdt.Fdt100;

using DTMBase;
using DTMBase.Interfaces;
using FFLinkObjects.CIPObjects;

namespace VeldeTix
{
    /// <summary>
    /// Observe view of the FF Link-FT DTM. Everything reaches the gateway through the parent
    /// communication DTM, so the answers come later: each refresh tick asks the DTM for the up
    /// connection (while it is closed) or for new general, bus and PCD status (while it is open),
    /// and shows the values of the last answers.
    /// </summary>
    [Guid("DDA9631E-01E8-42CC-AFED-2A13B791F234")]
    [ProgId("Sydenex.VeldeTixObserveUC")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class VeldeTixObserveUC : UserControl, IDtmActiveXControl, IAPActiveXFunctions
    {
        private string logClassName;
        private string logInstanceName;
        private VeldeTixDTM dtm;
        private IDtm iDtm;
        private bool released;
        private string invokeId;
        private bool localLockedStatus;
        // Ticks left before the up connection is asked for again while it stays closed.
        private int connectRetryTicks;

        private Timer timerRefresh;
        private PictureBox picDevice;
        private Label lblDeviceName;
        private Label lblStatus;
        private ListView lstStatus;
        private Button cmdClose;

        public VeldeTixObserveUC()
        {
            InitializeComponent();
            logClassName = this.GetType().Name;
            logInstanceName = DateTime.Now.ToString();
            released = false;
            this.Load += new EventHandler(UserControl_Load);
        }

        private void InitializeComponent()
        {
            picDevice = new PictureBox() { Location = new Point(8, 8), Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom };
            lblDeviceName = new Label() { Location = new Point(64, 10), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            lblStatus = new Label() { Location = new Point(64, 34), AutoSize = true, Text = "Offline" };
            Panel panelTop = new Panel() { Dock = DockStyle.Top, Height = 64 };
            panelTop.Controls.AddRange(new Control[] { picDevice, lblDeviceName, lblStatus });

            cmdClose = new Button() { Text = "Close", Size = new Size(90, 28), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            Panel panelBottom = new Panel() { Dock = DockStyle.Bottom, Height = 40 };
            cmdClose.Location = new Point(panelBottom.Width - cmdClose.Width - 8, 6);
            cmdClose.Click += new EventHandler(cmdClose_Click);
            panelBottom.Controls.Add(cmdClose);

            lstStatus = new ListView() { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };
            lstStatus.Columns.Add("Item", 200);
            lstStatus.Columns.Add("Value", 260);

            timerRefresh = new Timer() { Interval = 1000 };
            timerRefresh.Tick += new EventHandler(timerRefresh_Tick);

            this.Controls.Add(lstStatus);
            this.Controls.Add(panelTop);
            this.Controls.Add(panelBottom);
            this.MinimumSize = new Size(480, 360);
            this.Size = new Size(480, 360);
            this.Name = "VeldeTixObserveUC";
        }

        private void InitialSetup()
        {
            LogInfoEvent("InitialSetup");
            picDevice.Image = dtm.DeviceImage;
            lblDeviceName.Text = dtm.DTMDeviceConfig.LongName + " - " + dtm.DTMDeviceConfig.GetParameterItemValue("IpAddress");
            connectRetryTicks = 0;
            PeriodicRefresh();
            timerRefresh.Enabled = true;
        }

        /// <summary>
        /// Shows what the last answers left in the DTM, then asks for the next ones.
        /// </summary>
        private void PeriodicRefresh()
        {
            bool upOpen = dtm.UpConnectionOpen;
            lblStatus.Text = (dtm.DTMState == DTMState.Online && upOpen) ? "Online" : (upOpen ? "Connected" : "Offline");
            ShowValues();

            if (upOpen)
            {
                dtm.RequestFFLinkGeneralStatusUpdate();
                dtm.RequestFFLinkBusStatusUpdate();
                dtm.RequestFFLinkPCDStatusUpdate();
                return;
            }
            // A connect answer can take a while (a device that does not answer), so a closed
            // connection is asked for again every 5 ticks only.
            if (connectRetryTicks <= 0)
            {
                LogInfoEvent("PeriodicRefresh - requesting the up connection");
                dtm.InternalRequestUpConnection();
                connectRetryTicks = 5;
            }
            connectRetryTicks--;
        }

        private void ShowValues()
        {
            FFLinkObjectGeneralStatus general = dtm.FFLinkObjectGeneralStatus;
            FFLinkObjectBusStatistics bus = dtm.FFLinkObjectBusStatistics;
            PALinkObjects.PCDObjectGeneralStatus pcd = dtm.PCDObjectGeneralStatus;
            // The general status object exists from the start; it has data once RawData is set.
            bool generalValid = general != null && general.RawData != null;

            lstStatus.BeginUpdate();
            lstStatus.Items.Clear();
            AddItem("H1 live list", generalValid ? LiveStations(general.SlavesLiveList) : null);
            AddItem("FMS requests", bus != null ? bus.FMSRequests.ToString() : null);
            AddItem("FMS responses OK", bus != null ? bus.FMSResponsesOk.ToString() : null);
            AddItem("FMS responses with error", bus != null ? bus.FMSResponsesError.ToString() : null);
            AddItem("FMS timeouts", bus != null ? bus.FMSTimeouts.ToString() : null);
            AddItem("Firmware", pcd != null ? pcd.MainExeRevisionString : null);
            AddItem("Uptime (s)", pcd != null ? pcd.Uptime.ToString() : null);
            AddItem("Temperature (C)", pcd != null ? pcd.DeviceTemperature.ToString("0.0") : null);
            AddItem("EtherNet/IP clients", pcd != null ? pcd.ENIPClientCount.ToString() : null);
            lstStatus.EndUpdate();
        }

        private void AddItem(string name, string value)
        {
            lstStatus.Items.Add(new ListViewItem(new string[] { name, value ?? "-" }));
        }

        private static string LiveStations(bool[] liveList)
        {
            if (liveList == null)
            {
                return "";
            }
            return string.Join(", ", Enumerable.Range(0, liveList.Length).Where(i => liveList[i]).Select(i => i.ToString()));
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            LogInfoEvent("cmdClose_Click");
            CloseActiveXControl();
        }

        private void DeleteLocalReferences()
        {
            LogInfoEvent("DeleteLocalReferences");
            dtm = null;
            iDtm = null;
        }

        #region -- IDtmActiveXControl --

        /// <summary>
        /// Registers this control under invokeId and starts the refresh. The view edits nothing,
        /// so it does not ask for the data-set lock.
        /// </summary>
        public bool Init(string mapInvokeId, string functionCall, IDtm mapIDtm)
        {
            invokeId = mapInvokeId;
            released = false;
            LogInfoEvent("Init:invokeId=" + invokeId);
            LogXML("Init:functionCall", functionCall);

            iDtm = mapIDtm;
            dtm = (VeldeTixDTM)iDtm;

            dtm.RegisterActiveX(this, invokeId);
            InitialSetup();

            LogInfoEvent("Init Complete");
            return true;
        }

        public bool PrepareToRelease()
        {
            LogInfoEvent("PrepareToRelease: invokeId=" + invokeId + " released=" + released.ToString());
            // No tick may reach the DTM while the control is being released.
            timerRefresh.Enabled = false;
            if (!released)
            {
                dtm.OnApplicationReadyToClose(invokeId, this);
            }
            released = true;
            return true;
        }

        public void UpdateDataSetLockStatus(bool locked)
        {
            LogInfoEvent("UpdateDataSetLockStatus " + locked.ToString());
            localLockedStatus = locked;
        }

        public void CloseActiveXControl()
        {
            LogInfoEvent("CloseActiveXControl invokeID=" + invokeId);
            dtm.DeregisterActiveX(invokeId);
            dtm.RequestApplicationClose(invokeId);
        }

        #endregion

        #region Event handlers

        private void UserControl_Load(object sender, EventArgs e)
        {
            LogInfoEvent("UserControl_Load");
            this.Dock = DockStyle.Fill;
            if (this.ParentForm != null)
            {
                this.ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);
            }
        }

        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            LogInfoEvent("ParentForm_FormClosing");
            timerRefresh.Enabled = false;
            if (!released && dtm != null)
            {
                dtm.RequestApplicationClose(invokeId);
            }
            // The close request above still needs dtm.
            DeleteLocalReferences();
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            if (dtm == null)
            {
                timerRefresh.Enabled = false;
                return;
            }
            PeriodicRefresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timerRefresh.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region -- Log handlers --

        private void LogXML(string heading, string xmlString)
        {
            DTMUtilities.LogCentral.LogXML(logClassName, logInstanceName, heading, xmlString);
        }

        private void LogInfoEvent(string message)
        {
            DTMUtilities.LogCentral.LogInfoEvent(logClassName, logInstanceName, message);
        }

        #endregion
    }
}
