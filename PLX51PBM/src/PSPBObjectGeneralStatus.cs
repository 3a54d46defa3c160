using System;
using Utilities;



namespace PLX51PBM.CIPObjects
{
    /// <summary>
    /// General Status Object
    /// </summary>
    public class PSPBObjectGeneralStatus
    {
        #region - Class Variables -

        // raw data
        private byte[] rawData;

        // items decoded from the raw data
        private uint status;
        /// <summary>
        /// These flags are filled from bits of Status only during Decode. Setting a flag does not
        /// change Status, and setting Status does not change the flags.
        /// </summary>
        private bool configValid;
        private bool owned;
        private bool duplicateDPStation;
        private bool profibusFieldbusError;
        private bool profibusDeviceError;
        private bool profibusOFFLINE;
        private bool profibusSTOPPED;
        private bool profibusCLEAR;
        private bool profibusOPERATIONAL;
        private bool slaveModeActive;
        private UInt16 masterConfigCRC;
        private byte masterNodeAddress;
        private PSPBBaud masterBAUDRate;
        private PSPBMode mode;
        private UInt16 profibusBandwidthUtilization;
        private bool[] slavesProgList;
        private bool[] slavesLiveList;
        private bool[] slavesDataExchangeActive;
        private bool[] slavesAlarmList;
        private bool[] slavesDiagList;
        private UInt32 iOBytesPerSecond;
        private byte acyclicRequestClientcount;

        #endregion
        // Class Variables

        #region - Properties -

        /// <summary>
        /// RawData
        /// </summary>
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        /// <summary>
        /// Status word
        /// </summary>
        public uint Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Config valid
        /// </summary>
        public bool ConfigValid
        {
            get { return configValid; }
            set { configValid = value; }
        }

        /// <summary>
        /// Scanner is owned
        /// </summary>
        public bool Owned
        {
            get { return owned; }
            set { owned = value; }
        }

        /// <summary>
        /// Duplicate DP station
        /// </summary>
        public bool DuplicateDPStation
        {
            get { return duplicateDPStation; }
            set { duplicateDPStation = value; }
        }

        /// <summary>
        /// Profibus fieldbus error
        /// </summary>
        public bool ProfibusFieldbusError
        {
            get { return profibusFieldbusError; }
            set { profibusFieldbusError = value; }
        }

        /// <summary>
        /// Profibus device error
        /// </summary>
        public bool ProfibusDeviceError
        {
            get { return profibusDeviceError; }
            set { profibusDeviceError = value; }
        }

        /// <summary>
        /// Profibus OFFLINE
        /// </summary>
        public bool ProfibusOFFLINE
        {
            get { return profibusOFFLINE; }
            set { profibusOFFLINE = value; }
        }

        /// <summary>
        /// Profibus STOPPED
        /// </summary>
        public bool ProfibusSTOPPED
        {
            get { return profibusSTOPPED; }
            set { profibusSTOPPED = value; }
        }

        /// <summary>
        /// Profibus CLEAR
        /// </summary>
        public bool ProfibusCLEAR
        {
            get { return profibusCLEAR; }
            set { profibusCLEAR = value; }
        }

        /// <summary>
        /// Profibus OPERATIONAL
        /// </summary>
        public bool ProfibusOPERATIONAL
        {
            get { return profibusOPERATIONAL; }
            set { profibusOPERATIONAL = value; }
        }

        /// <summary>
        /// Profibus state string
        /// </summary>
        public string ProfibusState
        {
            get
            {
                // If several state bits are set, the first one in this order wins. For example, a
                // status of 0xA0 (bits 5 and 7) reads as "Offline". With none of the four bits
                // set, the result is "Unknown".
                if (profibusOFFLINE)
                    return "Offline";
                else if (profibusSTOPPED)
                    return "Stopped";
                else if (profibusCLEAR)
                    return "Clear";
                else if (profibusOPERATIONAL)
                    return "Operational";
                else
                    return "Unknown";
            }           
                
        }

