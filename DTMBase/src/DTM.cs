using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Jigfdt.COMInterop;
using Jigfdt.Fdt100;
using DTMBase.Components;
using DTMUtilities;
using Utilities;               // for StringHelper
using DTMBase.ENIP;

namespace DTMBase
{
    /// <summary>
    /// Represents a brand and model specific implementation of a Device DTM.
    /// </summary>
    public class DTM : IDtm, IDtmInformation, IDtmActiveXInformation,
        UCOMIPersistPropertyBag, UCOMIPersist, 
        IDtmChannel, IDtmParameter, 
        IFdtCommunicationEvents, IDtmApplication, IFdtEvents,
        IDtmDocumentation, IDtmDiagnosis, IDtmSingleInstanceDataAccess,
        Interfaces.IAPIntface, Interfaces.IAXCntrl


    {

        #region Private data

        /// <summary>
        /// Set once in the constructor and only read through DTMCoreName and DTMCoreVersion;
        /// nothing else in this class changes them.
        /// </summary>
        private string                      dtmCoreVersion;
        private string                      dtmCoreName;    
        /// <summary>
        /// Holds the parameter list, tag, function list and identity fields. The constructor does
        /// not create it, so it must be assigned through DTMDeviceConfig before IDtm.InitNew,
        /// GetFunctions, GetParameters, Load, Save or SetCommunication run, or those calls
        /// dereference null.
        /// </summary>
        private DTMBase.Components.DTMDeviceConfig             dtmDeviceConfig;

        /// <summary>
        /// The container passed to Environment. The same object is also cast to IDtmEvents,
        /// IFdtActiveX and IFdtTopology, so every frame service used here comes from this one
        /// reference.
        /// </summary>
        private IFdtContainer               fdtFrame;

        /// <summary>
        /// Assigned only when the container implements IFdtActiveX; both OpenActiveX methods and
        /// the channels' environment use whatever reference it holds at the time.
        /// </summary>
        private IFdtActiveX                 fdtActiveX;
        /// <summary>
        /// Stored by SetCommunication only in FT Linx mode and only for a non-null argument, so a
        /// later call with null keeps the earlier interface.
        /// </summary>
        private IFdtCommunication           upCommInterface;
        private ENIP.FTCommEvents           upFTCommEvents;
        /// <summary>
        /// The container viewed as IDtmEvents, assigned in Environment. Every OnXxx notification to
        /// the frame goes through it, so those calls need a non-null container to have been given
        /// first.
        /// </summary>
        private IDtmEvents                  frameCallback;

        private FDTChannelCollection        channelCollection;
        private FDTUserInformationClass     userInformation;

        /// <summary>
        /// Lifecycle state that gates InitNew, Config, Load, Save and PrepareToDelete and decides
        /// which functions GetFunctions offers.
        /// </summary>
        private DTMState                    dtmState;
        private DTMUserLevel                userLevel;

        /// <summary>
        /// Passed to GetIDTMParameters to say whether the current data counts as saved. It is true
        /// after property-bag InitNew, Load and Save, and false after IDtm.InitNew, RequestSave,
        /// SetParameters, PrepareToRelease, a successful PrepareToDelete and a child address
        /// update.
        /// </summary>
        private bool                        dataPersistant;
        private bool                        deviceStatusErrorFlag;

        private bool                        privateDialogEnabled;
        /// <summary>
        /// Set by a successful RequestLockDataSet and by the frame's OnLockDataSet event; cleared
        /// by a successful unlock or by OnUnlockDataSet. RequestUnLockDataSet contacts the frame
        /// only while this is true.
        /// </summary>
        private bool                        dataSetLocked;

        /// <summary>
        /// Only SetParameters changes this here, to validModified; GetParameters and Verify read
        /// it, so until then it keeps the enum's default value.
        /// </summary>
        private DTMInstanceDataState        instanceDataState;

        private string                      systemTag;            // identifier for the device. When added to the network a new one is given
                                                                  //  e.g.  Device_1
        private string                      dtmIdentity;
        /// <summary>
        /// Target of a device comparison: set by InitCompare, read by Compare and cleared by
        /// ReleaseCompare, so an empty value means no comparison is in progress.
        /// </summary>
        private string                      compareSystemTag;

        /// <summary>
        /// Filled by InstanceOnAddChild with the channel and tag of the child being added, and
        /// exposed read-only to derived classes through the PendingSlaveAdd properties.
        /// </summary>
        private string                      pendingSlaveAddChannel;
        private string                      pendingSlaveAddSystemTag;

        private string                      logClassName;
        private string                      logInstanceName;

        /// <summary>
        /// ActiveX controls registered with their invoke ids. Entries receive dataset lock status
        /// updates and are closed in PrepareToRelease; OnApplicationReadyToClose removes them.
        /// </summary>
        private List<ActiveXReference>      activeXList;

        #endregion

        #region Public properties


        public IFdtCommunication UpCommInterface
        {
            get { return upCommInterface; }
            set { upCommInterface = value ;}
        }

        public FTCommEvents UpFTCommEvents
        {
            get { return upFTCommEvents; }
            set { upFTCommEvents = value; }
        }

        public string DTMCoreName
        {
            get { return dtmCoreName; }
        }

        public string DTMCoreVersion
        {
            get { return dtmCoreVersion; }
        }

        public DTMBase.Components.DTMDeviceConfig DTMDeviceConfig
        {
            get { return dtmDeviceConfig; }
            set { dtmDeviceConfig = value; }
        }

        public FDTChannelCollection ChannelCollection
        {
            get { return channelCollection; }
            set { channelCollection = value; }
        }

        public FDTUserInformationClass UserInformation
        {
            get { return userInformation; }
        }

        public DTMState DTMState
        {
            get { return dtmState; }
        }

        public string PendingSlaveAddChannel
        {
            get { return pendingSlaveAddChannel; }
        }

        public string PendingSlaveAddSystemTag
        {
            get { return pendingSlaveAddSystemTag; }
        }

        /// <summary>
        /// The three picture properties return null by default; a derived device class overrides
        /// them to supply its own images.
        /// </summary>
        public virtual System.Drawing.Image DeviceImage
        {
            get { return null; }
        }

        public virtual System.Drawing.Image DeviceIcon
        {
            get { return null; }
        }

        public virtual System.Drawing.Image VendorLogo
        {
            get { return null; }
        }

        #endregion // public properties


        #region Constructor

        /// <summary>
        /// Leaves the object in the Up state, which property-bag InitNew and Load both require.
        /// Tags and pending strings start empty, so Compare reports no target until InitCompare
        /// runs. The device configuration is not created here.
        /// </summary>
        public DTM()
        {
             //// get the version number
             dtmCoreVersion = "1.4.0.0";
             dtmCoreName = "DTMBase";

            logClassName = "DTM";             // default
            logInstanceName = "my_DTM";

            // Placeholder user information built from a null string. Config keeps it when the
            // frame gives no user info, and SetParameters reads its UserLevel to refuse observers.
            userInformation = new FDTUserInformationClass(null);
            channelCollection = new FDTChannelCollection();

            dtmState = DTMState.Up;
            systemTag = "";
            dtmIdentity = "";
            compareSystemTag = "";
            pendingSlaveAddChannel = "";
            pendingSlaveAddSystemTag = "";

            activeXList = new List<ActiveXReference>();

            channelScanBusy = false;
        }
        #endregion Constructor




        #region FTCommEvents methods

        /// <summary>
        /// Each UpStream method only logs by default; a derived class overrides them to act on
        /// abort, connect, disconnect and transaction results from the encapsulated bus.
        /// </summary>
        public virtual void UpStreamOnAbort(string commRef)
        {
            LogInfoEvent("UpStreamOnAbort virtual not overridden");
        }

        public virtual void UpStreamOnConnectResponse(string invokeId, string response)
        {
            LogInfoEvent("UpStreamOnConnectResponse virtual not overridden");
        }

        public virtual void UpStreamOnDisconnectResponse(string invokeId, string response)
        {
            LogInfoEvent("UpStreamOnDisconnectResponse virtual not overridden");
        }

        public virtual void UpStreamOnTransactionResponse(string invokeId, string response)
        {
            LogInfoEvent("UpStreamOnTransactionResponse virtual not overridden");
        }

        #endregion FTCommEvents methods


        #region helper methods

        /// <summary>
        /// Asks the frame to lock this DTM's dataset under its system tag and records only success;
        /// a refused lock leaves dataSetLocked as it was, and SetParameters stops when this returns
        /// false.
        /// </summary>
        public bool RequestLockDataSet()
        {
            bool lockResult = fdtFrame.LockDataSet(systemTag);
            if (lockResult == true) { dataSetLocked = true; }
            return lockResult;
        }

        /// <summary>
        /// Returns true only when a lock was held and the frame released it. With no lock held it
        /// returns false without contacting the frame. When the frame refuses, the flag stays set
        /// and the error is both logged and sent to the frame's error display.
        /// </summary>
        public bool RequestUnLockDataSet()
        {
            if (dataSetLocked== true)
            {
                bool unlockResult = fdtFrame.UnlockDataSet(systemTag);
                if (unlockResult == false)
                {
                    const string unlockError = "Unlock dataset failed";
                    LogInfoEvent("RequestUnLockDataSet " + unlockError);
                    frameCallback.OnErrorMessage(systemTag, unlockError);

                    return false;
                }
                else
                {
                    // us we have unlocked allowing other users access
                    dataSetLocked = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The only setter used by Save, SetParameters and InstanceUpdateChildAddress for
        /// dataPersistant, so each change is also logged.
        /// </summary>
        public void SetPersistenceFlag(bool persist)
        {
            dataPersistant = persist;
            LogInfoEvent("SetPersistenceFlag "+ ((persist==true)?"true":"false"));
        }

        /// <summary>
        /// Changes the state with no frame notification; PublishOnOnlineStateChanged and
        /// PublishOnFunctionChanged can report it afterwards.
        /// </summary>
        public void SetDTMStateSilent(DTMState mapDTMState)
        {
            LogInfoEvent("SetDTMStateSilent :" + mapDTMState.ToString());
            this.dtmState = mapDTMState;
        }

       /// <summary>
       /// Notifies OnFunctionChanged only when the state actually changes, and never raises
       /// OnOnlineStateChanged, so moving to Online through this method does not tell the frame
       /// that the device is online.
       /// </summary>
       public void SetDTMState(DTMState mapDTMState)
        {
            LogInfoEvent("SetDTMState :" + mapDTMState.ToString());
            if (this.dtmState != mapDTMState)
            {
                    this.dtmState = mapDTMState;
                    frameCallback.OnFunctionChanged(systemTag);
            }
        }

        /// <summary>
        /// Reports online as true only for the Online state; GoingOnline, for example, is published
        /// as offline.
        /// </summary>
        public void PublishOnOnlineStateChanged()
        {
            LogInfoEvent("PublishOnOnlineStateChanged :" + dtmState.ToString());
            frameCallback.OnOnlineStateChanged(systemTag, dtmState == DTMState.Online);
        }
        
        public void PublishOnFunctionChanged()
        {
            LogInfoEvent("PublishOnFunctionChanged :" + dtmState.ToString());
            frameCallback.OnFunctionChanged(systemTag);
        }
        

        /// <summary>
        /// Setting the flag while already Online sends nothing. Clearing it changes state and
        /// notifies the frame only from Online or GoingOnline; from any other state it just logs.
        /// Both directions send the online state first and the function change second.
        /// </summary>
        public void SetOnlineFlag(bool onlineFlag)
        {
            // we go online when the channel is selected and the device comms is changed
            if (onlineFlag == true)
            {
                if (dtmState != DTMState.Online)
                {
                    LogInfoEvent("Setting OnlineFlag");
                    dtmState = DTMState.Online;
                    frameCallback.OnOnlineStateChanged(systemTag, true);

                    LogInfoEvent("Call OnFunctionChange");
                    frameCallback.OnFunctionChanged(systemTag);
                }
            }
            else
            {
                LogInfoEvent("Clearing OnlineFlag");
                switch (dtmState)
                {
                    case DTMState.Online:
                    case DTMState.GoingOnline:
                        // The state becomes GoingOffline, not an offline state;
                        // PrepareToReleaseCommunication, ENIPComm after the gateway drops, or
                        // DisconnectMain after a refused gateway, then moves it on to CommunicationSet.
                        dtmState = DTMState.GoingOffline;

                        LogInfoEvent("Calling OnOnlineStateChange");
                        frameCallback.OnOnlineStateChanged(systemTag, false);

                        LogInfoEvent("Call OnFunctionChange");
                        frameCallback.OnFunctionChanged(systemTag);
                        break;
                }
            }
        }

        /// <summary>
        /// Called by the ActiveX control to identify to the DTM the activeX reference is available
        /// </summary>
        /// <param name="aPActiveXFunctions"></param>
        /// <param name="invokeId"></param>
        public void RegisterActiveX( DTMBase.Interfaces.IAPActiveXFunctions aPActiveXFunctions, string invokeId)
        {
            LogInfoEvent("RegisterActiveX ");
            // Registering the same invoke id twice keeps two entries; DeregisterActiveX later
            // removes every entry with that id at once.
            ActiveXReference activeXRef = new ActiveXReference(aPActiveXFunctions, invokeId);
            activeXList.Add(activeXRef);
            LogInfoEvent("RegisterActiveX, count= " + activeXList.Count.ToString());
        }

        /// <summary>
        /// Called by the ActiveX control when it closes to deregister the reference (that is we dispose of the control)
        /// </summary>
        /// <param name="invokeId"></param>
        public void DeregisterActiveX( string invokeId)
        {
            LogInfoEvent("DeregisterActiveX ");
            // Removing an id that was never registered leaves the list unchanged, so a repeated
            // deregistration is harmless.
            activeXList.RemoveAll(r=>r.InvokeID == invokeId);
            LogInfoEvent("DeregisterActiveX, count= " + activeXList.Count.ToString());
        }

        /// <summary>
        /// Called on the dataset locked or unlocked to allow the UI to set the button on /off etc
        /// </summary>
        /// <param name="updateLockStatus"></param>
        private void UpdateAllActiveXControls(bool updateLockStatus)
        {
            // Pushes the lock flag to every registered control in registration order; with no
            // registrations nothing is called.
            if (activeXList == null) { return; }
            
            foreach( var item in activeXList ) {
                item.ActiveXFunctions.UpdateDataSetLockStatus(updateLockStatus);
            }
            return;
        }

        /// <summary>
        /// Clears the persistence flag before asking the frame to save, so GetParameters reports
        /// the data as unsaved until Save sets the flag back to true.
        /// </summary>
        public void RequestSave()
        {
            LogInfoEvent("RequestSave");

            dataPersistant = false;   // cause the save to happen

            LogInfoEvent("Calling fdtFrame.SaveRequest");
            fdtFrame.SaveRequest(systemTag);

            LogInfoEvent("RequestSave complete");
        }

        /// <summary>
        /// Plain flag for a derived class's channel scan; only SetChannelScanBusy changes it and
        /// CheckChannelScanBusy reads it, with no synchronisation between them.
        /// </summary>
        private bool channelScanBusy;

        public void SetChannelScanBusy(bool busy)
        {
            LogInfoEvent("SetChannelScanBusy :"+busy.ToString());
            channelScanBusy = busy;
        }

        public bool CheckChannelScanBusy()
        {
            LogInfoEvent("CheckChannelScanBusy :" + channelScanBusy.ToString());
            return channelScanBusy;
        }
        #endregion helper methods


        #region Instance methods

            /// <summary>
            /// Hook called by IDtm.SetCommunication after the state is already CommunicationSet;
            /// its result becomes the value returned to the frame, so the default false reports
            /// failure unless a derived class overrides it.
            /// </summary>
            public virtual bool InstanceSetCommunication()
            {
                LogInfoEvent("InstanceSetCommunication");
                return false;
            }

            /// <summary>
            /// This hook and the channel hooks that follow (transaction, disconnect, abort, scan,
            /// protocols, channel parameters, child validation) only log by default and return
            /// false, an empty string or nothing, so a derived DTM that does not override one
            /// reports failure or no data for that request.
            /// </summary>
            public virtual bool InstanceConnectRequest(string channelName, IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
            {
                LogInfoEvent("InstanceConnectRequest: this is virtual must be implemented in child !!!");
                return false;
            }
        
            public virtual bool InstanceTransactionRequest(string channelName, string invokeId, string fieldbusFrame)
            {
                LogInfoEvent("InstanceTransactionRequest: this is virtual must be implemented in child !!!");
                return false;
            }

            public virtual void InstanceOnENIPResponse(string channelName, ENIP.ENIPTransaction enipTransaction)
            {
                LogInfoEvent("InstanceOnENIPResponse: this is virtual must be implemented in child !!!");
            }        

            public virtual bool InstanceDisconnectRequest(string channelName, string invokeId, string fieldbusFrame)
            {
                LogInfoEvent("InstanceDisconnectRequest: this is virtual must be implemented in child !!!");
                return false;
            }

            public virtual void InstanceAbort(string channelName, string fieldbusFrame)
            {
                LogInfoEvent("InstanceAbort: this is virtual must be implemented in child !!!");
            }

            public virtual bool InstanceScanRequest(string channelName, string invokeId, string request)
            {
                LogInfoEvent("InstanceScanRequest: this is virtual must be implemented in child !!!");
                return false;
            }

            public virtual bool InstanceScanCancelAction(string channelName, string invokeId)
            {
                LogInfoEvent("InstanceScanCancelAction: this is virtual must be implemented in child !!!");
                return false;
            }
   
            public virtual void InstanceScanIntervalRefresh(string channelName)
            {
                LogInfoEvent("InstanceScanIntervalRefresh: this is virtual must be implemented in child !!!");
            }

            public virtual string InstanceGetSupportedProtocols(string channelName)
            {
                LogInfoEvent("InstanceGetSupportedProtocols: this is virtual must be implemented in child !!!!!!!");
                return "";
            }

            public virtual string InstanceGetChannelParameters(string channelName, string parameterPath, string protocolId)
            {
                LogInfoEvent("InstanceGetChannelParameters - this is virtual must be implemented in child !!!");
                return "";
            }

            public virtual bool InstanceSetChannelParameters(string channelName, string parameterPath, string protocolId, string xmlDocument)
            {
                LogInfoEvent("InstanceSetChannelParameters - this is virtual must be implemented in child  !!!");
                return false;
            }

            public virtual bool InstanceValidateAddChild(string channelName, string strChildInfo)
            {
                LogInfoEvent("InstanceValidateAddChild - this is virtual must be implemented in child !!!");
                return false;
            }


            /// <summary>
            /// Stores the pending channel and child tag before anything else, so the
            /// PendingSlaveAdd properties hold them on either path. When FreshlyScanned returns
            /// false, as it does by default, a function call is built and the address ActiveX is
            /// opened for it.
            /// </summary>
            public virtual void InstanceOnAddChild(string channelName, string childSystemTag, string strChildInfo)
            {
                //// store the childs system tag
                pendingSlaveAddChannel = channelName;
                pendingSlaveAddSystemTag = childSystemTag;

                LogInfoEvent("InstanceOnAddChild :" + channelName);

                if (FreshlyScanned())
                {
                    // no new address as this was a slave that had been uploaded from the network
                    LogInfoEvent("InstanceOnAddChild - device was newly uploaded to " + channelName + ", no address based DTM handling");
                    LogInfoEvent("OneStep - 20");
                    return;
                }
                // here the child had not been added to the tree but it has been found during a scan - hence the topmost select to get back to the channel
                const string strScanName = "Scan Ethernet";
                const string strEmpty = "";

                const string strXmlSpaceName = "http://www.w3.org/XML/1998/namespace";

                // Because xmlns and xSpace hold the same URI, the x prefix declared below names
                // the element namespace too, and the Arguments child lands in the same namespace
                // as its parents.
                XNamespace xmlns = "urn:schemas-microsoft-com:office:excel";
                XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
                XNamespace xSpace = "urn:schemas-microsoft-com:office:excel";


                XNamespace xsd = "http://www.w3.org/2001/XMLSchema";


                // These namespace declarations and attributes build the function call passed to
                // OpenActiveX; GetActiveXGuid and GetActiveXProgId look up
                // FunctionActiveXLocalMethod (excel namespace) and its protocol and space attributes
                // (spreadsheet namespace). The protocol is the ShortAddress function id, 54 in
                // every DTM.
                XElement xFunctions = new XElement(xmlns + "Functions",
                    new XAttribute(XNamespace.Xmlns + "ss", ss.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "x", xSpace.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "xsd", xsd.NamespaceName)
                    );


                XElement xFunction = new XElement(xmlns + "FunctionActiveXLocalMethod",
                    new XAttribute(ss + "protocol", "54"),
                    new XAttribute(ss + "space", strEmpty)
                    );


                XElement xArguments = new XElement(xSpace + "Arguments", 
                                                    new XAttribute("childSystemTag", strXmlSpaceName)
                                                    );

                xFunction.Add(xArguments);
                xFunctions.Add(xFunction);
                // Serialises the tree into the string that is logged and passed to OpenActiveX,
                // which sends it to the frame under this DTM's system tag.
                string strTopMostScanParams = DTMUtilities.XMLHelper.ConvertXMLElementToString(xFunctions);

                LogXML("InstanceOnAddChild - scan request", strTopMostScanParams);

                OpenActiveX(strTopMostScanParams);
            }

            /// <summary>
            /// Decides whether InstanceOnAddChild skips opening the address dialog; the default
            /// false means every added child goes on to open it.
            /// </summary>
            public virtual bool FreshlyScanned()
            {
                LogInfoEvent("FreshlyScanned - this must be overridden and return true in the case of being added from the network scan");
                return false;
            }

            /// <summary>
            /// Rewrites a child's address in three steps: read the child DTM's whole parameter
            /// document (empty path), let InstanceUpdateChildParameters produce a changed document
            /// with the new address, and write it back. The child is then released and this DTM's
            /// persistence flag is cleared. With the default InstanceUpdateChildParameters
            /// returning false, the method stops before any write.
            /// </summary>
            public virtual void InstanceUpdateChildAddress(string channelName, string childSystemTag, byte slaveAddress)
            {
                LogInfoEvent("channelName=" + channelName + " slaveAddress=" + slaveAddress.ToString());
                LogInfoEvent("channelName=" + channelName + " childSystemTag=" + childSystemTag);

                // The container must implement IFdtTopology for this cast; the topology resolves
                // the child's system tag to its DTM.
                IFdtTopology topology = (IFdtTopology)fdtFrame;

                IDtm dtm=topology.GetDtmForSystemTag(childSystemTag);

                if (dtm == null ){
                    LogErrorEvent("InstanceUpdateChildAddress - did not find the dtm for this child");
                    return;
                }

                IDtmParameter idtmparam = (IDtmParameter)dtm;

                string parametersActual = idtmparam.GetParameters("");
                LogXML("InstanceUpdateChildAddress", parametersActual);

                string parametersUpdate;

                if (!InstanceUpdateChildParameters(parametersActual, slaveAddress, out parametersUpdate))
                {
                    LogErrorEvent("InstanceUpdateChildAddress - InstanceUpdateChildParameters returned false");
                    return;
                }

                LogXML("InstanceUpdateChildAddress - update to be applied", parametersUpdate);

                // The child's SetParameters result is only logged; the release and the flag
                // clearing below run whether it succeeded or not.
                bool paramResult = idtmparam.SetParameters("", parametersUpdate);
                LogInfoEvent("InstanceUpdateChildAddress paramResult = " + paramResult.ToString());

                idtmparam = null;
                dtm=null;

                LogInfoEvent("InstanceUpdateChildAddress - releaseDtmForSystemTag");
                topology.ReleaseDtmForSystemTag(childSystemTag);

                LogInfoEvent("InstanceUpdateChildAddress - calling SetPersistenceFlag(false)");
                SetPersistenceFlag(false);                      // required to save the updated child info

            }
        
            /// <summary>
            /// The default hands back the document unchanged and returns false, which makes
            /// InstanceUpdateChildAddress stop before writing; a derived class inserts the slave
            /// address and returns true.
            /// </summary>
            public virtual bool InstanceUpdateChildParameters(string parameters, byte slaveAddress, out string parametersUpdate)
            {
                LogInfoEvent("InstanceUpdateChildParameters - virtual not overridden");
                parametersUpdate = parameters;
                return false;
            }


            /// <summary>
            /// Both outputs are set to 0 and empty first, so every return path leaves them
            /// assigned; a child tag with no DTM returns those defaults.
            /// </summary>
            public virtual void InstanceGetChildAddressAndDescription(string channelName, string childSystemTag, out byte slaveAddress, out string description)
            {
                LogInfoEvent("channelName=" + channelName + "   childSystemTag=" + childSystemTag);

                slaveAddress = 0;
                description = "";

                IFdtTopology topology = (IFdtTopology)fdtFrame;

                IDtm dtm = topology.GetDtmForSystemTag(childSystemTag);

                if (dtm == null)
                {
                    LogErrorEvent("GetChildAddressAndDescription - did not find the dtm for this child");
                    return;
                }

                IDtmParameter idtmparam = (IDtmParameter)dtm;

                string strParamString =  idtmparam.GetParameters("");

                // The child is released as soon as its parameter text is read; the parsing below
                // works only on that string.
                topology.ReleaseDtmForSystemTag(childSystemTag);

                dtm = null;
                topology = null;

                LogXML("GetChildAddressAndDescription", strParamString);

                // The address and the description are parsed independently, so a failed address
                // parse still lets the description be read, and the reverse.
                if (!InstanceGetChildAddressFromParameters(strParamString, out slaveAddress))
                {
                    LogErrorEvent("GetChildAddressAndDescription -InstanceGetChildAddressFromParameters false");
                }

                if (!InstanceGetChildDescriptionFromParameters(strParamString, out description))
                {
                   LogErrorEvent("GetChildAddressAndDescription -InstanceGetChildDescriptionFromParameters false");
                }

                LogInfoEvent("GetChildAddressAndDescription - channel=" + channelName + "  slaveAdd=" + slaveAddress.ToString() + " description=" + description);

            }



            /// <summary>
            /// Both default parsers log, set a neutral output (0 or empty) and return false, so
            /// GetChildAddressAndDescription logs two errors unless a derived class overrides them.
            /// </summary>
            public virtual bool InstanceGetChildAddressFromParameters(string parameters, out byte slaveAddress)
            {
                LogInfoEvent("InstanceGetChildAddressFromParameters - virtual not overridden");
                slaveAddress = 0;
                return false;
            }

            public virtual bool InstanceGetChildDescriptionFromParameters(string parameters, out string description)
            {
                LogInfoEvent("InstanceGetChildDescriptionFromParameters - virtual not overridden");
                description = "";
                return false;
            }

            /// <summary>
            /// IDtm.PrepareToRelease ignores this result and notifies the frame whatever it
            /// returns.
            /// </summary>
            public virtual bool InstancePrepareToRelease()
            {
                LogInfoEvent("InstancePrepareToRelease- this is virtual and must be implemented in child !!!");
                return true;
            }

            /// <summary>
            /// Called first by IDtm.PrepareToReleaseCommunication, before the channels disconnect;
            /// its result is ignored there too.
            /// </summary>
            public virtual bool InstancePrepareToReleaseCommunication()
            {
                LogInfoEvent("InstancePrepareToReleaseCommunication - this is virtual and must be implemented in child !!!");
                return true;
            }

            /// <summary>
            /// The response buffer is passed by reference so an override can replace it; the
            /// default leaves it untouched and returns false.
            /// </summary>
            public virtual bool InstanceGetCIPAttributeSingle(UInt16 classID, UInt16 instanceID, UInt16 attributeID, ref byte[] response)
            {
                LogInfoEvent("InstanceGetCIPAttributeSingle - this is virtual and must be implemented in child !!!");
                return false;
            }
        #endregion // Instance methods


        #region Private methods

            /// <summary>
            /// Asks the frame to open an ActiveX control for this system tag with the given
            /// function call. The frame later hands that call to GetActiveXGuid and
            /// GetActiveXProgId.
            /// </summary>
            public bool OpenActiveX(string functionalCall)
            {
                LogInfoEvent( "OpenActiveX, call= "+functionalCall);
                bool result=fdtActiveX.OpenActiveXControlRequest(systemTag, functionalCall);
                return result;
            }


            /// <summary>
            /// Forwards scan results to the frame under the caller's invoke id, not under the
            /// system tag.
            /// </summary>
            public void SendOnScanResponse(string invokeId, string resultsFrame)
            {
                LogInfoEvent("SendOnScanResponse");
                frameCallback.OnScanResponse(invokeId, resultsFrame);
            }
            /// <summary>
            /// Progress goes to the frame under this DTM's system tag; percent and the show flag
            /// are passed through unchanged.
            /// </summary>
            public void SendOnProgress(string title, Int16 percent, bool show)
            {
                LogInfoEvent("SendOnProgress:" + title + " percent:"+percent.ToString()+" show:"+show.ToString());
                frameCallback.OnProgress(systemTag, title, percent, show);
            }
        #endregion // Private helper methods


        #region interface IDtm
        /// <summary>
        /// Only valid right after Environment has turned a new instance into NewEnabled; any other
        /// state, including a loaded one, is refused.
        /// </summary>
        bool IDtm.InitNew(string deviceType)
        {
            LogInfoEvent("InitNew - Enter, state=" + dtmState.ToString());
            LogXML("InitNew device type", deviceType);

            // Compares the enum's name as text, so this check depends on the member being named
            // exactly NewEnabled.
            if ((this.dtmState.ToString() != "NewEnabled"))
            {
                LogErrorEvent("Attempting to create a DTM in an incorrect state where previously persisted. State=" + dtmState.ToString()+".  Refusing this request.");
                return false;
            }

            // Identity is the five configuration numbers joined as text with no separator; for
            // example manufacturer 1, device type 12, product code 3, major 2 and minor 1 give
            // "112321".
            this.dtmIdentity = this.dtmDeviceConfig.ManufacturerID.ToString() + this.dtmDeviceConfig.DeviceTypeId.ToString() + this.dtmDeviceConfig.ProductCode.ToString() + this.dtmDeviceConfig.MajorVersion.ToString() + this.dtmDeviceConfig.MinorVersion.ToString();

            // Running is the state Config requires, and the persistence flag is cleared so the new
            // data reads as unsaved.
            dtmState = DTMState.Running;
            dataPersistant = false;

            LogInfoEvent("InitNew - Exit");
            return true;
        }

        /// <summary>
        /// Moves Running to Configured. Any other state is refused with a warning and leaves the
        /// state unchanged.
        /// </summary>
        bool IDtm.Config(string userInfo)
        {

            LogInfoEvent("Config - Enter OneStep - 22");
            LogXML("Config userInfo", userInfo);
            try {

                if (this.dtmState.ToString() != "Running")
                {
                    LogWarningEvent("Attempting to configure a DTM in an incorrect state:" + dtmState.ToString() + ".  Refusing this request.");
                    return false;
                }

                // sometimes I'm seeing the userInfo has a null name-see logging  - so DTM should not fail to configure itself

                 if (String.IsNullOrEmpty(userInfo))            // typically from the ABC config tool
                 {
                     // leave the userinformation as the DTM previously set it.
                     LogInfoEvent("UserInfo was given nothing");
                 }
                 else
                 {
                     // A non-empty string replaces the user information; if the parsed user name
                     // is empty, configuration is refused and the state stays Running.
                     userInformation = new FDTUserInformationClass(userInfo);

                     if (userInformation.UserName == "")
                     {
                         LogWarningEvent("No valid userInfo was supplied. We cannot proceed");
                         return false;
                     }
                 }


                dtmState = DTMState.Configured;
                LogInfoEvent("Config - Exit - returning true");

                return true;
            }
            catch (Exception e) {
                // An exception is logged and an error text is also sent to the frame's error
                // display.
                LogInfoEvent("DTM Exception:" + e.Message);
                LogErrorMessageToFrame("DTM problem during configuration");
                return true;
            }

        }

        /// <summary>
        /// Records the system tag and container and takes the frame callback and optional ActiveX
        /// interface from the container. With a null container those references keep their earlier
        /// values.
        /// </summary>
        bool IDtm.Environment(string mapSystemTag, IFdtContainer container)
        {
             LogInfoEvent("Environment - Enter OneStep - 23 :" + systemTag);
            systemTag = mapSystemTag;

            fdtFrame = container;

            if (container != null) 
            {
                frameCallback = (IDtmEvents)container;

                string xmlFile = container.GetXmlSchemaPath();

                if (fdtFrame is IFdtActiveX)
                {
                    fdtActiveX = (IFdtActiveX)fdtFrame;
                }
            }

            // A new instance (NewCreated, from property-bag InitNew) becomes NewEnabled, ready for
            // IDtm.InitNew; every other state, such as ExistingCreated after Load, becomes
            // Running.
            dtmState = (DTMState.NewCreated == this.dtmState) ? DTMState.NewEnabled : DTMState.Running;

            // update the local references to the FDT environment for the IO connections
            foreach (object item in channelCollection)
            {
                // Every channel object must implement IAPLocalChan or the cast throws; each
                // receives the current ActiveX reference and the new system tag.
                DTMBase.Interfaces.IAPLocalChan localPort = (DTMBase.Interfaces.IAPLocalChan)item;
                localPort.SetEnvironment(fdtActiveX);
                localPort.SystemTag = systemTag;
            }

            LogInfoEvent("Environment - Exit :" + systemTag);
            return true;
        }

        /// <summary>
        /// Moves to CommunicationSet whatever the current state and whatever
        /// InstanceSetCommunication returns, then returns that hook's result to the frame.
        /// </summary>
        bool IDtm.SetCommunication(IFdtCommunication communication)
        {
            LogInfoEvent("SetCommunication - Enter, state=" + dtmState.ToString());

            // The state is set before the hook runs, so an override already sees CommunicationSet.
            dtmState = DTMState.CommunicationSet;

            bool res = this.InstanceSetCommunication();

            // handling the encapsulation bus
            if (dtmDeviceConfig.IsFTLinxMode)
            {

                // The event handler is created on the first call only and given this DTM; later
                // calls keep the same handler.
                if (upFTCommEvents == null)
                {
                    LogInfoEvent("SetCommunication dtm creating fieldbus event handler ");
                    upFTCommEvents = new FTCommEvents(this);
                }

                if (communication != null)
                {
                    LogInfoEvent("SetCommunication dtm setting FT Linx fieldbus interface");
                    upCommInterface = communication;
                }

            }


            LogInfoEvent("SetCommunication - Exit returning " + res.ToString());
            return res;
        }

        /// <summary>
        /// Drops back to Configured from any state except Zombie and Destroyed, and always reports
        /// success.
        /// </summary>
        bool IDtm.ReleaseCommunication()
        {
            LogInfoEvent("ReleaseCommunication - Enter OneStep - 26");

            if ((dtmState != DTMState.Zombie) && (dtmState != DTMState.Destroyed))
            {
                dtmState = DTMState.Configured;     // If we were Destroyed or Zombie we keep those states
            }

             return true;
        }

        /// <summary>
        /// Tears down in a fixed order: mark data unsaved, close ActiveX windows, disconnect and
        /// release each channel, run the derived hook, and only then tell the frame the DTM is
        /// ready to be released.
        /// </summary>
        bool IDtm.PrepareToRelease()
        {
            LogInfoEvent("PrepareToRelease - Enter");
            LogInfoEvent("PrepareToRelease - " + systemTag);

            dataPersistant = false;

            // close any outstanding activex windows
            LogInfoEvent("PrepareToRelease, activex reference count " + activeXList.Count.ToString() + "  "+ systemTag);

            // frameCallback and fdtFrame are the same container, so this cast needs the container
            // to implement IFdtActiveX.
            IFdtActiveX  frameActiveX = (IFdtActiveX)frameCallback;

            // Iterates over a snapshot, so if closing a control deregisters it during the loop,
            // the list being enumerated is not changed.
            foreach( ActiveXReference item in activeXList.ToList() ) {

                frameActiveX.CloseActiveXControlRequest(item.InvokeID);
            }

            LogInfoEvent("PrepareToRelease, finished closing" );

            // close the PlugBroom socket in any of the channels

            foreach (IFdtChannel thisChannel in channelCollection)
            {
                if (thisChannel == null) {
                    LogInfoEvent("PrepareToRelease - next channel in null");
                    continue;
                }

                DTMBase.Interfaces.IAPLocalChan apLocalChannel;
                apLocalChannel = (DTMBase.Interfaces.IAPLocalChan)thisChannel;

                LogInfoEvent("PrepareToRelease - processing disconnect");
                // Each channel disconnects before it releases; null entries are skipped.
                apLocalChannel.ProcessDisconnect();

                LogInfoEvent("PrepareToRelease - processing any plugbroom release()");
                apLocalChannel.ProcessRelease();

                LogInfoEvent("PrepareToRelease - moving on to next channel");
            }

            // this is implemented in the implementation class
            InstancePrepareToRelease();

            LogInfoEvent("PrepareToRelease send callback. Exit OneStep - 27. "+ systemTag);
            frameCallback.OnPreparedToRelease(systemTag);

            return true;
        }


        /// <summary>
        /// Lets the derived class release first, then disconnects every channel without releasing
        /// it, moves to CommunicationSet and notifies the frame. An exception anywhere returns
        /// false, and then the frame is not notified and the state is not changed.
        /// </summary>
        bool IDtm.PrepareToReleaseCommunication()
        {
            LogInfoEvent("PrepareToReleaseCommunication - Enter");

            try
            {
                LogInfoEvent("PrepareToReleaseCommunication - calling Instance release");
                InstancePrepareToReleaseCommunication();

                LogInfoEvent("PrepareToReleaseCommunication - looping through the channels");  
                foreach (IFdtChannel thisChannel in channelCollection)
                {
                    if (thisChannel == null) {
                        LogInfoEvent("PrepareToReleaseCommunication - got a null channel");  
                        continue;
                    }

                    DTMBase.Interfaces.IAPLocalChan apLocalChannel;

                    apLocalChannel = (DTMBase.Interfaces.IAPLocalChan)thisChannel;

                    LogInfoEvent("PrepareToReleaseCommunication - process any Disconnect");  
                    apLocalChannel.ProcessDisconnect();

                    LogInfoEvent("PrepareToReleaseCommunication - process any Release");  
                }

                LogInfoEvent("PrepareToReleaseCommunication - setting state to CommunicationsSet");  
                // CommunicationSet keeps the communication reference but counts as not online;
                // GetFunctions still treats it as communicating.
                dtmState = DTMState.CommunicationSet;

                LogInfoEvent("PrepareToReleaseCommunication - notifying frame that we Prepared To Release comms " + systemTag);  
                frameCallback.OnPreparedToReleaseCommunication(systemTag);

                return true;
            }
            catch( System.Exception exc) {

                LogInfoEvent("PrepareToReleaseCommunication - exception " + exc.Message);
                return false;
            }

        }

        /// <summary>
        /// Deletion is accepted only from Configured; in any other state it returns false and the
        /// persistence flag is untouched.
        /// </summary>
        bool IDtm.PrepareToDelete()
        {
            LogInfoEvent("PrepareToDelete - Enter OneStep - 28");

            if (dtmState != DTMState.Configured)
            {
                return false;
            }

            dataPersistant = false;

            return true;
        }

        /// <summary>
        /// Accepts exactly eighteen language ids and refuses all others. Nothing is stored, so
        /// accepting a language changes no behaviour in this class.
        /// </summary>
        bool IDtm.SetLanguage(int languageId)
        {
            LogInfoEvent("SetLanguage :" + languageId.ToString());
            switch (languageId)
            {
                case 1033:
                    return true;
                case 2057:
                    return true;
                case 3081:
                    return true;
                case 10249:
                    return true;
                case 4105:
                    return true;
                case 9225:
                    return true;
                case 15369:
                    return true;
                case 16393:
                    return true;
                case 14345:
                    return true;
                case 6153:
                    return true;
                case 8201:
                    return true;
                case 17417:
                    return true;
                case 5129:
                    return true;
                case 13321: //English, Philippines
                    return true;
                case 18441:
                    return true;
                case 7177:
                    return true;
                case 11273:
                    return true;
                case 12297:
                    return true;
                default:
                    return false;
            }

        }

        /// <summary>
        /// The operation state argument is ignored; the offered functions depend only on whether
        /// dtmState counts as communicating.
        /// </summary>
        string IDtm.GetFunctions(string operationState)
        {
            LogInfoEvent("GetFunctions -  current device state " + dtmState.ToString());

            bool online;
            // true if communication is set or online
            online = (dtmState == DTMState.Online ||
                dtmState == DTMState.GoingOnline ||
                dtmState == DTMState.CommunicationSet
            );

            string strFunctions = this.DTMDeviceConfig.GetFunctionsXML(online); 


            LogXML("GetFunctions state="+dtmState.ToString()+" communicating=" + online.ToString(), strFunctions);
            return strFunctions;
        }


        /// <summary>
        /// Accepts every call and only logs it; no function is executed and no response is sent to
        /// the frame.
        /// </summary>
        bool IDtm.InvokeFunctionRequest(string invokeId, string functionCall)
        {
            LogInfoEvent("InvokeFunctionRequest:"+functionCall);

            // there shouldn't be any of these where we have an ActiveX
            return true;
        }

        bool IDtm.PrivateDialogEnabled(bool enabled)
        {
            LogInfoEvent("PrivateDialogEnabled:" + enabled.ToString());

            // Records the frame's setting and always reports success.
            privateDialogEnabled = enabled;

            return true;
        }


        #endregion // interface IDtm

        #region interface IDtmInformation

        string IDtmInformation.GetInformation()
        {
            LogInfoEvent("GetInformation");

            // The information document comes entirely from the device configuration; this method
            // adds nothing to it.
            string strDeviceInformation = this.DTMDeviceConfig.GetDeviceInformation();
            LogXML("GetInformation", strDeviceInformation);
            return strDeviceInformation;
        }


        #endregion // interface IdtmInformation

        #region interface IDtmActiveXInformation

        /// <summary>
        /// Maps an ActiveX function call to the control's GUID. It expects the call to contain a
        /// FunctionActiveXLocalMethod element with a protocol attribute, uses that number as a
        /// function id, and returns an empty string when the configuration has no such function.
        /// </summary>
        String IDtmActiveXInformation.GetActiveXGuid(string functionCall)
        {

            LogXML("GetActiveXGuid", functionCall);
            XDocument xDoc = XDocument.Parse(functionCall);


             XNamespace xf = "urn:schemas-microsoft-com:office:excel";
             XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";


            // The protocol text is converted by StringHelper.ToUInt16 with 0 as its second
            // argument; the call built in InstanceOnAddChild carries "54", which looks up function
            // item 54.
            UInt16 protocol = Utilities.StringHelper.ToUInt16(
                    (from el in xDoc.Descendants(xf + "FunctionActiveXLocalMethod")
                    select el).FirstOrDefault().Attribute(ss + "protocol").Value,0);

            LogInfoEvent("GetActiveXGuid - protocol=" + protocol);
            DTMBase.Components.FunctionItem fi = dtmDeviceConfig.GetFunctionItemFromID(protocol);

            string activeXId="";
            if (fi != null) {
                 activeXId = fi.ActiveXGUID;
            }

            LogInfoEvent("GetActiveXGuid - activeXId="+activeXId); 
            return activeXId;
        }

        /// <summary>
        /// Same lookup as GetActiveXGuid, but returns the function's ProgID, or an empty string
        /// when no function matches the protocol.
        /// </summary>
        String IDtmActiveXInformation.GetActiveXProgId(string functionCall)
        {
            LogInfoEvent("GetActiveXProgId");
            LogXML("GetActiveXProgId", functionCall);
            
            XDocument xDoc = XDocument.Parse(functionCall);

            XNamespace xf = "urn:schemas-microsoft-com:office:excel";
            XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";



            XElement fi = (from el in xDoc.Descendants(xf + "FunctionActiveXLocalMethod")
                        select el).FirstOrDefault();

            var space = fi.Attribute(ss + "space").Value;
            UInt16 protocol = Utilities.StringHelper.ToUInt16(fi.Attribute(ss + "protocol").Value,0);

            DTMBase.Components.FunctionItem functionItem = dtmDeviceConfig.GetFunctionItemFromID(protocol);

            string progId="";
            if (functionItem != null)
            {
                 progId=functionItem.ActiveXProgID;
            }

            LogInfoEvent("GetActiveXProgId-progId=" + progId);

            return progId;
        }

        #endregion // Interface IDTMActiveXInformation

        #region Interface UCOMIPersistPropertyBag

        /// <summary>
        /// Starts a fresh, never-persisted instance. It acts only from Up or Zombie; otherwise it
        /// returns silently. The data is marked persisted so nothing is saved before configuration.
        /// </summary>
        void UCOMIPersistPropertyBag.InitNew()
        {
            LogInfoEvent("InitNew - Enter");

            // check if this object instance was not previously persisted
            if ((this.dtmState != DTMState.Up) && (this.dtmState != DTMState.Zombie))
            {
                return;
            }

            dataPersistant = true;
            LogInfoEvent("InitNew - dataPersistant set to true to prevent save to File");

            dtmState = DTMState.NewCreated;
        }

        /// <summary>
        /// Restores a saved instance from the property bag, only from Up or Zombie, and ends in
        /// ExistingCreated so that Environment later moves it to Running.
        /// </summary>
        void UCOMIPersistPropertyBag.Load(UCOMIPropertyBag pPropBag, UCOMIErrorLog pErrorLog)
        {
            LogInfoEvent("Load - Enter");

            // Check if this instance was not loaded before
            if ((this.dtmState != DTMState.Up) && (this.dtmState != DTMState.Zombie))
            {
                LogInfoEvent("Load - exit as state in not as expected " + this.dtmState.ToString());
                return;
            }

            Object value;
            // read the DTM GUID
            pPropBag.Read("@DTMIDENTITY", out value, pErrorLog);
            this.dtmIdentity = (string)value;

            // read Tag
            pPropBag.Read("@TAG", out value, pErrorLog);
            String parameterTag = (string)value;
            LogInfoEvent("Load -fetched tag:" + parameterTag);
            DTMDeviceConfig.SetTag(parameterTag);


            // read the parameters
            foreach (ParameterItem pi in dtmDeviceConfig.ParameterList)
            {
                pPropBag.Read(pi.ParameterName, out value, pErrorLog);
                // A parameter missing from the bag keeps its default values; a found value sets
                // both the online and offline copies, so the two start equal.
                if (value != null)
                {
                    pi.OnlineValue =  (string)value;
                    pi.OfflineValue =  pi.OnlineValue;

                    LogString("Load - "+pi.ParameterName, pi.OfflineValue);
                }


            }

            // Freshly loaded data counts as saved, so GetParameters reports it as persisted until
            // something changes it.
            dataPersistant = true;
            LogInfoEvent("Load - dataPersistant set to true to prevent save to File");

            dtmState = DTMState.ExistingCreated;

        }

        /// <summary>
        /// Writes identity, tag and every parameter's offline value into the bag, marks the data
        /// saved, unlocks the dataset and tells the frame the parameters changed. Exceptions are
        /// logged, not thrown.
        /// </summary>
        void UCOMIPersistPropertyBag.Save(UCOMIPropertyBag pPropBag, bool fClearDirty, bool fSaveAllProperties)
        {
            LogInfoEvent("Save - Enter");

            try
            {
                string parameterTag = dtmDeviceConfig.GetTag();
                LogInfoEvent("Save - parameterTag= "+parameterTag+ " clearDirty=" + fClearDirty.ToString() + "  saveAllParams=" + fSaveAllProperties.ToString());

                // Writing happens only in Configured, CommunicationSet and the three
                // online-related states; in any other state the dataset is unlocked and nothing is
                // written.
                if ((this.dtmState != DTMState.Configured) && (this.dtmState != DTMState.CommunicationSet) &&
                        (this.dtmState != DTMState.Online) &&
                        (this.dtmState != DTMState.GoingOffline) &&
                        (this.dtmState != DTMState.GoingOnline))
                {
                    LogInfoEvent("Save - in Save dataset unlocked");
                    RequestUnLockDataSet();          // well a save shouldn't be accepted if the dataset is not locked
                    return;
                }

                // save the DTM GUID
                Object value = this.dtmIdentity;
                pPropBag.Write("@DTMIDENTITY", ref value);

                // save the tag
                value = parameterTag;
                pPropBag.Write("@TAG", ref value);


                // save the parameters
                foreach (ParameterItem pi in this.dtmDeviceConfig.ParameterList)
                {
                    // A null offline value is saved as an empty string, so every parameter always
                    // has an entry in the bag.
                    if (pi.OfflineValue == null)
                    {
                        pi.OfflineValue = "";
                    }

                    value = pi.OfflineValue;

                    pPropBag.Write(pi.ParameterName, ref value);
                    LogString("Save - " + pi.ParameterName, pi.OfflineValue);
                }
                // The flag is set before the unlock and the notification, so a GetParameters
                // triggered by that notification already sees the data as saved.
                SetPersistenceFlag(true);

                LogInfoEvent("Save - in Save dataset unlocked");
                RequestUnLockDataSet();

                LogInfoEvent("Save - calling OnParameterChanged");
                frameCallback.OnParameterChanged(systemTag, "");

            }
            catch (System.Exception exc)
            {
                LogErrorEvent("Save - exception " + exc.Message);
            }
            LogInfoEvent("Save - exit");
        }

        #endregion // Interface UCOMIPersistPropertyBag

        #region Interface UCOMIPersist

        public void GetClassID(out Guid pClassID)
        {
            LogInfoEvent("GetClassID - Enter");

            // Returns the same constant class id on every call.
            pClassID = new Guid("00000000-0000-0000-0000-000000000000");
        }


        #endregion // Interface UCOMIPersist

        #region Interface IDTMChannel

        /// <summary>
        /// Returns the collection created by the constructor or the one assigned through
        /// ChannelCollection; a null collection is logged and returned as null.
        /// </summary>
        public IFdtChannelCollection GetChannels()
        {
            LogInfoEvent("GetChannels - Enter");

            if (channelCollection == null){
                LogInfoEvent("GetChannels - channelCollection was null " );
            }
            else {
                LogInfoEvent("GetChannels - returning channel collection items= " + channelCollection.Count.ToString());
            }
            return this.channelCollection;
        }
        #endregion // Interface IDTMChannel

        #region Interface IDTMParameter

        /// <summary>
        /// The parameter path is only logged; the whole document is built from the device
        /// configuration together with the persistence flag and the instance data state.
        /// </summary>
        public string GetParameters(string parameterPath)
        {
            LogInfoEvent("GetParameter - Enter: " + parameterPath);

            string xmlString = dtmDeviceConfig.GetIDTMParameters(this.dataPersistant, this.instanceDataState);
            LogXML("GetParameter", xmlString);
            return xmlString;
        }


        //Sets parameter values, which are located at the given parameterPath in the FDT project.
        public bool SetParameters(string parameterPath, string fdtXmlDocument)
        {
            // Checks run in order: an empty document, an Observer user or a refused lock each
            // return false with nothing changed. After the lock, the data is marked unsaved and
            // modified before the document is read.
            LogInfoEvent("SetParameter - Enter: " + parameterPath);
            LogXML("SetParameter", fdtXmlDocument);

            bool needTosave = false;

            if (string.IsNullOrEmpty(fdtXmlDocument))
            {
                LogInfoEvent("SetParameter - fdtXmlDocument not supplied");
                return false;
            }

            // Observers can read but not write parameters; every other user level passes this
            // check.
            if (this.userInformation.UserLevel == DTMUserLevel.Observer)
            {
                LogInfoEvent("SetParameter User level=" + userInformation.UserLevel.ToString());
                return false;
            }

            if (!RequestLockDataSet())
            {
                LogInfoEvent("SetParameter - exit on failure to lock dataset");
                return false;
            }
            LogInfoEvent("SetParameter - in SetParameters dataset locked");

            // Clearing the persistence flag marks the data as unsaved before any parsing, so even
            // when no tag or CIP path is found, the next GetParameters reports the data as not
            // persisted.
            SetPersistenceFlag(false);                      // needed now as in certain circumstance we get a problems with over-calls to setParameters

            // This is the state Verify treats as consistent, so after any accepted write Verify
            // returns true.
            this.instanceDataState = DTMInstanceDataState.validModified;

            string tagNumber;
            // The tag attribute is looked up on the Connection element that GetParameters writes;
            // if it is present it replaces the stored tag and a save is requested.
            if (DTMUtilities.XMLHelper.GetAttributeValueFromXml(fdtXmlDocument,
                                                                "Connection",
                                                                "ddtOprMsgs:tag",                               // name of the attribute
                                                                out tagNumber)) { 

                LogInfoEvent("SetParameter - TAG handling found:" + tagNumber);
                dtmDeviceConfig.SetTag(tagNumber);             // rollover the tag info
                needTosave = true;
            }
            else
            {
                LogInfoEvent("SetParameter - no TAG handling");
            }



            // The CIP path is looked for only in FT Linx mode; in other modes a document without a
            // tag never triggers a save.
            if(dtmDeviceConfig.IsFTLinxMode) {

                string cipPath="";
                // In this bus mode a CIP path in the document is copied into the gateway path
                // and triggers a save, just like a tag change.
                if (ENIP.FTLinxHelper.DecodeENIPSetParameterXML(fdtXmlDocument, out cipPath))
                {
                    Console.WriteLine("SetParameter - DecodeENIPSetParameterXML IpAddress " + cipPath);
                    dtmDeviceConfig.SetParameterItemValue("IpAddress", cipPath);
                    needTosave = true;
                }
                else
                {
                    Console.WriteLine("SetParameter - no DecodeENIPSetParameterXML handling");
                }
            }

            // A save is requested only when a tag or CIP path was actually applied; otherwise
            // the method still returns true, and the dataset stays locked until the frame's Save
            // runs or an unlock is requested.
            if (needTosave)
            {
                LogInfoEvent("SetParameter - requestSave");
                RequestSave();
            }
            else
            {
                LogInfoEvent("SetParameter - no need to Save");
            }

            LogInfoEvent("SetParameter - returning true");
            return true;
        }
        #endregion // Interface IDTMParameter

      #region Interface IFdtCommunicationEvents

        //This interface supports the service callbacks which any local connection uses to 
        //inform its assigned communication connection about service results.

        //// This is called with the response to a .ConnectRequest()
        public void OnConnectResponse(String InvokeId, String Frame)
        {
            // Only logs; the online state is not changed here.
            LogInfoEvent("OnConnectResponse:"+InvokeId);
            LogXML("OnConnectResponse Frame",Frame);
        }

        //// This is called with the response to a .disconnectRequest()
        public void OnDisconnectResponse(String InvokeId, String Frame)
        {
            // Any disconnect response, whatever its frame content, moves the state to
            // CommunicationSet and reports offline, then a function change.
            LogInfoEvent("OnDisconnectResponse");
            LogInfoEvent("OnDisconnectResponse - setting state to CommunicationSet");

            dtmState = DTMState.CommunicationSet;
            LogInfoEvent("OnDisconnectResponse - raising offlineStateChange");
            this.frameCallback.OnOnlineStateChanged(this.systemTag, false);

            this.frameCallback.OnFunctionChanged(this.systemTag);
        }

        //// This is called with the response to a .TransactionRequest()
        public void OnTransactionResponse(String InvokeId, String Frame)
        {
            LogInfoEvent("OnTransactionResponse:"+InvokeId);
        }


        //// This is called if the connection is externally dropped. 
        public void OnAbort(string commRef)
        {
            // Handled like a completed disconnect: whatever the current state, even if already
            // offline, the DTM moves to CommunicationSet and tells the frame it is offline and its
            // functions changed.
            LogInfoEvent("OnAbort, commRef=" + commRef);

            dtmState = DTMState.CommunicationSet;

            LogInfoEvent("OnAbort - Calling frameCallback.OnOnlineStateChanged");
            this.frameCallback.OnOnlineStateChanged(this.systemTag, false);

            this.frameCallback.OnFunctionChanged(this.systemTag);
            LogInfoEvent("OnAbort - exit");
        }

     #endregion // Interface IFdtCommunicationEvents

     #region Interface IDTMApplication
        public bool ExitApplication(string invokeId)
        {
            // Both application calls only log and report success; no application is started or
            // stopped here.
            LogInfoEvent("ExitApplication");
            return true;
        }

        public bool StartApplication(string invokeId, string functionCall, string windowTitle)
        {
            LogInfoEvent("StartApplication:" + functionCall + "  title=" + windowTitle);
            return true;
        }

     #endregion // Interface IFdtApplication

     #region Interface IFdtEvents

        /// <summary>
        /// Event raised by frame after this FCT has notified FDT-Base that a child paremeter has changed.
        /// </summary>
        /// <param name="systemTag">Identifier of the DTM inWdtmList.</param>
        void IFdtEvents.OnChildParameterChanged(string systemTag)
        {
            // Only logs; a child's parameter change does not alter this DTM's data or flags.
            LogInfoEvent("IFdtEvents.OnChildParamterChanged :" + systemTag);
        }

        /// <summary>
        /// Event raised by container if a DTM data set has been modified via a custom user dialog.
        /// </summary>
        /// <param name="systemTag"></param>
        /// <param name="parameter"></param>
        void IFdtEvents.OnParameterChanged(string systemTag, string parameter)
        {
            // Only logs; this event does not change the persistence flag or the instance data
            // state.
            LogInfoEvent("IFdtEvents.OnParamterChanged");
        }

        /// <summary>
        /// Event raised by frame if a data connection was acquired by a user.
        /// </summary>
        /// <param name="systemTag">Identifier of the DTM in DtmList.</param>
        /// <param name="userName">User's name who locked the data set.</param>
        void IFdtEvents.OnLockDataSet(string systemTag, string userName)
        {
            // The frame's event sets the flag even without a RequestLockDataSet call, and every
            // registered control is told the new status.
            LogInfoEvent("IFdtEvents.OnLockDataSet");
            dataSetLocked = true;

            UpdateAllActiveXControls(dataSetLocked);
        }

        /// <summary>
        /// Event raised by frame if a data connection was released by the user.
        /// </summary>
        /// <param name="systemTag">Identifier of the DTM in DtmList.s</param>
        /// <param name="userName">User's name who locked the data set.</param>
        bool IFdtEvents.OnUnlockDataSet(string systemTag, string userName)
        {
            // The flag is cleared before the controls are updated, so this always returns false.
            LogInfoEvent("IFdtEvents.OnUnlockDataSet");
            dataSetLocked = false;

            UpdateAllActiveXControls(dataSetLocked);

            return dataSetLocked;
        }

    #endregion // Interface IFdtEvents

    #region Interface IDtmDocumentation

        //Generates a documentation for the device.
        string IDtmDocumentation.GetDocumentation(string functionCall)
        {
            LogInfoEvent("GetDocumentation");
            LogXML("GetDocumentation", functionCall);
            // No documentation is generated; the function call is only logged and an empty string
            // returned.
            return "";
        }

    #endregion

    #region Interface IDtmDiagnosis

        //Initializes the compare process. Only such DTM frames which are part of a project can 
        // accomplish this process because just project dtms can have instances.
        //The initials steps of compare getting a device list, asking for user input (which device and devices order) and comparing
        // between two devices are accomplished by the Hosts's M&D process
        //The comparision between two DTM's is implemented in the DTM in three stages: InitCompare, Compare and ReleaseCompare.
        //If any case of error Compara and ReleaseCompare steps are not excuted.
        bool IDtmDiagnosis.InitCompare(string systemTag)
        {
            // Only records the target tag; the target DTM is fetched later, in Compare.
            LogInfoEvent("InitCompare enter");
            LogInfoEvent("InitCompare system tag=" + systemTag);

            this.compareSystemTag = systemTag;

            return true;
        }

        //Criterion of a device comparison. If one of the two DTMs is online, the other will be set to online also. 
        //Differences between the two can be presented by MS or set on the data status icon.
        bool IDtmDiagnosis.Compare()
        {
            LogInfoEvent("Compare enter");

            // Without a target from InitCompare, or after ReleaseCompare has cleared it, the user
            // is shown an error and the comparison fails.
            if (String.IsNullOrEmpty(compareSystemTag))
            {
                LogInfoEvent("Compare tag is not set ");
                // raise a dialog as well as returning false
                LogErrorMessageToFrame("No comparison Target Selected");
                return false;
            }

            LogInfoEvent("Compare - checking if already online");

            IFdtTopology topology = (IFdtTopology)fdtFrame;

            LogInfoEvent("Compare getting the child DTM =" + compareSystemTag);
            IDtm dtmComparitor = topology.GetDtmForSystemTag(compareSystemTag);

            bool eq=true;

            LogInfoEvent("Compare - is the comparitor online calling DTM CC");
            // The target must be a DTM of this class or a subclass, since its device configuration
            // is read directly.
            DTM dtmCompare = (DTM)dtmComparitor;

            // Values are matched by parameter name as text. For example, local "10" against target
            // "010" counts as different, and an empty parameter list compares equal.
            foreach (ParameterItem pi in dtmDeviceConfig.ParameterList)
            {
                LogInfoEvent("Compare param:" + pi.ParameterName);

                string strCompare=dtmCompare.DTMDeviceConfig.GetParameterItemValue(pi.ParameterName);
                string strLocal=dtmDeviceConfig.GetParameterItemValue(pi.ParameterName);

                if (strCompare != strLocal)
                {
                    LogInfoEvent("Compare - values "+strLocal+"  "+strCompare);
                    eq = false;
                } 
            }

            // The target is released once, in ReleaseCompare.
            return eq;
        }

        //Releases all resources used by the compare process.

        bool IDtmDiagnosis.ReleaseCompare()
        {
            // Releases the target DTM obtained in Compare and clears the tag, so a later Compare
            // without a new InitCompare reports no target.
            LogInfoEvent("ReleaseCompare");

            bool result=true;

            LogInfoEvent("ReleaseCompare - return topology.ReleaseDtmForSystemTag");
            IFdtTopology topology = (IFdtTopology)fdtFrame;
            LogInfoEvent("ReleaseCompare - releasing:"+compareSystemTag);
            topology.ReleaseDtmForSystemTag(compareSystemTag);

            compareSystemTag = "";

            return result;
        }


        //Verification requests to check instance data consistency.
        bool IDtmDiagnosis.Verify()
        {
            LogInfoEvent("Verify ");

            // Returns true only for allDataLoaded or validModified; every other instance data
            // state fails verification.
            bool verifyResult = false;

            // This function indicates if the DTM's current data set is consistent with respect to DTM project data status.
            // Instance data is consistent if:
            //  1. it is valid and unmodified, or
            //  2. it is valid and modified.
            if (instanceDataState == DTMInstanceDataState.allDataLoaded ||
                instanceDataState == DTMInstanceDataState.validModified)
            {
                verifyResult = true;
            }

            LogInfoEvent("Verify returning "+verifyResult.ToString());

            return verifyResult;
        }

    #endregion // IDTMDiagnosis

    #region Interface IDTMSingleInstanceDataAccess

        string IDtmSingleInstanceDataAccess.GetItemList()
        {
            // These three single-instance data methods return empty strings, so no items are
            // listed, read or written.
            LogInfoEvent("GetItemList");
            return "";
        }

        string IDtmSingleInstanceDataAccess.Read(string itemSelectionList)
        {
            LogInfoEvent("Read");
            return "";
        }


        string IDtmSingleInstanceDataAccess.Write(string itemList)
        {
            LogInfoEvent("Write");

            return "";
        }

    #endregion // Interface IDTMSingleInstanceDataAccess

    #region  Interface IAPIntface
        /// <summary>
        /// Same behaviour as the public OpenActiveX, reached through the IAPIntface view.
        /// </summary>
        bool Interfaces.IAPIntface.OpenActiveX(string functionalCall)
        {
            LogInfoEvent("OpenActiveX, call= " + functionalCall);
            bool result = fdtActiveX.OpenActiveXControlRequest(systemTag, functionalCall);
            return result;

        }
    #endregion

    #region  Interface IAXCntrl
        /// <summary>
        /// Finishes closing a control in order: drop it from the registry, tell the frame the
        /// application closed, then dispose the control when one was given.
        /// </summary>
        public void OnApplicationReadyToClose(string invokeId, System.Windows.Forms.UserControl userControl)
        {
            LogInfoEvent("OnApplicationReadyToClose, invokeId=" + invokeId);

            if (userControl == null) {
                LogInfoEvent("OnApplicationReadyToClose, usercontrol is null");
            }

            // A control the frame closed takes no more lock updates or close requests.
            DeregisterActiveX(invokeId);

            LogInfoEvent("OnApplicationReadyToClose - dtm.applicationClosed() " + invokeId);
            frameCallback.OnApplicationClosed(invokeId);

            if (userControl != null)
            {
                LogInfoEvent("OnApplicationReadyToClose - usercontrol.dispose()");
                userControl.Dispose();   // close the form
            }

            LogInfoEvent("OnApplicationReadyToClose - exit");
        }

        /// <summary>
        /// called by the FDT ActiveX control after the dialog mode is disabled
        /// from host informing container that a child window has closed.
        /// </summary> 
        public void RequestApplicationClose(string invokeId)
        {
            // Only asks the frame to close the control; it is removed from the registry later,
            // when OnApplicationReadyToClose runs for the same invoke id.
            LogInfoEvent("RequestApplicationClose, InvokeId=" + invokeId);

            IFdtActiveX frameActiveX = (IFdtActiveX)frameCallback;

            frameActiveX.CloseActiveXControlRequest( invokeId );
        }

        /// <summary>
        /// The message is only logged by CallDiagDebug, and the caller always receives an empty
        /// string.
        /// </summary>
        string Interfaces.IAXCntrl.CallFDTDialog(string Message)
        {
            LogInfoEvent("IAXCntrl.CalLFDTDialog()  we have received the specific call "+ Message);

            return this.CallDiagDebug(Message);
        }

        /// <summary>
        /// Notifies the frame only; unlike OnApplicationReadyToClose it does not deregister or
        /// dispose anything.
        /// </summary>
        void Interfaces.IAXCntrl.CallApplicationClosed(string invokeId)
        {
            LogInfoEvent("IAXCntrl.CallApplicationClosed() we have received the specific call " + invokeId);

            frameCallback.OnApplicationClosed(invokeId);
        }

        private string CallDiagDebug(string Msg)
        {
            LogXML("CallDiagDebug msg", Msg);
            return "";
        }


    #endregion

        #region  Log methods

            /// <summary>
            /// Logs the message as an error and also shows it to the user through the frame under
            /// this DTM's system tag.
            /// </summary>
            public void LogErrorMessageToFrame(string message)
            {
                LogErrorEvent("LogErrorMessageToFrame systag:" + systemTag + ",Message:" + message);
                this.frameCallback.OnErrorMessage(systemTag, message);
             }

            /// <summary>
            /// Each log method forwards to LogCentral with logClassName and logInstanceName, which
            /// the constructor sets and nothing in this class changes.
            /// </summary>
            private void LogString(string parm, string value)
            {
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

            private void SaveStringToFile(string filename, string payload)
            {
                // NOP
            }

        #endregion // logging methods

    }
}
