using System;

namespace PALinkObjects
{
    // Implements a PA-Link DPV1 Set Slave Address response
    // 
    // Holds the results from the DPV1 Set Slave Address request
    //
    // References:
    // PA-Link System Dynamic-Link Library Manual, D191726EN-A, April 2005, p.313
    public class PALinkDPV1SetSlaveAddressReply
    {
        private byte[] rawData;
        private byte status;
        private ushort previousIdent;
        private ushort newIdent;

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

        public ushort PreviousIdent
        {
            get { return previousIdent; }
            set { previousIdent = value; }
        }

        public ushort NewIdent
        {
            get { return newIdent; }
            set { newIdent = value; }
        }

        public PALinkDPV1SetSlaveAddressReply()
        {
            // Initialize all of the variables with safe values
            status = 0;
            previousIdent = 0;
            newIdent = 0;
        }

        // Decodes the rawData into the class properties
        public bool Decode()
        {
            // Layout: status, a reserved byte, then two 16-bit idents in host order.
            if ((rawData.Length < 6))
            {
                return false;
            }
            int index = 0;

            // Status
            status = rawData[index];
            index += 1;

            index += 1; // Reserved

            // Previous ident
            previousIdent = BitConverter.ToUInt16(rawData, index);
            index += 2;

            // New ident
            newIdent = BitConverter.ToUInt16(rawData, index);
            index += 2;

            return true;
        }
    }
}
