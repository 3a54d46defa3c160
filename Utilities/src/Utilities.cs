namespace Utilities
{
    /// <summary>
    /// Log Event Threshold Options
    /// </summary>
    public enum LogEventThresholdType : byte
    {
        /// <summary>
        /// Values are implicit, Debug = 0 up to Error = 4, so inserting or reordering members
        /// shifts the number of every later member.
        /// </summary>
        Debug,
        Verbose,
        Info,
        Warning,
        Error,
        // The names the DTMs and their forms use, on the same scale; None lets only errors through.
        Low = Verbose,
        High = Warning,
        Exception = Error,
        None
    }
}