        /// <summary>
        /// Slave mode active
        /// </summary>
        public bool SlaveModeActive
        {
            get { return slaveModeActive; }
            set { slaveModeActive = value; }
        }

        /// <summary>
        /// Master Config Crc
        /// </summary>
        public UInt16 MasterConfigCRC
        {
            get { return masterConfigCRC; }
            set { masterConfigCRC = value; }
        }

        /// <summary>
        /// Master node address
        /// </summary>
        public byte MasterNodeAddress
        {
            get { return masterNodeAddress; }
            set { masterNodeAddress = value; }
        }

        /// <summary>
        /// Master BAUD rate
        /// </summary>
        public PSPBBaud MasterBAUDRate
        {
            get { return masterBAUDRate; }
            set { masterBAUDRate = value; }
        }

        /// <summary>
        /// Scanner mode
        /// </summary>
        public PSPBMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>
        /// Profibus bandwidth utilization
        /// </summary>
        public UInt16 ProfibusBandwidthUtilization
        {
            get { return profibusBandwidthUtilization; }
            set { profibusBandwidthUtilization = value; }
        }

        /// <summary>
        /// Slaves programming necessary list
        /// </summary>
        public bool[] SlavesProgList
        {
            get { return slavesProgList; }
            set { slavesProgList = value; }
        }

        /// <summary>
        /// Slaves live list
        /// </summary>
        public bool[] SlavesLiveList
        {
            get { return slavesLiveList; }
            set { slavesLiveList = value; }
        }

        /// <summary>
        /// slaves Data exchange active list
        /// </summary>
        public bool[] SlavesDataExchangeActive
        {
            get { return slavesDataExchangeActive; }
            set { slavesDataExchangeActive = value; }
        }

        /// <summary>
        /// Slaves alarm list
        /// </summary>
        public bool[] SlavesAlarmList
        {
            get { return slavesAlarmList; }
            set { slavesAlarmList = value; }
        }

        /// <summary>
        /// Slaves diagnostic list
        /// </summary>
        public bool[] SlavesDiagList
        {
            get { return slavesDiagList; }
            set { slavesDiagList = value; }
        }

        /// <summary>
        /// IO bytes per second
        /// </summary>
        public UInt32 IOBytesPerSecond
        {
            get { return iOBytesPerSecond; }
            set { iOBytesPerSecond = value; }
        }

        /// <summary>
        /// Acyclic requesting client count
        /// </summary>
        public byte AcyclicRequestClientcount
        {
            get { return acyclicRequestClientcount; }
            set { acyclicRequestClientcount = value; }
        }
        #endregion

        /// <summary>
        /// Default Class Constructor
        /// </summary>
        public PSPBObjectGeneralStatus()
        {
            // Until a Decode succeeds, all flags read false, the rate reads Baud9_6 and the mode
            // reads Quiet.
            configValid = false;            
            owned = false;
            duplicateDPStation = false;
            profibusFieldbusError = false;            
            profibusDeviceError = false;
            profibusOFFLINE = false;
            profibusSTOPPED = false;
            profibusCLEAR = false;
            profibusOPERATIONAL = false;
            slaveModeActive = false;
            masterConfigCRC = 0;
            masterNodeAddress = 0;
            masterBAUDRate = PSPBBaud.Baud9_6;            
            mode = PSPBMode.Quiet;
            profibusBandwidthUtilization = 0;            
            // Sized 126 to match the count Decode asks GetBooleanArray for, so callers see the
            // same length before and after a decode.
            slavesProgList = new bool[126];
            slavesLiveList = new bool[126];
            slavesDataExchangeActive = new bool[126];
            slavesAlarmList = new bool[126];
            slavesDiagList = new bool[126];           
            iOBytesPerSecond = 0;
            acyclicRequestClientcount = 0;
        }

