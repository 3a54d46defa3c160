using System;
using Utilities;


namespace PLX51PBM.CIPObjects
{
    /// <summary>
    /// DP Write Reply
    /// </summary>
    public class PSPBDPV1WriteReply
    {
        private byte[] rawData;

        private byte status;
        private uint extendedStatus;
        private byte dataLength;

        /// <summary>
        /// RawData
        /// </summary>
        public byte[] RawData
        {
            get 
            {
                return rawData;
            }
            set
            {
                rawData = value;
            }          
        }
        
        /// <summary>
        /// Status
        /// </summary>
        public byte Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }          
        }

        /// <summary>
        /// Extended Status
        /// </summary>
        public uint ExtendedStatus
        {
            get
            {
                return extendedStatus;
            }
            set
            {
                extendedStatus = value;
            }
        }
        
        /// <summary>
        /// Data Length
        /// </summary>
        public byte DataLength
        {
            get
            {
                return dataLength;
            }
            set
            {
                dataLength = value;
            }
        }

        /// <summary>
        /// Default Class Constructor
        /// </summary>
        public PSPBDPV1WriteReply()
        {           
            status = 0;
            extendedStatus = 0;
            dataLength = 0;
        }

        /// <summary>
        /// Unpacks the Raw data.
        /// </summary>
        /// <returns>True if the data is Decoded, and False if the Data is invalid.</returns>
        public bool Decode()
        {
            // minimum expected size for packet
            if (rawData.Length < 5)
                return false;

            // Fixed 5-byte layout: byte 0 status, bytes 1-3 extended status, byte 4 data length.
            // Only the length is reported. It is not compared with the buffer, and nothing after
            // byte 4 is read.
            int lcPos = 0;

            // 1 byte integer - status
            status = rawData[lcPos];
            lcPos++;

            // 3 byte integer - extended Status - build into a 4 byte array
            byte[] lcValue = new byte[4];
            // The zero fourth byte limits ExtendedStatus to 0..0xFFFFFF. In host (little-endian)
            // order, 0x01 0x02 0x03 becomes 0x030201.
            Buffer.BlockCopy(rawData, lcPos, lcValue, 0, 3);
            extendedStatus = BitConverter.ToUInt32(lcValue, 0);
            lcPos = lcPos + 3;

            // 1 byte integer - data Length
            dataLength = rawData[lcPos];
            lcPos++;
            
            // True only means at least 5 bytes were present.
            return true;
        }
    }
}
