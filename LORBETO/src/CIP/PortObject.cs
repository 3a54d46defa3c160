namespace LORBETO.CIP
{
    using System;
    using System.Text;

    /// <summary>
    /// Holds the port object details. The Port Attribute 6.
    /// </summary>
    public class PortObject
    {
        /// <summary>
        /// Initializes a new instance of the PortObject class.
        /// </summary>
        public PortObject()
        {
            // Initialize to known state.
            this.portType = PortObjectPortTypes.None;
            this.portNumber = 0;
            this.portObjectEPath = new EPath();
            this.portName = "None";
        }

        /// <summary>
        /// Gets or sets the raw data.
        /// </summary>
        /// <value>The raw data.</value>
        public byte[] RawData
        {
            get
            {
                return this.rawData;
            }

            set
            {
                this.rawData = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the port.
        /// </summary>
        /// <value>The type of the port.</value>
        public PortObjectPortTypes PortType
        {
            get { return this.portType; }
            set { this.portType = value; }
        }

        /// <summary>
        /// Gets or sets the port number.
        /// </summary>
        /// <value>The port number.</value>
        public ushort PortNumber
        {
            get { return this.portNumber; }
            set { this.portNumber = value; }
        }

        /// <summary>
        /// Gets or sets the port object E path.
        /// </summary>
        /// <value>The port object E path.</value>
        public EPath PortObjectEPath
        {
            get { return this.portObjectEPath; }
            set { this.portObjectEPath = value; }
        }

        /// <summary>
        /// Gets or sets the name of the port.
        /// </summary>
        /// <value>The name of the port.</value>
        public string PortName
        {
            get { return this.portName; }
            set { this.portName = value; }
        }

        /// <summary>
        /// Encodes this instance.
        /// </summary>
        public void Encode()
        {
            int offset = 0;
            // Seven fixed bytes: type (2), number (2), path word count (2) and name length (1),
            // then the path and the name bytes.
            byte[] rawDataVar = new byte[7 + this.portObjectEPath.RawData.Length + this.portName.Length];
            System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)this.portType), 0, rawDataVar, offset, 2);
            offset += 2;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.portNumber), 0, rawDataVar, offset, 2);
            offset += 2;
            // Path length is written in 16-bit words, so a path with an odd byte count loses its
            // last half-word from the count.
            System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)(this.portObjectEPath.RawData.Length / 2)), 0, rawDataVar, offset, 2);
            offset += 2;
            System.Buffer.BlockCopy(this.portObjectEPath.RawData, 0, rawDataVar, offset, this.portObjectEPath.RawData.Length);
            offset += this.portObjectEPath.RawData.Length;
            // The name length is a single byte, so the length is written modulo 256; the byte
            // count also assumes one byte per character, as ASCII gives.
            rawDataVar[offset] = (byte)this.portName.Length;
            offset += 1;
            byte[] nameArray = System.Text.Encoding.ASCII.GetBytes(this.portName);
            System.Buffer.BlockCopy(nameArray, 0, rawDataVar, offset, nameArray.Length);
            this.rawData = rawDataVar;
        }

        /// <summary>
        /// Decodes this instance.
        /// </summary>
        /// <returns>True if the decode was successful.</returns>
        public bool Decode()
        {
            // Seven bytes cover the fixed fields including the name length byte; a zero-length
            // name is still accepted.
            if (this.rawData.Length < (7)) // at least one for a name
            {
                return false;
            }

            int offset = 0;
            this.portType = (PortObjectPortTypes)BitConverter.ToUInt16(this.rawData, offset);
            offset += 2;
            this.portNumber = BitConverter.ToUInt16(this.rawData, offset);
            offset += 2;
            // The path size on the wire is in words; double it to get bytes. Example: a stored
            // count of 2 gives a 4-byte path.
            int pathLength = BitConverter.ToUInt16(this.rawData, offset) * 2;
            offset += 2;
            // The extra 1 makes sure the name length byte follows the path.
            if (this.rawData.Length < (offset + pathLength + 1))
            {
                return false;
            }

            byte[] tempPath = new byte[pathLength];
            System.Buffer.BlockCopy(this.rawData, offset, tempPath, 0, pathLength);

            this.portObjectEPath = new EPath();
            // The path is marked Padded to match the word-aligned length read above.
            this.portObjectEPath.PackingType = EPath.EPathPackingType.Padded;
            this.portObjectEPath.RawData = tempPath;
            offset += pathLength;
            int nameLength = this.rawData[offset];
            offset += 1;
            if (this.rawData.Length < (offset + nameLength))
            {
                return false;
            }

            this.portName = System.Text.Encoding.ASCII.GetString(this.rawData, offset, nameLength);

            return true;
        }

        /// <summary>
        /// The raw data.
        /// </summary>
        private byte[] rawData;

        /// <summary>
        /// Port type member.
        /// </summary>
        private PortObjectPortTypes portType;

        /// <summary>
        /// Port Number member.
        /// </summary>
        private ushort portNumber;

        /// <summary>
        /// Port object EPath member.
        /// </summary>
        private EPath portObjectEPath;

        /// <summary>
        /// Port Name member.
        /// </summary>
        private string portName;
    }
}
