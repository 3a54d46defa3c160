using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using DTMBase;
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
    public class VeldeTixObserveUC : ObserveUC
    {
        // Ticks left before the up connection is asked for again while it stays closed.
        private int connectRetryTicks;

        private PictureBox picDevice;
        private Label lblDeviceName;
        private Label lblStatus;
        private ListView lstStatus;
        private Button cmdClose;

        /// <summary>
        /// The view edits nothing, so Init does not ask for the data-set lock.
        /// </summary>
        public VeldeTixObserveUC()
            : base(requestLock: false, dropDtmOnFormClosing: true)
        {
            InitializeComponent();
        }

        private VeldeTixDTM VeldeTixDtm
        {
            get { return (VeldeTixDTM)Dtm; }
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

            this.Controls.Add(lstStatus);
            this.Controls.Add(panelTop);
            this.Controls.Add(panelBottom);
            this.MinimumSize = new Size(480, 360);
            this.Size = new Size(480, 360);
            this.Name = "VeldeTixObserveUC";
        }

        protected override void InitialSetup()
        {
            picDevice.Image = Dtm.DeviceImage;
            lblDeviceName.Text = Dtm.DTMDeviceConfig.LongName + " - " + Dtm.DTMDeviceConfig.GetParameterItemValue("IpAddress");
            connectRetryTicks = 0;
        }

        /// <summary>
        /// Shows what the last answers left in the DTM, then asks for the next ones.
        /// </summary>
        protected override void RefreshValues()
        {
            bool upOpen = VeldeTixDtm.UpConnectionOpen;
            lblStatus.Text = (Dtm.DTMState == DTMState.Online && upOpen) ? "Online" : (upOpen ? "Connected" : "Offline");
            ShowValues();

            if (upOpen)
            {
                VeldeTixDtm.RequestFFLinkGeneralStatusUpdate();
                VeldeTixDtm.RequestFFLinkBusStatusUpdate();
                VeldeTixDtm.RequestFFLinkPCDStatusUpdate();
                return;
            }
            // A connect answer can take a while (a device that does not answer), so a closed
            // connection is asked for again every 5 ticks only.
            if (connectRetryTicks <= 0)
            {
                LogInfoEvent("PeriodicRefresh - requesting the up connection");
                VeldeTixDtm.InternalRequestUpConnection();
                connectRetryTicks = 5;
            }
            connectRetryTicks--;
        }

        private void ShowValues()
        {
            FFLinkObjectGeneralStatus general = VeldeTixDtm.FFLinkObjectGeneralStatus;
            FFLinkObjectBusStatistics bus = VeldeTixDtm.FFLinkObjectBusStatistics;
            PALinkObjects.PCDObjectGeneralStatus pcd = VeldeTixDtm.PCDObjectGeneralStatus;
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
    }
}
