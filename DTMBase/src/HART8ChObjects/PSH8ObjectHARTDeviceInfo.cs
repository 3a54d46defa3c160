/*
 * Holds one HART device record and fills it from a fixed 118-byte block assigned to RawData.
 * Decode walks the block with a running offset: floats and unsigned integers through BitConverter,
 * single bytes directly, fixed-width slices through ArrayHelper.ArraySubset, and ASCII text for
 * tag and descriptor. The two-byte HART status slice is handed to a separate PSH8ObjectHARTStatus,
 * which decodes it itself. The constructor gives every field a zero, empty or correctly sized
 * default, so callers can read the object before any successful decode.
 */
using System;
using System.Text;
using Utilities;
using DTMUtilities;

namespace DTMBase.HART8ChObjects
{
    /// <summary>
    /// See CDRH0013.doc
    /// </summary>
    public class PSH8ObjectHARTDeviceInfo
    {
        /// <summary>
        /// Raw device-info block. The constructor does not set it, so it must be assigned before
        /// Decode is called, because Decode reads its Length first.
        /// </summary>
        private byte[] rawData;

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        private float digitalCurrent;

        public float DigitalCurrent
        {
            get { return digitalCurrent; }
            set { digitalCurrent = value; }
        }

        private float pV;

        public float PV
        {
            get { return pV; }
            set { pV = value; }
        }

        private float sV;

        public float SV
        {
            get { return sV; }
            set { sV = value; }
        }

        private float tV;

        public float TV
        {
            get { return tV; }
            set { tV = value; }
        }

        private float fV;

        public float FV
        {
            get { return fV; }
            set { fV = value; }
        }

        private byte pVUnitsCode;

        public byte PVUnitsCode
        {
            get { return pVUnitsCode; }
            set { pVUnitsCode = value; }
        }

        private byte sVUnitsCode;

        public byte SVUnitsCode
        {
            get { return sVUnitsCode; }
            set { sVUnitsCode = value; }
        }

        private byte tVUnitsCode;

        public byte TVUnitsCode
        {
            get { return tVUnitsCode; }
            set { tVUnitsCode = value; }
        }

        private byte fVUnitsCode;

        public byte FVUnitsCode
        {
            get { return fVUnitsCode; }
            set { fVUnitsCode = value; }
        }

        private byte nodeAddress;

        public byte NodeAddress
        {
            get { return nodeAddress; }
            set { nodeAddress = value; }
        }

        private PSH8ObjectHARTStatus hARTStatus;

        public PSH8ObjectHARTStatus HARTStatus
        {
            get { return hARTStatus; }
            set { hARTStatus = value; }
        }

        /// <summary>
        /// Four-byte status word read at offset 28. Its bits 0 and 1 are also exposed separately as
        /// DeviceOnline and RelayMessageInhibited.
        /// </summary>
        private uint deviceStatus;

        public uint DeviceStatus
        {
            get { return deviceStatus; }
            set { deviceStatus = value; }
        }

        private bool deviceOnline;

        public bool DeviceOnline
        {
            get { return deviceOnline; }
            set { deviceOnline = value; }
        }

        private bool relayMessageInhibited;

        public bool RelayMessageInhibited
        {
            get { return relayMessageInhibited; }
            set { relayMessageInhibited = value; }
        }

        private byte[] deviceSpecificStatus0;

        public byte[] DeviceSpecificStatus0
        {
            get { return deviceSpecificStatus0; }
            set { deviceSpecificStatus0 = value; }
        }

        private byte[] operationalModes;

        public byte[] OperationalModes
        {
            get { return operationalModes; }
            set { operationalModes = value; }
        }

        private byte standardizedStatus0;

        public byte StandardizedStatus0
        {
            get { return standardizedStatus0; }
            set { standardizedStatus0 = value; }
        }

        private byte standardizedStatus1;

        public byte StandardizedStatus1
        {
            get { return standardizedStatus1; }
            set { standardizedStatus1 = value; }
        }

        private byte analogChannelSaturated;

