using System;
using System.Collections.Generic;
using PLX51PBM;
using Utilities;

namespace ILX56PBM
{
    /// <summary>
    /// PSILX56 Mode
    /// </summary>
    public enum PSILX56Mode:byte
    {
        /// <summary>
        /// Slave is 4, not 3. A byte cast to this type can still hold values that are not members,
        /// and ModeString reports those as "Unknown".
        /// </summary>
        Quiet = 0,
        StandaloneMaster = 1,
        RedundantMaster = 2,
        Slave = 4
    }
}

namespace ILX56PBM.CIPObjects
{
    /// <summary>
    /// PSILX56 Object
    /// </summary>
    public class PSILX56ObjectGeneralStatus
    {
        #region Private Variables
        //Raw Data
        private byte[] rawData;
        
        //Status
        private UInt32 status;
        /// <summary>
        /// Each of these flags, and the two redundancy flags below, is derived from one bit of
        /// status, and Decode overwrites all of them.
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
        private bool pLCModeRun;

        //Module Redundancy
        private bool moduleRedundancyEnabled;
        private bool moduleRedundancyStatusActive;
        
        //Config CRC
        private UInt16 masterConfigCRC;

        //BAUD RATE
        private byte masterNodeAddress;
        private PSPBBaud masterBAUDRate;

        //MODE
        private PSILX56Mode mode;

        //Profibus DP-V1
        private UInt16 profibusBandwidthUtilization;
        
        //Slave Prog List
        private bool[] slavesProgList;
        
        //Slave Live List
        private bool[] slavesLiveList;

        //Device Data Exchange List
        private bool[] slavesDataExchangeActive;
        
        //Slave Alarm List
        private bool[] slavesAlarmList;

        //Slave Diag List
        private bool[] slavesDiagList;

        //IO Bytes Per second
        private UInt32 iOBytesPerSecond;

        //Acyclic Request Active
        private byte acyclicRequestClientcount;
        
        //Status List CRC
        private UInt16 slaveListStatusCRC;

