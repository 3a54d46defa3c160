/*
 * Holds the data of a Device Level Ring (DLR) object and converts parts of it to and from raw
 * bytes. DLRCapabilityFlags packs five booleans into a 32-bit word, DLRNode packs an IP and MAC
 * address into 10 bytes, and DLRSupervisorConfig packs the supervisor settings into 12 bytes. Each
 * of these keeps its bytes in RawData: Encode builds RawData from the fields, and Decode fills the
 * fields from whatever RawData was set to beforehand. DLRObject groups these pieces with topology,
 * status and counters and gives every member a non-null default.
 */
using System;
using System.Collections.Generic;
using LORBETO.EtherNetIP;

namespace LORBETO.EtherNetIP
{
    /// <summary>
    /// Five capability booleans mapped to single bits of RawData, at positions 0, 1, 5, 6 and 7;
    /// positions 2 to 4 and 8 upward are not used by Encode or Decode.
    /// </summary>
    public class DLRCapabilityFlags
    {
        private UInt32 rawData;
        private Boolean announceBasedNode;
        private Boolean beaconBasedNode;
        private Boolean supervisorCapable;
        private Boolean redundantGatewayCapable;
        private Boolean flushTableCapable;

        public UInt32 RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public Boolean AnnounceBasedNode
        {
            get { return announceBasedNode; }
            set { announceBasedNode = value; }
        }
        public Boolean BeaconBasedNode
        {
            get { return beaconBasedNode; }
            set { beaconBasedNode = value; }
        }
        public Boolean SupervisorCapable
        {
            get { return supervisorCapable; }
            set { supervisorCapable = value; }
        }
        public Boolean RedundantGatewayCapable
        {
            get { return redundantGatewayCapable; }
            set { redundantGatewayCapable = value; }
        }
        public Boolean FlushTableCapable
        {
            get { return flushTableCapable; }
            set { flushTableCapable = value; }
        }

        public DLRCapabilityFlags()
        {
            // Default values
            announceBasedNode = false;
            beaconBasedNode = false;
            supervisorCapable = false;
            redundantGatewayCapable = false;
            flushTableCapable = false;
        }

        /// <summary>
        /// Rebuilds RawData from zero, so any bits outside the five mapped positions are cleared.
        /// Taking bit n as the value 1 &lt;&lt; n, announce-based plus supervisor-capable gives 1 +
        /// 32 = 0x21.
        /// </summary>
        public void Encode()
        {
            UInt32 dataInt = 0;
            Utilities.NumberHelper.SetBitValue(ref dataInt, 0, announceBasedNode);
            Utilities.NumberHelper.SetBitValue(ref dataInt, 1, beaconBasedNode);
            Utilities.NumberHelper.SetBitValue(ref dataInt, 5, supervisorCapable);
            Utilities.NumberHelper.SetBitValue(ref dataInt, 6, redundantGatewayCapable);
            Utilities.NumberHelper.SetBitValue(ref dataInt, 7, flushTableCapable);

            rawData = dataInt;
        }

        /// <summary>
        /// Reads the same five bit positions that Encode writes, so a value built by Encode decodes
        /// back to the same flags. There is no length or range check on a UInt32, so the result is
        /// always true.
        /// </summary>
        public Boolean Decode()
        {
            announceBasedNode = Utilities.NumberHelper.CheckBitValue(rawData, 0);
            beaconBasedNode = Utilities.NumberHelper.CheckBitValue(rawData, 1);
            supervisorCapable = Utilities.NumberHelper.CheckBitValue(rawData, 5);
            redundantGatewayCapable = Utilities.NumberHelper.CheckBitValue(rawData, 6);
            flushTableCapable = Utilities.NumberHelper.CheckBitValue(rawData, 7);

            return true;
        }
    }

    /// <summary>
    /// One ring participant as a 4-byte IP address followed by a 6-byte MAC address, 10 bytes in
    /// all.
    /// </summary>
    public class DLRNode
    {
        private Byte[] rawData;
        private EIPAddress iPAddress;
        private MACAddress mACAddress;

        public Byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }
        public EIPAddress IPAddress
        {
            get { return iPAddress; }
            set { iPAddress = value; }
        }
        public MACAddress MACAddress
        {
            get { return mACAddress; }
            set { mACAddress = value; }
        }

        /// <summary>
        /// Both addresses are created here so Encode, Decode and ToString can use their Data and
        /// setters without a null check.
        /// </summary>
        public DLRNode()
        {
            iPAddress = new EIPAddress();
            mACAddress = new MACAddress();
        }

