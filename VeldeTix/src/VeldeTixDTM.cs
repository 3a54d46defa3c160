using DTMBase;
using DTMBase.Components;
using DTMBase.ENIP;
using DTMBase.Interfaces;
using FFLinkObjects;
using FFLinkObjects.GalsaRo_FF;
using FFLinkObjects.GalsaRo_FF.Message;
using FFLinkObjects.CIPObjects;
using FFLinkObjects.FFObjects;
using PCDObjectGeneralStatus = PALinkObjects.PCDObjectGeneralStatus;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DTMUtilities;
using System.Runtime.InteropServices;
using LORBETO.CIP;
using Utilities;
using System.Timers;
using VeldeTix.Properties;
using System.Drawing;
using Jigfdt.Fdt100;

namespace VeldeTix
{
    /// <summary>
    /// DTM for the gateway. It holds one upstream EtherNet/IP link shared by all H1 children,
    /// relays their connect, identify and FMS requests over it, and runs the live-list scan.
    /// </summary>
    [ComVisible(true), Guid("C09F7A8D-AC94-4097-8118-724E18200C9D"), ProgId("Sydenex.FFLinkFTDTM")]
    public class VeldeTixDTM : DTM
    {
        #region Properties

        private const string parentProtocolGUIDENIP = "6CD80F51-019D-4E60-AEAC-B10144943B4B";
        
        private const string childProtocolGUIDH1 = "036D1691-387B-11D4-86E1-00E0987270B9";
        private const float minimumProductFirmware = 0.001f;
        private ushort fmsTimeout = 2000;

        private FTENIPComm eNIPComm;
        private IdentityObject upIdentity;
        private string upConnReqInvokeId;
        private string upCommRef;
        private bool upConnectionOpen;
        private List<ENIPTransaction> eNIPTransactionStack;
        private bool internalUpConnectionOpen;
        private string logClassName;
        private string logInstanceName;

        private FFLinkObjectGeneralStatus fFLinkObjectGeneralStatus;
        private PCDObjectGeneralStatus pCDObjectGeneralStatus;
        private FFLinkObjectBusStatistics fFLinkObjectBusStatistics;

        private List<FFLinkObjectH1DeviceDiagnostics> discoveredNodes;
        private int scanDeviceIndex;
        private List<byte> scanDeviceList;
        private int scanElapsedTicks;
        private System.Timers.Timer deviceTimer = new System.Timers.Timer();

        public bool UpConnectionOpen
        {
            get { return upConnectionOpen; }
        }

        public FFLinkObjectGeneralStatus FFLinkObjectGeneralStatus
        {
            get { return fFLinkObjectGeneralStatus; }
        }

        public PCDObjectGeneralStatus PCDObjectGeneralStatus
        {
            get { return pCDObjectGeneralStatus; }
        }

        public FFLinkObjectBusStatistics FFLinkObjectBusStatistics
        {
            get { return fFLinkObjectBusStatistics; }
        }

        public override Image DeviceImage
        {
            get { return Resources.FFLink; }
        }

        public override Image VendorLogo
        {
            get { return Resources.SydenexLogo; }
        }

        public VeldeTixDTM()
        {
            logClassName = "FFLinkFT";
            logInstanceName = "-";
            LogInfoEvent("Constructor");
            eNIPTransactionStack = new List<ENIPTransaction>();
            LogInfoEvent("Constructor 2");
            internalUpConnectionOpen = false;

            ConfigureDTM();
            // 99 is above the 45-tick limit, so FreshlyScanned reports false until a scan has
            // actually run.
            scanElapsedTicks = 99;

            // 5 * 100 ms gives a 500 ms tick for scanElapsedTicks. Elapsed is raised on a
            // thread-pool thread, not the caller's thread.
            deviceTimer.Interval = 5 * 100;
            deviceTimer.Elapsed += new ElapsedEventHandler(deviceTimerElapsed);
            deviceTimer.Enabled = true;

            LogInfoEvent("Constructor Complete");
        }

        private void ConfigureDTM()
        {
            LogInfoEvent("ConfigureDTM  -  Start");
            fFLinkObjectGeneralStatus = new FFLinkObjectGeneralStatus();
            LogInfoEvent("ConfigureDTM  -  1");
            DTMDeviceConfig dtmDeviceConfig = new DTMDeviceConfig();
            LogInfoEvent("ConfigureDTM  -  2");
            dtmDeviceConfig.IsFTLinxMode = true;

            dtmDeviceConfig.Vendor = "Sydenex Inc";
            dtmDeviceConfig.ShortName = "FF Link-FT";
            dtmDeviceConfig.LongName = "FF Link-FT";
            dtmDeviceConfig.ProductName = "FF Link/B";
            dtmDeviceConfig.Descriptor = "Ethernet Foundation Fieldbus H1 Link Master";
            // ManufacturerID, DeviceTypeId and ProductCode are also the identity the connect
            // response must report. Changing them changes which device is accepted.
            dtmDeviceConfig.ManufacturerID = 1370;
            dtmDeviceConfig.DeviceTypeId = 12;
            dtmDeviceConfig.ProductCode = 120;
            dtmDeviceConfig.MajorVersion = 1;
            dtmDeviceConfig.MinorVersion = 1;
            dtmDeviceConfig.DateString = "2022-07-22";
            dtmDeviceConfig.DeviceIcon = "GalsaRo.ico";
            dtmDeviceConfig.SupportedLanguages = new List<ushort>();
            dtmDeviceConfig.SupportedLanguages.Add(1033);
            dtmDeviceConfig.ChannelCount = 1;
            LogInfoEvent("ConfigureDTM  -  3");

            dtmDeviceConfig.DTMFolder = @"Sydenex\DTM";
            dtmDeviceConfig.AddBusCategoryWithType("EtherNet_IP", parentProtocolGUIDENIP, true);
            dtmDeviceConfig.AddBusCategoryWithType("Foundation Fieldbus H1", childProtocolGUIDH1, false);
            dtmDeviceConfig.AddFunction("About", 53, "", "Sydenex.AboutUC", "FC0F227F-C669-4EF0-AD09-2EA379DCEFEB", false, false);
            dtmDeviceConfig.AddFunction("ShortAddress", 54, "fdtConfiguration", "Sydenex.SlaveAddressUC", "20C3BF29-E679-42ED-8429-8405D68A8103", false, true);
            dtmDeviceConfig.AddFunction("Observe", 4, "fdtObserve", "Sydenex.VeldeTixObserveUC", "DDA9631E-01E8-42CC-AFED-2A13B791F234", true, false);

            LogInfoEvent("ConfigureDTM  -  4");

            dtmDeviceConfig.SetTag(dtmDeviceConfig.LongName);
            LogInfoEvent("ConfigureDTM  -  5");

            // The config must be assigned before the channel loop, which reads it back through
            // base.DTMDeviceConfig.
            DTMDeviceConfig = dtmDeviceConfig;
            LogInfoEvent("ConfigureDTM  -  6");

            eNIPComm = new FTENIPComm(this);
            LogInfoEvent("ConfigureDTM  -  7");

            // UpStreamConnectRequest rebuilds these events if they are null. Creating them here
            // means they normally already exist.
            UpFTCommEvents = new FTCommEvents(this);
            LogInfoEvent("ConfigureDTM  -  8");

            IAPIntface api = this;
            for (int i = 0; i < dtmDeviceConfig.ChannelCount; i++)
            {
                LogInfoEvent("ConfigureDTM  -  9");
                // Channels are numbered from 1, while the index passed to eNIPComm.AddChannel
                // starts at 0.
                DTMChannel dTMChannel = new DTMChannel(i + 1, base.DTMDeviceConfig.DTMFolder, base.DTMDeviceConfig.LongName, base.DTMDeviceConfig.ShortName, api);
                LogInfoEvent("ConfigureDTM  -  10");
                // InstanceValidateAddChild checks child info against the same GUID.
                dTMChannel.DownStreamProtocolId = childProtocolGUIDH1;
                base.ChannelCollection.FdtChannels.Add(dTMChannel);
                LogInfoEvent("ConfigureDTM  -  11");
                eNIPComm.AddChannel(dTMChannel.ChannelName, i, 0, 2);
                LogInfoEvent("ConfigureDTM  -  12");
                // These keys are read back by InstanceGetChannelParameters and
                // InstanceSetChannelParameters as channel name plus "_ChannelTag" or "_ChannelId".
                base.DTMDeviceConfig.AddParameterItem(dTMChannel.ChannelName + "_ChannelTag", dTMChannel.ChannelName + "Tag");
                base.DTMDeviceConfig.AddParameterItem(dTMChannel.ChannelName + "_ChannelId", dTMChannel.ChannelName);
                LogInfoEvent("ConfigureDTM  -  13");
            }
            eNIPComm.SetChannelScanReportInterval(600);
            LogErrorEvent("ConfigureDTM Channels Added " + ChannelCollection.FdtChannels.Count.ToString());
        }

        private void deviceTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The cap keeps the counter bounded. 30000 ticks is 15000 s, far above the 45-tick
            // freshness limit.
            if (scanElapsedTicks < 30000)
                scanElapsedTicks += 1;
        }

        public override bool FreshlyScanned()
        {
            LogInfoEvent("Freshly Scanned - Last Scan: " + scanElapsedTicks.ToString() + " ticks.");
            // A tick is 500 ms, so "fresh" means a scan finished or a scan request was sent less
            // than 45 ticks (22.5 s) ago.
            if (scanElapsedTicks < 45)
            {
                // A positive check pulls the counter back to 10, which extends freshness by
                // another 35 ticks (17.5 s) from this call. Repeated checks keep it fresh
                // indefinitely.
                scanElapsedTicks = 10;
            }
            return scanElapsedTicks < 45;
        }

