/*
 * Builds a CIP request from a service code, class, instance and attribute numbers, and an optional
 * payload. Encode writes the service byte, the path length in 16-bit words, a padded logical EPath
 * and the data into RawData. RawData is rebuilt only by Encode, so it must be called again after
 * any field changes.
 */
using System;
using LORBETO.CIP; 

namespace LORBETO.CIP {
    public class CustomRequest {

        private byte[] rawData;
        private byte service;
        private ushort classID;
        private ushort instanceID;
        private ushort attributeID;
        private byte[] data;

        public byte[] RawData {
            get { return rawData; }
            set { rawData = value; }
        }

        public byte Service {
            get { return service; }
            set { service = value; }
        }

        public ushort ClassID {
            get { return classID; }
            set { classID = value; }
        }

        public ushort InstanceID {
            get { return instanceID; }
            set { instanceID = value; }
        }

        public ushort AttributeID {
            get { return attributeID; }
            set { attributeID = value; }
        }

        public byte[] Data {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Starts with all numbers at zero and an empty payload, so Encode can run before any
        /// setter is used.
        /// </summary>
        public CustomRequest() {
            service = 0;
            classID = 0;
            instanceID = 0;
            attributeID = 0;
            data = new byte[0];
        }

        public void Encode() {
            EPath ePath = new EPath();
            ePath.PackingType = EPath.EPathPackingType.Padded;
    
            ePath.AppendLogicalSegment(EPath.EPathLogicalType.ClassID, classID);
            ePath.AppendLogicalSegment(EPath.EPathLogicalType.InstanceID, instanceID);
            ePath.AppendLogicalSegment(EPath.EPathLogicalType.AttributeID, attributeID);

            // Two header bytes, then the path, then the data. A 6-byte path and 4 data bytes give
            // a 12-byte buffer.
            byte[] RawData = new byte[2 + ePath.RawData.Length + data.Length];

            RawData[0] = service;
            // The path size is stored in 16-bit words, so 6 path bytes give 3. Because the count
            // is a single byte, sizes above 255 words wrap.
            RawData[1] = (byte)(ePath.RawData.Length / 2);
            int pos = 2;
            Buffer.BlockCopy(ePath.RawData, 0, RawData, pos, ePath.RawData.Length); pos = pos + ePath.RawData.Length;
            Buffer.BlockCopy(data, 0, RawData, pos, data.Length); pos = pos + data.Length;

            rawData = RawData;

        }

        public bool Decode() {

            if (rawData.Length < 2) { return false; }

            return false;
        }

    }
}
