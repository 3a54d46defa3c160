using System;
using System.Collections.Generic;

namespace PLX51PBM.CIPObjects
{
    /// <summary>
    /// Discovered Device List
    /// </summary>
    public class PSPBDPV1DiscoveredList
    {
        private byte[] rawData;

        private byte status;
        private byte discoveredDeviceCount;
        private byte lastStation;
        private byte reportedDeviceCount;
        private List<PSPBDPV1DiscoveredItem> devices;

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
        /// Number of discovered devices
        /// </summary>
        public byte DiscoveredDeviceCount
        {
            get
            {
                return discoveredDeviceCount;
            }
            set
            {
                discoveredDeviceCount = value;
            }
        }

        /// <summary>
        /// Last station
        /// </summary>
        public byte LastStation
        {
            get
            {
                return lastStation;
            }
            set
            {
                lastStation = value;
            }
        }

        /// <summary>
        /// Reported Device count
        /// </summary>
        public byte ReportedDeviceCount
        {
            get
            {
                return reportedDeviceCount;
            }
            set
            {
                reportedDeviceCount = value;
            }
        }

        /// <summary>
        /// Devices
        /// </summary>
        public List<PSPBDPV1DiscoveredItem> Devices
        {
            get
            {
                return devices;
            }
            set
            {
                devices = value;
            }
        }

        /// <summary>
        /// Default Class Constructor
        /// </summary>
        public PSPBDPV1DiscoveredList()
        {         
            status = 0;
            discoveredDeviceCount = 0;
            lastStation = 0;          
            reportedDeviceCount = 0;
            // Created here so Devices is not null before the first Decode.
            devices = new List<PSPBDPV1DiscoveredItem>();
        }

        /// <summary>
        /// Unpacks the Raw data.
        /// </summary>
        /// <returns>True if the data is Decoded, and False if the Data is invalid.</returns>
        public bool Decode()
        {
            // minimum expected size for packet
            if (rawData.Length < 4)
                return false;

            // A 4-byte header (status, discovered count, last station, reported count) is followed
            // by one 5-byte entry per reported device. For example, a reported count of 2 needs 4
            // + 10 = 14 bytes.
            int lcPos = 0;

            // 1 byte integer - status
            status = rawData[lcPos];
            lcPos++;

            // 1 byte integer - number of discovered devices
            discoveredDeviceCount = rawData[lcPos];
            lcPos++;

            // 1 byte integer - last station
            lastStation = rawData[lcPos];
            lcPos++;

            // 1 byte integer - number of reported devices
            reportedDeviceCount = rawData[lcPos];
            lcPos++;

            // reported devices
            devices = new List<PSPBDPV1DiscoveredItem>();
            // The entry count comes from reportedDeviceCount. DiscoveredDeviceCount is only stored
            // and never used for parsing.
            for (int i = 0; i < reportedDeviceCount; i++)
            {
                // check on remaining data length
                if (rawData.Length < lcPos + 5)
                    return false;

                // grab the raw data structure
                byte[] lcRaw = new byte[5];
                // If the buffer runs short, Decode returns false after the header fields are
                // overwritten, and Devices keeps the entries decoded before that point.
                Buffer.BlockCopy(rawData, lcPos, lcRaw, 0, 5);
                lcPos = lcPos + 5;

                // Each item gets its own 5-byte copy, so it does not share the reply buffer.
                PSPBDPV1DiscoveredItem item = new PSPBDPV1DiscoveredItem();
                item.RawData = lcRaw;
                // lcRaw is always exactly 5 bytes, so this Decode cannot fail. On a true result
                // Devices.Count therefore equals ReportedDeviceCount.
                if (item.Decode())
                {
                    // add to collection
                    devices.Add(item);
                }
            }
            // Bytes after the last reported entry are ignored.
            return true;
        }
    }
}
