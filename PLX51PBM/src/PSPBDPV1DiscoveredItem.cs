using System;

namespace PLX51PBM.CIPObjects
{
    /// <summary>
    /// Discovered Device Item structure
    /// </summary>
    public class PSPBDPV1DiscoveredItem
    {
        /// <summary>
        /// Must be assigned before Decode is called, or Decode throws on the null length check.
        /// </summary>
        private byte[] rawData;        
        private byte stationType;
        private byte stationAddress;
        private UInt16 ident;
        private byte deviceHealth;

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
        /// Device station type
        /// </summary>
        public byte StationType
        {
            get
            {
                return stationType;
            }
            set
            {
                stationType = value;
            }
        }

        /// <summary>
        /// Station address
        /// </summary>
        public byte StationAddress
        {
            get
            {
                return stationAddress;
            }
            set
            {
                stationAddress = value;
            }
        }

        /// <summary>
        /// Device ident value
        /// </summary>
        public UInt16 Ident
        {
            get
            {
                return ident;
            }
            set
            {
                ident = value;
            }
        }

        /// <summary>
        /// Device health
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
        /// Default Class Constructor
        /// </summary>
        public PSPBDPV1DiscoveredItem()
        {         
            stationType = 0;            
            stationAddress = 0;       
            ident = 0;
            deviceHealth = 0;
        }

        /// <summary>
        /// Decode discovered device item structures.
        /// </summary>
        /// <returns>True if data decoded successfully, and false otherwise</returns>
        public bool Decode()
        {
            // minimum expected size for packet
            if (rawData.Length < 5)
                return false;

            // Fixed 5-byte layout: byte 0 type, byte 1 address, bytes 2-3 ident, byte 4 health.
            // BitConverter reads the ident in host byte order, which is little-endian on Windows
            // x86/x64, so 0x34 0x12 gives 0x1234. Bytes past offset 4 are ignored.
            int lcPos = 0;

            // 1 byte integer - station type
            stationType = rawData[lcPos];
            lcPos++;

            // 1 byte integer - station address
            stationAddress = rawData[lcPos];
            lcPos++;

            // 2 byte integer - Ident Value
            ident = BitConverter.ToUInt16(rawData,lcPos);
            lcPos = lcPos + 2;

            // 1 Byte integer - device health
            deviceHealth = rawData[lcPos];
            lcPos++;

            // False is returned only for a buffer shorter than 5 bytes. No field value is checked.
            return true;
        }
    }
}
