using System;














using Utilities;
using LORBETO.EtherNetIP;
namespace PLX51PBM.CIPObjects
{
	/// <summary>
	/// General status block. The fixed fields take 81 bytes. Byte 81 holds the main firmware micro
	/// revision and byte 82 the USB flag, and shorter replies lack both.
	/// </summary>
	public class PCDObjectGeneralStatus
	{
		private byte[] rawData;
		private uint uptime;
		private PCDDateTime dateTime;
		private uint processCycles;
		private float deviceTemperature;
		private MACAddress hardwareMACaddress;
		private MACAddress systemMACaddress;
		private byte dIPSwitchesAtStartup;
		private byte dIPSwitchesCurrent;
		private PCDEthernetPortStatus ethPort1Status; //PCD_MAU_Link_Status, PCD_Port_Mirror_Enable
		private PCDEthernetPortStatus ethPort2Status; //PCD_MAU_Link_Status, PCD_Port_Mirror_Enable
		private PCDSDCardStatus sDCardStatus;
		private UInt16 aRPClientCount;
		private UInt16 tCPClientCount;
		private byte eNIPClientCount;
		private PCDEthernetStatus ethernetStatus;
		private byte bootLoaderMajorRev;
		private byte bootLoaderMinorRev;
		private string bootloaderFirmwareName;
		private byte mainExeMajorRev;
		private byte mainExeMinorRev;
		private bool cIPClass1Owned;
		private PCDDLRStatus dLRStatus;//PCD_DLR_Status, PCD_DLR_Topology, PCD_DLR_Fault
		private PCDNTPStatus nTPStatus;
		private byte mainExeMicroRev;
		private bool uSBConnected;
		/// <summary>
		/// Raw data read from the device
		/// </summary>
		public byte[] RawData
		{
			get { return rawData; }
			set { rawData = value; }
		}
		/// <summary>
		/// Total time the module has been powered up
		/// </summary>
		public UInt32 Uptime
		{
			get { return uptime; }
			set { uptime = value; }
		}
		/// <summary>
		/// Current time and date on the module
		/// </summary>
		public PCDDateTime DateTime
		{
			get { return dateTime; }
			set { dateTime = value; }
		}
		/// <summary>
		/// Count of process cycles first 5 seconds after startup
		/// </summary>
		public UInt32 ProcessCycles
		{
			get { return processCycles; }
			set { processCycles = value; }
		}
		/// <summary>
		/// Process scan (1000000 / ProcessCycles)
		/// </summary>
		public UInt32 ProcessScan
		{
			// Integer division, so fractions are dropped: 4000 cycles gives 250. No cycles read 0.
			get { return processCycles > 0 ? 1000000 / processCycles : 0; }
		}
		/// <summary>
		/// Internal Device Temperature (degrees C).
		/// Note: can return inf (1/0)
		/// </summary>
		public float DeviceTemperature
		{
			get { return deviceTemperature; }
			set { deviceTemperature = value; }
		}
		/// <summary>
		/// Hardware MAC address
		/// </summary>
		public MACAddress HardwareMACaddress
		{
			get { return hardwareMACaddress; }
			set { hardwareMACaddress = value; }
		}
		/// <summary>
		/// System MAC address
		/// </summary>
		public MACAddress SystemMACaddress
		{
			get { return systemMACaddress; }
			set { systemMACaddress = value; }
		}
		/// <summary>
		/// DIP Switches at Startup
		/// </summary>
		public byte DIPSwitchesAtStartup
		{
			get { return dIPSwitchesAtStartup; }
			set { dIPSwitchesAtStartup = value; }
		}
		/// <summary>
		/// DIP Switches Current
		/// </summary>
		public byte DIPSwitchesCurrent
		{
			get { return dIPSwitchesCurrent; }
			set { dIPSwitchesCurrent = value; }
		}
		/// <summary>
		/// Ethernet 1 Status - PCD_MAU_Link_Status, PCD_Port_Mirror_Enable
		/// </summary>
		public PCDEthernetPortStatus EthPort1Status
		{
			get { return ethPort1Status; }
			set { ethPort1Status = value; }
		}
		/// <summary>
		/// Ethernet 2 Status - PCD_MAU_Link_Statu, PCD_Port_Mirror_Enable
		/// </summary>
		public PCDEthernetPortStatus EthPort2Status
		{
			get { return ethPort2Status; }
			set { ethPort2Status = value; }
		}
		/// <summary>
		/// SD Card Status
		/// </summary>
		public PCDSDCardStatus SDCardStatus
		{
			get { return sDCardStatus; }
			set { sDCardStatus = value; }
		}
		/// <summary>
		/// ARP Client Count
		/// </summary>
		public ushort ARPClientCount
		{
			get { return aRPClientCount; }
			set { aRPClientCount = value; }
		}
		/// <summary>
		/// TCP Client Count
		/// </summary>
		public ushort TCPClientCount
		{
			get { return tCPClientCount; }
			set { tCPClientCount = value; }
		}
		/// <summary>
		/// ENIP Client Count
		/// </summary>
		public byte ENIPClientCount
		{
			get { return eNIPClientCount; }
			set { eNIPClientCount = value; }
		}
		/// <summary>
		/// Ethernet Status - PCD_Duplicate_IP
		/// </summary>
		public PCDEthernetStatus EthernetStatus
		{
			get { return ethernetStatus; }
			set { ethernetStatus = value; }
		}
		/// <summary>
		/// PCD_Boot_Loader_Major_Rev
		/// </summary>
		public byte BootLoaderMajorRev
		{
			get { return bootLoaderMajorRev; }
			set { bootLoaderMajorRev = value; }
		}
		/// <summary>
		/// PCD_Boot_Loader_Minor_Rev
		/// </summary>
		public byte BootLoaderMinorRev
		{
			get { return bootLoaderMinorRev; }
			set { bootLoaderMinorRev = value; }
		}
		/// <summary>
		/// Shows the Bootloader firmware revision. The radix is set to three positions.
		/// This is always going to return %d.%0.3d
		/// </summary>
		public String BootloaderRevisionString
		{
			// Minor revision is padded to three digits: 1 and 5 give "1.005".
			get { return bootLoaderMajorRev.ToString() + "." + bootLoaderMinorRev.ToString().PadLeft(3, '0'); }
		}
		/// <summary>
		/// PCD_Boot_Loader_Name
		/// </summary>
		public string BootloaderFirmwareName
		{
			get { return bootloaderFirmwareName; }
			set { bootloaderFirmwareName = value; }
		}
		/// <summary>
		/// PCD_Main_EXE_Major_Rev
		/// </summary>
		public byte MainExeMajorRev
		{
			get { return mainExeMajorRev; }
			set { mainExeMajorRev = value; }
		}
		/// <summary>
		/// PCD_Main_EXE_Minor_Rev
		/// </summary>
		public byte MainExeMinorRev
		{
			get { return mainExeMinorRev; }
			set { mainExeMinorRev = value; }
		}
		/// <summary>
		/// PCD_Main_EXE_Micro_Rev
		/// </summary>
		public byte MainExeMicroRev
		{
			get { return mainExeMicroRev; }
			set { mainExeMicroRev = value; }
		}
		/// <summary>
		/// Shows the Main Application firmware revision. The radix is set to three positions.
		/// If the Micro_Rev is 0, shows %d.%0.3d
		/// Else, shows %d.%0.3d.%0.3d
		/// </summary>
		public String MainExeRevisionString
		{
			get
			{
				// A zero micro revision is left off: 2, 14, 0 gives "2.014", while 2, 14, 3 gives
				// "2.014.003".
				if (mainExeMicroRev == 0)
				{
					return mainExeMajorRev.ToString() + "." + mainExeMinorRev.ToString().PadLeft(3, '0');
				}
				return mainExeMajorRev.ToString() + "." + mainExeMinorRev.ToString().PadLeft(3, '0') + "." + mainExeMicroRev.ToString().PadLeft(3, '0');
			}
		}
		/// <summary>
		/// PCD_CIP_Class_1_Owned
		/// </summary>
		public bool CIPClass1Owned
		{
			get { return cIPClass1Owned; }
			set { cIPClass1Owned = value; }
		}
		/// <summary>
		/// DLR Status - PCD_DLR_Status, PCD_DLR_Topology, PCD_DLR_Fault
		/// </summary>
		public PCDDLRStatus DLRStatus
		{
			get { return dLRStatus; }
			set { dLRStatus = value; }
		}
		/// <summary>
		/// NTP Status
		/// </summary>
		public PCDNTPStatus NTPStatus
		{
			get { return nTPStatus; }
			set { nTPStatus = value; }
		}
		/// <summary>
		/// PCD_USB_Connected
		/// </summary>
		public bool USBConnected
		{
			get { return uSBConnected; }
			set { uSBConnected = value; }
		}
		/// <summary>
		/// Sub-objects are created once here. Every Decode overwrites them in place rather than
		/// replacing them.
		/// </summary>
		public PCDObjectGeneralStatus()
		{
			uptime = 0;
			dateTime = new PCDDateTime();
			processCycles = 0;
			deviceTemperature = 0.0f;
			hardwareMACaddress = new MACAddress();
			systemMACaddress = new MACAddress();
			dIPSwitchesAtStartup = 0;
			dIPSwitchesCurrent = 0;
			ethPort1Status = new PCDEthernetPortStatus();
			ethPort2Status = new PCDEthernetPortStatus();
			sDCardStatus = new PCDSDCardStatus();
			aRPClientCount = 0;
			tCPClientCount = 0;
			eNIPClientCount = 0;
			ethernetStatus = new PCDEthernetStatus();
			bootLoaderMajorRev = 0;
			bootLoaderMinorRev = 0;
			bootloaderFirmwareName = "";
			mainExeMajorRev = 0;
			mainExeMinorRev = 0;
			mainExeMicroRev = 0;
			cIPClass1Owned = false;
			dLRStatus = new PCDDLRStatus();
			nTPStatus = new PCDNTPStatus();
			uSBConnected = false;
		}
		public bool Decode()
		{
			// RawData must be set first. Fields are read at fixed offsets, and multi-byte values
			// use host byte order, little-endian on Windows.
			if (rawData.Length < 81)
			{
				return false;
			}
			int idx = 0;
			// Offsets: uptime 0, date-time 4, process cycles 11, temperature 15, MAC addresses 19
			// and 25, DIP switches 31 and 32, port and SD status 33 to 35.
			uptime = BitConverter.ToUInt32(rawData, idx); idx += 4;
			// Copying exactly seven bytes lets the date-time decode pass its own length check, so
			// its result is not checked.
			var dtRaw = new byte[7];
			Buffer.BlockCopy(rawData, idx, dtRaw, 0, 7);
			dateTime.RawData = dtRaw;
			dateTime.Decode();
			idx += 7; //skip over the date time structure
			processCycles = BitConverter.ToUInt32(rawData, idx); idx += 4;
			// Four-byte IEEE single, taken as sent.
			deviceTemperature = BitConverter.ToSingle(rawData, idx); idx += 4;
			hardwareMACaddress.SetMACAddress(rawData, idx); idx += 6;
			systemMACaddress.SetMACAddress(rawData, idx); idx += 6;
			dIPSwitchesAtStartup = rawData[idx]; idx += 1;
			dIPSwitchesCurrent = rawData[idx]; idx += 1;
			ethPort1Status.RawData = rawData[idx]; ethPort1Status.Decode(); idx += 1;
			ethPort2Status.RawData = rawData[idx]; ethPort2Status.Decode(); idx += 1;
			sDCardStatus.RawData = rawData[idx]; sDCardStatus.Decode(); idx += 1;
			// Offsets continue: ARP 36, TCP 38, ENIP 40, Ethernet status 41, boot loader revision
			// 42 and 43.
			aRPClientCount = BitConverter.ToUInt16(rawData, idx); idx += 2;
			tCPClientCount = BitConverter.ToUInt16(rawData, idx); idx += 2;
			eNIPClientCount = rawData[idx]; idx += 1;
			ethernetStatus.RawData = rawData[idx]; ethernetStatus.Decode(); idx += 1;
			bootLoaderMajorRev = rawData[idx]; idx += 1;
			bootLoaderMinorRev = rawData[idx]; idx += 1;
			// Fixed 32-byte name field at offsets 44 to 75. The next field always starts at 76,
			// whatever the text length.
			bootloaderFirmwareName = ArrayHelper.StringFromArrayWithNoLength(rawData, idx, 32); idx += 32;
			// Offsets: main revision 76 and 77, CIP owned 78, DLR 79, NTP 80.
			mainExeMajorRev = rawData[idx]; idx += 1;
			mainExeMinorRev = rawData[idx]; idx += 1;
			// Only bit 0 of this byte is used.
			cIPClass1Owned = NumberHelper.CheckBitValue(rawData[idx], 0); idx += 1;
			dLRStatus.RawData = rawData[idx]; dLRStatus.Decode(); idx += 1;
			nTPStatus.RawData = rawData[idx]; nTPStatus.Decode(); idx += 1;
			// With exactly 81 bytes, all fields above are already set and the reply has no micro
			// revision, so it reads as zero.
			if (rawData.Length < 82)
			{
				mainExeMicroRev = 0;
				return true;
			}
			mainExeMicroRev = rawData[idx]; idx += 1;
			// A missing USB byte is not an error. The flag keeps its previous value.
			if (rawData.Length < 83)
			{
				return true;
			}
			uSBConnected = rawData[idx] > 0; idx += 1;
			return true;
		}
	}
}
