using System;
using Utilities;
using System.Runtime.CompilerServices;

namespace LORBETO.CIP
{
    /// <summary>
    /// This class represents an Unconnected_Send request. This is used to package
    /// a CIP command to an endpoint.
    /// </summary>
    public class UnconnectedSendRequest
    {
        private byte[] rawData;
        private byte priority;
        private byte timeOut;
        private byte[] data;
        private EPath path;

        public byte[] RawData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (rawData); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { rawData = value; }
        }
 
        public byte Priority
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (priority); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { priority = value; }
        }
 
        public byte TimeOut
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (timeOut); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { timeOut = value; }
        }
 
        public byte[] Data
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (data); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { data = value; }
        }
 
        public EPath Path
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (path); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { path = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnconnectedSendRequest()
        {
            priority = 0;
            timeOut = 0;
            data = new byte[0];
            path = new EPath();
        }

        /// <summary>
        /// Method to generate raw data bytes for the Unconnected Send Request
        /// structure based on the supplied data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Encode()
        {
            byte[] tData;

            /* Construct a new path with the Connection Manager */
            EPath cmPath = new EPath();
            cmPath.AppendLogicalSegment(EPath.EPathLogicalType.ClassID, 0x0006); // Connection Manager
            cmPath.AppendLogicalSegment(EPath.EPathLogicalType.InstanceID, 0x0001);

            int offset = 0;
            // Fixed part is 6 bytes: service, path size, priority, timeout and a two-byte data
            // length, plus the Connection Manager path bytes.
            byte[] buffer = new byte[6 + cmPath.RawData.Length];

            buffer[offset] = (byte)CIPServiceCodes.UnconnectedSend;
            offset++;
            // Path size is given in 16-bit words, so the path bytes must be an even count; for
            // example, 4 path bytes are written as 2.
            buffer[offset] = (byte)(cmPath.RawData.Length / 2); // Connection Manager Path in words.
            offset++;
            System.Buffer.BlockCopy(cmPath.RawData, 0, buffer, offset, cmPath.RawData.Length);
            offset += cmPath.RawData.Length;
            // BitConverter gives a byte's value as a one-byte array, so only that byte is copied.
            System.Buffer.BlockCopy(BitConverter.GetBytes(priority), 0, buffer, offset, 1);
            offset++;
            System.Buffer.BlockCopy(BitConverter.GetBytes(timeOut), 0, buffer, offset, 1);
            offset++;
            // Only the low two bytes of the int length are copied, which holds the length only on
            // a little-endian host and for data up to 65535 bytes. The length is the unpadded
            // count, taken before padding.
            System.Buffer.BlockCopy(BitConverter.GetBytes(data.Length), 0, buffer, offset, 2);

            // tData starts as the same array as data, so the padding step works on the caller's
            // array reference.
            tData = data;

            /* We need to pad the byte array to an even length (16-bit) */
            ArrayHelper.PadArrayToEven(ref tData);
            // Data must come before the route path, and after the length field; moving either step
            // shifts every later offset.
            ArrayHelper.AppendToArray(ref buffer, tData);

            /* Append the EPATH */
            byte[] pathData = new byte[path.RawData.Length + 2];

            // Route path size is a two-byte word count followed by the path bytes; for example, a
            // 6-byte path gets a size of 3.
            System.Buffer.BlockCopy(BitConverter.GetBytes(path.RawData.Length / 2), 0, pathData, 0, 2);
            System.Buffer.BlockCopy(path.RawData, 0, pathData, 2, path.RawData.Length);

            ArrayHelper.AppendToArray(ref buffer, pathData);

            // RawData is replaced only here, after the whole message is built.
            rawData = buffer;
        }

        /// <summary>
        /// Method to decode the raw byte data to properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Decode()
        {
            // rawData must not be null here, or the Length check throws.
            if (rawData.Length == 0)
                return (false);

            /* Too short, clearly a decoding error */
            if (rawData.Length < 12)
                return (false);

            return (false);
        }
    }
}
