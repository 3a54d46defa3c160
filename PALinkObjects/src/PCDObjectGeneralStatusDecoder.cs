/*
 * Turns a fixed-layout general-status byte block read from a device into typed properties.
 * PCDObjectGeneralStatus.Decode walks the buffer with a running offset. It reads numbers, MAC
 * addresses, revisions and a name itself, and passes single status bytes to the small classes here
 * (DLR, Ethernet port, Ethernet, NTP, SD card) and a seven-byte slice to PCDDateTime. Each of
 * those sets its flags in its own Decode. Callers must assign RawData before calling Decode.
 * Nested status objects are created once in the constructor and refilled in place on each decode,
 * so references obtained earlier see the new values.
 */
using System;
using LORBETO.EtherNetIP;

namespace PALinkObjects
{
    //////////////////////////////////////////////////////////////////////////
    //
    //  PCDDLRStatus
    //
    //////////////////////////////////////////////////////////////////////////
    public class PCDDLRStatus
    {
        /// <summary>
        /// Single status byte that Decode reads; the flag fields only change when Decode runs after
        /// RawData is set.
        /// </summary>
        private byte		rawData;
		private bool		enabled;
		private PCDDLRTopologyType topology;
		private bool		fault;



		public byte RawData { get { return rawData; } set { rawData = value; } }
		public bool Enabled { get { return enabled; } set { enabled = value; } }
		public PCDDLRTopologyType Topology { get { return topology; } set { topology = value; } }
		public bool Fault { get { return fault; } set { fault = value; } }

        /// <summary>
        /// Defaults match what Decode yields for a byte with bits 0 to 2 clear: disabled, Linear,
        /// no fault.
        /// </summary>
        public PCDDLRStatus()
        {
			enabled			= false;
			topology		= PCDDLRTopologyType.Linear;
			fault			= false;
		}
		/// <summary>
		/// Reads bit 0 as enabled, bit 1 as the topology choice and bit 2 as fault, ignoring the
		/// rest; for example, a byte with only bits 1 and 2 set decodes to disabled, Ring, faulted.
		/// Always returns true.
		/// </summary>
		public bool Decode()
		{
			enabled			= Utilities.NumberHelper.CheckBitValue(rawData, 0);
			topology		= (Utilities.NumberHelper.CheckBitValue(rawData, 1)) ? PCDDLRTopologyType.Ring : PCDDLRTopologyType.Linear;
			fault			= Utilities.NumberHelper.CheckBitValue(rawData, 2);
			return true;
		}
	}
	//////////////////////////////////////////////////////////////////////////
	//
	//  PCDEthernetPortStatus
	//
	//////////////////////////////////////////////////////////////////////////
	public class PCDEthernetPortStatus
	{
		/// <summary>
		/// One status byte per Ethernet port; PCDObjectGeneralStatus keeps two instances, filled
		/// from consecutive bytes.
		/// </summary>
		private byte		rawData;
		private bool		linkUp;
		private bool		portMirrorEnable;



		public byte RawData { get { return rawData; } set { rawData = value; } }
		public bool LinkUp { get { return linkUp; } set { linkUp = value; } }
		public bool PortMirrorEnable { get { return portMirrorEnable; } set { portMirrorEnable = value; } }

		public PCDEthernetPortStatus()
        {
			linkUp			= false;
			portMirrorEnable = false;
		}
		/// <summary>
		/// Bit 0 gives link state and bit 1 port mirroring; other bits are ignored and the result
		/// is always true.
		/// </summary>
		public bool Decode()
		{
			linkUp			= Utilities.NumberHelper.CheckBitValue(rawData, 0);
			portMirrorEnable= Utilities.NumberHelper.CheckBitValue(rawData, 1);
			return true;
		}
	}
	//////////////////////////////////////////////////////////////////////////
	//
	//  PCDEthernetStatus
	//
	//////////////////////////////////////////////////////////////////////////
	public class PCDEthernetStatus
	{
		/// <summary>
		/// Only bit 0 of this byte is used by Decode.
		/// </summary>
		private byte		rawData;
		private bool		duplicateIP;



