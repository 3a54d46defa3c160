using System;
using Utilities;
namespace DTMBase.HART8ChObjects
{
    /// <summary>
    /// Class represents the hardware and test status of a channel on a PSHART8
    /// </summary>
    public class PSH8ObjectChannelsStatus
    {
        /// <summary>
        /// Holds this channel's 32-byte slice of the general status block, assigned by
        /// PSH8ObjectGeneralStatus.Decode.
        /// </summary>
        private Byte[] rawData;

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        private UInt32 channelStatus;

        /// <summary>
        /// Get the raw hardware status
        /// </summary>
        public uint ChannelStatus
        {
            get { return channelStatus; }
            set { channelStatus = value; }
        }

        private Boolean hARTEnable;
        /// <summary>
        /// GEt if HART has been enabled
        /// </summary>
        public bool HARTEnable
        {
            get { return hARTEnable; }
            set { hARTEnable = value; }
        }

        private Boolean analogFilter;
        /// <summary>
        /// GEt if analog filter is on
        /// </summary>
        public bool AnalogFilter
        {
            get { return analogFilter; }
            set { analogFilter = value; }
        }

        private Boolean enableDUALMasters;
        /// <summary>
        /// Get if dual masters are enabled
        /// </summary>
        public bool EnableDUALMasters
        {
            get { return enableDUALMasters; }
            set { enableDUALMasters = value; }
        }


        private Boolean underRange;

        /// <summary>
        /// Get if channel is under range
        /// </summary>
        public bool UnderRange
        {
            get { return underRange; }
            set { underRange = value; }
        }

        private Boolean overRange;

        /// <summary>
        /// Get if channel is over range
        /// </summary>
        public bool OverRange
        {
            get { return overRange; }
            set { overRange = value; }
        }

        private Boolean calibrationFactoryCurrentOk;

        /// <summary>
        /// Get if fcatory calibration current ok
        /// </summary>
        public bool CalibrationFactoryCurrentOk
        {
            get { return calibrationFactoryCurrentOk; }
            set { calibrationFactoryCurrentOk = value; }
        }

        private Boolean calibrationFactoryVoltageOk;

        /// <summary>
        /// GEt if factory calibration voltage ok
        /// </summary>
        public bool CalibrationFactoryVoltageOk
        {
            get { return calibrationFactoryVoltageOk; }
            set { calibrationFactoryVoltageOk = value; }
        }

        private Boolean calibrationUserCurrentOk;

        /// <summary>
        /// Get if user calibration current ok
        /// </summary>
        public bool CalibrationUserCurrentOk
        {
            get { return calibrationUserCurrentOk; }
            set { calibrationUserCurrentOk = value; }
        }

        private Boolean calibrationUserVoltageOk;


        /// <summary>
        /// Get if user calibration voltage ok
        /// </summary>
        public bool CalibrationUserVoltageOk
        {
            get { return calibrationUserVoltageOk; }
            set { calibrationUserVoltageOk = value; }
        }

        /// <summary>
        /// Get if calibration current ok either user or factory
        /// </summary>
        public bool CalibrationCurrentOk
        {
            get
            {
                return (CalibrationFactoryCurrentOk || CalibrationUserCurrentOk);
            }
        }

        /// <summary>
        /// Get if calibration voltage ok either user or factory
        /// </summary>
        public bool CalibrationVoltageOk
        {
            get
            {
                return (CalibrationFactoryVoltageOk || CalibrationUserVoltageOk);
            }
        }

        private Boolean burstModeActive;

        /// <summary>
        /// Get if burst message are active
        /// </summary>
        public bool BurstModeActive
        {
            get { return burstModeActive; }
            set { burstModeActive = value; }
        }


        private Boolean loopOpen;

        /// <summary>
        /// Get if loop open
        /// </summary>
        public bool LoopOpen
        {
            get { return loopOpen; }
            set { loopOpen = value; }
        }

        private Boolean loopShorted;

        /// <summary>
        /// Get if loop shorted
        /// </summary>
        public bool LoopShorted
        {
            get { return loopShorted; }
            set { loopShorted = value; }
        }

        private Boolean relayMsgPriority;
        /// <summary>
        /// Get if relay message priority active
        /// </summary>
        public bool RelayMsgPriority
        {
            get { return relayMsgPriority; }
            set { relayMsgPriority = value; }
        }

        private Single currentValue;

        /// <summary>
        /// Get the channel current
        /// </summary>
        public float CurrentValue
        {
            get { return currentValue; }
            set { currentValue = value; }
        }

        private Single scaledValue;

        /// <summary>
        /// Get the channel scaled value
        /// </summary>
        public float ScaledValue
        {
            get { return scaledValue; }
            set { scaledValue = value; }
        }

