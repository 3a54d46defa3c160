using System.Collections.Generic;
using DTMBase.HARTObjects;
using System.Windows.Forms;
using System.Linq;
using Jigfdt.Fdt100;

namespace DTMBase.Interfaces
{
    /// <summary>
    /// Defines the functions the DTM can call to the protocol's active x control.
    /// </summary>
    public interface IAPComms
    {
        /// <summary>
        /// API reference to call the DTM host application.
        /// </summary>
        IAPIntface DTM { get; set;}

        /// <summary>
        /// API reference to call the channel.
        /// </summary>
        IAPChIntface Channel { get; set; }

        /// <summary>
        /// Retrieves the zero-based channel number
        /// </summary>
        int ChannelNumber { get; set; }

        /// <summary>
        /// True if the child parameters must be refreshed when the communication is set.
        /// </summary>
        bool RequireChildParameterRefreshOnSetCommunication { get; }

        /// <summary>
        /// Set the parent system tag name.
        /// </summary>
        /// <param name="parentName">The system tag of the parent.</param>
        void SetParentName(string parentName);

        /// <summary>
        /// Called by the Host when the communication channel is being shutdown.  
        /// </summary>
        void ProcessRelease();

        /// <summary>
        /// Defines the call from the host to open a new channel (connection request),
        /// using the TransConnectFrame
        /// </summary>
        /// <param name="ConFrame">TransConnectFrame sent to the object to generate a new connection</param>
        /// <param name="invokeId">Invoke ID of the source frame</param>
        /// <param name="upCommRef">Communication reference of the parent.</param>
        /// <param name="SystemTag">System tag of the new comm reference</param>
        /// <param name="ComObj">Interface of the newly created comm reference</param>
        /// <param name="TransConnectFrame">Transaction to originate the new channel at the next level down.  (Form .NET, the frame is the systemtag)</param>
        /// <param name="transactionInvokeId">The Invoke ID of the message</param>
        /// <returns>true if successful, false otherwise</returns>
        bool ProcessConRequest(string ConFrame, string invokeId, string upCommRef, out string SystemTag,
            out object ComObj, out string TransConnectFrame, out string transactionInvokeId);

        /// <summary>
        /// Defines the call from the host to continue transaction on an open communication.
        /// </summary>
        /// <param name="TransFrame">The transaction to send</param>
        /// <param name="upCommRef">The invoke ID of the source frame</param>
        /// <param name="dwnCommRef">The communication reference of the channel</param>
        /// <param name="RequestFrame">Contains the request for lower level communication</param>
        void ProcessTransRequest(string TransFrame, string upCommRef, out string dwnCommRef, out string RequestFrame);

        /// <summary>
        /// Defines the call from the host to process an attributed protocol response.
        /// </summary>
        /// <param name="RespFrame">The transaction frame</param>
        /// <param name="CommRef">the communication reference of the channel</param>
        /// <param name="Message">unset for HART protocol     (depicts the connection for subsequent transaction requests}</param>
        /// <returns>true if the connection was created false otherwise</returns>
        bool ProcessConResponse(string RespFrame, out string CommRef, out string Message);

        /// <summary>
        /// Process a transaction response.
        /// Need the command to get the valid set of responses...
        /// </summary>
        /// <param name="RespFrame">the transaction frame returned from the lower level</param>
        /// <param name="invokeId">the Invoke ID of the source frame</param>
        /// <param name="SubConnect">true if the parent has a sub connection</param>
        /// <param name="ComObj">the interface of the subconnect</param>
        /// <param name="Alt">true = switch to secondary (128 to 255 failure)</param>
        /// <param name="Disconnected">true = the channel is no longer valid</param>
        /// <param name="Response">the transaction frame from the lower level</param>
        /// <param name="nextTransactionFrame">The next transaction, if required.</param>
        /// <param name="nextTransactionInvokeId">The invoke ID of the new transaction if required.</param>
        /// <param name="nextFinalizeConnectionRequest">True if the next transaction is to finalize the connection.</param>
        /// <returns>true if another transaction to this level is required, false if request has been completed.</returns>
        bool ProcessTransResponse(string RespFrame, string invokeId, bool SubConnect, object ComObj,
                                  out bool Alt, out bool Disconnected, out string Response,
                                  out string nextTransactionFrame, out string nextTransactionInvokeId,
                                  out bool nextFinalizeConnectionRequest);

