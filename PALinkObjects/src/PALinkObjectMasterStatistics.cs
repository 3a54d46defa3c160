using System;
using System.Linq;
using System.Text;

namespace PALinkObjects
{
    /// <summary>
    /// This class defines the host PCD PALinkMasterStatistics object.
    /// </summary>
    public class PALinkObjectMasterStatistics
    {
        // Raw data
        private byte[] rawData;

        // Counter of the total number of packets sent to the Profibus DP master
        private uint txPacketCount;

        // Counter of the total number of packets received from the Profibus DP master
        private uint rxPacketCount;

        // Counter of the number of times a packet, received from the Profibus DP master, 
        // has failed a checksome verification.
        private uint checksumFailedPacketCount;

        // Counter of the number of times the Host has sent a packet to the Profibus DP master and 
        // the network does not acknowledge it (no reply).
        private uint noReplyCount;

        // Number of times a DP V1 Class 1 Read Tx Operation was Successfull
        private uint dPV1Class1ReadTxCount;

        // Number of times a DP V1 Class 1 Read Rx Operation was Successfull
        private uint dPV1Class1ReadRxCount;

        // Number of times a DP V1 Class 1 Read Tx Operation Failed
        private uint dPV1Class1ReadErrCount;

        // Number of times a DP V1 Class 1 Write Tx Operation was Successfull
        private uint dPV1Class1WriteTxCount;

        // Number of times a DP V1 Class 1 Write Rx Operation was Successfull
        private uint dPV1Class1WriteRxCount;

        // Number of times a DP V1 Class 1 Write Tx Operation Failed
        private uint dPV1Class1WriteErrCount;

        // Number of times a DP V1 Class 2 Init Tx Operation was Successfull
        private uint dPV1Class2InitTxCount;

        // Number of times a DP V1 Class 2 Init Rx Operation was Successfull
        private uint dPV1Class2InitRxCount;

        // Number of times a DP V1 Class 2 Init Tx Operation Failed
        private uint dPV1Class2InitErrCount;

        // Number of times a DP V1 Class 2 Abort Tx Operation was Successfull
        private uint dPV1Class2AbortTxCount;

        // Number of times a DP V1 Class 2 Abort Rx Operation was Successfull
        private uint dPV1Class2AbortRxCount;

        // Number of times a DP V1 Class 2 Read Tx Operation was Successfull
        private uint dPV1Class2ReadTxCount;

        // Number of times a DP V1 Class 2 Read Rx Operation was Successfull
        private uint dPV1Class2ReadRxCount;

        // Number of times a DP V1 Class 2 Read Tx Operation Failed
        private uint dPV1Class2ReadErrCount;

        // Number of times a DP V1 Class 2 Write Tx Operation was Successfull
        private uint dPV1Class2WriteTxCount;

        // Number of times a DP V1 Class 2 Write Rx Operation was Successfull
        private uint dPV1Class2WriteRxCount;

        // Number of times a DP V1 Class 2 Write Tx Operation Failed
        private uint dPV1Class2WriteErrCount;

        // Number of times a Set Slave Address Tx Operation was Successful
        private uint setSlaveAddrTxCount;

        // Number of times a Set Slave Address Rx Operation was Successful
        private uint setSlaveAddrRxCount;

        // Number of times a Set Slave Address Tx Operation Failed
        private uint setSlaveAddrErrCount;

        // Number of times a Global Ctrl Tx Operation was Successfull
        private uint globalCtrlTxCount;

        // Number of times a Global Ctrl Rx Operation was Successfull
        private uint globalCtrlRxCount;

        // Last Profibus cycle time.
        private uint lastProfibusCycleTime;

        // Max Profibus cycle time.
        private uint maxProfibusCycleTime;

        // Min Profibus cycle time
        private uint minProfibusCycleTime;

        // Last token hold time.
        private uint lastTokenHoldTime;

        // Max token hold time.
        private uint maxTokenHoldTime;

        // Min token hold time.
        private uint minTokenHoldTime;

        // Last response time.
        private uint lastResponseTime;

        // Max response time.
        private uint maxResponseTime;

        // Min response time.
        private uint minResponseTime;

