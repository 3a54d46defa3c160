/*
 * Packs the device-identity and sensor data fields into a byte array and unpacks them again.
 * Encode always writes a 54-byte buffer into RawData. Decode reads a received RawData of at least
 * 57 bytes, field by field at running offsets. Multi-byte numbers go through BitConverter, so they
 * follow the host's byte order. The tag and descriptor are fixed-width ASCII. The date is stored
 * as day, month, and year minus 1900, and Decode raises any year before 2000 to 2000.
 */
using System;
using System.Text;
using Utilities;

namespace DTMBase.HARTObjects
{
    public class HartPointObjectDeviceInfo
    {
        private byte[] rawData;

        private byte manufacturerID;

        private byte manufacturerDeviceTypeCode;
        private byte numberofPreabmlesRequired;
        private byte universalCommandRevision;
        private byte transmitterSpecificCommandRevision;
        private byte softwareRevision;
        private byte hardwareRevision;
        private byte deviceFunctionFlags;
        private uint deviceIDNumber;
        private uint sensorSerialNumber;
        private byte unitsCodeForSensor;
        private float sensorUpperLimit;
        private float sensorLowerLimit;
        private float sensorMinimumSpan;
        private string tag;
        private string descriptor;
        /// <summary>
        /// Defaults to 1900-01-01, which Encode writes as day 1, month 1 and year byte 0.
        /// </summary>
        private DateTime date;

        #region Properties

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public byte ManufacturerID
        {
            get { return manufacturerID; }
            set { manufacturerID = value; }
        }

        public byte ManufacturerDeviceTypeCode
        {
            get { return manufacturerDeviceTypeCode; }
            set { manufacturerDeviceTypeCode = value; }
        }

        public byte NumberofPreabmlesRequired
        {
            get { return numberofPreabmlesRequired; }
            set { numberofPreabmlesRequired = value; }
        }

        public byte UniversalCommandRevision
        {
            get { return universalCommandRevision; }
            set { universalCommandRevision = value; }
        }

        public byte TransmitterSpecificCommandRevision
        {
            get { return transmitterSpecificCommandRevision; }
            set { transmitterSpecificCommandRevision = value; }
        }

        public byte SoftwareRevision
        {
            get { return softwareRevision; }
            set { softwareRevision = value; }
        }

        public byte HardwareRevision
        {
            get { return hardwareRevision; }
            set { hardwareRevision = value; }
        }

        public byte DeviceFunctionFlags
        {
            get { return deviceFunctionFlags; }
            set { deviceFunctionFlags = value; }
        }

        public uint DeviceIDNumber
        {
            get { return deviceIDNumber; }
            set { deviceIDNumber = value; }
        }

        public uint SensorSerialNumber
        {
            get { return sensorSerialNumber; }
            set { sensorSerialNumber = value; }
        }

        public byte UnitsCodeForSensor
        {
            get { return unitsCodeForSensor; }
            set { unitsCodeForSensor = value; }
        }

        public float SensorUpperLimit
        {
            get { return sensorUpperLimit; }
            set { sensorUpperLimit = value; }
        }

        public float SensorLowerLimit
        {
            get { return sensorLowerLimit; }
            set { sensorLowerLimit = value; }
        }

        public float SensorMinimumSpan
        {
            get { return sensorMinimumSpan; }
            set { sensorMinimumSpan = value; }
        }

        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public string Descriptor
        {
            get { return descriptor; }
            set { descriptor = value; }
        }

        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

        #endregion

        #region Default Constructor

        public HartPointObjectDeviceInfo()
        {
            manufacturerID = 0;
            manufacturerDeviceTypeCode = 0;
            numberofPreabmlesRequired = 0;
            universalCommandRevision = 0;
            transmitterSpecificCommandRevision = 0;
            softwareRevision = 0;
            hardwareRevision = 0;
            deviceFunctionFlags = 0;
            deviceIDNumber = 0;
            sensorSerialNumber = 0;
            unitsCodeForSensor = 0;
            sensorUpperLimit = 0;
            sensorLowerLimit = 0;
            sensorMinimumSpan = 0;
            tag = "";
            descriptor = "";
            date = new DateTime(1900, 1, 1);
        }

