namespace PALinkObjects
{
    public class PALinkDPV1Class2AbortRequest
    {
        private byte[] rawData;
        private byte connectionReference;
        private byte subnet;
        private byte instanceReasonCode;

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

        public byte ConnectionReference
        {
            get
            {
                return connectionReference;
            }
            set
            {
                connectionReference = value;
            }
        }

        public byte Subnet
        {
            get
            {
                return subnet;
            }
            set
            {
                subnet = value;
            }
        }

        public byte InstanceReasonCode
        {
            get
            {
                return instanceReasonCode;
            }
            set
            {
                instanceReasonCode = value;
            }
        }

        /// <summary>
        /// All three fields start at zero, so an unset request encodes as seven zero bytes.
        /// </summary>
        public PALinkDPV1Class2AbortRequest()
        {
            connectionReference = 0;
            subnet = 0;
            instanceReasonCode = 0;
        }

        // Encodes the class into the rawData byte array
        public void Encode()
        {
            int index = 0;
            // Encode writes a 7-byte frame with the content at offsets 4 to 6.
            rawData = new byte[7]; // 4 leading bytes left as zero, followed by 3 bytes of content
            index += 4;
            rawData[index] = connectionReference;
            index += 1;
            rawData[index] = subnet;
            index += 1;
            rawData[index] = instanceReasonCode;
            index += 1;
        }

        // Decodes the rawData into the class properties
        public bool Decode()
        {
            // Reads the content at offsets 4 to 6, where Encode puts it. Returns false when fewer
            // than seven bytes are present and leaves the fields unchanged.
            if ((rawData.Length < 7))
            {
                return false;
            }
            int index = 4;
            connectionReference = rawData[index];
            index += 1;
            subnet = rawData[index];
            index += 1;
            instanceReasonCode = rawData[index];
            index += 1;
            return true;
        }
    }
}
