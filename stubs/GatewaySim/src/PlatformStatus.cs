// Stand-in for the gateway device, used by the examples and tests: not a device, only enough of
// one for the project's code to run. This file holds the platform status, class 0x404 instance 1
// attribute 1, that the PA gateway (PALinkServices) and the FF gateway (FFLinkServices) both
// serve, each with values of its own. The byte layout is that PCDObjectGeneralStatus (PALinkObjects) decodes.
using System;
using System.Text;

namespace GatewaySim
{
    /// <summary>
    /// The values of a gateway's platform status; Encode lays them out. What a gateway leaves
    /// unset is zero.
    /// </summary>
    class PlatformStatus
    {
        public uint Uptime;                 // seconds
        public uint ProcessCycles;          // a second
        public float Temperature;
        public byte[] HardwareMac = new byte[6];
        public byte[] SystemMac = new byte[6];
        public ushort ArpClients;
        public ushort TcpClients;
        public byte EnipClients;
        public byte BootLoaderMajor, BootLoaderMinor;
        public string BootLoaderName = "";
        public byte FirmwareMajor, FirmwareMinor;

        /// <summary>
        /// 81 bytes: uptime in seconds, date and time now (UINT16 year, month, day, hour, minute,
        /// second), process cycles per second, temperature (float), hardware and system MAC,
        /// DIP switches at start and now, port 1 (link up), port 2 and SD card flags, ARP and TCP
        /// client counts (UINT16), EtherNet/IP clients, Ethernet flags, boot loader revision and
        /// name (32 bytes), firmware revision, Class 1 owner, DLR and NTP flags.
        /// </summary>
        public byte[] Encode()
        {
            byte[] data = new byte[81];
            DateTime now = DateTime.Now;
            Buffer.BlockCopy(BitConverter.GetBytes(Uptime), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)now.Year), 0, data, 4, 2);
            data[6] = (byte)now.Month; data[7] = (byte)now.Day; data[8] = (byte)now.Hour; data[9] = (byte)now.Minute; data[10] = (byte)now.Second;
            Buffer.BlockCopy(BitConverter.GetBytes(ProcessCycles), 0, data, 11, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(Temperature), 0, data, 15, 4);
            Buffer.BlockCopy(HardwareMac, 0, data, 19, 6);
            Buffer.BlockCopy(SystemMac, 0, data, 25, 6);
            data[33] = 0x01;                        // port 1 link up
            Buffer.BlockCopy(BitConverter.GetBytes(ArpClients), 0, data, 36, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(TcpClients), 0, data, 38, 2);
            data[40] = EnipClients;
            data[42] = BootLoaderMajor; data[43] = BootLoaderMinor;
            Encoding.ASCII.GetBytes(BootLoaderName, 0, Math.Min(BootLoaderName.Length, 32), data, 44);
            data[76] = FirmwareMajor; data[77] = FirmwareMinor;
            return data;
        }
    }
}