        public byte AnalogChannelSaturated
        {
            get { return analogChannelSaturated; }
            set { analogChannelSaturated = value; }
        }

        private byte standardizedStatus2;

        public byte StandardizedStatus2
        {
            get { return standardizedStatus2; }
            set { standardizedStatus2 = value; }
        }

        private byte standardizedStatus3;

        public byte StandardizedStatus3
        {
            get { return standardizedStatus3; }
            set { standardizedStatus3 = value; }
        }

        private byte analogChannelFixed;

        public byte AnalogChannelFixed
        {
            get { return analogChannelFixed; }
            set { analogChannelFixed = value; }
        }

        private byte[] deviceSpecificStatus1;

        public byte[] DeviceSpecificStatus1
        {
            get { return deviceSpecificStatus1; }
            set { deviceSpecificStatus1 = value; }
        }

        private byte manufacturerID;

        public byte ManufacturerID
        {
            get { return manufacturerID; }
            set { manufacturerID = value; }
        }

        private byte manufacturerDeviceTypeCode;

        public byte ManufacturerDeviceTypeCode
        {
            get { return manufacturerDeviceTypeCode; }
            set { manufacturerDeviceTypeCode = value; }
        }
        
        private byte numberofPreamblesRequired;

        public byte NumberofPreamblesRequired
        {
            get { return numberofPreamblesRequired; }
            set { numberofPreamblesRequired = value; }
        }

        
        private byte universalCommandRevision;

        public byte UniversalCommandRevision
        {
            get { return universalCommandRevision; }
            set { universalCommandRevision = value; }
        }
        
        private byte transmitterSpecificCommandRevision;

        public byte TransmitterSpecificCommandRevision
        {
            get { return transmitterSpecificCommandRevision; }
            set { transmitterSpecificCommandRevision = value; }
        }        
        
        private byte softwareRevision;

        public byte SoftwareRevision
        {
            get { return softwareRevision; }
            set { softwareRevision = value; }
        }
        
        private byte hardwareRevision;

        public byte HardwareRevision
        {
            get { return hardwareRevision; }
            set { hardwareRevision = value; }
        }
        
        private byte deviceFunctionFlags;

        public byte DeviceFunctionFlags
        {
            get { return deviceFunctionFlags; }
            set { deviceFunctionFlags = value; }
        }
        
        private uint deviceIDNumber;

        public uint DeviceIDNumber
        {
            get { return deviceIDNumber; }
            set { deviceIDNumber = value; }
        }
        
        private uint sensorSerialNumber;

        public uint SensorSerialNumber
        {
            get { return sensorSerialNumber; }
            set { sensorSerialNumber = value; }
        }

        private float sensorUpperLimit;

        public float SensorUpperLimit
        {
            get { return sensorUpperLimit; }
            set { sensorUpperLimit = value; }
        }

        private float sensorLowerLimit;
        
        public float SensorLowerLimit
        {
            get { return sensorLowerLimit; }
            set { sensorLowerLimit = value; }
        }

        private float sensorMinimumSpan;

        public float SensorMinimumSpan
        {
            get { return sensorMinimumSpan; }
            set { sensorMinimumSpan = value; }
        }

        private string tag;

        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }
        
        private string descriptor;

        public string Descriptor
        {
            get { return descriptor; }
            set { descriptor = value; }
        }

        private DateTime date;

        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// Thirty-two flags built from the last four bytes of the block, offsets 114 to 117.
        /// </summary>
        private bool[] advMsgStatus;

        public bool[] AdvMsgStatus
        {
            get { return advMsgStatus; }
            set { advMsgStatus = value; }
        }

