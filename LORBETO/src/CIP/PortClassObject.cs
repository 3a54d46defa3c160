namespace LORBETO.CIP
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Holds the Port Class Object for source 
    /// <see cref="DeviceProfile" />.
    /// </summary>
    public class PortClassObject
    {
        /// <summary>
        /// Initializes a new instance of the PortClassObject class.
        /// </summary>
        public PortClassObject()
        {
            // RawData stays null until Encode or a setter assigns it, and Decode reads its length,
            // so it must be set before Decode.
            this.maxInstance = 0;
            this.numInstances = 0;
            this.entryPort = 0;
            this.portInstanceData = new byte[0];
            this.portItems = new List<PortItem>();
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
        /// Gets by decoding data, or sets the maximum instance.
        /// </summary>
        /// <value>The maximum instance.</value>
        public ushort MaxInstance
        {
            get { return this.maxInstance; }
            set { this.maxInstance = value; }
        }

        /// <summary>
        /// Gets by decoding, or sets the total number of instances.
        /// </summary>
        /// <value>The number of instances.</value>
        public ushort NumInstances
        {
            get { return this.numInstances; }
            set { this.numInstances = value; }
        }

        /// <summary>
        /// Gets by decoding data, or sets the entry port.
        /// </summary>
        /// <value>The entry port.</value>
        public ushort EntryPort
        {
            get { return this.entryPort; }
            set { this.entryPort = value; }
        }

        /// <summary>
        /// Gets by decoding data, or sets the instance data for the port.
        /// </summary>
        /// <value>The port instance data.</value>
        public byte[] PortInstanceData
        {
            get { return this.portInstanceData; }
            set { this.portInstanceData = value; }
        }

        /// <summary>
        /// Gets or sets the port items.
        /// </summary>
        /// <value>The port items.</value>
        public System.Collections.Generic.List<PortItem> PortItems
        {
            get { return this.portItems; }
            set { this.portItems = value; }
        }

        /// <summary>
        /// Encodes this instance.
        /// </summary>
        public void Encode()
        {
            // Layout written below, 16-bit fields in the platform byte order from BitConverter:
            // max instance, instance count, entry port, then per port its type and number.
            int offset = 0;

            // Entire packet is of variable length, so calculate it ahead of time.
            byte[] rawDataVar = new byte[6 + (4 * this.portItems.Count)];

            // If this array of ports gets modified.
            this.numInstances = (ushort)this.portItems.Count;
            // Both counts are taken from the list at encode time, so any values set by hand are
            // overwritten.
            this.maxInstance = (ushort)this.portItems.Count;

            // Build result array
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.maxInstance), 0, rawDataVar, offset, 2);
            offset += 2;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.numInstances), 0, rawDataVar, offset, 2);
            offset += 2;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.entryPort), 0, rawDataVar, offset, 2);
            offset += 2;

            // Write instance list
            foreach (PortItem pi in this.portItems)
            {
                System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)pi.PortType), 0, rawDataVar, offset, 2);
                offset += 2;
                System.Buffer.BlockCopy(BitConverter.GetBytes(pi.PortNumber), 0, rawDataVar, offset, 2);
                offset += 2;
            }

            this.rawData = rawDataVar;
        }

        /// <summary>
        /// Decodes this instance.
        /// </summary>
        /// <returns>True if the decode was successful.</returns>
        public bool Decode()
        {
            // Six bytes are needed for the three header fields read below.
            if (this.rawData.Length < 6)
            {
                return false;
            }

            int offset = 0;
            this.maxInstance = BitConverter.ToUInt16(this.rawData, offset);
            offset += 2;
            this.numInstances = BitConverter.ToUInt16(this.rawData, offset);
            offset += 2;
            this.entryPort = BitConverter.ToUInt16(this.rawData, offset);
            offset += 2;

            // The declared count must fit in the remaining bytes, four per port, before any port
            // is read; extra trailing bytes are ignored.
            if (this.rawData.Length < (offset + (this.numInstances * 4)))
            {
                return false;
            }

            // Parse out array of ports
            for (int x = 0; x < this.numInstances; x++)
            {
                byte[] tempArray = new byte[4];
                System.Buffer.BlockCopy(this.rawData, offset, tempArray, 0, 4);
                offset += 4;
                PortItem po = new PortItem();
                po.RawData = tempArray;
                po.Decode();
                // Ports are appended to the existing list, so decoding twice on one instance
                // repeats its entries; the result of each PortItem Decode is not checked.
                this.portItems.Add(po);
            }

            return true;
        }

        /// <summary>
        /// The raw data.
        /// </summary>
        private byte[] rawData;

        /// <summary>
        /// The maximum instance.
        /// </summary>
        private ushort maxInstance;

        /// <summary>
        /// The number instances.
        /// </summary>
        private ushort numInstances;

        /// <summary>
        /// The port entry point.
        /// </summary>
        private ushort entryPort;

        /// <summary>
        /// Port instance data.
        /// </summary>
        private byte[] portInstanceData;

        /// <summary>
        /// List of port items.
        /// </summary>
        private System.Collections.Generic.List<PortItem> portItems;
    }

    /// <summary>
    /// Hold the Port Object data. Which contains a list of ports for this device via a list of <see cref="PortItem" />.
    /// </summary>
    public class PortItem
    {
        /// <summary>
        /// Initializes a new instance of the PortItem class.
        /// </summary>
        public PortItem()
        {
            this.portType = PortObjectPortTypes.None;
            this.portNumber = 0;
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
        /// Encodes this instance.
        /// </summary>
        public void Encode()
        {
            int offset = 0;
            // Fixed four bytes: 16-bit port type, then 16-bit port number.
            byte[] rawDataVar = new byte[4];
            System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)this.portType), 0, rawDataVar, offset, 2);
            offset += 2;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.portNumber), 0, rawDataVar, offset, 2);
            offset += 2;
            this.rawData = rawDataVar;
        }

        /// <summary>
        /// Decodes this instance.
        /// </summary>
        /// <returns>True if the decode was successful.</returns>
        public bool Decode()
        {
            // Shorter data leaves the current type and number untouched; RawData must not be null.
            if (this.rawData.Length < 4)
            {
                return false;
            }
            
            int offset = 0;
            this.portType = (PortObjectPortTypes)BitConverter.ToUInt16(this.rawData, offset);
            offset += 2;
            this.portNumber = BitConverter.ToUInt16(this.rawData, offset);
            offset += 2;

            return true;
        }

        /// <summary>
        /// The raw data.
        /// </summary>
        private byte[] rawData;

        /// <summary>
        /// Port Type member. Encoding: 16 bits. Decoding: 16 bits.
        /// </summary>
        private PortObjectPortTypes portType;

        /// <summary>
        /// Port Number member. Encoding: 16 bits. Decoding: 16 bits.
        /// </summary>
        private ushort portNumber;
    }
}
