// Stand-in for the FDT frame's COM interop types (outside code), used so the DTMs build and run.
// Interfaces only: the members are those the DTMs implement, with the signatures their
// implementations fix. No behaviour lives here.

using System.Collections;

namespace Jigfdt.Fdt100
{
    /// <summary>
    /// The main interface of a DTM, called by the frame through the DTM's life.
    /// </summary>
    public interface IDtm
    {
        /// <summary>Initialises a new, not yet persisted instance for the given device type.</summary>
        bool InitNew(string deviceType);

        /// <summary>Passes the user information to the DTM.</summary>
        bool Config(string userInfo);

        /// <summary>Gives the DTM its system tag and the frame's container interface.</summary>
        bool Environment(string mapSystemTag, IFdtContainer container);

        /// <summary>Assigns the communication interface of the parent.</summary>
        bool SetCommunication(IFdtCommunication communication);

        /// <summary>Takes the communication interface away again.</summary>
        bool ReleaseCommunication();

        /// <summary>Asks the DTM to prepare for being released.</summary>
        bool PrepareToRelease();

        /// <summary>Asks the DTM to prepare for losing its communication.</summary>
        bool PrepareToReleaseCommunication();

        /// <summary>Asks the DTM whether it may be deleted from the project.</summary>
        bool PrepareToDelete();

        /// <summary>Sets the user interface language.</summary>
        bool SetLanguage(int languageId);

        /// <summary>Returns the DTM's function list as XML.</summary>
        string GetFunctions(string operationState);

        /// <summary>Starts a function that has no user interface.</summary>
        bool InvokeFunctionRequest(string invokeId, string functionCall);

        /// <summary>Allows or forbids the DTM its own dialogs.</summary>
        bool PrivateDialogEnabled(bool enabled);
    }

    /// <summary>
    /// Device and DTM information.
    /// </summary>
    public interface IDtmInformation
    {
        /// <summary>Returns the DTM's information as XML.</summary>
        string GetInformation();
    }

    /// <summary>
    /// Names the user controls a DTM offers for its functions.
    /// </summary>
    public interface IDtmActiveXInformation
    {
        /// <summary>Returns the class id of the control for a function call.</summary>
        string GetActiveXGuid(string functionCall);

        /// <summary>Returns the ProgId of the control for a function call.</summary>
        string GetActiveXProgId(string functionCall);
    }

    /// <summary>
    /// Gives the frame the DTM's channels.
    /// </summary>
    public interface IDtmChannel
    {
        /// <summary>Returns the collection of the DTM's channels.</summary>
        IFdtChannelCollection GetChannels();
    }

    /// <summary>
    /// Reads and writes the DTM's parameters as XML.
    /// </summary>
    public interface IDtmParameter
    {
        /// <summary>Returns the parameters at the given path as XML.</summary>
        string GetParameters(string parameterPath);

        /// <summary>Sets the parameters at the given path from XML.</summary>
        bool SetParameters(string parameterPath, string fdtXmlDocument);
    }

    /// <summary>
    /// Starts and stops DTM applications.
    /// </summary>
    public interface IDtmApplication
    {
        /// <summary>Asks the DTM to end the application started with this invoke id.</summary>
        bool ExitApplication(string invokeId);

        /// <summary>Starts the application for a function call.</summary>
        bool StartApplication(string invokeId, string functionCall, string windowTitle);
    }

    /// <summary>
    /// Events the frame raises on the DTM.
    /// </summary>
    public interface IFdtEvents
    {
        /// <summary>A child's parameters have changed.</summary>
        void OnChildParameterChanged(string systemTag);

        /// <summary>A DTM data set has been modified.</summary>
        void OnParameterChanged(string systemTag, string parameter);

        /// <summary>A user has locked the data set.</summary>
        void OnLockDataSet(string systemTag, string userName);

        /// <summary>A user has unlocked the data set.</summary>
        bool OnUnlockDataSet(string systemTag, string userName);
    }

    /// <summary>
    /// Produces the device documentation.
    /// </summary>
    public interface IDtmDocumentation
    {
        /// <summary>Returns the documentation for a function call.</summary>
        string GetDocumentation(string functionCall);
    }

    /// <summary>
    /// Compare and verify.
    /// </summary>
    public interface IDtmDiagnosis
    {
        /// <summary>Names the DTM to compare with.</summary>
        bool InitCompare(string systemTag);

        /// <summary>Compares with the DTM named in InitCompare.</summary>
        bool Compare();

