using System;
using Utilities;


namespace PLX51PBM.CIPObjects
{
    /// <summary>
    /// Set Slave Address Reply
    /// </summary>
    public class PSPBDPV1SetSlaveAddressReply
    {
        private byte[] rawData;

        private byte status;
        private UInt16 previousIdent;
        private UInt16 newIdent;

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
        /// Previous ident
        /// </summary>
        public UInt16 PreviousIdent
        {
            get
            {
                return previousIdent;
            }
            set
            {
                previousIdent = value;
            }
        }

        /// <summary>
        /// New ident
        /// </summary>
        public UInt16 NewIdent
        {
            get
            {
                return newIdent;
            }
            set
            {
                newIdent = value;
            }
        }

        /// <summary>
        /// Default Class Constructor
        /// </summary>
        public PSPBDPV1SetSlaveAddressReply()
        {      
            status = 0;
            previousIdent = 0;
            newIdent = 0;
        }

        /// <summary>
        /// Unpacks the Raw data.
        /// </summary>
        /// <returns>True if the data is Decoded, and False if the Data is invalid.</returns>
        public bool Decode()
        {
            // minimum expected size for packet
            if (rawData.Length < 6)
                return false;

            // Fixed 6-byte layout: byte 0 status, byte 1 reserved (skipped, not stored), bytes 2-3
            // previous ident, bytes 4-5 new ident. Dropping the reserved increment would shift
            // both idents by one byte. Idents are read in host byte order, so 0x0B 0x80 gives
            // 0x800B.
            int lcPos = 0;

            // 1 byte integer - status
            status = rawData[lcPos];
            lcPos++;

            // 1 byte integer - reserved
            lcPos++;

            // 2 byte integer - previous Ident
            previousIdent = BitConverter.ToUInt16(rawData, lcPos);        
            lcPos += 2;

            // 2 byte integer - new Ident            
            newIdent = BitConverter.ToUInt16(rawData, lcPos);
            lcPos += 2;

            // True only means at least 6 bytes were present. Extra bytes are ignored.
            return true;
        }
    }
}