        // Counter of the number of times the fieldbus has been disabled because of severe faults.
        private uint fBFaultCount;

        // Counter of the number of times the network does not acknowledge the reception of an acyclic request dependent on dataexchange (communication fault).
        private uint deviceFaultCount;

        // Counter of acyclic request client overruns.
        private uint acyclicRequestClientCountOverrun;

        // Counter of the number of times a retry on token passing occurred.
        private uint tokenPassRetryCount;

        // Counter of the number of times a token passing failed.
        private uint tokenPassFailCount;

        // Counter of the number of times an unexpected packet was received.
        private uint unexpectedPacketReceived;

        // Counter of the number of times the fieldbus inactivity timer expired (token-pass or GC communication failure, FBDown purge chars).
        private uint fBInactivityCount;

        // Counter of the number of times a duplicate station address is detected.
        private uint duplicateStationDetectCount;

        // Counter of the number of time a response frame to a master request was received with an unexpected length.
        private uint invalidResponseLengthCount;

        // Counter of the number of times an FDL fault occured.
        private uint fDLFaultCount;

        // Counter of the number of times that an extract alarm was successful.
        private uint extractAlarmSuccessCount;

        // Counter of the number of times that an extract alarm has failed.
        private uint extractAlarmFailCount;

        // Counter of the number of times an SSA + DPV1 CL2 Init was received and the parameter block corresponds.
        private uint initializeParameterSetSuccesses;

        // Counter of the number of times an SSA + DPV1 CL2 Init was received and the parameter block is not
        // corresponding, or a Module/Submodule specific parameter request was received instead of the proper request for
        // the whole parameter.
        private uint initializeParameterSetFailures;

        // Counter of the number of times a device in Data Exchange mode is goes in Stop alarm mode (Flexible Slave).
        private uint deviceReconfigureCount;

        // Counter of the number of times a device in Data Exchange mode is goes in Reparameterize mode (Flexible Slave).
        private uint deviceReparameterizeCount;

        // Counter of the number of times a overflow in the Extended Diagnostic buffer occured.
        private uint extDiagnosticsOverflowCount;

        // Get Methods.
        public byte[] RawData { get => rawData; set => rawData = value; }