        #endregion

        #region General Methods

        /// <summary>
        /// Layout in the result: offsets 0–7 hold the eight single-byte fields. 8–10 hold the
        /// device ID, 11–13 the serial number and 14 the units code. 15–18, 19–22 and 23–26 hold
        /// the upper limit, lower limit and minimum span. 27–34 hold the tag, 35–50 the descriptor,
        /// and 51–53 the day, month and year byte.
        /// </summary>
        public void Encode()
        {
            int startIndex  = 0;
            byte[] encodedData = new byte[54];

            // Widens the byte to short and copies one byte of it. On a little-endian host that
            // first byte is the original value.
            Buffer.BlockCopy(BitConverter.GetBytes((short)manufacturerID), 0, encodedData, startIndex, 1);
            startIndex++;
            Buffer.BlockCopy(BitConverter.GetBytes((short)manufacturerDeviceTypeCode), 0, encodedData, startIndex, 1);
            startIndex++;
            Buffer.BlockCopy(BitConverter.GetBytes((short)numberofPreabmlesRequired), 0, encodedData, startIndex, 1);
            startIndex++;
            Buffer.BlockCopy(BitConverter.GetBytes((short)universalCommandRevision), 0, encodedData, startIndex, 1);
            startIndex++;
            Buffer.BlockCopy(BitConverter.GetBytes((short)transmitterSpecificCommandRevision), 0, encodedData, startIndex, 1);
            startIndex++;
            Buffer.BlockCopy(BitConverter.GetBytes((short)softwareRevision), 0, encodedData, startIndex, 1);
            startIndex++;
            Buffer.BlockCopy(BitConverter.GetBytes((short)hardwareRevision), 0, encodedData, startIndex, 1);
            startIndex++;
            Buffer.BlockCopy(BitConverter.GetBytes((short)deviceFunctionFlags), 0, encodedData, startIndex, 1);
            startIndex++;
  
            // Copies the first three of the four uint bytes. On a little-endian host these are the
            // low 24 bits, so an ID above 0xFFFFFF loses its top byte.
            Buffer.BlockCopy(BitConverter.GetBytes(deviceIDNumber), 0, encodedData, startIndex, 3);
            startIndex = startIndex + 3;

            Buffer.BlockCopy(BitConverter.GetBytes(sensorSerialNumber), 0, encodedData, startIndex, 3);
            startIndex = startIndex + 3;

            Buffer.BlockCopy(BitConverter.GetBytes((short)unitsCodeForSensor), 0, encodedData, startIndex, 1);
            startIndex++;

            Buffer.BlockCopy(BitConverter.GetBytes(sensorUpperLimit), 0, encodedData, startIndex, 4);
            startIndex = startIndex + 4;

            Buffer.BlockCopy(BitConverter.GetBytes(sensorLowerLimit), 0, encodedData, startIndex, 4);
            startIndex = startIndex + 4;

            Buffer.BlockCopy(BitConverter.GetBytes(sensorMinimumSpan), 0, encodedData, startIndex, 4);
            startIndex = startIndex + 4;

            // The shortened tag is written back to the field, so calling Encode changes what the
            // Tag property returns afterwards. The descriptor below is treated the same way at 16
            // characters.
            if (tag.Length > 8)
            {
                tag = tag.Substring(0, 8);
            }

            // Encoding.ASCII turns non-ASCII characters into '?'. A tag shorter than 8 leaves the
            // remaining slots zero from the new array, and the offset still moves by 8.
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(tag);
            Buffer.BlockCopy(bytes, 0, encodedData, startIndex, bytes.Length);
            startIndex = startIndex + 8;

            if (descriptor.Length > 16)
            {
                descriptor = descriptor.Substring(0, 16);
            }

            byte[] bytes2 = System.Text.Encoding.ASCII.GetBytes(descriptor);
            Buffer.BlockCopy(bytes2, 0, encodedData, startIndex, bytes2.Length);
            startIndex = startIndex + 16;

            encodedData[startIndex] = (byte)date.Day;
            startIndex++;

            encodedData[startIndex] = (byte)date.Month;
            startIndex++;

            // The byte cast keeps only the low 8 bits, so 2024 gives 124. Years outside 1900–2155
            // wrap.
            encodedData[startIndex] = (byte)(date.Year - 1900);
            startIndex++;

            rawData = encodedData;
        }