        /// <summary>
        /// Defines the call from the host to process a network scan response.
        /// </summary>
        /// <param name="respFrame">The transaction frame.</param>
        /// <param name="invokeId">Invoke ID of the source frame.</param>
        /// <param name="resultsFrame">The results for the first frame.</param>
        /// <param name="resultsInvokeId">Invoke ID of the results frame.</param>
        /// <param name="nextTransactionFrame">The next transaction, if required.</param>
        /// <param name="nextTransactionInvokeId">The invoke ID of the new transaction if required.</param>
        /// <param name="scanComplete">If true, the scan has completed, if false more transactions are required to continue the scan.</param>
        /// <param name="progress">Progress indicator for total scan progress with network.</param>
        /// <returns>Returns true if it has processed the transaction.</returns>
        bool ProcessScanTransResponse(string respFrame, string invokeId, out string resultsFrame,
            out string resultsInvokeId, out string nextTransactionFrame, out string nextTransactionInvokeId,
            out bool scanComplete, out short progress);

        /// <summary>
        /// Defines the call from the host to process a finalize connect response.
        /// </summary>
        /// <param name="RespFrame">The finalize response</param>
        /// <returns>false for HART protocol since it does not need finalize.</returns>
        bool ProcessDisConResponse(string RespFrame);
        
        /// <summary>
        /// Defines the call from the host to process a finalize connect request.
        /// </summary>
        /// <param name="ReqFrame">The communication reference of the finalize begin frame</param>
        /// <param name="dwnCommRef">The communication reference of the channel</param>
        /// <param name="ResponseFrame">Contains the link finalize frame to the lower layers</param>
        void ProcessDisConRequest(string ReqFrame, out string dwnCommRef, out string ResponseFrame);

        /// <summary>
        /// Requests an abort to the communication channel.  
        /// If the channel doesn't response to the new abort,
        /// DTM ignores the data from the containment stack.
        /// </summary>
        /// <param name="AbortFrame">The abort frame for the HART protocol.</param>
        /// <param name="dwnCommRef">The communication reference of the channel</param>
        void ProcessAbort(string AbortFrame, out string dwnCommRef);

        /// <summary>
        /// Creates the HART abort frame.
        /// </summary>
        /// <param name="CommRef">Adapter to aggregate the abort frame.</param>
        /// <param name="AbortFrame">The return abort frame to be used in the ProcessAbort.  
        /// Always returns the HART Abort Frame</param>
        void GetAbortRequest(string CommRef, out string AbortFrame);

        /// <summary>
        /// Defines the call from the host to Get the device identification.
        /// </summary>
        /// <param name="RespFrame">Response back from the adapter.</param>
        void GetDeviceIdentification(out string RespFrame);

        /// <summary>
        /// Returns a list of downstream supported protocols.  
        /// </summary>
        /// <param name="Protocols">Protocol XML</param>
        void GetSupportedProtocols(out string Protocols);

        /// <summary>
        /// Gets the Channel Parameters provided by the champ.
        /// </summary>
        /// <param name="parameterPath">Path to the parameters</param>
        /// <param name="protocolId"> Protocol Id </param>
        /// <param name="parameters">XML with all the parameters when on entry the XML is empty.  There could be other parameter routines for actual saved values.</param>
        void GetChannelParameters(string parameterPath, string protocolId, out string parameters);

         /// <summary>
        /// Sets the Channel Parameters provided by the DTM.
        /// </summary>
        /// <param name="parameterPath">Path to the parameters</param>
        /// <param name="protocolId">Protocol Id</param>
        /// <param name="XmlDocument">XML with all the parameters when on entry the XML is empty.  There could be other parameter routines for actual saved values.</param>
        bool SetChannelParameters(string parameterPath, string protocolId, string XmlDocument);

