using System;

namespace PALinkObjects
{
    // Implements a PA-Link DPV1 Diagnostic response
    // 
    // Holds the reply from the Diagnostic request
    //
    // References:
    // PA-Link System Dynamic-Link Library Manual, D191726EN-A, April 2005, p.307
    public class PALinkDPV1DiagnosticReply
    {
        private byte[] rawData;
        private byte status;
        private byte deviceHealth;
        private byte[] diagnosticData;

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

        public byte DeviceHealth
        {
            get { return deviceHealth; }
            set { deviceHealth = value; }
        }

        public byte[] DiagnosticData
        {
            get { return diagnosticData; }
            set { diagnosticData = value; }
        }

        public PALinkDPV1DiagnosticReply()
        {
            // Initialize all of the variables with safe values
            status = 0;
            deviceHealth = 0;
            diagnosticData = new byte[0];
        }

        // Decodes the rawData into the class properties
        public bool Decode()
        {
            // Layout: a status byte, then a length byte, then that many bytes of diagnostic data.
            if ((rawData.Length < 2))
            {
                return false;
            }
            int index = 0;

            // Status
            status = rawData[index];
            index += 1;

            // Diagnostic data length
            int diagnosticDataLength = rawData[index];
            index += 1;

            // If the stated length runs past the buffer, the data is cleared and false is
            // returned. The status byte has already been updated.
            if ((rawData.Length < (index + diagnosticDataLength)))
            {
                diagnosticData = new byte[0];
                return false;
            }

            // Copy the diagnostic data
            diagnosticData = new byte[diagnosticDataLength];
            Buffer.BlockCopy(rawData, index, diagnosticData, 0, diagnosticDataLength);
            index += diagnosticDataLength;

            return true;
        }
    }
}