        /// <summary>
        /// Queues a transaction and sends it at once. It returns false if the link is down or the
        /// send fails, and in both cases the transaction is not kept.
        /// </summary>
        public bool UpAddTransaction(ENIPTransaction enipTransaction)
        {
            LogInfoEvent("UpAddTransaction " + enipTransaction.GetShortString());

            // Nothing is queued while the link is down. Callers must connect first, directly or
            // through InstanceScanRequest or InternalRequestUpConnection.
            if (!upConnectionOpen)
            {
                LogErrorEvent("UpAddTransaction Failed - Connection not Open : " + enipTransaction.GetShortString());
                return false;
            }

            // The id set here is replaced again in UpStreamTransactionRequest before the frame is
            // built.
            enipTransaction.UpInvokeID = Guid.NewGuid().ToString();
            // The transaction stays Pending only for the duration of the send below. It becomes
            // Sent on success and is removed on failure.
            enipTransaction.State = ENIPTransactionState.Pending;
            eNIPTransactionStack.Add(enipTransaction);
            UpLogTransactionCounts();

            LogXML("UpAddTransaction - ", enipTransaction.GetDebugString());
            return UpStreamTransactionRequest(enipTransaction);
        }


        /// <summary>
        /// Returns the first transaction whose UpInvokeID matches, or null when there is none or
        /// the stack is missing.
        /// </summary>
        private ENIPTransaction UpGetTransactionFromStack(string upInvokeId)
        {
            if (eNIPTransactionStack == null)
                return null;

            foreach (ENIPTransaction enipTransaction in eNIPTransactionStack)
            {
                if (enipTransaction.UpInvokeID == upInvokeId)
                    return enipTransaction;
            }
            return null;
        }
        private void UpRemoveTransactionFromStack(ENIPTransaction enipTransaction)
        {
            try
            {
                if (enipTransaction == null)
                    return;

                if (eNIPTransactionStack == null)
                    return;

                eNIPTransactionStack.Remove(enipTransaction);
            }
            catch 
            {
                LogErrorEvent("UpRemoveTransactionFromStack Failed : " + enipTransaction.GetShortString());
            }
        }

        private void UpLogTransactionCounts()
        {
            try
            {
                if (eNIPTransactionStack == null)
                {
                    LogErrorEvent("UpGetPendingTransactionCount - Transaction Stack Null");
                    return;
                }

                int stackCount = eNIPTransactionStack.Count;
                int countSent = 0;
                int countPending = 0;

                foreach (ENIPTransaction enipTransaction in eNIPTransactionStack)
                {
                    if (enipTransaction.State == ENIPTransactionState.Pending)
                        countPending += 1;

                    if (enipTransaction.State == ENIPTransactionState.Sent)
                        countSent += 1;
                }

                LogInfoEvent("TransactionStack - Pending: " + countPending.ToString() + "  Sent: " + countSent.ToString() + "  Total: " + stackCount.ToString());
            }
            catch
            {
                LogErrorEvent("UpGetPendingTransactionCount - Error");
            }
        }

        private ENIPTransaction UpGetNextPendingTransaction()
        {
            try
            {
                if (eNIPTransactionStack == null)
                    return null;

                for (int i = 0; i < eNIPTransactionStack.Count; i++)
                {
                    ENIPTransaction enipTransaction = eNIPTransactionStack[i];
                    if (enipTransaction.State == ENIPTransactionState.Pending)
                        return enipTransaction;
                }
                return null;
            }
            catch
            {
                LogErrorEvent("UpGetNextPendingTransaction - Error");
                return null;
            }
        }

        private void UpSendNextPendingTransaction()
        {
            ENIPTransaction nextTransaction = UpGetNextPendingTransaction();
            if (nextTransaction == null)
                return;

            LogInfoEvent("UpSendNextPendingTransaction - " + nextTransaction.GetShortString());
            UpStreamTransactionRequest(nextTransaction);
        }

        /// <summary>
        /// Opens the upstream link on behalf of the transaction. The state becomes
        /// ConnectionPending before the request and ConnectionFailed if the request is refused at
        /// once.
        /// </summary>
        public bool UpStreamConnectRequest(ENIPTransaction enipTransaction)
        {
            LogInfoEvent("UpstreamConnectRequest");

            if (UpCommInterface == null)
            { 
                LogErrorEvent("UpstreamConnectRequest Failed - UpCommInterface is Null");
                return false;
            }

            if (UpFTCommEvents == null)
                UpFTCommEvents = new FTCommEvents(this);

            SetDTMState(DTMState.GoingOnline);

            upConnReqInvokeId = Guid.NewGuid().ToString();

            enipTransaction.UpInvokeID = upConnReqInvokeId;
            // A connect transaction goes straight in as Sent, never Pending. This keeps
            // UpSendNextPendingTransaction from resending it as a data-exchange frame.
            enipTransaction.State = ENIPTransactionState.Sent;
            // The connect transaction must be on the stack before ConnectRequest is called,
            // because the response may look it up by upConnReqInvokeId.
            eNIPTransactionStack.Add(enipTransaction);
            UpLogTransactionCounts();

            string frame = FTLinxHelper.EncodeENIPConnectRequestXML(DTMDeviceConfig.GetParameterItemValue("IpAddress"));
            LogXML("UpstreamConnectRequest XML", frame);

            if (!UpCommInterface.ConnectRequest(UpFTCommEvents, upConnReqInvokeId, parentProtocolGUIDENIP, frame))
            {
                LogErrorEvent("UpstreamConnectRequest Failed - UpCommInterface.ConnectRequest Failed");
                SetDTMState(DTMState.CommunicationSet);
                return false;
            }
            return true;
        }

        public bool UpStreamTransactionRequest(ENIPTransaction enipTransaction)
        {
            LogInfoEvent("UpStreamTransactionRequest");

            if (enipTransaction == null)
            {
                LogErrorEvent("UpStreamTransactionRequest Failed - enipTransaction is Null");
                return false;
            }

            // This replaces the id UpAddTransaction assigned. The id sent with the frame is the
            // one UpGetTransactionFromStack matches the response against. It also overwrites
            // upConnReqInvokeId, which UpStreamDisconnectRequest later sends.
            upConnReqInvokeId = Guid.NewGuid().ToString();
            enipTransaction.UpInvokeID = upConnReqInvokeId;

            LogInfoEvent("UpStreamTransactionRequest 2");
            if (UpCommInterface == null)
            {
                LogErrorEvent("UpStreamTransactionRequest Failed - UpCommInterface is Null");
                // On a failed send the transaction is dropped from the stack, so no response
                // callback will ever fire for it. The false return is the only failure signal.
                UpRemoveTransactionFromStack(enipTransaction);
                return false;
            }

            LogXML("UpStreamTransactionRequest - ", enipTransaction.GetDebugString());

            LogInfoEvent("UpStreamTransactionRequest 4");

            LogInfoEvent("UpStreamTransactionRequest 5 - UpCommRef:" + upCommRef);

            string frame = FTLinxHelper.EncodeENIPDataExchangeRequestXML(upCommRef, enipTransaction);

            LogXML("UpStreamTransactionRequest XML", frame);

            LogInfoEvent("UpStreamTransactionRequest 6 - UpInvokeID:" + enipTransaction.UpInvokeID);


            if (!UpCommInterface.TransactionRequest(enipTransaction.UpInvokeID, frame))
            {
                LogErrorEvent("UpStreamTransactionRequest Failed - UpCommInterface.TransactionRequest Failed");
                UpRemoveTransactionFromStack(enipTransaction);
                return false;
            }
            enipTransaction.State = ENIPTransactionState.Sent;

            return true;
        }

        public bool UpStreamDisconnectRequest()
        {
            LogInfoEvent("UpStreamDisconnectRequest");

            // The flag is cleared before any check. Even a failed disconnect leaves
            // UpAddTransaction refusing new requests.
            upConnectionOpen = false;

            if (UpCommInterface == null)
            {
                LogErrorEvent("UpStreamDisconnectRequest Failed - UpCommInterface is Null");
                return false;
            }

            // Lets make offline  
            SetOnlineFlag(false);

            string frame = FTLinxHelper.EncodeENIPDisconnectRequestXML(upCommRef);
            LogXML("UpStreamDisconnectRequest XML", frame);
            if (!UpCommInterface.DisconnectRequest(upConnReqInvokeId, frame))
            {
                LogErrorEvent("UpStreamDisconnectRequest Failed - UpCommInterface.TransactionRequest Failed");
                return false;
            }
            return true;
        }

        public override void UpStreamOnAbort(string commRef)
        {
            LogInfoEvent("UpStreamOnAbort - commRef: " + commRef);
            upConnectionOpen = false;
            OnAbort(commRef);
            return;

        }

        public override void UpStreamOnConnectResponse(string invokeId, string response)
        {
            LogXML("UpStreamOnConnectResponse invokeId: " + invokeId, response);

            ENIPTransaction enipTransaction = UpGetTransactionFromStack(invokeId);
            if (enipTransaction == null)
            {
                LogErrorEvent("UpStreamOnConnectResponse - Failed - No Matching Transaction in Stack");
                return;
            }

            LogInfoEvent("UpStreamOnConnectResponse - EnipTransaction ChannelName: " + enipTransaction.ChannelName);

            string upCommRef = "";
            ushort enipCIPStatus = 0;
            if (FTLinxHelper.DecodeENIPConnectResponseXML(response, ref upCommRef, ref enipCIPStatus, ref upIdentity))
            {
                // Statuses of 253 and above are refused. Anything lower is accepted and the
                // identity check decides.
                if (enipCIPStatus < 253)
                {
                    // The link counts as open only when vendor, device type and product code all
                    // match the values set in ConfigureDTM. Any other device answering on the path
                    // is refused.
                    if (upIdentity.VendorID == DTMDeviceConfig.ManufacturerID
                        && upIdentity.DeviceType == DTMDeviceConfig.DeviceTypeId
                        && upIdentity.ProductCode == base.DTMDeviceConfig.ProductCode)
                    {
                        enipTransaction.State = ENIPTransactionState.Success;
                        SetOnlineFlag(true);
                        upConnectionOpen = true;
                        // The field is written only on success. The local of the same name above
                        // shadows it, so a failed connect leaves the previous upCommRef in place.
                        this.upCommRef = upCommRef;
                    }
                    else
                    {
                        LogErrorEvent("UpStreamOnConnectResponse - Failed Incorrect Identity " + upIdentity);
                        enipTransaction.State = ENIPTransactionState.Failed;
                    }
                }
                else
                {
                    LogErrorEvent("UpStreamOnConnectResponse - Failed CIP Status " + enipCIPStatus);
                    enipTransaction.State = ENIPTransactionState.Failed;
                }
            }
            else
            {
                LogErrorEvent("UpStreamOnConnectResponse - Failed Decode");
                enipTransaction.State = ENIPTransactionState.Failed;
            }

            if (enipTransaction == null)
                return;

            // This runs whether the connect succeeded or failed. The transaction's State tells the
            // handler which. Connect responses come here directly and never pass through
            // InstanceOnENIPResponse or its InternalObjects branch.
            FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(enipTransaction.ChannelName);
            ProcessActionConnectionResponse(eNIPChannel, enipTransaction.ChannelName, enipTransaction);
        }

