using DTMBase.Interfaces;
using DTMUtilities;
using Jigfdt.Fdt100;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Timers;
using System.Xml.Linq;



namespace DTMBase
{
    /// <summary>
    /// One channel of a device DTM. Each host call is logged and then handed to the owning DTM,
    /// tagged with this channel's name so the DTM can tell its channels apart.
    /// </summary>
    public class DTMChannel :
        IFdtCommunication,
        IFdtCommunicationEvents,
        IFdtChannel,
        IFdtChannelScan,
        IFdtChannelSubTopology,
        IAPLocalChan

    {
        #region Member variables

        private IFdtCommunication upStreamConnection;
        private string systemTag;
        private string channelName;
        private int channelNumber;
        private string currentChildSystemTag;
        private string downStreamProtocolId;
        private string logClassName;
        private string logInstanceName;
        private System.Timers.Timer commTimer;
        private IAPIntface dtm;
        private IDtmEvents dtmEvents;
        private IFdtActiveX fdtActiveX;
        private IFdtTopology fdtTopology;

        #endregion

        #region Change properties to avoid accidental changes

        public IFdtCommunication UpStreamConnection
        {
            get { return upStreamConnection; }
            set { upStreamConnection = value; }
        }

        public string ChannelName
        {
            get { return channelName; }
        }

        public string SystemTag
        {
            get { return systemTag; }
            set { systemTag = value; }
        }

        public string DownStreamProtocolId
        {
            get { return downStreamProtocolId; }
            set { downStreamProtocolId = value; }
        }

        #endregion Change properties to avoid accidental changes

        #region Constructors

        public DTMChannel(
                                int mapchannelNumber,
                                string mapDLLPath,
                                string mapfullClassName,
                                string mapShortname,
                                IAPIntface mapDTM
                            )
        {

            logClassName = "DTMChannel";
            dtm = mapDTM;

            channelNumber = mapchannelNumber; // Note Channels are 1 based)
            // channelNumber is 1-based but the name is 0-based and padded to three digits. For
            // example, channel 1 becomes "Channel 000" and channel 12 becomes "Channel 011". The
            // DTM is addressed by this name in every Instance* call, so changing the format
            // changes how the DTM finds the channel.
            channelName = "Channel " + (channelNumber - 1).ToString("000");
            // The creation time is added so log lines from several instances of the same channel
            // can be told apart. The "hh" format is a 12-hour clock with no AM/PM marker.
            logInstanceName = mapShortname + " " + channelName + " " + DateTime.Now.ToString("dd-MM-yy hh:mm:ss");

            LogInfoEvent("\r\nChannel created, DLL path: " + mapDLLPath +
                                " Class name: " + mapfullClassName);

        }

        #endregion

        #region IFDTaCommunicationEvents

        public void SetEnvironment(IFdtActiveX activeXframe)
        {
            LogInfoEvent("");
            fdtActiveX = activeXframe;
            // The frame object must also implement IFdtTopology and IDtmEvents, or these casts
            // throw InvalidCastException. This method has to run before any method that uses
            // fdtTopology, such as OnAddChild, ValidateAddChild or the child parameter refresh.
            fdtTopology = (IFdtTopology)activeXframe;
            dtmEvents = (IDtmEvents)activeXframe;
        }

        public void RemoveChild()
        {
            LogInfoEvent("");
        }

        private void RemoveChild(string ChildSystemTag)
        {
            LogInfoEvent("" + ChildSystemTag);
        }

        /// <summary>
        /// this doesn't do anything at the momemt
        /// </summary>
        public void SetCommunicationNotification()
        {
            LogInfoEvent("");
        }

        /// <summary>
        /// called when children are connected, or as the catalog DTM executes
        /// the channel queries for the parameters of all its existing children
        /// this is not really useful for anything at this stage because the 
        /// child DTMs don't do anything with them and never have any parameters
        /// </summary>
        private void RefreshAllChildParameters()
        {
            LogInfoEvent("");

            string connectionPath = GetChannelPath();
            string children = fdtTopology.GetChildNodes(systemTag, connectionPath);
            LogXML("children", children);

            XNamespace xmlnamespace = "http://www.fdtgroup.org/FDT/FDT12/Schema/CatalogSchema";
            XNamespace xsin = "http://www.w3.org/2001/XMLSchema-instance";

            // XDocument.Parse throws if the host returns null, empty or malformed XML. If there is
            // no TopologyNodeList element, FirstOrDefault gives null and the loop below is
            // skipped.
            var topologyNode = XDocument.Parse(children).Descendants(xmlnamespace + "TopologyNodeList")
    .Select(el => el).FirstOrDefault();

            LogInfoEvent("TopologyNodeList");
            if (topologyNode != null)
            {
                foreach (var dtmInfo in topologyNode.Descendants(xmlnamespace + "DtmInfo"))
                {
                    if (dtmInfo != null &&
                        dtmInfo.Attribute("type") != null)
                    {
                        // The value of the "type" attribute is the string passed on as the child's
                        // system tag. Nodes without that attribute are skipped.
                        string localChildSystemTag = dtmInfo.Attribute("type").Value;

                        LogInfoEvent("SystemTag");

                        RefreshChildParameters(localChildSystemTag);
                    }
                }
            }

            LogInfoEvent("");

        }

        /// <summary>
        /// Method queries one specific channel child and repeats the values back
        /// </summary>
        private void RefreshChildParameters(string localChildSystemTag)
        {
            LogInfoEvent("");

            //we have to get our parameters correctly from our child as well, just nicetly as example
            LogInfoEvent("localChildSystemTag: " + localChildSystemTag);
            // Each GetDtmForSystemTag is paired with ReleaseDtmForSystemTag further down. If the
            // lookup returns null, the method returns before the release.
            IDtm childDTM = fdtTopology.GetDtmForSystemTag(localChildSystemTag);
            if (childDTM == null)
            {
                LogErrorEvent("No child DTM");
                return;
            }
            IDtmParameter ChildDTMParameter = (IDtmParameter)childDTM;

            //get the parameter list now
            string channelParameters = ChildDTMParameter.GetParameters("");
            LogXML("channelParameterResponse", channelParameters);
            //set the child paramters to themselves, no changes
            bool res = ChildDTMParameter.SetParameters("", channelParameters);
            LogInfoEvent("SetParameters Result=" + res.ToString());

            childDTM = null;

            LogInfoEvent("ReleaseDtmForSystemTag ");
            // Releases the child obtained above so the frame no longer holds it for this channel.
            fdtTopology.ReleaseDtmForSystemTag(localChildSystemTag);

        }

        /// <summary>
        /// getter function to pass back the current child DTM system tag
        /// </summary>
        public void GetCurrentChildSystemTag(out string childSystemTag)
        {
            childSystemTag = currentChildSystemTag;
        }

        /// <summary>
        /// This is called when the pit (e.g. IDTM) is told to "go online"
        /// This is mandatory for Scanning pits. It does not seem to ever actually 
        /// be called for scanning
        /// </summary>
        public bool GoOnline()
        {
            LogInfoEvent("");
            return true;
        }
        /// <summary>
        /// so that is all for connecting to siblings, now let us see how we handle the 
        /// disconnect in the DTM
        /// This function is called from the Host when any connected C-DTM has been 
        /// set Offline. DisconnectOrder to inform the C-DTM that it will be called 
        /// sometime in future for Disconnection. Depending on internel timer
        /// or other fuctions inform the Host that it should call Disconnect*
        /// *Request and *Confirmation and //HIPConfirmConnectionDisconnect Confirmation is obsolete
        /// 
        /// /// The C-DTM is usually "offline" when this is called
        /// </summary>
        public void DisconnectOrder()
        {
            LogInfoEvent("");
            LogInfoEvent("Start Timer to call back to Host to DisconnectRequest (after pause)");
        }
        /// <summary>
        /// Called by the Host when the "predecessor" of a disconnected 
        /// C-DTM requires disconnection
        /// This function is called when the disconnect timer on the C-DTM has elapsed
        /// This could be in response to a disconnect order, or as a result of a OnAbort
        /// </summary>
        public void ProcessDisconnect()
        {
            LogInfoEvent("");

            DisconnectAllChildren();

            LogInfoEvent("");
        }

        private void DisconnectAllChildren()
        {
            LogInfoEvent("");
            LogInfoEvent("");
        }


        /// <summary>
        /// This method is called when the Host wishes to release the 
        /// C-DTM and remove it from memory (e.g. on application close)
        /// BEFORE DESTROY
        /// The C-DTM is usually "offline" when this is called
        /// </summary>
        public void ProcessRelease()
        {
            LogInfoEvent("");
            LogInfoEvent("");
        }

        #region Event handlers

        /// <summary>
        /// elapsed handler of the communication timer
        /// </summary>
        private void commTimer_Elapsed(object sender, ElapsedEventArgs e)
        {

        }

        /// <summary>
        /// Query current DTMstate, used for debug only
        /// </summary>
        private DTMState GetDTMState()
        {
            // dtm must be the concrete DTM class, or this cast throws InvalidCastException. Every
            // forwarding method below relies on the same cast.
            return ((DTM)dtm).DTMState;
        }
        #endregion

        #endregion

        #region IFdtCommunication

        /// <summary>
        /// This method opens a communication channel. 
        /// The request may be send to a child C-DTM or first to hardware depending 
        /// on C-DTM's topology. 
        /// Called by parent DTM
        /// </summary>
        public bool ConnectRequest(
                                IFdtCommunicationEvents callBack,
                                string invokeId,
                                string protocolId,
                                string fieldbusFrame)
        {
            LogInfoEvent("IFdtCommunication.ConnectRequest; invokeId=" + invokeId);
            LogXML("fieldbusFrame", fieldbusFrame);

            // An empty or null frame is rejected here, before the DTM is contacted, and the caller
            // gets false.
            if (string.IsNullOrEmpty(fieldbusFrame))
            {
                LogErrorEvent("No fieldbusFrame XML paramter");
                return false;
            }

            DTMState state = GetDTMState();
            DTM currentDTM = (DTM)dtm;
            // Connecting is refused only while the DTM is going offline or has been destroyed.
            // Every other state is passed on to the DTM.
            if ((state == DTMState.GoingOffline) || (state == DTMState.Destroyed))
            {
                LogErrorEvent("DTM State not ready");
                return false;
            }

            bool returnVal = currentDTM.InstanceConnectRequest(
                                                    channelName,
                                                    callBack,
                                                    invokeId,
                                                    protocolId,
                                                    fieldbusFrame);
            // ToUpper makes the log read "TRUE" or "FALSE".
            LogInfoEvent("returnVal=" + returnVal.ToString().ToUpper());
            return returnVal;

        }

        /// <summary>
        /// Generic transaction request that matach a ConnectResponse
        /// This method causes a usage of the communication channel. Normally, there is a 
        /// shared resource that needs to be scheduled
        /// Called by parent DTM     
        /// </summary>
        public bool TransactionRequest(
                                string invokeId, string fieldbusFrame)
        {
            LogInfoEvent("");
            LogXML("invokeId= " + invokeId, fieldbusFrame);

            // As in ConnectRequest, a transaction with no frame never reaches the DTM.
            if (string.IsNullOrEmpty(fieldbusFrame))
            {
                LogErrorEvent("No fieldbusFrame XML paramter");
                return false;
            }

            bool returnVal = ((DTM)dtm).InstanceTransactionRequest(
                                channelName, invokeId, fieldbusFrame);

            LogInfoEvent("returnVal=" + returnVal.ToString().ToUpper());
            return returnVal;

        }

        /// <summary>
        /// This method closes a communication channel. 
        /// Called by parent DTM
        /// </summary>
        public bool DisconnectRequest(string invokeId, string fieldbusFrame)
        {
            LogInfoEvent("");
            LogXML("invokeId= " + invokeId, fieldbusFrame);

            // This method has no empty-frame check. Whatever frame arrives, including null, is
            // handed to the DTM.
            bool returnVal = ((DTM)dtm).InstanceDisconnectRequest(channelName, invokeId, fieldbusFrame);

            LogInfoEvent("returnVal=" + returnVal.ToString().ToUpper());
            return returnVal;

        }


        /// <summary>
        /// Method is executed by the parent of the channel pit After Abort and 
        /// OnAbort are executed the connection is abnormaly terminated.
        /// or TransactionRequest in case the parent DTM has to repeat the communication
        /// Called by parent DTM
        /// </summary>
        public void Abort(string fieldbusFrame)
        {
            LogInfoEvent("");
            LogXML("onAbort", fieldbusFrame);

            ((DTM)dtm).InstanceAbort(channelName, fieldbusFrame);

        }

        /// <summary>
        /// This method queries the capabilities of the C-DTM concerning the supported 
        /// protocols
        /// </summary>
        public string GetSupportedProtocols()
        {
            LogInfoEvent("");

            // The protocol list comes entirely from the DTM for this channel name. This method
            // adds nothing to it.
            string returnVal = ((DTM)dtm).InstanceGetSupportedProtocols(channelName);
            LogXML("protocols", returnVal);

            return returnVal;
        }


        /// <summary>
        /// The parenting DLT has a long sequence of jobs to complete, and will wait structured for this return. 
        /// Therefore, the parenting DTM must wait until the following blocks of the planned sequence continue with 
        /// the flow diagram in Figure 9. It waits until the DTM responds with SequenceEnd.
        /// DEPRECATED - never actually called
        /// </summary>
        public bool SequenceBegin(string fieldbusFrame)
        {
            LogInfoEvent("");
            LogXML("fieldbusframe", fieldbusFrame);

            // False tells the caller the sequence call is not supported. No state is changed.
            return false; //not implmented
        }

        /// <summary>
        /// Tells the DTM that the long sequence in front of it is now over and the
        /// DTM can continue normal operation later
        /// DEPRECATED - never actually called
        /// </summary>
        public bool SequenceEnd(string fieldbusFrame)
        {
            LogInfoEvent("");
            LogXML("fieldbusframe", fieldbusFrame);

            return false; //not implmented
        }

        /// <summary>
        /// This is supposed to tells the DTM that the Host will ignore no responses to regular
        /// communication attempts, but the DTM will analyse timeouts taken in the 
        /// followingn protocol. The protocol attempt may be accelerated or additional steps may 
        /// need to be made to detect a certain device at all
        /// DEPRECATED - never actually called
        /// </summary>
        public bool SequenceStart(string fieldbusFrame)
        {
            LogInfoEvent("");
            LogXML("fieldbusFrame", fieldbusFrame);

            return false; //not implmented
        }

        #endregion IFdtcommunication

        #region IFdtCommunicationEvents

        /// <summary>
        /// call made back to the C-DTM as a result of a request
        /// normally associates the response with a request
        /// each callback is associated with a request which is normally an 
        /// IFDTcommunication call to the C-DTM
        /// called by the host
        /// </summary>
        public void OnConnectResponse(string invokeId, string response)
        {
            LogInfoEvent("");
            LogXML("invokeId=" + invokeId, response);
        }

        /// <summary>
        /// Host-DTMs call a specific DTMs after request by    
        /// IFDTCommunication which results in OnTransactionResponse
        /// normally a seperate method for each type of DTM request
        /// called by the host
        /// </summary>
        public void OnTransactionResponse(string invokeId, string response)
        {
            LogInfoEvent("");
            LogXML("invokeId=" + invokeId, response);
        }

        /// <summary>
        /// Method is executed by the parent of the channel pit after Abort 
        /// the connection is abnormaly terminated
        /// called by the host
        /// </summary>
        public void OnAbort(string communicationReference)
        {
            LogInfoEvent("");
            LogInfoEvent("communicationReference=" + communicationReference);
        }

        /// <summary>
        /// Similar functions exist for all communication requests
        /// normally the C-DTM will respond with its seperate OnDisconnectResponse
        /// The Host oftern calls Confirmation functions as a follow-up after 
        /// elapsed wait time.
        /// called by the host
        /// </summary>
        public void OnDisconnectResponse(string invokeId, string response)
        {
            LogInfoEvent("");
        }

        #endregion

        #region IFdtChannel

        /// <summary>
        /// builds the path of this channel from the system tag and the channel name
        /// </summary>
        public string GetChannelPath()
        {
            LogInfoEvent("");

            // The path is the system tag and the channel name joined by a dot. For example, "Dev1"
            // and channel 1 give "Dev1.Channel 000". A null systemTag gives ".Channel 000",
            // because string concatenation treats null as empty.
            string returnVal = systemTag + "." + channelName;
            LogInfoEvent("returnVal =" + returnVal);

            return returnVal;
        }


        /// <summary>
        /// This method can be used to get data belonging to the project that should 
        /// be stored with other project data.The C-DTM shall only return the new 
        /// complete data set changed since the last call to GetChannelParameters.
        /// </summary>
        public string GetChannelParameters(string parameterPath, string protocolId)
        {
            LogInfoEvent("");

            // parameterPath and protocolId are passed to the DTM unchanged. Filtering and change
            // tracking, if any, happen there.
            string returnVal = ((DTM)dtm).InstanceGetChannelParameters(
                                                        channelName,
                                                        parameterPath,
                                                        protocolId);

            LogXML("parameters", returnVal);

            return returnVal;
        }

        /// <summary>
        /// This method updates the C-DTM allowing the C-DTM also to react on the change.
        /// Will be called on change of parent parameters always..even if no change
        /// to the  C-DTM parameters
        /// </summary>
        public bool SetChannelParameters(string parameterPath, string protocolId, string xmlDocument)
        {
            LogInfoEvent("");

            // The result is logged and then returned to the caller unchanged.
            bool returnVal = ((DTM)dtm).InstanceSetChannelParameters(channelName, parameterPath, protocolId, xmlDocument);
            LogInfoEvent("SetChannelParameters returns " + returnVal.ToString());

            return returnVal;
        }
        #endregion

        #region IFdtChannelScan

        /// <summary>
        /// This method is called by a parent to start the scan process at this instance.
        /// This method starts the scan process
        /// </summary>
        public bool ScanRequest(string invokeId, string request)
        {
            LogInfoEvent("");
            LogInfoEvent("invokeID=" + invokeId);
            LogXML("request=", request);

            // The scan is started by the DTM. A true result only means the request was accepted
            // for this channel.
            return ((DTM)dtm).InstanceScanRequest(channelName, invokeId, request);
        }

        /// <summary>
        /// This method allows a parent to cancel an asynchronous execution of the scan 
        /// process.This method cancels the scan process
        /// </summary>
        public bool CancelAction(string invokeId)
        {
            LogInfoEvent("");
            // The cancel is matched to its scan by invokeId, so the caller must pass the same id
            // it used for ScanRequest.
            return ((DTM)dtm).InstanceScanCancelAction(channelName, invokeId);
        }


        /// <summary>
        /// When the sub-pit detects a configuration change, it informs 
        /// the parent pit using this function
        /// </summary>
        public void OnAddChild(string childSystemTag)
        {
            LogInfoEvent("");
            LogInfoEvent("childSystemTag=" + childSystemTag);

            //query this child Catalog DTM for its catalog information
            //this will eventually come up in ValidateOnChildAdded in CIPBridge to 
            //determine if this is a valid device child of the device we scanned
            LogInfoEvent("about to GetDTMForSystemTag");
            // The child is looked up only long enough to read its catalog information. If the
            // lookup returns null, the DTM is not told about the child.
            IDtm childDTM = fdtTopology.GetDtmForSystemTag(childSystemTag);
            if (childDTM == null)
            {
                LogErrorEvent("childDTM==null");
                return;
            }

            LogInfoEvent("getting childDTM catalog info");
            IDtmInformation childDtmInfo = (IDtmInformation)childDTM;
            string childInfo = childDtmInfo.GetInformation();

            LogXML("childCatalogInfo", childInfo);

            // The child is released before the DTM is notified. The DTM receives only the
            // information string, not a reference to the child.
            fdtTopology.ReleaseDtmForSystemTag(childSystemTag);

            ((DTM)dtm).InstanceOnAddChild(channelName, childSystemTag, childInfo);
        }

        /// <summary>
        /// This is called when the C-DTM (pit) is told to start scanning its 
        /// capabilities. You can not have scanning unless the DTM supports it
        /// Do not confuse this with a transaction request, even if those are also sent
        /// over the connection you will only call for scanning after the online
        /// connection to the CIP connection stack is complete
        /// </summary>
        public bool ScanRequest(string invokeId)
        {
            LogInfoEvent("");
            LogInfoEvent("invokeId=" + invokeId);

            // The single-argument overload is the same as a scan request with an empty request
            // string.
            return ScanRequest(invokeId, "");
        }

        /// <summary>
        /// Catalog DTM
        /// When the sub-pit loses configuration, it informs the parent pit 
        /// using this function
        /// </summary>
        public void OnRemoveChild(string childSystemTag)
        {
            LogInfoEvent("");
        }

        /// <summary>
        /// DEPRECATED
        /// Although the call technically still works, it is not used by catalog DTMs
        /// at all. Instead, the code uses ValidateAddChildEx
        /// </summary>
        public bool ValidateAddChild(string childsystemTag)
        {
            LogInfoEvent("");

            // Now Validate this child
            DTM currentDTM = (DTM)dtm;

            // check if scanning in progress
            if (currentDTM.CheckChannelScanBusy() == true)
            {
                LogInfoEvent("Channel scan in Progres >>>>");
                return true;
            }

            // query the child device we are adding for its identity
            IDtm childDTM = fdtTopology.GetDtmForSystemTag(childsystemTag);

            LogInfoEvent("");
            IDtmInformation DTMInfo = (IDtmInformation)childDTM;

            LogInfoEvent("");
            string ChildDTMInformation = DTMInfo.GetInformation();

            LogInfoEvent("");
            // The child is released before validation, so the DTM decides from the catalog XML
            // alone.
            fdtTopology.ReleaseDtmForSystemTag(childsystemTag);

            LogInfoEvent("");
            // The result decides whether the host may add the child on this channel.
            return currentDTM.InstanceValidateAddChild(channelName, ChildDTMInformation);
        }

        /// <summary>
        /// deprecated in favor of ValidateRemoveChildEx
        /// </summary>
        public bool ValidateRemoveChild(string childsystemTag)
        {
            LogInfoEvent("");
            // Always true, so removing a child is never refused through this call.
            return true;
        }

        #endregion
        #region Log Functions

        private void LogString(string parm, string value)
        {
            // Every log helper tags its entries with the class name and this instance's name, so
            // the output of all channels can be filtered per instance.
            LogCentral.LogString(logClassName, logInstanceName, parm, value);
        }

        private void LogXML(string heading, XDocument xDocument)
        {
            LogCentral.LogXML(logClassName, logInstanceName, heading, xDocument);
        }

        private void LogXML(string heading, string xmlString)
        {
            LogCentral.LogXML(logClassName, logInstanceName, heading, xmlString);
        }

        private void LogInfoEvent(string message)
        {
            LogCentral.LogInfoEvent(logClassName, logInstanceName, message);

        }

        private void LogErrorEvent(string message)
        {
            LogCentral.LogErrorEvent(logClassName, logInstanceName, message);
        }

        private void LogWarningEvent(string message)
        {
            LogCentral.LogWarningEvent(logClassName, logInstanceName, message);
        }

        #endregion

        private void SaveStringToFile(string filename, string payload)
        {
        }
    }

}