		public byte RawData { get { return rawData; } set { rawData = value; } }
		public bool DuplicateIP { get { return duplicateIP; } set { duplicateIP = value; } }

        public PCDEthernetStatus()
        {
			duplicateIP		= false;
		}
		public bool Decode()
		{
			duplicateIP		= Utilities.NumberHelper.CheckBitValue(rawData, 0);
			return true;
		}
	}
    //////////////////////////////////////////////////////////////////////////
    //
    //  PCDNTPStatus
    //
    //////////////////////////////////////////////////////////////////////////
    public class PCDNTPStatus
    {
		/// <summary>
		/// Status byte whose bits 0 and 1 Decode turns into the two flags below.
		/// </summary>
		private byte rawData;
		private bool enabled;
		private bool locked;



		public byte RawData { get { return rawData; } set { rawData = value; } }
		public bool Enabled { get { return enabled; } set { enabled = value; } }
		public bool Locked { get { return locked; } set { locked = value; } }
		
		public PCDNTPStatus()
		{
			enabled			= false;
			locked			= false;
		}

		/// <summary>
		/// Bit 0 sets enabled and bit 1 sets locked, each independently, so locked can be true
		/// while enabled is false.
		/// </summary>
		public bool Decode()
		{
			enabled			= Utilities.NumberHelper.CheckBitValue(rawData, 0);
			locked			= Utilities.NumberHelper.CheckBitValue(rawData, 1);
			return true;
		}
	}
	//////////////////////////////////////////////////////////////////////////
	//
	//  PCDObjectGeneralStatus
	//
	//////////////////////////////////////////////////////////////////////////
	public class PCDObjectGeneralStatus
	{
		/// <summary>
		/// Whole status block; Decode needs at least 81 bytes and ignores any bytes past offset 80.
		/// </summary>
		private byte[]		rawData;
		/// <summary>
		/// Raised by one at the end of each successful Decode and left unchanged when the length
		/// check fails.
		/// </summary>
		private uint		updateVersion;
		private uint		uptime;
		private PCDDateTime	dateTime;
		private uint		processCycles;
		private float		deviceTemperature;
		private MACAddress	hardwareMACaddress;
		private MACAddress	systemMACaddress;
		private byte		dIPSwitchesAtStartup;
		private byte		dIPSwitchesCurrent;
		private PCDEthernetPortStatus ethPort1Status;
		private PCDEthernetPortStatus ethPort2Status;
		private PCDSDCardStatus sDCardStatus;
		private UInt16		aRPClientCount;
		private UInt16		tCPClientCount;
		private byte		eNIPClientCount;
		private PCDEthernetStatus ethernetStatus;
		private byte		bootLoaderMajorRev;
		private byte		bootLoaderMinorRev;
		private string		bootloaderFirmwareName;
		private byte		mainExeMajorRev;
		private byte		mainExeMinorRev;
		private bool		cIPClass1Owned;
		private PCDDLRStatus dLRStatus;
		private PCDNTPStatus nTPStatus;