        public override void UpStreamOnDisconnectResponse(string invokeId, string response)
        {
            LogXML("UpStreamOnDisconnectResponse invokeId: " + invokeId, response);

            string upCommRef = "";


            // The flag is cleared before decoding, so a malformed disconnect response still counts
            // as closed.
            upConnectionOpen = false;

            if (!FTLinxHelper.DecodeENIPDisconnectResponseXML(response, ref upCommRef))
            {
                LogErrorEvent("UpStreamOnDisconnectResponse - Failed Decode");
                return;
            }
        }

        public override void UpStreamOnTransactionResponse(string invokeId, string response)
        {
            LogXML("UpStreamOnTransactionResponse invokeId: " + invokeId, response);

            ENIPTransaction enipTransaction = UpGetTransactionFromStack(invokeId);
            if (enipTransaction == null)
            {
                LogErrorEvent("UpStreamOnTransactionResponse - Failed - No Matching Transaction in Stack");
                return;
            }

            string upCommRef = "";
            byte enipCIPStatus = 0;
            uint enipExtendedStatus = 0u;
            byte enipAdditionalStatus = 0;
            byte[] responseData = new byte[0];

            if (!FTLinxHelper.DecodeENIPDataExchangeResponseXML(response, ref upCommRef, ref enipCIPStatus, ref enipExtendedStatus, ref enipAdditionalStatus, ref responseData))
            {
                LogErrorEvent("UpStreamOnTransactionResponse - Failed Decode 22");
                enipTransaction.State = ENIPTransactionState.Failed;
            }
            else if ((enipCIPStatus == 0))
            {
                enipTransaction.State = ENIPTransactionState.Success;
                enipTransaction.ResponseData = responseData;
            }
            else
            {
                enipTransaction.State = ENIPTransactionState.Failed;
                LogErrorEvent("UpStreamOnTransactionResponse - Transaction Failed - CIPStatus:0x" + enipCIPStatus.ToString("X"));
                // The log text marks 252 as a lost connection. Clearing the flag makes
                // UpAddTransaction refuse new requests until a connect response succeeds again.
                if (enipCIPStatus == 252)
                {
                    LogErrorEvent("UpStreamOnTransactionResponse - Transaction Failed - CIPStatus: ==> No Connection. Updating - UpConnectionOpen");
                    upConnectionOpen = false;
                }
            }

            LogInfoEvent("UpStreamOnTransactionResponse - Redirection: " + enipTransaction.SubType.ToString() + "." + enipTransaction.SubType.ToString());
            // The response handler runs before this transaction is removed. Scan follow-ups it
            // queues through UpAddTransaction are therefore sent while this one is still listed.
            InstanceOnENIPResponse(enipTransaction.ChannelName, enipTransaction);
            UpRemoveTransactionFromStack(enipTransaction);
            // This sends the first transaction still Pending, in insertion order. A transaction
            // sent successfully is already Sent, and a failed send removes it, so this usually
            // finds nothing.
            UpSendNextPendingTransaction();
        }

        /// <summary>
        /// The base keeps the parent's communication in FT mode; nothing else is needed here.
        /// </summary>
        public override bool InstanceSetCommunication()
        {
            return true;
        }

