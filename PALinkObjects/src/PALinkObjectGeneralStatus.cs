using System;
using System.Text;
using System.Runtime.InteropServices;
using Utilities;
using LORBETO;

namespace PALinkObjects
{
    /*
    Bit 5 is OFFLINE and Bit 6 is STOPPED

    In Release 17.11.xxxx and above, the Primary Interface was added to PALINK
    Profibus and Ethernet IP
    */




    public class PALinkObjectGeneralStatus
    {
        /// <summary>
        /// Holds the last message bytes. It must be assigned through RawData before Decode is
        /// called.
        /// </summary>
        byte[] rawData;
        uint updateVersion;

        uint status;

        bool configValid;
        bool owned;
        bool duplicateDPStation;
        bool profibusFieldbusError;
        bool profibusDeviceError;
        bool profibusOFFLINE;
        bool profibusSTOPPED;
        bool profibusCLEAR;
        bool profibusOPERATIONAL;
        bool plcRunMode;
        bool redundancyEnabled;
        bool redundancyStatus;
        bool powerConditionerActive;
        bool terminatorActive;
        bool portTripped;
        bool portProtection;

        ushort masterConfigCRC;

        byte masterNodeAddress;
        ushort profibusBandwidthUtilization;

        bool[] slavesProgList;
        bool[] slavesLiveList;
        bool[] slavesDataExchangeActive;
        bool[] slavesAlarmList;
        bool[] slavesDiagList;

        uint iOBytesPerSecond;
        byte acyclicRequestClientcount;
        ushort slaveListStatusCRC;
        PALinkInterfaceType primaryInterface;

        #region Raw Data
        public byte[] RawData { get { return rawData; } set { rawData = value; } }
        #endregion

        #region Class Properties
        #region Other Data linked to the instance (updated by Instace)
        public uint UpdateVersion { get { return updateVersion; } set { updateVersion = value; } }
        #endregion

        #region Status STX
        public uint Status { get { return status; } set { status = value; } }

        public bool ConfigValid { get { return configValid; } set { configValid = value; } }
        public bool Owned { get { return owned; } set { owned = value; } }
        public bool DuplicateDPStation { get { return duplicateDPStation; } set { duplicateDPStation = value; } }
        public bool ProfibusFieldbusError { get { return profibusFieldbusError; } set { profibusFieldbusError = value; } }
        public bool ProfibusDeviceError { get { return profibusDeviceError; } set { profibusDeviceError = value; } }
        public bool ProfibusOFFLINE { get { return profibusOFFLINE; } set { profibusOFFLINE = value; } }
        public bool ProfibusSTOPPED { get { return profibusSTOPPED; } set { profibusSTOPPED = value; } }

        public bool ProfibusCLEAR { get { return profibusCLEAR; } set { profibusCLEAR = value; } }
        public bool ProfibusOPERATIONAL { get { return profibusOPERATIONAL; } set { profibusOPERATIONAL = value; } }
        public bool PlcRunMode { get { return plcRunMode; } set { plcRunMode = value; } }
        public bool RedundancyEnabled { get { return redundancyEnabled; } set { redundancyEnabled = value; } }
        public bool RedundancyStatus { get { return redundancyStatus; } set { redundancyStatus = value; } }
        public bool PowerConditionerActive { get { return powerConditionerActive; } set { powerConditionerActive = value; } }
        public bool TerminatorActive { get { return terminatorActive; } set { terminatorActive = value; } }
        public bool PortTripped { get { return portTripped; } set { portTripped = value; } }
        public bool PortProtection { get { return portProtection; } set { portProtection = value; } }

        public PALinkInterfaceType PrimaryInterface { get { return primaryInterface; } set { primaryInterface = value; } }

        #region Final Profibus State
        /// <summary>
        /// The checks run in a fixed order, so the first set bit wins. If the device sets both
        /// OFFLINE and OPERATIONAL, the result is "OFFLINE". Reordering the checks changes what
        /// callers see.
        /// </summary>
        public string ProfibusState
        {
            get
            {
                //OFFLINE
                if (profibusOFFLINE)
                    return "OFFLINE";

                //STOPPED
                if (profibusSTOPPED)
                    return "STOPPED";

                //CLEAR
                if (profibusCLEAR)
                    return "CLEAR";

                //OPERATIONAL
                if (profibusOPERATIONAL)
                    return "OPERATIONAL";

                // This is returned only when none of status bits 5 to 8 is set.
                return "Unspecified";
            }
        }
        #endregion


        #endregion
        

        #region ConfigData
        public ushort MasterConfigCRC { get { return masterConfigCRC; } set { masterConfigCRC = value; } }
        #endregion


