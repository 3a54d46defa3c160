using System;

namespace FFLinkObjects.CIPObjects
{
    /*
    H1 bus statistics of the FF gateway: CIP class 0x434, instance 1, attribute 2 (Get_Attribute_Single).
    All counters count from gateway power-up and wrap at 2^32.

        Offset  Type        Size        Field
             0  UINT32      4 Bytes     FMS requests sent on H1
             4  UINT32      4 Bytes     FMS responses received with status OK
             8  UINT32      4 Bytes     FMS responses received with status Error
            12  UINT32      4 Bytes     FMS requests that timed out

    Little-endian, like every multi-byte field of the gateway objects. Bytes after offset 16 are
    ignored.
    */
    public class FFLinkObjectBusStatistics
    {
        /// <summary>
        /// This is the minimum length Decode accepts: four 4-byte counters, 4 × 4 = 16 bytes.
        /// </summary>
        public const int MessageLength = 16;

        /// <summary>
        /// Holds the last message bytes. It must be assigned through RawData before Decode is
        /// called.
        /// </summary>
        byte[] rawData;
        uint fMSRequests;
        uint fMSResponsesOk;
        uint fMSResponsesError;
        uint fMSTimeouts;

        #region Raw Data
        public byte[] RawData { get { return rawData; } set { rawData = value; } }
        #endregion

        #region Class Properties
        /// <summary>
        /// Because the counters wrap at 2^32, a later reading can be lower than an earlier one.
        /// Unsigned subtraction of the two still gives the count in between, e.g. 5 - 4294967290 =
        /// 11.
        /// </summary>
        public uint FMSRequests { get { return fMSRequests; } set { fMSRequests = value; } }
        public uint FMSResponsesOk { get { return fMSResponsesOk; } set { fMSResponsesOk = value; } }
        public uint FMSResponsesError { get { return fMSResponsesError; } set { fMSResponsesError = value; } }
        public uint FMSTimeouts { get { return fMSTimeouts; } set { fMSTimeouts = value; } }
        #endregion

        #region Class Construction
        public FFLinkObjectBusStatistics()
        {
            // Until a Decode succeeds the counters read 0, the same as after gateway power-up.
            fMSRequests = 0;
            fMSResponsesOk = 0;
            fMSResponsesError = 0;
            fMSTimeouts = 0;
        }
        #endregion

        #region Decoder
        /// <summary>
        /// Fills the counters from RawData. It returns false, changing nothing, when RawData is
        /// null or shorter than 16 bytes.
        /// </summary>
        public bool Decode()
        {
            if (rawData == null || rawData.Length < MessageLength)
                return false;

            int offset = 0;

            // BitConverter uses the host's byte order, which matches the little-endian layout
            // above only on a little-endian host.
            fMSRequests = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            fMSResponsesOk = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            fMSResponsesError = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            fMSTimeouts = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            return true;
        }
        #endregion
    }
}
