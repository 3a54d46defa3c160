using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using DTMBase;

namespace ZalteNor
{
	/// <summary>
	/// Observe view of the PA Link-FT DTM. Everything reaches the gateway through the parent
	/// communication DTM, so the answers come later: each refresh tick asks the DTM for the up
	/// connection (while it is closed) or for new general, bus and PCD status (while it is open),
	/// and shows the values of the last answers.
	/// </summary>
	[Guid("AFC32796-31AF-4C51-8258-84354F202825")]
	[ProgId("Sydenex.ZalteNorObserveUC")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class ZalteNorObserveUC : ObserveUC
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
		public ZalteNorObserveUC()
			: base(requestLock: false, dropDtmOnFormClosing: true)
		{
			InitializeComponent();
		}

		private ZalteNorDTM ZalteNorDtm
		{
			get { return (ZalteNorDTM)Dtm; }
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
			this.Name = "ZalteNorObserveUC";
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
			bool upOpen = ZalteNorDtm.UpConnectionOpen;
			lblStatus.Text = (Dtm.DTMState == DTMState.Online && upOpen) ? "Online" : (upOpen ? "Connected" : "Offline");
			ShowValues();

			if (upOpen)
			{
				ZalteNorDtm.RequestPALinkGeneralStatusUpdate();
				ZalteNorDtm.RequestPALinkBusStatusUpdate();
				ZalteNorDtm.RequestPALinkPCDStatusUpdate();
				return;
			}
			// A connect answer can take a while (a device that does not answer), so a closed
			// connection is asked for again every 5 ticks only.
			if (connectRetryTicks <= 0)
			{
				LogInfoEvent("PeriodicRefresh - requesting the up connection");
				ZalteNorDtm.InternalRequestUpConnection();
				connectRetryTicks = 5;
			}
			connectRetryTicks--;
		}

		private void ShowValues()
		{
			PALinkObjects.PALinkObjectGeneralStatus general = ZalteNorDtm.PALinkObjectGeneralStatus;
			PALinkObjects.PALinkObjectPAStatistics bus = ZalteNorDtm.PALinkObjectBusStatistics;
			PALinkObjects.PCDObjectGeneralStatus pcd = ZalteNorDtm.PCDObjectGeneralStatus;
			// The general status object exists from the start; it has data once RawData is set.
			bool generalValid = general != null && general.RawData != null;

			lstStatus.BeginUpdate();
			lstStatus.Items.Clear();
			AddItem("Profibus state", generalValid ? general.ProfibusState : null);
			AddItem("Master node address", generalValid ? general.MasterNodeAddress.ToString() : null);
			AddItem("Configuration valid", generalValid ? general.ConfigValid.ToString() : null);
			AddItem("Bandwidth utilization", generalValid ? general.ProfibusBandwidthUtilization.ToString() : null);
			AddItem("Live stations", generalValid ? LiveStations(general.SlavesLiveList) : null);
			AddItem("Fieldbus voltage (V)", bus != null ? bus.FieldbusVoltagePort.ToString("0.00") : null);
			AddItem("Fieldbus current (A)", bus != null ? bus.FieldbusCurrent.ToString("0.000") : null);
			AddItem("Power conditioner voltage (V)", bus != null ? bus.PowerConditionerVoltage.ToString("0.00") : null);
			AddItem("Port trips", bus != null ? bus.PortTripCounter.ToString() : null);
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
