using System;

namespace PALinkObjects
{
    // Implements a PA-Link DPV1 Read response
    // 
    // Holds the response from an asynchronous read request
    //
    // References:
    // PA-Link System Dynamic-Link Library Manual, D191726EN-A, April 2005, p.311
    public class PALinkDPV1ReadReply
    {
        private byte[] rawData;
        private byte status;
        private uint extendedStatus;
        private byte[] data;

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

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        public PALinkDPV1ReadReply()
        {
            // Initialize all of the variables with safe values
            status = 0;
            extendedStatus = 0;
            data = new byte[0];
        }

        // Decodes the rawData into the class properties
        public bool Decode()
        {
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

            // Response Length
            int responseLength = rawData[index];
            index += 1;

            // Unlike the class 2 read response, there is no skipped byte between the length and
            // the data.
            if ((rawData.Length < (index + responseLength)))
            {
                data = new byte[0];
                return false;
            }

            // Copy the response data
            data = new byte[responseLength];
            Buffer.BlockCopy(rawData, index, data, 0, responseLength);
            index += responseLength;

            return true;
        }
    }
}