		public byte[] RawData { get { return rawData; } set { rawData = value; } }
		public uint UpdateVersion { get { return updateVersion; } set { updateVersion = value; } }
		public uint Uptime { get { return uptime; } set { uptime = value; } }
		public PCDDateTime DateTime { get { return dateTime; } set { dateTime = value; } }
		public uint ProcessCycles { get { return processCycles; } set { processCycles = value; } }
		/// <summary>
		/// Integer division, so processCycles 250 gives 4000 and 3 gives 333; while processCycles
		/// is 0, including before the first Decode, this throws DivideByZeroException.
		/// </summary>
		public uint ProcessScan { get { return 1000000 / processCycles; } }
		public float DeviceTemperature { get { return deviceTemperature; } set { deviceTemperature = value; } }
		public MACAddress HardwareMACaddress { get { return hardwareMACaddress; } set { hardwareMACaddress = value; } }
		public MACAddress SystemMACaddress { get { return systemMACaddress; } set { systemMACaddress = value; } }
		public byte DIPSwitchesAtStartup { get { return dIPSwitchesAtStartup; } set { dIPSwitchesAtStartup = value; } }
		public byte DIPSwitchesCurrent { get { return dIPSwitchesCurrent; } set { dIPSwitchesCurrent = value; } }
		public PCDEthernetPortStatus EthPort1Status { get { return ethPort1Status; } set { ethPort1Status = value; } }
		public PCDEthernetPortStatus EthPort2Status { get { return ethPort2Status; } set { ethPort2Status = value; } }
		public PCDSDCardStatus SDCardStatus { get { return sDCardStatus; } set { sDCardStatus = value; } }
		public UInt16 ARPClientCount { get { return aRPClientCount; } set { aRPClientCount = value; } }
		public UInt16 TCPClientCount { get { return tCPClientCount; } set { tCPClientCount = value; } }
		public byte ENIPClientCount { get { return eNIPClientCount; } set { eNIPClientCount = value; } }
		public PCDEthernetStatus EthernetStatus { get { return ethernetStatus; } set { ethernetStatus = value; } }
		public byte BootLoaderMajorRev { get { return bootLoaderMajorRev; } set { bootLoaderMajorRev = value; } }
		public byte BootLoaderMinorRev { get { return bootLoaderMinorRev; } set { bootLoaderMinorRev = value; } }
		/// <summary>
		/// Minor revision is zero-padded to three digits: major 2 with minor 5 gives "2.005", minor
		/// 123 gives "2.123".
		/// </summary>
		public string BootloaderRevisionString { get { return bootLoaderMajorRev.ToString() + "." + bootLoaderMinorRev.ToString().PadLeft(3, '0'); } }
		public string BootloaderFirmwareName { get { return bootloaderFirmwareName; } set { bootloaderFirmwareName = value; } }
		public byte MainExeMajorRev { get { return mainExeMajorRev; } set { mainExeMajorRev = value; } }
		public byte MainExeMinorRev { get { return mainExeMinorRev; } set { mainExeMinorRev = value; } }
		/// <summary>
		/// Same major.minor format as the bootloader string, e.g. major 1 with minor 40 gives
		/// "1.040".
		/// </summary>
		public string MainExeRevisionString { get { return mainExeMajorRev.ToString() + "." + mainExeMinorRev.ToString().PadLeft(3, '0'); } }
		public bool CIPClass1Owned { get { return cIPClass1Owned; } set { cIPClass1Owned = value; } }
		public PCDDLRStatus DLRStatus { get { return dLRStatus; } set { dLRStatus = value; } }
		public PCDNTPStatus NTPStatus { get { return nTPStatus; } set { nTPStatus = value; } }

