using System;
using System.Collections.Generic;

namespace FFLinkObjects.GalsaRo_FF.Message
{
    // Implements the FMS Get OD confirmed response
    //
    // This is the Data of an FFLinkFMSResponse with status OK that answers a Get OD or Get OD all
    // request.
    //
    //      Offset  Type        Size        Field
    //           0  UINT8       1 Byte      Bit 7: more follows (the device has further descriptions)
    //                                      Bits 0-6: number of object descriptions N (1-127)
    //           1  UINT8       1 Byte      Length L1 of the first description
    //           2  BYTE[L1]    L1 Bytes    First object description
    //         ...                          N times length + description in all
    //
    // Bytes after the N-th description are ignored.
    public class FMSGetODConfirmedResponse
    {
        public const byte MoreFollowsMask = 0x80;
        public const byte CountMask = 0x7F;

        private byte[] rawData;
        private bool moreFollows;
        private List<FMSObjectDescription> objectDescriptions;

        // The raw byte array that builds this Message
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public bool MoreFollows
        {
            get { return moreFollows; }
            set { moreFollows = value; }
        }

        public List<FMSObjectDescription> ObjectDescriptions
        {
            get { return objectDescriptions; }
            set { objectDescriptions = value; }
        }

        public FMSGetODConfirmedResponse()
        {
            // Initialize all of the variables with safe values
            moreFollows = false;
            objectDescriptions = new List<FMSObjectDescription>();
        }

        // Decodes the rawData into the class properties
        public bool Decode()
        {
            // A response without any description, or with a description running past the end of
            // the data, is refused.
            if (rawData == null || rawData.Length < 2)
            {
                return false;
            }
            int offset = 0;

            moreFollows = (rawData[offset] & MoreFollowsMask) != 0;
            int count = rawData[offset] & CountMask;
            offset += 1;

            if (count == 0)
            {
                return false;
            }

            List<FMSObjectDescription> descriptions = new List<FMSObjectDescription>();
            for (int i = 0; i < count; i++)
            {
                if (rawData.Length < offset + 1)
                {
                    return false;
                }
                int length = rawData[offset];
                offset += 1;

                if (rawData.Length < offset + length)
                {
                    // Not enough data was in the input
                    return false;
                }
                byte[] description = new byte[length];
                Buffer.BlockCopy(rawData, offset, description, 0, length);
                offset += length;

                descriptions.Add(new FMSObjectDescription(description));
            }

            objectDescriptions = descriptions;
            return true;
        }
    }
}
