using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Jigfdt.Fdt100;
using DTMBase;

using PALinkObjects;

namespace SolriNix
{
	/// <summary>
	/// Observe function of SolriNixDTM: shows the gateway's Profibus master state and flags, its
	/// station lists, the bus power figures and the module status. Each tick of the refresh timer
	/// reads the master general status (0x432/1/1), the PA statistics (0x432/1/7) and the module
	/// status (0x404/1/1) through the DTM. The layout is built in code.
	/// </summary>
	[Guid("856D6617-0583-4327-88DA-0AE78DD177B7")]
	[ProgId("Sydenex.SolriNixObserveUC")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class SolriNixObserveUC : ObserveUC
	{
		private const ushort MasterClass = 0x432;
		private const ushort ModuleClass = 0x404;

		private PALinkObjectGeneralStatus generalStatus = new PALinkObjectGeneralStatus();
		private PALinkObjectPAStatistics busPower = new PALinkObjectPAStatistics();
		private PCDObjectGeneralStatus moduleStatus = new PCDObjectGeneralStatus();

		private Label lblDeviceName;
		private Label lblStatus;
		private Label lblMaster;
		private Label lblPower;
		private Label lblModule;
		private ListBox[] stationLists;

		/// <summary>
		/// Init asks for the data-set lock; observing needs no edits, so the lock only follows
		/// the other controls' handshake. The control keeps its DTM when its form closes.
		/// </summary>
		public SolriNixObserveUC()
			: base(requestLock: true, dropDtmOnFormClosing: false)
		{
			BuildLayout();
		}

		#region Layout

		private void BuildLayout()
		{
			this.SuspendLayout();
			this.Size = new Size(720, 470);

			lblDeviceName = AddLabel(this, 12, 12, 400, 20, "");
			lblDeviceName.Font = new Font(this.Font, FontStyle.Bold);
			lblStatus = AddLabel(this, 600, 12, 100, 20, "Offline");
			lblStatus.Name = "lblStatus";

			lblMaster = AddLabel(AddGroup("Profibus Master", 12, 40, 340, 200), 10, 20, 320, 170, "");
			lblMaster.Name = "lblMaster";
			lblPower = AddLabel(AddGroup("Bus Power", 364, 40, 340, 200), 10, 20, 320, 170, "");
			lblPower.Name = "lblPower";
			lblModule = AddLabel(AddGroup("Module", 12, 250, 340, 210), 10, 20, 320, 180, "");
			lblModule.Name = "lblModule";

			GroupBox groupStations = AddGroup("Stations", 364, 250, 340, 210);
			stationLists = AddStationLists(groupStations, 160);

			this.ResumeLayout(false);
		}

		#endregion

		#region Control Specific Code

		/// <summary>
		/// Binds to a DTM without registering with it or asking for the data-set lock, as the
		/// other controls' test entry points do.
		/// </summary>
		public void Test(IDtm mapIDtm)
		{
			StartUnregistered(mapIDtm);
		}

		protected override void InitialSetup()
		{
			lblDeviceName.Text = Dtm.DTMDeviceConfig.LongName + " - " + Dtm.DTMDeviceConfig.Descriptor;
		}

		protected override void RefreshValues()
		{
			RefreshStatus();
		}

		/// <summary>
		/// Reads the three attributes and shows what decodes. A part whose read or decode fails
		/// shows "No data" and leaves the station lists as they were. Returns true when all three
		/// decoded.
		/// </summary>
		public bool RefreshStatus()
		{
			lblStatus.Text = (Dtm.DTMState == DTMState.Online) ? "Online" : "Offline";

			bool masterRead = ReadAttribute(MasterClass, 1, data => { generalStatus.RawData = data; return generalStatus.Decode(); });
			bool powerRead = ReadAttribute(MasterClass, 7, data => { busPower.RawData = data; return busPower.Decode(); });
			bool moduleRead = ReadAttribute(ModuleClass, 1, data => { moduleStatus.RawData = data; return moduleStatus.Decode(); });

			lblMaster.Text = masterRead ? MasterText() : "No data";
			lblPower.Text = powerRead ? PowerText() : "No data";
			lblModule.Text = moduleRead ? ModuleText() : "No data";

			if (masterRead)
			{
				FillStationLists(stationLists, generalStatus.SlavesProgList, generalStatus.SlavesLiveList, generalStatus.SlavesDataExchangeActive, generalStatus.SlavesAlarmList, generalStatus.SlavesDiagList);
			}

			return masterRead && powerRead && moduleRead;
		}

		/// <summary>
		/// Reads attribute attributeId of instance 1 of the class and hands the bytes to decode.
		/// </summary>
		private bool ReadAttribute(ushort classId, ushort attributeId, Func<byte[], bool> decode)
		{
			byte[] data = new byte[0];
			if (!Dtm.InstanceGetCIPAttributeSingle(classId, 1, attributeId, ref data))
			{
				LogErrorEvent("ReadAttribute - 0x" + classId.ToString("X") + "/1/" + attributeId + " Failed");
				return false;
			}

			if (!decode(data))
			{
				LogErrorEvent("ReadAttribute - 0x" + classId.ToString("X") + "/1/" + attributeId + " Decode Failed, " + data.Length + " bytes");
				return false;
			}
			return true;
		}

		private string MasterText()
		{
			PALinkObjectGeneralStatus s = generalStatus;
			List<string> flags = new List<string>();
			if (s.ConfigValid) flags.Add("Config Valid");
			if (s.Owned) flags.Add("Owned");
			if (s.PlcRunMode) flags.Add("Run Mode");
			if (s.DuplicateDPStation) flags.Add("Duplicate Station");
			if (s.ProfibusFieldbusError) flags.Add("Fieldbus Error");
			if (s.ProfibusDeviceError) flags.Add("Device Error");
			if (s.RedundancyEnabled) flags.Add(s.RedundancyStatus ? "Redundancy Active" : "Redundancy Standby");
			if (s.PowerConditionerActive) flags.Add("Power Conditioner");
			if (s.TerminatorActive) flags.Add("Terminator");
			if (s.PortTripped) flags.Add("Port Tripped");
			if (s.PortProtection) flags.Add("Port Protection");

			return "State: " + s.ProfibusState
				+ "\nFlags: " + (flags.Count == 0 ? "none" : string.Join(", ", flags))
				+ "\nMaster Address: " + s.MasterNodeAddress
				+ "\nBus Utilization: " + (s.ProfibusBandwidthUtilization / 100.0).ToString("0.00") + " %"
				+ "\nIO Bytes/s: " + s.IOBytesPerSecond
				+ "\nAcyclic Clients: " + s.AcyclicRequestClientcount
				+ "\nConfiguration CRC: 0x" + s.MasterConfigCRC.ToString("X4")
				+ "\nPrimary Interface: " + s.PrimaryInterface;
		}

		private string PowerText()
		{
			PALinkObjectPAStatistics p = busPower;
			return "Power Conditioner: " + p.PowerConditionerVoltage.ToString("0.0") + " V"
				+ "\nPort Voltage: " + p.FieldbusVoltagePort.ToString("0.0") + " V"
				+ "\nInternal Voltage: " + p.FieldbusVoltageInternal.ToString("0.0") + " V"
				+ "\nFieldbus Current: " + (p.FieldbusCurrent * 1000).ToString("0") + " mA"
				+ "\nPort Trips: " + p.PortTripCounter;
		}

		private string ModuleText()
		{
			PCDObjectGeneralStatus m = moduleStatus;
			PCDDateTime t = m.DateTime;
			// ProcessScan divides by the cycle count, so a zero count is shown as such.
			string scan = (m.ProcessCycles == 0) ? "-" : m.ProcessScan + " us";
			return "Firmware: " + m.MainExeRevisionString + "   Boot Loader: " + m.BootloaderRevisionString + " " + m.BootloaderFirmwareName
				+ "\nUptime: " + TimeSpan.FromSeconds(m.Uptime)
				+ "\nDate/Time: " + t.DateYear + "-" + t.DateMonth.ToString("00") + "-" + t.DateDay.ToString("00")
					+ " " + t.TimeHour.ToString("00") + ":" + t.TimeMinute.ToString("00") + ":" + t.TimeSecond.ToString("00")
				+ "\nTemperature: " + m.DeviceTemperature.ToString("0.0") + " C   Process Scan: " + scan
				+ "\nMAC: " + m.HardwareMACaddress + " / " + m.SystemMACaddress
				+ "\nPort 1: " + (m.EthPort1Status.LinkUp ? "Link Up" : "Link Down") + "   Port 2: " + (m.EthPort2Status.LinkUp ? "Link Up" : "Link Down")
				+ "\nEtherNet/IP Clients: " + m.ENIPClientCount + "   TCP Clients: " + m.TCPClientCount
				+ "\nClass 1 Owned: " + (m.CIPClass1Owned ? "Yes" : "No") + "   DLR: " + (m.DLRStatus.Enabled ? m.DLRStatus.Topology.ToString() : "Off")
					+ "   NTP: " + (m.NTPStatus.Enabled ? (m.NTPStatus.Locked ? "Locked" : "On") : "Off")
				+ "\nSD Card: " + (m.SDCardStatus.Inserted ? "Inserted" : "None");
		}

		#endregion
	}
}
