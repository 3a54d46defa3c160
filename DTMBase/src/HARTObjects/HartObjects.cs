/*
 * Converts fixed-size byte blocks to and from typed fields for two record kinds: a 40-byte block
 * of ten unsigned 32-bit counters, and a 32-byte block of seven floats followed by four unit-code
 * bytes. Each class keeps its bytes in RawData. Decode reads fields from RawData at running
 * offsets. For the process-value record, Encode builds a fresh block from the fields. Byte order
 * follows BitConverter, so it is the host machine's order. RawData must be assigned, by the caller
 * or by Encode, before Decode is called.
 */
using System;
using System.Text;

namespace DTMBase.HARTObjects
{
    /// <summary>
    /// Holds ten unsigned 32-bit counters, declared in the same order that Decode reads them, four
    /// bytes apiece.
    /// </summary>
    public class HartPointObjectHartStats
    {


        /// <summary>
        /// Source bytes for Decode; this class only reads from the array and never replaces it.
        /// </summary>
        private Byte[] rawData;

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        private UInt32 hARTTxCount;

        public UInt32 HARTTxCount
        {
            get { return hARTTxCount; }
            set { hARTTxCount = value; }
        }

        private UInt32 hARTRxCount;

        public UInt32 HARTRxCount
        {
            get { return hARTRxCount; }
            set { hARTRxCount = value; }
        }

        private UInt32 communicationErrors;

        public UInt32 CommunicationErrors
        {
            get { return communicationErrors; }
            set { communicationErrors = value; }
        }

        private UInt32 commandErrors;

        public UInt32 CommandErrors
        {
            get { return commandErrors; }
            set { commandErrors = value; }
        }

        private UInt32 timeOutErrors;

        public UInt32 TimeOutErrors
        {
            get { return timeOutErrors; }
            set { timeOutErrors = value; }
        }

        private UInt32 relayMessageRxCount;

        public UInt32 RelayMessageRxCount
        {
            get { return relayMessageRxCount; }
            set { relayMessageRxCount = value; }
        }

        private UInt32 relayMessageTxCount;

        public UInt32 RelayMessageTxCount
        {
            get { return relayMessageTxCount; }
            set { relayMessageTxCount = value; }
        }

        private UInt32 advDiagReadSuccess;

        public UInt32 AdvDiagReadSuccess
        {
            get { return advDiagReadSuccess; }
            set { advDiagReadSuccess = value; }
        }

        private UInt32 advDiagReadFailed;

        public UInt32 AdvDiagReadFailed
        {
            get { return advDiagReadFailed; }
            set { advDiagReadFailed = value; }
        }

        private UInt32 advDiagReadTimeout;

        public UInt32 AdvDiagReadTimeout
        {
            get { return advDiagReadTimeout; }
            set { advDiagReadTimeout = value; }
        }

        /// <summary>
        /// Zeroes every counter; RawData stays null until a caller assigns it.
        /// </summary>
        public HartPointObjectHartStats()
        {
            hARTTxCount = 0;
            hARTRxCount = 0;
            communicationErrors = 0;
            commandErrors = 0;
            timeOutErrors = 0;
            relayMessageRxCount = 0;
            relayMessageTxCount = 0;
            advDiagReadSuccess = 0;
            advDiagReadFailed = 0;
            advDiagReadTimeout = 0;
        }

        /// <summary>
        /// Reads the ten counters in sequence from offset 0, advancing four bytes each time, so
        /// offsets run 0, 4, 8 up to 36. Returns false and leaves every field unchanged when fewer
        /// than 40 bytes are present; any bytes past 40 are ignored.
        /// </summary>
        public bool Decode()
        {
            // Ten UInt32 values need exactly 40 bytes, so this one check covers every read below
            // and none can run past the end.
            if (rawData.Length < 40)
                return false;

            int counter = 0;

            // The first counter comes from bytes 0 to 3, and each read then moves counter four
            // bytes on.
            hARTTxCount = BitConverter.ToUInt32(rawData, counter); counter += sizeof(UInt32);
            hARTRxCount = BitConverter.ToUInt32(rawData, counter); counter += sizeof(UInt32);
            communicationErrors = BitConverter.ToUInt32(rawData, counter); counter += sizeof(UInt32);
            commandErrors = BitConverter.ToUInt32(rawData, counter); counter += sizeof(UInt32);
            timeOutErrors = BitConverter.ToUInt32(rawData, counter); counter += sizeof(UInt32);
            relayMessageRxCount = BitConverter.ToUInt32(rawData, counter); counter += sizeof(UInt32);
            relayMessageTxCount = BitConverter.ToUInt32(rawData, counter); counter += sizeof(UInt32);
            advDiagReadSuccess = BitConverter.ToUInt32(rawData, counter); counter += sizeof(UInt32);
            advDiagReadFailed = BitConverter.ToUInt32(rawData, counter); counter += sizeof(UInt32);
            // The last counter starts at offset 36 and ends at byte 40, which is the minimum
            // length checked above.
            advDiagReadTimeout = BitConverter.ToUInt32(rawData, counter); counter += sizeof(UInt32);

            return true;
        }
    }



