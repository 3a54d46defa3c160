/*
 * Defines byte-backed enumerations for status codes, transaction kinds and lock commands, grouped
 * into regions by protocol. Several members carry Description attributes, which
 * System.ComponentModel offers as display text read through reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DTMUtilities
{
    #region AssetRSI
    #region XMDP
    /// <summary>
    /// Values are not contiguous (3, 4, 8 and others have no member), so casting an arbitrary byte
    /// can give a value with no name and no Description.
    /// </summary>
    public enum PSPXMDPStatus: byte
    {
        [Description("Successful")]
        Successful = 0,
        [Description("Unknown Command")]
        UnknownCommand = 1,
        [Description("Invalid Command Data Length")]
        InvalidCommandDataLength = 2,
        [Description("FDL Error ")]
        FDLError = 5,
        [Description("DPV1 Error")]
        DPV1Error = 6,
        [Description("Another Command Busy")]
        AnotherCommandBusy = 7,
        [Description("Invalid RemoteAddress")]
        InvalidRemoteAddress = 10,
        [Description("Invalid Data Length")]
        InvalidDataLength = 12,
        [Description("DPV1 Not Initialized")]
        DPV1NotInitialized = 15,
        [Description("Online State Expected")]
        OnlineStateExpected = 17,
        [Description("Invalid Slave Response")]
        InvalidSlaveResponse = 19,
        [Description("Command Queue Full")]
        CommandQueueFull = 22,
        [Description("Timeout")]
        Timeout = 23,
        [Description("Previous Command in Progress")]
        PreviousCommandinProgress = 24,
    }

    /// <summary>
    /// Unknown is 0, so a field or array element of this type that has never been set reads as
    /// Unknown.
    /// </summary>
    public enum ProfibusTransactionType : byte
    {
        Unknown = 0,
        ReadRequest = 1,
        WriteRequest = 2,
    }

    #endregion
    #endregion

    #region HART
    /// <summary>
    /// Members fall into two numbered groups, 1 to 3 and 10 to 16. Each Description matches its
    /// member name.
    /// </summary>
    public enum H1TransactionType : byte
    {
        [Description("Unknown")]
        Unknown = 0,
        [Description("SmIdentifyRequest")]
        SmIdentifyRequest = 1,
        [Description("SmSetAddressRequest")]
        SmSetAddressRequest = 2,
        [Description("SmSetPDTagRequest")]
        SmSetPDTagRequest = 3,
        [Description("FmsInitiateRequest")]
        FmsInitiateRequest = 10,
        [Description("FmsGetOdRequest")]
        FmsGetOdRequest = 11,
        [Description("FmsReadRequest")]
        FmsReadRequest = 12,
        [Description("FmsWriteRequest")]
        FmsWriteRequest = 13,
        [Description("FmsAbortRequest")]
        FmsAbortRequest = 14,
        [Description("FmsStatusRequest")]
        FmsStatusRequest = 15,
        [Description("FmsIdentifyRequest")]
        FmsIdentifyRequest = 16
    }

    /// <summary>
    /// Unlock is 0, so the default value of this type means Unlock.
    /// </summary>
    public enum HartLockCommand : byte
    {
        Unlock = 0,
        LockTemporary = 1,
        LockPermanent = 2
    }
}
    #endregion
