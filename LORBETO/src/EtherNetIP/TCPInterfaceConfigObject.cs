/*
 * Holds the TCP/IP interface configuration: address, mask, gateway, two name servers and a domain
 * name. It converts these to and from five 4-byte numbers followed by the domain-name bytes
 * produced by ArrayHelper. Encode fills RawData from the fields and Decode does the reverse.
 * TCPInterfaceObject also hands Decode a slice of its own buffer and re-encodes the decoded name
 * to find where the next field begins.
 */
using System;
using Utilities;

namespace LORBETO.EtherNetIP {

    public class TCPInterfaceConfigObject {
        private byte[] rawData;
        /// <summary>
        /// Addresses are raw 32-bit values. BitConverter reads and writes them in the machine's
        /// byte order, with no conversion.
        /// </summary>
        private uint iPAddress;
        private uint networkMask;
        private uint gatewayAddress;
        private uint primaryNameServer;
        private uint secondaryNameServer;
        private string domainName;

        public byte[] RawData {
            get { return rawData; }
            set { rawData = value; }
        }

        public uint IPAddress {
            get { return iPAddress; }
            set { iPAddress = value; }
        }

        public uint NetworkMask {
            get { return networkMask; }
            set { networkMask = value; }
        }

        public uint GatewayAddress {
            get { return gatewayAddress; }
            set { gatewayAddress = value; }
        }

        public uint PrimaryNameServer {
            get { return primaryNameServer; }
            set { primaryNameServer = value; }
        }

        public uint SecondaryNameServer {
            get { return secondaryNameServer; }
            set { secondaryNameServer = value; }
        }

        public string DomainName {
            get { return domainName; }
            set { domainName = value; }
        }

        /// <summary>
        /// Defaults give an all-zero configuration and an empty domain name, so Encode works before
        /// any setter is used.
        /// </summary>
        public TCPInterfaceConfigObject() {
            this.iPAddress = 0;
            this.networkMask = 0;
            this.gatewayAddress = 0;
            this.primaryNameServer = 0;
            this.secondaryNameServer = 0;
            this.domainName = "";
        }

        public void Encode() {

            int pos = 0;

            byte[] domainNameBytes = ArrayHelper.StringToArray(this.domainName);
            // 5 addresses x 4 bytes = 20. The name bytes follow, padded to even by StringToArray.
            byte[] data = new byte[20 + domainNameBytes.Length];

            // The field order must match Decode. Each value takes four bytes, at offsets 0, 4, 8,
            // 12 and 16.
            Buffer.BlockCopy(BitConverter.GetBytes(this.iPAddress), 0, data, pos, 4); pos = pos + 4;
            Buffer.BlockCopy(BitConverter.GetBytes(this.networkMask), 0, data, pos, 4); pos = pos + 4;
            Buffer.BlockCopy(BitConverter.GetBytes(this.gatewayAddress), 0, data, pos, 4); pos = pos + 4;
            Buffer.BlockCopy(BitConverter.GetBytes(this.primaryNameServer), 0, data, pos, 4); pos = pos + 4;
            Buffer.BlockCopy(BitConverter.GetBytes(this.secondaryNameServer), 0, data, pos, 4); pos = pos + 4;
            Buffer.BlockCopy(domainNameBytes, 0, data, pos, domainNameBytes.Length); pos = pos + domainNameBytes.Length;

            this.rawData = data;
        }

        public bool Decode() {
            int pos = 0;
            // At least 22 bytes are required: the 20 address bytes plus two more for the name read
            // by StringFromArray. A null RawData throws here.
            if (rawData.Length < 22) return false;

            this.iPAddress = BitConverter.ToUInt32(this.rawData, pos); pos = pos + 4;
            this.networkMask = BitConverter.ToUInt32(this.rawData, pos); pos = pos + 4;
            this.gatewayAddress = BitConverter.ToUInt32(this.rawData, pos); pos = pos + 4;
            this.primaryNameServer = BitConverter.ToUInt32(this.rawData, pos); pos = pos + 4;
            this.secondaryNameServer = BitConverter.ToUInt32(this.rawData, pos); pos = pos + 4;
            // StringFromArray reads from offset 20 and advances pos past the name. pos is not used
            // afterwards, so any trailing bytes are ignored.
            this.domainName = ArrayHelper.StringFromArray(rawData, ref pos);

            return true;
        }
    }
}
