using System;

namespace PALinkObjects
{
    // Implements a PA-Link DPV1 Discovered Item
    // 
    // Appears to the application as a compound structure of Station Type, Station Address, Ident and Device Health
    //
    // References:
    // PA-Link System Dynamic-Link Library Manual, D191726EN-A, April 2005, p.309
    public class PALinkDPV1DiscoveredItem
    {
        private byte[] rawData;
        private byte stationType;
        private byte stationAddress;
        private ushort ident;
        private byte deviceHealth;

        // The raw byte array that builds this Message
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public byte StationType
        {
            get { return stationType; }
            set { stationType = value; }
        }

        public byte StationAddress
        {
            get { return stationAddress; }
            set { stationAddress = value; }
        }

        public ushort Ident
        {
            get { return ident; }
            set { ident = value; }
        }

        public byte DeviceHealth
        {
            get { return deviceHealth; }
            set { deviceHealth = value; }
        }

        public PALinkDPV1DiscoveredItem()
        {
            // Initialize all of the variables with safe values
            stationType = 0;
            stationAddress = 0;
            ident = 0;
            deviceHealth = 0;
        }

        // Decodes the rawData into the class properties
        public bool Decode()
        {
            if ((rawData.Length < 5))
            {
                return false;
            }
            int index = 0;

            // Station type
            stationType = rawData[index];
            index += 1;

            // Station address
            stationAddress = rawData[index];
            index += 1;

            // Ident
            ident = BitConverter.ToUInt16(rawData, index);
            index += 2;

            // Device Health
            deviceHealth = rawData[index];
            index += 1;

            return true;
        }
    }
}