        /// <summary>
        /// Defines the call from the host to process a scan request.
        /// </summary>
        /// <param name="invokeId">Invoke ID of the source frame.</param>
        /// <param name="upCommRef">Communication reference of the parent.</param>
        /// <param name="request">Parent scan request.</param>
        /// <param name="scanReqFrame">The frame to initiate the scan at this level.</param>
        /// <param name="newInvokeId">The new invoke id for the channel.</param>
        /// <returns>True if the call was successful</returns>
        bool GetScanRequest(string invokeId, string upCommRef, string request, out string scanReqFrame, 
            out string newInvokeId);

        /// <summary>
        /// Gets the scan request failed frame when the scan transaction is not processed.
        /// </summary>
        /// <param name="ErrFrame">Error frame out.</param>
        /// <param name="newInvokeId">The new invoke id for the channel.</param>
        void GetScanRequestFailed(out string ErrFrame, out string newInvokeId);

        /// <summary>
        /// Clears the session variables from an aborted scan session.
        /// </summary>
        /// <returns>true if the scan has been actually aborted.</returns>
        bool ProcessCancelAction();

        /// <summary>
        /// Retrieves a transaction frame containing a connection request at the next level down.
        /// </summary>
        /// <returns>Connect frame to the next level down.</returns>
        string GetConnectFrame();

        /// <summary>
        /// Requests the disconnect frame to terminate the channel.  
        /// </summary>
        /// <param name="CommRef">Communication reference</param>
        /// <returns>Terminate frame to the next level down.</returns>
        string GetDisconnectFrame(string CommRef);

        /// <summary>
        /// Retrieves a response frame for a failed connect response.
        /// </summary>
        /// <param name="ComObj">Child COM Object to get hardware address</param>
        /// <param name="Response">Failed connect frame</param>
        void GetConnectResponseFail(object ComObj, out string Response);

        /// <summary>
        /// Retrieves the transaction response frame for a failed transaction.
        /// </summary>
        /// <param name="OriginalRequest">The original request containing flags ignore error and ignore response code</param>
        /// <param name="ComObj">The Protocol COM Object, used to get responses</param>
        /// <param name="Response">Failed frame</param>
        void GetTransactionResponseFail(string OriginalRequest, object ComObj, out string Response);

        /// <summary>
        /// Gets a Message that will be sent to the DTM when a user requests for configuration function.
        /// </summary>
        /// <param name="MessageXML">The XML that contains the configuration messages</param>
        void GetConfigFunction(out string MessageXML);
 
        /// <summary>
        /// Validate adding a child to this object.
        /// </summary>
        /// <param name="ChildSystemTag">The SystemTag name of the child to add</param>
        bool ValidateAddChild(string ChildSystemTag);

        /// <summary>
        /// Ask to remove a child.  
        /// </summary>
        /// <returns>True if child may be removed, False if not</returns>
        bool ValidateRemoveChild(string ChildSystemTag);

        /// <summary>
        /// Adds a child to the DTM
        /// </summary>
        /// <param name="ChildSystemTag">The SystemTag name of the child being added</param>
        /// <param name="childInfo">This is in XML format and it contains the current Variable values</param>
        /// <param name="MessageXML">Xml object updates the parameters of this device</param>
        /// <param name="skipChannelSelect">True to skip the channel selection process, false to prompt for channel selection in one is not provided</param>
        /// <param name="Address">0 for this attributed protocol – there is nothing to address
        /// </param>
        void OnAddChild(string ChildSystemTag, string childInfo,
            out string MessageXML, out bool skipChannelSelect, out int Address);

        /// <summary>
        /// Adds a child to the DTM
        /// </summary>
        /// <param name="ChildSystemTag">The SystemTag name of the child being added</param>
        /// <param name="childInfo">This is in XML format and it contains the current Variable values</param>
        /// <param name="chan">The channel number that the child will be added under</param>
        /// <param name="MessageXML">Xml object updates the parameters of this device</param>
        /// <param name="skipChannelSelect">True to skip the channel selection process, false to prompt for channel selection in one is not provided</param>
        /// <param name="Address">0 for this attributed protocol – there is nothing to address</param>
        void OnAddChild(string ChildSystemTag, string childInfo, int chan,
            out string MessageXML, out bool skipChannelSelect, out int Address);

