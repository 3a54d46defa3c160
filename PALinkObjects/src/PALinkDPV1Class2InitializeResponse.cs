using System;
using Utilities;

namespace PALinkObjects
{
    // Implements a PA-Link DPV1 Initialize response
    // 
    // Returns the status of the intialization of a DPV1 Class 2 communications connection with a slave from the PA-Link master.
    //
    // References:
    // PA-Link System Dynamic-Link Library Manual, D191726EN-A, April 2005, p.304
    public class PALinkDPV1Class2InitializeResponse
    {
        private byte[] rawData;
        private byte status;
        private byte[] extStatus;
        private ushort sendTimeout;
        private ushort featuresSupported;
        private ushort profileFeaturesSupported;
        private ushort profileIdentNumber;
        private byte connectionReference;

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

        public ushort SendTimeout
        {
            get { return sendTimeout; }
            set { sendTimeout = value; }
        }

        public ushort FeaturesSupported
        {
            get { return featuresSupported; }
            set { featuresSupported = value; }
        }

        public ushort ProfileFeaturesSupported
        {
            get { return profileFeaturesSupported; }
            set { profileFeaturesSupported = value; }
        }

        public ushort ProfileIdentNumber
        {
            get { return profileIdentNumber; }
            set { profileIdentNumber = value; }
        }

        public byte ConnectionReference
        {
            get { return connectionReference; }
            set { connectionReference = value; }
        }

        public PALinkDPV1Class2InitializeResponse()
        {
            // Initialize all of the variables with safe values
            status = 0;
            extStatus = new byte[3];
            sendTimeout = 0;
            featuresSupported = 0;
            profileFeaturesSupported = 0;
            profileIdentNumber = 0;
            connectionReference = 0;
        }

        // Decodes the rawData into the class properties
        public bool Decode()
        {
            // The layout is 1 status byte, 3 extended-status bytes, four 16-bit fields and 1
            // connection-reference byte, for 13 bytes in all.
            if ((rawData.Length < 13))
            {
                return false;
            }
            int index = 0;

            // S2 Slave Status
            status = rawData[index];
            index += 1;

            // S2 End Status
            // 3 bytes
            Buffer.BlockCopy(rawData, index, extStatus, 0, 3);
            index += 3;

            // Send Timeout
            sendTimeout = NumberHelper.ToUInt16Reverse(rawData, index);
            index += 2;

            // Features Supported
            featuresSupported = NumberHelper.ToUInt16Reverse(rawData, index);
            index += 2;

            // Profile Features Supported
            profileFeaturesSupported = NumberHelper.ToUInt16Reverse(rawData, index);
            index += 2;

            // Profile Ident Number
            profileIdentNumber = NumberHelper.ToUInt16Reverse(rawData, index);
            index += 2;

            // Connection Reference
            connectionReference = rawData[index];
            index += 1;

            return true;
        }

        // Returns the error code of the response as a hexidecimal string in the format:
        // XXYYYYZZ
        public string GetErrorCodeHexBinString()
        {
            // A zero status yields eight zeros even when the extended status is nonzero.
            if (status == 0)
            {
                return "00000000";
            }

            // The first two characters are the S2 status
            string errorCode = Status.ToString("X2").PadLeft(2, '0');
            if (extStatus != null && extStatus.Length > 0)
            {
                // The next four characters are the first two bytes of the S2 extended status
                // the final 2 hexadecimal characters are the third byte of the S2 extended status.
                for (int i = 0; i < 3; i++)
                {
                    if (extStatus.Length > i)
                    {
                        errorCode += extStatus[i].ToString("X2").PadLeft(2, '0');
                    }
                }
            }

            // Pad the string to at least 6 characters
            errorCode = errorCode.PadLeft(6, '0');

            return errorCode;
        }
    }
}