        #endregion
        /// <summary>
        /// Gets or sets the raw data.
        /// </summary>
        /// <value>
        /// The raw data.
        /// </value>
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        //Status
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public UInt32 Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [configuration valid].
        /// </summary>
        /// <value>
        /// <c>true</c> if [configuration valid]; otherwise, <c>false</c>.
        /// </value>
        public bool ConfigValid
        {
            get
            {
                return configValid;
            }
            set
            {
                configValid = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PSILX56ObjectGeneralStatus"/> is owned.
        /// </summary>
        /// <value>
        ///   <c>true</c> if owned; otherwise, <c>false</c>.
        /// </value>
        public bool Owned
        {
            get
            {
                return owned;
            }
            set
            {
                owned = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [duplicate dp station].
        /// </summary>
        /// <value>
        /// <c>true</c> if [duplicate dp station]; otherwise, <c>false</c>.
        /// </value>
        public bool DuplicateDPStation
        {
            get
            {
                return duplicateDPStation;
            }
            set
            {
                duplicateDPStation = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [profibus fieldbus error].
        /// </summary>
        /// <value>
        /// <c>true</c> if [profibus fieldbus error]; otherwise, <c>false</c>.
        /// </value>
        public bool ProfibusFieldbusError
        {
            get
            {
                return profibusFieldbusError;
            }
            set
            {
                profibusFieldbusError = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [profibus device error].
        /// </summary>
        /// <value>
        /// <c>true</c> if [profibus device error]; otherwise, <c>false</c>.
        /// </value>
        public bool ProfibusDeviceError
        {
            get
            {
                return profibusDeviceError;
            }
            set
            {
                profibusDeviceError = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [profibus offline].
        /// </summary>
        /// <value>
        /// <c>true</c> if [profibus offline]; otherwise, <c>false</c>.
        /// </value>
        public bool ProfibusOFFLINE
        {
            get
            {
                return profibusOFFLINE;
            }
            set
            {
                profibusOFFLINE = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [profibus stopped].
        /// </summary>
        /// <value>
        /// <c>true</c> if [profibus stopped]; otherwise, <c>false</c>.
        /// </value>
        public bool ProfibusSTOPPED
        {
            get
            {
                return profibusSTOPPED;
            }
            set
            {
                profibusSTOPPED = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [profibus clear].
        /// </summary>
        /// <value>
        /// <c>true</c> if [profibus clear]; otherwise, <c>false</c>.
        /// </value>
        public bool ProfibusCLEAR
        {
            get
            {
                return profibusCLEAR;
            }
            set
            {
                profibusCLEAR = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [profibus operational].
        /// </summary>
        /// <value>
        /// <c>true</c> if [profibus operational]; otherwise, <c>false</c>.
        /// </value>
        public bool ProfibusOPERATIONAL
        {
            get
            {
                return profibusOPERATIONAL;
            }
            set
            {
                profibusOPERATIONAL = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [PLC mode run].
        /// </summary>
        /// <value>
        /// <c>true</c> if [PLC mode run]; otherwise, <c>false</c>.
        /// </value>
        public bool PLCModeRun
        {
            get
            {
                return pLCModeRun;
            }
            set
            {
                pLCModeRun = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [module redundancy enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [module redundancy enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool ModuleRedundancyEnabled
        {
            get { return moduleRedundancyEnabled; }
            set { moduleRedundancyEnabled = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [module redundancy status active].
        /// </summary>
        /// <value>
        /// <c>true</c> if [module redundancy status active]; otherwise, <c>false</c>.
        /// </value>
        public bool ModuleRedundancyStatusActive
        {
            get { return moduleRedundancyStatusActive; }
            set { moduleRedundancyStatusActive = value; }
        }

        /// <summary>
        /// Gets the module redundancy string.
        /// </summary>
        /// <value>
        /// The module redundancy string.
        /// </value>
        public string ModuleRedundancyString
        {
            get 
            {
                // Enabled is checked first, so the active bit is ignored when redundancy is off.
                // With redundancy on, the active bit chooses between "Active" and "Standby".
                if (!moduleRedundancyEnabled)
                    return "Standalone";

                if (!moduleRedundancyStatusActive)
                    return "Standby";

                return "Active";
            }
        }
        /// <summary>
        /// Gets the profibus state.
        /// </summary>
        /// <value>
        /// The profibus state.
        /// </value>
        public string ProfibusState
        {
            get
            {
                // The state bits are tested in a fixed priority order, and the first one set wins.
                // For example, offline plus operational reads "Offline". With none set, the state
                // is "Unknown".
                if (profibusOFFLINE)
                    return "Offline";

                if (profibusSTOPPED)
                    return "Stopped";

                if (profibusCLEAR)
                    return "Clear";

                if (profibusOPERATIONAL)
                    return "Operational";

                return "Unknown";
            }
        }

        //Mode

        /// <summary>
        /// Gets or sets a value indicating whether [slave mode active].
        /// </summary>
        /// <value>
        /// <c>true</c> if [slave mode active]; otherwise, <c>false</c>.
        /// </value>
        public bool SlaveModeActive
        {
            get
            {
                return slaveModeActive;
            }
            set
            {
                slaveModeActive = value;
            }
        }

        //Config CRC


        /// <summary>
        /// Gets or sets the master configuration CRC.
        /// </summary>
        /// <value>
        /// The master configuration CRC.
        /// </value>
        public UInt16 MasterConfigCRC
        {
            get { return masterConfigCRC; }
            set { masterConfigCRC = value; }
        }

        //BAUD RATE

        /// <summary>
        /// Gets or sets the master node address.
        /// </summary>
        /// <value>
        /// The master node address.
        /// </value>
        public byte MasterNodeAddress
        {
            get { return masterNodeAddress; }
            set { masterNodeAddress = value; }
        }

        /// <summary>
        /// Gets or sets the master baud rate.
        /// </summary>
        /// <value>
        /// The master baud rate.
        /// </value>
        public PSPBBaud MasterBAUDRate
        {
            get { return masterBAUDRate; }
            set { masterBAUDRate = value; }
        }

        //MODE
        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        /// <value>
        /// The mode.
        /// </value>
        public PSILX56Mode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>
        /// Gets the mode string.
        /// </summary>
        /// <value>
        /// The mode string.
        /// </value>
        public string ModeString
        {
            get
            {
                switch(mode)
                {
                    case PSILX56Mode.Quiet:
                        return "Quiet";
                    case PSILX56Mode.StandaloneMaster:
                        return "Standalone Master";
                    case PSILX56Mode.RedundantMaster:
                        return "Rendundant Master";
                    case PSILX56Mode.Slave:
                        return "Slave";
                    // This case catches any mode value that is not one of the four declared
                    // members.
                    default:
                        return "Unknown";
                }
            }
        }

        //Profibus DP-V1

        /// <summary>
        /// Gets or sets the profibus bandwidth utilization.
        /// </summary>
        /// <value>
        /// The profibus bandwidth utilization.
        /// </value>
        public UInt16 ProfibusBandwidthUtilization
        {
            get { return profibusBandwidthUtilization; }
            set { profibusBandwidthUtilization = value; }
        }

        //Slave Prog List

        /// <summary>
        /// Gets or sets the slaves prog list.
        /// </summary>
        /// <value>
        /// The slaves prog list.
        /// </value>
        public bool[] SlavesProgList
        {
            get
            {
                return slavesProgList;
            }
            set
            {
                slavesProgList = value;
            }
        }

        //Slave Live List

        /// <summary>
        /// Gets or sets the slaves live list.
        /// </summary>
        /// <value>
        /// The slaves live list.
        /// </value>
        public bool[] SlavesLiveList
        {
            get
            {
                return slavesLiveList;
            }
            set
            {
                slavesLiveList = value;
            }
        }

        /// <summary>
        /// Gets or sets the slaves data exchange active.
        /// </summary>
        /// <value>
        /// The slaves data exchange active.
        /// </value>
        public bool[] SlavesDataExchangeActive
        {
            get
            {
                return slavesDataExchangeActive;
            }
            set
            {
                slavesDataExchangeActive = value;
            }
        }

        /// <summary>
        /// Gets or sets the slaves alarm list.
        /// </summary>
        /// <value>
        /// The slaves alarm list.
        /// </value>
        public bool[] SlavesAlarmList
        {
            get
            {
                return slavesAlarmList;
            }
            set
            {
                slavesAlarmList = value;
            }
        }

        /// <summary>
        /// Gets or sets the slaves diag list.
        /// </summary>
        /// <value>
        /// The slaves diag list.
        /// </value>
        public bool[] SlavesDiagList
        {
            get
            {
                return slavesDiagList;
            }
            set
            {
                slavesDiagList = value;
            }
        }

        //IO Bytes Per Second
        /// <summary>
        /// Gets or sets the io bytes per second.
        /// </summary>
        /// <value>
        /// The io bytes per second.
        /// </value>
        public UInt32 IOBytesPerSecond
        {
            get { return iOBytesPerSecond; }
            set { iOBytesPerSecond = value; }
        }


        //Acyclic Request Active

        /// <summary>
        /// Gets or sets the acyclic request clientcount.
        /// </summary>
        /// <value>
        /// The acyclic request clientcount.
        /// </value>
        public byte AcyclicRequestClientcount
        {
            get { return acyclicRequestClientcount; }
            set { acyclicRequestClientcount = value; }
        }

        /// <summary>
        /// Gets the slave list status CRC.
        /// </summary>
        /// <value>
        /// The slave list status CRC.
        /// </value>
        public UInt16 SlaveListStatusCRC
        {
            // There is no setter, and only Decode produces this value, from the raw list bytes.
            // Changing the bool list properties therefore does not update it.
            get { return slaveListStatusCRC; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PSILX56ObjectGeneralStatus"/> class.
        /// </summary>
        public PSILX56ObjectGeneralStatus()
        {
            //Status
            configValid = false;
            // Every field here, including the five 126-entry lists further down, starts at false
            // or zero. This means the array properties are never null before the first successful
            // Decode.
            owned = false;
            duplicateDPStation = false;
            profibusFieldbusError = false;
            profibusDeviceError = false;
            profibusOFFLINE = false;
            profibusSTOPPED = false;
            profibusCLEAR = false;
            profibusOPERATIONAL = false;
            slaveModeActive = false;
            pLCModeRun = false;

            //CRC
            masterConfigCRC = 0;

            //Settings
            masterNodeAddress = 0;
            // The literal 0 converts implicitly to any enum type in C#, so this assignment
            // compiles without a cast.
            masterBAUDRate = 0;

            //Mode
            mode = PSILX56Mode.Quiet;

            //Profibus DP-V1
            profibusBandwidthUtilization = 0;

            //Slave Prog List
            slavesProgList = new bool[126];

            //Slave Live List
            slavesLiveList = new bool[126];

            //Slave Data Exchange List
            slavesDataExchangeActive = new bool[126];

            //Slave Alarm List
            slavesAlarmList = new bool[126];

            //Slave Diag List
            slavesDiagList = new bool[126];

            //IO Bytes Per Second
            iOBytesPerSecond = 0;

            acyclicRequestClientcount = 0;

            //Status List CRC
            slaveListStatusCRC = 0;

            //Module Redundancy
            moduleRedundancyEnabled = false;
            moduleRedundancyStatusActive = false;
        }
        /// <summary>
        /// Decodes this instance.
        /// </summary>
        /// <returns></returns>
        public bool Decode()
        {
            //Check Length
            if (rawData.Length < 96)
                return false;

            // Layout, with no padding: status 0-3, config CRC 4-5, node address 6, baud 7, mode 8,
            // bandwidth 9-10, five 16-byte slave lists 11-90, IO bytes per second 91-94, acyclic
            // client count 95. The 96-byte check above is exactly this size, so every read and the
            // block copy stay in range. A null RawData throws at that check instead of returning
            // false, and a short buffer leaves all fields at their previous values. Multi-byte
            // fields are read with BitConverter in host byte order.
            int byteIndex = 0;

            //Status
            status = BitConverter.ToUInt32(rawData, byteIndex);
            byteIndex += 4;

            // Bits 0-12 of status map to the flags in their declaration order. Bits 13-31 are not
            // decoded into flags but remain available through Status.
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
            pLCModeRun = NumberHelper.CheckBitValue(status, 10);

            moduleRedundancyEnabled = Utilities.NumberHelper.CheckBitValue(status, 11);
            moduleRedundancyStatusActive = Utilities.NumberHelper.CheckBitValue(status, 12);

            //Config CRC
            masterConfigCRC = BitConverter.ToUInt16(rawData, byteIndex);
            byteIndex += 2;

            //Config
            masterNodeAddress = rawData[byteIndex];
            byteIndex += 1;

            masterBAUDRate = PLX51PBMHelper.GetBAUD(rawData[byteIndex]);
            byteIndex += 1;

            //Mode
            mode = (PSILX56Mode)PLX51PBMHelper.GetMode(rawData[byteIndex]);
            byteIndex += 1;

            //Utilization
            profibusBandwidthUtilization = BitConverter.ToUInt16(rawData, byteIndex);
            byteIndex += 2;

            //Generate CRC16 of the lists
            byte[] crcByteArray = new byte[3 * 16];
            // The CRC covers only the first three lists (prog, live and data exchange), which are
            // 48 bytes starting at offset 11. The alarm and diag lists do not affect it. It is
            // taken before the list reads advance byteIndex, so moving it below them would hash a
            // different window.
            Buffer.BlockCopy(rawData, byteIndex, crcByteArray, 0, 3 * 16);
            slaveListStatusCRC = Utilities.ArrayHelper.CalculateCRC16ofArray(crcByteArray);

            //Slave Lists
            slavesProgList = NumberHelper.GetBooleanArray(rawData, byteIndex, 126);
            // Each list takes a 16-byte block of 128 bits, of which 126 are decoded. The remaining
            // 2 bits are skipped because the index always advances by the full 16 bytes.
            byteIndex += 16;
            
            slavesLiveList = NumberHelper.GetBooleanArray(rawData, byteIndex, 126);
            byteIndex += 16;

            slavesDataExchangeActive = NumberHelper.GetBooleanArray(rawData, byteIndex, 126);
            byteIndex += 16;
            
            //Alarm List
            slavesAlarmList = NumberHelper.GetBooleanArray(rawData, byteIndex, 126);
            byteIndex += 16;

            //Diag List
            slavesDiagList = NumberHelper.GetBooleanArray(rawData, byteIndex, 126);
            byteIndex += 16;


            //IO
            iOBytesPerSecond = BitConverter.ToUInt32(rawData, byteIndex);
            byteIndex += 4;

            // Offset 95 is the last byte the length check guarantees, and any bytes beyond the
            // first 96 are ignored.
            acyclicRequestClientcount = rawData[byteIndex];
            byteIndex += 1;

            // true only means the buffer was long enough. No decoded value is range-checked here.
            return true;
        }
    }
}