        /// <summary>
        /// Constructor prepares empty structure.
        /// </summary>
        public PSH8ObjectHARTDeviceInfo()
        {
            digitalCurrent = 0.0f;
            pV = 0.0f;
            sV = 0.0f;
            tV = 0.0f;
            fV = 0.0f;
            pVUnitsCode = 0;
            sVUnitsCode = 0;
            tVUnitsCode = 0;
            fVUnitsCode = 0;
            nodeAddress = 0;
            // A fresh status object rather than null, so HARTStatus can be read before Decode.
            // Decode replaces it with a newly decoded instance.
            hARTStatus = new PSH8ObjectHARTStatus();
            deviceStatus = 0;
            deviceOnline = false;
            relayMessageInhibited = false;
            // Array sizes match the widths Decode reads: 6 bytes here, 2 for operational modes, 11
            // for the second device-specific status and 32 message flags. The defaults therefore
            // have the same shape as decoded data.
            deviceSpecificStatus0 = new byte[6];
            operationalModes = new byte[2];
            standardizedStatus0 = 0;
            standardizedStatus1 = 0;
            analogChannelSaturated = 0;
            standardizedStatus2 = 0;
            standardizedStatus3 = 0;
            analogChannelFixed = 0;
            deviceSpecificStatus1 = new byte[11];
            manufacturerID = 0;
            manufacturerDeviceTypeCode = 0;
            numberofPreamblesRequired = 0;
            universalCommandRevision = 0;
            transmitterSpecificCommandRevision = 0;
            softwareRevision = 0;
            hardwareRevision = 0;
            deviceFunctionFlags = 0;
            deviceIDNumber = 0;
            sensorSerialNumber = 0;
            sensorUpperLimit = 0.0f;
            sensorLowerLimit = 0.0f;
            sensorMinimumSpan = 0.0f;
            tag = "";
            descriptor = "";
            // The default DateTime value, DateTime.MinValue, is kept until Decode sets a real
            // date.
            date = new DateTime();
            advMsgStatus = new bool[32];           
        }

