using System;
using Utilities;

namespace PLX51PBM.CIPObjects
{
    /// <summary>
    /// DP Read Reply
    /// </summary>
    public class PSPBDPV1ReadReply
    {
        private byte[] rawData;
        
        private byte status;
        private uint extendedStatus;
        private byte[] data;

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
        /// Data
        /// </summary>
        public byte[] Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        /// <summary>
        /// Default Class Constructor
        /// </summary>
        public PSPBDPV1ReadReply()
        {                    
            status = 0;
            extendedStatus = 0;
            data = new byte[0];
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

            // Layout: byte 0 status, bytes 1-3 extended status, byte 4 data length N, then N data
            // bytes. N = 0 gives an empty Data and returns true.
            int lcPos = 0;

            // 1 byte integer - status
            status = rawData[lcPos];
            lcPos++;

            // 3 byte integer - extended Status - build into a 4 byte array
            byte[] lcValue = new byte[4];
            // The fourth byte of lcValue stays zero, so ExtendedStatus is limited to 0..0xFFFFFF.
            // In host (little-endian) order, 0x01 0x02 0x03 becomes 0x030201.
            Buffer.BlockCopy(rawData, lcPos, lcValue, 0, 3);
            extendedStatus = BitConverter.ToUInt32(lcValue, 0);
            lcPos = lcPos + 3;

            // 1 byte - length
            int ldataLength = rawData[lcPos];
            lcPos++;

            // check on raw data size
            if (rawData.Length < lcPos + ldataLength)
            {
                // Status and ExtendedStatus are already updated at this point; only Data is
                // cleared on a short buffer.
                data = new byte[0];
                return false;
            }

            // grab the data
            data = new byte[ldataLength];
            // Bytes after the counted data are ignored.
            Buffer.BlockCopy(rawData, lcPos, data, 0, ldataLength);
            lcPos += ldataLength;

            return true;
        }
    }
}