        #region Profibus Data
        public byte MasterNodeAddress { get { return masterNodeAddress; } set { masterNodeAddress = value; } }
        public ushort ProfibusBandwidthUtilization { get { return profibusBandwidthUtilization; } set { profibusBandwidthUtilization = value; } }
        #region Lists of Slaves
        public bool[] SlavesProgList { get { return slavesProgList; } set { slavesProgList = value; } }
        public bool[] SlavesLiveList { get { return slavesLiveList; } set { slavesLiveList = value; } }
        public bool[] SlavesDataExchangeActive { get { return slavesDataExchangeActive; } set { slavesDataExchangeActive = value; } }
        public bool[] SlavesAlarmList { get { return slavesAlarmList; } set { slavesAlarmList = value; } }
        public bool[] SlavesDiagList { get { return slavesDiagList; } set { slavesDiagList = value; } }
        #endregion
        #endregion

        #region PP14 Advanced Status

        public uint IOBytesPerSecond { get { return iOBytesPerSecond; } set { iOBytesPerSecond = value; } }
        public byte AcyclicRequestClientcount { get { return acyclicRequestClientcount; } set { acyclicRequestClientcount = value; } }
        /// <summary>
        /// This property is read-only and is set only by Decode, so it stays 0 until the first
        /// successful decode.
        /// </summary>
        public ushort SlaveListStatusCRC { get { return slaveListStatusCRC; } }
        #endregion

        #endregion

        #region Class Construction

        public PALinkObjectGeneralStatus()
        {
            updateVersion = 0;
            configValid = false;
            owned = false;
            duplicateDPStation = false;
            profibusFieldbusError = false;
            profibusDeviceError = false;
            profibusOFFLINE = false;
            profibusSTOPPED = false;
            profibusCLEAR = false;
            profibusOPERATIONAL = false;
            plcRunMode = false;
            redundancyEnabled = false;
            redundancyStatus = false;
            powerConditionerActive = false;
            terminatorActive = false;
            portTripped = false;
            portProtection = false;
            // EtherNetIP is the default used when a message carries no interface byte.
            primaryInterface = PALinkInterfaceType.EtherNetIP;

            masterConfigCRC = 0;
            masterNodeAddress = 0;
            profibusBandwidthUtilization = 0;

            // The arrays are allocated at full size so they are never null before the first
            // decode. Decode replaces them rather than filling them in place.
            slavesProgList = new bool[126];
            slavesLiveList = new bool[126];
            slavesDataExchangeActive = new bool[126];
            slavesAlarmList = new bool[126];
            slavesDiagList = new bool[126];
            iOBytesPerSecond = 0;
            acyclicRequestClientcount = 0;
            slaveListStatusCRC = 0;
        }
        #endregion

