/*
 * Decodes an extended device-status block of 28 or more bytes into loop and calibration flags, a
 * nested HART status, and raw status bytes. The caller sets RawData and calls Decode. Byte 0 is
 * split into eight flags. Bytes 1–2 are handed to a new HartPointObjectDeviceHartStatus. The rest
 * is copied into fixed-size arrays and single bytes at running offsets. Two bytes after offset 28
 * give the burst-mode flag when present.
 */
using System;
using Utilities;

namespace DTMBase.HARTObjects
{
    public class HartPointObjectDeviceStatus
    {
        private byte[] rawData;
        private bool loopFault;
        private bool currentUnderrange;
        private bool currentOverrange;
        private bool loopShorted;
        private bool calibrationBusy;
        private bool calibrationFailed;
        private bool hartCommsFault;
        private bool relayMessageInhibit;
        /// <summary>
        /// Replaced by a fresh instance on every Decode, so a reference a caller kept from before a
        /// decode stops reflecting new data.
        /// </summary>
        private HartPointObjectDeviceHartStatus hartStatus;
        private byte[] deviceSpecificStatus0;
        private ushort operationalModes;
        private byte standardizedStatus0;
        private byte standardizedStatus1;
        private byte analogChannelSaturated;
        private byte standardizedStatus2;
        private byte standardizedStatus3;
        private byte analogChannelFixed;
        private byte[] deviceSpecificStatus1;
        private bool burstModeActive;

        #region Properties

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public bool LoopFault
        {
            get { return loopFault; }
            set { loopFault = value; }
        }

        public bool CurrentUnderrange
        {
            get { return currentUnderrange; }
            set { currentUnderrange = value; }
        }

        public bool CurrentOverrange
        {
            get { return currentOverrange; }
            set { currentOverrange = value; }
        }

        public bool LoopShorted
        {
            get { return loopShorted; }
            set { loopShorted = value; }
        }

        public bool CalibrationBusy
        {
            get { return calibrationBusy; }
            set { calibrationBusy = value; }
        }

        public bool CalibrationFailed
        {
            get { return calibrationFailed; }
            set { calibrationFailed = value; }
        }

        public bool HartCommsFault
        {
            get { return hartCommsFault; }
            set { hartCommsFault = value; }
        }

        public bool RelayMessageInhibit
        {
            get { return relayMessageInhibit; }
            set { relayMessageInhibit = value; }
        }

        public HartPointObjectDeviceHartStatus HartStatus
        {
            get { return hartStatus; }
            set { hartStatus = value; }
        }

        public byte[] DeviceSpecificStatus0
        {
            get { return deviceSpecificStatus0; }
            set { deviceSpecificStatus0 = value; }
        }

        public ushort OperationalModes
        {
            get { return operationalModes; }
            set { operationalModes = value; }
        }

        public byte StandardizedStatus0
        {
            get { return standardizedStatus0; }
            set { standardizedStatus0 = value; }
        }

        public byte StandardizedStatus1
        {
            get { return standardizedStatus1; }
            set { standardizedStatus1 = value; }
        }

        public byte AnalogChannelSaturated
        {
            get { return analogChannelSaturated; }
            set { analogChannelSaturated = value; }
        }

        public byte StandardizedStatus2
        {
            get { return standardizedStatus2; }
            set { standardizedStatus2 = value; }
        }

        public byte StandardizedStatus3
        {
            get { return standardizedStatus3; }
            set { standardizedStatus3 = value; }
        }

        public byte AnalogChannelFixed
        {
            get { return analogChannelFixed; }
            set { analogChannelFixed = value; }
        }

        public byte[] DeviceSpecificStatus1
        {
            get { return deviceSpecificStatus1; }
            set { deviceSpecificStatus1 = value; }
        }

        public bool BurstModeActive
        {
            get { return burstModeActive; }
            set { burstModeActive = value; }
        }

        #endregion

        #region Default Constructor

