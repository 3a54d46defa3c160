/*
 * Parses a scan response frame from RawData. Decode reads a status byte and a length byte, hands
 * the next two bytes to a PSH8ObjectHARTStatus, and copies the remaining payload into PacketData.
 * Status drives Success and StatusString, and StatusString defers to the HART status text for
 * codes it does not name.
 */
using System;
using Utilities;

namespace DTMUtilities
{
    public class PSH8ExplicitScanResponse
    {
        private byte[] rawData;

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }
        private byte status;

        public bool Success
        {
            get { return (status == 0); }
        }

        public byte Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Codes 0, 1, 3, 5, 6 and 7 have fixed text. Any other code, such as 2 or 4, takes the
        /// HART status ErrorString, or "Unknown" if HARTStatus was set to null.
        /// </summary>
        public string StatusString
        {
            get
            {
                switch (status)
                {
                    case 0:
                        return "SUCCESS";
                    case 1:
                        return "Timeout";
                    case 3:
                        return "Invalid HART Status";
                    case 5:
                        return "Invalid IPC Address";
                    case 6:
                        return "Invalid Response Length";
                    case 7:
                        return "Invalid request Length";
                    default:
                        if (hARTStatus != null)
                            return hARTStatus.ErrorString;
                        return "Unknown";
                }
            }
        }
        private byte packetLength;

        public byte PacketLength
        {
            get { return packetLength; }
            set { packetLength = value; }
        }

        private PSH8ObjectHARTStatus hARTStatus;

        public PSH8ObjectHARTStatus HARTStatus
        {
            get { return hARTStatus; }
            set { hARTStatus = value; }
        }

        private byte[] packetData;

        public byte[] PacketData
        {
            get { return packetData; }
            set { packetData = value; }
        }

        public PSH8ExplicitScanResponse()
        {
            status = 0;
            packetLength = 0;
            hARTStatus = new PSH8ObjectHARTStatus();
            packetData = new byte[] {  };
        }

        /// <summary>
        /// Returns false when the frame is shorter than four bytes, when the HART status fails to
        /// decode, or when fewer payload bytes remain than the adjusted length. By then status and
        /// packetLength are already overwritten. A null RawData throws.
        /// </summary>
        public bool Decode()
        {
            if (rawData.Length < 4)
                return false;
            int index = 0;
            status = rawData[index]; index++;
            packetLength = rawData[index]; index++;
            // The length byte counts the two HART status bytes, so they are removed: raw [0, 5,
            // s0, s1, a, b, c] gives packetLength 3 and PacketData [a, b, c]. Values 0 and 1 are
            // kept unchanged.
            if (packetLength >= 2)
                packetLength -= 2;
            hARTStatus = new PSH8ObjectHARTStatus();
            hARTStatus.RawData = ArrayHelper.ArraySubset(rawData, index, 2);
            if (!hARTStatus.Decode())
                return false;
            index += 2;
            if (rawData.Length < index + packetLength)
                return false;
            packetData = new byte[packetLength];
            Buffer.BlockCopy(rawData, index, packetData, 0, packetLength);
            index += packetLength;
            return true;
        }
    }
}
