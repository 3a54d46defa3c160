namespace DTMBase.HARTObjects
{
    /// <summary>
    /// Function names of the HART observe tree. Node names are "ChannelNN_Function", split at
    /// '_', so no name may hold one.
    /// </summary>
    public static class HartPointDefinitionsStrings
    {
        public const string ChannelFunctionName = "Channel";
        public const string DeviceInfoFunctionName = "Device Info";
        public const string DeviceStatusFunctionName = "Device Status";
        public const string ProcessVariablesFunctionName = "Process Variables";
        public const string HARTStatisticsFunctionName = "HART Statistics";
    }

    /// <summary>
    /// Attribute ids of the HART point object (class 0x40F), one instance per channel.
    /// </summary>
    public enum HartPointCIPAttributes : byte
    {
        DeviceInfo = 1,
        DeviceStatus = 2,
        ProcessValue = 3,
        Statistics = 4
    }

    /// <summary>
    /// Indexes of the status icons in the observe controls' image list.
    /// </summary>
    public enum StatusImage
    {
        StatusNone = 0,
        StatusOk = 1,
        StatusFailed = 2
    }
}
