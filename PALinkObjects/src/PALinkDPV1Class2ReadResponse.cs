using System;
using Utilities;

namespace PALinkObjects
{
    // Implements a PA-Link DPV1 Read response
    // 
    // This data structure is used to hold a PROFIBUS DPV1 read request result.
    //
    // References:
    // PA-Link System Dynamic-Link Library Manual, D191726EN-A, April 2005, p.305
    public class PALinkDPV1Class2ReadResponse
    {
        private byte[] rawData;
        private byte status;
        private byte[] extStatus;
        private byte[] data;

        // The raw byte array that builds this Message
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public byte Status
        {
            get { return status; }
            set { status = value; }
        }

        public byte[] ExtStatus
        {
            get { return extStatus; }
            set { extStatus = value; }
        }

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        // Returns the status code of the response as a string in the format:
        // BBAAAA
        // BB is the status, AAAA are the first two bytes of the extended status
        public string ErrorCodeString
        {
            get
            {
                byte[] errorCodeArray = new byte[3];

                errorCodeArray[0] = status;
                // If ExtStatus is 2 bytes or shorter, those two positions stay zero.
                if (extStatus.Length > 2)
                {
                    Buffer.BlockCopy(extStatus, 0, errorCodeArray, 1, 2);
                }

                return ArrayHelper.ConvertArrayToCompactHexString(errorCodeArray);
            }
        }

        public PALinkDPV1Class2ReadResponse()
        {
            // Initialize all of the variables with safe values
            status = 0;
            extStatus = new byte[3];
            data = new byte[0];
        }

        // Decodes the rawData into the class properties
        public bool Decode()
        {
            if ((rawData.Length < 4))
            {
                return false;
            }
            int index = 0;

            // Status
            status = rawData[index];
            index += 1;

            // Extended status
            extStatus = new byte[3];
            Buffer.BlockCopy(rawData, index, extStatus, 0, 3);
            index += 3;

            // A 4-byte reply counts as success with no data. Exactly 5 bytes gives a length byte
            // but no skipped byte.
            if ((rawData.Length < 5))
            {
                // There is no data to parse, so leave

                data = new byte[0];
                return true;
            }

            // The length byte is followed by one more byte that is skipped
            int dataLength = rawData[index];
            index += 1;
            index += 1;
            
            // Data is allocated at the stated length before the check, so a short reply leaves a
            // zero-filled array of that size.
            data = new byte[dataLength];
            // The length comes from a single byte, so at most 255 bytes are copied.
            if ((rawData.Length < (index + dataLength)))
            {
                // Not enough data was in the input
                return false;
            }
            Buffer.BlockCopy(rawData, index, data, 0, dataLength);

            index += dataLength;

            return true;
        }
    }
}