        /// <summary>
        /// Gives the child a client on the channel and either answers immediately (link open) or
        /// connects upstream first.
        /// </summary>
        public override bool InstanceConnectRequest(string channelName, IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
        {
            LogInfoEvent("InstanceConnectRequest - " + channelName + "  UpConnectionOpen: " + upConnectionOpen.ToString());


            FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
            if (eNIPChannel == null)
            {
                LogErrorEvent("InstanceConnectRequest - ENIP Channel NULL");
                return false;
            }

            if (!FoundationFieldbusHelper.DecodeH1ConnectRequestXML(fieldbusFrame))
            {
                LogErrorEvent("DecodeH1ConnectRequestXML - Invalid XML");
                return false;
            }

            // The client lookup always uses address 0. The identify and initiate requests later
            // overwrite SlaveAddress with the node id.
            byte slaveAddress = 0x00;

            ENIPClient eNIPClient = eNIPChannel.GetClientFromSlaveAddress(slaveAddress);
            if (eNIPClient == null)
            {
                eNIPClient = new ENIPClient();
                eNIPChannel.ClientList.Add(eNIPClient);
            }

            // Every connect gives the client a new CommRef, replacing any value it held. Later
            // transaction and disconnect requests are matched by this value.
            eNIPClient.CommRef = Guid.NewGuid().ToString();
            eNIPClient.CallBack = callBack;

            // When the link is already open, the child's OnConnectResponse is called synchronously
            // before this method returns true.
            if (upConnectionOpen)
            {
                string connectResponse = FoundationFieldbusHelper.EncodeH1ConnectResponseXML(eNIPClient.CommRef);
                // Send OnConnectResponse immediate since there is already an up connnection
                LogXML("InstanceConnectRequest - Immediate OnConnectResponse", connectResponse);
                eNIPClient.CallBack.OnConnectResponse(invokeId, connectResponse);
                return true;
            }

            // Otherwise create a up transaction to get a connection
            LogInfoEvent("InstanceConnectRequest - " + channelName + " ==> Up Connection Request");

            ENIPTransaction enipTransaction = new ENIPTransaction();
            enipTransaction.ChannelName = channelName;
            enipTransaction.InvokeID = invokeId;
            enipTransaction.CommRef = eNIPClient.CommRef;
            enipTransaction.ResponseAction = ENIPResponseAction.ConnectionResponse;

            bool gotUpConnection = UpStreamConnectRequest(enipTransaction);
            if (!gotUpConnection)
            {
                LogInfoEvent("InstanceConnectRequest - " + channelName + " Failed - UpStreamConnectRequest Failed");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Translates one H1 request into a gateway transaction addressed to the client found by
        /// the frame's CommRef.
        /// </summary>
        public override bool InstanceTransactionRequest(string channelName, string invokeId, string fieldbusFrame)
        {
            FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
            if (eNIPChannel == null)
            {
                LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - ENIP Channel NULL");
                return false;
            }

            H1TransactionParameters h1TransactionParameters = default(H1TransactionParameters);
            if (!FoundationFieldbusHelper.DecodeH1TransactionRequestXML(fieldbusFrame, ref h1TransactionParameters))
            {
                LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - DecodeH1TransactionRequestXML Failed");
                return false;
            }

            LogInfoEvent("InstanceTransactionRequest (" + channelName + ") - DecodeH1TransactionRequestXML Type = " + h1TransactionParameters.TransactionType);
            LogInfoEvent("InstanceTransactionRequest CommRef: " + h1TransactionParameters.CommRef);

            ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(h1TransactionParameters.CommRef);
            if (eNIPClient == null)
            {
                LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - No ENIPClient matching CommRef - " + h1TransactionParameters.CommRef);
                return false;
            }

            bool transactionOk = false;
            ENIPTransaction enipTransaction = new ENIPTransaction();
            enipTransaction.ResponseAction = ENIPResponseAction.TransactionResponse;
            enipTransaction.ChannelName = channelName;

            if (h1TransactionParameters.TransactionType == H1TransactionType.SmIdentifyRequest)
            {
                enipTransaction.SubType = ENIPTransactionSubType.GetDiagnosticsForSMIdentify;
                // Identify and initiate record the station on the client. GetOd, Read and Write
                // take StationAddress from the client, so they target whatever station the last
                // identify or initiate named.
                eNIPClient.SlaveAddress = h1TransactionParameters.NodeId;
                enipTransaction.Service = (byte)CIPServiceCodeType.Get_Attribute_Single;
                enipTransaction.ClassId = 0x0435;
                enipTransaction.InstanceId = h1TransactionParameters.NodeId;
                enipTransaction.AttributeId = 1;
                enipTransaction.RequestData = new byte[0];
                transactionOk = true;
            }

            // Initiate sends exactly the same request as identify. Only SubType differs, and it
            // selects how the response is turned into XML.
            if (h1TransactionParameters.TransactionType == H1TransactionType.FmsInitiateRequest)
            {
                enipTransaction.SubType = ENIPTransactionSubType.FMSInitiate;
                eNIPClient.SlaveAddress = h1TransactionParameters.NodeId;
                enipTransaction.Service = (byte)CIPServiceCodeType.Get_Attribute_Single;
                enipTransaction.ClassId = 0x0435;
                enipTransaction.InstanceId = h1TransactionParameters.NodeId;
                enipTransaction.AttributeId = 1;
                enipTransaction.RequestData = new byte[0];

                transactionOk = true;
            }

            if (h1TransactionParameters.TransactionType == H1TransactionType.FmsGetOdRequest)
            {
                enipTransaction.SubType = ENIPTransactionSubType.FMSGetODRequest;
                enipTransaction.Service = (byte)CIPServiceCodeType.FMS_Message;
                enipTransaction.ClassId = 0x0434;
                enipTransaction.InstanceId = 1;
                enipTransaction.AttributeId = 0;

                FFLinkFMSRequest fMSRequest = new FFLinkFMSRequest();
                fMSRequest.VFDSelector = FFLinkVFDSelectorType.Application;
                // AllAtributes switches to GetODall. SubIndex is always 0 for an OD request.
                fMSRequest.Command = h1TransactionParameters.AllAtributes ? FFLinkFMSCommand.GetODall : FFLinkFMSCommand.GetOD;
                fMSRequest.Index = h1TransactionParameters.Index;
                fMSRequest.SubIndex = 0;
                fMSRequest.StationAddress = eNIPClient.SlaveAddress;
                fMSRequest.Timeout = fmsTimeout;

                fMSRequest.Encode();
                enipTransaction.RequestData = fMSRequest.RawData;
                transactionOk = true;
            }

            if (h1TransactionParameters.TransactionType == H1TransactionType.FmsReadRequest)
            {
                enipTransaction.SubType = ENIPTransactionSubType.FMSReadRequest;
                enipTransaction.Service = (byte)CIPServiceCodeType.FMS_Message;
                enipTransaction.ClassId = 0x0434;
                enipTransaction.InstanceId = 1;
                enipTransaction.AttributeId = 0;

                FFLinkFMSRequest fMSRequest = new FFLinkFMSRequest();
                fMSRequest.VFDSelector = FFLinkVFDSelectorType.Application;
                fMSRequest.Command = FFLinkFMSCommand.Read;
                fMSRequest.Index = h1TransactionParameters.Index;
                fMSRequest.SubIndex = h1TransactionParameters.SubIndex;
                fMSRequest.StationAddress = eNIPClient.SlaveAddress;
                fMSRequest.Timeout = fmsTimeout;

                fMSRequest.Encode();
                enipTransaction.RequestData = fMSRequest.RawData;
                transactionOk = true;
            }

            if (h1TransactionParameters.TransactionType == H1TransactionType.FmsWriteRequest)
            {
                enipTransaction.SubType = ENIPTransactionSubType.FMSWriteRequest;
                enipTransaction.Service = (byte)CIPServiceCodeType.FMS_Message;
                enipTransaction.ClassId = 0x0434;
                enipTransaction.InstanceId = 1;
                enipTransaction.AttributeId = 0;

                FFLinkFMSRequest fMSRequest = new FFLinkFMSRequest();
                fMSRequest.VFDSelector = FFLinkVFDSelectorType.Application;
                fMSRequest.Command = FFLinkFMSCommand.Write;
                fMSRequest.Index = h1TransactionParameters.Index;
                fMSRequest.SubIndex = h1TransactionParameters.SubIndex;
                fMSRequest.StationAddress = eNIPClient.SlaveAddress;
                // Only Write carries payload data. Read and GetOd send index and subindex alone.
                fMSRequest.Data = h1TransactionParameters.RequestData;
                fMSRequest.Timeout = fmsTimeout;

                fMSRequest.Encode();
                enipTransaction.RequestData = fMSRequest.RawData;

                transactionOk = true;
            }

            // Each branch above tests a different type, so at most one sets transactionOk. Any
            // other transaction type is refused with false.
            if (transactionOk)
            {
                enipTransaction.InvokeID = invokeId;
                enipTransaction.CommRef = h1TransactionParameters.CommRef;
                enipTransaction.Tag = "";
                enipTransaction.SlaveAddress = eNIPClient.SlaveAddress;

                LogXML("InstanceTransactionRequest - (" + channelName + ")", enipTransaction.GetDebugString());
                return UpAddTransaction(enipTransaction);
            }
            else
            {
                LogErrorEvent("InstanceTransactionRequest - (" + channelName + ") INvalid Transaction - Returning False");
                return false;
            }
        }

        /// <summary>
        /// Starts a live-list scan: read general status, build the list of live stations, then read
        /// diagnostics from each in turn.
        /// </summary>
        public override bool InstanceScanRequest(string channelName, string invokeId, string request)
        {
            FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
            if (eNIPChannel == null)
            {
                LogErrorEvent("InstanceScanRequest (" + channelName + ") - ENIP Channel NULL - Returning False");
                return false;
            }

            // Only one scan per channel may run. ScanBusy stays set until the scan completes, its
            // upstream connect is refused at once, or InstanceScanCancelAction clears it.
            if (eNIPChannel.ScanBusy)
            {
                LogErrorEvent("InstanceScanRequest (" + channelName + ") - Scan Already Busy - Fail - Returning False");
                return false;
            }

            // Results from a previous scan are discarded here. InstanceScanIntervalRefresh reports
            // this list while the scan runs.
            discoveredNodes = new List<FFLinkObjectH1DeviceDiagnostics>();

            eNIPChannel.ScanInvokeId = invokeId;
            eNIPChannel.ScanStartNode = 0x00;
            eNIPChannel.ScanEndNode = 0xff;
            eNIPChannel.ScanCurrentNode = eNIPChannel.ScanStartNode;
            eNIPChannel.ScanBusy = true;
            eNIPChannel.ScanComplete = false;
            eNIPChannel.StartTimer();

            scanDeviceList = new List<byte>();
            scanDeviceIndex = 0;
            // Starting a scan also restarts the freshness counter used by FreshlyScanned.
            scanElapsedTicks = 0;

            // The DTM does not have an UP connection so it must do it 
            if (!UpConnectionOpen)
            {
                LogInfoEvent("InstanceScanRequest - " + channelName + " ==> Requires Up Connection Request");

                byte clientAddress = 0x00;
                ENIPClient eNIPClient = eNIPChannel.GetClientFromSlaveAddress(clientAddress);
                if (eNIPClient == null)
                {
                    eNIPClient = new ENIPClient();
                    eNIPChannel.ClientList.Add(eNIPClient);
                }

                eNIPClient.CommRef = Guid.NewGuid().ToString();

                ENIPTransaction scanConnectRequestTransaction = new ENIPTransaction();
                scanConnectRequestTransaction.ChannelName = channelName;
                scanConnectRequestTransaction.InvokeID = invokeId;
                scanConnectRequestTransaction.CommRef = eNIPClient.CommRef;
                scanConnectRequestTransaction.ResponseAction = ENIPResponseAction.ScanResponse;
                scanConnectRequestTransaction.SubType = ENIPTransactionSubType.InternalUpConnect;

                // With no link yet, the scan starts with a connect.
                // ProcessActionConnectionResponse recognises ScanResponse plus InternalUpConnect and
                // queues the general-status read that drives the scan.
                bool scanTransRes = UpStreamConnectRequest(scanConnectRequestTransaction);
                if (!scanTransRes)
                {
                    LogInfoEvent("InstanceScanRequest - " + channelName + " Failed - UpStreamConnectRequest Failed");
                    eNIPChannel.ScanBusy = false;
                    return false;
                }
                LogInfoEvent("InstanceScanRequest - " + channelName + " - Returning True");
                return scanTransRes;
            }

            // Have got the up connection - Safe to get General Status

            ENIPTransaction enipTransaction = new ENIPTransaction();
            enipTransaction.ResponseAction = ENIPResponseAction.ScanResponse;
            enipTransaction.SubType = ENIPTransactionSubType.GeneralStatus;
            enipTransaction.Service = (byte)CIPServiceCodeType.Get_Attribute_Single;
            enipTransaction.ClassId = 0x0434;
            enipTransaction.InstanceId = 1;
            enipTransaction.AttributeId = 1;
            enipTransaction.RequestData = new byte[0];
            enipTransaction.InvokeID = invokeId;
            enipTransaction.CommRef = Guid.NewGuid().ToString().ToUpper();
            enipTransaction.Tag = "";
            enipTransaction.SlaveAddress = 0;
            // Sent upstream like the one queued after a scan connect; ChannelName routes the
            // response back to this channel.
            enipTransaction.ChannelName = channelName;
            UpAddTransaction(enipTransaction);

            LogXML("InstanceScanRequest - (" + channelName + ")", enipTransaction.GetDebugString());
            eNIPChannel.ScanBusy = true;

            LogInfoEvent("InstanceScanRequest (" + channelName + ") - Return TRUE.");
            return true;

        }

        public override void InstanceOnENIPResponse(string channelName, ENIPTransaction enipTransaction)
        {
            LogInfoEvent("InstanceOnENIPResponse - Action " + enipTransaction.ResponseAction);

            // InternalObjects transactions come from the Request... methods and have no channel or child
            // behind them. They are handled before the channel lookup, so they need no
            // ChannelName.
            if (enipTransaction.ResponseAction == ENIPResponseAction.InternalObjects)
            {
                ProcessActionInternalResponse(enipTransaction);
                return;
            }

            FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
            if (eNIPChannel == null)
            {
                LogErrorEvent("InstanceOnENIPResponse - ENIP Channel NULL");
                return;
            }

            if (enipTransaction.ResponseAction == ENIPResponseAction.ConnectionResponse)
                ProcessActionConnectionResponse(eNIPChannel, channelName, enipTransaction);

            if (enipTransaction.ResponseAction == ENIPResponseAction.TransactionResponse)
                ProcessActionTransactionResponse(eNIPChannel, channelName, enipTransaction);

            if (enipTransaction.ResponseAction == ENIPResponseAction.ScanResponse)
                ProcessActionScanResponse(eNIPChannel, channelName, enipTransaction);
        }


        private void ProcessActionConnectionResponse(FTENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
        {
            LogInfoEvent("ProcessActionConnectionResponse - " + enipTransaction.CommRef + " ResponseAction:" + enipTransaction.ResponseAction.ToString() + "-" + enipTransaction.SubType.ToString());

            if (eNIPChannel == null)
            {
                LogErrorEvent("ProcessActionConnectionResponse - ENIPChannel is null - " + enipTransaction.CommRef);
                return;
            }

            ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(enipTransaction.CommRef);
            if (eNIPClient == null)
            {
                LogErrorEvent("ProcessActionConnectionResponse - No Matching ENIP Client - " + enipTransaction.CommRef);
                return;
            }

            // This branch is reached only for the connect sent by InstanceScanRequest. Such a
            // connect never calls the child's OnConnectResponse.
            if (enipTransaction.ResponseAction == ENIPResponseAction.ScanResponse && enipTransaction.SubType == ENIPTransactionSubType.InternalUpConnect)
            {
                LogInfoEvent("ProcessActionConnectionResponse - Connection request was for Scan Request");

                // A failed connect queues nothing: the scan ends at once with an empty list.
                if (enipTransaction.State != ENIPTransactionState.Success)
                {
                    LogErrorEvent("ProcessActionConnectionResponse - Up Connection Failed - " + enipTransaction.CommRef);
                    SendScanRequestNext(eNIPChannel);
                    return;
                }


                ENIPTransaction scanInitiateTransaction = new ENIPTransaction();
                scanInitiateTransaction.ResponseAction = ENIPResponseAction.ScanResponse;
                scanInitiateTransaction.SubType = ENIPTransactionSubType.GeneralStatus;
                scanInitiateTransaction.Service = (byte)CIPServiceCodeType.Get_Attribute_Single;
                scanInitiateTransaction.ClassId = 0x0434;
                scanInitiateTransaction.InstanceId = 1;
                scanInitiateTransaction.AttributeId = 1;
                scanInitiateTransaction.RequestData = new byte[0];
                scanInitiateTransaction.InvokeID = enipTransaction.InvokeID;
                scanInitiateTransaction.CommRef = Guid.NewGuid().ToString().ToUpper();
                scanInitiateTransaction.Tag = "";
                scanInitiateTransaction.SlaveAddress = 0;
                // ChannelName must be set so that InstanceOnENIPResponse can find the channel when
                // the status response arrives.
                scanInitiateTransaction.ChannelName = channelName;

                UpAddTransaction(scanInitiateTransaction);

                LogXML("ProcessActionConnectionResponse - (" + channelName + ")  Queuing Scan GeneralStatus", scanInitiateTransaction.GetDebugString());

                return;
            }

            // A failed upstream connect aborts the child's connect instead of answering it.
            if (enipTransaction.State != ENIPTransactionState.Success)
            {
                LogErrorEvent("ProcessActionConnectionResponse - Up Connection Failed - " + enipTransaction.CommRef);
                SendAbort(eNIPClient, enipTransaction.CommRef);
                return;
            }

            string xmlData = FoundationFieldbusHelper.EncodeH1ConnectResponseXML(eNIPClient.CommRef);
            LogXML("ProcessActionConnectionResponse - OnConnectResponse", xmlData);
            eNIPClient.CallBack.OnConnectResponse(enipTransaction.InvokeID, xmlData);
            LogInfoEvent("ProcessActionConnectionResponse DONE - " + enipTransaction.CommRef);
        }

        private void ProcessActionTransactionResponse(FTENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
        {
            LogInfoEvent("ProcessActionTransactionResponse - Service Code - 0x" + enipTransaction.Service.ToString("X") + " State " + enipTransaction.State.ToString() + " CommRef: " + enipTransaction.CommRef);
            string responseXML = "";
            
            try
            {
                ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(enipTransaction.CommRef);
                if (eNIPClient == null)
                {
                    LogErrorEvent("ProcessActionTransactionResponse - No Matching ENIP Client - " + enipTransaction.CommRef);
                    return;
                }

                LogXML("ProcessActionTransactionResponse - " + enipTransaction.SubType.ToString(), ArrayHelper.ConvertArrayToHexString(enipTransaction.ResponseData));

                // SMIdentify
                if (enipTransaction.SubType == ENIPTransactionSubType.GetDiagnosticsForSMIdentify)
                {
                    // Handle Failed Transaction
                    if (enipTransaction.State != ENIPTransactionState.Success)
                    {
                        LogErrorEvent("ProcessActionTransactionResponse - GetDiagnosticsForSMIdentify Failed");
                        // A failed upstream read is reported to the child as noCommunication
                        // rather than as an FMS error.
                        responseXML = FoundationFieldbusHelper.EncodeH1SmIdentifyResponseFailXML(enipTransaction.CommRef, "noCommunication", "0");
                        LogXML("ProcessActionTransactionResponse - SMIdentify - Returning", responseXML);
                        eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, responseXML);
                        return;
                    }

                    // Decode H1 Diag Object
                    FFLinkObjectH1DeviceDiagnostics h1Diag = new FFLinkObjectH1DeviceDiagnostics();
                    h1Diag.RawData = enipTransaction.ResponseData;
                    if (!h1Diag.Decode())
                    {
                        LogErrorEvent("ProcessActionTransactionResponse - h1Diag Decode Failed");
                        responseXML = FoundationFieldbusHelper.EncodeH1SmIdentifyResponseFailXML(enipTransaction.CommRef, "noCommunication", "0");
                        LogXML("ProcessActionTransactionResponse - SMIdentify - Returning", responseXML);
                        eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, responseXML);
                        return;
                    }

                    responseXML = FoundationFieldbusHelper.EncodeH1SmIdentifyResponseXML(enipTransaction.CommRef, h1Diag.DeviceTag, h1Diag.DeviceId);
                    LogXML("ProcessActionTransactionResponse - SMIdentify - Returning", responseXML);
                    eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, responseXML);
                    return;
                }

                // FMS Initiate
                if (enipTransaction.SubType == ENIPTransactionSubType.FMSInitiate)
                {
                    // Handle Failed Transaction
                    if (enipTransaction.State != ENIPTransactionState.Success)
                    {
                        LogErrorEvent("ProcessActionTransactionResponse - FMS Initiate Failed");
                        responseXML = FoundationFieldbusHelper.EncodeH1FmsInitiateResponseFailXML(enipTransaction.CommRef);
                        LogXML("ProcessActionTransactionResponse - FMS Initiate - Returning", responseXML);
                        eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, responseXML);
                        return;
                    }

                    /// Decode FF Object
                    FFLinkObjectH1DeviceDiagnostics h1Diag = new FFLinkObjectH1DeviceDiagnostics();
                    h1Diag.RawData = enipTransaction.ResponseData;
                    if (!h1Diag.Decode())
                    {
                        LogErrorEvent("ProcessActionTransactionResponse - FMS Initiate h1Diag Decode Failed");
                        responseXML = FoundationFieldbusHelper.EncodeH1FmsInitiateResponseFailXML(enipTransaction.CommRef);
                        LogXML("ProcessActionTransactionResponse - FMS Initiate - Returning", responseXML);
                        eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, responseXML);
                        return;
                    }

                    // ODRevision and ProfileNumber come from the same device-diagnostic object
                    // that identify decodes.
                    responseXML = FoundationFieldbusHelper.EncodeH1FmsInitiateResponseXML(enipTransaction.CommRef, h1Diag.ODRevision, h1Diag.ProfileNumber);
                    LogXML("ProcessActionTransactionResponse - FMS Initiate - Returning", responseXML);
                    eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, responseXML);
                    return;
                }

                // FMS GetOD // FMS Read OD to get OD
                if (enipTransaction.SubType == ENIPTransactionSubType.FMSGetODRequest)
                {
                    byte errorClass = 0x00;
                    byte errorCode = 0x00;

                    /// Decode FF Object
                    if (enipTransaction.State == ENIPTransactionState.Success)
                    {
                        FFLinkFMSResponse ffLinkFMSResponse = new FFLinkFMSResponse();
                        ffLinkFMSResponse.RawData = enipTransaction.ResponseData;
                        if (ffLinkFMSResponse.Decode())
                        {
                            if (ffLinkFMSResponse.Status == FFLinkFMSStatus.FFOk)
                            {
                                LogInfoEvent("ProcessActionTransactionResponse - FMS GetOD fmsResponse.Data " + ArrayHelper.ConvertArrayToHexString(ffLinkFMSResponse.Data));

                                byte[] od = null;
                                bool moreFollows = false;
                                if (FFLinkObjects.GalsaRoHelper.DecodeConfirmedResponseGetOD(ffLinkFMSResponse.Data, ref od, ref moreFollows))
                                {
                                    // The OD bytes are passed through as decoded. moreFollows
                                    // is not forwarded.
                                    responseXML = FoundationFieldbusHelper.EncodeH1FmsGetOdResponseXML(enipTransaction.CommRef, false, 0x01, od);
                                    LogXML("ProcessActionTransactionResponse - FMS GetOD - Returning", responseXML);
                                    eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, responseXML);
                                    return;
                                }

                                LogErrorEvent("ProcessActionTransactionResponse - FMS GetOD OD Decode Failed");
                            }
                            else if (ffLinkFMSResponse.Status == FFLinkFMSStatus.FFError)
                            {
                                errorClass = ffLinkFMSResponse.ErrorClass;
                                errorCode = ffLinkFMSResponse.ErrorCode;
                                LogErrorEvent("ProcessActionTransactionResponse - FMS GetOD Status ERROR ErrorClass: " + errorClass.ToString() + " ErrorCode: " + errorCode.ToString());
                            }
                            else
                            {
                                LogErrorEvent("ProcessActionTransactionResponse - FMS GetOD Status TimeOut");
                            }
                        }
                        else
                        {
                            LogErrorEvent("ProcessActionTransactionResponse - FMS GetOD Decode Failed");
                        }
                    }
                    else
                    {
                        LogErrorEvent("ProcessActionTransactionResponse - FMS GetOD Failed");
                    }

                    // Every failure path ends here. errorClass and errorCode stay 0 unless the
                    // device returned an FFError status. Timeouts, decode failures and a failed
                    // upstream state are all reported as service error 0/0.
                    responseXML = FoundationFieldbusHelper.EncodeH1FmsServiceErrorResponseXML(enipTransaction.CommRef, errorClass, errorCode);
                    LogXML("ProcessActionTransactionResponse - FMS GetOD - Returning", responseXML);
                    eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, responseXML);
                    return;
                }

                // FMS Read
                if (enipTransaction.SubType == ENIPTransactionSubType.FMSReadRequest)
                {
                    byte errorClass = 0x00;
                    byte errorCode = 0x00;

                    /// Decode FF Object
                    if (enipTransaction.State == ENIPTransactionState.Success)
                    {
                        FFLinkFMSResponse ffLinkFMSResponse = new FFLinkFMSResponse();
                        ffLinkFMSResponse.RawData = enipTransaction.ResponseData;
                        if (ffLinkFMSResponse.Decode())
                        {
                            if (ffLinkFMSResponse.Status == FFLinkFMSStatus.FFOk)
                            {
                                responseXML = FoundationFieldbusHelper.EncodeH1FmsReadResponseXML(enipTransaction.CommRef, ffLinkFMSResponse.Data);
                                LogXML("ProcessActionTransactionResponse - FMS READ - Returning", responseXML);
                                eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, responseXML);
                                return;
                            }
                            else if (ffLinkFMSResponse.Status == FFLinkFMSStatus.FFError)
                            {
                                errorClass = ffLinkFMSResponse.ErrorClass;
                                errorCode = ffLinkFMSResponse.ErrorCode;
                                LogErrorEvent("ProcessActionTransactionResponse - FMS READ Status ERROR ErrorClass: " + errorClass.ToString() + " ErrorCode: " + errorCode.ToString() + " Msg: " + ffLinkFMSResponse.GetErrorMessage());
                            }
                            else
                            {
                                LogErrorEvent("ProcessActionTransactionResponse - FMS READ Status TimeOut");
                            }
                        }
                        else
                        {
                            LogErrorEvent("ProcessActionTransactionResponse - FMS READ Decode Failed");
                        }
                    }
                    else
                    {
                        LogErrorEvent("ProcessActionTransactionResponse - FMS Read Failed");
                    }

                    responseXML = FoundationFieldbusHelper.EncodeH1FmsServiceErrorResponseXML(enipTransaction.CommRef, errorClass, errorCode);
                    LogXML("ProcessActionTransactionResponse - FMS READ FAIL - Returning", responseXML);
                    eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, responseXML);
                    return;
                }


                // FMS Write
                if (enipTransaction.SubType == ENIPTransactionSubType.FMSWriteRequest)
                {
                    byte errorClass = 0x00;
                    byte errorCode = 0x00;

                    /// Decode FF Object
                    if (enipTransaction.State == ENIPTransactionState.Success)
                    {
                        FFLinkFMSResponse ffLinkFMSResponse = new FFLinkFMSResponse();
                        ffLinkFMSResponse.RawData = enipTransaction.ResponseData;
                        if (ffLinkFMSResponse.Decode())
                        {
                            if (ffLinkFMSResponse.Status == FFLinkFMSStatus.FFOk)
                            {
                                responseXML = FoundationFieldbusHelper.EncodeH1FmsWriteResponseXML(enipTransaction.CommRef);
                                LogXML("ProcessActionTransactionResponse - FMS WRITE - Returning", responseXML);
                                eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, responseXML);
                                return;
                            }
                            else if (ffLinkFMSResponse.Status == FFLinkFMSStatus.FFError)
                            {
                                errorClass = ffLinkFMSResponse.ErrorClass;
                                errorCode = ffLinkFMSResponse.ErrorCode;
                                LogErrorEvent("ProcessActionTransactionResponse - FMS WRITE Status ERROR ErrorClass: " + errorClass.ToString() + " ErrorCode: " + errorCode.ToString());
                            }
                            else
                            {
                                LogErrorEvent("ProcessActionTransactionResponse - FMS WRITE Status TimeOut");
                            }
                        }
                        else
                        {
                            LogErrorEvent("ProcessActionTransactionResponse - FMS WRITE Decode Failed");
                        }
                    }
                    else
                    {
                        LogErrorEvent("ProcessActionTransactionResponse - FMS WRITE Failed");
                    }

                    responseXML = FoundationFieldbusHelper.EncodeH1FmsServiceErrorResponseXML(enipTransaction.CommRef, errorClass, errorCode);
                    LogXML("ProcessActionTransactionResponse - FMS WRITE - Returning", responseXML);
                    eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, responseXML);
                }
            }
            catch (Exception ex)
            {
                // An exception here means the child receives no OnTransactionResponse for this
                // invoke id.
                LogErrorEvent("ProcessActionTransactionResponse - Error: " + ex.Message);
            }
        }

        private void ProcessActionScanResponse(FTENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
        {
            LogInfoEvent("ProcessActionScanResponse - Service Code - 0x" + enipTransaction.Service.ToString("X") + " State " + enipTransaction.State.ToString());

            try
            {
                if (eNIPChannel == null)
                {
                    LogErrorEvent("ProcessActionScanResponse - Channel NULL  - " + enipTransaction.CommRef);
                    return;
                }

                if (enipTransaction.SubType == ENIPTransactionSubType.GeneralStatus)
                {
                    if (enipTransaction.State == ENIPTransactionState.Success)
                    {
                        // The scan path replaces the status object, while the InternalObjects path in
                        // ProcessActionInternalResponse reuses it. Anyone holding the old
                        // reference from the property keeps stale data after a scan.
                        fFLinkObjectGeneralStatus = new FFLinkObjectGeneralStatus();
                        fFLinkObjectGeneralStatus.RawData = enipTransaction.ResponseData;
                        if (fFLinkObjectGeneralStatus.Decode())
                        {
                            // The live list is rebuilt from this status, and the first diagnostic
                            // request is sent only after it is built.
                            BuildScanLiveList();
                            SendScanRequestNext(eNIPChannel);
                        }
                        else
                        {
                            LogErrorEvent("ProcessActionScanResponse - General Status Decode Failed");
                            SendScanRequestNext(eNIPChannel);
                        }
                    }
                    else
                    {
                        LogErrorEvent("ProcessActionScanResponse - General Status Read Failed");
                        SendScanRequestNext(eNIPChannel);
                    }
                }

                if (enipTransaction.SubType == ENIPTransactionSubType.ScanNode)
                {
                    if (enipTransaction.State == ENIPTransactionState.Success)
                    {
                        FFLinkObjectH1DeviceDiagnostics ffLinkObjectH1DeviceDiagnostics = new FFLinkObjectH1DeviceDiagnostics();
                        ffLinkObjectH1DeviceDiagnostics.RawData = enipTransaction.ResponseData;
                        if (ffLinkObjectH1DeviceDiagnostics.Decode())
                        {
                            // Only decoded replies are listed. A reply that fails to decode is
                            // skipped, but the scan still moves to the next node.
                            discoveredNodes.Add(ffLinkObjectH1DeviceDiagnostics);
                            LogInfoEvent("ProcessActionScanResponse - Device Diag at Station " + ffLinkObjectH1DeviceDiagnostics.Station.ToString() + " Tag: " + ffLinkObjectH1DeviceDiagnostics.DeviceTag);
                        }
                        else
                        {
                            LogErrorEvent("ProcessActionScanResponse - Device Diag Decode Failed");
                        }

                        // A failed node read, or a failed or undecodable general status, goes on
                        // the same way, so the scan always ends and clears ScanBusy.
                        SendScanRequestNext(eNIPChannel);
                    }
                    else
                    {
                        LogErrorEvent("ProcessActionScanResponse - Scan Node Failed");
                        SendScanRequestNext(eNIPChannel);
                    }
                }
                // After the last node the index is past the list, so this reports 100% and
                // "Complete" again.
                UpdateScanProgressBar(false);
            }
            catch (Exception ex)
            {
                LogErrorEvent("ProcessActionScanResponse - Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Applies InternalObjects responses to the cached status objects. No child callback is involved.
        /// </summary>
        private void ProcessActionInternalResponse(ENIPTransaction enipTransaction)
        {
            if (enipTransaction.SubType == ENIPTransactionSubType.InternalUpConnect)
            {
                if (enipTransaction.State != ENIPTransactionState.Success)
                {
                    LogErrorEvent("ProcessActionInternalResponse - InternalUpConnect Failed");
                    return;
                }
                LogInfoEvent("ProcessActionInternalResponse - InternalUpConnect Ok");
                upConnectionOpen = true;
                return;
            }

            if (enipTransaction.SubType == ENIPTransactionSubType.GeneralStatus)
            {
                if (enipTransaction.State != ENIPTransactionState.Success)
                {
                    LogErrorEvent("ProcessActionInternalResponse - General Status Failed");
                    return;
                }

                // The object is created only if missing and then reused. A failed decode has
                // already replaced RawData on the same instance the property exposes.
                if (fFLinkObjectGeneralStatus == null)
                    fFLinkObjectGeneralStatus = new FFLinkObjectGeneralStatus();

                fFLinkObjectGeneralStatus.RawData = enipTransaction.ResponseData;
                if (!fFLinkObjectGeneralStatus.Decode())
                {
                    LogErrorEvent("ProcessActionInternalResponse - General Status Decode Failed");
                }
                return;
            }

            if (enipTransaction.SubType == ENIPTransactionSubType.PCDStatus)
            {
                if (enipTransaction.State != ENIPTransactionState.Success)
                {
                    LogErrorEvent("ProcessActionInternalResponse - PCD Status Failed");
                    return;
                }

                if (pCDObjectGeneralStatus == null)
                    pCDObjectGeneralStatus = new PCDObjectGeneralStatus();

                pCDObjectGeneralStatus.RawData = enipTransaction.ResponseData;
                if (!pCDObjectGeneralStatus.Decode())
                {
                    LogErrorEvent("ProcessActionInternalResponse - PCD Status Decode Failed");
                }
                return;
            }

            if (enipTransaction.SubType == ENIPTransactionSubType.BusStatus)
            {
                if (enipTransaction.State != ENIPTransactionState.Success)
                {
                    LogErrorEvent("ProcessActionInternalResponse - Bus Status Failed");
                    return;
                }

                if (fFLinkObjectBusStatistics == null)
                    fFLinkObjectBusStatistics = new FFLinkObjectBusStatistics();

                fFLinkObjectBusStatistics.RawData = enipTransaction.ResponseData;
                if (!fFLinkObjectBusStatistics.Decode())
                {
                    LogErrorEvent("ProcessActionInternalResponse - Bus Status Decode Failed");
                }
                return;
            }
        }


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
        /// Updates the progress bar
        /// If the scan is finished will send 100%
        /// </summary>
        /// <param name="forceHide"></param>
        private void UpdateScanProgressBar(bool forceHide)
        {
            short progressBarValue = 100;

            // Calculate Percentage Complete
            if (scanDeviceList != null && scanDeviceList.Count > 0 && scanDeviceIndex < scanDeviceList.Count)
            {
                // Worked example: 3 of 8 nodes requested gives 100 * 3 / 8 = 37 with integer
                // division. When the index reaches the count, the test above fails and the value
                // stays 100.
                int pctComplete = 100 * (scanDeviceIndex) / scanDeviceList.Count;

                if (pctComplete < 0)
                    pctComplete = 0;

                if (pctComplete > 100)
                    pctComplete = 100;

                progressBarValue = (short)pctComplete;
            }

            // 100% or a forced hide closes the bar (last argument false). Anything lower keeps it
            // visible.
            if (progressBarValue >= 100 || forceHide)
            {
                SendOnProgress("Toplogy Scan - Complete", progressBarValue, false);
            }
            else
            {
                SendOnProgress("Toplogy Scan", progressBarValue, true);
            }
        }

        public bool InternalRequestUpConnection()
        {
            LogInfoEvent("InternalRequestUpConnection ==> Up Connection Request");

            ENIPTransaction scanConnectRequestTransaction = new ENIPTransaction();
            scanConnectRequestTransaction.ChannelName = "Internal";
            scanConnectRequestTransaction.InvokeID = "999";
            scanConnectRequestTransaction.CommRef = "999";
            // InternalObjects with channel "Internal" means no child callback is involved. The connect
            // response still goes through ProcessActionConnectionResponse, which needs a client
            // with CommRef "999" on that channel.
            scanConnectRequestTransaction.ResponseAction = ENIPResponseAction.InternalObjects;
            scanConnectRequestTransaction.SubType = ENIPTransactionSubType.InternalUpConnect;

            bool scanTransRes = UpStreamConnectRequest(scanConnectRequestTransaction);
            if (!scanTransRes)
            {
                LogInfoEvent("InternalRequestUpConnection - Failed - UpStreamConnectRequest Failed");
                return false;
            }
            return scanTransRes;
        }

        public bool RequestFFLinkGeneralStatusUpdate()
        {
            ENIPTransaction enipTransaction = new ENIPTransaction();
            enipTransaction.ResponseAction = ENIPResponseAction.InternalObjects;
            // InternalObjects reuses the scan's general-status subtype. ProcessActionInternalResponse
            // refreshes the same status object without starting a scan.
            enipTransaction.SubType = ENIPTransactionSubType.GeneralStatus;
            enipTransaction.Service = (byte)CIPServiceCodeType.Get_Attribute_Single;
            enipTransaction.ClassId = 0x0434;
            enipTransaction.InstanceId = 1;
            enipTransaction.AttributeId = 1;
            enipTransaction.RequestData = new byte[0];

            return UpAddTransaction(enipTransaction);
        }

        public bool RequestFFLinkBusStatusUpdate()
        {
            ENIPTransaction enipTransaction = new ENIPTransaction();
            enipTransaction.ResponseAction = ENIPResponseAction.InternalObjects;
            enipTransaction.SubType = ENIPTransactionSubType.BusStatus;
            enipTransaction.Service = (byte)CIPServiceCodeType.Get_Attribute_Single;
            enipTransaction.ClassId = 0x0434;
            enipTransaction.InstanceId = 1;
            enipTransaction.AttributeId = 2;
            enipTransaction.RequestData = new byte[0];

            return UpAddTransaction(enipTransaction);
        }

        public bool RequestFFLinkPCDStatusUpdate()
        {
            ENIPTransaction enipTransaction = new ENIPTransaction();
            enipTransaction.ResponseAction = ENIPResponseAction.InternalObjects;
            enipTransaction.SubType = ENIPTransactionSubType.PCDStatus;
            enipTransaction.Service = (byte)CIPServiceCodeType.Get_Attribute_Single;
            enipTransaction.ClassId = 0x0404;
            enipTransaction.InstanceId = 1;
            enipTransaction.AttributeId = 1;
            enipTransaction.RequestData = new byte[0];

            return UpAddTransaction(enipTransaction);
        }

        public override bool InstanceDisconnectRequest(string channelName, string invokeId, string fieldbusFrame)
        {
            LogInfoEvent("InstanceDisconnectRequest. invokeId = " + invokeId);
            LogXML("InstanceDisconnectRequest", fieldbusFrame);

            FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
            if (eNIPChannel == null)
            {
                LogErrorEvent("InstanceDisconnectRequest (" + channelName + ") - ENIP Channel NULL");
                return false;
            }

            string commRef = "";
            if (!FoundationFieldbusHelper.DecodeH1DisconnectRequestXML(fieldbusFrame, ref commRef))
            {
                LogErrorEvent("InstanceDisconnectRequest Invalid");
                return false;
            }

            ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(commRef);
            if (eNIPClient == null)
            {
                LogErrorEvent("InstanceDisconnectRequest (" + channelName + ") - No ENIPClient matching CommRef - " + commRef);
                return false;
            }

            string xMLData = FoundationFieldbusHelper.EncodeH1DisconnectResponseXML(commRef);
            LogXML("InstanceDisconnectRequest. Calling OnDisconnectResponse ", xMLData);
            // The child is answered before its client is removed. The upstream link stays open for
            // other children.
            eNIPClient.CallBack.OnDisconnectResponse(invokeId, xMLData);

            LogInfoEvent("InstanceDisconnectRequest. Removing ENIP Client");
            // After removal, further requests with this CommRef fail the client lookup and return
            // false.
            eNIPChannel.ClientList.Remove(eNIPClient);

            LogInfoEvent("InstanceDisconnectRequest. Returning True");
            return true;
        }

        public override void InstanceAbort(string channelName, string fieldbusFrame)
        {
            LogInfoEvent("InstanceAbort channelName: " + channelName);

            FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
            if (eNIPChannel == null)
            {
                LogErrorEvent("InstanceAbort. ENIPChannel NULL");
                return;
            }

            string commRef = "";
            string invokeId = "";
            string reasonCode = "";
            string detail = "";

            // The decode result is not checked. On a bad frame commRef stays empty and is still
            // passed to AbortCommRef.
            FoundationFieldbusHelper.DecodeH1FmsAbortRequestXML(fieldbusFrame, ref commRef, ref invokeId, ref reasonCode, ref detail);

            LogInfoEvent("FmsAbort  - commRef = " + commRef + " Reason: " + reasonCode + " Detail: " + detail);

            eNIPChannel.AbortCommRef(commRef);
        }

        public override string InstanceGetSupportedProtocols(string channelName)
        {
            XNamespace xNamespace = "x-schema:DTMProtocolsSchema.xml";
            XNamespace nsDataTypes = "x-schema:FDTDataTypesSchema.xml";
            XElement result = new XElement(xNamespace + "FDT", new XAttribute(XNamespace.Xmlns + "fdt", nsDataTypes.NamespaceName));
            XElement busCategories = new XElement(nsDataTypes + "BusCategories");
            // These names must match the bus categories added in ConfigureDTM.
            XElement enipCategory = new XElement(nsDataTypes + "BusCategory", new XAttribute("busCategory", parentProtocolGUIDENIP), new XAttribute("busCategoryName", "EtherNet_IP"));
            XElement enipCommunication = new XElement(nsDataTypes + "CommunicationTypeEntry", new XAttribute("communicationType", "required"));
            enipCategory.Add(enipCommunication);
            XElement h1Category = new XElement(nsDataTypes + "BusCategory", new XAttribute("busCategory", childProtocolGUIDH1), new XAttribute("busCategoryName", "Foundation Fieldbus H1"));
            XElement h1Communication = new XElement(nsDataTypes + "CommunicationTypeEntry", new XAttribute("communicationType", "supported"));
            h1Category.Add(h1Communication);
            busCategories.Add(enipCategory);
            busCategories.Add(h1Category);
            result.Add(busCategories);
            return XMLHelper.ConvertXMLElementToString(result);
        }

        public override string InstanceGetChannelParameters(string channelName, string parameterPath, string protocolId)
        {
            LogInfoEvent("GetChannelParameters - Channel: " + channelName);

            string channelTag = base.DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelTag");
            string channelId = base.DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelId");
            XNamespace fDTBasicChannelParameterSchema = "x-schema:FDTBasicChannelParameterSchema.xml";
            XNamespace fDTDataTypesSchema = "x-schema:FDTDataTypesSchema.xml";


            XElement xElement = new XElement(fDTBasicChannelParameterSchema + "FDT", new XAttribute(XNamespace.Xmlns + "fdt", fDTDataTypesSchema.NamespaceName));
            XElement channelType = new XElement("FDTChannelType");
            XElement versionInformation = new XElement(fDTDataTypesSchema + "VersionInformation", new XAttribute("name", ""));
            channelType.Add(versionInformation);
            XElement basicChannel = new XElement("FDTBasicChannel", new XAttribute(fDTDataTypesSchema + "tag", channelTag), new XAttribute(fDTDataTypesSchema + "id", channelId));
            xElement.Add(channelType);
            xElement.Add(basicChannel);
            return XMLHelper.ConvertXMLElementToString(xElement);
        }

        public override bool InstanceSetChannelParameters(string channelName, string parameterPath, string protocolId, string xmlDocument)
        {
            LogInfoEvent("SetChannelParameters  - Channel: " + channelName);
            LogXML("SetChannelParameters Received XML - Channel: " + channelName, xmlDocument);


            string channelTag = base.DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelTag");
            string channelId = base.DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelId");

            LogInfoEvent("Parameters : ChannelTag = " + channelTag + "  ChannelId = " + channelId);

            if (string.IsNullOrEmpty(xmlDocument))
            {
                return false;
            }


            string attributeValue = null;
            if (!XMLHelper.GetAttributeValueFromXml(xmlDocument, "FDTBasicChannel", "fdt:id", out attributeValue))
            {
                LogInfoEvent("SetChannelParameters - Error - No FDTBasicChannel ID");
                return false;
            }
            // The id is fixed at configuration time and must match exactly. Only the tag can be
            // changed through this call.
            if (attributeValue != channelId)
            {
                LogInfoEvent("SetChannelParameters - Error - Invalid ID");
                string str2 = "Invalid SetChannelParameters";
                base.LogErrorMessageToFrame(str2);
                return false;
            }
            // A document without a tag attribute keeps the old tag and still returns true.
            if (XMLHelper.GetAttributeValueFromXml(xmlDocument, "FDTBasicChannel", "fdt:tag", out attributeValue))
            {
                channelTag = attributeValue;
                base.DTMDeviceConfig.SetParameterItemValue(channelName + "_ChannelTag", channelTag);
            }

            base.SetPersistenceFlag(false);
            return true;
        }

        public override bool InstanceValidateAddChild(string channelName, string strChildInfo)
        {
            // Check the child Protocol String contains H1
            bool protocolMatchH1 = strChildInfo.IndexOf(childProtocolGUIDH1) > -1;
            LogInfoEvent("ValidateAddChild ProtocolMatchH1 = " + protocolMatchH1.ToString());
            return protocolMatchH1;
        }

        public override bool InstanceUpdateChildParameters(string parameters, byte slaveAddress, out string parametersUpdate)
        {
            LogInfoEvent("InstanceUpdateChildParameters Start");
            parametersUpdate = FoundationFieldbusHelper.UpdateChildParameterSlaveAddress(parameters, slaveAddress);
            return true;
        }

        public override bool InstanceGetChildAddressFromParameters(string parameters, out byte slaveAddress)
        {
            LogXML("InstanceGetChildAddress", parameters);
            slaveAddress = 0x00;

            slaveAddress = FoundationFieldbusHelper.GetChildParameterSlaveAddress(parameters);
            return true;
        }

        public override bool InstanceGetChildDescriptionFromParameters(string parameters, out string description)
        {
            LogXML("InstanceGetChildAddress", parameters);
            description = "";
            description = FoundationFieldbusHelper.GetChildParameterDescription(parameters);
            return true;
        }

        public override bool InstancePrepareToReleaseCommunication()
        {
            LogInfoEvent("InstancePrepareToReleaseCommunication");

            LogInfoEvent("InstancePrepareToReleaseCommunication - Clear UpConnectionOpen");
            // The flag is cleared before the comm layer is released, so nothing new is queued
            // during release.
            upConnectionOpen = false;
            eNIPComm.PrepareToReleaseCommunication();

            LogInfoEvent("InstancePrepareToReleaseCommunication - SetOnlineFlag(false)");
            SetOnlineFlag(false);

            return true;
        }

        public override bool InstancePrepareToRelease()
        {
            LogInfoEvent("InstancePrepareToRelease");
            eNIPComm.PrepareToRelease();

            // After release, only InstanceGetCIPAttributeSingle checks for a null eNIPComm. Other
            // Instance... calls dereference it.
            eNIPComm = null;
            return true;
        }

        public override bool InstanceScanCancelAction(string channelName, string invokeId)
        {
            LogInfoEvent("InstanceScanCancelAction (" + channelName + ")");

            // The progress bar is hidden before the channel lookup, so it closes even when the
            // channel name is unknown.
            UpdateScanProgressBar(true);

            FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
            if (eNIPChannel == null)
            {
                LogErrorEvent("InstanceScanCancelAction (" + channelName + ") - ENIP Channel NULL");
                return false;
            }

            // The scan's transactions wait on this DTM's own stack, not on the channel's list.
            eNIPTransactionStack.RemoveAll(delegate(ENIPTransaction r) { return r.ResponseAction == ENIPResponseAction.ScanResponse; });
            eNIPChannel.ScanBusy = false;
            eNIPChannel.ScanComplete = false;

            return true;
        }

        public override void InstanceScanIntervalRefresh(string channelName)
        {
            LogInfoEvent("InstanceScanIntervalRefresh");

            FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
            if (eNIPChannel == null)
            {
                LogErrorEvent("InstanceScanIntervalRefresh (" + channelName + ") - ENIP Channel NULL");
                return;
            }

            // Partial results are reported only while a scan runs. After completion
            // SendScanRequestNext has already sent the final list.
            if (!eNIPChannel.ScanBusy)
            {
                LogErrorEvent("InstanceScanIntervalRefresh (" + channelName + ") - Scan not busy - Exiting.");
                return;
            }

            // This reports every node decoded so far, not only those added since the last refresh.
            string xMLData = FoundationFieldbusHelper.EncodeH1ScanDeviceInstancesResponseXML(discoveredNodes);
            LogXML("InstanceScanIntervalRefresh - Sending  OnScanResponse - InvokeID = " + eNIPChannel.ScanInvokeId, xMLData);
            SendOnScanResponse(eNIPChannel.ScanInvokeId, xMLData);

            UpdateScanProgressBar(false);

        }

        public override bool InstanceGetCIPAttributeSingle(ushort classID, ushort instanceID, ushort attributeID, ref byte[] response)
        {
            if (eNIPComm == null)
            {
                return false;
            }

            return eNIPComm.GetCIPAttributeSingle(classID, instanceID, attributeID, ref response);
        }
        #endregion

        #region Scanning

        /// <summary>
        /// Sends the diagnostic read for the next live station, or finishes the scan and reports
        /// the results when none are left.
        /// </summary>
        private bool SendScanRequestNext(FTENIPChannel eNIPChannel)
        {
            byte nodeToScan = 0x00;
            // Each request restarts the freshness counter, so a scan in progress always counts as
            // fresh.
            scanElapsedTicks = 0;

            if (scanDeviceList != null && scanDeviceIndex < scanDeviceList.Count)
            {
                nodeToScan = scanDeviceList[scanDeviceIndex];
            }

            // The index moves forward before the request goes out, so the progress bar already
            // counts the node being read. With 4 live nodes, sending the first one leaves index 1,
            // which shows 25%.
            scanDeviceIndex += 1;

            // Station 0 marks the end of the scan. The live list only holds 0x0A..0xFE, so 0 can
            // never be a real entry, and it is what remains when the index runs past the list. An
            // empty live list therefore finishes the scan on the first call.
            if (nodeToScan == 0x00)
            {
                LogInfoEvent("SendScanRequestNext Scan Complete");
                eNIPChannel.ScanBusy = false;
                eNIPChannel.ScanComplete = true;

                UpdateScanProgressBar(true);

                string xMLData = FoundationFieldbusHelper.EncodeH1ScanDeviceInstancesResponseXML(discoveredNodes);
                LogXML("SendScanRequestNext - Sending  OnScanResponse - InvokeID = " + eNIPChannel.ScanInvokeId, xMLData);
                SendOnScanResponse(eNIPChannel.ScanInvokeId, xMLData);

                // Restarting the counter at completion gives FreshlyScanned its full 45-tick
                // window from the end of the scan.
                scanElapsedTicks = 0;
                return false;
            }

            LogInfoEvent("SendScanRequestNext Request for Node " + nodeToScan.ToString());

            eNIPChannel.ScanCurrentNode = nodeToScan;

            SendScanRequest(eNIPChannel, eNIPChannel.ScanCurrentNode);

            return true;
        }

        private bool SendScanRequest(FTENIPChannel eNIPChannel, byte node)
        {
            LogInfoEvent("SendScanRequest (" + eNIPChannel.ChannelName + ") - Node : " + node.ToString());

            ENIPTransaction enipTransaction = new ENIPTransaction();
            enipTransaction.ResponseAction = ENIPResponseAction.ScanResponse;
            enipTransaction.SubType = ENIPTransactionSubType.ScanNode;
            enipTransaction.Service = (byte)CIPServiceCodeType.Get_Attribute_Single;
            enipTransaction.ClassId = 0x0435;
            enipTransaction.InstanceId = node;
            enipTransaction.AttributeId = 1;
            enipTransaction.RequestData = new byte[0];
            enipTransaction.InvokeID = eNIPChannel.ScanInvokeId;
            enipTransaction.CommRef = Guid.NewGuid().ToString().ToUpper();
            enipTransaction.Tag = "";
            enipTransaction.SlaveAddress = node;
            enipTransaction.ChannelName = eNIPChannel.ChannelName;

            // A refused request skips this node as a failed read does.
            if (!UpAddTransaction(enipTransaction))
                SendScanRequestNext(eNIPChannel);

            return true;
        }

        /// <summary>
        /// Collects every station flagged live in the last general status, from 0x0A up to 0xFE.
        /// </summary>
        private bool BuildScanLiveList()
        {
            LogInfoEvent("BuildScanLiveList");

            if (fFLinkObjectGeneralStatus == null)
            {
                LogErrorEvent("BuildScanLiveList Failed - General Status is null");
                return false;
            }

            string nodeList = "";

            scanDeviceList = new List<byte>();
            // The loop stops at 0xFE because a byte counter tested with `<= 0xff` would wrap from
            // 255 to 0 and never end. Stations below 0x0A are never scanned, so SlavesLiveList
            // must have at least 255 entries.
            for (byte i = 0x0a; i < 0xff; i++)
            {
                if (fFLinkObjectGeneralStatus.SlavesLiveList[i])
                {
                    scanDeviceList.Add(i);
                    nodeList = nodeList + " " + i;
                }
            }

            LogInfoEvent("BuildScanLiveList - Nodes to Scan: " + nodeList);

            return true;
        }
        #endregion

        #region Logging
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
        #endregion


        private void SaveStringToFile(string filename, string payload)
        {   
        }


    }

}
