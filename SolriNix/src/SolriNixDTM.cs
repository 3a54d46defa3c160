/*
 * Implements a COM-visible FDT device type manager for an EtherNet/IP gateway that acts as master
 * of a Profibus bus. It turns FDT XML requests from the frame application into CIP exchanges and
 * turns the replies back into XML. Connect, read, write and disconnect frames are decoded with
 * ProfibusHelper and tied to an ENIPClient, keyed by slave address or communication reference.
 * DPV0 connects and disconnects are answered at once. DPV1 connects, reads and writes are queued
 * on the channel's TransactionStack, and their replies come back through InstanceOnENIPResponse,
 * which calls the client's callback. Topology scans start a discovery on the gateway and are
 * polled until it reports success, while a 500 ms timer counts ticks since the last scan start for
 * FreshlyScanned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Threading;

using Jigfdt.Fdt100;
using Utilities;
using DTMBase;
using DTMBase.Interfaces;
using DTMBase.Components;
using DTMBase.ENIP;
using DTMUtilities;

using PALinkObjects;
using System.Security.Cryptography;

namespace SolriNix
{
	/// <summary>
	/// Built on the DTM base class. Each Instance* override receives the channel name and resolves
	/// it through eNIPComm before doing anything else, so an unknown channel name always fails
	/// early with a logged error.
	/// </summary>
	[Guid("19C1EF09-58FB-473E-83CD-BAB38941DF51")]
        [ComVisible(true)]
        [ProgId("Sydenex.PALinkDTM")]
        public class SolriNixDTM : DTM
    {
		/// <summary>
		/// The same GUID string is used in four places: the bus category, each channel's downstream
		/// protocol, the supported-protocols XML and the child check in InstanceValidateAddChild.
		/// Changing it in one place only would make those disagree.
		/// </summary>
		private const string childProtocolGUIDDPV1 = "036D1499-387B-11D4-86E1-00E0987270B9";
		private const float minimumProductFirmware = 0.001f;

		public override Image DeviceImage
		{
			get { return Properties.Resources.PALink; }
		}

		public override Image VendorLogo
		{
			get { return Properties.Resources.SydenexLogo; }
		}

		/// <summary>
		/// Created once in ConfigureDTM with this DTM as owner. It holds the main target connection
		/// and the channel list that every request looks up by name.
		/// </summary>
		private DTMBase.ENIP.ENIPComm eNIPComm;

        /// <summary>
        /// Passed to every LogCentral call so that log lines from this DTM can be grouped. The
        /// instance name stays "-" for the life of the object.
        /// </summary>
        private string logClassName;
        private string logInstanceName;

        /// <summary>
        /// Replaced in full on each UpdateDiscoveredList call rather than added to, so it always
        /// holds the latest complete list from the gateway. BuildScanResult reads it only after
        /// such a call has run.
        /// </summary>
        private List<PALinkDPV1DiscoveredItem> discoveredNodes;
        /// <summary>
        /// Holds the text form of the last discovery status. Only the exact value "Done" ends a
        /// scan in InstanceScanIntervalRefresh; failures and busy states keep the scan polling.
        /// </summary>
        private string discoveredNodeStatus;
	
		/// <summary>
		/// Drives the cycling progress percentage while a scan is running. It is reset to 0 when a
		/// scan starts.
		/// </summary>
		private int scanProgressCounter;
		/// <summary>
		/// A System.Timers.Timer raises Elapsed on a thread-pool thread, so scanElapsedTicks is
		/// written from that thread while the FDT calls read and reset it.
		/// </summary>
		private System.Timers.Timer deviceTimer = new System.Timers.Timer();
        /// <summary>
        /// Counts 500 ms ticks since the last scan request. It is capped at 30000 and set to 0 by
        /// SendScanRequest.
        /// </summary>
        private int scanElapsedTicks;

        /// <summary>
        /// Snapshot of the gateway's general status. It is replaced on every successful
        /// GetPSPBMasterStatus call, and its live list is what DPV0 connects are judged by.
        /// </summary>
        private PALinkObjectGeneralStatus pSPBObjectGeneralStatus;

		/// <summary>
		/// Configuration and channels are set up before the timer starts, so the first tick always
		/// finds the DTM fully built.
		/// </summary>
		public SolriNixDTM()
		{
            logClassName = "PALink";
            logInstanceName = "-";

            // Starts at 99, above the 45-tick window, so FreshlyScanned reports false until a scan
            // has actually been requested.
            scanElapsedTicks = 0x63;
            LogInfoEvent("Constructor");
            ConfigureDTM();
            scanProgressCounter = 0;

			deviceTimer.Interval = 500;
			deviceTimer.Elapsed += deviceTimerElapsed;
			deviceTimer.Enabled = true;

            LogInfoEvent("Constructor Complete");
        }

        /// <summary>
        /// Builds the device description, registers the DPV1 bus category and the user functions,
        /// creates the EtherNet/IP communication object and then one FDT channel per configured
        /// channel. It also stores per-channel tag and id parameter items that the channel
        /// parameter methods later read.
        /// </summary>
        void ConfigureDTM()
        {        
			pSPBObjectGeneralStatus = new PALinkObjectGeneralStatus();

			DTMBase.Components.DTMDeviceConfig config = new DTMBase.Components.DTMDeviceConfig();
			LogInfoEvent("ConfigureDTM  -  Start");
			config.Vendor = "Sydenex Inc";
			config.ShortName = "PA Link";
			config.LongName = "PA Link";
			config.ProductName = "PA Link/B";
			config.Descriptor = "Ethernet Profibus PA Master";

			config.ManufacturerID = 0x55A;
			config.DeviceTypeId = 0xC;
			config.ProductCode = 0x82;

			config.MajorVersion = 1;
			config.MinorVersion = 5;
			config.DateString = "2026-02-19";

			config.DeviceIcon = "SolriNix.ico";

			config.SupportedLanguages = new List<ushort>();
			config.SupportedLanguages.Add(0x0409);

			// The channel loop below, the parameter items and the eNIPComm channel indexes all
			// follow this count.
			config.ChannelCount = 1;
			LogInfoEvent("ConfigureDTM  -  1");
			config.DTMFolder = "Sydenex\\DTM";

			config.AddBusCategory("Profibus DP/V1", childProtocolGUIDDPV1);
			config.AddFunction("Configuration", 0x34, "fdtConfiguration", "Sydenex.GatewayConfigurationUC", "04CF44DC-7FAA-466E-83A3-C35F38EA89C1", false, false);
			config.AddFunction("About", 0x35, "", "Sydenex.AboutUC", "FC0F227F-C669-4EF0-AD09-2EA379DCEFEB", false, false);
			config.AddFunction("ShortAddress", 0x36, "fdtConfiguration", "Sydenex.SlaveAddressUC", "20C3BF29-E679-42ED-8429-8405D68A8103", false, true);
			config.AddFunction("Observe", 0x04, "fdtObserve", "Sydenex.SolriNixObserveUC", "856D6617-0583-4327-88DA-0AE78DD177B7", true, false);

			LogInfoEvent("ConfigureDTM  -  2");
			config.SetTag(config.LongName);
			LogInfoEvent("ConfigureDTM  -  3");
            // Must be assigned before the channel loop, because the loop reads DTMFolder, LongName
            // and ShortName back through DTMDeviceConfig.
            this.DTMDeviceConfig = config;
			LogInfoEvent("ConfigureDTM  -  3.5");

			// Created only after the configuration is assigned and before the loop, because
			// AddChannel below needs it.
			this.eNIPComm = new DTMBase.ENIP.ENIPComm(this);
			LogInfoEvent("ConfigureDTM  -  4");
			IAPIntface intf = this;
			for (int i = 0; i < config.ChannelCount; i++)
			{
				LogInfoEvent("ConfigureDTM  -  5");
				// FDT channels are numbered from 1 (i + 1), while the eNIPComm channel index
				// passed to AddChannel is zero-based (i). Both are tied together by the shared
				// channel name.
				DTMChannel c = new DTMChannel(i + 1, DTMDeviceConfig.DTMFolder, DTMDeviceConfig.LongName, DTMDeviceConfig.ShortName, intf);
				LogInfoEvent("ConfigureDTM  -  6");
				// Marks the channel as carrying DPV1, matching the protocol reported by
				// InstanceGetSupportedProtocols.
				c.DownStreamProtocolId = childProtocolGUIDDPV1;

				ChannelCollection.FdtChannels.Add(c);
				LogInfoEvent("ConfigureDTM  -  7");
				this.eNIPComm.AddChannel(c.ChannelName, i, 0x0, 0x02);
				LogInfoEvent("ConfigureDTM  -  8");
				// Keys are the channel name plus "_ChannelTag" or "_ChannelId". With a channel
				// named X, the tag starts as "XTag" and the id as "X".
				// InstanceGetChannelParameters and InstanceSetChannelParameters read them with the
				// same keys.
				DTMDeviceConfig.AddParameterItem(c.ChannelName + "_ChannelTag", c.ChannelName + "Tag");
				DTMDeviceConfig.AddParameterItem(c.ChannelName + "_ChannelId", c.ChannelName);
				LogInfoEvent("ConfigureDTM  -  9");
			}

			eNIPComm.SetChannelScanReportInterval(600);
			LogInfoEvent("ConfigureDTM Channels Added " + ChannelCollection.FdtChannels.Count.ToString());
		}

			
        /// <summary>
        /// Increments the tick count by one every 500 ms. Once it reaches 30000 it stops, which
        /// keeps the int from growing without limit while no scan runs.
        /// </summary>
        private void deviceTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (scanElapsedTicks < 30000)
            {
                scanElapsedTicks += 1;
            }
        }

        /// <summary>
        /// Reports whether a scan was started within the last 45 ticks, about 22.5 s. A true result
        /// also moves the count back to 10, which leaves a further 35 ticks. For example, a call at
        /// 30 ticks returns true, and another call at 44 ticks returns true again. With the initial
        /// 99, the result is false.
        /// </summary>
        public override bool FreshlyScanned()
        {
            LogInfoEvent("Freshly Scanned - Last Scan: " + scanElapsedTicks.ToString() + " ticks.");
            if (scanElapsedTicks < 45)
            {
                scanElapsedTicks = 10;
            }

            return (scanElapsedTicks < 45);
        }

        #region IDTM Communication (Instance variants)

        /// <summary>
        /// Opens communication to one bus slave. The main target and the channel are connected on
        /// demand, and the frame is tried as a DPV1 connect first, then as DPV0. DPV0 connects are
        /// answered synchronously from the gateway's live list. DPV1 connects queue a Class 2
        /// initialize, and the FDT answer is sent later by ProcessActionConnectionResponse. A true
        /// return for DPV1 only means the request was queued.
        /// </summary>
        public override bool InstanceConnectRequest(string channelName, IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
        {
            LogInfoEvent("InstanceConnectRequest - " + channelName + "  - CurrentDTMState: " + DTMState);
			// The gateway is connected and its product name checked only when the main target is
			// not yet connected. A wrong product is disconnected again and the DTM reported offline.
			if (!eNIPComm.MainTargetConnected)
			{
				LogInfoEvent("InstanceConnectRequest - Main Target Not Connected Yet - Connection....");
				if(!ConnectMain())
				{
					LogInfoEvent("InstanceConnectRequest - Main Target Not Connected");
					return false;
				}

				LogInfoEvent("InstanceConnectRequest - Target ProductName = " + eNIPComm.TargetProductName);
				if(eNIPComm.TargetProductName != "PA Link/B")
				{
					LogErrorEvent("InstanceSetCommunication - Target ProductName Mismatch.");
					DisconnectMain();
					return false;
				}
			}

			// A null result means the channel name is not known to eNIPComm. The call fails
			// without touching the DTM state.
			ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
			if (eNIPChannel == null)
			{
				LogErrorEvent("InstanceConnectRequest - ENIP Channel NULL");
				return false;
			}

			// ConnectChannel's result is not used here; the Connected check that follows decides
			// instead.
			if (!eNIPChannel.Connected)
			{
				LogInfoEvent("InstanceConnectRequest - Attempting to Connect Channel");
				eNIPComm.ConnectChannel(eNIPChannel);
			}

			if (!eNIPChannel.Connected)
			{
				LogErrorEvent("InstanceConnectRequest - Channel Not Connected");
				return false;
			}

			// The state is set silently to Online once the channel is up, even if the frame later
			// turns out to be invalid.
			SetDTMStateSilent(DTMState.Online);

			byte busAddress = 0;
			byte api = 0;
			bool isDPV1 = false;
			// The DPV1 decoder is tried first, and only when it fails is the frame read as DPV0. A
			// frame neither decoder accepts carries no bus address and is refused.
			if (ProfibusHelper.DecodeProfibusDPV1ConnectRequestXML(fieldbusFrame, out busAddress, out api))
			{
				isDPV1 = true;
			}
			else if (!ProfibusHelper.DecodeProfibusDPV0ConnectRequestXML(fieldbusFrame, out busAddress, out api))
			{
				LogErrorEvent("InstanceConnectRequest - Invalid XML - No Address");
				return false;
			}

			// One client per slave address is kept on the channel. A repeated connect to the same
			// address reuses the client and overwrites its CommRef, callback and API, so
			// transactions still holding the old CommRef no longer find it.
			ENIPClient client = eNIPChannel.GetClientFromSlaveAddress(busAddress);
			if (client == null)
			{
				client = new ENIPClient();
				client.SlaveAddress = busAddress;
				eNIPChannel.ClientList.Add(client);
			}
			// A fresh GUID string becomes the communication reference. All later transaction,
			// disconnect and response lookups use it through GetClientFromCommRef.
			client.CommRef = Guid.NewGuid().ToString();
			client.CallBack = callBack;
			client.API = api;

			if (!isDPV1)
			{
				// DPV0 needs no Class 2 connection. Whether the slave is in the master's live list
				// alone decides acceptance, and the callback is invoked before returning. "D70000"
				// is the same busy code that ProcessActionConnectionResponse uses as its default.
				bool accepted = CheckMasterLiveListAlive(busAddress);

				string errCode = accepted ? "000000" : "D70000";
				string dpv0Response = BuildDPV0ConnectionResponse(busAddress, errCode, client.CommRef);
				LogXML("InstanceConnectRequest - Immediate DPV0 OnConnectResponse", dpv0Response);
				client.CallBack.OnConnectResponse(invokeId, dpv0Response);

				return accepted;
			}

			// The Class 2 initialize request is encoded into RawData here and sent later when the
			// channel processes its TransactionStack.
			PALinkDPV1Class2InitializeRequest initializeRequest = new PALinkDPV1Class2InitializeRequest();
			initializeRequest.SlaveAddress = busAddress;
			initializeRequest.Timeout = 4000;
			initializeRequest.SendTimeout = 6000;
			initializeRequest.FeaturesSupported_DPV1_RW = true;
			initializeRequest.Encode();

			ENIPTransaction enipTransaction = new ENIPTransaction();
			// ConnectionResponse routes the reply to ProcessActionConnectionResponse. InvokeID and
			// CommRef carry what is needed to find the client and answer the right FDT call.
			enipTransaction.ResponseAction = ENIPResponseAction.ConnectionResponse;
			enipTransaction.InvokeID = invokeId;
			enipTransaction.CommRef = client.CommRef;
			enipTransaction.Tag = "";
			enipTransaction.SlaveAddress = busAddress;
			enipTransaction.Service = (byte)PALinkCIPServices.DPV1Class2Initialize;
			enipTransaction.ClassId = 0x432;
			enipTransaction.InstanceId = 0x01;
			enipTransaction.AttributeId = 0x00;

			enipTransaction.RequestData = initializeRequest.RawData;

			eNIPChannel.TransactionStack.Add(enipTransaction);
			LogXML("InstanceConnectRequest - (" + channelName + ")", enipTransaction.GetDebugString());
			return true;
		}

		/// <summary>
		/// Converts a DPV1 read or write frame into a queued CIP transaction. The client is found
		/// by the CommRef inside the frame, so a transaction can only go out after a connect has
		/// created that client. Only ReadRequest and WriteRequest are accepted; any other decoded
		/// type returns false.
		/// </summary>
		public override bool InstanceTransactionRequest(string channelName, string invokeId, string fieldbusFrame)
		{
			LogInfoEvent("InstanceTransactionRequest - CurrentDTMState: " + DTMState);

			ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
			if (eNIPChannel == null)
			{
				LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - ENIP Channel NULL");
				return false;
			}

			ProfibusTransactionType profibusTransactionType=new ProfibusTransactionType();
			byte slot = 0;
			byte index = 0;
			byte[] data = null;
			string commRef = "";
			if (!ProfibusHelper.DecodeProfibusDPV1TransactionRequestXML(fieldbusFrame, out profibusTransactionType, out slot, out index, out data, out commRef))
			{
				LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - Invalid Request XML");
				return false;
			}

			// Uses the connection reference stored when the Class 2 initialize was accepted. A
			// client that only got a DPV0 connect, or a rejected DPV1 connect, keeps whatever
			// ConnectionReference it already had.
			ENIPClient client = eNIPChannel.GetClientFromCommRef(commRef);
			if (client == null)
			{
				LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - No ENIPClient matching CommRef - " + commRef);
				return false;
			}

			bool RequestOk = false;
			ENIPTransaction enipTransaction = new ENIPTransaction();
			enipTransaction.ResponseAction = ENIPResponseAction.TransactionResponse;

			if (profibusTransactionType == ProfibusTransactionType.ReadRequest)
			{
				enipTransaction.SubType = ENIPTransactionSubType.Class2ReadRequest;
				enipTransaction.Service = (byte)PALinkCIPServices.DPV1Class2Read;

				PALinkDPV1Class2ReadRequest dPV1ReadRequest = new PALinkDPV1Class2ReadRequest();
				dPV1ReadRequest.Index = index;
				dPV1ReadRequest.SlotNumber = slot;
				dPV1ReadRequest.ConnectionReference = client.ConnectionReference;
				dPV1ReadRequest.Timeout = 2000;
				// Reads always ask for up to 240 bytes. The actual length comes back in the
				// decoded response data.
				dPV1ReadRequest.DataLength = 240;
				dPV1ReadRequest.Encode();
				enipTransaction.RequestData = dPV1ReadRequest.RawData;
				RequestOk = true;
			}

			if (profibusTransactionType == ProfibusTransactionType.WriteRequest)
			{
				enipTransaction.SubType = ENIPTransactionSubType.Class2WriteRequest;
				enipTransaction.Service = (byte)PALinkCIPServices.DPV1Class2Write;

				PALinkDPV1Class2WriteRequest dPV1WriteRequest = new PALinkDPV1Class2WriteRequest();
				dPV1WriteRequest.Index = index;
				dPV1WriteRequest.SlotNumber = slot;
				dPV1WriteRequest.ConnectionReference = client.ConnectionReference;
				dPV1WriteRequest.Timeout = 2000;
				// The write data is the byte array decoded from the request frame and is passed to
				// the encoder as is.
				dPV1WriteRequest.Data = data;
				dPV1WriteRequest.Encode();
				enipTransaction.RequestData = dPV1WriteRequest.RawData;
				RequestOk = true;
			}

			if (RequestOk)
			{
				enipTransaction.InvokeID = invokeId;
				enipTransaction.CommRef = commRef;
				enipTransaction.Tag = "";
				enipTransaction.SlaveAddress = client.SlaveAddress;
				// Slot and Index are stored on the transaction because the response handler echoes
				// them into the read or write response frame.
				enipTransaction.Slot = slot;
				enipTransaction.Index = index;

				enipTransaction.ClassId = 0x432;
				enipTransaction.InstanceId = 0x01;
				enipTransaction.AttributeId = 0x00;

				// The transaction is queued, not sent. The FDT answer arrives through
				// InstanceOnENIPResponse with the TransactionResponse action.
				eNIPChannel.TransactionStack.Add(enipTransaction);
				LogXML("InstanceTransactionRequest - (" + channelName + ")", enipTransaction.GetDebugString());

				return true;
			}

			LogErrorEvent("InstanceTransactionRequest - (" + channelName + ") INvalid Transaction - Returning False");

			return false;
		}

		/// <summary>
		/// Entry point for replies from the channel's transaction processing. It dispatches on
		/// ResponseAction to the connection, transaction or scan handler. The three checks are
		/// independent ifs, but a transaction carries one action, so at most one handler runs.
		/// </summary>
		public override void InstanceOnENIPResponse(string channelName, ENIPTransaction enipTransaction)
		{
			LogInfoEvent("InstanceOnENIPResponse - Action " + enipTransaction.ResponseAction);
	
			ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
			if (eNIPChannel == null)
			{
				LogErrorEvent("InstanceOnENIPResponse - ENIP Channel NULL");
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
		/// Completes a DPV1 connect. Acceptance needs three things: a successful CIP transaction of
		/// the Class 2 initialize service, a decodable response and a zero status. In every other
		/// case the error code stays at the busy default or takes the response's own error code.
		/// OnConnectResponse is called on both the accept and the reject path.
		/// </summary>
		private void ProcessActionConnectionResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
		{
			LogInfoEvent("ProcessActionConnectionResponse - CurrentDTMState: " + DTMState);

			ENIPClient client = eNIPChannel.GetClientFromCommRef(enipTransaction.CommRef);
			if (client == null)
			{
				LogErrorEvent("ProcessActionConnectionResponse - No Matching ENIP Client - " + enipTransaction.CommRef);
				return;
			}

			string fieldbusFrame = "";

			bool accepted = false;
			string errCode = "D70000"; // Busy (Default)	
			PALinkDPV1Class2InitializeResponse initializeResponse = new PALinkDPV1Class2InitializeResponse();

			

			if (enipTransaction.State == ENIPTransactionState.Success && enipTransaction.Service == (byte)PALinkCIPServices.DPV1Class2Initialize)
			{
				initializeResponse.RawData = enipTransaction.ResponseData;
				if (initializeResponse.Decode())
				{
					if (initializeResponse.Status == 0)
					{
						accepted = true;
						LogInfoEvent("ProcessActionConnectionResponse - "
							+ "Class 2 Connection Successful. "
							+ "Profile: 0x" + initializeResponse.ProfileIdentNumber.ToString("X")
							+ " SendTimeOut: " + (initializeResponse.SendTimeout * 10).ToString() + "ms"
							+ " FeaturesSupported: 0x" + initializeResponse.FeaturesSupported.ToString("X")
							+ " ProfileFeaturesSupported: 0x" + initializeResponse.ProfileFeaturesSupported.ToString("X")
							+ " ConnectionRef: 0x" + initializeResponse.ConnectionReference.ToString("X")
				);

						LogErrorEvent("Raw Reply: " + Utilities.ArrayHelper.ConvertArrayToHexString(initializeResponse.RawData));
					}
					else
					{
						// A non-zero initialize status is passed back to the FDT client as its hex
						// error code in place of the busy default.
						errCode = initializeResponse.GetErrorCodeHexBinString();
						LogErrorEvent("ProcessActionConnectionResponse - Class 2 Initialize Response Failed - Status: " + errCode);
						LogErrorEvent("Raw Reply: " + Utilities.ArrayHelper.ConvertArrayToHexString(initializeResponse.RawData));
					}
				}
				else
				{
					LogErrorEvent("ProcessActionConnectionResponse - Class 2 Initialize Response Decode Failed");
				
				}
				
			}
			else
			{
				LogErrorEvent("ProcessActionConnectionResponse - Transaction / Service Failed -  State"
						+ enipTransaction.State.ToString()
						+ " Service " + enipTransaction.Service);		
			}

			if (accepted)
			{
				// The DTM is now External Busy until we call respond here. Be SURE to call respond no matter what.
				SetOnlineFlag(true);
				SetDTMStateSilent(DTMState.Online);

				client.Class2Active = true;
				// Class2Active marks the client so that InstancePrepareToReleaseCommunication
				// aborts it on the gateway later.
				fieldbusFrame = ProfibusHelper.EncodeProfibusDPV1ConnectionResponse(true, enipTransaction.CommRef, client.API, enipTransaction.SlaveAddress, "000000");
				LogXML("ProcessActionConnectionResponse - Calling OnConnectResponse InvokeID" + enipTransaction.InvokeID, fieldbusFrame);
				// Read and write requests copy client.ConnectionReference when they are built, so
				// it has to be stored before the client is told the connection is up.
				client.ConnectionReference = initializeResponse.ConnectionReference;
                client.CallBack.OnConnectResponse(enipTransaction.InvokeID, fieldbusFrame);
            }
			else
			{
				fieldbusFrame = ProfibusHelper.EncodeProfibusDPV1ConnectionResponse(false, enipTransaction.CommRef, client.API, enipTransaction.SlaveAddress, errCode);
				LogXML("ProcessActionConnectionResponse - Failure - InvokeId " + enipTransaction.InvokeID, fieldbusFrame);
				client.CallBack.OnConnectResponse(enipTransaction.InvokeID, fieldbusFrame);
			}
        }

        /// <summary>
        /// Turns a read or write reply into an FDT transaction response. A lost main target, a
        /// failed CIP transaction or an unexpected service all end in OnAbort to the client. A
        /// response that cannot be decoded gets a failure frame instead. Any exception is logged
        /// and not rethrown.
        /// </summary>
        private void ProcessActionTransactionResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
        {
            LogInfoEvent("ProcessActionTransactionResponse - Service Code - " + enipTransaction.Service.ToString()
				+ " State " + enipTransaction.State.ToString());

			try
			{
				ENIPClient client = eNIPChannel.GetClientFromCommRef(enipTransaction.CommRef);
				if (client == null)
				{
					LogErrorEvent("ProcessActionTransactionResponse - No Matching ENIP Client - " + enipTransaction.CommRef);
					return;
				}

				// Checked before the reply content: once the main target is gone, the client gets
				// an abort even if this particular transaction succeeded.
				if(!eNIPComm.MainTargetConnected)
				{
					LogErrorEvent("ProcessActionTransactionResponse - Sending Abort");
					SendAbort(client, enipTransaction.CommRef);
					return;
				}

				LogInfoEvent("ProcessActionTransactionResponse - 1");

				if (enipTransaction.State == ENIPTransactionState.Success)
				{
					if (enipTransaction.Service == (byte)PALinkCIPServices.DPV1Class2Read || enipTransaction.Service == (byte)PALinkCIPServices.DPV1Class2Write)
					{
						LogInfoEvent("ProcessActionTransactionResponse - 2");
						LogXML("ProcessActionTransactionResponse DATA SubType: " + enipTransaction.SubType.ToString(), ArrayHelper.ConvertArrayToHexString(enipTransaction.ResponseData));

						// SubType was set when the request was built, and it selects which
						// response decoder is used.
						if (enipTransaction.SubType == ENIPTransactionSubType.Class2ReadRequest)
						{
							PALinkDPV1Class2ReadResponse dPV1ReadResponse = new PALinkDPV1Class2ReadResponse();
							dPV1ReadResponse.RawData = enipTransaction.ResponseData;
							string fieldbusFrame;
							if (!dPV1ReadResponse.Decode())
							{
								LogErrorEvent("ProcessActionTransactionResponse  DPV1 Class2 Read Response Decode Failed");
							}
							else
							{
								LogInfoEvent("ProcessActionTransactionResponse  DPV1 Status: " + ProfibusHelper.GetDPStatus(dPV1ReadResponse.Status).ToString());

								if (ProfibusHelper.GetDPStatus(dPV1ReadResponse.Status) == PSPXMDPStatus.Timeout)
								{
									LogErrorEvent("ProcessActionTransactionResponse  DPV1 Class2 Read Response has DP Status == Timeout");
								}

								// Both the error code string and the data come from the gateway's
								// reply. A DP timeout status is logged but still forwarded in the
								// frame, not turned into an abort.
								fieldbusFrame = ProfibusHelper.EncodeProfibusDPV1ReadResponse(enipTransaction.CommRef, enipTransaction.Slot, enipTransaction.Index, dPV1ReadResponse.ErrorCodeString, dPV1ReadResponse.Data);
								LogXML("ProcessActionTransactionResponse - READ Response Success - Returning", fieldbusFrame);
								client.CallBack.OnTransactionResponse(enipTransaction.InvokeID, fieldbusFrame);
								return;
							}
						}
						else if (enipTransaction.SubType == ENIPTransactionSubType.Class2WriteRequest)
						{
							PALinkDPV1Class2WriteResponse dPV1WriteResponse = new PALinkDPV1Class2WriteResponse();
							dPV1WriteResponse.RawData = enipTransaction.ResponseData;
							string fieldbusFrame;
							if (!dPV1WriteResponse.Decode())
							{
								LogErrorEvent("ProcessActionTransactionResponse  DPV1 Class2 Write Response Decode Failed");
							}
							else
							{
								ProfibusHelper.GetDPStatus(dPV1WriteResponse.Status);

								// The write response frame carries only the error code, with no
								// data.
								fieldbusFrame = ProfibusHelper.EncodeProfibusDPV1WriteResponse(enipTransaction.CommRef, enipTransaction.Slot, enipTransaction.Index, dPV1WriteResponse.ErrorCodeString);
								LogXML("ProcessActionTransactionResponse - READ Response Success - Returning", fieldbusFrame);
								client.CallBack.OnTransactionResponse(enipTransaction.InvokeID, fieldbusFrame);
								return;
							}
						}

						// Response could not be decoded.
						string returnData = "timeout";
						// Reached only when the read or write decode failed. Tag is the empty
						// string set when the request was queued.
						string fieldbusFrameResult = ProfibusHelper.EncodeProfibusDPV1FailureResponse(enipTransaction.Tag, returnData);
						LogXML("ProcessActionTransactionResponse - Failure - Returning", fieldbusFrameResult);

						client.CallBack.OnTransactionResponse(enipTransaction.InvokeID, fieldbusFrameResult);
						return;
					}
				}

				LogErrorEvent("ProcessActionTransactionResponse - Transaction / Service Failed -  State"
						+ enipTransaction.State.ToString()
						+ " Service " + enipTransaction.Service);

				// If the transaction fails, we Abort the Class2 Connection before continuing on....

				LogErrorEvent("ProcessActionTransactionResponse -ENIP Timeout Sending Abort");
				// SendAbort only notifies the FDT client through its callback. It does not send a
				// Class 2 abort to the gateway.
				SendAbort(client, enipTransaction.CommRef);

				return;
			}
			catch (Exception ex)
			{
				LogErrorEvent("ProcessActionTransactionResponse - Error: " + ex.Message);
			}
		}

		/// <summary>
		/// Notifies the FDT client through its OnAbort callback. Nothing is sent to the gateway
		/// here, and the client stays in the channel's list.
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
		/// Scan progress is polled in InstanceScanIntervalRefresh, so scan-action replies are only
		/// logged.
		/// </summary>
		private void ProcessActionScanResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
        {
            LogInfoEvent("ProcessActionScanResponse - Service Code - " + enipTransaction.Service.ToString()
                + " State " + enipTransaction.State.ToString());
        }
		

		/// <summary>
		/// Closes one client connection. A Class 2 abort is sent to the gateway first. The
		/// disconnect response is then sent through the client's callback, which needs the client
		/// still in hand, and only after that is the client removed from the channel. Frames that
		/// fail to decode, or whose CommRef matches no client, return false without a response.
		/// </summary>
		public override bool InstanceDisconnectRequest(string channelName, string invokeId, string fieldbusFrame)
		{ 
			LogInfoEvent("InstanceDisconnectRequest. invokeId = " + invokeId);
			LogXML("InstanceDisconnectRequest", fieldbusFrame);

			ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
			if (eNIPChannel == null)
			{
				LogErrorEvent("InstanceDisconnectRequest (" + channelName + ") - ENIP Channel NULL");
				return false;
			}

			string commRef = "";
			byte slave = 0;
			byte api = 0;
			if (!ProfibusHelper.DecodeProfibusDisconnectRequestXML(fieldbusFrame, out slave, out api, out commRef))
			{
				LogErrorEvent("InstanceDisconnectRequest Invalid");
				return false;
			}

			ENIPClient client = eNIPChannel.GetClientFromCommRef(commRef);
			if (client == null)
			{
				LogErrorEvent("InstanceDisconnectRequest (" + channelName + ") - No ENIPClient matching CommRef - " + commRef);
				return false;
			}

			// Also runs for DPV0 clients and sends whatever ConnectionReference the client holds.
			// The exchange result is not used, so the disconnect proceeds even if the gateway
			// exchange fails.
			SendClass2Abort(eNIPChannel, client);
        
			string responseFrame = ProfibusHelper.EncodeProfibusDPV1DisconnectResponse(commRef, api, slave);
			LogXML("InstanceDisconnectRequest. Calling OnDisconnectResponse ", responseFrame);
			client.CallBack.OnDisconnectResponse(invokeId, responseFrame);

			LogInfoEvent("InstanceDisconnectRequest. Removing ENIP Client");
			eNIPChannel.ClientList.Remove(client);

			LogInfoEvent("InstanceDisconnectRequest. Returning True");
			return true;
		}

        /// <summary>
        /// Handles an abort from the FDT side by decoding the communication reference and passing
        /// it to the channel's AbortCommRef. The decoder's return value is not checked.
        /// </summary>
        public override void InstanceAbort(string channelName, string fieldbusFrame)
        {
            LogInfoEvent("InstanceAbort channelName: " + channelName);

            ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
            if (eNIPChannel == null)
            {
                LogErrorEvent("InstanceAbort. ENIPChannel NULL");
                return;
            }


            string commRef;
            ProfibusHelper.DecodeProfibusDPV1Abort(fieldbusFrame, out commRef);
            LogInfoEvent ("Abort  - commRef = " + commRef);

            eNIPChannel.AbortCommRef(commRef);
        }

        /// <summary>
        /// Returns a fixed XML list with a single bus category, the DPV1 category, marked as
        /// supported.
        /// </summary>
        public override string InstanceGetSupportedProtocols(string channelName)
        {
            LogInfoEvent("InstanceGetSupportedProtocols");

            XNamespace DTMProtocolsSchemaPath = "x-schema:DTMProtocolsSchema.xml";
            XNamespace FDTDataTypesSchemaPath = "x-schema:FDTDataTypesSchema.xml";
            XElement FDT = new XElement(DTMProtocolsSchemaPath + "FDT",
               new XAttribute(XNamespace.Xmlns + "fdt", FDTDataTypesSchemaPath.NamespaceName)
            );

            XElement BusCategories = new XElement(FDTDataTypesSchemaPath + "BusCategories");

            XElement BusCategory = new XElement(FDTDataTypesSchemaPath + "BusCategory",
                new XAttribute("busCategory", childProtocolGUIDDPV1),
                new XAttribute("busCategoryName", "Profibus DP/V1"));

            XElement CommunicationTypeEntry = new XElement(FDTDataTypesSchemaPath + "CommunicationTypeEntry",
                new XAttribute("communicationType", "supported"));

            BusCategory.Add(CommunicationTypeEntry);
            BusCategories.Add(BusCategory);

            FDT.Add(BusCategories);

            return XMLHelper.ConvertXMLElementToString(FDT);
        }

        /// <summary>
        /// Builds the channel parameter XML from the tag and id items that ConfigureDTM stored.
        /// FDTChannelType and FDTBasicChannel are created without a namespace, while their version
        /// and tag/id attributes are in the fdt namespace.
        /// </summary>
        public override string InstanceGetChannelParameters(string channelName, string parameterPath, string protocolId)
        {
            LogInfoEvent("GetChannelParameters - Channel: " + channelName);
            string channelTag = DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelTag");
            string channelId = DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelId");


            XNamespace FDTBasicChannelParameterSchemaPath = "x-schema:FDTBasicChannelParameterSchema.xml";
            XNamespace FDTDataTypesSchemaPath = "x-schema:FDTDataTypesSchema.xml";
            XElement FDT = new XElement(FDTBasicChannelParameterSchemaPath + "FDT",
               new XAttribute(XNamespace.Xmlns + "fdt", FDTDataTypesSchemaPath.NamespaceName)
            );

            XElement FDTChannelType = new XElement("FDTChannelType");

            XElement VersionInformation = new XElement(FDTDataTypesSchemaPath + "VersionInformation",
                new XAttribute("name", ""));

            FDTChannelType.Add(VersionInformation);

            XElement FDTBasicChannel = new XElement("FDTBasicChannel",
                 new XAttribute(FDTDataTypesSchemaPath + "tag", channelTag),
                 new XAttribute(FDTDataTypesSchemaPath + "id", channelId));

            FDT.Add(FDTChannelType);
            FDT.Add(FDTBasicChannel);
           
            return XMLHelper.ConvertXMLElementToString(FDT);
        }

        /// <summary>
        /// Accepts new channel parameters only when the document's FDTBasicChannel fdt:id equals
        /// the stored id. A null or empty document, a missing id or a different id all return
        /// false. Only the tag can change, and only if fdt:tag is present; the id itself is never
        /// rewritten.
        /// </summary>
        public override bool InstanceSetChannelParameters(string channelName, string parameterPath, string protocolId, string xmlDocument)
        {
            LogInfoEvent("SetChannelParameters  - Channel: " + channelName);
            LogXML("SetChannelParameters Received XML - Channel: " + channelName, xmlDocument);

            string refChannelTag = DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelTag");
            string refChannelId = DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelId");
            LogInfoEvent("Parameters : ChannelTag = " + refChannelTag + "  ChannelId = " + refChannelId);

            if (string.IsNullOrEmpty(xmlDocument))
            {
                return false;
            }

            string value;
            if (!XMLHelper.GetAttributeValueFromXml(xmlDocument, "FDTBasicChannel", "fdt:id", out value))
            {
                LogInfoEvent("SetChannelParameters - Error - No FDTBasicChannel ID");
                return false;
            }

            // A mismatched id is also reported to the frame application through
            // LogErrorMessageToFrame, not just written to the log.
            if (value != refChannelId)
            {
                LogInfoEvent("SetChannelParameters - Error - Invalid ID");
                string errMsg = "Invalid SetChannelParameters";
                LogErrorMessageToFrame(errMsg);
                return false;
            }

            if (XMLHelper.GetAttributeValueFromXml(xmlDocument, "FDTBasicChannel", "fdt:tag", out value))
            {
                refChannelTag = value;
                DTMDeviceConfig.SetParameterItemValue(channelName + "_ChannelTag", refChannelTag);
            }

            SetPersistenceFlag(false);

            return true;
        }

        /// <summary>
        /// A child is accepted when its info string contains the DPV1 protocol GUID anywhere. It is
        /// a plain substring search, so the GUID's case must match exactly. The DPV0 flag is always
        /// false here, so DPV1 alone decides.
        /// </summary>
        public override bool InstanceValidateAddChild(string channelName, string strChildInfo)
        {
            LogInfoEvent("InstanceValidateAddChild");
			bool protocolMatchDPV0 = false;
            bool protocolMatchDPV1 = (strChildInfo.IndexOf(childProtocolGUIDDPV1) > -1);
            LogInfoEvent("ValidateAddChild ProtocolMatchDPV0 = " + protocolMatchDPV0.ToString() + "  ProtocolMatchDPV1 = " + protocolMatchDPV1.ToString());
			return protocolMatchDPV0 | protocolMatchDPV1;
        }

        /// <summary>
        /// Writes the slave address into a child's parameter document. XDocument.Parse throws on
        /// malformed XML, and nothing here catches it.
        /// </summary>
        public override bool InstanceUpdateChildParameters(string parameters, byte slaveAddress, out string parametersUpdate)
        {
            LogInfoEvent("InstanceUpdateChildParameters");
            XNamespace DTMParameterSchemaPath = "x-schema:DTMParameterSchema.xml";
            XNamespace FDTDataTypesSchemaPath = "x-schema:FDTDataTypesSchema.xml";

            var xDocument = XDocument.Parse(parameters);

            // The first descendant in document order is the root element. It gets fdt:dataSetState
            // "validModified", and this root is what gets serialized on success.
            XElement dataSet = xDocument.Descendants().FirstOrDefault();
            if (dataSet != null)
            {
                dataSet.SetAttributeValue(FDTDataTypesSchemaPath + "dataSetState", "validModified");
            }

            XElement MasterSlaveBus = xDocument.Descendants(DTMParameterSchemaPath + "MasterSlaveBus")
                .Select(elD => elD).FirstOrDefault();

            
            // When MasterSlaveBus is missing or has no busAddress attribute, the original string
            // is returned with false. In that case the dataSetState change above is discarded. The
            // address is written in decimal; for example, slave 5 becomes "5".
            if (MasterSlaveBus !=null && MasterSlaveBus.Attribute("busAddress") != null)
            {
                MasterSlaveBus.SetAttributeValue("busAddress", slaveAddress.ToString());
                parametersUpdate = XMLHelper.ConvertXMLElementToString(dataSet);
                return true;
            }

            parametersUpdate = parameters;
            return false;
        }
      

        /// <summary>
        /// Aborts every active Class 2 connection on each connected channel before eNIPComm
        /// releases communication, then clears the online flag. Channels that are not connected are
        /// skipped, and so are their clients.
        /// </summary>
        public override bool InstancePrepareToReleaseCommunication()
		{
			LogInfoEvent("InstancePrepareToReleaseCommunication");

			foreach (ENIPChannel eNIPChannel in eNIPComm.ENIPChannelList)
			{
				if (eNIPChannel.Connected)
				{
					foreach (ENIPClient client in eNIPChannel.ClientList)
					{
						if (client.Class2Active)
						{
							// SendClass2Abort clears Class2Active while the loop is still going;
							// it does not change ClientList itself.
							SendClass2Abort(eNIPChannel, client);
						}
					}
				}
			}

			eNIPComm.PrepareToReleaseCommunication();

			LogInfoEvent("InstancePrepareToReleaseCommunication - SetOnlineFlag(false)");
			SetOnlineFlag(false);
			return true;
		}

		/// <summary>
		/// Delegates release preparation entirely to eNIPComm and always reports success.
		/// </summary>
		public override bool InstancePrepareToRelease()
        {
            LogInfoEvent("InstancePrepareToRelease");
            eNIPComm.PrepareToRelease();
            return true;
        }

        #endregion



        #region IDTM Scanning (Instance variants)
       
        /// <summary>
        /// Starts a topology scan of addresses 1 to 125 on one channel. The request fails if a scan
        /// is already running, the channel cannot be connected or the gateway refuses discovery. On
        /// success, results are gathered later by InstanceScanIntervalRefresh.
        /// </summary>
        public override bool InstanceScanRequest(string channelName, string invokeId, string request)
        {
            LogInfoEvent("InstanceScanRequest");

            ENIPChannel pChannel = eNIPComm.GetChannelFromName(channelName);
            if (pChannel == null)
            {
                LogErrorEvent("InstanceScanRequest (" + channelName + ") - ENIP Channel NULL");
                return false;
            }

            // One scan per channel at a time. ScanBusy is cleared by cancel, by a rejected start
            // or by a finished scan.
            if (pChannel.ScanBusy)
            {
                LogErrorEvent("InstanceScanRequest (" + channelName + ") - Scan Already Busy - Fail.");
                return false;
            }
			
			if (!pChannel.Connected)
            {
				if (!eNIPComm.ConnectChannel(pChannel))
				{
					LogErrorEvent("InstanceScanRequest (" + channelName + ") - Cannot Connect.");
					return false;
				}
            }

			
			// The invoke id is kept so that the final OnScanResponse can be matched to this
			// request.
			pChannel.ScanInvokeId = invokeId;
			pChannel.ScanStartNode = 0x01;
			pChannel.ScanEndNode = 0x7D; // Node 125.
			pChannel.ScanCurrentNode = pChannel.ScanStartNode;
			// ScanBusy is set before the discovery request is sent and cleared again if the
			// gateway rejects it.
			pChannel.ScanBusy = true;
            pChannel.ScanComplete = false;
			scanProgressCounter = 0;
			pChannel.ScanDeviceList.Clear();

			if (!SendScanRequest(pChannel))
			{
                LogErrorEvent("InstanceScanRequest (" + channelName + ") - SendScanRequest Rejected .");
				pChannel.ScanBusy = false;
				return false;
			}

			pChannel.ScanBusy = true;
			return true;
        }

        /// <summary>
        /// Removes the channel's queued scan transactions and clears both scan flags. No scan
        /// response is sent for the cancelled invoke id.
        /// </summary>
        public override bool InstanceScanCancelAction(string channelName, string invokeId)
        {
            LogInfoEvent("InstanceScanCancelAction (" + channelName + ")");

            ENIPChannel pChannel = eNIPComm.GetChannelFromName(channelName);
            if (pChannel == null)
            {
                LogErrorEvent("InstanceScanCancelAction (" + channelName + ") - ENIP Channel NULL");
                return false;
            }

            pChannel.RemoveAllScanTransactions();

            pChannel.ScanBusy = false;
            pChannel.ScanComplete = false;

            return true;
        }

        /// <summary>
        /// Called periodically while a scan runs. Each call fetches the whole discovered list
        /// again. When the gateway reports success, the scan is marked complete, progress is forced
        /// to 100 and the XML result goes back with the stored invoke id. Otherwise an animated
        /// progress value is sent.
        /// </summary>
        public override void InstanceScanIntervalRefresh(string channelName)
        {
            LogInfoEvent("InstanceScanIntervalRefresh");

            ENIPChannel pChannel = eNIPComm.GetChannelFromName(channelName);
            if (pChannel == null)
            {
                LogErrorEvent("InstanceScanIntervalRefresh (" + channelName + ") - ENIP Channel NULL");
                return;
            }

            if (!pChannel.ScanBusy)
            {
                LogErrorEvent("InstanceScanIntervalRefresh (" + channelName + ") - Scan not busy - Exiting.");
                return;
            }

            // The start and end nodes set in InstanceScanRequest define the address range that is
            // fetched.
            UpdateDiscoveredList(pChannel, pChannel.ScanStartNode, pChannel.ScanEndNode);

            // A failed fetch sets a status other than "Done", so the scan simply keeps polling on
            // the next refresh.
            if (discoveredNodeStatus == "Done")
            {
                pChannel.ScanBusy = false;
                pChannel.ScanComplete = true;

				LogInfoEvent("InstanceScanIntervalRefresh Scan Complete");
				SendOnProgress("Toplogy Scan", 100, false); // Force Complete to avoid FDT client getting confused.

                string scanResult = BuildScanResult(pChannel);
                LogXML("InstanceScanIntervalRefresh - Sending  OnScanResponse - InvokeID = " + pChannel.ScanInvokeId, scanResult);
                SendOnScanResponse(pChannel.ScanInvokeId, scanResult);
            }
            else
            {
				// The counter runs 1 to 9 and then wraps. After 9, the next call gives 1 (10%), so
				// the progress bar cycles between 10% and 90% and only reaches 100% on completion.
				scanProgressCounter++;
				if (scanProgressCounter > 9)
				{
					scanProgressCounter = 1;
				}
				int scanProgress = scanProgressCounter * 10;

                  if (scanProgress < 0) scanProgress = 0;
                  if (scanProgress > 100) scanProgress = 100;

                  short progressI = (short)scanProgress;
                  SendOnProgress("Toplogy Scan",progressI, true);
            }
        }

        #endregion

        /// <summary>
        /// Forwards a single-attribute CIP read to eNIPComm. It returns false before configuration
        /// has created eNIPComm.
        /// </summary>
        public override bool InstanceGetCIPAttributeSingle(ushort classID, ushort instanceID, ushort attributeID, ref byte[] response)
        {
            LogInfoEvent("InstanceGetCIPAttributeSingle");

            if (eNIPComm == null)
            {
                return false;
            }

			return eNIPComm.GetCIPAttributeSingle(classID, instanceID, attributeID, ref response);
		}

        #region ProfibusSpecific Scanning and Helper Methods

        /// <summary>
        /// Asks the gateway to start discovery over the channel's start and end nodes with a
        /// synchronous CustomExchange. The first reply byte must be 0 for acceptance, and an empty
        /// reply counts as rejection. Resetting the tick count here is what makes FreshlyScanned
        /// return true for the next 45 ticks.
        /// </summary>
        private bool SendScanRequest(ENIPChannel eNIPChannel)
        {
			LogInfoEvent("SendScanRequest (" + eNIPChannel.ChannelName + ") - Node : " + eNIPChannel.ScanCurrentNode);
			scanElapsedTicks = 0;

            byte[] Request = new byte[2];

            // The request body is two bytes: the first and last station address, which are 1 and
            // 125 from InstanceScanRequest.
            Request[0] = eNIPChannel.ScanStartNode;
            Request[1] = eNIPChannel.ScanEndNode;

            byte[] Response;
            if (!eNIPChannel.CustomExchange((byte)PALinkCIPServices.StartDiscovery, 0x432, 1, Request, out Response))
            {
                LogErrorEvent("SendScanRequest CustomExchange Failed.");
                return false;
            }

            if (Response.Length < 1)
            {
                LogErrorEvent("SendScanRequest CustomExchange Response too small.");
                return false;
            }

            if (Response[0] != 0)
            {
                LogErrorEvent("SendScanRequest CustomExchange Rejected. Returned Code " + Response[0]);
                return false;
            }

            LogErrorEvent("SendScanRequest CustomExchange Ok");

            return true;
        }
        /// <summary>
        /// Clears discoveredNodes and refills it from a fresh GetDiscoveredList call. The status
        /// text is "Busy" when the gateway reports another command busy, "Done" when it reports
        /// success, and otherwise the text ProfibusHelper gives for the status byte. On a failed
        /// fetch the list is left empty and the status says so.
        /// </summary>
        private bool UpdateDiscoveredList(ENIPChannel eNIPChannel, byte firstAddress, byte lastAddress)
        {
            LogInfoEvent("UpdateDiscoveredList");

			if (discoveredNodes == null)
			{
				discoveredNodes = new List<PALinkDPV1DiscoveredItem>();
			}
			else
			{
				discoveredNodes.Clear();
			}
            

            PALinkDPV1DiscoveredList deviceList;

            if (!GetDiscoveredList(eNIPChannel, firstAddress, lastAddress, out deviceList))
            {
                discoveredNodeStatus = "Get Discovered List Failed";
                LogErrorEvent("UpdateDiscoveredList - Get Device List Failed!");
                return false;
            }

            // Every status is first set to the generic string. The two checks below override it
            // for the two cases the scan logic relies on.
            discoveredNodeStatus = ProfibusHelper.GetDPStatusString(deviceList.Status);
            if (deviceList.Status == (byte)PSPXMDPStatus.AnotherCommandBusy)
            {
                discoveredNodeStatus = "Busy";
            }

            if (deviceList.Status == (byte)PSPXMDPStatus.Successful)
            {
                discoveredNodeStatus = "Done";
            }

            LogInfoEvent("UpdateDiscoveredList - Status: " + discoveredNodeStatus + "  NodeCount: " + deviceList.Devices.Count.ToString());

            // Add Discovered Nodes to CURRENT Node List...
            foreach (PALinkDPV1DiscoveredItem item in deviceList.Devices)
            {
			discoveredNodes.Add(item);
            }
            LogInfoEvent("UpdateDiscoveredList - PublishNodeCount: " + discoveredNodes.Count.ToString());
            

            return true;
        }

        /// <summary>
        /// Fetches and decodes the gateway's discovered-device list for the given address range.
        /// discoveredList is null when the exchange fails and may be partly filled when Decode
        /// fails, so callers must check the return value first.
        /// </summary>
        private bool GetDiscoveredList(ENIPChannel eNIPChannel, byte firstAddress, byte lastAddress, out PALinkDPV1DiscoveredList discoveredList)
        {
            LogInfoEvent("GetDiscoveredList");
            discoveredList = null;

            byte[] Request = new byte[2];
            Request[0] = firstAddress;
            Request[1] = lastAddress;

            byte[] Response = new byte[0];
            if (!eNIPChannel.CustomExchange((byte)PALinkCIPServices.GetDiscoveredList, 0x432, 1, Request, out Response))
            {
                return false;
            }

            discoveredList = new PALinkDPV1DiscoveredList();
            discoveredList.RawData = Response;
            return (discoveredList.Decode());
        }

		
		/// <summary>
		/// Builds the TopologyScan XML with one ProfibusDevice per entry in discoveredNodes. Each
		/// entry carries its station address as busAddress and its Ident as fdt:deviceTypeId, both
		/// in decimal. An empty list gives a TopologyScan element with no children.
		/// </summary>
		private string BuildScanResult(ENIPChannel eNIPChannel)
		{
			XNamespace DTMTopologyScanSchemaPath = "x-schema:DTMTopologyScanSchema.xml";
			XNamespace FDTDataTypesSchemaPath = "x-schema:FDTDataTypesSchema.xml";
			XNamespace DTMProfibusDeviceSchemaPath = "x-schema:DTMProfibusDeviceSchema.xml";

			XElement TopologyScan = new XElement(DTMTopologyScanSchemaPath + "TopologyScan",
			   new XAttribute(XNamespace.Xmlns + "fdt", FDTDataTypesSchemaPath.NamespaceName),
			   new XAttribute(XNamespace.Xmlns + "fdtprofidevice", DTMProfibusDeviceSchemaPath.NamespaceName));

			foreach (PALinkDPV1DiscoveredItem newNode in discoveredNodes)
			{
				XElement ProfibusDevice = new XElement(DTMProfibusDeviceSchemaPath + "ProfibusDevice",
					new XAttribute("busAddress", newNode.StationAddress.ToString()),
					new XAttribute(FDTDataTypesSchemaPath + "deviceTypeId", newNode.Ident.ToString()));

				TopologyScan.Add(ProfibusDevice);
			}
			return XMLHelper.ConvertXMLElementToString(TopologyScan);
		}
        #endregion

        #region PALink Specific Methods

        /// <summary>
        /// Sends a DPV1 Class 2 abort for the client's connection reference to the gateway with a
        /// synchronous CustomExchange.
        /// </summary>
        private bool SendClass2Abort(ENIPChannel eNIPChannel, ENIPClient eNIPClient)
        {
            LogInfoEvent("SendClass2Abort - (" + eNIPChannel.ChannelName
                + ") Slave " + eNIPClient.SlaveAddress);

            PALinkDPV1Class2AbortRequest AbortRequest = new PALinkDPV1Class2AbortRequest();
            AbortRequest.ConnectionReference = eNIPClient.ConnectionReference;
            AbortRequest.Subnet = 0x00;
            AbortRequest.InstanceReasonCode = (byte)Class2AbortReasonsCodes.PC_ABORTED_V1;
            AbortRequest.Encode();
            // Class2Active is cleared before the exchange, so the client counts as inactive even
            // when the abort exchange fails and false is returned.
            eNIPClient.Class2Active = false;
            byte[] Response;
            if (!eNIPChannel.CustomExchange((byte)PALinkCIPServices.DPV1Class2Abort, 0x432, 1, AbortRequest.RawData, out Response))
            {
                LogErrorEvent("SendClass2Abort CustomExchange Failed.");
                return false;
            }

            return true;
        }

		/// <summary>
		/// Builds the immediate DPV0 connect response. errorCode is "000000" for an accepted
		/// connect and "D70000" otherwise, and commRef is the new GUID assigned to the client.
		/// </summary>
		private string BuildDPV0ConnectionResponse(byte busAddress, string errorCode, string commRef)
		{
			XNamespace FDTDataTypesSchemaPath = "x-schema:FDTDataTypesSchema.xml";
			XNamespace FDTProfibusDPV0CommunicationSchemaPath = "x-schema:FDTProfibusDPV0CommunicationSchema.xml";
			XElement FDT = new XElement(FDTProfibusDPV0CommunicationSchemaPath + "FDT",
			   new XAttribute(XNamespace.Xmlns + "fdt", FDTDataTypesSchemaPath.NamespaceName));
			XElement ConnectResponse = new XElement(FDTProfibusDPV0CommunicationSchemaPath + "ConnectResponse",
				new XAttribute("busAddress", busAddress),
				new XAttribute("communicationReference", commRef),
				new XAttribute("errorCode", errorCode));

			FDT.Add(ConnectResponse);
			return XMLHelper.ConvertXMLElementToString(FDT);
		
		}
        /// <summary>
        /// Connects the main target. The DTM goes to Configured on failure. On success it goes to
        /// Online and publishes online-state and function changes, so the frame application
        /// refreshes its view.
        /// </summary>
        private bool ConnectMain()
        {
            LogInfoEvent("ConnectMain");

			if(! eNIPComm.ConnectMain())
			{
				LogInfoEvent("ConnectMain - Main Target Connection Failed");
				SetDTMState(DTMState.Configured); // Go offline
				return false;
            }            

			SetDTMState(DTMState.Online);           
            PublishOnOnlineStateChanged();
            PublishOnFunctionChanged();
                        
            return true;

        }

		/// <summary>
		/// Drops the main target, clears the online flag and returns the DTM to CommunicationSet.
		/// It is used when the connected target reports the wrong product name.
		/// </summary>
		private void DisconnectMain()
		{
            LogInfoEvent("DisconnectMain");
			eNIPComm.DisconnectMain();
			SetOnlineFlag(false);            
			SetDTMState(DTMState.CommunicationSet);
		}

        /// <summary>
        /// Reads the gateway's general status attribute and decodes it into
        /// pSPBObjectGeneralStatus. It requires the main target to be connected.
        /// </summary>
        private bool GetPSPBMasterStatus()
        {
            LogInfoEvent("GetPSPBMasterStatus");

            if (!eNIPComm.MainTargetConnected)
            {
                LogErrorEvent("GetPSPBMasterStatus - Failed - Not connected.");
                return false;
            }

            byte[] response = new byte[0];

            if (!eNIPComm.GetCIPAttributeSingle(0x0432, 1, 1, ref response))
            {
                LogErrorEvent("GetPSPBMasterStatus - GetCIPAttributeSingle Failed");
                return false;
            }

            // The previous snapshot is replaced before decoding, so after a failed decode the
            // field holds an undecoded object, not the earlier good status.
            pSPBObjectGeneralStatus = new PALinkObjectGeneralStatus();
            pSPBObjectGeneralStatus.RawData = response;
            if (!pSPBObjectGeneralStatus.Decode())
            {
                LogErrorEvent("GetPSPBMasterStatus - Decode Failed");
                return false;
            }


            return true;
        }

        /// <summary>
        /// Looks up one station in the live list of a freshly read general status. Any failure to
        /// read, decode or index the list gives false.
        /// </summary>
        private bool CheckMasterLiveListAlive(byte stationAddress)
        {
            LogInfoEvent("CheckMasterLiveListAlive stationAddress " + stationAddress);


            if (!GetPSPBMasterStatus())
            {
                LogErrorEvent("CheckMasterLiveListAlive - GetPSPBMasterStatus Failed.");
                return false;
            }

            if (pSPBObjectGeneralStatus == null) return false;
            if (pSPBObjectGeneralStatus.SlavesLiveList == null) return false;
            // The station address is used directly as the array index. For example, address 5
            // needs a live list of at least 6 entries and then returns entry [5]; address 5 with a
            // 5-entry list returns false.
            if (pSPBObjectGeneralStatus.SlavesLiveList.Length <= stationAddress) return false;

            bool status = pSPBObjectGeneralStatus.SlavesLiveList[stationAddress];
            LogInfoEvent("CheckMasterLiveListAlive stationAddress " + stationAddress + " Live = " + status);
            return status;
        }

        #endregion

        #region Logging Functions

        /// <summary>
        /// These wrappers pass every log call to LogCentral with the fixed class name and instance
        /// name set in the constructor.
        /// </summary>
        private void LogString(string parm, string value)
        {
            DTMUtilities.LogCentral.LogString(logClassName, logInstanceName, parm, value);
        }

        private void LogXML(string heading, XDocument xDocument)
        {
            DTMUtilities.LogCentral.LogXML(logClassName, logInstanceName, heading, xDocument);
        }

        private void LogXML(string heading, string xmlString)
        {
            DTMUtilities.LogCentral.LogXML(logClassName, logInstanceName, heading, xmlString);
        }

        private void LogInfoEvent(string message)
        {
            DTMUtilities.LogCentral.LogInfoEvent(logClassName, logInstanceName, message);
        }

        private void LogErrorEvent(string message)
        {
            DTMUtilities.LogCentral.LogErrorEvent(logClassName, logInstanceName, message);
        }

        private void LogWarningEvent(string message)
        {
            DTMUtilities.LogCentral.LogWarningEvent(logClassName, logInstanceName, message);
        }

        private void SaveStringToFile(string filename, String payload)
        {
        }
		#endregion
	}
}
