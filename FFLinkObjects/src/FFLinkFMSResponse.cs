using System;

namespace FFLinkObjects.FFObjects
{
    // Implements an FF gateway FMS response
    //
    // The reply data of CIP service 0x66 (FMS_Message) on class 0x434, instance 1, answering an
    // FFLinkFMSRequest.
    //
    //      Offset  Type        Size        Field
    //           0  UINT8       1 Byte      Status (FFLinkFMSStatus: 0 OK, 1 Error, 2 Timeout)
    //           1  UINT8       1 Byte      FMS error class (0 unless Error)
    //           2  UINT8       1 Byte      FMS error code (0 unless Error)
    //           3  UINT8       1 Byte      Reserved (0)
    //           4  UINT16      2 Bytes     Data length n
    //           6  BYTE[n]     n Bytes     Data: the read value for Read, the FMS Get OD
    //                                      confirmed response for Get OD (see GalsaRoHelper),
    //                                      nothing for Write or on error
    //
    // UINT16 little-endian. Bytes after the data are ignored.
    public class FFLinkFMSResponse
    {
        public const int HeaderLength = 6;

        private byte[] rawData;
        private FFLinkFMSStatus status;
        private byte errorClass;
        private byte errorCode;
        private byte[] data;

        // The raw byte array that builds this Message
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public FFLinkFMSStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        public byte ErrorClass
        {
            get { return errorClass; }
            set { errorClass = value; }
        }

        public byte ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        public FFLinkFMSResponse()
        {
            // Initialize all of the variables with safe values
            status = FFLinkFMSStatus.OK;
            errorClass = 0;
            errorCode = 0;
            data = new byte[0];
        }

        // Decodes the rawData into the class properties
        public bool Decode()
        {
            // A reply shorter than the header, or one whose data length runs past its end, is
            // refused. Status and error bytes may already be set when the length check fails.
            if (rawData == null || rawData.Length < HeaderLength)
            {
                return false;
            }
            int offset = 0;

            // Status
            status = (FFLinkFMSStatus)rawData[offset];
            offset += 1;

            // Error Class
            errorClass = rawData[offset];
            offset += 1;

            // Error Code
            errorCode = rawData[offset];
            offset += 1;

            // Reserved
            offset += 1;

            // Data Length
            int dataLength = BitConverter.ToUInt16(rawData, offset);
            offset += 2;

            if (rawData.Length < offset + dataLength)
            {
                // Not enough data was in the input
                data = new byte[0];
                return false;
            }

            // Data
            data = new byte[dataLength];
            Buffer.BlockCopy(rawData, offset, data, 0, dataLength);
            offset += dataLength;

            return true;
        }

        // Returns a text for the log: the FMS error class by name and the code by number, or the
        // meaning of a status that is not Error.
        public string GetErrorMessage()
        {
            if (status == FFLinkFMSStatus.OK)
            {
                return "No error";
            }

            if (status == FFLinkFMSStatus.Timeout)
            {
                return "FMS request timed out";
            }

            if (status != FFLinkFMSStatus.Error)
            {
                return "Unknown FMS status " + ((byte)status).ToString();
            }

            return "FMS error class " + errorClass.ToString() + " (" + GetErrorClassName(errorClass) + "), code " + errorCode.ToString();
        }

        // FMS error classes
        private static string GetErrorClassName(byte errorClass)
        {
            switch (errorClass)
            {
                case 1: return "VFD state";
                case 2: return "Application reference";
                case 3: return "Definition";
                case 4: return "Resource";
                case 5: return "Service";
                case 6: return "Access";
                case 7: return "Object dictionary";
                case 8: return "Other";
                default: return "Unknown";
            }
        }
    }
}
