/*
 * Implements a COM-visible DTM that sits between an upstream EtherNet/IP communication interface
 * and Profibus DP/V1 child DTMs. It turns child connect, read/write, disconnect, abort and
 * topology-scan requests into CIP requests, mostly on class 1074 instance 1. Each request becomes
 * an ENIPTransaction held in an in-memory list, given a fresh GUID invoke id and sent through
 * UpCommInterface. Replies arrive through the UpStreamOn* overrides, are matched back by that id,
 * and are routed by ResponseAction to connection, transaction, scan or internal-status handlers,
 * which answer the child through its IFdtCommunicationEvents callback. All paths share the
 * upstream connection state (upConnectionOpen, upCommRef): queued sends require it to be open, and
 * a child connect or scan opens it first when it is closed. A half-second timer counts ticks since
 * the last scan request so that FreshlyScanned can report recent scans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Runtime.InteropServices;
using Jigfdt.Fdt100;

using DTMBase;
using DTMBase.Interfaces;
using DTMBase.ENIP;

using DTMUtilities;

namespace ZalteNor
{
	/// <summary>
	/// The ProgId and GUID attributes form the COM identity a frame application uses to create this
	/// DTM. Changing either one registers a different class.
	/// </summary>
	[ComVisible(true)]
	[ProgId("Sydenex.PALinkFTDTM")]
	[GuidAttribute("461AA957-9AD7-48FC-8F31-15D9865646C0")]
	public class ZalteNorDTM : DTM
	{
		/// <summary>
		/// Upstream bus category id. It is registered as the required bus in ConfigureDTM and
		/// InstanceGetSupportedProtocols, and UpStreamConnectRequest passes it as the protocol id
		/// of the upstream ConnectRequest.
		/// </summary>
		private const string parentProtocolGUIDENIP = "6CD80F51-019D-4E60-AEAC-B10144943B4B";
		/// <summary>
		/// Downstream bus category id. It is set as every channel's DownStreamProtocolId,
		/// advertised as supported, and searched for as a substring in InstanceValidateAddChild.
		/// </summary>
		private const string childProtocolGUIDDPV1 = "036D1499-387B-11D4-86E1-00E0987270B9";
		private const Single minimumProductFirmware = 0.001f;

		//
		// ENIP Class Objects
		//
		private FTENIPComm eNIPComm;
		//
		// DEVICE IDENTITY
		//

		private LORBETO.CIP.IdentityObject upIdentity;

		//
		// STATE
		//
		private string upConnReqInvokeId;

		/// <summary>
		/// Communication reference returned by a successful upstream connect. Data exchange,
		/// disconnect, scan and Class 2 abort requests all encode it, so it is only meaningful
		/// while upConnectionOpen is true.
		/// </summary>
		private string upCommRef;

		/// <summary>
		/// Set true only by an identity-checked connect response or an InternalUpConnect success.
		/// Cleared by disconnect, abort, release and a transaction failing with CIP status 252.
		/// UpAddTransaction refuses every request while it is false.
		/// </summary>
		private bool upConnectionOpen;
		public bool UpConnectionOpen
		{
			get
			{
				return (upConnectionOpen);
			}
		}

		/// <summary>
		/// In-flight upstream transactions, matched to replies by UpInvokeID. Transaction replies
		/// remove their entry, and the list is searched front to back, so list order is send order.
		/// </summary>
		private List<ENIPTransaction> eNIPTransactionStack;

		//
		// Logging
		//
		private string logClassName;
		/// <summary>
		/// The fixed "-" instance name and the class name above are passed to every LogCentral call
		/// made through the private log helpers at the end of the class.
		/// </summary>
		private string logInstanceName;

		//
		// Scanning
		//
		private string discoveredNodeStatus;
		/// <summary>
		/// Drives the pseudo-progress reported while a scan runs. It cycles 1 to 9 and is reset to
		/// 0 when a scan starts.
		/// </summary>
		private int scanProgressCounter;
		/// <summary>
		/// Counts 500 ms timer ticks since the last scan or scan-progress request. Both senders
		/// reset it to 0, and FreshlyScanned compares it with 45.
		/// </summary>
		private Int32 scanElapsedTicks;

		//
		// Diagnostics
		//
		private PALinkObjects.PALinkObjectGeneralStatus paLinkObjectGeneralStatus;
		/// <summary>
		/// ConfigureDTM creates this object, so it is never null after construction. Its contents
		/// change in place when a GeneralStatus reply decodes, after
		/// RequestPALinkGeneralStatusUpdate.
		/// </summary>
		public PALinkObjects.PALinkObjectGeneralStatus PALinkObjectGeneralStatus
		{
			get
			{
				return (paLinkObjectGeneralStatus);
			}
		}

		private PALinkObjects.PCDObjectGeneralStatus pCDObjectGeneralStatus;
		/// <summary>
		/// Stays null until the first successful PCDStatus reply, which is requested by
		/// RequestPALinkPCDStatusUpdate. Callers must handle null.
		/// </summary>
		public PALinkObjects.PCDObjectGeneralStatus PCDObjectGeneralStatus
		{
			get
			{
				return (pCDObjectGeneralStatus);
			}
		}

		private PALinkObjects.PALinkObjectPAStatistics paLinkObjectBusStatistics;
		/// <summary>
		/// Stays null until the first successful BusStatus reply, which is requested by
		/// RequestPALinkBusStatusUpdate. The same object is then decoded again on each later reply.
		/// </summary>
		public PALinkObjects.PALinkObjectPAStatistics PALinkObjectBusStatistics
		{
			get
			{
				return (paLinkObjectBusStatistics);
			}
		}
		

		//
		// Device Timer - Count Seconds
		//
		private System.Timers.Timer deviceTimer = new System.Timers.Timer();


		public override System.Drawing.Image DeviceImage
		{
			get
			{
				return (Properties.Resources.PALink);
			}
		}
		public override System.Drawing.Image VendorLogo
		{
			get
			{
				return (Properties.Resources.SydenexLogo);
			}
		}

		/// <summary>
		/// Construction order matters. The transaction list must exist before ConfigureDTM builds
		/// the communication object and the channels, and the timer starts only after configuration
		/// is done.
		/// </summary>
		public ZalteNorDTM()
		{
			logClassName = "PALinkFT";
			logInstanceName = "-";

			// Starting above the 45-tick threshold makes FreshlyScanned return false until a scan
			// request resets the counter.
			scanElapsedTicks = 99;

			LogInfoEvent("Constructor");

			eNIPTransactionStack = new List<ENIPTransaction>();

			//
			// DEVICE CONFIG
			//
			ConfigureDTM();

			//
			// Scan
			//
			scanProgressCounter = 0;
			//
			// Device Timer
			//
			deviceTimer.Interval = 500;
			// Elapsed runs on a thread-pool thread every 500 ms. Its only work is incrementing
			// scanElapsedTicks.
			deviceTimer.Elapsed += new System.Timers.ElapsedEventHandler(deviceTimerElapsed);
			deviceTimer.Enabled = true;

			LogInfoEvent("Constructor Complete");

		}
		/// <summary>
		/// Builds the device description, creates the communication object, then adds one FDT
		/// channel and one matching communication channel per ChannelCount. Each channel gets tag
		/// and id parameter items that the channel-parameter methods read back later.
		/// </summary>
		private void ConfigureDTM()
		{
			paLinkObjectGeneralStatus = new PALinkObjects.PALinkObjectGeneralStatus();

			//
			// DTM Pparameters
			//
			DTMBase.Components.DTMDeviceConfig dTMDeviceConfig = new DTMBase.Components.DTMDeviceConfig();

			LogInfoEvent("ConfigureDTM  -  Start");

			dTMDeviceConfig.IsFTLinxMode = true;
			dTMDeviceConfig.Vendor = "Sydenex Inc";
			dTMDeviceConfig.ShortName = "PA Link-FT";
			dTMDeviceConfig.LongName = "PA Link-FT";
			dTMDeviceConfig.ProductName = "PA Link/B";
			dTMDeviceConfig.Descriptor = "Ethernet Profibus PA Master";

			// UpStreamOnConnectResponse compares these three identity values with the vendor,
			// device type and product code the target reports. A mismatch fails the connect.
			dTMDeviceConfig.ManufacturerID = 0x0000055A;
			dTMDeviceConfig.DeviceTypeId = 12;
			dTMDeviceConfig.ProductCode = 119;

			dTMDeviceConfig.MajorVersion = 1;
			dTMDeviceConfig.MinorVersion = 2;

			dTMDeviceConfig.DateString = "2024-02-06";

			dTMDeviceConfig.DeviceIcon = "SolriNix.ico";

			dTMDeviceConfig.SupportedLanguages = new List<ushort>();
			dTMDeviceConfig.SupportedLanguages.Add(1033);

			// The channel loop below runs this many times. With 1 there is a single channel,
			// numbered 1.
			dTMDeviceConfig.ChannelCount = 1;

			LogInfoEvent("ConfigureDTM  -  1");

			dTMDeviceConfig.DTMFolder = "Sydenex\\DTM";
			// The upstream bus is added with the extra flag set, and the child bus without it.
			// InstanceGetSupportedProtocols separately reports the first as required and the
			// second as supported.
			dTMDeviceConfig.AddBusCategoryWithType("EtherNet_IP", parentProtocolGUIDENIP, true);
			dTMDeviceConfig.AddBusCategory("Profibus DP/V1", childProtocolGUIDDPV1);
			// Each function entry pairs a display name and number with a user-control ProgId and
			// GUID, plus two flags. Only the Observe entry sets the first flag, and only
			// ShortAddress sets the second.
			dTMDeviceConfig.AddFunction("Configuration", 52, "fdtConfiguration", "Sydenex.GatewayConfigurationUC", "04CF44DC-7FAA-466E-83A3-C35F38EA89C1", false, false);
			dTMDeviceConfig.AddFunction("About", 53, "", "Sydenex.AboutUC", "FC0F227F-C669-4EF0-AD09-2EA379DCEFEB", false, false);
			dTMDeviceConfig.AddFunction("ShortAddress", 54, "fdtConfiguration", "Sydenex.SlaveAddressUC", "20C3BF29-E679-42ED-8429-8405D68A8103", false, true);
			dTMDeviceConfig.AddFunction("Observe", 4, "fdtObserve", "Sydenex.ZalteNorObserveUC", "AFC32796-31AF-4C51-8258-84354F202825", true, false);
			//
			LogInfoEvent("ConfigureDTM  -  2");
			// The device tag defaults to the long name.
			dTMDeviceConfig.SetTag(dTMDeviceConfig.LongName);

			LogInfoEvent("ConfigureDTM  -  3");

			//
			// From Base
			//
			this.DTMDeviceConfig = dTMDeviceConfig;

			LogInfoEvent("ConfigureDTM  -  3.5");
			//
			// ENIP Comm
			//
			eNIPComm = new FTENIPComm(this);

			LogInfoEvent("ConfigureDTM  -  4");

			IAPIntface iAPIntface = this;

			// The loop reads this.DTMDeviceConfig and eNIPComm, so the assignments above must come
			// before it.
			for (int i = 0; i < dTMDeviceConfig.ChannelCount; i++)
			{
				LogInfoEvent("ConfigureDTM  -  5");

				// FDT channels are numbered from 1 (i + 1), while eNIPComm.AddChannel below
				// receives the 0-based i. Requests are later looked up by ChannelName, not by
				// number.
				DTMChannel dTMChannel = new DTMChannel(i + 1, this.DTMDeviceConfig.DTMFolder, this.DTMDeviceConfig.LongName, this.DTMDeviceConfig.ShortName, iAPIntface);
				LogInfoEvent("ConfigureDTM  -  6");
				dTMChannel.DownStreamProtocolId = childProtocolGUIDDPV1;
				this.ChannelCollection.FdtChannels.Add(dTMChannel);
				LogInfoEvent("ConfigureDTM  -  7");
				//
				// ENIP Comm Channels
				//
				eNIPComm.AddChannel(dTMChannel.ChannelName, i, 0, 2);
				LogInfoEvent("ConfigureDTM  -  8");
				// Seeds the per-channel parameters. For example, a channel named C gets
				// "C_ChannelTag" = "CTag" and "C_ChannelId" = "C". InstanceGetChannelParameters
				// reports these values, and InstanceSetChannelParameters checks the id and updates
				// the tag.
				this.DTMDeviceConfig.AddParameterItem(dTMChannel.ChannelName + "_ChannelTag", dTMChannel.ChannelName + "Tag");
				this.DTMDeviceConfig.AddParameterItem(dTMChannel.ChannelName + "_ChannelId", dTMChannel.ChannelName);
				LogInfoEvent("ConfigureDTM  -  9");
			}
			// Applies to every channel added above, so it must come after the loop.
			eNIPComm.SetChannelScanReportInterval(600);

			LogInfoEvent("ConfigureDTM Channels Added " + this.ChannelCollection.FdtChannels.Count.ToString());
		}
		/// <summary>
		/// The cap at 30000 ticks (about 250 minutes at 500 ms) keeps the Int32 from growing
		/// without bound.
		/// </summary>
		private void deviceTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (scanElapsedTicks < 30000) // Prevent Wrap
			{
				scanElapsedTicks++;
			}
		}
		/// <summary>
		/// Reports whether a scan or progress request was sent within the last 45 ticks, about 22.5
		/// s. A true result drops the counter to 10, which leaves about 17.5 s before the next call
		/// returns false. For example, 20 ticks after SendScanRequest this returns true and sets
		/// the counter to 10.
		/// </summary>
		public override bool FreshlyScanned()
		{
			LogInfoEvent("Freshly Scanned - Last Scan: " + scanElapsedTicks.ToString() + " ticks.");

			if (scanElapsedTicks < 45)
			{
				scanElapsedTicks = 10; // Reset to a smaller amount
			}

			return (scanElapsedTicks < 45);
		}
		//
		// ENIP Messaging Stack
		//
		public bool UpAddTransaction(ENIPTransaction enipTransaction)
		{
			// Entry point for every queued upstream request. It fails without queuing when the
			// upstream connection is closed. Otherwise it gives the transaction an id, stores it
			// as Pending and sends it at once, returning whether the send was accepted.
			LogInfoEvent("UpAddTransaction " + enipTransaction.GetShortString());
			if (!upConnectionOpen)
			{
				LogErrorEvent("UpAddTransaction Failed - Connection not Open : " + enipTransaction.GetShortString());
				return (false);
			}
			// UpStreamTransactionRequest replaces this id with another GUID before sending. The
			// reply is matched on that second id.
			enipTransaction.UpInvokeID = Guid.NewGuid().ToString();
			//
			// Add Transaction to Stack
			//
			enipTransaction.State = ENIPTransactionState.Pending;
			eNIPTransactionStack.Add(enipTransaction);
			//
			// Debug
			//
			UpLogTransactionCounts();

			LogXML("UpAddTransaction - " , enipTransaction.GetDebugString());

			// On failure UpStreamTransactionRequest removes the entry again, so a false return
			// leaves no Pending transaction behind.
			return (UpStreamTransactionRequest(enipTransaction));

		}
		/// <summary>
		/// Linear search by UpInvokeID. It returns the first match, or null when no entry has that
		/// id.
		/// </summary>
		private ENIPTransaction UpGetTransactionFromStack(string upInvokeId)
		{
			if (eNIPTransactionStack == null)
			{
				return (null);
			}
			foreach (ENIPTransaction enipTransaction in eNIPTransactionStack)
			{
				if (enipTransaction.UpInvokeID == upInvokeId)
				{
					return (enipTransaction);
				}
			}
			return (null);
		}
		/// <summary>
		/// Null transactions or a null list are ignored. List.Remove compares references, so only
		/// this exact instance is removed.
		/// </summary>
		private void UpRemoveTransactionFromStack(ENIPTransaction enipTransaction)
		{
			try
			{
				if (enipTransaction == null)
				{
					return;
				}
				if (eNIPTransactionStack == null)
				{
					return;
				}
				eNIPTransactionStack.Remove(enipTransaction);
			}
			catch
			{
				LogErrorEvent("UpRemoveTransactionFromStack Failed : " + enipTransaction.GetShortString());
			}

		}

		/// <summary>
		/// Logging only. It counts Pending and Sent entries and the total. States such as Success
		/// or Failed add to the total but to neither count.
		/// </summary>
		private void UpLogTransactionCounts()
		{
			try
			{
				if (eNIPTransactionStack == null)
				{
					LogErrorEvent("UpGetPendingTransactionCount - Transaction Stack Null");
					return;
				}
				int totalConut = eNIPTransactionStack.Count;
				int activeCount = 0;
				int pendingCount = 0;
				foreach (ENIPTransaction enipTransaction in eNIPTransactionStack)
				{
					if (enipTransaction.State == ENIPTransactionState.Pending)
					{
						pendingCount++;
					}
					if (enipTransaction.State == ENIPTransactionState.Sent)
					{
						activeCount++;
					}

				}
				LogInfoEvent("TransactionStack - Pending: " + pendingCount.ToString() + "  " + "Sent: " + activeCount.ToString() + "  Total: " + totalConut.ToString());
			}
			catch
			{
				LogErrorEvent("UpGetPendingTransactionCount - Error");
			}
		}
		/// <summary>
		/// Returns the earliest Pending entry in list order, or null when none is pending or the
		/// lookup fails.
		/// </summary>
		private ENIPTransaction UpGetNextPendingTransaction()
		{
			try
			{
				if (eNIPTransactionStack == null)
				{
					return (null);
				}

				for (int t = 0; t < eNIPTransactionStack.Count; t++)
				{
					ENIPTransaction enipTransaction = eNIPTransactionStack[t];
					if (enipTransaction.State == ENIPTransactionState.Pending)
					{
						return (enipTransaction);
					}
				}
				return (null);
			}
			catch
			{
				LogErrorEvent("UpGetNextPendingTransaction - Error");
				return (null);
			}
		}
		/// <summary>
		/// Called after each transaction reply is processed, so a Pending entry is sent once the
		/// reply before it completes.
		/// </summary>
		private void UpSendNextPendingTransaction()
		{
			ENIPTransaction enipTransaction = UpGetNextPendingTransaction();
			if (enipTransaction == null)
			{
				return;
			}
			LogInfoEvent("UpSendNextPendingTransaction - " + enipTransaction.GetShortString());
			UpStreamTransactionRequest(enipTransaction);
		}
		/// <summary>
		/// Opens the upstream connection for the given transaction. It needs UpCommInterface, moves
		/// the DTM to GoingOnline and sends a connect request built from the "IpAddress" parameter.
		/// The reply arrives in UpStreamOnConnectResponse, which the transaction's ResponseAction
		/// routes.
		/// </summary>
		public bool UpStreamConnectRequest(ENIPTransaction enipTransaction)
		{
			LogInfoEvent("UpstreamConnectRequest");
			if (this.UpCommInterface == null)
			{
				LogErrorEvent("UpstreamConnectRequest Failed - UpCommInterface is Null");
				return (false);
			}
			if (this.UpFTCommEvents == null)
			{
				// The events sink is created on first use and reused. The upstream interface
				// delivers connect, transaction and abort replies through it.
				this.UpFTCommEvents = new FTCommEvents(this);
			}

			LogInfoEvent("UpstreamConnectRequest 1");

			SetDTMState(DTMState.GoingOnline);

			LogInfoEvent("UpstreamConnectRequest 2");
			// The connect is tracked by this id. Unlike UpAddTransaction, it goes into the list
			// already marked Sent, because it does not require an open connection.
			upConnReqInvokeId = Guid.NewGuid().ToString();
			enipTransaction.UpInvokeID = upConnReqInvokeId;
			enipTransaction.State = ENIPTransactionState.Sent;
			eNIPTransactionStack.Add(enipTransaction);
			UpLogTransactionCounts();

			//
			// Parameters from Device Config
			//
			string connectionPath = this.DTMDeviceConfig.GetParameterItemValue("IpAddress");

			// The "IpAddress" parameter value is used as the connection path in the encoded
			// connect request.
			string FTLinxRequest = FTLinxHelper.EncodeENIPConnectRequestXML(connectionPath);

			LogXML("UpstreamConnectRequest XML", FTLinxRequest);

			// A false return means the request was refused synchronously. The DTM state falls back
			// to CommunicationSet and no reply will arrive.
			if (!this.UpCommInterface.ConnectRequest(this.UpFTCommEvents, upConnReqInvokeId, parentProtocolGUIDENIP, FTLinxRequest))
			{
				LogErrorEvent("UpstreamConnectRequest Failed - UpCommInterface.ConnectRequest Failed");
				SetDTMState(DTMState.CommunicationSet);
				return (false);
			}

			return (true);
		}

		/// <summary>
		/// Encodes the transaction as a data-exchange request on the current upCommRef and hands it
		/// to UpCommInterface. Any failure removes the transaction from the list. Success marks it
		/// Sent.
		/// </summary>
		public bool UpStreamTransactionRequest(ENIPTransaction enipTransaction)
		{
			LogInfoEvent("UpStreamTransactionRequest");
			if (enipTransaction == null)
			{
				LogErrorEvent("UpStreamTransactionRequest Failed - enipTransaction is Null");
				return (false);
			}
			
			// Overwrites both the shared upConnReqInvokeId and the transaction's id.
			// UpStreamDisconnectRequest later passes whichever id was assigned last.
			upConnReqInvokeId = Guid.NewGuid().ToString();
			enipTransaction.UpInvokeID = upConnReqInvokeId;

			LogInfoEvent("UpStreamTransactionRequest 2");

			if (this.UpCommInterface == null)
			{
				LogErrorEvent("UpStreamTransactionRequest Failed - UpCommInterface is Null");
				// Removing here keeps a transaction that was never sent from being matched or
				// resent later.
				UpRemoveTransactionFromStack(enipTransaction);
				return (false);
			}

			//
			// Log XML
			//
			LogXML("UpStreamTransactionRequest - ",enipTransaction.GetDebugString());


			LogInfoEvent("UpStreamTransactionRequest 4");

			LogInfoEvent("UpStreamTransactionRequest 5 - UpCommRef:" +  upCommRef);

			// upCommRef comes from the last successful connect response.
			string FTLinxRequest = FTLinxHelper.EncodeENIPDataExchangeRequestXML(upCommRef, enipTransaction);
			
			LogXML("UpStreamTransactionRequest XML",FTLinxRequest);

			LogInfoEvent("UpStreamTransactionRequest 6 - UpInvokeID:" + enipTransaction.UpInvokeID);

			// The reply comes back later through UpStreamOnTransactionResponse with this
			// UpInvokeID.
			if (!this.UpCommInterface.TransactionRequest(enipTransaction.UpInvokeID, FTLinxRequest))
			{
				LogErrorEvent("UpStreamTransactionRequest Failed - UpCommInterface.TransactionRequest Failed");
				UpRemoveTransactionFromStack(enipTransaction);
				return (false);
			}
			// Set only after the interface accepts the request, so a transaction that is still
			// Pending has never reached the interface.
			enipTransaction.State = ENIPTransactionState.Sent;
			return (true);
		}

		/// <summary>
		/// Marks the connection closed and the DTM offline before sending the disconnect. Callers
		/// therefore treat the connection as closed even when this returns false.
		/// </summary>
		public bool UpStreamDisconnectRequest()
		{
			LogInfoEvent("UpStreamDisconnectRequest");

			upConnectionOpen = false;

			if (this.UpCommInterface == null)
			{
				LogErrorEvent("UpStreamDisconnectRequest Failed - UpCommInterface is Null");
				return (false);
			}

			//
			// Set this DTM Offline
			//
			this.SetOnlineFlag(false);

			string FTLinxRequest = FTLinxHelper.EncodeENIPDisconnectRequestXML(upCommRef);

			LogXML("UpStreamDisconnectRequest XML",FTLinxRequest);

			// Reuses upConnReqInvokeId, which holds the id of the latest connect or transaction
			// request.
			if (!this.UpCommInterface.DisconnectRequest(upConnReqInvokeId, FTLinxRequest))
			{
				LogErrorEvent("UpStreamDisconnectRequest Failed - UpCommInterface.TransactionRequest Failed");
				return (false);
			}
			return (true);
		}
		/// <summary>
		/// Forwards the abort to the base OnAbort after clearing upConnectionOpen, so later
		/// UpAddTransaction calls fail until a new connect succeeds.
		/// </summary>
		public override void UpStreamOnAbort(string commRef)
		{
			LogInfoEvent("UpStreamOnAbort - commRef: " + commRef);
			upConnectionOpen = false;
			this.OnAbort(commRef);
		}

		/// <summary>
		/// Decodes the connect reply and sets the waiting transaction to Success or Failed. Success
		/// opens the connection and stores its communication reference. The transaction is then
		/// routed by ResponseAction: internal ones, scan starts, and child connects each go to
		/// their own handler.
		/// </summary>
		public override void UpStreamOnConnectResponse(string invokeId, string response)
		{

			LogXML("UpStreamOnConnectResponse invokeId: " + invokeId, response);

			// An unknown invoke id is logged and dropped, so no handler runs and no child hears
			// back.
			ENIPTransaction enipTransaction = UpGetTransactionFromStack(invokeId);
			if (enipTransaction == null)
			{
				LogErrorEvent("UpStreamOnConnectResponse - Failed - No Matching Transaction in Stack");
				return;
			}
			LogInfoEvent("UpStreamOnConnectResponse - EnipTransaction ChannelName: " + enipTransaction.ChannelName);
			//
			// Default
			//

			string CommRef = "";
			UInt16 cipStatus = 0;

			// The decode fills upIdentity by ref. Its values are read below only when the decode
			// succeeds.
			if (FTLinxHelper.DecodeENIPConnectResponseXML(response, ref CommRef, ref cipStatus, ref upIdentity))
			{
				// Status values below 0xFD take the identity-check path. 0xFD and above fail the
				// transaction.
				if (cipStatus < 0xFD)
				{
					// All three of vendor, device type and product code must equal the configured
					// values. For example, a matching vendor and type with a different product
					// code fails.
					if (upIdentity.VendorID == DTMDeviceConfig.ManufacturerID &&
						upIdentity.DeviceType == DTMDeviceConfig.DeviceTypeId &&
						upIdentity.ProductCode == DTMDeviceConfig.ProductCode)
					{
						enipTransaction.State = ENIPTransactionState.Success;
						this.SetOnlineFlag(true);
						upConnectionOpen = true;
						// Every later data-exchange, scan and disconnect request uses this
						// reference.
						upCommRef = CommRef;
					}
					else
					{
						LogErrorEvent("UpStreamOnConnectResponse - Failed Incorrect Identity " + upIdentity.ToString());
						enipTransaction.State = ENIPTransactionState.Failed;
					}

				}
				else
				{
					LogErrorEvent("UpStreamOnConnectResponse - Failed CIP Status " + cipStatus.ToString());
					enipTransaction.State = ENIPTransactionState.Failed;

				}
			}
			else
			{
				LogErrorEvent("UpStreamOnConnectResponse - Failed Decode");
				enipTransaction.State = ENIPTransactionState.Failed;
			}

			// Internal transactions carry the channel name "Internal", so they are handled before
			// any channel lookup.
			if (enipTransaction.ResponseAction == ENIPResponseAction.InternalObjects)
			{
				ProcessActionInternalResponse(enipTransaction);
			}
			else
			{
				// ScanResponse reaches ProcessActionScanResponse's InternalUpConnect branch, which
				// starts discovery. Every other action is treated as a child connect.
				FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(enipTransaction.ChannelName);
				if (enipTransaction.ResponseAction == ENIPResponseAction.ScanResponse)
				{
					ProcessActionScanResponse(eNIPChannel, enipTransaction.ChannelName, enipTransaction);
				}
				else
				{
					ProcessActionConnectionResponse(eNIPChannel, enipTransaction.ChannelName, enipTransaction);
				}

			}

		}
		/// <summary>
		/// upConnectionOpen is cleared before decoding, so even an unreadable reply leaves the
		/// connection marked closed. Nothing else is done with the reply.
		/// </summary>
		public override void UpStreamOnDisconnectResponse(string invokeId, string response)
		{
			LogXML("UpStreamOnDisconnectResponse invokeId: " + invokeId, response);

			string commRef = "";

			upConnectionOpen = false;

			if (!FTLinxHelper.DecodeENIPDisconnectResponseXML(response, ref commRef))
			{
				LogErrorEvent("UpStreamOnDisconnectResponse - Failed Decode");
				return;
			}
		}
		/// <summary>
		/// Decodes a data-exchange reply and sets the matching transaction to Success with its
		/// data, or Failed. It then hands the transaction to InstanceOnENIPResponse, removes it
		/// from the list and sends the next Pending one.
		/// </summary>
		public override void UpStreamOnTransactionResponse(string invokeId, string response)
		{

			LogXML("UpStreamOnTransactionResponse invokeId: " + invokeId, response);

			// A reply with no matching entry returns here, before the removal and next-send steps
			// below run.
			ENIPTransaction enipTransaction = UpGetTransactionFromStack(invokeId);
			if (enipTransaction == null)
			{
				LogErrorEvent("UpStreamOnTransactionResponse - Failed - No Matching Transaction in Stack");
				return;
			}
			//
			// Default
			//

			string commRef="";
			Byte cipStatus = 0;
			UInt32 extendedStatus = 0;
			Byte additionalStatus = 0;
			Byte[] responseData = new Byte[0];

			// responseData starts as an empty array, so a failed decode never leaves it null.
			if (FTLinxHelper.DecodeENIPDataExchangeResponseXML(response, ref commRef, ref cipStatus, ref extendedStatus, ref additionalStatus, ref responseData))
			{
				switch (cipStatus)
				{
					// Only CIP status 0 counts as success, and only then is ResponseData replaced.
					case 0:

						LogInfoEvent("UpStreamOnTransactionResponse - Transaction Ok");
						enipTransaction.State = ENIPTransactionState.Success;
						enipTransaction.ResponseData = responseData;
						break;

					default:
						enipTransaction.State = ENIPTransactionState.Failed;
						LogErrorEvent("UpStreamOnTransactionResponse - Transaction Failed - CIPStatus:0x" + cipStatus.ToString("X"));
						// Per its log text, status 252 means the connection is gone. Clearing the
						// flag makes every later UpAddTransaction fail until a reconnect.
						if (cipStatus == 252)
						{
							LogErrorEvent("UpStreamOnTransactionResponse - Transaction Failed - CIPStatus: ==> No Connection. Updating - UpConnectionOpen");
							upConnectionOpen = false;
						}
						break;

				}
			}
			else
			{
				LogErrorEvent("UpStreamOnTransactionResponse - Failed Decode");
				enipTransaction.State = ENIPTransactionState.Failed;
			}
			LogInfoEvent("UpStreamOnTransactionResponse - Redirection: " + enipTransaction.ResponseAction.ToString() + "." + enipTransaction.SubType.ToString());
			//
			// Return Response by Redirection
			//
			this.InstanceOnENIPResponse(enipTransaction.ChannelName, enipTransaction);
			// Removal comes after routing, so handlers can still read the transaction. The next
			// reply cannot match it again.
			UpRemoveTransactionFromStack(enipTransaction);
			// Continues with the earliest Pending entry, if any.
			UpSendNextPendingTransaction();
		}
		/// <summary>
		/// The base keeps the parent's communication in FT mode; nothing else is needed here.
		/// </summary>
		public override bool InstanceSetCommunication()
		{
			return (true);
		}
		/// <summary>
		/// Handles a child's connect. It decodes the bus address (DP/V1 first, then DP/V0) and
		/// reuses or creates the client for that address with a fresh CommRef. If the upstream
		/// connection is open it sends the Class 2 initiate directly. Otherwise it first opens the
		/// upstream connection, and ProcessActionConnectionResponse sends the initiate afterwards.
		/// </summary>
		public override bool InstanceConnectRequest(string channelName, IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
		{
			LogInfoEvent("InstanceConnectRequest - " + channelName + "  UpConnectionOpen: " + upConnectionOpen.ToString());

			FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
			if (eNIPChannel == null)
			{
				LogErrorEvent("InstanceConnectRequest - ENIP Channel NULL");
				return (false);
			}

			byte api = 0;
			Byte busAddress = 0;

			// The DP/V0 decode is tried only when the DP/V1 decode fails. If both fail, no client
			// is created.
			if (!ProfibusHelper.DecodeProfibusDPV1ConnectRequestXML(fieldbusFrame, out busAddress, out api))
			{
				if (!ProfibusHelper.DecodeProfibusDPV0ConnectRequestXML(fieldbusFrame, out busAddress, out api))
				{
					LogErrorEvent("InstanceConnectRequest - Invalid XML - No Address");
					return (false);
				}
			}

			LogInfoEvent("InstanceConnectRequest - Bus Address: " + busAddress.ToString());
			//
			// Create a new managed ENIP Client
			//
			ENIPClient eNIPClient = eNIPChannel.GetClientFromSlaveAddress(busAddress);
			// One client per slave address. Reconnecting to the same address overwrites that
			// client's CommRef, callback and API instead of adding a second one.
			if (eNIPClient == null)
			{
				eNIPClient = new ENIPClient();
				eNIPChannel.ClientList.Add(eNIPClient);
			}
			// This CommRef is what the child receives in its connect response and sends back in
			// transaction, disconnect and abort frames. GetClientFromCommRef finds the client by
			// it.
			eNIPClient.CommRef = Guid.NewGuid().ToString();
			eNIPClient.CallBack = callBack;
			eNIPClient.API = api;
			eNIPClient.SlaveAddress = busAddress;
			//
			// Up Connection
			//
			if (UpConnectionOpen)
			{
				LogInfoEvent("InstanceConnectRequest - Up Conneciton Already Open - Sending Class 2 Request");
				// SendClass2Request returns whether UpAddTransaction queued the initiate. The
				// child only hears back through OnConnectResponse once the initiate result arrives.
				return (SendClass2Request(eNIPChannel, busAddress, invokeId, eNIPClient.CommRef));
			}
			//
			// Create a Persistent Transaction
			//

			LogInfoEvent("InstanceConnectRequest - " + channelName + " ==> Up Connection Request");

			// The child's invoke id and the client's CommRef ride on the transaction so the
			// connect-response handler can answer the right child with the right id.
			ENIPTransaction enipTransaction = new ENIPTransaction();
			enipTransaction.ChannelName = channelName;
			enipTransaction.InvokeID = invokeId;
			enipTransaction.CommRef = eNIPClient.CommRef;
			// ConnectionResponse routing sends the reply to ProcessActionConnectionResponse, which
			// either sends the Class 2 initiate or reports failure to the child.
			enipTransaction.ResponseAction = ENIPResponseAction.ConnectionResponse;
			enipTransaction.SlaveAddress = busAddress;

			// True only means the upstream connect was sent. The child's answer comes later.
			if (!this.UpStreamConnectRequest(enipTransaction))
			{
				LogInfoEvent("InstanceConnectRequest - " + channelName + " Failed - UpStreamConnectRequest Failed");
				return (false);
			}
			return (true);
		}

		/// <summary>
		/// This queues service 77 on class 1074 instance 1. Its result is handled under
		/// Class2Connect in ProcessActionTransactionResponse, which alone sends the child's
		/// OnConnectResponse.
		/// </summary>
		public bool SendClass2Request(FTENIPChannel eNIPChannel, Byte busAddress, string invokeId, string commRef)
		{
			//
			// *************************************
			// DPV1 Class 2 Initiate Request
			// *************************************
			//
			PALinkObjects.PALinkDPV1Class2InitializeRequest iRequest = new PALinkObjects.PALinkDPV1Class2InitializeRequest();

			// The slave address decoded from the child's frame. The two timeout values are passed
			// unchanged to the encoded request.
			iRequest.SlaveAddress = busAddress;
			iRequest.Timeout = 4000;
			iRequest.SendTimeout = 6000;
			//
			// DPV1 Features
			//
			iRequest.FeaturesSupported_DPV1_RW = true;
			// Encode fills RawData, which is read below, so it must run after all the fields are
			// set.
			iRequest.Encode();

			ENIPTransaction enipTransaction = new ENIPTransaction();

			enipTransaction.ChannelName = eNIPChannel.ChannelName;
			enipTransaction.ResponseAction = ENIPResponseAction.TransactionResponse;
			enipTransaction.SubType = ENIPTransactionSubType.Class2Connect;
			enipTransaction.InvokeID = invokeId;
			enipTransaction.CommRef = commRef;
			enipTransaction.Tag = "";
			enipTransaction.SlaveAddress = busAddress;
			// SubType Class2Connect with ResponseAction TransactionResponse sends the reply to the
			// Class2Connect branch of ProcessActionTransactionResponse.
			enipTransaction.Service = (byte)PALinkObjects.PALinkCIPServices.DPV1Class2Initialize;
			enipTransaction.ClassId = 1074;
			enipTransaction.InstanceId = 0x0001;
			enipTransaction.AttributeId = 0;
			enipTransaction.RequestData = iRequest.RawData;

			LogInfoEvent("SendClass2Request - ChannelName =  " + enipTransaction.ChannelName);

			LogXML("SendClass2Request " , enipTransaction.GetDebugString());

			// UpAddTransaction fails when the upstream connection is closed. The child then gets
			// no OnConnectResponse from this call.
			return this.UpAddTransaction(enipTransaction);
		}
		/// <summary>
		/// Turns a child's DP/V1 read or write into a queued Class 2 read or write on class 1074
		/// instance 1. It uses the ConnectionReference stored when the Class 2 initiate succeeded.
		/// Any other transaction type, an unknown channel or an unknown CommRef returns false
		/// without sending.
		/// </summary>
		public override bool InstanceTransactionRequest(string channelName, string invokeId, string fieldbusFrame)
		{
			//
			// Deconstruct Request - Look at TransactionType First
			//
			FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
			if (eNIPChannel == null)
			{
				LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - ENIP Channel NULL");
				return (false);
			}
			ProfibusTransactionType transactionType = default(ProfibusTransactionType);
			Byte slot = 0;
			Byte index = 0;
			Byte[] writeData = null;
			String strCommRef = null;
			//
			// Decode
			//
			if (!ProfibusHelper.DecodeProfibusDPV1TransactionRequestXML(fieldbusFrame, out transactionType, out slot, out index, out writeData, out strCommRef))
			{
				LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - Invalid Request XML");
				return (false);
			}
			// The CommRef in the frame must match one handed out by InstanceConnectRequest.
			// Otherwise the request is rejected.
			ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(strCommRef);
			if (eNIPClient == null)
			{
				LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - No ENIPClient matching CommRef - " + strCommRef);
				return (false);
			}
			Boolean doTransaction = false;
			ENIPTransaction enipTransaction = new ENIPTransaction();
			enipTransaction.ResponseAction = ENIPResponseAction.TransactionResponse;

			enipTransaction.ChannelName = channelName;

			// Exactly one of the read or write branches runs. SubType is what
			// ProcessActionTransactionResponse later uses to choose the response decoder.
			if (transactionType == ProfibusTransactionType.ReadRequest)
			{
				enipTransaction.SubType = ENIPTransactionSubType.Class2ReadRequest;
				enipTransaction.Service = (byte)PALinkObjects.PALinkCIPServices.DPV1Class2Read;

				PALinkObjects.PALinkDPV1Class2ReadRequest request = new PALinkObjects.PALinkDPV1Class2ReadRequest();
				request.Index = index;
				request.SlotNumber = slot;
				request.ConnectionReference = eNIPClient.ConnectionReference;
				request.Timeout = 2000;
				// The read request carries a data length of 240 alongside slot and index.
				request.DataLength = 240;
				request.Encode();
				enipTransaction.RequestData = request.RawData;
				doTransaction = true;
			}
			if (transactionType == ProfibusTransactionType.WriteRequest)
			{
				enipTransaction.SubType = ENIPTransactionSubType.Class2WriteRequest;
				enipTransaction.Service = (byte)PALinkObjects.PALinkCIPServices.DPV1Class2Write;

				PALinkObjects.PALinkDPV1Class2WriteRequest request = new PALinkObjects.PALinkDPV1Class2WriteRequest();
				request.Index = index;
				request.SlotNumber = slot;
				request.ConnectionReference = eNIPClient.ConnectionReference;
				request.Timeout = 2000;
				request.Data = writeData;
				request.Encode();
				enipTransaction.RequestData = request.RawData;

				doTransaction = true;
			}
			// Slot and index are copied onto the transaction so the child's response can echo them
			// back.
			if (doTransaction)
			{
				enipTransaction.InvokeID = invokeId;
				enipTransaction.CommRef = strCommRef;
				enipTransaction.Tag = "";
				enipTransaction.SlaveAddress = eNIPClient.SlaveAddress;
				enipTransaction.Slot = slot;
				enipTransaction.Index = index;
				enipTransaction.ClassId = 1074;
				enipTransaction.InstanceId = 1;
				enipTransaction.AttributeId = 0;

				LogXML("InstanceTransactionRequest - (" + channelName + ")" , enipTransaction.GetDebugString());

				return (UpAddTransaction(enipTransaction));
			}
			// Reached for any transaction type other than read or write.
			LogErrorEvent("InstanceTransactionRequest - (" + channelName + ") INvalid Transaction - Returning False");
			return (false);
		}

		/// <summary>
		/// Routes a completed transaction by ResponseAction. Internal ones need no channel. Each
		/// other action value matches at most one of the three checks below.
		/// </summary>
		public override void InstanceOnENIPResponse(string channelName, ENIPTransaction enipTransaction)
		{
			LogInfoEvent("InstanceOnENIPResponse - Action " + enipTransaction.ResponseAction);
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
			//
			// Connection Request Response
			//
			if (enipTransaction.ResponseAction == ENIPResponseAction.ConnectionResponse)
			{
				ProcessActionConnectionResponse(eNIPChannel, channelName, enipTransaction);
			}
			//
			// R/W Request Response
			//
			if (enipTransaction.ResponseAction == ENIPResponseAction.TransactionResponse)
			{
				ProcessActionTransactionResponse(eNIPChannel, channelName, enipTransaction);
			}
			//
			// Scan
			//
			if (enipTransaction.ResponseAction == ENIPResponseAction.ScanResponse)
			{
				ProcessActionScanResponse(eNIPChannel, channelName, enipTransaction);
			}

		}

		/// <summary>
		/// A failed upstream connect is reported to the child at once with error code "D70000". A
		/// successful one defers the child's answer until the Class 2 initiate completes.
		/// </summary>
		private void ProcessActionConnectionResponse(FTENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
		{
			// The client is found by the CommRef set in InstanceConnectRequest. If it was removed
			// meanwhile, the reply is dropped.
			ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(enipTransaction.CommRef);
			if (eNIPClient == null)
			{
				LogErrorEvent("ProcessActionConnectionResponse - No Matching ENIP Client - " + enipTransaction.CommRef);
				return;
			}
			string response = "";
			// Success here is set by UpStreamOnConnectResponse only after the status and identity
			// checks pass.
			if (enipTransaction.State == ENIPTransactionState.Success) // Send Class 2 Initiate
			{
				SetOnlineFlag(true);
				LogInfoEvent("InstanceConnectRequest - Up Connection Success - Sending Class 2 Request");
				SendClass2Request(eNIPChannel, enipTransaction.SlaveAddress, enipTransaction.InvokeID, eNIPClient.CommRef);
			}
			else // Return Response Message Failure
			{
				LogErrorEvent("ProcessActionConnectionResponse - Up Connection Failed Failed");
				// The child gets the same failure frame that the Class 2 failures in
				// ProcessActionTransactionResponse use.
				response = ProfibusHelper.EncodeProfibusDPV1ConnectionResponse(false, enipTransaction.CommRef, eNIPClient.API, enipTransaction.SlaveAddress, "D70000");
				LogXML("ProcessActionConnectionResponse - Failure - InvokeId " + enipTransaction.InvokeID, response);
				eNIPClient.CallBack.OnConnectResponse(enipTransaction.InvokeID, response);
			}
		}

		/// <summary>
		/// Builds the child's answer for a Class 2 initiate, read or write. A failed initiate or an
		/// undecodable initiate reply sends a failed OnConnectResponse. A good read or write reply
		/// sends OnTransactionResponse. An undecodable read or write reply sends a "timeout"
		/// failure frame. A failed state or another service aborts the child. Exceptions are only
		/// logged.
		/// </summary>
		private void ProcessActionTransactionResponse(FTENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
		{
			LogInfoEvent("ProcessActionTransactionResponse - Service Code - " + enipTransaction.Service.ToString() + " State " + enipTransaction.State.ToString());

			try
			{

				ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(enipTransaction.CommRef);
				if (eNIPClient == null)
				{
					LogErrorEvent("ProcessActionTransactionResponse - No Matching ENIP Client - " + enipTransaction.CommRef);
					return;
				}
				string response = "";
				// Initiate replies are handled first and always return, so the read/write code
				// below never sees them.
				if (enipTransaction.SubType == ENIPTransactionSubType.Class2Connect)
				{
					if (enipTransaction.State != ENIPTransactionState.Success)
					{
						LogErrorEvent("ProcessActionTransactionResponse - Class 2 CIP Failed");
						response = ProfibusHelper.EncodeProfibusDPV1ConnectionResponse(false, enipTransaction.CommRef, eNIPClient.API, enipTransaction.SlaveAddress, "D70000");
						LogXML("ProcessActionTransactionResponse - OnConnectResponse - InvokeId " + enipTransaction.InvokeID, response);
						eNIPClient.CallBack.OnConnectResponse(enipTransaction.InvokeID, response);
						return;
					}

					PALinkObjects.PALinkDPV1Class2InitializeResponse iResponse =
						new PALinkObjects.PALinkDPV1Class2InitializeResponse();
					// The decoded reply supplies the Class 2 ConnectionReference that later read,
					// write and abort requests must carry.
					iResponse.RawData = enipTransaction.ResponseData;

					if (!iResponse.Decode())
					{
						LogErrorEvent("ProcessActionTransactionResponse - Class 2 Response Decode Failed");
						response = ProfibusHelper.EncodeProfibusDPV1ConnectionResponse(false, enipTransaction.CommRef, eNIPClient.API, enipTransaction.SlaveAddress, "D70000");
						LogXML("ProcessActionTransactionResponse - OnConnectResponse - InvokeId " + enipTransaction.InvokeID, response);
						eNIPClient.CallBack.OnConnectResponse(enipTransaction.InvokeID, response);
						return;
					}
					// Class2Active marks the client for a Class 2 abort during
					// InstancePrepareToReleaseCommunication.
					eNIPClient.ConnectionReference = iResponse.ConnectionReference;
					eNIPClient.Class2Active = true;

					LogErrorEvent("ProcessActionTransactionResponse - Class 2 Response Ok");
					response = ProfibusHelper.EncodeProfibusDPV1ConnectionResponse(true, enipTransaction.CommRef, eNIPClient.API, enipTransaction.SlaveAddress, "000000");
					LogXML("ProcessActionTransactionResponse - OnConnectResponse - InvokeId " + enipTransaction.InvokeID, response);
					eNIPClient.CallBack.OnConnectResponse(enipTransaction.InvokeID, response);
					return;
				}
				LogInfoEvent("ProcessActionTransactionResponse - 1");

				if (enipTransaction.State == ENIPTransactionState.Success)
				{


					// Any successful service other than Class 2 read or write skips this block and
					// reaches the abort below.
					if ((enipTransaction.Service == (byte)PALinkObjects.PALinkCIPServices.DPV1Class2Read) ||
					(enipTransaction.Service == (byte)PALinkObjects.PALinkCIPServices.DPV1Class2Write))
					{
						LogInfoEvent("ProcessActionTransactionResponse - 2");
						LogXML("ProcessActionTransactionResponse DATA SubType: " + enipTransaction.SubType.ToString(),
							Utilities.ArrayHelper.ConvertArrayToHexString(enipTransaction.ResponseData));

						if (enipTransaction.SubType == ENIPTransactionSubType.Class2ReadRequest)
						{
							//
							// Read Transaction
							//
							PALinkObjects.PALinkDPV1Class2ReadResponse readResponse = new PALinkObjects.PALinkDPV1Class2ReadResponse();
							readResponse.RawData = enipTransaction.ResponseData;
							// When decoding fails, the code falls through past the write check to
							// the generic "timeout" failure response.
							if (!readResponse.Decode())
							{
								LogErrorEvent("ProcessActionTransactionResponse  DPV1 Class2 Read Response Decode Failed");
							}
							else
							{
								LogInfoEvent("ProcessActionTransactionResponse  DPV1 Status: " + ProfibusHelper.GetDPStatus(readResponse.Status).ToString());
								// A DP timeout status is only logged. The response is still built
								// from the decoded error code and data.
								if (ProfibusHelper.GetDPStatus(readResponse.Status) == PSPXMDPStatus.Timeout)
								{
									LogErrorEvent("ProcessActionTransactionResponse  DPV1 Class2 Read Response has DP Status == Timeout");
								}
								response = ProfibusHelper.EncodeProfibusDPV1ReadResponse(enipTransaction.CommRef,
									enipTransaction.Slot, enipTransaction.Index, readResponse.ErrorCodeString, readResponse.Data);
								LogXML("ProcessActionTransactionResponse - READ Response Success - Returning", response);
								eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, response);
								return;
							}
						}
						// The write path mirrors the read path but returns no data, only the error
						// code string.
						if (enipTransaction.SubType == ENIPTransactionSubType.Class2WriteRequest)
						{
							//
							// Write Transaction
							//
							PALinkObjects.PALinkDPV1Class2WriteResponse writeResponse = new PALinkObjects.PALinkDPV1Class2WriteResponse();
							writeResponse.RawData = enipTransaction.ResponseData;
							if (!writeResponse.Decode())
							{
								LogErrorEvent("ProcessActionTransactionResponse  DPV1 Class2 Write Response Decode Failed");
							}
							else
							{
								// This status is computed but not used in the response, which
								// carries only the error code string.
								PSPXMDPStatus pSPXMDPStatus = ProfibusHelper.GetDPStatus(writeResponse.Status);
								response = ProfibusHelper.EncodeProfibusDPV1WriteResponse(enipTransaction.CommRef,
									enipTransaction.Slot, enipTransaction.Index, writeResponse.ErrorCodeString);
								LogXML("ProcessActionTransactionResponse - READ Response Success - Returning", response);
								eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, response);
								return;
							}
						}
						// Reached only when a read or write reply failed to decode. The child gets
						// a failure frame built from the transaction Tag, which the send paths set
						// to "".
						string eerrorCode = "timeout";
						response = ProfibusHelper.EncodeProfibusDPV1FailureResponse(enipTransaction.Tag, eerrorCode);
						LogXML("ProcessActionTransactionResponse - Failure - Returning", response);
						eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, response);
						return;
					}
				}
				LogErrorEvent("ProcessActionTransactionResponse - Transaction / Service Failed -  State" + enipTransaction.State.ToString() + " Service " + enipTransaction.Service);
				LogErrorEvent("ProcessActionTransactionResponse -ENIP Timeout Sending Abort");
				// Reached for a Failed transaction or an unexpected service. The child is told to
				// abort its CommRef, and its client stays in the channel list.
				SendAbort(eNIPClient, enipTransaction.CommRef);
			}
			catch (Exception ex)
			{
				LogErrorEvent("ProcessActionTransactionResponse - Error: " + ex.Message);
			}
		}

		/// <summary>
		/// Drives the topology scan. The InternalUpConnect reply starts discovery once the
		/// connection is up. Each ScanProgress reply either finishes the scan with an
		/// OnScanResponse or reports cycling progress. Replies with other subtypes, such as
		/// ScanNode, match no branch and are ignored.
		/// </summary>
		private void ProcessActionScanResponse(FTENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
		{
			LogInfoEvent("ProcessActionScanResponse - SubType: " + enipTransaction.SubType.ToString() + " State " + enipTransaction.State.ToString());

			//
			// **********************************************
			//        Scan Connection Response
			// **********************************************

			if (enipTransaction.SubType == ENIPTransactionSubType.InternalUpConnect)
			{
				// Success here means the status and identity checks of UpStreamOnConnectResponse
				// passed.
				if (enipTransaction.State != ENIPTransactionState.Success)
				{
					//
					// Failed to Start a Scan on the ENIP Target -  Up / Down Connection are Closed
					//
					LogErrorEvent("ProcessActionScanResponse - SendScanRequest Connection Failed.");
					// Clearing ScanBusy stops InstanceScanIntervalRefresh from polling a scan that
					// never started.
					eNIPChannel.ScanBusy = false;
					return;
				}
				//
				// Send the Request
				//

				string upCommRef = this.upCommRef;
				string invokeId = enipTransaction.InvokeID;

				// The connect transaction's InvokeID is the frame's scan invoke id, which
				// SendScanRequest carries on.
				if (!SendScanRequest(eNIPChannel, invokeId, upCommRef))
				{
					//
					// Failed to Start a Scan on the ENIP Target - SendScanRequest Failed
					//
					LogErrorEvent("InstanceScanRequest (" + channelName + ") - SendScanRequest Rejected .");
					eNIPChannel.ScanBusy = false;
					return;
				}
				LogErrorEvent("ProcessActionScanResponse - Setting ScanBusy True.");
				// Keeping ScanBusy true lets the interval refresh keep sending progress requests.
				eNIPChannel.ScanBusy = true;
				return;
			}
			//
			// **********************************************
			//        Scan Progress Response
			// **********************************************
			//
			if (enipTransaction.SubType == ENIPTransactionSubType.ScanProgress)
			{
				// Set before the checks, so a failed or undecodable progress reply does not end
				// the scan. The next interval refresh simply asks again.
				eNIPChannel.ScanBusy = true; // Set this true to make scans continue
				//
				// If the status was not okResponse,
				// CustomExchange Failed.
				//
				// Try Again
				//
				if (enipTransaction.State != ENIPTransactionState.Success)
				{
					LogErrorEvent("ProcessActionScanResponse - SendProgressRequest CustomExchange Failed.");
					return;
				}

				//
				// If the response is bad
				//
				PALinkObjects.PALinkDPV1DiscoveredList scanResponse = new PALinkObjects.PALinkDPV1DiscoveredList();
				// ResponseData is still the empty array when the reply failed to decode upstream,
				// but that case returned above because the state was not Success.
				scanResponse.RawData = enipTransaction.ResponseData;

				if (!scanResponse.Decode())
				{
					//
					// If the response is bad,Try Again
					//
					LogErrorEvent("ProcessActionScanResponse - SendProgressRequest Invalid Response Failed.");
					return;
				}

				// Any status other than AnotherCommandBusy or Successful keeps the text from
				// GetDPStatusString, which is never "Done", so the scan continues.
				discoveredNodeStatus = ProfibusHelper.GetDPStatusString(scanResponse.Status);
				if (scanResponse.Status == (byte)PSPXMDPStatus.AnotherCommandBusy)
				{
					discoveredNodeStatus = "Busy";
				}
				if (scanResponse.Status == (byte)PSPXMDPStatus.Successful)
				{
					discoveredNodeStatus = "Done";
				}
				LogInfoEvent("UpdateDiscoveredList - Status: " + discoveredNodeStatus + "  NodeCount: " + scanResponse.Devices.Count.ToString());

				//
				// if the response is still in progress
				//
				if (discoveredNodeStatus == "Done")
				{
					//
					// Scanning Complete
					//
					eNIPChannel.ScanBusy = false;
					// ScanBusy false makes later interval refreshes exit without sending.
					eNIPChannel.ScanComplete = true;
					//
					// Report 100% Complete
					//
					LogInfoEvent("InstanceScanIntervalRefresh Scan Complete");
					this.SendOnProgress("Toplogy Scan", 100, false);
					string response = BuildScanResult(scanResponse);
					LogXML("InstanceScanIntervalRefresh - Sending  OnScanResponse - InvokeID = " + eNIPChannel.ScanInvokeId, response);
					// The result goes to the invoke id saved when the scan started, not to this
					// transaction's id.
					this.SendOnScanResponse(eNIPChannel.ScanInvokeId, response);

				}
				else
				{
					// The counter cycles 1 to 9. For example, after 9 the next reply sets it to 1,
					// so progress runs 10, 20 … 90, then back to 10.
					scanProgressCounter++;
					if (scanProgressCounter > 9)
					{
						scanProgressCounter = 1;
					}

					// With the counter in 1 to 9 this yields 10 to 90. The clamps keep the short
					// within 0 to 100.
					Int32 progress = scanProgressCounter * 10;
					if (progress < 0)
					{
						progress = 0;
					}
					if (progress > 100)
					{
						progress = 100;
					}
					short pgs = (short)progress;

					this.SendOnProgress("Toplogy Scan", pgs, true);

				}
			}
		}

		/// <summary>
		/// Handles the DTM's own requests: the internal upstream connect and three status reads.
		/// Each one does nothing beyond logging when the transaction failed.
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
				// upConnectionOpen is already set by UpStreamOnConnectResponse when the identity
				// matched, so this assignment repeats it.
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
				if (paLinkObjectGeneralStatus == null)
				{
					paLinkObjectGeneralStatus = new PALinkObjects.PALinkObjectGeneralStatus();
				}
				// The object is decoded in place. The public property returns the same instance,
				// so callers see the new values once Decode succeeds.
				paLinkObjectGeneralStatus.RawData = enipTransaction.ResponseData;
				if (!paLinkObjectGeneralStatus.Decode())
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
				// Created on first success, so PCDObjectGeneralStatus stays null until then.
				if (pCDObjectGeneralStatus == null)
				{
					pCDObjectGeneralStatus = new PALinkObjects.PCDObjectGeneralStatus();
				}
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
				// Created on first success, so PALinkObjectBusStatistics stays null until then.
				if (paLinkObjectBusStatistics == null)
				{
					paLinkObjectBusStatistics = new PALinkObjects.PALinkObjectPAStatistics();
				}
				paLinkObjectBusStatistics.RawData = enipTransaction.ResponseData;
				if (!paLinkObjectBusStatistics.Decode())
				{
					LogErrorEvent("ProcessActionInternalResponse - Bus Status Decode Failed");
				}
				return;
			}
		}
		/// <summary>
		/// Tells the child owning the client to abort the given CommRef. A null client is only
		/// logged.
		/// </summary>
		private void SendAbort(ENIPClient client, string commRef)
		{
			LogInfoEvent("SendAbort - Sending Abort to commRef " + commRef);
			if (client != null)
			{
				// Uses the callback stored when the child connected.
				client.CallBack.OnAbort(commRef);
			}
			else
			{
				LogInfoEvent("SendAbort - Client is null");
			}

		}

		/// <summary>
		/// Opens the upstream connection for the DTM itself. The reply is handled by
		/// ProcessActionInternalResponse, not by any child.
		/// </summary>
		public bool InternalRequestUpConnection()
		{
			LogInfoEvent("InternalRequestUpConnection ==> Up Connection Request");

			ENIPTransaction enipTransaction = new ENIPTransaction();
			// The channel name and ids here are fixed markers. The InternalObjects route
			// handles the result before any channel lookup.
			enipTransaction.ChannelName = "Internal";
			enipTransaction.InvokeID = "999";
			enipTransaction.CommRef = "999";
			enipTransaction.ResponseAction = ENIPResponseAction.InternalObjects;
			enipTransaction.SubType = ENIPTransactionSubType.InternalUpConnect;
			// Returns the send result. Whether the connection actually opened is known only when
			// the reply arrives.
			bool result = UpStreamConnectRequest(enipTransaction);
			if (!result)
			{
				LogInfoEvent("InternalRequestUpConnection - Failed - UpStreamConnectRequest Failed");
				return (false);
			}
			return (result);
		}

		/// <summary>
		/// Queues a single-attribute read of class 1074 instance 1 attribute 1. It fails when the
		/// connection is closed, and the reply refreshes PALinkObjectGeneralStatus.
		/// </summary>
		public bool RequestPALinkGeneralStatusUpdate()
		{
			ENIPTransaction enipTransaction = new ENIPTransaction();
			//
			// ENIP Fields
			//
			enipTransaction.ResponseAction = ENIPResponseAction.InternalObjects;
			enipTransaction.SubType = ENIPTransactionSubType.GeneralStatus;
			// The request carries no channel name. Its InternalObjects action is handled before
			// any channel lookup in both response paths.
			enipTransaction.Service = (byte)LORBETO.CIP.CIPServiceCodes.GetAttributeSingle;
			enipTransaction.ClassId = 1074;
			enipTransaction.InstanceId = 1;
			enipTransaction.AttributeId = 1;
			//
			// CIP Formated Data
			//
			enipTransaction.RequestData = new Byte[0];
			// The empty request data is sent as is.
			return (UpAddTransaction(enipTransaction));
		}
		/// <summary>
		/// Same pattern as the general status read, on attribute 7. The reply refreshes
		/// PALinkObjectBusStatistics.
		/// </summary>
		public bool RequestPALinkBusStatusUpdate()
		{
			ENIPTransaction enipTransaction = new ENIPTransaction();
			//
			// ENIP Fields
			//
			enipTransaction.ResponseAction = ENIPResponseAction.InternalObjects;
			enipTransaction.SubType = ENIPTransactionSubType.BusStatus;
			enipTransaction.Service = (byte)LORBETO.CIP.CIPServiceCodes.GetAttributeSingle;
			enipTransaction.ClassId = 1074;
			enipTransaction.InstanceId = 1;
			enipTransaction.AttributeId = 7;
			//
			// CIP Formated Data
			//
			enipTransaction.RequestData = new Byte[0];
			return (UpAddTransaction(enipTransaction));
		}

		/// <summary>
		/// Same pattern, but reads class 1028 instance 1 attribute 1. The reply refreshes
		/// PCDObjectGeneralStatus.
		/// </summary>
		public bool RequestPALinkPCDStatusUpdate()
		{
			ENIPTransaction enipTransaction = new ENIPTransaction();
			//
			// ENIP Fields
			//
			enipTransaction.ResponseAction = ENIPResponseAction.InternalObjects;
			enipTransaction.SubType = ENIPTransactionSubType.PCDStatus;
			enipTransaction.Service = (byte)LORBETO.CIP.CIPServiceCodes.GetAttributeSingle;
			enipTransaction.ClassId = 1028;
			enipTransaction.InstanceId = 1;
			enipTransaction.AttributeId = 1;
			//
			// CIP Formated Data
			//
			enipTransaction.RequestData = new Byte[0];
			return (UpAddTransaction(enipTransaction));
		}

		/// <summary>
		/// Handles a child's disconnect. It queues a Class 2 abort for the client, answers the
		/// child at once without waiting for the abort reply, and removes the client. Later frames
		/// with that CommRef are then rejected.
		/// </summary>
		public override bool InstanceDisconnectRequest(string channelName, string invokeId, string fieldbusFrame)
		{
			LogInfoEvent("InstanceDisconnectRequest. invokeId = " + invokeId);
			LogXML("InstanceDisconnectRequest", fieldbusFrame);
			FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
			if (eNIPChannel == null)
			{
				LogErrorEvent("InstanceDisconnectRequest (" + channelName + ") - ENIP Channel NULL");
				return (false);
			}
			string commRef = "";
			Byte busAddress = 0;
			Byte slotNumber = 0;
			// The decoded slot, bus address and CommRef are echoed in the disconnect response.
			if (!ProfibusHelper.DecodeProfibusDisconnectRequestXML(fieldbusFrame, out busAddress, out slotNumber, out commRef))
			{
				LogErrorEvent("InstanceDisconnectRequest Invalid");
				return (false);
			}
			// An unknown CommRef returns false before any abort is sent or the child is answered.
			ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(commRef);
			if (eNIPClient == null)
			{
				LogErrorEvent("InstanceDisconnectRequest (" + channelName + ") - No ENIPClient matching CommRef - " + commRef);
				return (false);
			}
			//
			// Send Class 2 Abort Before Completing the Disconnect to Origin Device
			//
			SendClass2Abort(eNIPChannel, eNIPClient, invokeId, upCommRef);

			string response = ProfibusHelper.EncodeProfibusDPV1DisconnectResponse(commRef, slotNumber, busAddress); // Using ENIP CommRef not Up CommRef to return response
			LogXML("InstanceDisconnectRequest. Calling OnDisconnectResponse ", response);
			// Sent before the client is removed, while its callback is still reachable through
			// eNIPClient.
			eNIPClient.CallBack.OnDisconnectResponse(invokeId, response);
			LogInfoEvent("InstanceDisconnectRequest. Removing ENIP Client");
			// Removing the client means any late replies that look it up by CommRef are dropped.
			eNIPChannel.ClientList.Remove(eNIPClient);
			LogInfoEvent("InstanceDisconnectRequest. Returning True");
			return (true);
		}
		/// <summary>
		/// Passes the CommRef decoded from the child's abort frame to the channel, which handles
		/// the abort. The decode result is not checked.
		/// </summary>
		public override void InstanceAbort(string channelName, string fieldbusFrame)
		{
			LogInfoEvent("InstanceAbort channelName: " + channelName);
			FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
			if (eNIPChannel == null)
			{
				LogErrorEvent("InstanceAbort. ENIPChannel NULL");
				return;
			}
			string commRef; ProfibusHelper.DecodeProfibusDPV1Abort(fieldbusFrame, out commRef);
			LogInfoEvent("Abort  - commRef = " + commRef);
			eNIPChannel.AbortCommRef(commRef);

		}

		/// <summary>
		/// Returns an FDT protocols document with two bus categories: the EtherNet/IP category
		/// marked required and the DP/V1 category marked supported. The channelName argument is not
		/// used.
		/// </summary>
		public override string InstanceGetSupportedProtocols(string channelName)
		{

			XNamespace fdtProtocols = @"x-schema:DTMProtocolsSchema.xml";
			XNamespace fdtXmlns = @"x-schema:FDTDataTypesSchema.xml";

			// The root is in the protocols namespace and declares the data-types namespace under
			// the fdt prefix used by the child elements.
			XElement root = new XElement(fdtProtocols + "FDT", new XAttribute(XNamespace.Xmlns + "fdt", fdtXmlns.NamespaceName));

			XElement contentBusCategories = new XElement(fdtXmlns + "BusCategories");

			//
			// DTM Supports EtherNetIP (ENIP) - Required
			//
			XElement supportedProtocolENIP = new XElement(fdtXmlns + "BusCategory",
				new XAttribute("busCategory", parentProtocolGUIDENIP),
				new XAttribute("busCategoryName", "EtherNet_IP"));

			// "required" marks EtherNet/IP as the bus this DTM needs from its parent.
			XElement supportedTypeENIP = new XElement(fdtXmlns + "CommunicationTypeEntry",
				new XAttribute("communicationType", "required"));

			supportedProtocolENIP.Add(supportedTypeENIP);
			//
			// DTM Supports Profibus DP/V1  - Supported
			//
			XElement supportedProtocolDPV1 = new XElement(fdtXmlns + "BusCategory",
				new XAttribute("busCategory", childProtocolGUIDDPV1),
				new XAttribute("busCategoryName", "Profibus DP/V1"));

			// "supported" marks DP/V1 as the bus this DTM offers to children.
			XElement supportedTypeDPV1 = new XElement(fdtXmlns + "CommunicationTypeEntry",
				new XAttribute("communicationType", "supported"));

			supportedProtocolDPV1.Add(supportedTypeDPV1);
			//
			// Add Busses to Container
			//
			contentBusCategories.Add(supportedProtocolENIP);
			contentBusCategories.Add(supportedProtocolDPV1);
			//
			// Add Bus Container to Root Element
			//
			root.Add(contentBusCategories);


			// Serialized through XMLHelper, as every XML builder in this class is.
			return (XMLHelper.ConvertXMLElementToString(root));
		}

		/// <summary>
		/// Reports the channel's tag and id from the parameter items seeded in ConfigureDTM and
		/// updated by InstanceSetChannelParameters. The parameterPath and protocolId arguments are
		/// not used.
		/// </summary>
		public override string InstanceGetChannelParameters(string channelName, string parameterPath, string protocolId)
		{
			LogInfoEvent("GetChannelParameters - Channel: " + channelName);

			String channelTag = this.DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelTag");
			String channelId = this.DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelId");

			XNamespace xnamespace = @"x-schema:FDTBasicChannelParameterSchema.xml";
			XNamespace fdtXmlns = @"x-schema:FDTDataTypesSchema.xml";

			XElement root = new XElement(xnamespace + "FDT", new XAttribute(XNamespace.Xmlns + "fdt", fdtXmlns.NamespaceName));

			XElement contentType = new XElement("FDTChannelType");
			XElement contentTypeInformation = new XElement(fdtXmlns + "VersionInformation", new XAttribute("name", ""));
			contentType.Add(contentTypeInformation);

			// Only tag and id are reported, as fdt-namespaced attributes of FDTBasicChannel.
			XElement contentBasicChannel = new XElement("FDTBasicChannel",
				new XAttribute(fdtXmlns + "tag", channelTag),
				new XAttribute(fdtXmlns + "id", channelId)
				);
			root.Add(contentType);
			root.Add(contentBasicChannel);

			return (XMLHelper.ConvertXMLElementToString(root));
		}

		/// <summary>
		/// Accepts channel XML only when its FDTBasicChannel fdt:id equals the stored channel id.
		/// Then it optionally updates the stored tag. A null or empty document, a missing id or a
		/// mismatched id returns false and changes nothing.
		/// </summary>
		public override bool InstanceSetChannelParameters(string channelName, string parameterPath, string protocolId, string xmlDocument)
		{
			LogInfoEvent("SetChannelParameters  - Channel: " + channelName);
			LogXML("SetChannelParameters Received XML - Channel: " + channelName, xmlDocument);


			String channelTag = this.DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelTag");
			String channelId = this.DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelId");

			LogInfoEvent("Parameters : ChannelTag = " + channelTag + "  ChannelId = " + channelId);
			

			if (String.IsNullOrEmpty(xmlDocument))
			{
				return (false);
			}

			string idString;
			// The tag is read afterwards into the same idString variable, so the id comparison
			// must stay before that read.
			if (!XMLHelper.GetAttributeValueFromXml(xmlDocument, "FDTBasicChannel", "fdt:id", out idString))
			{
				LogInfoEvent("SetChannelParameters - Error - No FDTBasicChannel ID");
				return (false);
			}
			// A mismatched id is also reported to the frame through LogErrorMessageToFrame.
			if (idString != channelId)
			{
				LogInfoEvent("SetChannelParameters - Error - Invalid ID");
				String strError = "Invalid SetChannelParameters";
				this.LogErrorMessageToFrame(strError);
				return (false);
			}

			// A missing tag attribute is not an error. The stored tag is simply kept.
			if (XMLHelper.GetAttributeValueFromXml(xmlDocument, "FDTBasicChannel", "fdt:tag", out idString))
			{
				channelTag = idString;
				this.DTMDeviceConfig.SetParameterItemValue(channelName + "_ChannelTag", channelTag);
			}
			// Reached on every accepted document, whether or not the tag changed.
			this.SetPersistenceFlag(false);
			return (true);
		}

		/// <summary>
		/// Accepts a child only if its info string contains the DP/V1 protocol GUID anywhere. The
		/// DP/V0 flag is fixed at false, so it never admits a child on its own.
		/// </summary>
		public override bool InstanceValidateAddChild(string channelName, string strChildInfo)
		{
			bool validProtocolDPV0 = false;
			//
			// Only allowed higher level device
			//
			bool validProtocolDPV1 = strChildInfo.IndexOf(childProtocolGUIDDPV1) > -1;

			LogInfoEvent("ValidateAddChild ProtocolMatchDPV0 = " + validProtocolDPV0.ToString() + "  ProtocolMatchDPV1 = " + validProtocolDPV1.ToString());
			return (validProtocolDPV0 || validProtocolDPV1);
		}

		/// <summary>
		/// Rewrites a new child's parameter XML. The root is marked validModified, and the
		/// MasterSlaveBus busAddress attribute is set to the given slave address. It returns true
		/// only when that attribute exists. Otherwise it returns the input unchanged and false.
		/// </summary>
		public override bool InstanceUpdateChildParameters(string parameters, Byte slaveAddress, out string parametersUpdate)
		{
			XNamespace fdtParameterSchema = @"x-schema:DTMParameterSchema.xml";
			XNamespace fdtXmlns = @"x-schema:FDTDataTypesSchema.xml";
			//
			// Fixup Parameters for New Child DTM
			//

			XDocument document = XDocument.Parse(parameters);

			// The first descendant of a parsed document is its root element, which is also what
			// gets serialized on success.
			XElement deviceRootElement = document.Descendants().FirstOrDefault();
			if (deviceRootElement != null)
			{
				deviceRootElement.SetAttributeValue(fdtXmlns + "dataSetState", "validModified");
			}

			//
			// Update Slave Address
			//
			XElement slaveAdressElement = document.Descendants(fdtParameterSchema + "MasterSlaveBus").Select(elD => elD).FirstOrDefault();
			// The element is looked up by local name in the DTM parameter schema namespace. An
			// element in another namespace is not found.
			if (slaveAdressElement != null)
			{
				if (slaveAdressElement.Attribute("busAddress") != null)
				{
					slaveAdressElement.SetAttributeValue("busAddress", slaveAddress.ToString());
					// For example, slaveAddress 5 sets busAddress="5". The output is the whole
					// root element, so the dataSetState change set above is kept as well.
					parametersUpdate = XMLHelper.ConvertXMLElementToString(deviceRootElement);
					return (true);
				}
				else
				{
					parametersUpdate = parameters;
					return (false);
				}
			}
			// No MasterSlaveBus element: the dataSetState change is discarded because the original
			// string is returned.
			parametersUpdate = parameters;
			return (false);
		}
		/// <summary>
		/// Before the upstream interface is released, sends a Class 2 abort for every active client
		/// while the connection is open, then releases the communication object. The DTM is marked
		/// offline and the connection closed even when no aborts were sent.
		/// </summary>
		public override bool InstancePrepareToReleaseCommunication()
		{

			LogInfoEvent("InstancePrepareToReleaseCommunication");
			//
			// Send a Class 2 Abort - If Needed
			//
			foreach (FTENIPChannel eNIPChannel in eNIPComm.ENIPChannelList)
			{
				if (upConnectionOpen) // FTENIPChannel.Connected is never set: the up connection is this DTM's own
				{
					//
					// Send Class 2 Abort for each connected device
					//
					foreach (ENIPClient eNIPClient in eNIPChannel.ClientList)
					{
						// Only clients whose Class 2 initiate succeeded are aborted.
						// SendClass2Abort clears the flag, so a second call does not repeat the
						// abort.
						if (eNIPClient.Class2Active == true)
						{
							string strInvokeId = Guid.NewGuid().ToString();
							SendClass2Abort(eNIPChannel, eNIPClient, strInvokeId, upCommRef);
						}
					}
				}
			}

			// The aborts above are sent before this release call.
			eNIPComm.PrepareToReleaseCommunication();
			LogInfoEvent("InstancePrepareToReleaseCommunication - SetOnlineFlag(false)");
			//
			// This prevents Disabling Non-Online DTM's when the Comm Interface Closes
			//
			this.SetOnlineFlag(false);
			// Cleared last, so every UpAddTransaction above still sees an open connection.
			upConnectionOpen = false;
			return (true);
		}
		/// <summary>
		/// Releases and drops the communication object. After this, only
		/// InstanceGetCIPAttributeSingle checks eNIPComm for null, so this must be the last call on
		/// the instance.
		/// </summary>
		public override bool InstancePrepareToRelease()
		{
			LogInfoEvent("InstancePrepareToRelease");
			eNIPComm.PrepareToRelease();
			eNIPComm = null;
			return (true);

		}

		/// <summary>
		/// Starts a topology scan of nodes 1 to 125. If the upstream connection is closed, it only
		/// sends a connect, and ProcessActionScanResponse sends the discovery start when the
		/// connect reply arrives. A scan already running on the channel is refused.
		/// </summary>
		public override bool InstanceScanRequest(string channelName, string invokeId, string request)
		{
			LogInfoEvent("InstanceScanRequest - Start");
			LogXML("InstanceScanRequest", request);
			FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
			if (eNIPChannel == null)
			{
				LogErrorEvent("InstanceScanRequest (" + channelName + ") - ENIP Channel NULL"); 
				return (false);
			}
			//
			// May get a HW Config Scan Request before Device is Live (Not Connected) to Down(Bus) Device - Requesting a Scan will fail.
			//
			if (eNIPChannel.ScanBusy == true)
			{
				// Only one scan per channel. ScanBusy is cleared by completion, by cancel, or by
				// any failure to start.
				LogErrorEvent("InstanceScanRequest (" + channelName + ") - Scan Already Busy - Fail.");
				return (false);
			}
			//
			// Initialize Crtical Scan State
			//
			eNIPChannel.ScanInvokeId = invokeId;
			// Start and end nodes are sent as the two data bytes of both the discovery start and
			// the progress request.
			eNIPChannel.ScanStartNode = 0x01;
			eNIPChannel.ScanEndNode = 125;
			eNIPChannel.ScanCurrentNode = eNIPChannel.ScanStartNode; //@ STart Scan
			eNIPChannel.ScanBusy = true;
			eNIPChannel.ScanComplete = false;
			// Restarts the pseudo-progress cycle so the first progress report is 10.
			scanProgressCounter = 0;
			//
			// Clear List - Start Empty List
			//
			eNIPChannel.ScanDeviceList.Clear();


			// Without an up connection, only a connect is sent here. The scan start itself is
			// issued from ProcessActionScanResponse once the InternalUpConnect result arrives.
			if (UpConnectionOpen == false)
			{
				// The scan's connect goes through a client at slave address 0, created or reused
				// for this channel, with a fresh CommRef.
				LogInfoEvent("InstanceScanRequest - " + channelName + " ==> Requires Up Connection Request");

				Byte busAddress = 0;
				//
				// Create a new managed ENIP Client
				//
				ENIPClient eNIPClient = eNIPChannel.GetClientFromSlaveAddress(busAddress);
				if (eNIPClient == null)
				{
					eNIPClient = new ENIPClient();
					eNIPChannel.ClientList.Add(eNIPClient);
				}
				eNIPClient.CommRef = Guid.NewGuid().ToString();

				ENIPTransaction enipTransaction = new ENIPTransaction();
				enipTransaction.ChannelName = channelName;
				enipTransaction.InvokeID = invokeId;
				enipTransaction.CommRef = eNIPClient.CommRef;
				// ScanResponse with InternalUpConnect sends the connect reply to the scan handler,
				// which then calls SendScanRequest.
				enipTransaction.ResponseAction = ENIPResponseAction.ScanResponse;
				enipTransaction.SubType = ENIPTransactionSubType.InternalUpConnect;
				
				
				bool result = UpStreamConnectRequest(enipTransaction);
				
				
				if (!result)
				{
					LogInfoEvent("InstanceScanRequest - " + channelName + " Failed - UpStreamConnectRequest Failed");
					// A refused connect leaves no scan running, so the next scan request is
					// accepted.
					eNIPChannel.ScanBusy = false;
					return (false);
				}
				LogInfoEvent("InstanceScanRequest - " + channelName + " - Returning True");
				return (result);
			}

			//
			// Connection Established
			//
			string upCommRef = this.upCommRef;


			// With the connection open, discovery starts right away on the stored upCommRef.
			if (!SendScanRequest(eNIPChannel, invokeId, upCommRef))
			{
				//
				// Failed to Start a Scan on the ENIP Target - SendScanRequest Failed
				//
				LogErrorEvent("InstanceScanRequest (" + channelName + ") - SendScanRequest Rejected .");
				// The channel's scan state stays reset, but ScanBusy is cleared so a new scan can
				// be requested.
				eNIPChannel.ScanBusy = false;
				return (false);
			}
			LogInfoEvent("InstanceScanRequest - " + channelName + " - Returning True");
			return (true);

			
		}
		/// <summary>
		/// Drops the channel's outstanding scan transactions and clears both scan flags.
		/// InstanceScanIntervalRefresh then stops polling, and a new scan request is accepted.
		/// </summary>
		public override bool InstanceScanCancelAction(string channelName, string invokeId)
		{
			LogInfoEvent("InstanceScanCancelAction (" + channelName + ")");
			FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
			if (eNIPChannel == null)
			{
				LogErrorEvent("InstanceScanCancelAction (" + channelName + ") - ENIP Channel NULL");
				return (false);
			}
			//
			// Stop Outstanding Transactions - Another will be started by Progress Interval
			//
			eNIPChannel.RemoveAllScanTransactions();
			eNIPChannel.ScanBusy = false;
			eNIPChannel.ScanComplete = false;
			return (true);
		}
		/// <summary>
		/// Called periodically while a scan runs. Each call queues one GetDiscoveredList request,
		/// whose reply goes to the ScanProgress branch of ProcessActionScanResponse.
		/// </summary>
		public override  void InstanceScanIntervalRefresh(string channelName)
		{
			LogInfoEvent("InstanceScanIntervalRefresh");

			FTENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
			if (eNIPChannel == null)
			{
				LogErrorEvent("InstanceScanIntervalRefresh (" + channelName + ") - ENIP Channel NULL");
				return;
			}
			//
			// May get a HW Config Scan Request before Device is Live (Not Connected) to Down(Bus) Device - Requesting a Scan will fail.
			//
			if (eNIPChannel.ScanBusy == false)
			{
				// Once a scan finishes, is cancelled or fails to start, refresh calls end here
				// without sending.
				LogErrorEvent("InstanceScanIntervalRefresh (" + channelName + ") - Scan not busy - Exiting.");
				return;
			}
			//
			// Connection Established
			//
			string upCommRef = this.upCommRef;
			// The saved scan invoke id is passed on so the final OnScanResponse answers the
			// original scan request.
			SendScanProgressRequest(eNIPChannel, eNIPChannel.ScanInvokeId, upCommRef);
		}

		/// <summary>
		/// Delegates to the communication object. It returns false instead of failing after
		/// InstancePrepareToRelease has cleared eNIPComm.
		/// </summary>
		public override bool InstanceGetCIPAttributeSingle(UInt16 classID, UInt16 instanceID, UInt16 attributeID, ref Byte[] response)
		{
			if (eNIPComm == null)
			{
				return (false);
			}
			return (eNIPComm.GetCIPAttributeSingle(classID, instanceID, attributeID, ref response));
		}

		/// <summary>
		/// Queues the discovery start for the channel's node range. It resets the scan tick counter
		/// and starts the channel timer before queuing, so both happen even when the queue call
		/// fails.
		/// </summary>
		private bool SendScanRequest(FTENIPChannel eNIPChannel, string invokeId, string commRef)
		{
			LogInfoEvent("SendScanRequest (" + eNIPChannel.ChannelName + ") - Node : " + eNIPChannel.ScanCurrentNode.ToString());
			scanElapsedTicks = 0;
			// Two bytes: start node then end node. For a default scan these are 1 and 125.
			Byte[] data = new Byte[2];
			data[0] = eNIPChannel.ScanStartNode;
			data[1] = eNIPChannel.ScanEndNode;

			ENIPTransaction enipTransaction = new ENIPTransaction();

			enipTransaction.ResponseAction = ENIPResponseAction.ScanResponse;
			enipTransaction.SubType = ENIPTransactionSubType.ScanNode;
			enipTransaction.ChannelName = eNIPChannel.ChannelName;
			enipTransaction.InvokeID = invokeId;
			enipTransaction.CommRef = commRef;
			enipTransaction.Tag = "";
			enipTransaction.SlaveAddress = 0x00;
			enipTransaction.Service = (byte)PALinkObjects.PALinkCIPServices.StartDiscovery;
			enipTransaction.ClassId = 1074;
			enipTransaction.InstanceId = 1;
			enipTransaction.AttributeId = 0;
			enipTransaction.RequestData = data;
			// Started before UpAddTransaction, whatever that call returns.
			eNIPChannel.StartTimer();
			//
			// Send the Request Onwards
			//

			LogXML("SendScanRequest - (" + eNIPChannel.ChannelName + ")", enipTransaction.GetDebugString());

			return (UpAddTransaction(enipTransaction));
		}

		/// <summary>
		/// Queues a discovered-list read with the same two node bytes. Its ScanProgress subtype
		/// sends the reply to the progress branch of ProcessActionScanResponse.
		/// </summary>
		private bool SendScanProgressRequest(FTENIPChannel eNIPChannel, string invokeId, string commRef)
		{
			LogInfoEvent("SendScanPrgressRequest (" + eNIPChannel.ChannelName + ")");
			// Each poll also counts as a fresh scan for FreshlyScanned.
			scanElapsedTicks = 0;
			Byte[] data = new Byte[2];
			data[0] = eNIPChannel.ScanStartNode;
			data[1] = eNIPChannel.ScanEndNode;

			ENIPTransaction enipTransaction = new ENIPTransaction();

			enipTransaction.ResponseAction = ENIPResponseAction.ScanResponse;
			enipTransaction.SubType = ENIPTransactionSubType.ScanProgress;
			enipTransaction.ChannelName = eNIPChannel.ChannelName;
			enipTransaction.InvokeID = invokeId;
			enipTransaction.CommRef = commRef;
			enipTransaction.Tag = "";
			enipTransaction.SlaveAddress = 0x00;
			enipTransaction.Service = (byte)PALinkObjects.PALinkCIPServices.GetDiscoveredList;
			enipTransaction.ClassId = 1074;
			enipTransaction.InstanceId = 1;
			enipTransaction.AttributeId = 0;
			enipTransaction.RequestData = data;
			//
			// Send the Request Onwards
			//
			LogXML("SendScanProgressRequest - (" + eNIPChannel.ChannelName + ")" , enipTransaction.GetDebugString());

			return (UpAddTransaction(enipTransaction));
		}

		/// <summary>
		/// Builds the TopologyScan document with one ProfibusDevice element per discovered item,
		/// giving its station address and ident. A null device list yields an empty TopologyScan
		/// root.
		/// </summary>
		private string BuildScanResult(PALinkObjects.PALinkDPV1DiscoveredList discoveredList)
		{
			XNamespace fdtTopologyScan = @"x-schema:DTMTopologyScanSchema.xml";
			XNamespace fdtXmlns = @"x-schema:FDTDataTypesSchema.xml";
			XNamespace fdtProfiDevice = @"x-schema:DTMProfibusDeviceSchema.xml";

			XElement root = new XElement(fdtTopologyScan + "TopologyScan",
				new XAttribute(XNamespace.Xmlns + "fdt", fdtXmlns.NamespaceName),
				new XAttribute(XNamespace.Xmlns + "fdtprofidevice", fdtProfiDevice.NamespaceName)
				);
			if (discoveredList.Devices != null)
			{
				foreach (PALinkObjects.PALinkDPV1DiscoveredItem pALinkDiscoveredItem in discoveredList.Devices)
				{
					// For example, an item with station address 4 and ident 0x1234 becomes
					// busAddress="4" and deviceTypeId="4660", because the ident is written with
					// ToString in decimal.
					XElement nodeItem = new XElement(fdtProfiDevice + "ProfibusDevice",
						new XAttribute("busAddress", pALinkDiscoveredItem.StationAddress.ToString()),
						new XAttribute(fdtXmlns + "deviceTypeId", pALinkDiscoveredItem.Ident.ToString()));
					root.Add(nodeItem);
				}
			}

			return (XMLHelper.ConvertXMLElementToString(root));
		}

		/// <summary>
		/// Queues a Class 2 abort carrying the client's stored ConnectionReference. Class2Active is
		/// cleared before queuing, so the client counts as inactive even if the queue call fails.
		/// The method returns true in every case.
		/// </summary>
		private bool SendClass2Abort(FTENIPChannel eNIPChannel, ENIPClient eNIPClient, string invokeId, string commRef)
		{
			LogInfoEvent("SendClass2Abort - (" + eNIPChannel.ChannelName + ") Slave " + eNIPClient.SlaveAddress);
			//
			// Build a CIP Abort Class 2
			//
			PALinkObjects.PALinkDPV1Class2AbortRequest abortRequest = new PALinkObjects.PALinkDPV1Class2AbortRequest();
			abortRequest.ConnectionReference = eNIPClient.ConnectionReference;
			abortRequest.Subnet = 0x00;
			abortRequest.InstanceReasonCode = (byte)PALinkObjects.Class2AbortReasonsCodes.PC_ABORTED_V1;
			abortRequest.Encode();

			// Cleared before sending, so InstancePrepareToReleaseCommunication skips this client
			// afterwards.
			eNIPClient.Class2Active = false;
			//
			// ENIP Transaction
			//
			ENIPTransaction enipTransaction = new ENIPTransaction();
			// The abort reuses the scan/ScanNode routing. ProcessActionScanResponse has no
			// ScanNode branch, so the response to the abort is dropped without a callback to any
			// child.
			enipTransaction.ResponseAction = ENIPResponseAction.ScanResponse;
			enipTransaction.SubType = ENIPTransactionSubType.ScanNode;
			enipTransaction.ChannelName = eNIPChannel.ChannelName;
			enipTransaction.InvokeID = invokeId;
			enipTransaction.CommRef = commRef;
			enipTransaction.Tag = "";
			enipTransaction.SlaveAddress = 0x00;
			enipTransaction.Service = (byte)PALinkObjects.PALinkCIPServices.DPV1Class2Abort;
			enipTransaction.ClassId = 1074;
			enipTransaction.InstanceId = 0x0001;
			enipTransaction.AttributeId = 0x00;
			enipTransaction.RequestData = abortRequest.RawData;

			// Fails silently when the upstream connection is closed, since the result is ignored.
			UpAddTransaction(enipTransaction);
			return (true);
		}


		/// <summary>
		/// Builds a DP/V0 ConnectResponse document in the DP/V0 communication namespace, with bus
		/// address, communication reference and error code as attributes.
		/// </summary>
		private String BuildDPV0ConnectionResponse(Byte busAddress, String errorCode, string commRef)
		{
			XNamespace fdtXmlns = @"x-schema:FDTDataTypesSchema.xml";
			XNamespace fdtProfibusDPV0 = @"x-schema:FDTProfibusDPV0CommunicationSchema.xml";

			XElement root = new XElement(fdtProfibusDPV0 + "FDT", new XAttribute(XNamespace.Xmlns + "fdt", fdtXmlns.NamespaceName));

			XElement response = new XElement(fdtProfibusDPV0 + "ConnectResponse",
				new XAttribute("busAddress", busAddress),
				new XAttribute("communicationReference", commRef),
				new XAttribute("errorCode", errorCode));

			root.Add(response);
			return (XMLHelper.ConvertXMLElementToString(root));
		}
		
		
		/// <summary>
		/// Connects the communication object's main target and sets the online flag to match the
		/// result.
		/// </summary>
		private Boolean ConnectMain()
		{
			LogInfoEvent("ConnectMain");
			if (!eNIPComm.ConnectMain())
			{
				LogInfoEvent("ConnectMain - Main Target Connection Failed");
				this.SetOnlineFlag(false);
				return (false);
			}
			//
			// Main is Connected
			//
			this.SetOnlineFlag(true);
			return (true);
		}
		/// <summary>
		/// Disconnects the main target and always marks the DTM offline.
		/// </summary>
		private void DisconnectMain()
		{
			LogInfoEvent("DisconnectMain");
			eNIPComm.DisconnectMain();
			SetOnlineFlag(false);
		}

		/// <summary>
		/// Reads the live flag for one station from the last decoded general status. It returns
		/// false when the status or its live list is missing, or when the address is past the
		/// list's end. For example, with a list of 64 entries, address 64 returns false.
		/// </summary>
		private bool CheckMasterLiveListAlive(byte stationAddress)
		{
			LogInfoEvent("CheckMasterLiveListAlive stationAddress " + stationAddress.ToString());

			if (paLinkObjectGeneralStatus == null)
			{
				return false;
			}
			if (paLinkObjectGeneralStatus.SlavesLiveList == null)
			{
				return false;
			}
			if (paLinkObjectGeneralStatus.SlavesLiveList.Length <= stationAddress)
			{
				return false;
			}
			bool alive = paLinkObjectGeneralStatus.SlavesLiveList[stationAddress];

			LogInfoEvent("CheckMasterLiveListAlive stationAddress " + stationAddress.ToString() + " Live = " + alive.ToString());

			return (alive);
		}

		/// <summary>
		/// The logging helpers below pass the fixed class and instance names to LogCentral, so
		/// every entry from this DTM carries the same prefix.
		/// </summary>
		private void LogString(String parm, string value)
		{
			DTMUtilities.LogCentral.LogString(logClassName, logInstanceName, parm, value);
		}

		private void LogXML(String heading, XDocument xDocument)
		{
			DTMUtilities.LogCentral.LogXML(logClassName, logInstanceName, heading, xDocument);
		}
		private void LogXML(String heading, String xmlString)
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

		private void SaveStringToFile(String filename, string payload)
		{
		}
	}
}