        public uint TxPacketCount { get => txPacketCount; set => txPacketCount = value; }
        public uint RxPacketCount { get => rxPacketCount; set => rxPacketCount = value; }
        public uint ChecksumFailedPacketCount { get => checksumFailedPacketCount; set => checksumFailedPacketCount = value; }
        public uint NoReplyCount { get => noReplyCount; set => noReplyCount = value; }
        public uint DPV1Class1ReadTxCount { get => dPV1Class1ReadTxCount; set => dPV1Class1ReadTxCount = value; }
        public uint DPV1Class1ReadRxCount { get => dPV1Class1ReadRxCount; set => dPV1Class1ReadRxCount = value; }
        public uint DPV1Class1ReadErrCount { get => dPV1Class1ReadErrCount; set => dPV1Class1ReadErrCount = value; }
        public uint DPV1Class1WriteTxCount { get => dPV1Class1WriteTxCount; set => dPV1Class1WriteTxCount = value; }
        public uint DPV1Class1WriteRxCount { get => dPV1Class1WriteRxCount; set => dPV1Class1WriteRxCount = value; }
        public uint DPV1Class1WriteErrCount { get => dPV1Class1WriteErrCount; set => dPV1Class1WriteErrCount = value; }
        public uint DPV1Class2InitTxCount { get => dPV1Class2InitTxCount; set => dPV1Class2InitTxCount = value; }
        public uint DPV1Class2InitRxCount { get => dPV1Class2InitRxCount; set => dPV1Class2InitRxCount = value; }
        public uint DPV1Class2InitErrCount { get => dPV1Class2InitErrCount; set => dPV1Class2InitErrCount = value; }
        public uint DPV1Class2AbortTxCount { get => dPV1Class2AbortTxCount; set => dPV1Class2AbortTxCount = value; }
        public uint DPV1Class2AbortRxCount { get => dPV1Class2AbortRxCount; set => dPV1Class2AbortRxCount = value; }
        public uint DPV1Class2ReadTxCount { get => dPV1Class2ReadTxCount; set => dPV1Class2ReadTxCount = value; }
        public uint DPV1Class2ReadRxCount { get => dPV1Class2ReadRxCount; set => dPV1Class2ReadRxCount = value; }
        public uint DPV1Class2ReadErrCount { get => dPV1Class2ReadErrCount; set => dPV1Class2ReadErrCount = value; }
        public uint DPV1Class2WriteTxCount { get => dPV1Class2WriteTxCount; set => dPV1Class2WriteTxCount = value; }
        public uint DPV1Class2WriteRxCount { get => dPV1Class2WriteRxCount; set => dPV1Class2WriteRxCount = value; }
        public uint DPV1Class2WriteErrCount { get => dPV1Class2WriteErrCount; set => dPV1Class2WriteErrCount = value; }
        public uint SetSlaveAddrTxCount { get => setSlaveAddrTxCount; set => setSlaveAddrTxCount = value; }
        public uint SetSlaveAddrRxCount { get => setSlaveAddrRxCount; set => setSlaveAddrRxCount = value; }
        public uint SetSlaveAddrErrCount { get => setSlaveAddrErrCount; set => setSlaveAddrErrCount = value; }
        public uint GlobalCtrlTxCount { get => globalCtrlTxCount; set => globalCtrlTxCount = value; }
        public uint GlobalCtrlRxCount { get => globalCtrlRxCount; set => globalCtrlRxCount = value; }
        public uint LastProfibusCycleTime { get => lastProfibusCycleTime; set => lastProfibusCycleTime = value; }
        public uint MaxProfibusCycleTime { get => maxProfibusCycleTime; set => maxProfibusCycleTime = value; }
        public uint MinProfibusCycleTime { get => minProfibusCycleTime; set => minProfibusCycleTime = value; }
        public uint LastTokenHoldTime { get => lastTokenHoldTime; set => lastTokenHoldTime = value; }
        public uint MaxTokenHoldTime { get => maxTokenHoldTime; set => maxTokenHoldTime = value; }
        public uint MinTokenHoldTime { get => minTokenHoldTime; set => minTokenHoldTime = value; }
        public uint LastResponseTime { get => lastResponseTime; set => lastResponseTime = value; }
        public uint MaxResponseTime { get => maxResponseTime; set => maxResponseTime = value; }
        public uint MinResponseTime { get => minResponseTime; set => minResponseTime = value; }

        public uint FBFaultCount { get => fBFaultCount; set => fBFaultCount = value; }
        public uint DeviceFaultCount { get => deviceFaultCount; set => deviceFaultCount = value; }

        public uint AcyclicRequestClientCountOverrun { get => acyclicRequestClientCountOverrun; set => acyclicRequestClientCountOverrun = value; }
        public uint TokenPassRetryCount { get => tokenPassRetryCount; set => tokenPassRetryCount = value; }
        public uint TokenPassFailCount { get => tokenPassFailCount; set => tokenPassFailCount = value; }
        public uint UnexpectedPacketReceived { get => unexpectedPacketReceived; set => unexpectedPacketReceived = value; }
        public uint FBInactivityCount { get => fBInactivityCount; set => fBInactivityCount = value; }
        public uint DuplicateStationDetectCount { get => duplicateStationDetectCount; set => duplicateStationDetectCount = value; }
        public uint InvalidResponseLengthCount { get => invalidResponseLengthCount; set => invalidResponseLengthCount = value; }
        public uint FDLFaultCount { get => fDLFaultCount; set => fDLFaultCount = value; }
        public uint ExtractAlarmSuccessCount { get => extractAlarmSuccessCount; set => extractAlarmSuccessCount = value; }
        public uint ExtractAlarmFailCount { get => extractAlarmFailCount; set => extractAlarmFailCount = value; }
        public uint InitializeParameterSetSuccesses { get => initializeParameterSetSuccesses; set => initializeParameterSetSuccesses = value;}
        public uint InitializeParameterSetFailures { get => initializeParameterSetFailures; set => initializeParameterSetFailures = value; }