        private Single voltageValue;

        /// <summary>
        /// Get the measured channel voltage
        /// </summary>
        public float VoltageValue
        {
            get { return voltageValue; }
            set { voltageValue = value; }
        }

        private Boolean[] hARTLiveList;

        /// <summary>
        /// Get the device addresses of the online devices
        /// </summary>
        public Boolean[] HARTLiveList
        {
            get { return hARTLiveList; }
            set { hARTLiveList = value; }
        }

        /// <summary>
        /// GEt the number of online devices
        /// </summary>
        public int LiveListCount
        {
            get
            {
                if (hARTLiveList == null)
                    return 0;
                if (hARTLiveList.Length == 0)
                    return 0;


                 int counter =0;

                int max = hARTLiveList.Length;

                if (max > 64)
                    max = 64;

                for (int i = 0; i < max; i++)
                {
                    if (hARTLiveList[i]) counter++;
                }

                return counter;
            }
        }

        private UInt64 hartLiveChecksum;

        /// <summary>
        /// Get the online list cehecksum
        /// </summary>
        public UInt64 HartLiveChecksum
        {
            get { return hartLiveChecksum; }
            set { hartLiveChecksum = value; }
        }


        /// <summary>
        /// GEt a string representation of the hardware and calbration status
        /// </summary>
        public String ChannelStatusString
        {
            get
            {
                String append ="";
                if (!this.CalibrationCurrentOk || !this.CalibrationVoltageOk)
                    append= "Cal";

                // The trailing space stays even when append is empty, for example "Shrt ".
                if (this.loopShorted)
                    return "Shrt " + append;                
                if (this.loopOpen)
                    return "Open " + append;
                if (this.overRange)
                    return "Ovr " + append;
                if (this.underRange)
                    return "Undr " + append;

                if (this.CalibrationCurrentOk && this.CalibrationVoltageOk)
                    return "Ok";

                return append;
            }
        }


        /// <summary>
        /// Get the severity of the channels status
        /// </summary>
        public int ChannelStatusSeverity
        {
            get
            {
                if (!this.CalibrationCurrentOk || !this.CalibrationVoltageOk)
                    return 2;

                if (this.loopShorted || this.loopOpen || this.overRange || this.underRange)
                    return 1;
                return 0;
            }
        }



        /// <summary>
        /// Get a string representation of the harts status
        /// </summary>
        public string HARTStatusString
        {
            get
            {
                if (!this.HARTEnable) return "HART-Dis";

                string testString = "";
                if (this.BurstModeActive)
                    testString += "Burst";
                if (this.EnableDUALMasters)
                    testString += "Dual";

                return testString;
            }
        }

        public PSH8ObjectChannelsStatus()
        {
            channelStatus = 0;
            hARTEnable = false;
            analogFilter = false;
            enableDUALMasters = false;
            underRange = false;
            overRange = false;
            calibrationFactoryCurrentOk = false;
            calibrationFactoryVoltageOk = false;
            calibrationUserCurrentOk = false;
            calibrationUserVoltageOk = false;
            burstModeActive = false;
            loopOpen = false;
            loopShorted = false;
            relayMsgPriority = false;
            currentValue = 0;
            scaledValue = 0;
            voltageValue = 0;
            // Preallocated with 64 entries so LiveListCount and GetNodeOnline work before the
            // first Decode.
            hARTLiveList = new bool[64];
            hartLiveChecksum = 0;
        }

        /// <summary>
        /// Get the online status of a device at a particular address
        /// </summary>
        /// <param name="nodeAddress">address of hart device</param>
        /// <returns>
        /// Return True if online, False if offline
        /// </returns>
        public bool GetNodeOnline(byte nodeAddress)
        {
            if (hARTLiveList == null)
                return false;
            if (hARTLiveList.Length <= nodeAddress)
                return false;

            return hARTLiveList[nodeAddress];
        }

