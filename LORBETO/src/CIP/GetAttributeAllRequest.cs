using System;
using LORBETO.CIP;

namespace LORBETO.CIP
{
    /// <summary>
    /// Builds a request to read all attributes of one class instance, addressed by ClassID and
    /// InstanceID.
    /// </summary>
    public class GetAttributeAllRequest
    {
        private byte[] rawData;

        private ushort classID;
        private ushort instanceID;

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public ushort ClassID
        {
            get { return classID; }
            set { classID = value; }
        }

        public ushort InstanceID
        {
            get { return instanceID; }
            set { instanceID = value; }
        }

        public GetAttributeAllRequest()
        {
            classID = 0;
            instanceID = 0;
        }

        public void Encode()
        {
            // Generate the connection path
            EPath path = new EPath();
            path.PackingType = EPath.EPathPackingType.Padded;
            path.AppendLogicalSegment(EPath.EPathLogicalType.ClassID, classID);
            path.AppendLogicalSegment(EPath.EPathLogicalType.InstanceID, instanceID);

            // The two header bytes are the service code and the path size in words, followed by
            // the path itself.
            byte[] output = new byte[2 + path.RawData.Length];
            output[0] = (byte)CIPServiceCodes.GetAttributesAll;

            output[1] = (byte)(path.RawData.Length / 2);

            Buffer.BlockCopy(path.RawData, 0, output, 2, path.RawData.Length);

            rawData = output;
        }

        /// <summary>
        /// Always returns false, whatever the buffer holds. RawData must not be null, or the length
        /// check throws.
        /// </summary>
        public bool Decode()
        {
            if (rawData.Length < 2)
            {
                return false;
            }

            return false;
        }
    }
}