        public uint DeviceReconfigureCount { get => deviceReconfigureCount; set => deviceReconfigureCount = value; }
        public uint DeviceReparameterizeCount { get => deviceReparameterizeCount; set => deviceReparameterizeCount = value; }
        public uint ExtDiagnosticsOverflowCount { get => extDiagnosticsOverflowCount; set => extDiagnosticsOverflowCount = value; }

        /// <summary>
        /// Default class constructor.
        /// </summary>
        public PALinkObjectMasterStatistics()
        {
            // Initialize private members.
            this.txPacketCount = 0;
            this.rxPacketCount = 0;
            this.checksumFailedPacketCount = 0;
            this.noReplyCount = 0;
            this.dPV1Class1ReadTxCount = 0;
            this.dPV1Class1ReadRxCount = 0;
            this.dPV1Class1ReadErrCount = 0;
            this.dPV1Class1WriteTxCount = 0;
            this.dPV1Class1WriteRxCount = 0;
            this.dPV1Class1WriteErrCount = 0;
            this.dPV1Class2InitTxCount = 0;
            this.dPV1Class2InitRxCount = 0;
            this.dPV1Class2InitErrCount = 0;
            this.dPV1Class2AbortTxCount = 0;
            this.dPV1Class2AbortRxCount = 0;
            this.dPV1Class2ReadTxCount = 0;
            this.dPV1Class2ReadRxCount = 0;
            this.dPV1Class2ReadErrCount = 0;
            this.dPV1Class2WriteTxCount = 0;
            this.dPV1Class2WriteRxCount = 0;
            this.dPV1Class2WriteErrCount = 0;
            this.setSlaveAddrTxCount = 0;
            this.setSlaveAddrRxCount = 0;
            this.setSlaveAddrErrCount = 0;
            this.globalCtrlTxCount = 0;
            this.globalCtrlRxCount = 0;

            this.lastProfibusCycleTime = 0;
            this.maxProfibusCycleTime = 0;
            this.minProfibusCycleTime = 0;

            this.lastTokenHoldTime = 0;
            this.maxTokenHoldTime = 0;
            this.minTokenHoldTime = 0;

            this.lastResponseTime = 0;
            this.maxResponseTime = 0;
            this.minResponseTime = 0;

            this.fBFaultCount = 0;
            this.deviceFaultCount = 0;

            this.acyclicRequestClientCountOverrun = 0;
            this.tokenPassRetryCount = 0;
            this.tokenPassFailCount = 0;
            this.unexpectedPacketReceived = 0;
            this.fBInactivityCount = 0;
            this.duplicateStationDetectCount = 0;
            this.invalidResponseLengthCount = 0;
            this.fDLFaultCount = 0;
            this.extractAlarmSuccessCount = 0;
            this.extractAlarmFailCount = 0;
            this.initializeParameterSetSuccesses = 0;
            this.initializeParameterSetFailures = 0;
            this.deviceReconfigureCount = 0;
            this.deviceReparameterizeCount = 0;
            this.extDiagnosticsOverflowCount = 0;
        }