    /// <summary>
    /// Used to read the process values of the device.
    /// </summary>
    public class HartPointObjectProcessValue
    {
        /// <summary>
        /// Bytes shared by Encode and Decode: Encode overwrites the field with a new 32-byte array,
        /// and Decode reads whatever array is present.
        /// </summary>
        private Byte[] rawData;

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        private Single rawCurrent;

        public float RawCurrent
        {
            get { return rawCurrent; }
            set { rawCurrent = value; }
        }

        private Single scaledValue;

        public float ScaledValue
        {
            get { return scaledValue; }
            set { scaledValue = value; }
        }

        private Single digitalCurrent;

        public float DigitalCurrent
        {
            get { return digitalCurrent; }
            set { digitalCurrent = value; }
        }

        private Single pV;

        public float PV
        {
            get { return pV; }
            set { pV = value; }
        }

        private Single sV;

        public float SV
        {
            get { return sV; }
            set { sV = value; }
        }

        private Single tV;

        public float TV
        {
            get { return tV; }
            set { tV = value; }
        }

        private Single fV;

        public float FV
        {
            get { return fV; }
            set { fV = value; }
        }


        /// <summary>
        /// Each unit code is a single byte stored after the seven floats, one per value from PV
        /// through FV in that order.
        /// </summary>
        private Byte pVUnitsCode;

        public byte PVUnitsCode
        {
            get { return pVUnitsCode; }
            set { pVUnitsCode = value; }
        }

        private Byte sVUnitsCode;

        public byte SVUnitsCode
        {
            get { return sVUnitsCode; }
            set { sVUnitsCode = value; }
        }

        private Byte tVUnitsCode;

        public byte TVUnitsCode
        {
            get { return tVUnitsCode; }
            set { tVUnitsCode = value; }
        }

        private Byte fVUnitsCode;

        public byte FVUnitsCode
        {
            get { return fVUnitsCode; }
            set { fVUnitsCode = value; }
        }

        public HartPointObjectProcessValue()
        {
            rawCurrent = 0;
            scaledValue = 0;
            digitalCurrent = 0;
            pV = 0;
            sV = 0;
            tV = 0;
            fV = 0;
            pVUnitsCode = 0;
            sVUnitsCode = 0;
            tVUnitsCode = 0;
            fVUnitsCode = 0;
        }

        /// <summary>
        /// Lays the fields out at the same offsets that Decode reads. The seven floats go at
        /// offsets 0, 4 and so on up to 24, then the four unit codes at 28, 29, 30 and 31, filling
        /// exactly 32 bytes. Encoding and then decoding the same object therefore gives back the
        /// same values.
        /// </summary>
        public void Encode()
        {
            int counter = 0;
            // The size is 7 × 4 + 4 = 32, so every byte of the block is written.
            Byte[] writedata = new Byte[32];

            // GetBytes on a Single gives four bytes in host order, which are copied at the current
            // offset before the offset advances.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.rawCurrent), 0, writedata, counter, 4); counter += sizeof(Single);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.scaledValue), 0, writedata, counter, 4); counter += sizeof(Single);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.digitalCurrent), 0, writedata, counter, 4); counter += sizeof(Single);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.pV), 0, writedata, counter, 4); counter += sizeof(Single);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.sV), 0, writedata, counter, 4); counter += sizeof(Single);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.tV), 0, writedata, counter, 4); counter += sizeof(Single);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.fV), 0, writedata, counter, 4); counter += sizeof(Single);
            // Here counter is 28, right after the seven four-byte floats.
            writedata[counter] = this.pVUnitsCode; counter++;
            writedata[counter] = this.sVUnitsCode; counter++;
            writedata[counter] = this.tVUnitsCode; counter++;
            writedata[counter] = this.fVUnitsCode; counter++;
            
            // The previous RawData array is replaced, not changed in place, so a caller holding
            // the old array still sees the old bytes.
            this.rawData = writedata;
        }

        /// <summary>
        /// Mirrors Encode: reads seven floats from offsets 0 through 24, then four unit bytes from
        /// offsets 28 through 31. When fewer than 32 bytes are present it returns false without
        /// changing any field.
        /// </summary>
        public bool Decode()
        {
            // Thirty-two bytes is the full record, so one length check covers all eleven reads.
            if (rawData.Length < 32)
                return false;

            int counter = 0;

            rawCurrent = BitConverter.ToSingle(rawData, counter); counter += sizeof(Single);
            scaledValue = BitConverter.ToSingle(rawData, counter); counter += sizeof(Single);
            digitalCurrent = BitConverter.ToSingle(rawData, counter); counter += sizeof(Single);
            pV = BitConverter.ToSingle(rawData, counter); counter += sizeof(Single);
            sV = BitConverter.ToSingle(rawData, counter); counter += sizeof(Single);
            tV = BitConverter.ToSingle(rawData, counter); counter += sizeof(Single);
            fV = BitConverter.ToSingle(rawData, counter); counter += sizeof(Single);

            // Counter is 28 here, and the four single-byte reads end exactly at offset 32.
            pVUnitsCode = rawData[counter]; counter++;
            sVUnitsCode = rawData[counter]; counter++;
            tVUnitsCode = rawData[counter]; counter++;
            fVUnitsCode = rawData[counter]; counter++;

            return true;
        }


    }


}
