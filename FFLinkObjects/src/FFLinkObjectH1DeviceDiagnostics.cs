using System;
using System.Text;

namespace FFLinkObjects.CIPObjects
{
    /*
    Diagnostics of one H1 device as the gateway holds them: CIP class 0x435, instance = H1 node
    address (0x0A-0xFE), attribute 1 (Get_Attribute_Single). The DTMs use it for the scan, for
    SM identify (tag and device ID) and for FMS initiate (OD revision and profile number).

        Offset  Type        Size        Field
             0  UINT8       1 Byte      Station: H1 node address of the device
             1  UINT8       1 Byte      Reserved (0)
             2  UINT16      2 Bytes     OD revision (the device's object dictionary version)
             4  UINT16      2 Bytes     Profile number
             6  CHAR[32]    32 Bytes    Device (PD) tag, ASCII, padded with spaces or NULs
            38  CHAR[32]    32 Bytes    Device ID, ASCII, padded with spaces or NULs

    Little-endian UINT16s. 70 bytes in all; bytes after offset 70 are ignored. Each string ends at its
    first NUL, and trailing spaces are trimmed.
    */
    public class FFLinkObjectH1DeviceDiagnostics
    {
        public const int MessageLength = 70;
        public const int StringLength = 32;

        /// <summary>
        /// Holds the last message bytes. It must be assigned through RawData before Decode is
        /// called.
        /// </summary>
        byte[] rawData;
        byte station;
        ushort oDRevision;
        ushort profileNumber;
        string deviceTag;
        string deviceId;

        #region Raw Data
        public byte[] RawData { get { return rawData; } set { rawData = value; } }
        #endregion

        #region Class Properties
        public byte Station { get { return station; } set { station = value; } }
        public ushort ODRevision { get { return oDRevision; } set { oDRevision = value; } }
        public ushort ProfileNumber { get { return profileNumber; } set { profileNumber = value; } }
        public string DeviceTag { get { return deviceTag; } set { deviceTag = value; } }
        public string DeviceId { get { return deviceId; } set { deviceId = value; } }
        #endregion

        #region Class Construction
        public FFLinkObjectH1DeviceDiagnostics()
        {
            station = 0;
            oDRevision = 0;
            profileNumber = 0;
            // Empty, not null, so the scan and identify XML can use them before a decode.
            deviceTag = "";
            deviceId = "";
        }
        #endregion

        #region Decoder
        /// <summary>
        /// Fills every property from RawData. It returns false, changing nothing, when RawData is
        /// null or shorter than 70 bytes.
        /// </summary>
        public bool Decode()
        {
            if (rawData == null || rawData.Length < MessageLength)
                return false;

            int offset = 0;

            station = rawData[offset];
            offset += 1;

            // Reserved
            offset += 1;

            oDRevision = BitConverter.ToUInt16(rawData, offset);
            offset += 2;

            profileNumber = BitConverter.ToUInt16(rawData, offset);
            offset += 2;

            deviceTag = DecodeString(rawData, offset);
            offset += StringLength;

            deviceId = DecodeString(rawData, offset);
            offset += StringLength;

            return true;
        }

        /// <summary>
        /// Reads a fixed 32-byte ASCII field. The text ends at the first NUL, and trailing spaces
        /// are dropped.
        /// </summary>
        private static string DecodeString(byte[] data, int offset)
        {
            string text = Encoding.ASCII.GetString(data, offset, StringLength);
            int end = text.IndexOf('\0');
            if (end >= 0)
                text = text.Substring(0, end);
            return text.TrimEnd(' ');
        }
        #endregion
    }
}
