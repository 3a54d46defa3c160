using System;

namespace PALinkObjects
{
    // Implements a PA-Link DPV1 Write request
    // 
    // This structure holds the request for the Write
    //
    // References:
    // PA-Link System Dynamic-Link Library Manual, D191726EN-A, April 2005, p.306
    public class PALinkDPV1Class2WriteRequest
    {
        private byte[] rawData;
        private uint timeout;
        private byte connectionReference;
        private byte slotNumber;
        private byte index;
        private byte[] data;

        // The raw byte array that builds this Message
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public uint Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        public byte ConnectionReference
        {
            get { return connectionReference; }
            set { connectionReference = value; }
        }

        public byte SlotNumber
        {
            get { return slotNumber; }
            set { slotNumber = value; }
        }

        public byte Index
        {
            get { return index; }
            set { index = value; }
        }

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        public PALinkDPV1Class2WriteRequest()
        {
            // Initialize all of the variables with safe values
            timeout = 0; // Zero means infinite
            connectionReference = 0;
            slotNumber = 0;
            index = 0;
            data = new byte[0];
        }

        // Encodes the class into the rawData byte array
        public void Encode()
        {
            int index = 0;

            // The length field is one byte, so data longer than 255 bytes wraps in the length
            // field. For example, 300 bytes is written as 44 while all 300 are still copied.
            rawData = new byte[8 + data.Length];

            // Timeout
            Buffer.BlockCopy(BitConverter.GetBytes(timeout), 0, rawData, index, 4);
            index += 4;

            // Connection Reference
            rawData[index] = connectionReference;
            index += 1;

            // Slot Number
            rawData[index] = slotNumber;
            index += 1;

            // Index
            rawData[index] = this.index;
            index += 1;

            // Data Length
            rawData[index] = (byte)data.Length;
            index += 1;

            // Copy the write data
            Buffer.BlockCopy(data, 0, rawData, index, data.Length);
            index += data.Length;
        }
    }
}
