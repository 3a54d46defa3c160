using Utilities;

namespace LORBETO.EtherNetIP
{
    #region ENUMS
    /// <summary>
    /// TCP Interface Config Control Methods
    /// </summary>
    public enum TCPInterfaceConfigControlMethod : byte
    {
        /// <summary>
        /// Each enum is byte-backed so a cast to or from a raw protocol byte maps one-to-one;
        /// values outside the listed members still cast without error.
        /// </summary>
        Static = 0x00,
        BOOTP = 0x01,
        DHCP = 0x02
    }

    /// <summary>
    /// TCP/IP Interface Status Configuration Status
    /// </summary>
    public enum TCIPInterfaceStatusConfigStatus : byte
    {
        /// <summary>
        /// NotSet (0) is the default when a status field is never assigned.
        /// </summary>
        NotSet = 0x00,
        Software = 0x01,
        Harwdware = 0x02,
    }

    /// <summary>
    /// The types of links that the interface uses
    /// </summary>
    public enum EthernetLinkInterfaceType : byte
    {
        Unknown = 0x00,
        Internal = 0x01,
        TwistedPair = 0x02,
        OpticalFiber = 0x03
    }

    /// <summary>
    /// The state of the physical link to the interface
    /// </summary>
    public enum EthernetLinkInterfaceState : byte
    {
        Unknown = 0x00,
        Enabled = 0x01,
        Disabled = 0x02,
        Testing = 0x03
    }

    /// <summary>
    /// Status of the interface auto negotiation
    /// </summary>
    public enum EthernetLinkInterfaceFlag : byte
    {
        /// <summary>
        /// InProgress is 0, so a default or zeroed value reads as negotiation still running rather
        /// than as a result.
        /// </summary>
        InProgress = 0x00,
        ANFailedSpeedFailed  = 0x01,
        ANFailedSpeedOk = 0x02,
        Success = 0x03,
        ForcedNotAuto = 0x04
    }

    /// <summary>
    /// The current requested state from network management
    /// </summary>
    public enum EthernetLinkAdminState : byte
    {
        /// <summary>
        /// Reserved is 0, so only 1 and 2 carry a requested state; a zeroed field means neither.
        /// </summary>
        Reserved = 0x00,
        Enable = 0x01,
        Disable = 0x02
    }

    /// <summary>
    /// Ring Network : Network Status
    /// </summary>
    public enum DLRNetworkStatus : byte
    {
        Normal = 0,
        RingFault = 1,
        UnexpectedLoop = 2,
        PartialNetworkFault = 3,
        RapidFaultRestoreCycle = 4,
    }

    /// <summary>
    /// Ring Network : Network Topology
    /// </summary>
    public enum DLRNetworkTopology : byte
    {
        /// <summary>
        /// Linear is 0, so an unset topology value reads as Linear.
        /// </summary>
        Linear = 0,
        Ring = 1,
    }

    /// <summary>
    /// Ring Network : Supervisor State
    /// </summary>
    public enum DLRSupervisorStatus : byte
    {
        /// <summary>
        /// BackupSupervisor is 0, so an unset value reads as a backup supervisor rather than as
        /// NonDLR.
        /// </summary>
        BackupSupervisor = 0,
        ActiveSupervisor = 1,
        NormalRingNode = 2,
        NonDLR = 3,
        CannotSupportRingParameters = 4
    }
    #endregion
}