        /// <summary>
        /// Encode the PALinkObjectMasterStatistics object such that it is ready to be sent.
        /// </summary>
        public void Encode()
        {
            // Each counter below takes 4 bytes, and the offset advances by 4 after each one. The
            // write order is the wire layout, so it must match the read order in Decode field for
            // field.
            int offset = 0;
            // Vector containing the encoded block to be sent.
            byte[] msg = new byte[208];

            // BitConverter writes in the host's byte order, so the block is little-endian on x86
            // hosts. The device and Decode both depend on that order.
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.txPacketCount), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.rxPacketCount), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.checksumFailedPacketCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.noReplyCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class1ReadTxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class1ReadRxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class1ReadErrCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class1WriteTxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class1WriteRxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class1WriteErrCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class2InitTxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class2InitRxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class2InitErrCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class2AbortTxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class2AbortRxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class2ReadTxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class2ReadRxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class2ReadErrCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class2WriteTxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class2WriteRxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.dPV1Class2WriteErrCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.setSlaveAddrTxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.setSlaveAddrRxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.setSlaveAddrErrCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.globalCtrlTxCount), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.globalCtrlRxCount), 0, msg, offset, 4);
            offset += 4;

            // The timing values start at offset 104, after the 26 traffic counters. They are
            // grouped as last, max and min, in that order, for cycle time, token hold time and
            // response time.
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.lastProfibusCycleTime), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.maxProfibusCycleTime), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.minProfibusCycleTime), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.lastTokenHoldTime), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.maxTokenHoldTime), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.minTokenHoldTime), 0, msg, offset, 4);
            offset += 4;

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.lastResponseTime), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.maxResponseTime), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.minResponseTime), 0, msg, offset, 4);
            offset += 4;

            // The fault counters start at offset 140. From here to the end there are 17 values,
            // ending with the overflow counter at offset 204.
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.fBFaultCount), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.deviceFaultCount), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.acyclicRequestClientCountOverrun), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.tokenPassRetryCount), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.tokenPassFailCount), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.unexpectedPacketReceived), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.fBInactivityCount), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.duplicateStationDetectCount), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.invalidResponseLengthCount), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.fDLFaultCount), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.extractAlarmSuccessCount), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.extractAlarmFailCount), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.initializeParameterSetSuccesses), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.initializeParameterSetFailures), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.deviceReconfigureCount), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.deviceReparameterizeCount), 0, msg, offset, 4);
            offset += 4;
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.extDiagnosticsOverflowCount), 0, msg, offset, 4);
            // After the last counter the offset is 208, the full length of the array.
            offset += 4;

            // Place the encoded data into the rawData segment.
            this.rawData = msg;
        }

        /// <summary>
        /// Check the raw data and update the PALinkMasterStatistics class
        /// instance accordingly.
        /// </summary>
        /// <returns>true if successful, false if not</returns>
        public bool Decode()
        {
            // Check length.
            if (this.rawData.Length < 208)
            {
                // A block shorter than 208 bytes leaves every field unchanged, so the object still
                // holds the values from the previous successful decode. A null rawData throws here
                // rather than returning false.
                return false;
            }

            // Offsets mirror Encode exactly. Bytes beyond 208 in a longer block are ignored.
            int offset = 0;
            // This reads in host byte order, the same order Encode writes, so an Encode followed
            // by a Decode returns the same values on the same machine.
            this.txPacketCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.rxPacketCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.checksumFailedPacketCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.noReplyCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class1ReadTxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class1ReadRxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class1ReadErrCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class1WriteTxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class1WriteRxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class1WriteErrCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class2InitTxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class2InitRxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class2InitErrCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class2AbortTxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class2AbortRxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class2ReadTxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class2ReadRxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class2ReadErrCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class2WriteTxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class2WriteRxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.dPV1Class2WriteErrCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.setSlaveAddrTxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.setSlaveAddrRxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.setSlaveAddrErrCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.globalCtrlTxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.globalCtrlRxCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            // These are read at offset 104, as last, max and min. Swapping that order would
            // silently mix up the values, because all of them are plain uint.
            this.lastProfibusCycleTime = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.maxProfibusCycleTime = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.minProfibusCycleTime = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.lastTokenHoldTime = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.maxTokenHoldTime = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.minTokenHoldTime = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.lastResponseTime = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.maxResponseTime = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.minResponseTime = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            // This is offset 140. Everything from here on must keep the same order as the fields
            // in Encode.
            this.fBFaultCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.deviceFaultCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            this.acyclicRequestClientCountOverrun = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.tokenPassRetryCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.tokenPassFailCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.unexpectedPacketReceived = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.fBInactivityCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.duplicateStationDetectCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.invalidResponseLengthCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.fDLFaultCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.extractAlarmSuccessCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.extractAlarmFailCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.initializeParameterSetSuccesses = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.initializeParameterSetFailures = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.deviceReconfigureCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.deviceReparameterizeCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            // This is the last field, at offset 204. Its 4 bytes end exactly at the 208-byte
            // minimum the length check requires.
            this.extDiagnosticsOverflowCount = BitConverter.ToUInt32(rawData, offset);
            offset += 4;

            return true;
        }
    }
}