        /// <summary>
        /// The byte arrays are created at their decode sizes, 6 and 11, so the properties are never
        /// null before the first Decode.
        /// </summary>
        public HartPointObjectDeviceStatus()
        {
            loopFault = false;
            currentUnderrange = false;
            currentOverrange = false;
            loopShorted = false;
            calibrationBusy = false;
            calibrationFailed = false;
            hartCommsFault = false;
            relayMessageInhibit = false;
            hartStatus = new HartPointObjectDeviceHartStatus();
            deviceSpecificStatus0 = new byte[6];
            operationalModes = 0;
            standardizedStatus0 = 0;
            standardizedStatus1 = 0;
            analogChannelSaturated = 0;
            standardizedStatus2 = 0;
            standardizedStatus3 = 0;
            analogChannelFixed = 0;
            deviceSpecificStatus1 = new byte[11];
            burstModeActive = false;
        }

        #endregion

        #region General Methods

        /// <summary>
        /// Offsets read: 0 flags, 1–2 HART status, 3–8 first device-specific block, 9–10
        /// operational modes and 11–16 six single status bytes. 17–27 hold the second
        /// device-specific block and 28–29 the extended bit mask.
        /// </summary>
        public bool Decode()
        {
            // A short buffer leaves every field unchanged. A null RawData throws here.
            if (rawData.Length < 28)
            {
                return false;
            }

            int startIndex = 0;

            //Byte 1
            byte rawFlags = rawData[startIndex];
            startIndex++;
            loopFault = NumberHelper.CheckBitValue(rawFlags, 0);
            currentUnderrange = NumberHelper.CheckBitValue(rawFlags, 1);
            currentOverrange = NumberHelper.CheckBitValue(rawFlags, 2);
            loopShorted = NumberHelper.CheckBitValue(rawFlags, 3);
            calibrationBusy = NumberHelper.CheckBitValue(rawFlags, 4);
            calibrationFailed = NumberHelper.CheckBitValue(rawFlags, 5);
            hartCommsFault = NumberHelper.CheckBitValue(rawFlags, 6);
            relayMessageInhibit = NumberHelper.CheckBitValue(rawFlags, 7);

            // Always gets exactly two bytes, so the nested Decode passes its length check. Its
            // return value is not used.
            hartStatus = new HartPointObjectDeviceHartStatus();
            byte[] bytes = new byte[2];
            Buffer.BlockCopy(rawData, startIndex, bytes, 0, 2);
            hartStatus.RawData = bytes;
            hartStatus.Decode();
            startIndex = startIndex + 2;

            // New arrays are created rather than reused, so arrays a caller got from the
            // properties earlier keep their old contents.
            deviceSpecificStatus0 = new byte[6];
            Buffer.BlockCopy(rawData, startIndex, deviceSpecificStatus0, 0, 6);
            startIndex = startIndex + 6;

            // BitConverter reads in host byte order, which is low byte first on little-endian
            // hosts.
            operationalModes = BitConverter.ToUInt16(rawData, startIndex);
            startIndex = startIndex + 2;

            standardizedStatus0 = rawData[startIndex];
            startIndex++;

            standardizedStatus1 = rawData[startIndex];
            startIndex++;

            analogChannelSaturated = rawData[startIndex];
            startIndex++;

            standardizedStatus2 = rawData[startIndex];
            startIndex++;

            standardizedStatus3 = rawData[startIndex];
            startIndex++;

            analogChannelFixed = rawData[startIndex];
            startIndex++;

            deviceSpecificStatus1 = new byte[11];
            Buffer.BlockCopy(rawData, startIndex, deviceSpecificStatus1, 0, 11);
            startIndex = startIndex + 11;

            // A 28- or 29-byte buffer returns false here after every other field has been decoded.
            // burstModeActive keeps its previous value.
            if (rawData .Length < 30)
            {
                return false;
            }

            ushort extendedFieldBitMask0  = BitConverter.ToUInt16 (rawData,startIndex);
            startIndex = startIndex+2;
            // Only bit 0 of the extended mask is read.
            burstModeActive = NumberHelper.CheckBitValue(extendedFieldBitMask0, 0);       

            return true;
        }

        #endregion
    }
}
