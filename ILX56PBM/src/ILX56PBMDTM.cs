/*
 * Implements a COM-visible FDT device DTM for a Profibus DP master that is reached over
 * EtherNet/IP, with one channel that accepts Profibus DP/V1 child devices. ConfigureDTM, run from
 * the constructor, builds the device description, creates the shared ENIPComm and registers the
 * channel, so it must finish before any request arrives. Connect, transaction and disconnect
 * requests from the frame arrive as FDT XML. They are matched to an ENIPClient by slave address or
 * communication reference and turned into CIP requests, either queued on the channel's
 * TransactionStack or sent at once with CustomExchange. Queued requests come back through
 * InstanceOnENIPResponse and are turned into XML callbacks on the client's callback object. A
 * topology scan starts discovery in InstanceScanRequest, and repeated InstanceScanIntervalRefresh
 * calls then poll the discovered list until it reports "Done", when the scan result is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using System.Windows.Forms;

using Jigfdt.Fdt100;
using DTMBase;
using DTMBase.Components;
using DTMBase.Interfaces;
using DTMBase.ENIP;

using DTMUtilities;
using Utilities;

using PLX51PBM.CIPObjects;

using ILX56PBM.CIPObjects;

namespace ILX56PBM
{
    /// <summary>
    /// The COM attributes give the class a fixed GUID and ProgId so that a frame can create it
    /// through COM; changing either makes it a different COM class to any frame that already knows
    /// it.
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("DD008015-6A1E-4B94-8835-4525D8E24233")]
    [ProgId("BelveVik.ILX56PBMDTM")]
    public class ILX56PBMDTM : DTM
    {
        /// <summary>
        /// The same protocol identifier string is used for the bus category, for each channel's
        /// downstream protocol, in the supported-protocols XML and in the child validation. All of
        /// these must stay equal for a DP/V1 child to be accepted and connected.
        /// </summary>
        private const string childProtocolGUIDDPV1 = "036D1499-387B-11D4-86E1-00E0987270B9";
        private const float minimumProductFirmware = 0.001f;

        /// <summary>
        /// This is created once in ConfigureDTM and never replaced. Every Instance method goes
        /// through it to reach the main target connection and to look up its ENIPChannel by name.
        /// </summary>
        ENIPComm eNIPComm;

        /// <summary>
        /// This and logInstanceName are passed with every LogCentral call, so the constructor sets
        /// them before its first log call.
        /// </summary>
        private string logClassName;
        private string logInstanceName;

        /// <summary>
        /// The list is created on first use and then cleared and refilled by each
        /// UpdateDiscoveredList call, so it holds only the latest snapshot. BuildScanResult reads
        /// it, which means it must have been filled at least once first.
        /// </summary>
        List<PSPBDPV1DiscoveredItem> discoveredNodes;
        /// <summary>
        /// InstanceScanIntervalRefresh compares this with the literal "Done", so that text must
        /// match what UpdateDiscoveredList writes for a successful status. Other values are "Busy",
        /// a failure message, or the text ProfibusHelper gives for the DP status.
        /// </summary>
        string discoveredNodeStatus;
        /// <summary>
        /// Drives the cyclic progress value sent while a scan is running. It is reset to zero when
        /// a scan starts.
        /// </summary>
        int scanProgressCounter;

        /// <summary>
        /// GetPSILX56MasterStatus replaces this on each call, and CheckMasterLiveListAlive reads it
        /// right after, so its contents only describe the last status read.
        /// </summary>
        PSILX56ObjectGeneralStatus pSILX56ObjectGeneralStatus;

        /// <summary>
        /// Both images come from the assembly's embedded resources and are returned to the frame
        /// for display.
        /// </summary>
        public override Image DeviceImage
        {
            get { return global::ILX56PBM.Properties.Resources.PBM; }
        }

        public override Image VendorLogo
        {
            get { return global::ILX56PBM.Properties.Resources.BelvevikLogo; }
        }

        /// <summary>
        /// The log names are set before the first LogInfoEvent, because every log helper passes
        /// them through to LogCentral.
        /// </summary>
        public ILX56PBMDTM()
        {
            logClassName = "56PBM";
            logInstanceName = "-";

            LogInfoEvent("Constructor");

            // Building the configuration and channels here means that eNIPComm and the channel
            // list exist before the frame can call any Instance method.
            ConfigureDTM();

            // Starts the progress pulse at zero; InstanceScanRequest resets it again for each
            // scan.
            scanProgressCounter = 0;

            LogInfoEvent("Constructor Complete");
        }

        /// <summary>
        /// Builds the device description, assigns it to the base class, creates ENIPComm and then
        /// adds one DTMChannel per configured channel. The assignment to DTMDeviceConfig has to
        /// come before the channel loop, because that loop reads folder, names and parameter items
        /// through base.DTMDeviceConfig.
        /// </summary>
        private void ConfigureDTM()
        {
            // An empty status object is created here so the field is never null before the first
            // status read.
            pSILX56ObjectGeneralStatus = new PSILX56ObjectGeneralStatus();

            DTMDeviceConfig DTMCfg = new DTMDeviceConfig();

            LogInfoEvent("ConfigureDTM  -  Start");

            // These name strings describe the device to the frame. ProductName is also compared
            // with the name the target reports when the main connection is made, so it must match
            // the module exactly.
            DTMCfg.Vendor = "BelveVik Technology Inc";
            DTMCfg.ShortName = "56PBM";
            DTMCfg.LongName = "ILX56 PBM";
            DTMCfg.ProductName = "ILX56-PBM";
            DTMCfg.Descriptor = "ControlLogix Profibus DP Master";

            // The identity numbers, version and icon are reported as given; none of them is
            // checked against the device anywhere in this class.
            DTMCfg.ManufacturerID = 309;
            DTMCfg.DeviceTypeId = 12;
            DTMCfg.ProductCode = 5228;
            DTMCfg.MajorVersion = 1;
            DTMCfg.MinorVersion = 3;
            DTMCfg.DateString = "2020-03-04";
            DTMCfg.DeviceIcon = "ILX56-PBM.ico";

            DTMCfg.SupportedLanguages = new List<ushort>();
            DTMCfg.SupportedLanguages.Add(0x0409); // English - US       en-US 1033

            // The channel loop below runs once per channel, so this value of 1 creates exactly one
            // channel.
            DTMCfg.ChannelCount = 1;

            LogInfoEvent("ConfigureDTM  -  1");

            DTMCfg.DTMFolder = "BelveVik Technology\\ILX56PBMDTM";

            // Declares DP/V1 as the bus category this DTM offers downstream, using the same
            // identifier as the channels and the child check.
            DTMCfg.AddBusCategory("Profibus DP/V1", childProtocolGUIDDPV1);

            // Registers the four user-interface functions. The numeric identifiers and the two
            // flags are passed to the base configuration as they stand.
            DTMCfg.AddFunction("Configuration", 52, "fdtConfiguration", "Sydenex.GatewayConfigurationUC", "04CF44DC-7FAA-466E-83A3-C35F38EA89C1", false, false);
            DTMCfg.AddFunction("About", 53, "", "Sydenex.AboutUC", "FC0F227F-C669-4EF0-AD09-2EA379DCEFEB", false, false);
            DTMCfg.AddFunction("ShortAddress", 54, "fdtConfiguration", "Sydenex.SlaveAddressUC", "20C3BF29-E679-42ED-8429-8405D68A8103", false, true);
            DTMCfg.AddFunction("Observe", 4, "fdtObserve", "BelveVik.ILX56PBMObserveUC", "7A02A9BB-49C5-414E-A8A1-1F2D938ACB92", true, false);

            LogInfoEvent("ConfigureDTM  -  2");

            // The long name becomes the DTM's tag.
            DTMCfg.SetTag(DTMCfg.LongName);
            
            LogInfoEvent("ConfigureDTM  -  3");

            this.DTMDeviceConfig = DTMCfg;

            LogInfoEvent("ConfigureDTM  -  3.5");

            // ENIPComm receives this DTM as its owner, and InstanceOnENIPResponse is where its
            // queued transactions come back to.
            eNIPComm = new ENIPComm(this);

            LogInfoEvent("ConfigureDTM  -  4");

            // Each channel is given this DTM as its IAPIntface, so requests on a channel reach
            // this instance.
            IAPIntface iAPIntface = this;

            for (int channelNum = 0; channelNum < DTMCfg.ChannelCount; channelNum++)
            {
                LogInfoEvent("ConfigureDTM  -  5");
                // Channel numbers given to DTMChannel start at 1, while eNIPComm.AddChannel below
                // gets the zero-based loop index. For the single channel, the DTMChannel number is
                // 1 and the ENIP index is 0.
                DTMChannel channel = new DTMChannel(channelNum + 1, base.DTMDeviceConfig.DTMFolder, base.DTMDeviceConfig.LongName, base.DTMDeviceConfig.ShortName, iAPIntface);
                LogInfoEvent("ConfigureDTM  -  6");
                // Marks the channel as carrying DP/V1 to its children, matching the bus category
                // added above.
                channel.DownStreamProtocolId = childProtocolGUIDDPV1;

                // The channel is added to the base collection before ENIPComm learns its name.
                // Later lookups by name then work through both the FDT channel and
                // GetChannelFromName.
                base.ChannelCollection.FdtChannels.Add(channel);
                LogInfoEvent("ConfigureDTM  -  7");
                // The ENIP channel is registered under the same ChannelName that the frame later
                // passes to every Instance method; the two numeric arguments after the index are
                // passed as given.
                eNIPComm.AddChannel(channel.ChannelName, channelNum, 0, 2);
                LogInfoEvent("ConfigureDTM  -  8");
                // These two parameter items hold the channel tag and id that
                // InstanceGetChannelParameters reports and InstanceSetChannelParameters checks.
                // For a channel named Ch1 the keys are "Ch1_ChannelTag" with value "Ch1Tag" and
                // "Ch1_ChannelId" with value "Ch1".
                base.DTMDeviceConfig.AddParameterItem(channel.ChannelName + "_ChannelTag", channel.ChannelName + "Tag");
                base.DTMDeviceConfig.AddParameterItem(channel.ChannelName + "_ChannelId", channel.ChannelName);

                LogInfoEvent("ConfigureDTM  -  9");
            }

            // Sets ENIPComm's scan report interval for all channels, once they have all been
            // added.
            eNIPComm.SetChannelScanReportInterval(600);

            // Logs how many FDT channels now exist; with ChannelCount 1 this is one.
            LogErrorEvent("ConfigureDTM Channels Added " + base.ChannelCollection.FdtChannels.Count.ToString());
        }

        // INTERFACE IMPLEMENTATION
        #region CONNECTION

        public override bool InstanceConnectRequest(string channelName, IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
        {
            // The main target is connected first, then the channel, then the frame is decoded. A
            // DP/V0 request gets an immediate answer. A DP/V1 request queues a Class 2 initialize,
            // and its answer comes back later through ProcessActionConnectionResponse. The return
            // value only says whether the request was accepted, except for DP/V0, where it is the
            // slave's live-list bit.
            bool mainConnected;

            LogInfoEvent("InstanceConnectRequest - " + channelName);

            // The main target is connected lazily by a connect request, and the product name is
            // checked at that moment; a wrong product is disconnected again.
            if (!eNIPComm.MainTargetConnected)
            {
                LogInfoEvent("InstanceConnectRequest - Main Target Not Connected Yet - Connection....");
                
                // ConnectMain also sets the online flag from its result, so a failure here leaves
                // the DTM marked offline.
                mainConnected  = ConnectMain();

                if (mainConnected == false)
                {
                    LogInfoEvent("InstanceConnectRequest - Main Target Not Connected");
                    return false;
                }

                LogInfoEvent("InstanceConnectRequest - Target ProductName = " + eNIPComm.TargetProductName);

                // This rejects a gateway that reports a different product than this DTM describes,
                // and closes the main connection again.
                if (eNIPComm.TargetProductName != base.DTMDeviceConfig.ProductName)
                {
                    LogErrorEvent("InstanceSetCommunication - Target ProductName Mismatch.");
                    DisconnectMain();
                    return false;
                }
            }

            // The channel is looked up by the name the frame passes; an unknown name fails the
            // request before any client is created.
            ENIPChannel eNIPChannel = this.eNIPComm.GetChannelFromName(channelName);

            if (eNIPChannel == null)
            {
                LogErrorEvent("InstanceConnectRequest - ENIP Channel NULL");
                return false;
            }

            if (eNIPChannel.Connected == false)
            {
                LogErrorEvent("InstanceConnectRequest - Attempting to Connect Channel");
                // ConnectChannel's result is not used here; the Connected flag is checked again
                // right after, and that decides whether to go on.
                this.eNIPComm.ConnectChannel(eNIPChannel);
            }

            if (eNIPChannel.Connected == false)
            {
                LogErrorEvent("InstanceConnectRequest - Channel Not Connected");
                return false;
            }

            // The DTM is set Online as soon as the channel is connected, before the frame is
            // decoded. A decode failure below returns false without changing this state.
            base.SetDTMState(DTMState.Online);

            byte slaveAddress;
            byte api;
            bool isCIPProfibusProtocol = false;

            // The DP/V1 form is tried first. Only if it fails is the frame read as DP/V0, and
            // isCIPProfibusProtocol records which form matched. Both decoders supply the slave
            // address and api.
            if (ProfibusHelper.DecodeProfibusDPV1ConnectRequestXML(fieldbusFrame,
                                                                   out slaveAddress,
                                                                   out api))
            {
                isCIPProfibusProtocol = true;
            }
            else if (!ProfibusHelper.DecodeProfibusDPV0ConnectRequestXML(fieldbusFrame, out slaveAddress, out api))
            {
                LogErrorEvent("InstanceConnectRequest - Invalid XML - No Address");
                return false;
            }

            // Find existing ENIP Client
            ENIPClient client = eNIPChannel.GetClientFromSlaveAddress(slaveAddress);
            if (client == null)
            {
                client = new ENIPClient();
                client.SlaveAddress = slaveAddress;
                eNIPChannel.ClientList.Add(client);
            }

            // A fresh GUID is issued on every connect, so a reference from an earlier connection
            // to the same slave no longer matches GetClientFromCommRef. Transaction and disconnect
            // requests find the client through this value.
            client.CommRef = Guid.NewGuid().ToString();
            // The callback and api are replaced on each connect; responses for this slave go to
            // the most recent caller.
            client.CallBack = callBack;
            client.API = api;

            // If not a DPV1 Connection return Transaction Successful with "000000" Error Code
            if (isCIPProfibusProtocol == false)
            {
                // DP/V0 needs no Class 2 connection, so the answer comes from the slave's bit in
                // the master's live list. A live slave gives error code "000000" and a dead or
                // unreadable one gives "D70000"; the response is sent in both cases, and the same
                // bit is returned.
                bool responseValue = CheckMasterLiveListAlive(slaveAddress);
                string errorCode = (responseValue ? "000000" : "D70000");
                string response = BuildDPV0ConnectionResponse(slaveAddress, errorCode, client.CommRef);

                this.LogXML("InstanceConnectRequest - Immediate DPV0 OnConnectResponse", response);

                // Inform FDT Manager We are now activated
                client.CallBack.OnConnectResponse(invokeId, response);

                return responseValue;
            }

            // Must be a DPV1 Connection. Fill in a Class2 Connection Initialize Request using busAddress as SlaveAddress.
            PSPBDPV1Class2InitializeRequest pSPBDPV1Class2InitializeRequest = new PSPBDPV1Class2InitializeRequest();

            // The Class 2 initialize request carries the slave address and two timeout values,
            // passed as given, and Encode fills RawData, which becomes the transaction's request
            // data.
            pSPBDPV1Class2InitializeRequest.SlaveAddress = slaveAddress;
            pSPBDPV1Class2InitializeRequest.Timeout = 1000;
            pSPBDPV1Class2InitializeRequest.SendTimeout = 200;

            pSPBDPV1Class2InitializeRequest.Encode();

            // Fill in the ENIP Transaction.
            ENIPTransaction enipTransaction = new ENIPTransaction();

            // ConnectionResponse makes InstanceOnENIPResponse hand the answer to
            // ProcessActionConnectionResponse. The invoke id and CommRef stored here are what that
            // method uses to find the client and answer the right request.
            enipTransaction.ResponseAction = ENIPResponseAction.ConnectionResponse;

            enipTransaction.InvokeID = invokeId;
            enipTransaction.CommRef = client.CommRef;
            enipTransaction.Tag = "";
            enipTransaction.SlaveAddress = slaveAddress;

            // The service, class 0x0432, instance 1 and attribute 0 are the same values used for
            // every DP/V1 request in this class.
            enipTransaction.Service = (byte)PLX51PBM.PSPBCIPServices.DPV1Class2Initialize;    // Establish Connection
            enipTransaction.ClassId = 0x0432;  // ILX56 ObjectClass
            enipTransaction.InstanceId = 0x0001;
            enipTransaction.AttributeId = 0x0000;

            enipTransaction.RequestData = pSPBDPV1Class2InitializeRequest.RawData;

            // Adding to TransactionStack only queues the request; the method returns true before
            // the slave has answered.
            eNIPChannel.TransactionStack.Add(enipTransaction);

            LogXML("InstanceConnectRequest - (" + channelName + ")", enipTransaction.GetDebugString());

            return true;
        }

        /// <summary>
        /// Decodes a DP/V1 read or write request and finds the client by the communication
        /// reference in the frame. It builds the matching Class 2 request with that client's
        /// ConnectionReference and queues it for ProcessActionTransactionResponse. Any other
        /// transaction type, an unknown channel or an unknown reference returns false and queues
        /// nothing.
        /// </summary>
        public override bool InstanceTransactionRequest(string channelName, string invokeId, string fieldbusFrame)
        {
            ENIPChannel eNIPChannel = this.eNIPComm.GetChannelFromName(channelName);

            if (eNIPChannel == null)
            {
                this.LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - ENIP Channel NULL");
                return false;
            }

            ProfibusTransactionType pspbTransactionType;
            byte slot;
            byte index;
            byte[] data;
            string commRef;

            if (!ProfibusHelper.DecodeProfibusDPV1TransactionRequestXML(fieldbusFrame, out pspbTransactionType, out slot, out index, out data, out commRef))
            {
                this.LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - Invalid Request XML");
                return false;
            }

            // The reference comes from the request frame, so this only succeeds for a client
            // created by an earlier connect and not yet removed by a disconnect.
            ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(commRef);

            if (eNIPClient == null)
            {
                this.LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - No ENIPClient matching CommRef - " + commRef);
                return false;
            }

            // Buil DPV1 Read/Write Class 2 Request.

            bool validTransaction = false;

            ENIPTransaction enipTransaction = new ENIPTransaction();

            // TransactionResponse routes the answer to ProcessActionTransactionResponse, and
            // SubType tells that method whether to decode a read or a write response.
            enipTransaction.ResponseAction = ENIPResponseAction.TransactionResponse;

            if (pspbTransactionType == ProfibusTransactionType.ReadRequest)
            {
                enipTransaction.SubType = ENIPTransactionSubType.Class2ReadRequest;

                enipTransaction.Service = (byte)PLX51PBM.PSPBCIPServices.DPV1Class2Read;  // Class 2 read
                PSPBDPV1Class2ReadRequest pSPBDPV1Class2ReadRequest = new PSPBDPV1Class2ReadRequest();

                pSPBDPV1Class2ReadRequest.Index = index;
                pSPBDPV1Class2ReadRequest.SlotNumber = slot;
                // The connection reference is assigned in ProcessActionConnectionResponse after a
                // Class 2 initialize succeeds. A client created by a DP/V0 connect gets none
                // assigned in this class.
                pSPBDPV1Class2ReadRequest.ConnectionReference = eNIPClient.ConnectionReference;
                pSPBDPV1Class2ReadRequest.Timeout = 2000;
                // A read asks for up to 244 bytes, with the timeout passed as given; the bytes
                // returned go back to the frame as the CommunicationData byteArray.
                pSPBDPV1Class2ReadRequest.DataLength = 244;

                pSPBDPV1Class2ReadRequest.Encode();

                enipTransaction.RequestData = pSPBDPV1Class2ReadRequest.RawData;

                validTransaction = true;
            }

            if (pspbTransactionType == ProfibusTransactionType.WriteRequest)
            {
                enipTransaction.SubType = ENIPTransactionSubType.Class2WriteRequest;

                enipTransaction.Service = (byte)PLX51PBM.PSPBCIPServices.DPV1Class2Write;  // Class 2 Write
                PSPBDPV1Class2WriteRequest pSPBDPV1Class2WriteRequest = new PSPBDPV1Class2WriteRequest();

                pSPBDPV1Class2WriteRequest.Index = index;
                pSPBDPV1Class2WriteRequest.SlotNumber = slot;
                pSPBDPV1Class2WriteRequest.ConnectionReference = eNIPClient.ConnectionReference;
                pSPBDPV1Class2WriteRequest.Timeout = 2000;
                // The write data is taken from the decoded frame as it stands; no length check is
                // made here.
                pSPBDPV1Class2WriteRequest.Data = data;

                pSPBDPV1Class2WriteRequest.Encode();

                enipTransaction.RequestData = pSPBDPV1Class2WriteRequest.RawData;

                validTransaction = true;
            }

            // Fill in the ENIP Transaction.
            if (validTransaction == true)
            {
                enipTransaction.InvokeID = invokeId;
                enipTransaction.CommRef = commRef;
                enipTransaction.Tag = "";
                enipTransaction.SlaveAddress = eNIPClient.SlaveAddress;
                // Slot and index are kept on the transaction so the response can echo them in its
                // slot and index attributes.
                enipTransaction.Slot = slot;
                enipTransaction.Index = index;
                enipTransaction.ClassId = 0x0432;  // ILX56 ObjectClass
                enipTransaction.InstanceId = 0x0001;
                enipTransaction.AttributeId = 0x0000;

                // The request is queued and true is returned at once; the read or write answer
                // reaches the frame later through OnTransactionResponse or OnAbort.
                eNIPChannel.TransactionStack.Add(enipTransaction);

                LogXML("InstanceTransactionRequest - (" + channelName + ")", enipTransaction.GetDebugString());

                return true;
            }

            LogErrorEvent("InstanceTransactionRequest - (" + channelName + ") INvalid Transaction - Returning False");
            return false;
        }

        /// <summary>
        /// Each ENIP answer goes to exactly one handler, chosen by the ResponseAction set when the
        /// transaction was queued. A ResponseAction with no handler here is only logged, and no
        /// callback is made.
        /// </summary>
        public override void InstanceOnENIPResponse(string channelName, ENIPTransaction enipTransaction)
        {
            LogInfoEvent("InstanceOnENIPResponse - Action " + enipTransaction.ResponseAction);

            // An answer for a channel name that no longer resolves is dropped after logging, so
            // the frame gets no callback for it.
            ENIPChannel eNIPChannel = this.eNIPComm.GetChannelFromName(channelName);

            if (eNIPChannel == null)
            {
                this.LogErrorEvent("InstanceOnENIPResponse - ENIP Channel NULL");
                return;
            }

            if (enipTransaction.ResponseAction == ENIPResponseAction.ConnectionResponse)
            {
                ProcessActionConnectionResponse(eNIPChannel, channelName, enipTransaction);
            }

            if (enipTransaction.ResponseAction == ENIPResponseAction.TransactionResponse)
            {
                ProcessActionTransactionResponse(eNIPChannel, channelName, enipTransaction);
            }

            if (enipTransaction.ResponseAction == ENIPResponseAction.ScanResponse)
            {
                ProcessActionScanResponse(eNIPChannel, channelName, enipTransaction);
            }
        }


        /// <summary>
        /// A positive ConnectResponse is sent only when the transaction succeeded, the service is
        /// Class 2 initialize and the response decodes. Every other path falls through to the
        /// negative response at the end with error code "D70000". Either way OnConnectResponse is
        /// called exactly once, with the invoke id of the original request.
        /// </summary>
        private void ProcessActionConnectionResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
        {
            // The CommRef stored on the transaction at connect time finds the client. If a
            // disconnect has since removed it, the answer is dropped without a callback.
            ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(enipTransaction.CommRef);

            if (eNIPClient == null)
            {
                this.LogErrorEvent("ProcessActionConnectionResponse - No Matching ENIP Client - " + enipTransaction.CommRef);
                return;
            }

            XNamespace nsFDT = "x-schema:FDTDataTypesSchema.xml";
            XNamespace nsPBDV1 = "x-schema:FDTProfibusDPV1CommunicationSchema.xml";

            // Transaction State

            if ((enipTransaction.State == ENIPTransactionState.Success) &&
                (enipTransaction.Service == (byte)PLX51PBM.PSPBCIPServices.DPV1Class2Initialize))   // Establish Connection
            {
                // Set flag to indicate we have come online as DTM
                this.SetOnlineFlag(true);

                PSPBDPV1Class2InitializeResponse pSPBDPV1Class2InitializeResponse = new PSPBDPV1Class2InitializeResponse();

                pSPBDPV1Class2InitializeResponse.RawData = enipTransaction.ResponseData;

                if (pSPBDPV1Class2InitializeResponse.Decode() == false)
                {
                    this.LogErrorEvent("ProcessActionConnectionResponse - Class 2 Initialize REsponse Decode Failed");
                }
                else
                {
                    // The response root is in the DP/V1 communication schema, with the fdt prefix
                    // declared for the data types namespace.
                    XElement xFDT = new XElement(nsPBDV1 + "FDT", new XAttribute(XNamespace.Xmlns + "fdt", nsFDT.NamespaceName));
                
                    XElement xConnectResponse = new XElement(nsPBDV1 + "ConnectResponse",
                            new XAttribute("api", eNIPClient.API),
                            new XAttribute("busAddress", enipTransaction.SlaveAddress),
                            new XAttribute("communicationReference", enipTransaction.CommRef),
                            new XAttribute("errorCode", "000000"));

                    xFDT.Add(xConnectResponse);

                    // Class2Active marks the client as holding a Class 2 connection, which
                    // InstancePrepareToReleaseCommunication later aborts.
                    eNIPClient.Class2Active = true;

                    string response = XMLHelper.ConvertXMLElementToString(xFDT);

                    this.LogXML("ProcessActionConnectionResponse - Calling OnConnectResponse InvokeID" + enipTransaction.InvokeID, response);

                    // The connection reference is stored before the callback, so a read or write
                    // the frame issues from inside OnConnectResponse already carries it.
                    eNIPClient.ConnectionReference = pSPBDPV1Class2InitializeResponse.ConnectionReference;

                    // Notify FDT Manager
                    eNIPClient.CallBack.OnConnectResponse(enipTransaction.InvokeID, response);

                    // Returning here skips the negative response built below.
                    return;
                }
            }
            else
            {
                // Service Failed.
                this.LogErrorEvent("ProcessActionConnectionResponse - Transaction / Service Failed -  State" +
                    enipTransaction.State.ToString() + " Service " + enipTransaction.Service);
            }

            // Build Negative Response.
            XElement xFDT1 = new XElement(nsPBDV1 + "FDT", new XAttribute(XNamespace.Xmlns + "fdt", nsFDT.NamespaceName));

            XElement xConnectResponse1 = new XElement(nsPBDV1 + "ConnectResponse",
                new XAttribute("api", eNIPClient.API),
                new XAttribute("busAddress", enipTransaction.SlaveAddress),
                new XAttribute("communicationReference", enipTransaction.CommRef),
                new XAttribute("errorCode", "D70000"));

            xFDT1.Add(xConnectResponse1);

            string response1 = XMLHelper.ConvertXMLElementToString(xFDT1);

            this.LogXML("ProcessActionConnectionResponse - Failure - InvokeId " + enipTransaction.InvokeID, response1);

            // Notify FDT Manager
            eNIPClient.CallBack.OnConnectResponse(enipTransaction.InvokeID, response1);
        }

        /// <summary>
        /// A successful read or write is decoded and answered with OnTransactionResponse. A decode
        /// failure or unexpected subtype is answered with a CommunicationError of "timeout". A
        /// failed transaction, or any other service, ends in OnAbort for the reference. An
        /// exception is only logged, and then no callback is made.
        /// </summary>
        private void ProcessActionTransactionResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
        {
            this.LogInfoEvent("ProcessActionTransactionResponse - Service Code - " + enipTransaction.Service.ToString() + " State " + enipTransaction.State.ToString());

            try
            {
                ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(enipTransaction.CommRef);

                if (eNIPClient == null)
                {
                    this.LogErrorEvent("ProcessActionTransactionResponse - No Matching ENIP Client - " + enipTransaction.CommRef);
                    return;
                }

                // If the main target has dropped, the client is aborted instead of decoding a
                // response.
                if (eNIPComm.MainTargetConnected == false)
                {
                    this.LogErrorEvent("ProcessActionTransactionResponse - Sending Abort");
                    SendAbort(eNIPClient, enipTransaction.CommRef);
                    return;
                }

                XNamespace nsFDT = "x-schema:FDTDataTypesSchema.xml";
                XNamespace nsPBDV1 = "x-schema:FDTProfibusDPV1CommunicationSchema.xml";

                XElement xFDT = new XElement(nsPBDV1 + "FDT", new XAttribute(XNamespace.Xmlns + "fdt", nsFDT.NamespaceName));

                this.LogInfoEvent("ProcessActionTransactionResponse - 1");

                // Check Transaction State
                if (enipTransaction.State == ENIPTransactionState.Success)
                {
                    if ((enipTransaction.Service == (byte)PLX51PBM.PSPBCIPServices.DPV1Class2Read) ||   // Class 2 read
                        (enipTransaction.Service == (byte)PLX51PBM.PSPBCIPServices.DPV1Class2Write))     // Class 2 Write
                    {
                        this.LogInfoEvent("ProcessActionTransactionResponse - 2");
                        this.LogXML("ProcessActionTransactionResponse DATA SubType: " + enipTransaction.SubType.ToString(),
                                    ArrayHelper.ConvertArrayToHexString(enipTransaction.ResponseData));

                        // SubType was set when the request was built, so a read request is always
                        // decoded as a read response and a write request as a write response.
                        if (enipTransaction.SubType == ENIPTransactionSubType.Class2ReadRequest)
                        {
                            PSPBDPV1Class2ReadResponse pSPBDPV1Class2ReadResponse = new PSPBDPV1Class2ReadResponse();

                            pSPBDPV1Class2ReadResponse.RawData = enipTransaction.ResponseData;

                            if (pSPBDPV1Class2ReadResponse.Decode() == false)
                            {
                                LogErrorEvent("ProcessActionTransactionResponse  DPV1 Class2 Read Response Decode Failed");
                            }
                            else
                            {
                                this.LogInfoEvent("ProcessActionTransactionResponse  DPV1 Status: " + ProfibusHelper.GetDPStatus(pSPBDPV1Class2ReadResponse.Status).ToString());

                                // If DPStatus = Timeout, Check if Master is online.
                                PSPXMDPStatus dpStatus = ProfibusHelper.GetDPStatus(pSPBDPV1Class2ReadResponse.Status);

                                // A DP timeout is only logged; the ReadResponse is still sent,
                                // with the error code text taken from the decoded response.
                                if (dpStatus == PSPXMDPStatus.Timeout)
                                {
                                    LogErrorEvent("ProcessActionTransactionResponse  DPV1 Class2 Read Response has DP Status == Timeout");
                                }

                                XElement xReadResponse = new XElement(nsPBDV1 + "ReadResponse",
                                                new XAttribute("slot", enipTransaction.Slot),
                                                new XAttribute("index", enipTransaction.Index),
                                                new XAttribute("communicationReference", enipTransaction.CommRef),
                                                new XAttribute("errorCode", pSPBDPV1Class2ReadResponse.ErrorCodeString));

                                xFDT.Add(xReadResponse);

                                // The data goes into the CommunicationData element's byteArray
                                // attribute in the data types namespace, nested inside
                                // ReadResponse.
                                string hexString = ArrayHelper.ConvertArrayToCompactHexString(pSPBDPV1Class2ReadResponse.Data);

                                XElement xData = new XElement(nsFDT + "CommunicationData",
                                                new XAttribute("byteArray", hexString));

                                xReadResponse.Add(xData);

                                string response = XMLHelper.ConvertXMLElementToString(xFDT);

                                this.LogXML("ProcessActionTransactionResponse - READ Response Success - Returning", response);

                                // Notify FDT Manager
                                eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, response);
                                return;
                            }
                        }
                        else if (enipTransaction.SubType == ENIPTransactionSubType.Class2WriteRequest)
                        {
                            PSPBDPV1Class2WriteResponse pSPBDPV1Class2WriteResponse = new PSPBDPV1Class2WriteResponse();

                            pSPBDPV1Class2WriteResponse.RawData = enipTransaction.ResponseData;

                            if (pSPBDPV1Class2WriteResponse.Decode() == false)
                            {
                                this.LogErrorEvent("ProcessActionTransactionResponse  DPV1 Class2 Write Response Decode Failed");
                            }
                            else
                            {
                                // The write response carries no data; only slot, index, reference
                                // and the decoded error code go back.
                                PSPXMDPStatus dpStatus = ProfibusHelper.GetDPStatus(pSPBDPV1Class2WriteResponse.Status);

                                XElement xWriteResponse = new XElement(nsPBDV1 + "WriteResponse",
                                                new XAttribute("slot", enipTransaction.Slot),
                                                new XAttribute("index", enipTransaction.Index),
                                                new XAttribute("communicationReference", enipTransaction.CommRef),
                                                new XAttribute("errorCode", pSPBDPV1Class2WriteResponse.ErrorCodeString));

                                xFDT.Add(xWriteResponse);

                                string response = XMLHelper.ConvertXMLElementToString(xFDT);

                                this.LogXML("ProcessActionTransactionResponse - READ Response Success - Returning", response);

                                // Notify FDT Manager
                                eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, response);
                                return;
                            }
                        }

                        // Reached when the read or write response fails to decode, or the subtype
                        // is neither read nor write. The frame gets a CommunicationError rather
                        // than an abort.
                        XElement xFDT1 = new XElement(nsPBDV1 + "FDT", new XAttribute(XNamespace.Xmlns + "fdt", nsFDT.NamespaceName));

                        XElement xFail = new XElement(nsPBDV1 + "CommunicationError",
                                        new XAttribute("communicationError", "timeout"),
                                        new XAttribute(nsFDT + "tag", enipTransaction.Tag));

                        xFDT1.Add(xFail);
                        string response1 = XMLHelper.ConvertXMLElementToString(xFDT1);

                        this.LogXML("ProcessActionTransactionResponse - Failure - Returning", response1);

                        // Notify FDT Manager
                        eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, response1);
                        return;
                    }
                }

                // Reached when the transaction state is not Success, or the service is neither
                // Class 2 read nor write. Either way the frame is told to abort the reference.
                this.LogErrorEvent("ProcessActionTransactionResponse - Transaction / Service Failed -  State" +
                    enipTransaction.State.ToString() + " Service " + enipTransaction.Service);

                this.LogErrorEvent("ProcessActionTransactionResponse -ENIP Timeout Sending Abort");
                SendAbort(eNIPClient, enipTransaction.CommRef);
            }
            catch (Exception ex)
            {
                LogErrorEvent("ProcessActionTransactionResponse - Error: " + ex.Message);
            }
        }

        /// <summary>
        /// The frame's abort callback gets the reference and no invoke id, so it ends the whole
        /// connection rather than answering one request. Both callers look up the client first and
        /// return on null.
        /// </summary>
        private void SendAbort(ENIPClient client, string commRef)
        {
            LogInfoEvent("SendAbort - Sending Abort to commRef " + commRef);

            if (client != null)
            {
                client.CallBack.OnAbort(commRef);
            }
            else
            {
                LogInfoEvent("SendAbort - Client is null");
            }
        }

        /// <summary>
        /// Scan answers are only logged here. The scan result itself reaches the frame through the
        /// polling in InstanceScanIntervalRefresh.
        /// </summary>
        private void ProcessActionScanResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
        {
            this.LogInfoEvent("ProcessActionScanResponse - Service Code - " + enipTransaction.Service.ToString() + " State " + enipTransaction.State.ToString());
        }

        #endregion CONNECTION


        #region COMMUNICATION

        /// <summary>
        /// A Class 2 abort is sent synchronously for the matching client, whether or not it is
        /// Class2Active, and its result is not checked. A DisconnectResponse with error code
        /// "000000" follows. Only after the callback is the client removed, so later requests
        /// carrying this reference no longer find a client.
        /// </summary>
        public override bool InstanceDisconnectRequest(string channelName, string invokeId, string fieldbusFrame)
        {
            this.LogInfoEvent("InstanceDisconnectRequest. invokeId = " + invokeId);
            this.LogXML("InstanceDisconnectRequest", fieldbusFrame);

            ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);

            if (eNIPChannel == null)
            {
                this.LogErrorEvent("InstanceDisconnectRequest (" + channelName + ") - ENIP Channel NULL");
                return false;
            }

            string commRef = "";
            byte busAddress;
            byte api;

            // The api and bus address come from the disconnect frame and are echoed back in the
            // response unchanged.
            if (ProfibusHelper.DecodeProfibusDisconnectRequestXML(fieldbusFrame, out busAddress, out api, out commRef) == false)
            {
                this.LogErrorEvent("InstanceDisconnectRequest Invalid");
                return false;
            }

            ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(commRef);
            
            if (eNIPClient == null)
            {
                this.LogErrorEvent("InstanceDisconnectRequest (" + channelName + ") - No ENIPClient matching CommRef - " + commRef);
                return false;
            }

            // Send Class2 Abort
            SendClass2Abort(eNIPChannel, eNIPClient);

            // Build Response
            XNamespace nsFDT = "x-schema:FDTDataTypesSchema.xml";
            // The disconnect response is built in the DPV1 communication schema.
            XNamespace nsPBDV1 = "x-schema:FDTProfibusDPV1CommunicationSchema.xml";

            XElement xFDT1 = new XElement(nsPBDV1 + "FDT", new XAttribute(XNamespace.Xmlns + "fdt", nsFDT.NamespaceName));

            XElement xDRPbResp = new XElement(nsPBDV1 + "DisconnectResponse",
                new XAttribute("api", api),
                new XAttribute("busAddress", busAddress),
                new XAttribute("communicationReference", commRef),
                new XAttribute("errorCode", "000000"));

            xFDT1.Add(xDRPbResp);
            string response = XMLHelper.ConvertXMLElementToString(xFDT1);

            this.LogXML("InstanceDisconnectRequest. Calling OnDisconnectResponse ", response);

            // Notify FDT Manager
            eNIPClient.CallBack.OnDisconnectResponse(invokeId, response);

            LogInfoEvent("InstanceDisconnectRequest. Removing ENIP Client");
            // Removing the client also drops its callback, so an answer still queued for this
            // reference finds no client and is only logged.
            eNIPChannel.ClientList.Remove(eNIPClient);

            this.LogInfoEvent("InstanceDisconnectRequest. Returning True");
            return true;
        }

        /// <summary>
        /// Takes the communication reference from the first Abort element in the frame and hands it
        /// to AbortCommRef on the channel. No response is sent to the frame from here.
        /// XDocument.Parse throws on malformed XML, and nothing in this method catches it.
        /// </summary>
        public override void  InstanceAbort(string channelName, string fieldbusFrame)
        {
            LogInfoEvent("InstanceAbort channelName: " + channelName);

            ENIPChannel eNIPChannel = this.eNIPComm.GetChannelFromName(channelName);

            if (eNIPChannel == null)
            {
                this.LogErrorEvent("InstanceAbort. ENIPChannel NULL");
                return;
            }

            XNamespace nsPBD = "x-schema:FDTProfibusDPV1CommunicationSchema.xml";
            XNamespace nsFDT = "x-schema:FDTDataTypesSchema.xml";

            // Extract Invoke Identifier
            XDocument xData = XDocument.Parse(fieldbusFrame);

            var abortElements = from element in xData.Descendants(nsPBD + "Abort")
                       select element;

            // Only the first Abort element in the frame is used; a frame without one aborts nothing.
            XElement abortElement = abortElements.FirstOrDefault();
            if (abortElement == null)
            {
                LogErrorEvent("InstanceAbort. No Abort element");
                return;
            }
            // The explicit string cast gives null when the attribute is missing, and that null is
            // passed on to AbortCommRef unchanged.
            string commRef = (string)abortElement.Attribute("communicationReference");

            LogInfoEvent("Abort  - commRef = " + commRef);

            eNIPChannel.AbortCommRef(commRef);
        }

        /// <summary>
        /// Reports one supported bus category, DP/V1, under the same identifier used in
        /// ConfigureDTM and InstanceValidateAddChild. The channel name is not used, so every
        /// channel reports the same list.
        /// </summary>
        public override string InstanceGetSupportedProtocols(string channelName)
        {
            XNamespace nsDTMP = "x-schema:DTMProtocolsSchema.xml";
            XNamespace nsFDT = "x-schema:FDTDataTypesSchema.xml";

            XElement xFDTDTMProtocols = new XElement(nsDTMP + "FDT", new XAttribute(XNamespace.Xmlns + "fdt", nsFDT.NamespaceName));

            XElement xBusCategories = new XElement(nsFDT + "BusCategories");

            XElement xBusCategory = new XElement(nsFDT + "BusCategory",
                new XAttribute("busCategory", childProtocolGUIDDPV1),
                new XAttribute("busCategoryName", "Profibus DP/V1"));

            // The communicationType attribute is "supported", the only entry under the category.
            XElement xBusCategoryProtocolName = new XElement(nsFDT + "CommunicationTypeEntry",
                new XAttribute("communicationType", "supported"));

            xBusCategory.Add(xBusCategoryProtocolName);
            xBusCategories.Add(xBusCategory);
            xFDTDTMProtocols.Add(xBusCategories);

            return XMLHelper.ConvertXMLElementToString(xFDTDTMProtocols);
        }

        /// <summary>
        /// Reads the stored tag and id for the channel and returns them as fdt:tag and fdt:id on
        /// FDTBasicChannel. FDTChannelType and FDTBasicChannel are created with no namespace, under
        /// a root in the basic channel parameter schema. parameterPath and protocolId are not used.
        /// </summary>
        public override string InstanceGetChannelParameters(string channelName, string parameterPath, string protocolId)
        {
            LogInfoEvent("GetChannelParameters - Channel: " + channelName);

            string tag = base.DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelTag");
            string id = base.DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelId");

            XNamespace nsCh = "x-schema:FDTBasicChannelParameterSchema.xml";
            XNamespace nsFDT = "x-schema:FDTDataTypesSchema.xml";

            XElement xPrmsDoc = new XElement(nsCh + "FDT", new XAttribute(XNamespace.Xmlns + "fdt", nsFDT.NamespaceName));

            XElement xFDTChType = new XElement("FDTChannelType");

            // VersionInformation is written with an empty name attribute.
            var xversionInfo = new XElement(nsFDT + "VersionInformation", new XAttribute("name", ""));

            xFDTChType.Add(xversionInfo);
            XElement xFDTBsChannel = new XElement("FDTBasicChannel",
                new XAttribute(nsFDT + "tag", tag),
                new XAttribute(nsFDT + "id", id));

            xPrmsDoc.Add(xFDTChType);
            xPrmsDoc.Add(xFDTBsChannel);

            return XMLHelper.ConvertXMLElementToString(xPrmsDoc);
        }

        /// <summary>
        /// Only the tag can change. The incoming fdt:id must equal the stored id, otherwise the
        /// call fails and an error goes to the frame. For a stored id "Ch1" with an incoming fdt:id
        /// "Ch1" and fdt:tag "Pump", "Ch1_ChannelTag" becomes "Pump". A missing tag is accepted and
        /// leaves the old value.
        /// </summary>
        public override bool InstanceSetChannelParameters(string channelName, string parameterPath, string protocolId, string xmlDocument)
        {
            LogInfoEvent("SetChannelParameters  - Channel: " + channelName);
            this.LogXML("SetChannelParameters Received XML - Channel: " + channelName, xmlDocument);

            string tag = base.DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelTag");
            string id = base.DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelId");
            LogInfoEvent("Parameters : ChannelTag = " + tag + "  ChannelId = " + id);

            // An empty or null document is rejected before any XML is read.
            if (string.IsNullOrEmpty(xmlDocument))
            {
                return false;
            }

            string valueString;

            if (!XMLHelper.GetAttributeValueFromXml(xmlDocument, "FDTBasicChannel", "fdt:id", out valueString))
            {
                this.LogInfoEvent("SetChannelParameters - Error - No FDTBasicChannel ID");
                return false;
            }

            if (valueString != id)
            {
                this.LogInfoEvent("SetChannelParameters - Error - Invalid ID");
                string errorMessage = "Invalid SetChannelParameters";
                base.LogErrorMessageToFrame(errorMessage);
                return false;
            }

            if (XMLHelper.GetAttributeValueFromXml(xmlDocument, "FDTBasicChannel", "fdt:tag", out valueString))
            {
                tag = valueString;
                base.DTMDeviceConfig.SetParameterItemValue(channelName + "_ChannelTag", tag);
            }

            // SetPersistenceFlag(false) is called only on this success path; every rejection above
            // returns before it.
            base.SetPersistenceFlag(false);
            return true;
        }

        /// <summary>
        /// Accepts a child when its info text contains the DP/V1 protocol identifier anywhere as a
        /// substring. protocolMatchDPV0 is fixed at false, so the DP/V1 match alone decides. A null
        /// strChildInfo throws NullReferenceException at IndexOf.
        /// </summary>
        public override bool InstanceValidateAddChild(string channelName, string strChildInfo)
        {
            bool protocolMatchDPV0 = false;

            bool protocolMatchDPV1 = (strChildInfo.IndexOf(childProtocolGUIDDPV1) > -1);

            LogInfoEvent("ValidateAddChild ProtocolMatchDPV0 = " + protocolMatchDPV0.ToString() + "  ProtocolMatchDPV1 = " + protocolMatchDPV1.ToString());

            return (protocolMatchDPV0 || protocolMatchDPV1);
        }

        /// <summary>
        /// Writes the given slave address into the busAddress attribute of the first MasterSlaveBus
        /// element and marks the document's root as "validModified". For slaveAddress 5 the
        /// attribute becomes "5". If that element or its busAddress attribute is missing, the
        /// original text comes back unchanged with false, and the dataSetState change is discarded.
        /// </summary>
        public override bool InstanceUpdateChildParameters(string parameters, byte slaveAddress, out string parametersUpdate)
        {
            XNamespace nsDTMParamSchema = "x-schema:DTMParameterSchema.xml";
            XNamespace nsFDTDataTypesSchema = "x-schema:FDTDataTypesSchema.xml";

            XDocument pDoc = XDocument.Parse(parameters);

            // Make an assumption the master config block is first block.
            XElement xRoot = pDoc.Descendants().FirstOrDefault();

            if (xRoot != null)
            {
                xRoot.SetAttributeValue(nsFDTDataTypesSchema + "dataSetState", "validModified");
            }

            var masterSlaveBusElements = from element in pDoc.Descendants(nsDTMParamSchema + "MasterSlaveBus")
                       select element;

            XElement xResult = masterSlaveBusElements.FirstOrDefault();

            // Only an existing busAddress attribute is updated; one is never added where it is
            // missing.
            if ((xResult != null) && (xResult.Attribute("busAddress") != null))
            {
                xResult.SetAttributeValue("busAddress", slaveAddress.ToString());
                parametersUpdate = XMLHelper.ConvertXMLElementToString(xRoot);
                return true;
            }

            parametersUpdate = parameters;
            return false;
        }

        /// <summary>
        /// Sends a Class 2 abort for every Class2Active client on every connected channel, then
        /// lets ENIPComm release communication, then clears the online flag. The aborts use
        /// CustomExchange on the channel, so they are sent before the release. Clients stay in
        /// their lists and are only marked inactive.
        /// </summary>
        public override bool InstancePrepareToReleaseCommunication()
        {
            LogInfoEvent("InstancePrepareToReleaseCommunication");

            foreach (ENIPChannel eNIPChannel in eNIPComm.ENIPChannelList)
            {
                if (eNIPChannel.Connected == true)
                {
                    foreach (ENIPClient eNIPClient in eNIPChannel.ClientList)
                    {
                        if (eNIPClient.Class2Active == true)
                        {
                            // SendClass2Abort only changes Class2Active and does not touch
                            // ClientList, so the loop can go on over the same list.
                            SendClass2Abort(eNIPChannel, eNIPClient);
                        }
                    }
                }
            }

            eNIPComm.PrepareToReleaseCommunication();

            LogInfoEvent("InstancePrepareToReleaseCommunication - SetOnlineFlag(false)");

            // Set flag to indicate we have gone off-line as DTM
            this.SetOnlineFlag(false);

            return true;
        }

        /// <summary>
        /// Only delegates to ENIPComm; the online flag and client lists are left as they are.
        /// </summary>
        public override bool InstancePrepareToRelease()
        {
            LogInfoEvent("InstancePrepareToRelease");

            eNIPComm.PrepareToRelease();

            return true;
        }
        #endregion COMMUNICATION


        #region SCANNING

        /// <summary>
        /// Rejects a second scan while one is busy, connects the channel if needed, and resets the
        /// scan range, progress counter and device list. It then asks the master to start discovery
        /// over addresses 1 to 125. The result is not collected here; InstanceScanIntervalRefresh
        /// polls for it and sends OnScanResponse with the invoke id stored now.
        /// </summary>
        public override bool InstanceScanRequest(string channelName, string invokeId, string request)
        {
            ENIPChannel eNIPChannel = this.eNIPComm.GetChannelFromName(channelName);

            if (eNIPChannel == null)
            {
                LogErrorEvent("InstanceScanRequest (" + channelName + ") - ENIP Channel NULL");
                return false;
            }

            if (eNIPChannel.ScanBusy == true)
            {
                LogErrorEvent("InstanceScanRequest (" + channelName + ") - Scan Already Busy - Fail.");
                return false;
            }

            if (eNIPChannel.Connected == false)
            {
                if (!eNIPComm.ConnectChannel(eNIPChannel))
                {
                    LogErrorEvent("InstanceScanRequest (" + channelName + ") - Cannot Connect.");
                    return false;
                }
            }

            // The invoke id is kept on the channel so the final OnScanResponse answers this
            // request.
            eNIPChannel.ScanInvokeId = invokeId;
            eNIPChannel.ScanStartNode = 1;
            eNIPChannel.ScanEndNode = 125;
            eNIPChannel.ScanCurrentNode = eNIPChannel.ScanStartNode;
            // ScanBusy is set before the request is sent and cleared again if the master rejects
            // it, so a rejected start leaves no scan marked as running.
            eNIPChannel.ScanBusy = true;
            eNIPChannel.ScanComplete = false;

            scanProgressCounter = 0;

            eNIPChannel.ScanDeviceList.Clear();

            if (!SendScanRequest(eNIPChannel))
            {
                LogErrorEvent("InstanceScanRequest (" + channelName + ") - SendScanRequest Rejected .");
                eNIPChannel.ScanBusy = false;
                return false;
            }

            eNIPChannel.ScanBusy = true;

            return true;
        }

        /// <summary>
        /// Cancelling only removes queued scan transactions and clears both flags; no CIP request
        /// is sent from here. Later interval refreshes then exit early, and a new scan request is
        /// accepted.
        /// </summary>
        public override bool InstanceScanCancelAction(string channelName, string invokeId)
        {
            LogInfoEvent("InstanceScanCancelAction (" + channelName + ")");

            ENIPChannel eNIPChannel = this.eNIPComm.GetChannelFromName(channelName);

            if (eNIPChannel == null)
            {
                this.LogErrorEvent("InstanceScanCancelAction (" + channelName + ") - ENIP Channel NULL");
                return false;
            }

            eNIPChannel.RemoveAllScanTransactions();

            eNIPChannel.ScanBusy = false;
            eNIPChannel.ScanComplete = false;

            return true;
        }

        /// <summary>
        /// Does nothing unless a scan is busy. Otherwise it reads the discovered list for the whole
        /// range. On "Done" it clears ScanBusy, sets ScanComplete and sends the scan result. On any
        /// other status, including a failed read, it sends a progress value and waits for the next
        /// call.
        /// </summary>
        public override void InstanceScanIntervalRefresh(string channelName)
        {
            LogInfoEvent("InstanceScanIntervalRefresh");

            ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);

            if (eNIPChannel == null)
            {
                LogErrorEvent("InstanceScanIntervalRefresh (" + channelName + ") - ENIP Channel NULL");
                return;
            }

            if (eNIPChannel.ScanBusy == false)
            {
                LogErrorEvent("InstanceScanIntervalRefresh (" + channelName + ") - Scan not busy - Exiting.");
                return;
            }

            // Each call replaces discoveredNodes with the master's current list, so the result
            // sent on completion is the list from the call that saw "Done".
            UpdateDiscoveredList(eNIPChannel, eNIPChannel.ScanStartNode, eNIPChannel.ScanEndNode);

            if (this.discoveredNodeStatus == "Done")
            {
                eNIPChannel.ScanBusy = false;
                eNIPChannel.ScanComplete = true;

                LogInfoEvent("InstanceScanIntervalRefresh Scan Complete");

                string response = BuildScanResult(eNIPChannel);

                LogXML("InstanceScanIntervalRefresh - Sending  OnScanResponse - InvokeID = " + eNIPChannel.ScanInvokeId, response);

                base.SendOnScanResponse(eNIPChannel.ScanInvokeId, response); 
            }
            else
            {
                // The counter runs 1 to 9 and wraps back to 1. Starting from 0, successive calls
                // send 10, 20 and so on up to 90, then 10 again, so progress cycles and never
                // reaches 100.
                scanProgressCounter++;
                if (scanProgressCounter > 9)
                {
                    scanProgressCounter = 1;
                }

                int progress = scanProgressCounter * 10;

                if (progress < 0)
                {
                    progress = 0;
                }

                if (progress > 100)
                {
                    progress = 100;
                }

                short percentDone = (short)progress;

                base.SendOnProgress("Toplogy Scan", percentDone, true);
            }
        }

        #endregion SCANNING


        #region CIP_INTERACTIONS
        /// <summary>
        /// Only guards against a missing ENIPComm before passing the read on. The response array is
        /// filled by ENIPComm through the ref parameter.
        /// </summary>
        public override bool InstanceGetCIPAttributeSingle(ushort classID, ushort instanceID, ushort attributeID, ref byte[] response)
        {
            if (eNIPComm == null)
            {
                return false;
            }

            return eNIPComm.GetCIPAttributeSingle(classID, instanceID, attributeID, ref response);
        }

        #endregion CIP_INTERACTIONS

        #region DPV1_METHODS

        /// <summary>
        /// Sends the StartDiscovery service to class 0x0432 instance 1 with a two-byte body holding
        /// the first and last address; with the defaults from InstanceScanRequest the body is {1,
        /// 125}. The request counts as accepted only when the exchange succeeds and the first reply
        /// byte is 0. An empty reply or a non-zero code returns false.
        /// </summary>
        private bool SendScanRequest (ENIPChannel eNIPChannel)
        {
            // ScanCurrentNode is only logged; the request always carries the whole start-to-end
            // range.
            LogInfoEvent("SendScanRequest (" + eNIPChannel.ChannelName + ") - Node : " + eNIPChannel.ScanCurrentNode.ToString());

            byte[] customHeader = new byte[2];

            customHeader[0] = eNIPChannel.ScanStartNode;
            customHeader[1] = eNIPChannel.ScanEndNode;

            byte[] replyData;

            if (!eNIPChannel.CustomExchange((byte)PLX51PBM.PSPBCIPServices.StartDiscovery,
                                            0x0432,        // PBDP Master
                                            1,             // Instance 1
                                            customHeader,              // Data
                                            out  replyData))
            {
                LogErrorEvent("SendScanRequest CustomExchange Failed.");
                return false;
            }

            if (replyData.Length < 1)
            {
                LogErrorEvent("SendScanRequest CustomExchange Response too small.");
                return false;
            }

            if (replyData[0] != 0)
            {
                LogErrorEvent("SendScanRequest CustomExchange Rejected. Returned Code " + replyData[0].ToString());
                return false;
            }

            LogErrorEvent("SendScanRequest CustomExchange Ok");
            return true;
        }

        /// <summary>
        /// Clears discoveredNodes, reads the master's list for the range and copies every device
        /// into it, even when discovery is still running. Successful becomes "Done" and
        /// AnotherCommandBusy becomes "Busy"; any other status keeps the helper's text. A failed
        /// read leaves the list empty and the status set to the failure message.
        /// </summary>
        private bool UpdateDiscoveredList(ENIPChannel eNIPChannel, byte firstAddress, byte lastAddress)
        {
            LogInfoEvent("UpdateDiscoveredList");

            if (discoveredNodes == null)
            {
                discoveredNodes = new List<PSPBDPV1DiscoveredItem>();
            }
            else
            {
                discoveredNodes.Clear();
            }

            PSPBDPV1DiscoveredList pSPBDPV1DiscoveredList;

            if (!GetDiscoveredList(eNIPChannel, firstAddress, lastAddress, out pSPBDPV1DiscoveredList))
            {
                discoveredNodeStatus = "Get Discovered List Failed";
                LogErrorEvent("UpdateDiscoveredList - Get Device List Failed!");
                return false;
            }

            // The general text is set first and then overridden for the two statuses the scan
            // logic relies on; only "Done" ends the scan.
            discoveredNodeStatus = ProfibusHelper.GetDPStatusString(pSPBDPV1DiscoveredList.Status);

            if (pSPBDPV1DiscoveredList.Status == (byte)PSPXMDPStatus.AnotherCommandBusy)
            {
                discoveredNodeStatus = "Busy";
            }

            if (pSPBDPV1DiscoveredList.Status == (byte)PSPXMDPStatus.Successful)
            {
                discoveredNodeStatus = "Done";
            }

            LogInfoEvent("UpdateDiscoveredList - Status: " + discoveredNodeStatus + "  NodeCount: " + pSPBDPV1DiscoveredList.Devices.Count.ToString());

            foreach (PSPBDPV1DiscoveredItem discoveredItem in pSPBDPV1DiscoveredList.Devices)
            {
                discoveredNodes.Add(discoveredItem);
            }

            LogInfoEvent("UpdateDiscoveredList - PublishNodeCount: " + discoveredNodes.Count.ToString());

            return true;
        }

        /// <summary>
        /// Uses the same two-byte address header as SendScanRequest, with the GetDiscoveredList
        /// service. discoveredList stays null only when the exchange fails. After a decode failure
        /// it holds the undecoded object, but false is returned, and callers use it only on true.
        /// </summary>
        private bool GetDiscoveredList(ENIPChannel eNIPChannel, byte firstAddress, byte lastAddress, out PSPBDPV1DiscoveredList discoveredList)
        {
            discoveredList = null;

            byte[] customHeader = new byte[2];

            customHeader[0] = firstAddress;
            customHeader[1] = lastAddress;

            byte[] replyData = new byte[0];

            if (!eNIPChannel.CustomExchange((byte)PLX51PBM.PSPBCIPServices.GetDiscoveredList,
                                            0x0432,        // PBDP Master
                                            1,             // Instance 1
                                            customHeader,              // Data
                                            out  replyData))
            {
                return false;
            }

            discoveredList = new PSPBDPV1DiscoveredList();

            discoveredList.RawData = replyData;

            return discoveredList.Decode();
        }

        /// <summary>
        /// Builds the TopologyScan document with one ProfibusDevice element per node in
        /// discoveredNodes. A node at station 3 becomes a ProfibusDevice with busAddress "3" and
        /// fdt:deviceTypeId set from its Ident. discoveredNodes must have been filled first; a null
        /// list makes the foreach throw.
        /// </summary>
        private string BuildScanResult(ENIPChannel eNIPChannel)
        {
            XNamespace nsTSc = "x-schema:DTMTopologyScanSchema.xml";
            XNamespace nsFDT = "x-schema:FDTDataTypesSchema.xml";
            XNamespace nsDTPb = "x-schema:DTMProfibusDeviceSchema.xml";

            // Both prefixes are declared on the root, so the device elements and their fdt
            // attributes serialize with the short prefixes.
            XElement xTSc = new XElement(nsTSc + "TopologyScan",
                new XAttribute(XNamespace.Xmlns + "fdt", nsFDT.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "dtprofidevice", nsDTPb.NamespaceName));

            foreach (var discoveredItem in discoveredNodes)
            {
                XElement xPrf = new XElement(nsDTPb + "ProfibusDevice",
                    new XAttribute("busAddress", discoveredItem.StationAddress.ToString()),
                    new XAttribute(nsFDT + "deviceTypeId", discoveredItem.Ident.ToString()));

                xTSc.Add(xPrf);
            }

            return XMLHelper.ConvertXMLElementToString(xTSc);
        }

        /// <summary>
        /// Sends a Class 2 abort for the client's connection reference at once through
        /// CustomExchange instead of queuing it, so the result is known when the method returns.
        /// The reply data is not examined; only the exchange result decides the return value.
        /// </summary>
        private bool SendClass2Abort(ENIPChannel eNIPChannel, ENIPClient eNIPClient)
        {
            LogInfoEvent("SendClass2Abort - (" + eNIPChannel.ChannelName + ") Slave " + eNIPClient.SlaveAddress.ToString());

            // Fill in a Cyclic Message Abort Request
            PSPBDPV1Class2AbortRequest pSPBDPV1Class2AbortRequst = new PSPBDPV1Class2AbortRequest();
            
            pSPBDPV1Class2AbortRequst.ConnectionReference = eNIPClient.ConnectionReference;
            pSPBDPV1Class2AbortRequst.Subnet = 0;
            pSPBDPV1Class2AbortRequst.InstanceReasonCode = 0x20;   // Local Reaboot.

            pSPBDPV1Class2AbortRequst.Encode();

            // Class2Active is cleared before the exchange, so even a failed abort leaves the
            // client inactive and InstancePrepareToReleaseCommunication will not try it again.
            eNIPClient.Class2Active = false;

            byte[] responseData;

            if (!eNIPChannel.CustomExchange((byte)PLX51PBM.PSPBCIPServices.DPV1Class2Abort,
                                            0x0432,        // PBDP Master
                                            1,             // Instance 1
                                            pSPBDPV1Class2AbortRequst.RawData,              
                                            out  responseData))
            {
                LogErrorEvent("SendClass2Abort CustomExchange Failed.");
                return false;
            }

            return true;
        }

        #endregion
        #region COMMON METHODS

        /// <summary>
        /// Builds a DP/V0 ConnectResponse in the DP/V0 communication schema. Unlike the DP/V1
        /// response it has no api attribute, only bus address, reference and error code.
        /// </summary>
        private string BuildDPV0ConnectionResponse(byte busAddress, string errorCode, string commRef)
        {
            XNamespace nsFDT = "x-schema:FDTDataTypesSchema.xml";
            XNamespace nsPBDV0 = "x-schema:FDTProfibusDPV0CommunicationSchema.xml";

            XElement xFDT1 = new XElement(nsPBDV0 + "FDT", new XAttribute(XNamespace.Xmlns + "fdt", nsFDT.NamespaceName));

            var xConResp = new XElement(nsPBDV0 + "ConnectResponse",
                    new XAttribute("busAddress", busAddress),
                    new XAttribute("communicationReference", commRef),
                    new XAttribute("errorCode", errorCode));

            xFDT1.Add(xConResp);

            return XMLHelper.ConvertXMLElementToString(xFDT1);
        }

        #endregion
        #region COMMUNICATION

        /// <summary>
        /// Sets the online flag from the result of the main connection: true when ENIPComm
        /// connects, false when it fails.
        /// </summary>
        private bool ConnectMain()
        {
            LogInfoEvent("ConnectMain");

            if (!eNIPComm.ConnectMain())
            {
                LogInfoEvent("ConnectMain - Main Target Connection Failed");
                SetOnlineFlag(false);
                return false;
            }

            SetOnlineFlag(true);
            return true;
        }

        /// <summary>
        /// Closes the main connection, clears the online flag and moves the DTM back to
        /// CommunicationSet, undoing the Online state a connect request sets.
        /// </summary>
        private void DisconnectMain()
        {
            LogInfoEvent("DisconnectMain");
            eNIPComm.DisconnectMain();
            SetOnlineFlag(false);
            SetDTMState(DTMState.CommunicationSet);
        }

        /// <summary>
        /// Reads attribute 1 of class 0x432 instance 1 and decodes it into a new status object. The
        /// field is replaced before decoding, so after a decode failure it holds the undecoded
        /// object. Callers read it only after a true return.
        /// </summary>
        private bool GetPSILX56MasterStatus()
        {
            LogInfoEvent("GetPSPBMasterStatus");

            if (eNIPComm.MainTargetConnected == false)
            {
                LogErrorEvent("GetPSPBMasterStatus - Failed - Not connected.");
                return false;
            }

            byte[] response = new byte[0];

            // The response array starts empty and is filled through the ref parameter.
            if (!eNIPComm.GetCIPAttributeSingle(0x432, 1, 1, ref response))
            {
                LogErrorEvent("GetPSPBMasterStatus - GetCIPAttributeSingle Failed");
                return false;
            }

            pSILX56ObjectGeneralStatus = new PSILX56ObjectGeneralStatus();
            pSILX56ObjectGeneralStatus.RawData = response;

            if (pSILX56ObjectGeneralStatus.Decode() == false)
            {
                LogErrorEvent("GetPSPBMasterStatus - Decode Failed");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the master status and returns the live-list entry at the given station address. A
        /// failed read, a missing list or an address past its end returns false. With a list of
        /// length 5, address 5 gives 5 &lt;= 5 and returns false, while address 4 returns element
        /// [4].
        /// </summary>
        private bool CheckMasterLiveListAlive(byte stationAddress)
        {
            LogInfoEvent("CheckMasterLiveListAlive stationAddress " + stationAddress.ToString());

            if (GetPSILX56MasterStatus() == false)
            {
                LogErrorEvent("CheckMasterLiveListAlive - GetPSPBMasterStatus Failed.");
                return false;
            }

            if (pSILX56ObjectGeneralStatus == null)
            {
                return false;
            }

            if (pSILX56ObjectGeneralStatus.SlavesLiveList == null)
            {
                return false;
            }

            if (pSILX56ObjectGeneralStatus.SlavesLiveList.Length <= stationAddress)
            {
                return false;
            }

            bool value = pSILX56ObjectGeneralStatus.SlavesLiveList[stationAddress];
            LogInfoEvent("CheckMasterLiveListAlive stationAddress " + stationAddress.ToString() + " Live = " + value.ToString());

            return value;
        }

        #endregion COMMUNICATION

        // Logging Instrumentation
        #region Logging

        private void LogString(string parm, string value)
        {
            // Each logging helper passes the class and instance names set in the constructor to
            // LogCentral, so every entry from this DTM carries the same source labels.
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
        }

        #endregion Logging

    }
}
