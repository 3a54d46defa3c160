using System;

namespace FFLinkObjects.FFObjects
{
    // Implements an FF gateway FMS request
    //
    // Sent as the request data of CIP service 0x66 (FMS_Message) to class 0x434, instance 1. The
    // gateway runs the FMS service on H1 against StationAddress and answers with an
    // FFLinkFMSResponse.
    //
    //      Offset  Type        Size        Field
    //           0  UINT8       1 Byte      VFD selector (FFLinkVFDSelectorType, 1 = remote application VFD)
    //           1  UINT8       1 Byte      Command (FFLinkFMSCommand: 1 Get OD, 2 Get OD all, 3 Read, 4 Write)
    //           2  UINT8       1 Byte      Station address: H1 node of the device
    //           3  UINT8       1 Byte      Reserved (0)
    //           4  UINT16      2 Bytes     Index (object index; for Get OD the index of the description)
    //           6  UINT16      2 Bytes     Sub-index (0 = whole object)
    //           8  UINT16      2 Bytes     Timeout in ms
    //          10  UINT16      2 Bytes     Data length n (0 unless Write)
    //          12  BYTE[n]     n Bytes     Data to write
    //
    // UINT16s little-endian. The data is passed through to the device as given.
    public class FFLinkFMSRequest
    {
        public const int HeaderLength = 12;

        private byte[] rawData;
        private FFLinkVFDSelectorType vFDSelector;
        private FFLinkFMSCommand command;
        private byte stationAddress;
        private ushort index;
        private ushort subIndex;
        private ushort timeout;
        private byte[] data;

        // The raw byte array that builds this Message
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public FFLinkVFDSelectorType VFDSelector
        {
            get { return vFDSelector; }
            set { vFDSelector = value; }
        }

        public FFLinkFMSCommand Command
        {
            get { return command; }
            set { command = value; }
        }

        public byte StationAddress
        {
            get { return stationAddress; }
            set { stationAddress = value; }
        }

        public ushort Index
        {
            get { return index; }
            set { index = value; }
        }

        public ushort SubIndex
        {
            get { return subIndex; }
            set { subIndex = value; }
        }

        // Milliseconds the gateway waits for the H1 station
        public ushort Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        public FFLinkFMSRequest()
        {
            // Initialize all of the variables with safe values
            rawData = new byte[0];
            vFDSelector = FFLinkVFDSelectorType.Remote_VFD;
            command = FFLinkFMSCommand.Read;
            stationAddress = 0;
            index = 0;
            subIndex = 0;
            timeout = 0;
            data = new byte[0];
        }

        // Encodes the class into the rawData byte array
        public void Encode()
        {
            // A null Data (the DTMs assign the request data of the H1 transaction) is sent as no
            // data. More than 65535 bytes cannot be described by the length field and is cut.
            byte[] payload = data ?? new byte[0];
            int dataLength = Math.Min(payload.Length, ushort.MaxValue);

            int offset = 0;
            rawData = new byte[HeaderLength + dataLength];

            // VFD Selector
            rawData[offset] = (byte)vFDSelector;
            offset += 1;

            // Command
            rawData[offset] = (byte)command;
            offset += 1;

            // Station Address
            rawData[offset] = stationAddress;
            offset += 1;

            // Reserved
            rawData[offset] = 0;
            offset += 1;

            // Index
            Buffer.BlockCopy(BitConverter.GetBytes(index), 0, rawData, offset, 2);
            offset += 2;

            // Sub Index
            Buffer.BlockCopy(BitConverter.GetBytes(subIndex), 0, rawData, offset, 2);
            offset += 2;

            // Timeout
            Buffer.BlockCopy(BitConverter.GetBytes(timeout), 0, rawData, offset, 2);
            offset += 2;

            // Data Length
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)dataLength), 0, rawData, offset, 2);
            offset += 2;

            // Data
            Buffer.BlockCopy(payload, 0, rawData, offset, dataLength);
            offset += dataLength;
        }
    }
}