        /// <summary>
        /// Output layout: bytes 0 to 3 hold the IP address and bytes 4 to 9 the MAC address.
        /// </summary>
        public void Encode()
        {
            Int32 rawDataIndex = 0;
            Byte[] rawDataArray = new Byte[10];

            // Encode IP address
            rawDataArray[rawDataIndex + 0] = iPAddress.Data[3];
            rawDataArray[rawDataIndex + 1] = iPAddress.Data[2];
            rawDataArray[rawDataIndex + 2] = iPAddress.Data[1];
            rawDataArray[rawDataIndex + 3] = iPAddress.Data[0];
            rawDataIndex += 4;

            // Encode MAC address
            Buffer.BlockCopy(mACAddress.Data, 0, rawDataArray, rawDataIndex, 6);
            rawDataIndex += 6;

            rawData = rawDataArray;
        }

        /// <summary>
        /// Returns false without touching either address when fewer than 10 bytes are present.
        /// Bytes past the tenth are ignored.
        /// </summary>
        public Boolean Decode()
        {
            if (rawData.Length < 10)
            {
                return false;
            }

            Int32 rawDataIndex = 0;

            // The IP address is read from offset 0 through the reversing setter, which pairs with
            // the reversed write in Encode.
            iPAddress.SetIPAddressReverse(rawData, rawDataIndex);
            rawDataIndex += 4;

            mACAddress.SetMACAddress(rawData, rawDataIndex);
            rawDataIndex += 6;

            return true;
        }

