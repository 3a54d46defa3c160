using System;

namespace FFLinkObjects.GalsaRo_FF
{
    // One object description out of an FMS Get OD confirmed response.
    //
    // RawData is the description exactly as the H1 device sent it (FMS encoding, big-endian); it
    // is passed on to the child DTM without being interpreted here.
    public class FMSObjectDescription
    {
        private byte[] rawData;

        // The raw byte array of this description, without its length byte
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public FMSObjectDescription()
        {
            rawData = new byte[0];
        }

        public FMSObjectDescription(byte[] rawData)
        {
            this.rawData = rawData ?? new byte[0];
        }
    }
}
