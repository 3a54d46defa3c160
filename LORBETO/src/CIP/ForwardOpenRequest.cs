using System;
using LORBETO.CIP;

namespace LORBETO.CIP
{
    /// <summary>
    /// Holds a connection-open request and turns it into bytes or back. Encode writes a service
    /// header and target path in front of the fields, while Decode expects the buffer to start at
    /// the priority byte, so the two do not round-trip.
    /// </summary>
    public class ForwardOpenRequest
    {
        private byte[] rawData;

        private byte priority;
        private byte timeOut;
        private uint oTConnectionID;
        private uint tOConnectionID;
        private ushort connectionSerialNumber;
        private ushort originatorVendorID;
        private uint originatorSerialNumber;
        private byte connectionTimeoutMultiplier;
        private byte reserved1;
        private byte reserved2;
        private byte reserved3;
        private uint oTRPI;
        private ushort oTNetworkConnectionParameters;
        private uint tORPI;
        private ushort tONetworkConnectionParameters;
        private byte transportClassAndTrigger;
        private byte connectionPathSize;
        private EPath connectionPath;

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public byte Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        public byte TimeOut
        {
            get { return timeOut; }
            set { timeOut = value; }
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

        public byte ConnectionTimeoutMultiplier
        {
            get { return connectionTimeoutMultiplier; }
            set { connectionTimeoutMultiplier = value; }
        }

        public byte Reserved1
        {
            get { return reserved1; }
            set { reserved1 = value; }
        }

        public byte Reserved2
        {
            get { return reserved2; }
            set { reserved2 = value; }
        }

        public byte Reserved3
        {
            get { return reserved3; }
            set { reserved3 = value; }
        }

        public uint OTRPI
        {
            get { return oTRPI; }
            set { oTRPI = value; }
        }

        public ushort OTNetworkConnectionParameters
        {
            get { return oTNetworkConnectionParameters; }
            set { oTNetworkConnectionParameters = value; }
        }

        public uint TORPI
        {
            get { return tORPI; }
            set { tORPI = value; }
        }

        public ushort TONetworkConnectionParameters
        {
            get { return tONetworkConnectionParameters; }
            set { tONetworkConnectionParameters = value; }
        }

        public byte TransportClassAndTrigger
        {
            get { return transportClassAndTrigger; }
            set { transportClassAndTrigger = value; }
        }

        public byte ConnectionPathSize
        {
            get { return connectionPathSize; }
            set { connectionPathSize = value; }
        }

        public EPath ConnectionPath
        {
            get { return connectionPath; }
            set { connectionPath = value; }
        }

        public ForwardOpenRequest()
        {
            priority = 0;
            timeOut = 0;
            oTConnectionID = 0;
            tOConnectionID = 0;
            connectionSerialNumber = 0;
            originatorVendorID = 0;
            originatorSerialNumber = 0;
            connectionTimeoutMultiplier = 0;
            reserved1 = 0;
            reserved2 = 0;
            reserved3 = 0;
            oTRPI = 0;
            oTNetworkConnectionParameters = 0;
            tORPI = 0;
            tONetworkConnectionParameters = 0;
            transportClassAndTrigger = 0;
            connectionPathSize = 0;
            connectionPath = new EPath();
        }

        public void Encode()
        {
            const byte ForwardOpenService = 0x54;

            // Generate the connection path
            EPath path = new EPath();
            path.PackingType = EPath.EPathPackingType.Padded;
            path.AppendLogicalSegment(EPath.EPathLogicalType.ClassID, 6);
            path.AppendLogicalSegment(EPath.EPathLogicalType.InstanceID, 1);

            int count = 0;

            // 38 counts the service byte, the path-size byte and the 36 bytes of fixed fields
            // written below. Adding a field means changing this constant too.
            byte[] raw = new byte[38 + path.RawData.Length + connectionPath.RawData.Length];

            raw[0] = ForwardOpenService;
            count++;

            // Path sizes on the wire are counted in 16-bit words, so a padded path of 4 bytes is
            // written as 2.
            raw[1] = (byte)(path.RawData.Length / 2);
            count++;

            Buffer.BlockCopy(path.RawData, 0, raw, count, path.RawData.Length);
            count += path.RawData.Length;

            // Single-byte fields are widened to short and only the first byte is copied. That byte
            // is the value only on little-endian hosts, where BitConverter puts the low byte
            // first.
            Buffer.BlockCopy(BitConverter.GetBytes((short)priority), 0, raw, count, 1);
            count++;

            Buffer.BlockCopy(BitConverter.GetBytes((short)timeOut), 0, raw, count, 1);
            count++;

            // Multi-byte fields are copied in host byte order. The message layout matches only
            // where BitConverter.IsLittleEndian is true.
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

            Buffer.BlockCopy(BitConverter.GetBytes((short)connectionTimeoutMultiplier), 0, raw, count, 1);
            count++;

            Buffer.BlockCopy(BitConverter.GetBytes((short)reserved1), 0, raw, count, 1);
            count++;

            Buffer.BlockCopy(BitConverter.GetBytes((short)reserved2), 0, raw, count, 1);
            count++;

            Buffer.BlockCopy(BitConverter.GetBytes((short)reserved3), 0, raw, count, 1);
            count++;

            Buffer.BlockCopy(BitConverter.GetBytes(oTRPI), 0, raw, count, 4);
            count += 4;

            Buffer.BlockCopy(BitConverter.GetBytes(oTNetworkConnectionParameters), 0, raw, count, 2);
            count += 2;

            Buffer.BlockCopy(BitConverter.GetBytes(tORPI), 0, raw, count, 4);
            count += 4;

            Buffer.BlockCopy(BitConverter.GetBytes(tONetworkConnectionParameters), 0, raw, count, 2);
            count += 2;

            Buffer.BlockCopy(BitConverter.GetBytes((short)transportClassAndTrigger), 0, raw, count, 1);
            count++;

            // ConnectionPathSize: in words
            connectionPathSize = (byte)(connectionPath.RawData.Length / 2);

            Buffer.BlockCopy(BitConverter.GetBytes((short)connectionPathSize), 0, raw, count, 1);
            count++;

            // The whole connection path fills the end of the buffer, so raw is full after this
            // copy.
            Buffer.BlockCopy(connectionPath.RawData, 0, raw, count, connectionPath.RawData.Length);
            count++;

            rawData = raw;
        }

        /// <summary>
        /// Reads the fixed fields from the start of RawData, with no service or path header. The
        /// connection path bytes are not read, so ConnectionPath keeps its old value. RawData must
        /// be set first, or a null buffer throws.
        /// </summary>
        public bool Decode()
        {
            // The fields read below span 36 bytes, so 37 is enough to read them all.
            if (rawData.Length < 37)
            {
                return false;
            }

            int count = 0;

            priority = rawData[count];
            count++;

            timeOut = rawData[count];
            count++;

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

            connectionTimeoutMultiplier = rawData[count];
            count++;

            reserved1 = rawData[count];
            count++;

            reserved2 = rawData[count];
            count++;

            reserved3 = rawData[count];
            count++;

            oTRPI = BitConverter.ToUInt32(rawData, count);
            count += 4;

            oTNetworkConnectionParameters = BitConverter.ToUInt16(rawData, count);
            count += 2;

            tORPI = BitConverter.ToUInt32(rawData, count);
            count += 4;

            tONetworkConnectionParameters = BitConverter.ToUInt16(rawData, count);
            count += 2;

            transportClassAndTrigger = rawData[count];
            count++;

            // This is the stated size in words. It is not checked against the bytes that follow.
            connectionPathSize = rawData[count];
            count++;

            count++;

            return true;
        }
    }
}
