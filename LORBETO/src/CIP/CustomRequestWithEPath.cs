/*
 * Carries a CIP request whose path is any caller-supplied EPath rather than one built from class,
 * instance and attribute. Encode writes the service byte, the path size in words, the path bytes
 * and the data into RawData. Decode splits RawData back into those three parts, so the two
 * round-trip for a path of even byte length.
 */
using System;
using LORBETO.CIP;

namespace LORBETO.CIP { 
    public class CustomRequestWithEPath {

        private byte[] rawData;
        private byte service;
        private EPath ePath;
        private byte[] data;

        public byte[] RawData {
            get { return rawData; }
            set { rawData = value; }
        }

        public byte Service {
            get { return service; }
            set { service = value; }
        }

        public EPath EPath {
            get { return ePath; }
            set { ePath = value; }
        }

        public byte[] Data {
            get { return data; }
            set { data = value; }
        }

        public CustomRequestWithEPath() {
            service = 0;
            ePath = new EPath();
            data = new byte[0];
        }

        public void Encode() {
            // A null path leaves RawData as it was.
            if (ePath == null) return;

            byte[] RawData = new byte[2 + ePath.RawData.Length + data.Length];

            RawData[0] = service;
            RawData[1] = (byte)(ePath.RawData.Length / 2);
            int pos = 2;
            Buffer.BlockCopy(ePath.RawData, 0, RawData, pos, ePath.RawData.Length); pos = pos + ePath.RawData.Length;
            Buffer.BlockCopy(data, 0, RawData, pos, data.Length); pos = pos + data.Length;

            rawData = RawData;

        }

        public bool Decode() {

            if (rawData.Length < 2) { return false; }

            int pos = 0;

            this.service = rawData[pos]; pos++;

            // The size byte counts words, so 3 means 6 path bytes. If the buffer is too short,
            // decoding fails before any path is stored, although service has already been
            // overwritten.
            int pathSize = rawData[pos] * 2; pos++;
            if (rawData.Length < pos + pathSize) return false;

            byte[] ePathData = new byte[pathSize];
            Buffer.BlockCopy(rawData, pos, ePathData, 0, pathSize);
            // The EPath is rebuilt from the raw bytes alone; PackingType is not set here.
            this.ePath = new EPath();
            this.ePath.RawData = ePathData;

            pos = pos + pathSize;

            // Whatever follows the path is the payload. When nothing follows, Data becomes an
            // empty array rather than null.
            int dataSize = rawData.Length - pos;
            if (dataSize > 0) {
                this.data = new byte[dataSize];
                Buffer.BlockCopy(this.rawData, pos, this.data, 0, dataSize);
            } else {
                this.data = new byte[0];
            }

            return true;
        }

    }
}
