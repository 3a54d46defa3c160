namespace LORBETO.CIP
{
    using System.ComponentModel;

    /// <summary>
    /// CIP service codes (request form, without the 0x80 reply flag).
    /// </summary>
    public enum CIPServiceCodes : byte
    {
        GetAttributesAll = 0x01,
        Reset = 0x05,
        GetAttributeSingle = 0x0E,
        SetAttributeSingle = 0x10,
        UnconnectedSend = 0x52
    }

    /// <summary>
    /// CIP general status codes. Unknown and AbortingTCPCPUC are not sent by devices: Unknown is the
    /// state before a reply is decoded, AbortingTCPCPUC the status of an exchange whose TCP
    /// connection failed or timed out.
    /// </summary>
    public enum CIPGeneralStatusCodes : byte
    {
        Success = 0x00,
        PathSegmentError = 0x04,
        PathDestinationUnknown = 0x05,
        ServiceNotSupported = 0x08,
        NotEnoughData = 0x13,
        AttributeNotSupported = 0x14,
        ObjectDoesNotExist = 0x16,
        AbortingTCPCPUC = 0xFE,
        Unknown = 0xFF
    }

    /// <summary>
    /// Connection priority, bits 10-11 of the network connection parameters.
    /// </summary>
    public enum NetworkConnectionPriority
    {
        Low = 0,
        High = 1,
        Scheduled = 2,
        Urgent = 3
    }

    /// <summary>
    /// Connection type, bits 13-14 of the network connection parameters.
    /// </summary>
    public enum NetworkConnectionType
    {
        Null = 0,
        Multicast = 1,
        PointToPoint = 2
    }

    /// <summary>
    /// Port object (0xF4) attribute 1, port type.
    /// </summary>
    public enum PortObjectPortTypes : ushort
    {
        None = 0,
        ControlNet = 1,
        ControlNetRedundant = 2,
        EtherNetIP = 4,
        DeviceNet = 5
    }

    /// <summary>
    /// Identity object Reset service parameter.
    /// </summary>
    public enum IdentityResetType : byte
    {
        PowerCycle = 0,
        FactoryDefault = 1,
        FactoryDefaultKeepCommParameters = 2
    }

    /// <summary>
    /// Vendor identifiers with their names, read by CIPDefinitions.GetVendorName.
    /// </summary>
    public enum VendorID : ushort
    {
        [Description("Unknown")]
        Unknown = 0,
        [Description("BelveVik Technology Inc")]
        BelveVik = 309,
        [Description("Sydenex Inc")]
        Sydenex = 1370
    }
}
