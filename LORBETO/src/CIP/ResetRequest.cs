namespace LORBETO.CIP
{
    using System;
    using System.Linq;

    /// <summary>
    /// Holds a Reset request, Service 5.
    /// </summary>
    public class ResetRequest
    {
        /// <summary>
        /// Initializes a new instance of the ResetRequest class.
        /// </summary>
        public ResetRequest()
        {
            this.classID = 0;
            this.instanceID = 0;
            this.resetType = IdentityResetType.PowerCycle;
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
        /// Gets or sets the type of the reset.
        /// </summary>
        /// <value>The type of the reset.</value>
        public IdentityResetType ResetType
        {
            get { return this.resetType; }
            set { this.resetType = value; }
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
            // Two leading bytes: service code and path size in words. Example: a 4-byte class and
            // instance path gives 6 bytes.
            int epathSize = 2 + tempEPath.RawData.Length;
            // A power cycle reset sends no reset type byte; every other type adds one byte after
            // the path.
            if (this.resetType != IdentityResetType.PowerCycle)
            {
                epathSize += 1;
            }

            byte[] tempRawData = new byte[epathSize];
            int offset = 0;
            tempRawData[offset] = (byte)CIPServiceCodes.Reset;
            offset += 1;
            // The path size is sent in 16-bit words in one byte, so paths up to 510 bytes fit.
            tempRawData[offset] = (byte)(tempEPath.RawData.Length / 2);
            offset += 1;
            System.Buffer.BlockCopy(tempEPath.RawData, 0, tempRawData, offset, tempEPath.RawData.Length);
            offset += tempEPath.RawData.Length;

            if (this.resetType != IdentityResetType.PowerCycle)
            {
                tempRawData[offset] = (byte)this.resetType;
                offset += 1;
            }

            this.rawData = tempRawData;
        }

        /// <summary>
        /// Decodes this instance. This is a reqest not a response to a request, this is never recieved
        /// so just return false. Derived from base class.
        /// </summary>
        /// <returns>A value indicating if the decode was successful.</returns>
        public bool Decode()
        {
            // Reading the length throws if RawData was never set, even though the result is always
            // false.
            int size = this.rawData.Length;
            return false; // you should never get one of these so dont try to decode it.
        }

        /// <summary>
        /// The raw data.
        /// </summary>
        private byte[] rawData;

        /// <summary>
        /// Class ID member.
        /// </summary>
        private ushort classID;

        /// <summary>
        /// Instance ID member.
        /// </summary>
        private ushort instanceID;

        /// <summary>
        /// The Reset type member.
        /// </summary>
        private IdentityResetType resetType;
    }
}
