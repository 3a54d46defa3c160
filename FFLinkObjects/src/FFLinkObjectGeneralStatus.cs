using System;
using Utilities;

namespace FFLinkObjects.CIPObjects
{
    /*
    General status of the FF gateway: CIP class 0x434, instance 1, attribute 1 (Get_Attribute_Single).

        Offset  Type        Size        Field
             0  BOOL[256]   32 Bytes    H1 live list, bit n set = H1 node n answers.
                                        Node n is byte n / 8, bit n % 8 (bit 0 = least significant),
                                        so node 0x14 (20) is byte 2, bit 4.

    H1 devices live at nodes 0x0A-0xFE; the DTMs scan only that range. Bytes after offset 32 are
    ignored.
    */
    public class FFLinkObjectGeneralStatus
    {
        /// <summary>
        /// Length of the live list bitmap in bytes: 256 nodes, 8 per byte.
        /// </summary>
        public const int LiveListLength = 32;

        /// <summary>
        /// Holds the last message bytes. It must be assigned through RawData before Decode is
        /// called.
        /// </summary>
        byte[] rawData;
        bool[] slavesLiveList;

        #region Raw Data
        public byte[] RawData { get { return rawData; } set { rawData = value; } }
        #endregion

        #region Class Properties
        /// <summary>
        /// Indexed by H1 node address, 0-255. Always 256 entries, so any byte indexes it.
        /// </summary>
        public bool[] SlavesLiveList { get { return slavesLiveList; } set { slavesLiveList = value; } }
        #endregion

        #region Class Construction
        public FFLinkObjectGeneralStatus()
        {
            // Allocated at full size so the DTMs can index it before the first decode.
            slavesLiveList = new bool[256];
        }
        #endregion

        #region Decoder
        /// <summary>
        /// Fills SlavesLiveList from RawData. It returns false, leaving the list unchanged, when
        /// RawData is null or shorter than the 32-byte bitmap.
        /// </summary>
        public bool Decode()
        {
            if (rawData == null || rawData.Length < LiveListLength)
                return false;

            slavesLiveList = NumberHelper.GetBooleanArray(rawData, 0, 256);
            return true;
        }
        #endregion
    }
}
