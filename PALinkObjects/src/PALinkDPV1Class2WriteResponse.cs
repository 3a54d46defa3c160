using System;
using Utilities;

namespace PALinkObjects
{
    // Implements a PA-Link DPV1 Write response
    // 
    // The response structure for a DPV1 Write request
    //
    // References:
    // PA-Link System Dynamic-Link Library Manual, D191726EN-A, April 2005, p.306
    public class PALinkDPV1Class2WriteResponse
    {
        private byte[] rawData;
        private byte status;
        private byte[] extStatus;
        private byte dataLength;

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

        public byte DataLength
        {
            get { return dataLength; }
            set { dataLength = value; }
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
                if (extStatus.Length > 2)
                {
                    Buffer.BlockCopy(extStatus, 0, errorCodeArray, 1, 2);
                }

                return ArrayHelper.ConvertArrayToCompactHexString(errorCodeArray);
            }
        }

        public PALinkDPV1Class2WriteResponse()
        {
            // Initialize all of the variables with safe values
            status = 0;
            extStatus = new byte[3];
            dataLength = 0;
        }

        // Decodes the rawData into the class properties
        public bool Decode()
        {
            // The reply is 5 bytes: status, 3 extended-status bytes, then the length that was
            // written.
            if ((rawData.Length < 5))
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

            // Data Length
            dataLength = rawData[index];
            index += 1;

            return true;
        }
    }
}