        /// <summary>
        /// size is set to 1 before the length check, so a caller that advances by size still moves
        /// forward on failure. On success it is the number of bytes consumed.
        /// </summary>
        public bool Decode(out int size)
        {
            size = 1;
            // Returns false when fewer than 32 bytes are present, leaving all flags as they were.
            if (rawData.Length < 32)
                return false;
            int counter = 0;
            

            // The first UInt32 is the channel status word. Bits 0..12 map to the flags below, and
            // higher bits are kept only in ChannelStatus.
            channelStatus = BitConverter.ToUInt32(rawData, counter); counter += sizeof(UInt32);
            this.hARTEnable = NumberHelper.CheckBitValue(channelStatus, 0);
            this.analogFilter = NumberHelper.CheckBitValue(channelStatus, 1);
            this.enableDUALMasters = NumberHelper.CheckBitValue(channelStatus, 2);
            this.underRange = NumberHelper.CheckBitValue(channelStatus, 3);
            this.overRange = NumberHelper.CheckBitValue(channelStatus, 4);
            this.loopOpen = NumberHelper.CheckBitValue(channelStatus, 5);
            this.loopShorted = NumberHelper.CheckBitValue(channelStatus, 6);
            this.burstModeActive = NumberHelper.CheckBitValue(channelStatus, 7);
            this.relayMsgPriority = NumberHelper.CheckBitValue(channelStatus, 8);
            this.calibrationFactoryCurrentOk = NumberHelper.CheckBitValue(channelStatus, 9);
            this.calibrationFactoryVoltageOk = NumberHelper.CheckBitValue(channelStatus, 10);
            this.calibrationUserCurrentOk = NumberHelper.CheckBitValue(channelStatus, 11);
            this.calibrationUserVoltageOk = NumberHelper.CheckBitValue(channelStatus, 12);


            // Current, scaled and voltage values follow the status word at offsets 4, 8 and 12.
            currentValue = BitConverter.ToSingle(rawData, counter); counter += sizeof(Single);
            scaledValue = BitConverter.ToSingle(rawData, counter); counter += sizeof(Single);
            voltageValue = BitConverter.ToSingle(rawData, counter); counter += sizeof(Single);

            this.hARTLiveList = NumberHelper.GetBooleanArray(rawData, counter, 64);


            this.hartLiveChecksum = BitConverter.ToUInt64(rawData, counter); counter += sizeof(UInt64);

            // Consumed layout: 4 status + 12 values + 8 checksum + 8 reserved = 32 bytes. This
            // matches the 32-byte slice the general status hands each channel.
            counter += 8; //Reserved

            size = counter;


            return true;


        }






    }

    /// <summary>
    /// Represents the general status of the PS HART 8 module
    /// </summary>
    public class PSH8ObjectGeneralStatus
    {
        private Byte[] rawData;

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        private UInt32 status;

        /// <summary>
        /// Get the raw status word
        /// </summary>
        public uint Status
        {
            get { return status; }
            set { status = value; }
        }

        private Boolean configValid;

        /// <summary>
        /// Get if configuration is valid
        /// </summary>
        public bool ConfigValid
        {
            get { return configValid; }
            set { configValid = value; }
        }


        private Boolean eIPOriginatorCommsOk;

        /// <summary>
        /// Get if EIPc comms are ok
        /// </summary>
        public bool EIPOriginatorCommsOk
        {
            get { return eIPOriginatorCommsOk; }
            set { eIPOriginatorCommsOk = value; }
        }


        private Boolean modbusOnline;

        /// <summary>
        /// Get if modbus is online
        /// </summary>
        public bool ModbusOnline
        {
            get { return modbusOnline; }
            set { modbusOnline = value; }
        }


        private Boolean eIPOwned;

        /// <summary>
        /// Get if EIPo devices are owning
        /// </summary>
        public bool EIPOwned
        {
            get { return eIPOwned; }
            set { eIPOwned = value; }
        }

        private Boolean powerBottomConnector;

        /// <summary>
        /// Get if bottom connector power is ok
        /// </summary>
        public bool PowerBottomConnector
        {
            get { return powerBottomConnector; }
            set { powerBottomConnector = value; }
        }

        private Boolean powerCANConnector;
        /// <summary>
        /// Get of CAN has valid power
        /// </summary>
        public bool PowerCANConnector
        {
            get { return powerCANConnector; }
            set { powerCANConnector = value; }
        }


        private Boolean nTPOK;

        /// <summary>
        /// Get if UDP NTP Ok
        /// </summary>
        public bool NTPOK
        {
            get { return nTPOK; }
            set { nTPOK = value; }
        }

        private Boolean controllerRunMode;

        /// <summary>
        /// Get if controller has been downloaded and set
        /// </summary>
        public bool ControllerRunMode
        {
            get { return controllerRunMode; }
            set { controllerRunMode = value; }
        }

        private Boolean cANBusOk;

        /// <summary>
        /// Get if CAN communications ok
        /// </summary>
        public bool CANBusOk
        {
            get { return cANBusOk; }
            set { cANBusOk = value; }
        }

        private Byte iOBoardRevision;

        /// <summary>
        /// Get the IO board revision
        /// </summary>
        public byte IOBoardRevision
        {
            get { return iOBoardRevision; }
            set { iOBoardRevision = value; }
        }

        private UInt16 configCRC;



        /// <summary>
        /// Get the configuration checksum
        /// </summary>
        public ushort ConfigCRC
        {
            get { return configCRC; }
            set { configCRC = value; }
        }