        /// <summary>
        /// rawData is left null here, so Decode throws a NullReferenceException if RawData was
        /// never assigned.
        /// </summary>
        public PCDObjectGeneralStatus()
        {
			updateVersion	= 0;
			uptime			= 0;
			dateTime		= new PCDDateTime();
			processCycles	= 0;
			deviceTemperature	= 0;
			hardwareMACaddress	= new MACAddress();
			systemMACaddress	= new MACAddress();
			dIPSwitchesAtStartup	= 0;
			dIPSwitchesCurrent	= 0;
			ethPort1Status	= new PCDEthernetPortStatus();
			ethPort2Status	= new PCDEthernetPortStatus();
			sDCardStatus	= new PCDSDCardStatus();
			aRPClientCount	= 0;
			tCPClientCount	= 0;
			eNIPClientCount	= 0;
			ethernetStatus	= new PCDEthernetStatus();
			bootLoaderMajorRev = 0;
			bootLoaderMinorRev = 0;
			bootloaderFirmwareName = "";
			mainExeMajorRev		= 0;
			mainExeMinorRev		= 0;
			cIPClass1Owned		= false;
			dLRStatus			= new PCDDLRStatus();
			nTPStatus			= new PCDNTPStatus();

		}
		/// <summary>
		/// Returns false without changing any field when the block is shorter than 81 bytes.
		/// Otherwise it fills every field from fixed offsets, with multi-byte numbers read by
		/// BitConverter in the host byte order.
		/// </summary>
		public bool Decode()
		{
			int index;
			byte[] buf;

			if(rawData.Length < 81)
				return false;
			index = 0;
			// Offsets 0 to 3.
			uptime = BitConverter.ToUInt32(rawData, index);
			index += 4;
			// A new seven-byte array each time (offsets 4 to 10), so PCDDateTime never shares a
			// buffer with an earlier decode or with rawData.
			buf = new byte[7];
			Buffer.BlockCopy(rawData, index, buf, 0, 7);
			dateTime.RawData = buf;
			dateTime.Decode();
			index += 7;
			// Offsets 11 to 14; ProcessScan is derived from this value.
			processCycles = BitConverter.ToUInt32(rawData, index);
			index += 4;
			// Offsets 15 to 18, read as a four-byte float.
			deviceTemperature = BitConverter.ToSingle(rawData, index);
			index += 4;
			// Hardware MAC at offsets 19 to 24, then system MAC at 25 to 30.
			hardwareMACaddress.SetMACAddress(rawData, index);
			index += 6;
			systemMACaddress.SetMACAddress(rawData, index);
			index += 6;
			// Offsets 31 and 32 hold the startup and current DIP switch bytes, copied without
			// decoding.
			dIPSwitchesAtStartup = rawData[index];
			index++;
			dIPSwitchesCurrent = rawData[index];
			index++;
			// Port 1 status at offset 33, port 2 at 34, SD card at 35, each handed to its own
			// Decode.
			ethPort1Status.RawData = rawData[index];
			ethPort1Status.Decode();
			index++;
			ethPort2Status.RawData = rawData[index];
			ethPort2Status.Decode();
			index++;
			sDCardStatus.RawData = rawData[index];
			sDCardStatus.Decode();
			index++;
			// ARP client count at offsets 36 to 37, TCP at 38 to 39, then ENIP as one byte at 40.
			aRPClientCount = BitConverter.ToUInt16(rawData, index);
			index += 2;
			tCPClientCount = BitConverter.ToUInt16(rawData, index);
			index += 2;
			eNIPClientCount = rawData[index];
			index++;
			// Offset 41.
			ethernetStatus.RawData = rawData[index];
			ethernetStatus.Decode();
			index++;
			// Bootloader major and minor revisions at offsets 42 and 43.
			bootLoaderMajorRev = rawData[index];
			index++;
			bootLoaderMinorRev = rawData[index];
			index++;
			// Fixed 32-byte name field at offsets 44 to 75; the offset advances by the full 32
			// whatever the string length.
			bootloaderFirmwareName = global::Utilities.ArrayHelper.StringFromArrayWithNoLength(rawData, index, 32);
			index += 32;
			// Main executable major and minor revisions at offsets 76 and 77.
			mainExeMajorRev = rawData[index];
			index++;
			mainExeMinorRev = rawData[index];
			index++;
			// Offset 78; only bit 0 is used.
			cIPClass1Owned = global::Utilities.NumberHelper.CheckBitValue(rawData[index], 0);
			index++;
			// DLR status at offset 79 and NTP status at offset 80, the last byte read, which is
			// why 81 is the minimum length.
			dLRStatus.RawData = rawData[index];
			dLRStatus.Decode();
			index++;
			nTPStatus.RawData = rawData[index];
			nTPStatus.Decode();
			index++;
			// Increased only after every field has been written, so a changed value means a
			// complete new set of data.
			updateVersion++;
			return true;
		}
 	}
	//////////////////////////////////////////////////////////////////////////
	//
	//  PCDSDCardStatus
	//
	//////////////////////////////////////////////////////////////////////////
	public class PCDSDCardStatus
	{
		/// <summary>
		/// Status byte whose bit 0 alone decides Inserted.
		/// </summary>
		private byte		rawData;
		private bool		inserted;



		public byte RawData { get { return rawData; } set { rawData = value; } }
		public bool Inserted { get { return inserted; } set { inserted = value; } }

        public PCDSDCardStatus()
        {
			inserted		= false;
		}
		/// <summary>
		/// Ignores all bits but bit 0 and always returns true.
		/// </summary>
		public bool Decode()
		{
			inserted		= Utilities.NumberHelper.CheckBitValue(rawData, 0);
			return true;
		}
	}
}
