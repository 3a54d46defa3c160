// Stand-in for the FDT frame's COM interop types (outside code), used so the DTMs build and run.
// Interfaces only: the members are those the DTMs call on the frame, with the signatures their
// call sites fix. No behaviour lives here; a frame implements them.

namespace Jigfdt.Fdt100
{
    /// <summary>
    /// The frame's container interface, given to the DTM in IDtm.Environment.
    /// </summary>
    public interface IFdtContainer
    {
        /// <summary>Returns the path of the frame's XML schemas.</summary>
        string GetXmlSchemaPath();

        /// <summary>Asks the frame to lock the DTM's data set for this instance.</summary>
        bool LockDataSet(string systemTag);

        /// <summary>Asks the frame to unlock the DTM's data set.</summary>
        bool UnlockDataSet(string systemTag);

        /// <summary>Asks the frame to save the DTM's data.</summary>
        bool SaveRequest(string systemTag);
    }

    /// <summary>
    /// Events the DTM raises on the frame.
    /// </summary>
    public interface IDtmEvents
    {
        /// <summary>The application started with this invoke id has closed.</summary>
        void OnApplicationClosed(string invokeId);

        /// <summary>An error message for the user.</summary>
        void OnErrorMessage(string systemTag, string errorMessage);

        /// <summary>The DTM's function list has changed.</summary>
        void OnFunctionChanged(string systemTag);

        /// <summary>The DTM has gone online or offline.</summary>
        void OnOnlineStateChanged(string systemTag, bool onlineState);

        /// <summary>The DTM's parameters have changed.</summary>
        void OnParameterChanged(string systemTag, string parameter);

        /// <summary>The DTM is ready to be released.</summary>
        void OnPreparedToRelease(string systemTag);

        /// <summary>The DTM is ready to lose its communication.</summary>
        void OnPreparedToReleaseCommunication(string systemTag);

        /// <summary>Progress of a longer job.</summary>
        void OnProgress(string systemTag, string title, short percent, bool show);

        /// <summary>The result of a channel scan.</summary>
        void OnScanResponse(string invokeId, string response);
    }

    /// <summary>
    /// Opening and closing the DTM's user controls in the frame.
    /// </summary>
    public interface IFdtActiveX
    {
        /// <summary>Asks the frame to open the user control for a function call.</summary>
        bool OpenActiveXControlRequest(string systemTag, string functionCall);

        /// <summary>Asks the frame to close the user control opened with this invoke id.</summary>
        bool CloseActiveXControlRequest(string invokeId);
    }

    /// <summary>
    /// The project's topology, as the frame keeps it.
    /// </summary>
    public interface IFdtTopology
    {
        /// <summary>Returns the DTM with this system tag, or null.</summary>
        IDtm GetDtmForSystemTag(string systemTag);

        /// <summary>Releases a DTM obtained through GetDtmForSystemTag.</summary>
        bool ReleaseDtmForSystemTag(string systemTag);

        /// <summary>Returns the child nodes below a channel path, as XML.</summary>
        string GetChildNodes(string systemTag, string channelPath);
    }
}