        /// <summary>Ends the comparison.</summary>
        bool ReleaseCompare();

        /// <summary>Checks the instance data for consistency.</summary>
        bool Verify();
    }

    /// <summary>
    /// Single instance data access.
    /// </summary>
    public interface IDtmSingleInstanceDataAccess
    {
        /// <summary>Returns the list of accessible items.</summary>
        string GetItemList();

        /// <summary>Reads the selected items.</summary>
        string Read(string itemSelectionList);

        /// <summary>Writes the given items.</summary>
        string Write(string itemList);
    }

    /// <summary>
    /// A user control a DTM offers; the frame initialises and releases it.
    /// </summary>
    public interface IDtmActiveXControl
    {
        /// <summary>Initialises the control for a function call of the given DTM.</summary>
        bool Init(string mapInvokeId, string functionCall, IDtm mapIDtm);

        /// <summary>Asks the control to prepare for being released.</summary>
        bool PrepareToRelease();
    }

    /// <summary>
    /// Communication requests a child sends to its parent's channel.
    /// </summary>
    public interface IFdtCommunication
    {
        /// <summary>Opens a connection; the answer comes through callBack.</summary>
        bool ConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame);

        /// <summary>Sends a transaction on an open connection.</summary>
        bool TransactionRequest(string invokeId, string fieldbusFrame);

        /// <summary>Closes a connection.</summary>
        bool DisconnectRequest(string invokeId, string fieldbusFrame);

        /// <summary>Ends a connection abnormally.</summary>
        void Abort(string fieldbusFrame);

        /// <summary>Returns the protocols the channel supports, as XML.</summary>
        string GetSupportedProtocols();

        /// <summary>Begins a sequence of transactions.</summary>
        bool SequenceBegin(string fieldbusFrame);

        /// <summary>Ends a sequence of transactions.</summary>
        bool SequenceEnd(string fieldbusFrame);

        /// <summary>Starts a sequence of transactions.</summary>
        bool SequenceStart(string fieldbusFrame);
    }

    /// <summary>
    /// Answers to communication requests, delivered to the requester.
    /// </summary>
    public interface IFdtCommunicationEvents
    {
        /// <summary>Answer to ConnectRequest.</summary>
        void OnConnectResponse(string invokeId, string response);

        /// <summary>Answer to DisconnectRequest.</summary>
        void OnDisconnectResponse(string invokeId, string response);

        /// <summary>Answer to TransactionRequest.</summary>
        void OnTransactionResponse(string invokeId, string response);

        /// <summary>The connection has been dropped.</summary>
        void OnAbort(string commRef);
    }

    /// <summary>
    /// One channel of a DTM.
    /// </summary>
    public interface IFdtChannel
    {
        /// <summary>Returns the channel's path.</summary>
        string GetChannelPath();

        /// <summary>Returns the channel's parameters as XML.</summary>
        string GetChannelParameters(string parameterPath, string protocolId);

        /// <summary>Sets the channel's parameters from XML.</summary>
        bool SetChannelParameters(string parameterPath, string protocolId, string xmlDocument);
    }

    /// <summary>
    /// Scanning the fieldbus below a channel.
    /// </summary>
    public interface IFdtChannelScan
    {
        /// <summary>Starts a scan; the result goes to the frame as a scan response.</summary>
        bool ScanRequest(string invokeId, string request);

        /// <summary>Starts a scan with an empty request.</summary>
        bool ScanRequest(string invokeId);

        /// <summary>Cancels the scan started with this invoke id.</summary>
        bool CancelAction(string invokeId);
    }

    /// <summary>
    /// Children below a channel.
    /// </summary>
    public interface IFdtChannelSubTopology
    {
        /// <summary>A child has been added.</summary>
        void OnAddChild(string childSystemTag);

        /// <summary>A child has been removed.</summary>
        void OnRemoveChild(string childSystemTag);

        /// <summary>Asks whether a child may be added.</summary>
        bool ValidateAddChild(string childsystemTag);

        /// <summary>Asks whether a child may be removed.</summary>
        bool ValidateRemoveChild(string childsystemTag);
    }

    /// <summary>
    /// The collection of a DTM's channels.
    /// </summary>
    public interface IFdtChannelCollection
    {
        /// <summary>Number of channels.</summary>
        int Count { get; }

        /// <summary>Returns the channel at the given index.</summary>
        IFdtChannel get_Item(ref object pvarIndex);

        /// <summary>Enumerates the channels.</summary>
        IEnumerator GetEnumerator();
    }
}