        /// <summary>
        /// Unpacks the Raw data.
        /// </summary>
        /// <returns>True if the data is Decoded, and False if the Data is invalid.</returns>
        public bool Decode()
        {
            // minimum expected size for packet
            if (rawData.Length < 96)
                return false;

            // Byte offsets: status 0-3, CRC 4-5, node address 6, baud 7, mode 8, bandwidth 9-10,
            // then five 16-byte lists at 11, 27, 43, 59 and 75, I/O rate 91-94 and client count
            // 95. That totals 96, matching the minimum check. A shorter buffer returns false
            // before any field changes, so previous values remain.
            int lcPos = 0;

            // 4 byte integer - status
            status = BitConverter.ToUInt32(rawData, lcPos);
            // Multi-byte fields are read in host byte order, which is little-endian on Windows.
            // Bytes 01 01 00 00 give Status 0x101.
            lcPos = lcPos + 4;
            // Only bits 0-9 map to flags; higher bits stay visible only through Status. For
            // example, 0x101 sets ConfigValid and ProfibusOPERATIONAL.
            configValid = NumberHelper.CheckBitValue(status, 0);
            owned = NumberHelper.CheckBitValue(status, 1);
            duplicateDPStation = NumberHelper.CheckBitValue(status, 2);
            profibusFieldbusError = NumberHelper.CheckBitValue(status, 3);
            profibusDeviceError = NumberHelper.CheckBitValue(status, 4);
            profibusOFFLINE = NumberHelper.CheckBitValue(status, 5);
            profibusSTOPPED = NumberHelper.CheckBitValue(status, 6);
            profibusCLEAR = NumberHelper.CheckBitValue(status, 7);
            profibusOPERATIONAL = NumberHelper.CheckBitValue(status, 8);
            slaveModeActive = NumberHelper.CheckBitValue(status, 9);

            // 2 byte integer - Master CRC
            masterConfigCRC = BitConverter.ToUInt16(rawData, lcPos);
            lcPos = lcPos + 2;

            // 1 byte integer - Master node address
            masterNodeAddress = rawData[lcPos];
            lcPos++;
            
            // 1 byte integer - Master Baud
            masterBAUDRate = PLX51PBMHelper.GetBAUD(rawData[lcPos]);
            lcPos++;
           
            // 1 byte integer - Scanner mode
            mode = PLX51PBMHelper.GetMode(rawData[lcPos]);
            lcPos++;
           
            // 2 byte integer - Profibus bandwidth utilization
            profibusBandwidthUtilization = BitConverter.ToUInt16(rawData, lcPos);
            lcPos = lcPos + 2;

            // 16 Byte array - slaves programming params necessary
            slavesProgList = NumberHelper.GetBooleanArray(rawData, lcPos, 126);
            // Each 16-byte list holds 128 bits but only 126 flags are taken. The position still
            // advances by all 16 bytes so the next list starts at its own offset.
            lcPos = lcPos + 16;

            // 16 Byte array - slaves live list
            slavesLiveList = NumberHelper.GetBooleanArray(rawData, lcPos, 126);
            lcPos = lcPos + 16;

            // 16 Byte array - slaves Data exchange active
            slavesDataExchangeActive = NumberHelper.GetBooleanArray(rawData, lcPos, 126);
            lcPos = lcPos + 16;

            // 16 Byte array - slaves alarm list
            slavesAlarmList = NumberHelper.GetBooleanArray(rawData, lcPos, 126);
            lcPos = lcPos + 16;

            // 16 Byte array - slaves diagnostic list
            slavesDiagList = NumberHelper.GetBooleanArray(rawData, lcPos, 126);
            lcPos = lcPos + 16;

            // 4 byte integer - IO bytes per second
            iOBytesPerSecond = BitConverter.ToUInt32(rawData, lcPos);
            lcPos = lcPos + 4;

            // 1 byte integer - Acyclic connection client count
            acyclicRequestClientcount = rawData[lcPos];
            lcPos++;

            // True only means the length check passed. No field value is range-checked here, and
            // bytes after offset 95 are ignored.
            return true;
        }
    }
}
