using System;
using System.ComponentModel;

namespace FFLinkObjects.CIPObjects
{
    /// <summary>
    /// CIP services the FF gateway answers. Get_Attribute_Single reads the status objects (class
    /// 0x434 instance 1, class 0x435 instance = H1 node); FMS_Message carries an FFLinkFMSRequest
    /// to class 0x434 instance 1 and gets an FFLinkFMSResponse back.
    /// </summary>
    public enum CIPServiceCodeType : byte
    {
        [DescriptionAttribute("Get Attribute Single")]
        Get_Attribute_Single = 0x0E,
        [DescriptionAttribute("FMS Message")]
        FMS_Message = 0x66
    }
}

namespace FFLinkObjects.FFObjects
{
    /// <summary>
    /// Which virtual field device of the H1 station an FMS request addresses. The two DTMs name
    /// the same member differently, so both names carry the same byte code.
    /// </summary>
    public enum FFLinkVFDSelectorType : byte
    {
        [DescriptionAttribute("Remote function block application VFD")]
        Remote_VFD = 0x01,
        Application = Remote_VFD
    }

    /// <summary>
    /// FMS command byte of an FFLinkFMSRequest. Get_OD reads the object description at Index,
    /// Get_OD_All the same with all attributes. GetOD and GetODall are the other DTM's names for
    /// the same codes.
    /// </summary>
    public enum FFLinkFMSCommand : byte
    {
        [DescriptionAttribute("Get OD")]
        Get_OD = 0x01,
        [DescriptionAttribute("Get OD All Attributes")]
        Get_OD_All = 0x02,
        [DescriptionAttribute("Read")]
        Read = 0x03,
        [DescriptionAttribute("Write")]
        Write = 0x04,
        GetOD = Get_OD,
        GetODall = Get_OD_All
    }

    /// <summary>
    /// Status byte of an FFLinkFMSResponse. Only Error carries a meaningful error class and code.
    /// Timeout means the H1 station did not answer within the request's timeout.
    /// </summary>
    public enum FFLinkFMSStatus : byte
    {
        [DescriptionAttribute("OK")]
        OK = 0x00,
        [DescriptionAttribute("Error")]
        Error = 0x01,
        [DescriptionAttribute("Timeout")]
        Timeout = 0x02,
        FFOk = OK,
        FFError = Error
    }
}