        #region Decoder
        /// <summary>
        /// Fills every property from RawData. It returns false, without changing anything, when the
        /// buffer is shorter than the 96 mandatory bytes. The 97th byte (the interface type) is
        /// optional.
        /// </summary>
        public bool Decode()
        {
            /*
              The General Status Message is a summary of information relating to the PAG module
              including Profibus Master Status, lists of configured slaves and live etc

             *      T_STAT General_Status

                                       0      UINT32          32 Bit Field      32 Status Bits
                                       4      UINT16          16 UINT16         Master Configuration CRC
                                       6      UINT8           UINT8             MasterNodeAddress Decimal
                                       7      UINT8           Reserved          Spare
                                       8      UINT8           Reserved          Spare
                                       9      UINT16          UINT16            CurrentProfibusUtilizationPercent 0-65535 (div by 100)
                                      11      BOOL[126]               16 Bytes                Slave In Configuration List
                                      27      BOOL[126]               16 Bytes                Slave OnLine List
                                      43      BOOL[126]               16 Bytes                Slave DataExchange Active
                                      59      BOOL[126]               16 Bytes                Slave In Alarm List
                                      75      BOOL[126]               16 Bytes                Slave In Diagnostic List
                                      91      DWORD                   DWORD                   PROFIBUS Bidirectional IO Bytes per second
                                      95      UINT8                   Byte                    Number of clients in acyclic request queue
                                      96      UINT8                   Byte                    PrimaryInterfaceType (LORBETO), optional
             * */

            if (rawData.Length < 96)
                return false;

            // Every field is read by advancing this single cursor. Inserting or removing a field
            // shifts everything after it, so it must match the T_STAT layout above byte for byte.
            int offset = 0;

            //Status Flags
            status = BitConverter.ToUInt32(rawData, offset);
            // BitConverter follows the host byte order, so these multi-byte fields decode
            // correctly only when the wire order matches the machine's order.
            offset += 4;

            // The flags are all derived from the same status word. Bits 9, 13 and 14 are not
            // mapped to any property.
            configValid = NumberHelper.CheckBitValue(status, 0);
            owned = NumberHelper.CheckBitValue(status, 1);
            duplicateDPStation = NumberHelper.CheckBitValue(status, 2); //Duplicate DP Station Detected
            profibusFieldbusError = NumberHelper.CheckBitValue(status, 3); //Not Specified Yet
            profibusDeviceError = NumberHelper.CheckBitValue(status, 4); //Not Specified Yet
            profibusOFFLINE = NumberHelper.CheckBitValue(status, 5);
            profibusSTOPPED = NumberHelper.CheckBitValue(status, 6);
            profibusCLEAR = NumberHelper.CheckBitValue(status, 7);
            profibusOPERATIONAL = NumberHelper.CheckBitValue(status, 8);

            //Bit 9 Not Used (POWER ON SELF TEST)

            //CPU
            plcRunMode = NumberHelper.CheckBitValue(status, 10); //Master Running Bit

            //Redundancy
            redundancyEnabled = NumberHelper.CheckBitValue(status, 11); //Redundancy feature enabled
            // This flag is meaningful only when redundancyEnabled is also set.
            redundancyStatus = NumberHelper.CheckBitValue(status, 12); //Indicates whether this PAG is the Active one (only valid if redundancy Enabled)

            //Other
            //bit 13 - Adapter Power On, this has no meaning on a master

            //Disconnect
            powerConditionerActive = NumberHelper.CheckBitValue(status, 15);
            terminatorActive = NumberHelper.CheckBitValue(status, 16);
            portTripped = NumberHelper.CheckBitValue(status, 17);
            portProtection = NumberHelper.CheckBitValue(status, 18);

            //CRC Of the configuration
            masterConfigCRC = BitConverter.ToUInt16(rawData, offset);
            offset += 2;

            //Master Node Address, only 1 byte wide
            masterNodeAddress = rawData[offset];
            offset++;


            //Next 2 bytes are spare
            offset++;
            offset++;

            // The raw value is hundredths of a percent. For example, 4250 means 42.50%. It is
            // stored undivided, so any display code must scale it.
            profibusBandwidthUtilization = BitConverter.ToUInt16(rawData, offset);
            offset += 2;

            //Generate a CRC for the list of slaves
            byte[] statusLists = new byte[48];
            // The copy takes 48 bytes, which is the first three 16-byte lists (configured, live
            // and data exchange), so a change in only the alarm or diagnostic lists leaves
            // SlaveListStatusCRC unchanged. It has to run before offset moves on, because it reads
            // from the start of the configured list.
            Buffer.BlockCopy(rawData, offset, statusLists, 0, 48);
            slaveListStatusCRC = ArrayHelper.CalculateCRC16ofArray(statusLists);

            //Progamming Slaves (on the Master)
            slavesProgList = NumberHelper.GetBooleanArray(rawData, offset, 126);
            // Each list packs 126 slave flags into 16 bytes, which is 128 bits with two bits
            // unused. The step is therefore 16 bytes, not 126. All five lists share this layout,
            // so the offsets advance 11, 27, 43, 59, 75 and then 91.
            offset += 16; //skip for next list

            //Lists of other Slaves
            slavesLiveList = NumberHelper.GetBooleanArray(rawData, offset, 126);
            offset += 16; //skip for next list

            slavesDataExchangeActive = NumberHelper.GetBooleanArray(rawData, offset, 126);
            offset += 16; //skip for next list

            slavesAlarmList = NumberHelper.GetBooleanArray(rawData, offset, 126);
            offset += 16; //skip for next list

            slavesDiagList = NumberHelper.GetBooleanArray(rawData, offset, 126);
            offset += 16; //skip for next list


            //Large UINT32
            iOBytesPerSecond = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            acyclicRequestClientcount = rawData[offset];

            offset++;

            // The optional interface byte is read only when the buffer carries it. Otherwise
            // primaryInterface keeps its earlier value, which is EtherNetIP on a new instance.
            if(rawData.Length > offset)
            {
                primaryInterface = GetPALinkInterfaceType(rawData[offset]);
                offset++;
            }

            //Successful get
            updateVersion += 1;
            return true;
        }

        /// <summary>
        /// Maps the raw interface byte to PALinkInterfaceType by a direct cast of its numeric
        /// value.
        /// </summary>
        public PALinkInterfaceType GetPALinkInterfaceType(byte value)
        {
            try
            {
                return (PALinkInterfaceType)value;

            }
            catch
            {
                return PALinkInterfaceType.EtherNetIP;
            }

        }
        #endregion
    }
}