        /// <summary>
        /// Removes the child from the device
        /// </summary>
        /// <param name="ChildSystemTag">The SystemTag name of the child being removed</param>
        void OnRemoveChild(string ChildSystemTag);

         /// <summary>
        /// Gets Child's new variable value update
        /// </summary>
        /// <param name="ParamValues">The values of the current child parameters</param>
        /// <param name="ChildParams">XML Object of all the Child's old parameter values</param>
        /// <param name="ChildSystemTag">The SystemTag name of the child this update is for</param>
        /// <param name="ParameterUpdate">XML Object that contains the Child variable values which need to be updated</param>
        void GetChildUpdate(Dictionary<string, string> ParamValues, string ChildParams,
                            string ChildSystemTag, out string ParameterUpdate);

        /// <summary>
        /// Validates the configuration.
        /// </summary>
        /// <returns>True if the configuration is valid</returns>
        bool ValidateConfig();

        /// <summary>
        /// Updates the comm ref in the supplied frame with the given downstream comm ref.
        /// </summary>
        /// <param name="frameold">The frame whose comm ref will need updating</param>
        /// <param name="upCommRef">The DTM comm reference</param>
        /// <param name="framenew">The updated frame</param>
        void UpdateCommRef(string frameold, string upCommRef, out string framenew);

        /// <summary>
        /// Returns a list of multidrop parameter IDs to add to the stay alive list, 
        /// these parameters are changed by the user but cannot cause any ProcessUpdate 
        /// events
        /// </summary>
        /// <returns>List of parameter IDs</returns>
        List<string> GetStayAliveParamIds();

        /// <summary>
        /// This function is called when one of the parameters that has been set with
        /// bNotifyStayAlive to TRUE has been updated
        /// </summary>
        /// <param name="Caller">StayAlive Master</param>
        /// <param name="e">Empty Argument</param>
        void StayAliveParamChanged(object Caller, System.EventArgs e);

        /// <summary>
        /// Processes the bulk read response.
        /// </summary>
        /// <param name="Frame">Frame returned from Comm to Process</param>
        /// <param name="Parameter">ParamClass that holds the bulk read parameter info</param>
        /// <param name="Parameters">All the Master Parameters in the StayAlive</param>
        /// <returns>True if successfully processed, false if not</returns>
        bool ProcessBulkRead(string Frame, IParamClass Parameter, Dictionary<string, IParamClass> Parameters);

        /// <summary>
        /// Processes the single read/write request/response.
        /// </summary>
        /// <param name="Frame">Frame returned from Comm to Process</param>
        /// <param name="Parameter">ParamClass that holds the StayAlive parameter's data</param>
        /// <param name="WriteRequest">True if this is a WRITE process, FALSE if READ</param>
        /// <returns>True if successfully processed, false if not</returns>
        bool ProcessSingleRW(string Frame, IParamClass Parameter, bool WriteRequest);

        /// <summary>
        /// Returns an XML frame that can be used by Comm in order to request a value for 
        /// a given StayAlive parameter.
        /// </summary>
        /// <param name="oldest">Stay alive parameter requesting read</param>
        /// <param name="CommRef">The comm reference of this communication device</param>
        /// <returns>XML frame that contains the read request</returns>
        string GetSingleReadReq(IParamClass oldest, string CommRef);

        /// <summary>
        /// Returns an XML frame that can be used by Comm in order to request a write on 
        /// a given StayAlive parameter.
        /// </summary>
        /// <param name="oldest">Stay alive parameter requesting write</param>
        /// <param name="CommRef">The comm reference of this communication device</param>
        /// <returns>XML frame that contains the write request</returns>
        string GetSingleWriteReq(IParamClass oldest, string CommRef);
    }
}
