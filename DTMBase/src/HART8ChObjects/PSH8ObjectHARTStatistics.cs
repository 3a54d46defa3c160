/*
 * Holds ten HART communication counters and converts them to and from a fixed 40-byte block in
 * RawData. Encode writes each counter as four bytes in declaration order, from HARTTxCount at
 * offset 0 to AcyclicMessageTxCount at offset 36. Decode reads them back in the same order, so a
 * block produced by Encode decodes to the same values. Both use BitConverter, so byte order is the
 * host's.
 */
using System;
using System.Text;

namespace DTMBase.HART8ChObjects
{
    public class PSH8ObjectHARTStatistics
    {
        /// <summary>
        /// Used in both directions: Encode replaces it with a new 40-byte array and Decode reads
        /// from it. It must be assigned, or Encode must run, before Decode.
        /// </summary>
        private byte[] rawData;

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }
        
        private uint hARTTxCount;

        public uint HARTTxCount
        {
            get { return hARTTxCount; }
            set { hARTTxCount = value; }
        }
        
        private uint hARTRxCount;

        public uint HARTRxCount
        {
            get { return hARTRxCount; }
            set { hARTRxCount = value; }
        }
        
        private uint communicationErrors;

        public uint CommunicationErrors
        {
            get { return communicationErrors; }
            set { communicationErrors = value; }
        }
        
        private uint commandErrors;

        public uint CommandErrors
        {
            get { return commandErrors; }
            set { commandErrors = value; }
        }

        private uint timeoutErrors;
        
        public uint TimeoutErrors
        {
            get { return timeoutErrors; }
            set { timeoutErrors = value; }
        }
        
        private uint deviceOfflineCount;

        public uint DeviceOfflineCount
        {
            get { return deviceOfflineCount; }
            set { deviceOfflineCount = value; }
        }
        
        private uint relayMessageRxCount;

        public uint RelayMessageRxCount
        {
            get { return relayMessageRxCount; }
            set { relayMessageRxCount = value; }
        }
        
        private uint relayMessageTxCount;

        public uint RelayMessageTxCount
        {
            get { return relayMessageTxCount; }
            set { relayMessageTxCount = value; }
        }
        
        private uint acyclicMessageRxCount;

        public uint AcyclicMessageRxCount
        {
            get { return acyclicMessageRxCount; }
            set { acyclicMessageRxCount = value; }
        }
        
        private uint acyclicMessageTxCount;

        public uint AcyclicMessageTxCount
        {
            get { return acyclicMessageTxCount; }
            set { acyclicMessageTxCount = value; }
        }
        
        /// <summary>
        /// Constructor prepares empty structure.
        /// </summary>
        public PSH8ObjectHARTStatistics()
        {
            // All counters start at zero. RawData stays null until Encode runs or a caller assigns
            // it.
            hARTTxCount = 0;
            hARTRxCount = 0;
            communicationErrors = 0;
            commandErrors = 0;
            timeoutErrors = 0;
            deviceOfflineCount = 0;
            relayMessageRxCount = 0;
            relayMessageTxCount = 0;
            acyclicMessageRxCount = 0;
            acyclicMessageTxCount = 0;
        }

        /// <summary>
        /// Builds a fresh 40-byte array and stores it in RawData instead of returning it. For
        /// example, an HARTTxCount of 1 on a little-endian host yields bytes 01 00 00 00 at offsets
        /// 0 to 3.
        /// </summary>
        public void Encode()
        {
            int offset = 0;
            byte[] result = new byte[40];  // 40 bytes
            // Each copy takes the four bytes BitConverter.GetBytes produces for a uint. The offset
            // advances by four after every copy and ends at 40.
            Buffer.BlockCopy(BitConverter.GetBytes(hARTTxCount), 0, result, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(hARTRxCount), 0, result, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(communicationErrors), 0, result, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(commandErrors), 0, result, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(timeoutErrors), 0, result, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(deviceOfflineCount), 0, result, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(relayMessageRxCount), 0, result, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(relayMessageTxCount), 0, result, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(acyclicMessageRxCount), 0, result, offset, 4);
            offset += 4;
            Buffer.BlockCopy(BitConverter.GetBytes(acyclicMessageTxCount), 0, result, offset, 4);
            offset += 4;
        
            // Assigned only after all ten counters are copied, so RawData never holds a partly
            // filled buffer from this method.
            this.rawData = result;
        }

        /// <summary>
        /// Decodes the information in the raw byte array.
        /// </summary>
        /// <param name="size">Number of bytes decoded.</param>
        /// <returns>False if the raw data is too short.</returns>
        public bool Decode(out int size)
        {
            // When the array is shorter than 40 bytes, callers get false with size 1, and no
            // counter is changed.
            size = 1;
            if (rawData.Length < 40)
            {
                return false;
            }

            int offset = 0;

            // Each counter is read from the offset at which Encode writes it, four bytes apart.
            this.hARTTxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.hARTRxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.communicationErrors = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.commandErrors = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.timeoutErrors = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            
            this.deviceOfflineCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.relayMessageRxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.relayMessageTxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.acyclicMessageRxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.acyclicMessageTxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            // On success size is 40, the number of bytes consumed. Any bytes past offset 39 are
            // ignored.
            size = offset;            
            return true;
        }
    }
}
