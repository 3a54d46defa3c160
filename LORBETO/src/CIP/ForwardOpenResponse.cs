using System;
using LORBETO.CIP;

namespace LORBETO.CIP
{
    /// <summary>
    /// Holds a connection-open reply and turns it into bytes or back. The 26-byte fixed part is
    /// followed by an application reply of ApplicationReplySize bytes.
    /// </summary>
    public class ForwardOpenResponse
    {
        private byte[] rawData;

        private uint oTConnectionID;
        private uint tOConnectionID;
        private ushort connectionSerialNumber;
        private ushort originatorVendorID;
        private uint originatorSerialNumber;
        private uint oTAPI;
        private uint tOAPI;
        private byte applicationReplySize;
        private byte reserved;
        private byte[] applicationReply;

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public uint OTConnectionID
        {
            get { return oTConnectionID; }
            set { oTConnectionID = value; }
        }

        public uint TOConnectionID
        {
            get { return tOConnectionID; }
            set { tOConnectionID = value; }
        }

        public ushort ConnectionSerialNumber
        {
            get { return connectionSerialNumber; }
            set { connectionSerialNumber = value; }
        }

        public ushort OriginatorVendorID
        {
            get { return originatorVendorID; }
            set { originatorVendorID = value; }
        }

        public uint OriginatorSerialNumber
        {
            get { return originatorSerialNumber; }
            set { originatorSerialNumber = value; }
        }

        public uint OTAPI
        {
            get { return oTAPI; }
            set { oTAPI = value; }
        }

        public uint TOAPI
        {
            get { return tOAPI; }
            set { tOAPI = value; }
        }

        public byte ApplicationReplySize
        {
            get { return applicationReplySize; }
            set { applicationReplySize = value; }
        }

        public byte Reserved
        {
            get { return reserved; }
            set { reserved = value; }
        }

        public byte[] ApplicationReply
        {
            get { return applicationReply; }
            set { applicationReply = value; }
        }

        public ForwardOpenResponse()
        {
            oTConnectionID = 0;
            tOConnectionID = 0;
            connectionSerialNumber = 0;
            originatorVendorID = 0;
            originatorSerialNumber = 0;
            oTAPI = 0;
            tOAPI = 0;
            applicationReplySize = 0;
            reserved = 0;
            applicationReply = new byte[0];
        }

        public void Encode()
        {
            int count = 0;

            // 26 is the fixed part: five ID and serial fields, two 4-byte API values, then the
            // size byte and the reserved byte.
            byte[] raw = new byte[26 + applicationReply.Length];

            Buffer.BlockCopy(BitConverter.GetBytes(oTConnectionID), 0, raw, count, 4);
            count += 4;

            Buffer.BlockCopy(BitConverter.GetBytes(tOConnectionID), 0, raw, count, 4);
            count += 4;

            Buffer.BlockCopy(BitConverter.GetBytes(connectionSerialNumber), 0, raw, count, 2);
            count += 2;

            Buffer.BlockCopy(BitConverter.GetBytes(originatorVendorID), 0, raw, count, 2);
            count += 2;

            Buffer.BlockCopy(BitConverter.GetBytes(originatorSerialNumber), 0, raw, count, 4);
            count += 4;

            Buffer.BlockCopy(BitConverter.GetBytes(oTAPI), 0, raw, count, 4);
            count += 4;

            Buffer.BlockCopy(BitConverter.GetBytes(tOAPI), 0, raw, count, 4);
            count += 4;

            // The size is taken from the array, not from the property. A reply longer than 255
            // bytes wraps in this byte while all of its bytes are still copied below, so the count
            // and the payload disagree.
            applicationReplySize = (byte)applicationReply.Length;
            Buffer.BlockCopy(BitConverter.GetBytes((short)applicationReplySize), 0, raw, count, 1);
            count++;

            Buffer.BlockCopy(BitConverter.GetBytes((short)reserved), 0, raw, count, 1);
            count++;

            Buffer.BlockCopy(applicationReply, 0, raw, count, applicationReplySize);

            rawData = raw;
        }

        /// <summary>
        /// RawData must be set first. The size byte decides how much reply is copied.
        /// </summary>
        public bool Decode()
        {
            // Only the fixed part is checked here. The trailing reply length comes from the size
            // byte.
            if (rawData.Length < 26)
            {
                return false;
            }

            int count = 0;

            oTConnectionID = BitConverter.ToUInt32(rawData, count);
            count += 4;

            tOConnectionID = BitConverter.ToUInt32(rawData, count);
            count += 4;

            connectionSerialNumber = BitConverter.ToUInt16(rawData, count);
            count += 2;

            originatorVendorID = BitConverter.ToUInt16(rawData, count);
            count += 2;

            originatorSerialNumber = BitConverter.ToUInt32(rawData, count);
            count += 4;

            oTAPI = BitConverter.ToUInt32(rawData, count);
            count += 4;

            tOAPI = BitConverter.ToUInt32(rawData, count);
            count += 4;

            applicationReplySize = rawData[count];
            count++;

            reserved = rawData[count];
            count++;

            // If the size byte claims more bytes than RawData holds, Decode returns false.
            if (rawData.Length - count < applicationReplySize)
            {
                return false;
            }

            applicationReply = new byte[applicationReplySize];

            Buffer.BlockCopy(rawData, count, applicationReply, 0, applicationReplySize);

            count += applicationReplySize;

            return true;
        }
    }
}
