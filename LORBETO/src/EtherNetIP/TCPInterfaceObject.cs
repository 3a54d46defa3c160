/*
 * Represents the whole TCP/IP interface object as one byte block. The block holds three 4-byte
 * values for status, capability and control, then the physical link path, the configuration block
 * and the host name. Encode has each part encode itself and concatenates the results. Decode cuts
 * RawData into slices and hands each one to a fresh part object. It recomputes offsets itself
 * because the configuration part does not report how many bytes it used.
 */
using System;
using Utilities;

namespace LORBETO.EtherNetIP {
    public class TCPInterfaceObject {
        private byte[] rawData;
        private TCIPInterfaceStatusObject status;
        private TCPInterfaceConfigCapabilityObject configurationCapability;
        private TCPInterfaceConfigControlObject configurationControl;
        private TCPInterfacePhysicalLinkObject physicalLink;
        private TCPInterfaceConfigObject configuration;
        private string hostName;

        public byte[] RawData {
            get { return rawData; }
            set { rawData = value; }
        }

        public TCIPInterfaceStatusObject Status {
            get { return status; }
            set { status = value; }
        }

        public TCPInterfaceConfigCapabilityObject ConfigurationCapability {
            get { return configurationCapability; }
            set { configurationCapability = value; }
        }

        public TCPInterfaceConfigControlObject ConfigurationControl {
            get { return configurationControl; }
            set { configurationControl = value; }
        }

        public TCPInterfacePhysicalLinkObject PhysicalLink {
            get { return physicalLink; }
            set { physicalLink = value; }
        }

        public TCPInterfaceConfigObject Configuration {
            get { return configuration; }
            set { configuration = value; }
        }

        public string HostName {
            get { return hostName; }
            set { hostName = value; }
        }

        /// <summary>
        /// Every part is created up front, so Encode on a fresh object never meets a null.
        /// </summary>
        public TCPInterfaceObject() {
            status = new TCIPInterfaceStatusObject();
            configurationCapability = new TCPInterfaceConfigCapabilityObject();
            configurationControl = new TCPInterfaceConfigControlObject();
            physicalLink = new TCPInterfacePhysicalLinkObject();
            configuration = new TCPInterfaceConfigObject();
            hostName = "";
        }

        public void Encode() {
            int pos = 0;
            // The physical link and configuration are encoded before the buffer is sized, because
            // their RawData lengths are known only afterwards. Status, capability and control take
            // 4 bytes each, hence the 12.
            this.physicalLink.Encode();
            this.configuration.Encode();
            byte[] hostNameBytes = ArrayHelper.StringToArray(hostName);
            byte[] data = new byte[12 + this.physicalLink.RawData.Length + this.configuration.RawData.Length + hostNameBytes.Length];

            this.status.Encode();
            // The RawData of these parts is a 32-bit number, written as four bytes in machine
            // order.
            Buffer.BlockCopy(BitConverter.GetBytes(this.status.RawData), 0, data, pos, 4); pos = pos + 4;

            this.configurationCapability.Encode();
            Buffer.BlockCopy(BitConverter.GetBytes(this.configurationCapability.RawData), 0, data, pos, 4); pos = pos + 4;

            this.configurationControl.Encode();
            Buffer.BlockCopy(BitConverter.GetBytes(this.configurationControl.RawData), 0, data, pos, 4); pos = pos + 4;

            Buffer.BlockCopy(this.physicalLink.RawData, 0, data, pos, this.physicalLink.RawData.Length);
            pos = pos + this.physicalLink.RawData.Length;

            Buffer.BlockCopy(this.configuration.RawData, 0, data, pos, this.configuration.RawData.Length);
            pos = pos + this.configuration.RawData.Length;

            Buffer.BlockCopy(hostNameBytes, 0, data, pos, hostNameBytes.Length);
            pos = pos + hostNameBytes.Length;

            this.rawData = data;
        }

        public bool Decode() {
            int pos = 0;
            // 38 bytes is the shortest block accepted: 12 for the three words, 2 for the link path
            // size, 22 for the smallest configuration and 2 for the host name.
            if (this.rawData.Length < 38) return false;

            this.status = new TCIPInterfaceStatusObject();
            this.status.RawData = BitConverter.ToUInt32(this.rawData, pos); pos = pos + 4; this.status.Decode();

            this.configurationCapability = new TCPInterfaceConfigCapabilityObject();
            this.configurationCapability.RawData = BitConverter.ToUInt32(this.rawData, pos); pos = pos + 4;
            this.configurationCapability.Decode();

            this.configurationControl = new TCPInterfaceConfigControlObject();
            this.configurationControl.RawData = BitConverter.ToUInt32(this.rawData, pos); pos = pos + 4;
            this.configurationControl.Decode();

            // The first two bytes of the link block give its path size in words. They are read
            // without advancing pos, because the whole block, size included, is passed on; a size
            // of 2 means 2 + 4 = 6 bytes.
            int pathSize = BitConverter.ToUInt16(this.rawData, pos);
            if (this.rawData.Length < pos + (pathSize * 2) + 2) return false;
            byte[] physlinkData = new byte[(pathSize * 2) + 2];
            Buffer.BlockCopy(this.rawData, pos, physlinkData, 0, physlinkData.Length);

            this.physicalLink = new LORBETO.EtherNetIP.TCPInterfacePhysicalLinkObject();
            this.physicalLink.RawData = physlinkData; this.physicalLink.Decode();
            pos = pos + physlinkData.Length;

            // The configuration needs at least 22 bytes, matching the check in
            // TCPInterfaceConfigObject.Decode.
            if (this.rawData.Length < pos + 22) return false;

            this.configuration = new TCPInterfaceConfigObject();
            // The configuration gets everything that is left, host name included, since its length
            // is unknown until its domain name is read.
            byte[] configData = new byte[this.rawData.Length - pos];
            Buffer.BlockCopy(this.rawData, pos, configData, 0, configData.Length);
            this.configuration.RawData = configData;
            configuration.Decode();

            // The bytes used are recomputed by re-encoding the decoded domain name. This relies on
            // StringToArray producing the same byte count the name took in the buffer.
            pos = pos + 20 + ArrayHelper.StringToArray(this.configuration.DomainName).Length;
            
            // Fewer than two bytes left means there is no host name. hostName keeps its previous
            // value and decoding still succeeds.
            if (this.rawData.Length < pos + 2) return true;

            this.hostName = ArrayHelper.StringFromArray(this.rawData, ref pos);

            return true;
        }
    }
}
