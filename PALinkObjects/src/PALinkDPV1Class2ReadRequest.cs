using System;

namespace PALinkObjects
{
    // Implements a PA-Link DPV1 Read request
    // 
    // This structure holds the parameters of a DPV1 read request
    //
    // References:
    // PA-Link System Dynamic-Link Library Manual, D191726EN-A, April 2005, p.305
    public class PALinkDPV1Class2ReadRequest
    {
        private byte[] rawData;
        private uint timeout;
        private byte connectionReference;
        private byte slotNumber;
        private byte index;
        private byte dataLength;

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

        public byte DataLength
        {
            get { return dataLength; }
            set { dataLength = value; }
        }

        public PALinkDPV1Class2ReadRequest()
        {
            // Initialize all of the variables with safe values
            timeout = 0; // Zero means infinite
            connectionReference = 0;
            slotNumber = 0;
            index = 0;
            dataLength = 0;
        }

        // Encodes the class into the rawData byte array
        public void Encode()
        {
            // The frame is a fixed 8 bytes: a 4-byte timeout, then connection reference, slot,
            // index and requested length.
            int index = 0;

            rawData = new byte[8];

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
            rawData[index] = dataLength;
            index += 1;

        }

        // Decodes the rawData into the class properties
        public bool Decode()
        {
            // Decode mirrors Encode, including the host-order timeout, so an encoded request
            // decodes back to the same values.
            if ((rawData.Length < 8))
            {
                return false;
            }
            int index = 0;

            // Timeout
            timeout = BitConverter.ToUInt32(rawData, index);
            index += 4;

            // Connection reference
            connectionReference = rawData[index];
            index += 1;

            // Slot
            slotNumber = rawData[index];
            index += 1;

            // Index
            this.index = rawData[index];
            index += 1;

            // Data Length
            dataLength = rawData[index];
            index += 1;
            
            return true;
        }
    }
}
