using System;
using Utilities;

namespace PLX51PBM.CIPObjects
{
    /// <summary>
    /// Diagnostic Reply
    /// </summary>
    public class PSPBDPV1DiagnosticReply
    {
        /// <summary>
        /// Must be assigned before Decode is called; a null buffer makes Decode throw a
        /// NullReferenceException rather than return false.
        /// </summary>
        private byte[] rawData;
        private byte status;
        private byte deviceHealth;
        private byte[] diagnosticData;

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
        /// Device Health
        /// </summary>
        public byte DeviceHealth
        {
            get
            {
                return deviceHealth;
            }
            set
            {
                deviceHealth = value;
            }
        }

        /// <summary>
        /// Diagnostic Data
        /// </summary>
        public byte[] DiagnosticData
        {
            get
            {
                return diagnosticData;
            }
            set
            {
                diagnosticData = value;
            }
        }

        /// <summary>
        /// Default Class Constructor
        /// </summary>
        public PSPBDPV1DiagnosticReply()
        {         
            status = 0;
            deviceHealth = 0;
            diagnosticData = new byte[0];
        }
        
        /// <summary>
        /// Unpacks the Raw data.
        /// </summary>
        /// <returns>True if the data is Decoded, and False if the Data is invalid.</returns>
        public bool Decode()
        {
            // minimum expected size for packet
            if (rawData.Length < 2)
                return false;

            // Layout: byte 0 status, byte 1 count N, then N diagnostic bytes. For example {0x00,
            // 0x03, a, b, c} yields a 3-byte DiagnosticData. A count of 0 gives an empty array and
            // returns true.
            int lcPos = 0;

            // 1 byte integer - status
            status = rawData[lcPos];
            lcPos++;

            // 1 byte integer - number of bytes of diagnostic data
            int ldiagByteCount = rawData[lcPos];
            lcPos++;

            // check on raw data size
            if (rawData.Length < lcPos + ldiagByteCount)
            {
                // Status has already been overwritten, but the old diagnostic bytes are cleared so
                // they are not mistaken for this reply's.
                diagnosticData = new byte[0];
                return false;
            }

            // grab the diagonstic data
            diagnosticData = new byte[ldiagByteCount];
            // Any bytes after the counted ones are ignored.
            Buffer.BlockCopy(rawData, lcPos, diagnosticData, 0, ldiagByteCount);
            lcPos += ldiagByteCount;
            return true;
        }
    }
}
