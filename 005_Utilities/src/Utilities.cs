namespace Utilities
{
    /// <summary>
    /// LED Mode Options
    /// </summary>
    public enum LEDMode : byte
    {
        Solid,
        Flash,
        Railroad
    }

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
        Error
    }

    /// <summary>
    /// Prompt Form Button Options
    /// </summary>
    public enum PromptFormButton : byte
    {
        Ok,
        No,
        Cancel,
        Yes,
        Save,
        NoSave,
        Retry,
        Delete
    }

    /// <summary>
    /// Prompt Form Button Configuration Options
    /// </summary>
    public enum PromptFormButtonConfig : byte
    {
        /// <summary>
        /// Byte-backed and implicitly numbered from 0, so Ok = 0 and DeleteCancel = 6.
        /// </summary>
        Ok,
        OkCancel,
        YesNo,
        YesNoCancel,
        SaveNoSaveCancel,
        RetryCancel,
        DeleteCancel
    }

    /// <summary>
    /// Prompt Form Icon Options
    /// </summary>
    public enum PromptFormIcon : byte
    {
        Tick,
        Cross,
        Question,
        Info,
        Warning,
        Exclamation,
        /// <summary>
        /// None is last, with value 6, so adding an icon before it changes its value.
        /// </summary>
        None
    }
}