        /// <summary>
        /// Decodes the information in the raw byte array.
        /// </summary>
        public bool Decode()
        {
            // 118 is exactly where the layout ends, because the last read, the four
            // advisory-message bytes at offset 114, finishes at 118. A shorter block returns false
            // before any field is touched, so the object keeps its previous values. Extra trailing
            // bytes are ignored.
            if (rawData.Length < 118)
            {
                return false;
            }

            int offset = 0;

            // BitConverter reads each multi-byte value in the host's byte order, so the block is
            // interpreted as little-endian on the usual x86 and x64 platforms.
            this.digitalCurrent = BitConverter.ToSingle(rawData, offset);
            offset += 4;

            this.pV = BitConverter.ToSingle(rawData, offset);
            offset += 4;

            this.sV = BitConverter.ToSingle(rawData, offset);
            offset += 4;

            this.tV = BitConverter.ToSingle(rawData, offset);
            offset += 4;

            this.fV = BitConverter.ToSingle(rawData, offset);
            offset += 4;

            // Four units codes follow the five floats at offsets 20 to 23, then the node address
            // at 24.
            this.pVUnitsCode = rawData[offset];
            offset += 1;

            this.sVUnitsCode = rawData[offset];
            offset += 1;

            this.tVUnitsCode = rawData[offset];
            offset += 1;

            this.fVUnitsCode = rawData[offset];
            offset += 1;

            this.nodeAddress = rawData[offset];
            offset += 1;

            // Byte 25 is skipped without being stored, so the HART status starts at offset 26.
            offset += 1;

            // The two status bytes at offsets 26 and 27 are copied into their own array and
            // decoded by PSH8ObjectHARTStatus.
            PSH8ObjectHARTStatus status = new PSH8ObjectHARTStatus();
            status.RawData = ArrayHelper.ArraySubset(rawData, offset, 2);
            status.Decode();
            this.hARTStatus = status;
            offset += 2;

            this.deviceStatus = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            // Both flags come from the status word just read: bit 0 for online and bit 1 for relay
            // inhibition. For example, a word of 3 sets both true, and a word of 2 sets only
            // RelayMessageInhibited.
            this.deviceOnline = NumberHelper.CheckBitValue(this.deviceStatus, 0);
            this.relayMessageInhibited = NumberHelper.CheckBitValue(this.deviceStatus, 1);
            // The copied slices occupy offsets 32 to 37 here and 38 to 39 for the operational
            // modes that follow.
            this.deviceSpecificStatus0 = ArrayHelper.ArraySubset(rawData, offset, 6);
            offset += 6;

            this.operationalModes = ArrayHelper.ArraySubset(rawData, offset, 2);
            offset += 2;
            
            // Six single status bytes fill offsets 40 to 45 in the order shown.
            this.standardizedStatus0 = rawData[offset];
            offset += 1;

            this.standardizedStatus1 = rawData[offset];
            offset += 1;

            this.analogChannelSaturated = rawData[offset];
            offset += 1;

            this.standardizedStatus2 = rawData[offset];
            offset += 1;

            this.standardizedStatus3 = rawData[offset];
            offset += 1;

            this.analogChannelFixed = rawData[offset];
            offset += 1;

            // Eleven bytes at offsets 46 to 56.
            this.deviceSpecificStatus1 = ArrayHelper.ArraySubset(rawData, offset, 11);
            offset += 11;

            // Byte 57 is skipped, so the manufacturer ID is read from offset 58.
            offset += 1;

            // Eight one-byte identification and revision fields run from offset 58 to 65.
            this.manufacturerID = rawData[offset];
            offset += 1;

            this.manufacturerDeviceTypeCode = rawData[offset];
            offset += 1;

            this.numberofPreamblesRequired = rawData[offset];
            offset += 1;

            this.universalCommandRevision = rawData[offset];
            offset += 1;

            this.transmitterSpecificCommandRevision = rawData[offset];
            offset += 1;

            this.softwareRevision = rawData[offset];
            offset += 1;

            this.hardwareRevision = rawData[offset];
            offset += 1;

            this.deviceFunctionFlags = rawData[offset];
            offset += 1;           

            // Two four-byte unsigned integers sit at offsets 66 and 70, then three sensor floats
            // at 74, 78 and 82.
            this.deviceIDNumber = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.sensorSerialNumber = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.sensorUpperLimit = BitConverter.ToSingle(rawData, offset);
            offset += 4;

            this.sensorLowerLimit = BitConverter.ToSingle(rawData, offset);
            offset += 4;

            this.sensorMinimumSpan = BitConverter.ToSingle(rawData, offset);
            offset += 4;


            // Tag
            byte[] tagRaw = ArrayHelper.ArraySubset(rawData, offset, 8);
            // ASCII decoding turns any byte above 0x7F into '?', and Trim removes only leading and
            // trailing whitespace. The eight tag bytes occupy offsets 86 to 93.
            string tagString = Encoding.ASCII.GetString(tagRaw).Trim();
            this.tag = tagString;
            offset += 8;

            // descriptor
            byte[] descriptorRaw = ArrayHelper.ArraySubset(rawData, offset, 16);
            // The same decoding applies to the sixteen descriptor bytes at offsets 94 to 109.
            string descriptorString = Encoding.ASCII.GetString(descriptorRaw).Trim();
            this.descriptor = descriptorString;
            offset += 16;

            // The date bytes are day at offset 110, month at 111 and a year counted from 1900 at
            // 112. For example, a year byte of 105 gives 2005.
            int day = rawData[offset];
            int month = rawData[offset + 1];
            int year = rawData[offset + 2] + 1900;
            
            // Any year below 2000 is raised to 2000, so a year byte of 99 (1999) or 0 (1900) both
            // become 2000. Day and month pass through unchanged.
            if (year < 2000)
            {
                year = 2000;
            }

            this.date = NumberHelper.ConvertToDateTime(year, month, day, 0);
            // Advances four bytes although only three are read, so offset 113 is skipped and the
            // message flags start at 114.
            offset += 4;

            // Thirty-two flags are read from four bytes, offsets 114 to 117, leaving the offset at
            // 118, the required minimum length.
            this.advMsgStatus = NumberHelper.GetBooleanArray(rawData, offset, 32);
            offset += 4;            
            
            
            return true;
        }
    }
}
