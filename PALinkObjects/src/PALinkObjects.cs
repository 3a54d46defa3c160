/*
 * Declares byte-backed enums, each naming a set of one-byte codes: baud rates, service codes,
 * status replies, interface and mode choices, Modbus data layout options and global control bits.
 * Two namespaces hold near-identical sets, the PALink-prefixed enums in PALinkObjects and the
 * PSPB-prefixed ones in PLX51PBM. Wherever both use the same member name, the numeric value is the
 * same, so a value can move between them through a byte cast. Many members carry a
 * DescriptionAttribute whose text is display wording separate from the member name; the byte value
 * is the code itself. No enum holds state or logic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace PALinkObjects
{
    /// <summary>
    /// Rate codes run from 0x00 to 0x0A in ascending rate order, with Auto at 0x0B. For example,
    /// Baud1500 is stored as 0x07 and its Description text is "1500".
    /// </summary>
    public enum PALinkBaud : byte
    {
        [DescriptionAttribute("9.6")]
        Baud9_6 = 0x00,
        [DescriptionAttribute("19.2")]
        Baud19_2 = 0x01,
        [DescriptionAttribute("31.25")]
        Baud31_25 = 0x02,
        [DescriptionAttribute("45.45")]
        Baud45_45 = 0x03,
        [DescriptionAttribute("93.75")]
        Baud93_75 = 0x04,
        [DescriptionAttribute("187.5")]
        Baud187_5 = 0x05,
        [DescriptionAttribute("500")]
        Baud500 = 0x06,
        [DescriptionAttribute("1500")]
        Baud1500 = 0x07,
        [DescriptionAttribute("3000")]
        Baud3000 = 0x08,
        [DescriptionAttribute("6000")]
        Baud6000 = 0x09,
        [DescriptionAttribute("12000")]
        Baud12000 = 0x0A,
        [DescriptionAttribute("Auto")]
        Auto = 0x0B
    }
    /// <summary>
    /// The service codes form one contiguous run of twelve values, 0x4b to 0x56. PSPBCIPServices
    /// repeats the same run, so (PSPBCIPServices)(byte)PALinkCIPServices.GlobalControl is
    /// PSPBCIPServices.GlobalControl, and both are 0x54.
    /// </summary>
    public enum PALinkCIPServices : byte
    {
        DPV1Class1Read = 0x4b,         //<! DPV1 Read [DPV1Services]
        DPV1Class1Write = 0x4c,         //<! DPV1 Write [DPV1Services]
        DPV1Class2Initialize = 0x4d,         //<! DPV1 Class 2 Initialize
        DPV1Class2Abort = 0x4e,         //<! DPV1 Class 2 Abort [DPV1Services]
        DPV1Class2Read = 0x4f,         //<! DPV1 Class 2 Read
        DPV1Class2Write = 0x50,         //<! DPV1 Class 2 Write
        AlarmExtraction = 0x51,         //<! DPV0 Alarm Extraction [DP0Services]
        SlaveDiagnostics = 0x52,         //<! Slave Diagnostics
        SetSlaveAddress = 0x53,         //<! Set Slave Address
        GlobalControl = 0x54,         //<! Global Control
        StartDiscovery = 0x55,         //<! Start Discovery
        GetDiscoveredList = 0x56,         //<! Get Discovered List
    }
    /// <summary>
    /// Offline is 0x00, so it is also the default value of an unset field of this type.
    /// </summary>
    public enum PALinkCommFailProg : byte
    {
        [DescriptionAttribute("Force to Offline")]
        Offline = 0x00,
        [DescriptionAttribute("Force to Clear")]
        Clear = 0x01
    }
    /// <summary>
    /// The status codes are sparse: 0x03, 0x04, 0x08 and 0x09, among others, have no member.
    /// Casting such a byte gives an unnamed value: Enum.IsDefined returns false for it, and
    /// ToString returns the number, so (PALinkDPStatus)0x08 prints "8". Successful is 0x00, so a
    /// zeroed status byte reads as success.
    /// </summary>
    public enum PALinkDPStatus : byte
    {
        [DescriptionAttribute("Successful")]
        Successful = 0x00,
        [DescriptionAttribute("Unknown Command")]
        UnknownCommand = 0x01,
        [DescriptionAttribute("Invalid Command Data Length")]
        InvalidCommandDataLength = 0x02,
        [DescriptionAttribute("FDL Error ")]
        FDLError = 0x05,
        [DescriptionAttribute("DPV1 Error")]
        DPV1Error = 0x06,
        [DescriptionAttribute("Another Command Busy")]
        AnotherCommandBusy = 0x07,
        [DescriptionAttribute("Invalid RemoteAddress")]
        InvalidRemoteAddress = 0x0A,
        [DescriptionAttribute("Invalid Data Length")]
        InvalidDataLength = 0x0C,
        [DescriptionAttribute("DPV1 Not Initialized")]
        DPV1NotInitialized = 0x0F,
        [DescriptionAttribute("Online State Expected")]
        OnlineStateExpected = 0x11,
        [DescriptionAttribute("Invalid Slave Response")]
        InvalidSlaveResponse = 0x13,
        [DescriptionAttribute("Command Queue Full")]
        CommandQueueFull = 0x16,
        [DescriptionAttribute("Timeout")]
        Timeout = 0x17,
        [DescriptionAttribute("Previous Command in Progress")]
        PreviousCommandinProgress = 0x18
    }
    /// <summary>
    /// None takes 0x00, so a zeroed type byte means no type, and the five named types follow from
    /// 0x01 to 0x05.
    /// </summary>
    public enum PALinkDataType : byte
    {
        None = 0x00,
        BOOL = 0x01,
        SINT = 0x02,
        INT = 0x03,
        DINT = 0x04,
        REAL = 0x05
    }
    /// <summary>
    /// Only 0x00, 0x01 and 0x04 have members here; 0x02 and 0x03, which PSPBInterfaceType uses for
    /// its RTU slave entries, are unnamed. ModbusTCPMaster is 0x04 in both enums.
    /// </summary>
    public enum PALinkInterfaceType : byte
    {
        [DescriptionAttribute("EtherNet/IP")]
        EtherNetIP = 0x00,
        [DescriptionAttribute("Modbus TCP Slave")]
        ModbusTCPSlave = 0x01,
        [DescriptionAttribute("Modbus TCP Master")]
        ModbusTCPMaster = 0x04,
    }
    /// <summary>
    /// As the Description text states, 0x00 selects addresses that count from 0 and 0x01 selects
    /// addresses that count from 1.
    /// </summary>
    public enum PALinkModbusAddressOffsetType : byte
    {
        [DescriptionAttribute("Modbus (Base 0)")]
        Normal = 0x00,
        [DescriptionAttribute("PLC (Base 1)")]
        PLC = 0x01
    }
    /// <summary>
    /// Each Description shows the order of four bytes, with AA BB CC DD as the reference. BBAADDCC
    /// swaps the bytes inside each two-byte pair, DDCCBBAA reverses all four, and CCDDAABB swaps
    /// the two pairs while keeping the order within each pair.
    /// </summary>
    public enum PALinkModbusRealFormat : byte
    {
        [DescriptionAttribute("AA BB CC DD")]
        AABBCCDD = 0x00,
        [DescriptionAttribute("BB AA DD CC")]
        BBAADDCC = 0x01,
        [DescriptionAttribute("DD CC BB AA")]
        DDCCBBAA = 0x02,
        [DescriptionAttribute("CC DD AA BB")]
        CCDDAABB = 0x03
    }
    /// <summary>
    /// The four codes run 0x00 to 0x03 in the listed order, and each Description text equals its
    /// member name.
    /// </summary>
    public enum PALinkModbusRegisterType : byte
    {
        [DescriptionAttribute("CS")]
        CS = 0x00,
        [DescriptionAttribute("IS")]
        IS = 0x01,
        [DescriptionAttribute("IR")]
        IR = 0x02,
        [DescriptionAttribute("HR")]
        HR = 0x03
    }
    /// <summary>
    /// The mode codes here run from 0x00 to 0x02. PSPBMode shares only Quiet at 0x00 by name; its
    /// 0x01 member is StandaloneMaster, and it has no 0x02 member.
    /// </summary>
    public enum PALinkMode : byte
    {
        [DescriptionAttribute("Quiet")]
        Quiet = 0x00,
        [DescriptionAttribute("Master")]
        Master = 0x01,
        [DescriptionAttribute("Redundant Master")]
        RedundantMaster = 0x02,

    }
    /// <summary>
    /// ReleaseClearMode is 0x00, and every other member is a single distinct bit from 0x02 to 0x20,
    /// with 0x01 unused. Bits can therefore be ORed into one byte, so Freeze | Sync gives 0x14. The
    /// enum has no Flags attribute, so such a combination matches no member and ToString prints it
    /// as "20".
    /// </summary>
    public enum PALinkSlaveGlobalControl : byte
    {
        [DescriptionAttribute("Release Clear Mode")]
        ReleaseClearMode = 0x00,
        [DescriptionAttribute("Force Clear Mode")]
        ForceClearMode = 0x02,
        [DescriptionAttribute("Freeze")]
        Freeze = 0x04,
        [DescriptionAttribute("Unfreeze")]
        Unfreeze = 0x08,
        [DescriptionAttribute("Sync")]
        Sync = 0x10,
        [DescriptionAttribute("UnSync")]
        UnSync = 0x20
    }
    public enum PCDDLRTopologyType : byte
    {
        Linear = 0x00,
        Ring = 0x01
    }
    /// <summary>
    /// Instance/reason byte of a DPV1 Class 2 abort (PALinkDPV1Class2AbortRequest). 0x20 is the
    /// value the direct gateway DTMs send when the PC side closes the connection.
    /// </summary>
    public enum Class2AbortReasonsCodes : byte
    {
        /// <summary>
        /// This is the only member, so any other reason byte cast to this type has no name.
        /// </summary>
        PC_ABORTED_V1 = 0x20
    }
}

// The PSPB enums are read by PLX51PBM and ILX56PBM in their own namespace.
namespace PLX51PBM
{
    /// <summary>
    /// Values match PALinkBaud member for member, except that no member has 0x02. A byte of 0x02
    /// cast here therefore has no name and no Description, while 0x03 to 0x0B keep the same names
    /// as in PALinkBaud.
    /// </summary>
    public enum PSPBBaud : byte
    {
        [DescriptionAttribute("9.6")]
        Baud9_6 = 0x00,
        [DescriptionAttribute("19.2")]
        Baud19_2 = 0x01,
        [DescriptionAttribute("45.45")]
        Baud45_45 = 0x03,
        [DescriptionAttribute("93.75")]
        Baud93_75 = 0x04,
        [DescriptionAttribute("187.5")]
        Baud187_5 = 0x05,
        [DescriptionAttribute("500")]
        Baud500 = 0x06,
        [DescriptionAttribute("1500")]
        Baud1500 = 0x07,
        [DescriptionAttribute("3000")]
        Baud3000 = 0x08,
        [DescriptionAttribute("6000")]
        Baud6000 = 0x09,
        [DescriptionAttribute("12000")]
        Baud12000 = 0x0A,
        [DescriptionAttribute("Auto")]
        Auto = 0x0B
    }
    /// <summary>
    /// This enum has the same twelve codes, 0x4b to 0x56, as PALinkCIPServices.
    /// </summary>
    public enum PSPBCIPServices : byte
    {
        DPV1Class1Read = 0x4b,         //<! DPV1 Read [DPV1Services]
        DPV1Class1Write = 0x4c,         //<! DPV1 Write [DPV1Services]
        DPV1Class2Initialize = 0x4d,         //<! DPV1 Class 2 Initialize
        DPV1Class2Abort = 0x4e,         //<! DPV1 Class 2 Abort [DPV1Services]
        DPV1Class2Read = 0x4f,         //<! DPV1 Class 2 Read
        DPV1Class2Write = 0x50,         //<! DPV1 Class 2 Write
        AlarmExtraction = 0x51,         //<! DPV0 Alarm Extraction [DP0Services]
        SlaveDiagnostics = 0x52,         //<! Slave Diagnostics
        SetSlaveAddress = 0x53,         //<! Set Slave Address
        GlobalControl = 0x54,         //<! Global Control
        StartDiscovery = 0x55,         //<! Start Discovery
        GetDiscoveredList = 0x56,         //<! Get Discovered List
    }
    /// <summary>
    /// Offline is 0x00, so it is the default value of this type, as in PALinkCommFailProg.
    /// </summary>
    public enum PSPBCommFailProg : byte
    {
        [DescriptionAttribute("Force to Offline")]
        Offline = 0x00,
        [DescriptionAttribute("Force to Clear")]
        Clear = 0x01
    }
    /// <summary>
    /// This is the same sparse table as PALinkDPStatus, member for member, so a status byte cast to
    /// either enum gets the same name, or no name.
    /// </summary>
    public enum PSPBDPStatus : byte
    {
        [DescriptionAttribute("Successful")]
        Successful = 0x00,
        [DescriptionAttribute("Unknown Command")]
        UnknownCommand = 0x01,
        [DescriptionAttribute("Invalid Command Data Length")]
        InvalidCommandDataLength = 0x02,
        [DescriptionAttribute("FDL Error ")]
        FDLError = 0x05,
        [DescriptionAttribute("DPV1 Error")]
        DPV1Error = 0x06,
        [DescriptionAttribute("Another Command Busy")]
        AnotherCommandBusy = 0x07,
        [DescriptionAttribute("Invalid RemoteAddress")]
        InvalidRemoteAddress = 0x0A,
        [DescriptionAttribute("Invalid Data Length")]
        InvalidDataLength = 0x0C,
        [DescriptionAttribute("DPV1 Not Initialized")]
        DPV1NotInitialized = 0x0F,
        [DescriptionAttribute("Online State Expected")]
        OnlineStateExpected = 0x11,
        [DescriptionAttribute("Invalid Slave Response")]
        InvalidSlaveResponse = 0x13,
        [DescriptionAttribute("Command Queue Full")]
        CommandQueueFull = 0x16,
        [DescriptionAttribute("Timeout")]
        Timeout = 0x17,
        [DescriptionAttribute("Previous Command in Progress")]
        PreviousCommandinProgress = 0x18
    }
    /// <summary>
    /// The codes match PALinkDataType, with None at 0x00.
    /// </summary>
    public enum PSPBDataType : byte
    {
        None = 0x00,
        BOOL = 0x01,
        SINT = 0x02,
        INT = 0x03,
        DINT = 0x04,
        REAL = 0x05
    }
    /// <summary>
    /// EtherNetIP is 0x00 and every code up to 0x06 is used. Slave entries take 0x01 to 0x03 and
    /// master entries take 0x04 to 0x06, each group ordered TCP, RS232, RS485.
    /// </summary>
    public enum PSPBInterfaceType : byte
    { 
        [DescriptionAttribute("EtherNet/IP")]
        EtherNetIP = 0x00,
        [DescriptionAttribute("Modbus TCP Slave")]
        ModbusTCPSlave = 0x01,
        [DescriptionAttribute("Modbus RTU Slave - RS232")]
        Modbus232Slave = 0x02,
        [DescriptionAttribute("Modbus RTU Slave - RS485")]
        Modbus485Slave = 0x03,
        [DescriptionAttribute("Modbus TCP Master")]
        ModbusTCPMaster = 0x04,
        [DescriptionAttribute("Modbus RTU Master - RS232")]
        Modbus232Master = 0x05,
        [DescriptionAttribute("Modbus RTU Master - RS485")]
        Modbus485Master = 0x06
    }
    /// <summary>
    /// The two codes match PALinkModbusAddressOffsetType.
    /// </summary>
    public enum PSPBModbusAddressOffsetType : byte
    {
        [DescriptionAttribute("Modbus (Base 0)")]
        Normal = 0x00,
        [DescriptionAttribute("PLC (Base 1)")]
        PLC = 0x01
    }
    /// <summary>
    /// The serial rate codes 0x00 to 0x07 rise with the rate, and each step doubles the rate except
    /// the step from 38400 to 57600. For example, 0x03 has Description "9600" and 0x04 has "19200".
    /// </summary>
    public enum PSPBModbusBaud : byte
    {
        [DescriptionAttribute("1200")]
        Baud1200 = 0x00,
        [DescriptionAttribute("2400")]
        Baud2400 = 0x01,
        [DescriptionAttribute("4800")]
        Baud4800 = 0x02,
        [DescriptionAttribute("9600")]
        Baud9600 = 0x03,
        [DescriptionAttribute("19200")]
        Baud19200 = 0x04,
        [DescriptionAttribute("38400")]
        Baud38400 = 0x05,
        [DescriptionAttribute("57600")]
        Baud57600 = 0x06,
        [DescriptionAttribute("115200")]
        Baud115200 = 0x07
    }
    /// <summary>
    /// None is 0x00, so an unset parity field reads as None.
    /// </summary>
    public enum PSPBModbusParity : byte
    {
        [DescriptionAttribute("None")]
        None = 0x00,
        [DescriptionAttribute("Odd")]
        Odd = 0x01,
        [DescriptionAttribute("Even")]
        Even = 0x02,
    }
    /// <summary>
    /// None is 0x00, so default(PSPBModbusPollOptimizationStrategyType) is None.
    /// </summary>
    public enum PSPBModbusPollOptimizationStrategyType : byte
    {
        [DescriptionAttribute("None")]
        None = 0x00,
        [DescriptionAttribute("Standard")]
        Standard = 0x01
    }
    /// <summary>
    /// These are the same four byte orders as PALinkModbusRealFormat, with the same codes.
    /// </summary>
    public enum PSPBModbusRealFormat : byte
    {
        [DescriptionAttribute("AA BB CC DD")]
        AABBCCDD = 0x00,
        [DescriptionAttribute("BB AA DD CC")]
        BBAADDCC = 0x01,
        [DescriptionAttribute("DD CC BB AA")]
        DDCCBBAA = 0x02,
        [DescriptionAttribute("CC DD AA BB")]
        CCDDAABB = 0x03
    }
    public enum PSPBModbusRegisterType : byte
    {
        [DescriptionAttribute("CS")]
        CS = 0x00,
        [DescriptionAttribute("IS")]
        IS = 0x01,
        [DescriptionAttribute("IR")]
        IR = 0x02,
        [DescriptionAttribute("HR")]
        HR = 0x03
    }
    /// <summary>
    /// Unlike most enums here, these members carry no DescriptionAttribute. Slave sits at 0x04,
    /// which leaves 0x02 and 0x03 without a member.
    /// </summary>
    public enum PSPBMode : byte
    {
        Quiet = 0x00,
        StandaloneMaster = 0x01,
        Slave = 0x04,
    }
    /// <summary>
    /// The bit values are the same as in PALinkSlaveGlobalControl, so a combined byte such as 0x14
    /// keeps the same bits when cast between the two.
    /// </summary>
    public enum PSPBSlaveGlobalControl : byte
    {
        [DescriptionAttribute("Release Clear Mode")]
        ReleaseClearMode = 0x00,
        [DescriptionAttribute("Force Clear Mode")]
        ForceClearMode = 0x02,
        [DescriptionAttribute("Freeze")]
        Freeze = 0x04,
        [DescriptionAttribute("Unfreeze")]
        Unfreeze = 0x08,
        [DescriptionAttribute("Sync")]
        Sync = 0x10,
        [DescriptionAttribute("UnSync")]
        UnSync = 0x20
    }
}
