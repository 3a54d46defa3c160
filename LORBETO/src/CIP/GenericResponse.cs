using System;
using LORBETO.CIP;

namespace LORBETO.CIP
{
    /// <summary>
    /// A service reply made of service code, a reserved byte, general status, an additional status
    /// word count, the additional status words, then any remaining bytes as data.
    /// </summary>
    public class GenericResponse
    {
        private byte[] rawData;

        private CIPServiceCodes service;
        private CIPGeneralStatusCodes generalStatus;
        private byte[] additionalStatus;
        private byte[] data;

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public CIPServiceCodes Service
        {
            get { return service; }
            set { service = value; }
        }

        public CIPGeneralStatusCodes GeneralStatus
        {
            get { return generalStatus; }
            set { generalStatus = value; }
        }

        public byte[] AdditionalStatus
        {
            get { return additionalStatus; }
            set { additionalStatus = value; }
        }

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        public GenericResponse()
        {
            service = 0;
            generalStatus = CIPGeneralStatusCodes.Unknown;
            additionalStatus = new byte[0];
            data = new byte[0];
        }

        public void Encode()
        {
            const byte responseServiceFlag = 0x80;

            int count = 0;

            // 4 is the fixed header. AdditionalStatus must have an even length, because it is
            // counted in words and an odd last byte would not be counted.
            byte[] buf = new byte[4 + additionalStatus.Length + data.Length];

            // The high bit marks the message as a reply, so service codes must fit in the low 7
            // bits.
            buf[count] = (byte)((byte)service | responseServiceFlag);
            count++;

            buf[count] = 0x00;
            count++;

            buf[count] = (byte)generalStatus;
            count++;

            buf[count] = (byte)(additionalStatus.Length / 2);
            count++;

            Buffer.BlockCopy(additionalStatus, 0, buf, count, additionalStatus.Length);
            count += additionalStatus.Length;

            Buffer.BlockCopy(data, 0, buf, count, data.Length);

            rawData = buf;
        }

        public bool Decode()
        {
            int count = 0;

            if (rawData.Length < 4)
            {
                return false;
            }

            // Messages without the reply bit are rejected, so a request is never decoded as a
            // reply.
            if ((rawData[count] & 0x80) == 0)
            {
                return false;
            }

            service = (CIPServiceCodes)(rawData[count] & 0x7f);
            // Skips the service byte and the reserved byte after it.
            count += 2;

            generalStatus = (CIPGeneralStatusCodes)rawData[count];
            count++;

            int additionalStatusSize = rawData[count] * 2;
            count++;

            // Checks that the declared additional status fits before copying, so a short buffer
            // returns false instead of throwing.
            if (rawData.Length < (count + additionalStatusSize))
            {
                return false;
            }

            if (additionalStatusSize > 0)
            {
                additionalStatus = new byte[additionalStatusSize];
                Buffer.BlockCopy(rawData, count, additionalStatus, 0, additionalStatusSize);
                count += additionalStatusSize;
            }
            else
            {
                additionalStatus = new byte[0];
            }

            // Everything after the status section is data, and it may be empty.
            int dataSize = rawData.Length - count;

            if (dataSize > 0)
            {
                data = new byte[dataSize];
                Buffer.BlockCopy(rawData, count, data, 0, dataSize);
            }
            else
            {
                data = new byte[0];
            }

            return true;
        }
    }
}
