namespace LORBETO.CIP
{
    using System;
    using System.Linq;

    /// <summary>
    /// Holds a Set Attribute Single request, Service 16.
    /// </summary>
    public class SetAttributeSingleRequest
    {
        /// <summary>
        /// Initializes a new instance of the SetAttributeSingleRequest class.
        /// </summary>
        public SetAttributeSingleRequest()
        {
            this.classID = 0;
            this.instanceID = 0;
            this.attributeID = 0;
            this.data = new byte[0];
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
        /// Gets or sets the class ID.
        /// </summary>
        /// <value>The class ID.</value>
        public ushort ClassID
        {
            get { return this.classID; }
            set { this.classID = value; }
        }

        /// <summary>
        /// Gets or sets the instance ID.
        /// </summary>
        /// <value>The instance ID.</value>
        public ushort InstanceID
        {
            get { return this.instanceID; }
            set { this.instanceID = value; }
        }

        /// <summary>
        /// Gets or sets the attribute ID.
        /// </summary>
        /// <value>The attribute ID.</value>
        public ushort AttributeID
        {
            get { return this.attributeID; }
            set { this.attributeID = value; }
        }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public byte[] Data
        {
            get { return this.data; }
            set { this.data = value; }
        }

        /// <summary>
        /// Encodes this instance.
        /// </summary>
        public void Encode()
        {
            EPath tempEPath = new EPath();
            tempEPath.PackingType = EPath.EPathPackingType.Padded;
            tempEPath.AppendLogicalSegment(EPath.EPathLogicalType.ClassID, this.classID);
            tempEPath.AppendLogicalSegment(EPath.EPathLogicalType.InstanceID, this.instanceID);
            tempEPath.AppendLogicalSegment(EPath.EPathLogicalType.AttributeID, this.attributeID);
            // Two header bytes, the class, instance and attribute path, then the attribute value
            // bytes unchanged.
            int dataSize = 2 + tempEPath.RawData.Length + this.data.Length;
            byte[] tempRawData = new byte[dataSize];
            tempRawData[0] = (byte)CIPServiceCodes.SetAttributeSingle;
            // The path size is counted in 16-bit words and stored in one byte, matching the padded
            // path built above.
            tempRawData[1] = (byte)(tempEPath.RawData.Length / 2);
            int offset = 2;
            System.Buffer.BlockCopy(tempEPath.RawData, 0, tempRawData, offset, tempEPath.RawData.Length);
            offset += tempEPath.RawData.Length;
            // Data must not be null; an empty array sends a request with no value bytes.
            System.Buffer.BlockCopy(this.data, 0, tempRawData, offset, this.data.Length);
            this.rawData = tempRawData;
        }

        /// <summary>
        /// Decodes this instance. This is a reqest not a response to a request, this is never recieved
        /// so just return false. Derived from base class.
        /// </summary>
        /// <returns>A value indicating if the decode was successful.</returns>
        public bool Decode()
        {
            // Reading the length throws if RawData was never set; a request is never decoded, so
            // this always returns false.
            int size = this.rawData.Length;
            return false; // you should never get one of these so dont try to decode it.
        }

        /// <summary>
        /// The raw data.
        /// </summary>
        private byte[] rawData;

        /// <summary>
        /// The class ID member.
        /// </summary>
        private ushort classID;

        /// <summary>
        /// The instance ID member.
        /// </summary>
        private ushort instanceID;

        /// <summary>
        /// The attribute ID member.
        /// </summary>
        private ushort attributeID;

        /// <summary>
        /// The data member.
        /// </summary>
        private byte[] data;
    }
}
