/*
 * Builds the byte frame for an explicit scan request. Callers set the addressing fields, HART
 * command, timeout and optional payload through the properties, or use SetDeviceID for the three
 * address bytes, and then call Encode to lay them out into RawData. Encode is the only thing that
 * refreshes RawData, so later property changes reach it only when Encode runs again.
 */
using System;
using System.Text;
using Utilities;

namespace DTMUtilities
{
    public class PSH8ExplicitScanRequest
    {
        private byte[] rawData;

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        private byte nodeAddress;

        public byte NodeAddress
        {
            get { return nodeAddress; }
            set { nodeAddress = value; }
        }
        private byte manufacturerId;

        public byte ManufacturerId
        {
            get { return manufacturerId; }
            set { manufacturerId = value; }
        }
        private byte manufacturerDeviceCode;

        public byte ManufacturerDeviceCode
        {
            get { return manufacturerDeviceCode; }
            set { manufacturerDeviceCode = value; }
        }
        private uint deviceId;

        public uint DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        private byte hARTCommand;

        public byte HARTCommand
        {
            get { return hARTCommand; }
            set { hARTCommand = value; }
        }
        private byte timeout;

        public byte Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        private byte[] packetData;

        public PSH8ExplicitScanRequest()
        {
            nodeAddress = 0;
            manufacturerId = 0;
            manufacturerDeviceCode = 0;
            deviceId = 0;
            hARTCommand = 0;
            timeout = 10;
            packetData = new byte[] { };
        }

        /// <summary>
        /// Packs the three bytes into deviceId in platform byte order with a zero fourth byte.
        /// Encode copies the same first three bytes back out, so addr1, addr2 and addr3 land in
        /// frame bytes 3, 4 and 5 in that order. On a little-endian machine, 0x12, 0x34, 0x56 gives
        /// deviceId 0x563412.
        /// </summary>
        public void SetDeviceID(byte addr1, byte addr2, byte addr3)
        {
            byte[] addr = new byte[4];
            addr[0] = addr1;
            addr[1] = addr2;
            addr[2] = addr3;
            addr[3] = 0;
            deviceId = BitConverter.ToUInt32(addr, 0);
        }

        public byte[] PacketData
        {
            get { return packetData; }
            set { packetData = value; }
        }

        public void Encode()
        {
            int index = 0;
            if (packetData == null)
                packetData = new byte[] { };
            // The frame is a 12-byte header plus the payload: bytes 0-2 hold the node,
            // manufacturer and device code, and bytes 3-5 the device id. The second index skip
            // leaves bytes 6-8 zero; then come byte 9 the HART command, byte 10 the timeout, byte
            // 11 the payload length, and the payload from byte 12.
            byte[] mem = new byte[12 + packetData.Length];
            mem[index] = nodeAddress; index++;
            mem[index] = manufacturerId; index++;
            mem[index] = manufacturerDeviceCode; index++;
            Buffer.BlockCopy(BitConverter.GetBytes(deviceId), 0, mem, index, 3); index += 3;
            index += 3;
            mem[index] = hARTCommand; index++;
            mem[index] = timeout; index++;
            // Only the low eight bits of the payload length fit this byte, so a 300-byte payload
            // records 44 here while all 300 bytes are still copied.
            mem[index] = (byte)packetData.Length; index++;
            if (packetData.Length != 0)
            {
                Buffer.BlockCopy(packetData, 0, mem, index, packetData.Length);
                index += packetData.Length;
            }
            rawData = mem;
        }
    }
}
