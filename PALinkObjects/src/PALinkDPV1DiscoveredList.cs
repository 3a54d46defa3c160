using System;
using System.Collections.Generic;

namespace PALinkObjects
{
    // Implements a PA-Link DPV1 Discovered List
    // 
    // Module connections discovered by the Slave Diagnosis command
    //
    // References:
    // PA-Link System Dynamic-Link Library Manual, D191726EN-A, April 2005, p.309
    public class PALinkDPV1DiscoveredList
    {
        private byte[] rawData;
        private byte status;
        private byte discoveredDeviceCount;
        private byte lastStation;
        private byte reportedDeviceCount;
        private List<PALinkDPV1DiscoveredItem> devices;

        // The raw byte array that builds this Message
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public byte Status
        {
            get { return status; }
            set { status = value; }
        }

        public byte DiscoveredDeviceCount
        {
            get { return discoveredDeviceCount; }
            set { discoveredDeviceCount = value; }
        }

        public byte LastStation
        {
            get { return lastStation; }
            set { lastStation = value; }
        }

        public byte ReportedDeviceCount
        {
            get { return reportedDeviceCount; }
            set { reportedDeviceCount = value; }
        }

        public List<PALinkDPV1DiscoveredItem> Devices
        {
            get { return devices; }
            set { devices = value; }
        }

        public PALinkDPV1DiscoveredList()
        {
            // Initialize all of the variables with safe values
            status = 0;
            discoveredDeviceCount = 0;
            lastStation = 0;
            reportedDeviceCount = 0;
            devices = new List<PALinkDPV1DiscoveredItem>();
        }

        // Decodes the rawData into the class properties
        public bool Decode()
        {
            if ((rawData.Length < 4))
            {
                return false;
            }
            int index = 0;

            // Device status 
            status = rawData[index];
            index += 1;

            // Discovered device count
            discoveredDeviceCount = rawData[index];
            index += 1;

            // Last station
            lastStation = rawData[index];
            index += 1;

            // Reported device count
            reportedDeviceCount = rawData[index];
            index += 1;

            // Start reading the discovered devices
            // Every reported device is read, even if it was marked as missing.
            // The master should decide if it should be allowed to be added.
            devices = new List<PALinkDPV1DiscoveredItem>();
            for (int i = 0; (i < reportedDeviceCount); i++)
            {
                // A truncated list returns false, but the items already added stay in Devices.
                if ((rawData.Length < (index + 5)))
                {
                    return false;
                }

                // Extract the sub-items into separate arrays to allow the Item class to handle the parsing
                byte[] rawDataSubItem = new byte[5];
                Buffer.BlockCopy(rawData, index, rawDataSubItem, 0, 5);
                index += 5;

                // Set the class properties
                PALinkDPV1DiscoveredItem subItem = new PALinkDPV1DiscoveredItem();
                subItem.RawData = rawDataSubItem;

                // Each slice is exactly 5 bytes, so Decode cannot fail here and every item is
                // added.
                if (subItem.Decode())
                {
                    devices.Add(subItem);
                }

            }

            return true;
        }
    }
}