        /// <summary>
        /// The offsets depend on the length. With exactly 57 bytes they match Encode's layout, and
        /// the date sits at 51–53. With more than 57 bytes, one byte after the device ID is
        /// skipped, so every later field moves up by one and the date sits at 52–54. A null RawData
        /// throws on the length check.
        /// </summary>
        public bool Decode()
        {
            // Nothing is changed when the buffer is short. Later returns of false can leave fields
            // partly updated.
            if (rawData.Length < 57)
            {
                return false;
            }

            int startIndex = 0;
           
            manufacturerID = rawData[startIndex];
            startIndex++;
            manufacturerDeviceTypeCode = rawData[startIndex];
            startIndex++;
            numberofPreabmlesRequired = rawData[startIndex];
            startIndex++;
            universalCommandRevision = rawData[startIndex];
            startIndex++;
            transmitterSpecificCommandRevision = rawData[startIndex];
            startIndex++;
            softwareRevision = rawData[startIndex];
            startIndex++;
            hardwareRevision = rawData[startIndex];
            startIndex++;
            deviceFunctionFlags = rawData[startIndex];
            startIndex++;
            // The three ID bytes go into the low end of a zeroed 4-byte buffer so ToUInt32 can
            // read them. The top byte stays 0, so the result is below 2^24 on a little-endian
            // host.
            byte[] deviceIDBytes = new byte[4];
            Buffer.BlockCopy(rawData, startIndex, deviceIDBytes, 0, 3);
            deviceIDNumber = BitConverter.ToUInt32(deviceIDBytes, 0);
            startIndex = startIndex + 3;

            // Skips one byte between the device ID and the serial number when the response is
            // longer than 57 bytes.
            if (rawData .Length > 57)
            {
                startIndex++;
            }

            byte[] sensorSerialNumberBytes = new byte[4];
            Buffer.BlockCopy(rawData, startIndex, sensorSerialNumberBytes, 0, 3);
            sensorSerialNumber  = BitConverter.ToUInt32 (sensorSerialNumberBytes, 0);
            startIndex = startIndex + 3;
            unitsCodeForSensor = rawData [startIndex];
            startIndex++;
            sensorUpperLimit = BitConverter.ToSingle (rawData, startIndex);
            startIndex = startIndex + 4;
            sensorLowerLimit = BitConverter.ToSingle (rawData,startIndex);
            startIndex = startIndex + 4;
            sensorMinimumSpan = BitConverter.ToSingle(rawData, startIndex);
            startIndex = startIndex + 4;
            byte[] tagbytes = new byte[8];
            Buffer.BlockCopy(rawData, startIndex, tagbytes, 0, 8);
            // Padding bytes are not trimmed. A 5-character tag padded with zeros decodes to 8
            // characters ending in three '\0'.
            tag = System.Text.Encoding.ASCII.GetString(tagbytes);
            startIndex = startIndex + 8;
            byte[] descriptorbytes = new byte[16];
            Buffer.BlockCopy(rawData, startIndex, descriptorbytes, 0, 16);
            descriptor = System.Text.Encoding.ASCII.GetString(descriptorbytes);
            startIndex = startIndex + 16;

            // Reached after every earlier field has already been overwritten. Returning false here
            // leaves only the date unchanged.
            if (rawData.Length < startIndex + 3)
            {
                return false;
            }

            int day = rawData[startIndex];
            int month = rawData[startIndex + 1];
            int year = rawData[startIndex + 2] + 1900;

            // Year bytes 0–99 map to 1900–1999 and are raised to 2000. For example, byte 124 gives
            // 2024 and byte 5 gives 2000.
            if (year < 2000)
            {
                year = 2000;
            }

            date = NumberHelper.ConvertToDateTime(year, month, day, 0);
            startIndex = startIndex + 3;
    
            return true;
        }

        #endregion
    }
}