        private UInt32[] debugData;

        /// <summary>
        /// Get the debug data
        /// </summary>
        public uint[] DebugData
        {
            get { return debugData; }
            set { debugData = value; }
        }

        private PSH8ObjectChannelsStatus[] channelStatus;

        /// <summary>
        /// Get the channel status list
        /// </summary>
        public PSH8ObjectChannelsStatus[] ChannelStatus
        {
            get { return channelStatus; }
            set { channelStatus = value; }
        }


        /// <summary>
        /// Eight channel slots are created empty. Decode fills them in, so GetChannelStatus returns
        /// null for a slot until a successful Decode.
        /// </summary>
        public PSH8ObjectGeneralStatus()
        {
            status = 0;
            configValid = false;
            eIPOriginatorCommsOk = false;
            modbusOnline = false;
            eIPOwned = false;
            powerBottomConnector = false;
            powerCANConnector = false;
            nTPOK = false;
            controllerRunMode = false;
            cANBusOk = false;
            configCRC = 0;
            debugData = new UInt32[16];
            channelStatus = new PSH8ObjectChannelsStatus[8]; 
        }

        /// <summary>
        /// Get the status object of a channel at a particular index
        /// </summary>
        /// <param name="channelID">channel index</param>
        /// <returns>Return the object if it was found. Return Null if no object at that index</returns>
        public PSH8ObjectChannelsStatus GetChannelStatus(int channelID)
        {
            if (channelStatus == null)
                return null;
            if (channelStatus.Length <= channelID)
                return null;

            return channelStatus[channelID];
        }


        /// <summary>
        /// RawData must be set. 296 = 40-byte header (4 status + 2 CRC + 1 reserved + 1 board
        /// revision + 32 reserved) + 8 channels x 32 bytes.
        /// </summary>
        public bool Decode()
        {
            if (rawData.Length < 296) return false;

            int counter = 0;

            // Status word bits 0..8 map to the module flags. Bit 6 is run mode and bit 7 is NTP,
            // in that order.
            status = BitConverter.ToUInt32(rawData, counter); counter += sizeof(UInt32);

            this.configValid = NumberHelper.CheckBitValue(status, 0);
            this.eIPOriginatorCommsOk = NumberHelper.CheckBitValue(status, 1);
            this.modbusOnline = NumberHelper.CheckBitValue(status, 2);
            this.eIPOwned = NumberHelper.CheckBitValue(status, 3);
            this.powerBottomConnector = NumberHelper.CheckBitValue(status, 4);
            this.powerCANConnector = NumberHelper.CheckBitValue(status, 5);
            this.controllerRunMode = NumberHelper.CheckBitValue(status, 6);
            this.nTPOK = NumberHelper.CheckBitValue(status, 7);
            this.cANBusOk = NumberHelper.CheckBitValue(status, 8);



            // The CRC and the board revision are read at offsets 4 and 7. The reserved byte at
            // offset 6 must still be skipped to keep later offsets right.
            configCRC = BitConverter.ToUInt16(rawData, counter); counter += sizeof(UInt16);

            counter += 1; //Reserved

            iOBoardRevision = rawData[counter]; counter += sizeof(Byte);

            // The channel records start at offset 40.
            counter += 32; //Reserved 

            // The array is recreated when it is missing or too short, so the loop can always index
            // channels 0..7. Existing channel objects in an adequate array are reused and
            // overwritten.
            if (channelStatus == null)
                channelStatus = new PSH8ObjectChannelsStatus[8];
            if (channelStatus.Length < 8)
                channelStatus = new PSH8ObjectChannelsStatus[8];


            // The first slice is assumed to be 32 bytes. After each channel, datSize takes the
            // size that channel reported, so the next slice length follows the previous record.
            int datSize = 32;

            for (int i = 0; i < 8; i++)
            {
                // This guard matters when datSize has grown past 32, because the overall 296-byte
                // check only covers 32-byte records. Channels decoded before a failure keep their
                // new values.
                if (rawData.Length < counter + datSize)
                {
                    Console.WriteLine("Not enough bits read" );
                    return false;
                }
                if (channelStatus[i] == null)
                    channelStatus[i] = new PSH8ObjectChannelsStatus();
                // Each channel receives its own copy of its slice, beginning at offset 40 + 32 x i
                // for 32-byte records.
                channelStatus[i].RawData = ArrayHelper.ArraySubset(this.rawData, counter, datSize);
                // The channel's own Decode result is not checked. A record that is too short
                // leaves the channel unchanged and reports a size of 1.
                channelStatus[i].Decode(out datSize);
                counter += datSize;
            }


            return true;



        }






    }











}
