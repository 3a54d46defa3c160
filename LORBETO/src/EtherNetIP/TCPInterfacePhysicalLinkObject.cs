/*
 * Wraps the physical link path of the TCP/IP interface as a 16-bit word count followed by padded
 * EPath bytes. Encode derives the count from the path length. Decode reads the count back and
 * rebuilds the EPath from exactly that many words, ignoring any bytes beyond.
 */
using System;
using LORBETO.CIP;

namespace LORBETO.EtherNetIP {

    public class TCPInterfacePhysicalLinkObject {
        private byte[] rawData;
        private ushort pathSize;
        private EPath path;

        public byte[] RawData {
            get { return rawData; }
            set { rawData = value; }
        }

        public ushort PathSize {
            get { return pathSize; }
            set { pathSize = value; }
        }

        public EPath Path {
            get { return path; }
            set { path = value; }
        }

        public TCPInterfacePhysicalLinkObject() {
            pathSize = 0;
            path = new EPath();
            path.PackingType = EPath.EPathPackingType.Padded;
        }

        public void Encode() {
            int pos = 0;
            byte[] data = new byte[2 + path.RawData.Length];

            // The size is written in words: a 6-byte path gives 3, stored as two bytes in machine
            // order ahead of the path.
            this.pathSize = (ushort)(path.RawData.Length / 2);
            Buffer.BlockCopy(BitConverter.GetBytes(this.pathSize), 0, data, pos, 2); pos = pos + 2;
            Buffer.BlockCopy(this.path.RawData, 0, data, pos, this.path.RawData.Length); pos++;

            this.rawData = data;
        }

        public bool Decode() {
            int pos = 0;
            if (this.rawData.Length < 2) return false;

            this.pathSize = BitConverter.ToUInt16(this.rawData, pos); pos = pos + 2;
            // A size of 3 needs 2 + 6 = 8 bytes; a shorter buffer fails before Path is replaced.
            if (this.rawData.Length < 2 + (this.pathSize * 2)) return false;

            byte[] ePathData = new byte[this.pathSize * 2];
            Buffer.BlockCopy(this.rawData, pos, ePathData, 0, this.pathSize * 2);
            // The new EPath gets padded packing before its bytes are assigned, matching the
            // constructor.
            this.path = new EPath();
            this.path.PackingType = EPath.EPathPackingType.Padded;
            this.path.RawData = ePathData;

            return true;
        }
    }
}