        /// <summary>
        /// Produces the IP text and the MAC text joined by " - ".
        /// </summary>
        public override String ToString()
        {
            return iPAddress.ToString() + " - " + mACAddress.ToString();
        }

    }

    /// <summary>
    /// Aggregate of ring state. Its members are plain stored values; nothing here encodes or
    /// decodes the object as a whole.
    /// </summary>
    public class DLRObject
    {
        // Ring Topology
        private DLRNetworkTopology dLRNetworkTopology;
        private DLRNetworkStatus dLRNetworkStatus;
        private DLRSupervisorStatus dLRSupervisorStatus;
        private DLRSupervisorConfig dLRSupervisorConfig;
        private UInt32 dLRRingFaultCount;
        private DLRNode dLRLastActiveNodePort1;
        private DLRNode dLRLastActiveNodePort2;
        /// <summary>
        /// Kept apart from the list below. Nothing in this class ties it to
        /// DLRParticipantList.Count, so callers must set both.
        /// </summary>
        private UInt32 dLRParticipantCount;
        private List<DLRNode> dLRParticipantList;
        private DLRNode dLRActiveSupervisor;
        private Byte dlRActiveSupervisorPrecedence;
        private DLRCapabilityFlags dLRCapabilityFlags;

        public DLRNetworkTopology DLRNetworkTopology
        {
            get { return dLRNetworkTopology; }
            set { dLRNetworkTopology = value; }
        }
        public DLRNetworkStatus DLRNetworkStatus
        {
            get { return dLRNetworkStatus; }
            set { dLRNetworkStatus = value; }
        }
        public DLRSupervisorStatus DLRSupervisorStatus
        {
            get { return dLRSupervisorStatus; }
            set { dLRSupervisorStatus = value; }
        }
        public DLRSupervisorConfig DLRSupervisorConfig
        {
            get { return dLRSupervisorConfig; }
            set { dLRSupervisorConfig = value; }
        }
        public UInt32 DLRRingFaultCount
        {
            get { return dLRRingFaultCount; }
            set { dLRRingFaultCount = value; }
        }
        public DLRNode DLRLastActiveNodePort1
        {
            get { return dLRLastActiveNodePort1; }
            set { dLRLastActiveNodePort1 = value; }
        }
        public DLRNode DLRLastActiveNodePort2
        {
            get { return dLRLastActiveNodePort2; }
            set { dLRLastActiveNodePort2 = value; }
        }
        public UInt32 DLRParticipantCount
        {
            get { return dLRParticipantCount; }
            set { dLRParticipantCount = value; }
        }
        public List<DLRNode> DLRParticipantList
        {
            get { return dLRParticipantList; }
            set { dLRParticipantList = value; }
        }
        public DLRNode DLRActiveSupervisor
        {
            get { return dLRActiveSupervisor; }
            set { dLRActiveSupervisor = value; }
        }
        public Byte DlRActiveSupervisorPrecedence
        {
            get { return dlRActiveSupervisorPrecedence; }
            set { dlRActiveSupervisorPrecedence = value; }
        }

        /// <summary>
        /// Every reference member receives a fresh instance and the list starts empty, so readers
        /// can walk nested members without null checks. The ring starts as linear, normal, non-DLR,
        /// with zero faults and zero participants.
        /// </summary>
        public DLRObject()
        {
            // Added default values
            dLRNetworkTopology = DLRNetworkTopology.Linear;
            dLRNetworkStatus = DLRNetworkStatus.Normal;
            dLRSupervisorStatus = DLRSupervisorStatus.NonDLR;
            dLRSupervisorConfig = new DLRSupervisorConfig();
            dLRRingFaultCount = 0;
            dLRLastActiveNodePort1 = new DLRNode();
            dLRLastActiveNodePort2 = new DLRNode();
            dLRParticipantCount = 0;
            dLRParticipantList = new List<DLRNode>();
            dLRActiveSupervisor = new DLRNode();
            dlRActiveSupervisorPrecedence = 0;
            dLRCapabilityFlags = new DLRCapabilityFlags();
        }
    }

    /// <summary>
    /// Supervisor settings laid out in 12 bytes: enable flag at offset 0, precedence at 1, beacon
    /// interval at 2 to 5, beacon timeout at 6 to 9 and VLAN ID at 10 and 11.
    /// </summary>
    public class DLRSupervisorConfig
    {
        private Byte[] rawData;
        private Boolean supervisorEnable;
        private Byte supervisorPrecendence;
        private UInt32 beaconInterval;
        private UInt32 beaconTimeout;
        private UInt16 vLANID;

        public Byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }
        public Boolean SupervisorEnable
        {
            get { return supervisorEnable; }
            set { supervisorEnable = value; }
        }
        public Byte SupervisorPrecendence
        {
            get { return supervisorPrecendence; }
            set { supervisorPrecendence = value; }
        }
        public UInt32 BeaconInterval
        {
            get { return beaconInterval; }
            set { beaconInterval = value; }
        }
        public UInt32 BeaconTimeout
        {
            get { return beaconTimeout; }
            set { beaconTimeout = value; }
        }
        public UInt16 VLANID
        {
            get { return vLANID; }
            set { vLANID = value; }
        }

        /// <summary>
        /// All settings start at zero or false. RawData stays null until Encode runs or a caller
        /// assigns it.
        /// </summary>
        public DLRSupervisorConfig()
        {
            supervisorEnable = false;
            supervisorPrecendence = 0;
            beaconInterval = 0;
            beaconTimeout = 0;
            vLANID = 0;
        }

        /// <summary>
        /// Multi-byte values come from BitConverter, so they are written in the host byte order,
        /// which is little-endian on common platforms.
        /// </summary>
        public void Encode()
        {
            Int32 rawDataIndex = 0;
            Byte[] rawDataArray = new Byte[12];

            // The enable flag is written as exactly 1 or 0.
            rawDataArray[rawDataIndex] = (Byte)(supervisorEnable ? 1 : 0);
            rawDataIndex += 1;

            // Precedence is widened to Int16 and only its first byte is copied. On a little-endian
            // host that is the low byte, so 200 gives bytes C8 00 and C8 is stored.
            Buffer.BlockCopy(BitConverter.GetBytes((Int16)supervisorPrecendence), 0, rawDataArray, rawDataIndex, 1);
            rawDataIndex += 1;

            Buffer.BlockCopy(BitConverter.GetBytes(beaconInterval), 0, rawDataArray, rawDataIndex, 4);
            rawDataIndex += 4;

            Buffer.BlockCopy(BitConverter.GetBytes(beaconTimeout), 0, rawDataArray, rawDataIndex, 4);
            rawDataIndex += 4;

            Buffer.BlockCopy(BitConverter.GetBytes(vLANID), 0, rawDataArray, rawDataIndex, 2);
            rawDataIndex += 2;

            rawData = rawDataArray;
        }

        /// <summary>
        /// Returns false and leaves every field unchanged when fewer than 12 bytes are present.
        /// Bytes past the twelfth are ignored.
        /// </summary>
        public Boolean Decode()
        {
            if (rawData.Length < 12)
            {
                return false;
            }

            Int32 rawDataIndex = 0;

            // Only a byte equal to 1 counts as enabled. Any other value, including other non-zero
            // values, decodes as false.
            supervisorEnable = (rawData[rawDataIndex] == 1);
            rawDataIndex += 1;

            supervisorPrecendence = rawData[rawDataIndex];
            rawDataIndex += 1;


            // Read back with BitConverter in host byte order at the same offsets Encode uses, so
            // Encode followed by Decode on the same machine gives back the original values.
            beaconInterval = BitConverter.ToUInt32(rawData, rawDataIndex);
            rawDataIndex += 4;

            beaconTimeout = BitConverter.ToUInt32(rawData, rawDataIndex);
            rawDataIndex += 4;

            vLANID = BitConverter.ToUInt16(rawData, rawDataIndex);
            rawDataIndex += 2;

            return true;
        }

    }


}
