using System;

namespace PALinkObjects
{
    // Implements a PA-Link DPV1 Write response
    // 
    // Holds the response from an asynchronous write request
    //
    // References:
    // PA-Link System Dynamic-Link Library Manual, D191726EN-A, April 2005, p.312
    public class PALinkDPV1WriteReply
    {
        private byte[] rawData;
        private byte status;
        private uint extendedStatus;
        private byte dataLength;

        // The raw byte array that builds this Message
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public byte Status
        {
            get { return status; }
            set { status = value; }
        }

        public uint ExtendedStatus
        {
            get { return extendedStatus; }
            set { extendedStatus = value; }
        }

        public byte DataLength
        {
            get { return dataLength; }
            set { dataLength = value; }
        }

        public PALinkDPV1WriteReply()
        {
            // Initialize all of the variables with safe values
            status = 0;
            extendedStatus = 0;
            dataLength = 0;
        }

        // Decodes the rawData into the class properties
        public bool Decode()
        {
            // These 5 bytes are the whole reply: status, 3 extended-status bytes and the length.
            if ((rawData.Length < 5))
            {
                return false;
            }
            int index = 0;

            // Status
            status = rawData[index];
            index += 1;

            // Extended status(3 bytes)
            byte[] extendedStatusBytes = new byte[4];
            Buffer.BlockCopy(rawData, index, extendedStatusBytes, 0, 3);
            extendedStatus = BitConverter.ToUInt32(extendedStatusBytes, 0);
            index += 3;

            // Data Length
            dataLength = rawData[index];
            index += 1;

            return true;
        }
    }
}
