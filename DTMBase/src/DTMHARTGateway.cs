using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Timers;

using Jigfdt.Fdt100;

using Utilities;
using DTMUtilities;
using DTMBase.Interfaces;
using DTMBase.ENIP;

namespace DTMBase
{
    /// <summary>
    /// Class defining a device DTM
    /// </summary>
    public class DTMHARTGateway : DTMBase.DTM
    {
        /// <summary>
        /// Created only in ConfigureDTMCommsAndChannels, so that method must run before any
        /// Instance method that uses it. InstanceGetCIPAttributeSingle is the only one here that
        /// checks for null first.
        /// </summary>
        ENIPComm eNIPComm;
        // Logging
        private string logClassName;
        private string logInstanceName;
        /// <summary>
        /// Supports scanning
        /// </summary>
        private int scanElapsedTicks;
        /// <summary>
        /// Fires every 500 ms to advance scanElapsedTicks, so one tick is half a second.
        /// </summary>
        private System.Timers.Timer deviceTimer;
        /// <summary>
        /// Device image (none)
        /// </summary>
        public override System.Drawing.Image DeviceImage
        {
            get { return null; }
        }
        /// <summary>
        /// Vendor logo (none)
        /// </summary>
        public override System.Drawing.Image VendorLogo
        {
            get { return null; }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public DTMHARTGateway()
        {
            // The timer runs for the life of the object, starting in the constructor, whether or
            // not a scan is ever made.
            deviceTimer = new System.Timers.Timer();
            // __________________________________________________________________________________
            //
            // Logging
            // __________________________________________________________________________________
            //
            logClassName = "DTMHARTGateway";
            logInstanceName = "";
            // Starts at 99, above the 45-tick freshness limit, so FreshlyScanned reports false
            // until the first scan request resets the counter.
            scanElapsedTicks = 99;

            // 500 ms per tick. The 45-tick limit in FreshlyScanned is therefore 22.5 seconds after
            // the last scan request.
            deviceTimer.Interval = 500;
            deviceTimer.Elapsed += new ElapsedEventHandler(deviceTimerElapsed);
            deviceTimer.Enabled = true;
            LogInfoEvent("Creating DTM");
            // Created by its own class name (it has no ProgId), the gateway describes itself; a
            // derived DTM sets its own configuration and then calls ConfigureDTMCommsAndChannels.
            if (GetType() == typeof(DTMHARTGateway))
            {
                DTMDeviceConfig = new Components.DTMDeviceConfig { ShortName = "HART Gateway", LongName = "HART Gateway", ProductName = "HART-Gateway", Descriptor = "EtherNet/IP HART gateway", ChannelCount = 4, DTMFolder = @"Sydenex\DTM" };
                DTMDeviceConfig.AddFunction("Configuration", 0x34, "fdtConfiguration", "Sydenex.GatewayConfigurationUC", "04CF44DC-7FAA-466E-83A3-C35F38EA89C1", false, false);
                DTMDeviceConfig.AddFunction("Observe", 0x04, "fdtObserve", "Sydenex.HARTObserveUC", "2FF90A70-8016-46ED-BA6B-9895A061BCF2", true, false);
                ConfigureDTMCommsAndChannels();
            }
        }
        
        /// <summary>
        /// Load the LORBETO background
        /// </summary>
        public void ConfigureDTMCommsAndChannels()
        {
            // Set up bus
            LogInfoEvent("ConfigureDTMCommsAndChannels()");
            // The opening bracket before DateString is never closed in the logged text.
            LogInfoEvent("Product: " + DTMDeviceConfig.ProductName + "  Version: " + DTMDeviceConfig.VersionString + " (" + DTMDeviceConfig.DateString);
            // Communications
            // Set up the ENIP interface
            this.eNIPComm = new ENIP.ENIPComm(this);
            LogInfoEvent("eNIPComm = new ENIPComm(this)");
            // make a copy of "this", the DTM instance to pass on as IAPIntface
            IAPIntface api = this;
            // Set up the channels
            for (int channelIndex = 0; channelIndex < DTMDeviceConfig.ChannelCount; channelIndex++)
            {
                LogInfoEvent("New Channel");
                // Channel ids passed to DTMChannel start at 1, while the index given to
                // eNIPComm.AddChannel below starts at 0.
                DTMChannel newDTMChannel = new DTMChannel(channelIndex + 1, DTMDeviceConfig.DTMFolder, DTMDeviceConfig.LongName, DTMDeviceConfig.ShortName, api);
                LogInfoEvent("New Channel ID Allocated");
                // Marks every channel as carrying HART downstream, matching the single protocol
                // offered by InstanceGetSupportedProtocols.
                newDTMChannel.DownStreamProtocolId = "http://www.hartcomm.org";
                ChannelCollection.FdtChannels.Add(newDTMChannel);
                LogInfoEvent("Channel added to channel collection");
                // Registers the channel with the ENIP layer under the same name, so
                // GetChannelFromName can later find it from the channel name the host passes in.
                // The range 0..63 is the same node range InstanceScanRequest scans.
                eNIPComm.AddChannel(newDTMChannel.ChannelName, channelIndex, 0, 63);
                LogInfoEvent("Channel added to ENIP comm");
                // Creates the per-channel persisted keys "<channel>.SlaveAddress" and
                // "<channel>.LongAddress" that InstanceGetChannelParameters and
                // InstanceSetChannelParameters read and write.
                DTMDeviceConfig.AddParameterItem(newDTMChannel.ChannelName + ".SlaveAddress", newDTMChannel.ChannelName + ".SlaveAddress");
                DTMDeviceConfig.AddParameterItem(newDTMChannel.ChannelName + ".LongAddress", newDTMChannel.ChannelName + ".LongAddress");
                LogInfoEvent("Channel parameter items added");
            }
            LogInfoEvent("Finished setting up - total channels : " + ChannelCollection.FdtChannels.Count.ToString());
        }
        /// <summary>
        /// Runs on a thread-pool thread. scanElapsedTicks is also written from SendScanRequest and
        /// FreshlyScanned without a lock.
        /// </summary>
        private void deviceTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Capping at 30000 ticks (15000 s, or 250 minutes) keeps the counter from overflowing
            // while the DTM stays idle, and it stays well above 45.
            if (scanElapsedTicks < 30000)
                scanElapsedTicks++;
        }
        /// <summary>
        /// Handstop to check user scan timing
        /// </summary>
        /// <returns></returns>
        public override bool FreshlyScanned()
        {
            // The counter counts 500 ms ticks since the last SendScanRequest. For example, 20
            // ticks means 10 seconds ago.
            LogInfoEvent("FreshlyScanned() - last scan " + scanElapsedTicks.ToString() + " ticks ago");
            // A value under 45 ticks (22.5 s) counts as fresh. Pulling it back to 10 grants a
            // further 35 ticks (17.5 s) of freshness from this call, so repeated checks keep
            // extending the window.
            if (scanElapsedTicks < 45)
            {
                // Report as just scanned
                scanElapsedTicks = 10;
            }
            // This is evaluated after any reset, so a fresh result stays true. A value of 45 or
            // more returns false and leaves the counter unchanged.
            return scanElapsedTicks < 45;
        }

        #region Public Method Implementation
        /// <summary>
        /// Setup the communications going online
        /// </summary>
        /// <returns></returns>
        public override bool InstanceSetCommunication()
        {
            // Initialize the ENIP interface using the CIP path parameter
            string cipPath = this.DTMDeviceConfig.GetParameterItemValue("IpAddress");
            // The CIP path comes from the persisted "IpAddress" parameter and must be set before
            // ConnectMain opens the main connection.
            eNIPComm.SetCIPPath(cipPath);
            // Allow 5s (actually 6) for connection and other server response times
            eNIPComm.SetChannelTimeout(6000);
            // Communicate this in a user friendly way
            foreach (IAPLocalChan ch in this.ChannelCollection)
                ch.SetCommunicationNotification();
            // Go Online
            if (!(this.ConnectMain()))
                return false;
            // Going online requires both a successful connection and a target whose product name
            // matches this DTM's configured product name exactly. Otherwise the main connection
            // is closed again, the online flag cleared, and the call returns false.
            LogInfoEvent("InstanceSetCommunication() - eNIPComm.MainTargetProductName : " + this.eNIPComm.TargetProductName);
            // The comparison is an exact, case-sensitive string match.
            if (this.eNIPComm.TargetProductName != this.DTMDeviceConfig.ProductName)
            {
                LogErrorEvent("Mismatch on device type connected");
                DisconnectMain();
                return false;
            }
            this.SetOnlineFlag(true);
            return true;
        }

        /// <summary>
        /// Connect Request (unbind from FDT)
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="callBack"></param>
        /// <param name="invokeId"></param>
        /// <param name="protocolId"></param>
        /// <param name="fieldbusFrame"></param>
        /// <returns></returns>
        public override bool InstanceConnectRequest(string channelName, IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
        {
            LogInfoEvent("InstanceConnectRequest() : " + channelName);
            // A connect request may arrive while the gateway connection is down. In that case the
            // main link is reopened and the product name re-checked, the same way
            // InstanceSetCommunication does it.
            if (!(eNIPComm.MainTargetConnected))
            {
                LogInfoEvent("InstanceConnectRequest()  - HARTGateway device is disconnected");
                // Main target communication channel is not connected
                if (!(this.ConnectMain()))
                {
                    LogInfoEvent("InstanceConnectRequest()  - Connect refused");
                    return false;
                }
                LogInfoEvent("InstanceConnectRequest()  - eNIPComm.MainTargetProductName : " + eNIPComm.TargetProductName);
                if (eNIPComm.TargetProductName != this.DTMDeviceConfig.ProductName)
                {
                    LogErrorEvent("InstanceConnectRequest()  - Mismatch on device type connected");
                    DisconnectMain();
                    return false;
                }
            }
            // Locate this channel - it should have opened automatically on ConnectMain or on the initial device connect
            ENIPChannel thisChannel = eNIPComm.GetChannelFromName(channelName);
            // A null result means the channel name was never registered through AddChannel.
            if (thisChannel == null)
            {
                LogErrorEvent("InstanceConnectRequest()  - Channel open failure");
                return false;
            }
            // ConnectChannel's return value is not used here. Instead, Connected is re-read below
            // to decide whether to carry on.
            if (!(thisChannel.Connected))
            {
                LogErrorEvent("InstanceConnectRequest()  - Channel not open - attempting to open");
                eNIPComm.ConnectChannel(thisChannel);
            }
            if (!(thisChannel.Connected))
            {
                LogErrorEvent("InstanceConnectRequest()  - Channel failed to open");
                return false;
            }
            // The state moves to GoingOnline before the frame is decoded, so a decode failure
            // below returns false with that state already set.
            SetDTMState(DTMState.GoingOnline);
            string slaveAddressString;
            byte slaveAddress;
            // Yields the HART polling address (slaveAddress) and its text form, which becomes the
            // transaction Tag echoed back in the connect response XML.
            if (!HARTHelper.DecodeHARTConnectRequestXML(fieldbusFrame, out slaveAddress, out slaveAddressString))
            {
                LogErrorEvent("Error decoding message");
                return false;
            }
            // Lookup this device based on the invoking (base) channel and the CIP address
            ENIPClient thisClient = thisChannel.GetClientFromSlaveAddress(slaveAddress);
            if (thisClient == null)
            {
                thisClient = new ENIPClient();
                thisClient.SlaveAddress = slaveAddress;
                thisChannel.ClientList.Add(thisClient);
            }
            // Shorthand reference for the connection for the callbacks
            thisClient.CommRef = System.Guid.NewGuid().ToString();
            // The callback is replaced on every connect. Responses always go to the host that
            // connected most recently on this slave address.
            thisClient.CallBack = callBack;
            // Set up for the ENIP comms
            ENIP.ENIPTransaction thisTransaction = new ENIPTransaction();
            // ConnectionResponse routes the reply to ProcessActionConnectionResponse once the ENIP
            // layer completes it.
            thisTransaction.ResponseAction = ENIPResponseAction.ConnectionResponse;
            thisTransaction.InvokeID = invokeId;
            thisTransaction.CommRef = thisClient.CommRef;
            // The tag is stored so the response handler can echo it without re-decoding the
            // request.
            thisTransaction.Tag = slaveAddressString;
            thisTransaction.SlaveAddress = slaveAddress;
            thisTransaction.Service = 0x0079;               // CIP Unconnected_Send
            thisTransaction.ClassId = 0x040F;               // Port Object
            // The port object instance is the channel number plus one. For example, channel number
            // 0 is addressed as instance 1.
            thisTransaction.InstanceId = thisChannel.ChannelNumber + 1;
            thisTransaction.AttributeId = 0;
            // The identity request is addressed by short polling address, because the long address
            // is not yet known at connect time.
            thisTransaction.RequestData = HARTHelper.BuildReadUniqueIdentityRequest(slaveAddress);
            // Only queued here. The reply arrives asynchronously through InstanceOnENIPResponse,
            // and true means queued, not connected.
            thisChannel.TransactionStack.Add(thisTransaction);
            LogXML("Initiate send HART gateway port object message to slave on " + channelName, thisTransaction.GetDebugString());
            return true;
        }

        public override bool InstanceTransactionRequest(string channelName, string invokeId, string fieldbusFrame)
        {
            // Locate this channel
            ENIPChannel thisChannel = eNIPComm.GetChannelFromName(channelName);
            if (thisChannel == null)
            {
                LogErrorEvent("Error locating channel " + channelName + " for transaction");
                return false;
            }

            byte hartCommand;
            string commRef;
            byte[] HARTRequest;
            // commRef in the frame must be one issued by InstanceConnectRequest for this channel.
            // That is how the target client is found.
            if (!HARTHelper.DecodeHARTTransactionRequestXML(fieldbusFrame, out hartCommand, out HARTRequest, out commRef))
            {
                LogErrorEvent("Error decoding message <Hadrian/TransactionRequest> for channel" + channelName);
                return false;
            }

            ENIPClient thisClient = thisChannel.GetClientFromCommRef(commRef);
            // This also covers a CommRef released by InstanceDisconnectRequest or replaced by a
            // later connect on the same slave address.
            if (thisClient == null)
            {
                LogErrorEvent("Error locating connection for transaction request on channel " + channelName + " - comm ref " + commRef);
                return false;
            }

            // Set up for the ENIP comms
            ENIP.ENIPTransaction thisTransaction = new ENIPTransaction();
            thisTransaction.ResponseAction = ENIPResponseAction.TransactionResponse;
            thisTransaction.InvokeID = invokeId;
            thisTransaction.CommRef = commRef;
            // An empty tag is sent here, so the error branch of ProcessActionTransactionResponse
            // returns an empty Tag attribute for transactions.
            thisTransaction.Tag = "";
            thisTransaction.SlaveAddress = thisClient.SlaveAddress;
            thisTransaction.Service = 0x0079;               // CIP Unconnected_Send
            thisTransaction.ClassId = 0x040F;               // Port Object
            thisTransaction.InstanceId = thisChannel.ChannelNumber + 1;
            thisTransaction.AttributeId = 0;
            // Commands are sent in long-frame form using the long address stored from the command
            // 0 reply at connect time. A client whose connect never completed has no stored long
            // address.
            thisTransaction.RequestData = HARTHelper.EncodeHARTLongCommand(hartCommand, thisClient.HartLongAddress, HARTRequest);
            // Queued only. The result returns through ProcessActionTransactionResponse.
            thisChannel.TransactionStack.Add(thisTransaction);
            LogXML("Initiate send HART gateway port object message to slave on " + channelName, thisTransaction.GetDebugString());
            return true;
        }


        /// <summary>
        /// This is the single entry point for every completed ENIP transaction. ResponseAction, set
        /// when the transaction was queued, picks the handler.
        /// </summary>
        public override void InstanceOnENIPResponse(string channelName, ENIPTransaction enipTransaction)
        {
            LogInfoEvent("InstanceOnENIPResponse - response action: " + enipTransaction.ResponseAction);
            // Locate this channel
            ENIPChannel thisChannel = eNIPComm.GetChannelFromName(channelName);
            if (thisChannel == null)
            {
                LogErrorEvent("Error locating channel for ENIP transaction");
                return;
            }
            // The checks are independent ifs, not else-ifs. Each action value matches at most one
            // branch, and any other value is dropped with no reply to the host.
            if (enipTransaction.ResponseAction == ENIPResponseAction.ConnectionResponse)
                ProcessActionConnectionResponse(thisChannel, channelName, enipTransaction);
            if (enipTransaction.ResponseAction == ENIPResponseAction.TransactionResponse)
                ProcessActionTransactionResponse(thisChannel, channelName, enipTransaction);
            if (enipTransaction.ResponseAction == ENIPResponseAction.ScanResponse)
                ProcessActionScanResponse(thisChannel, channelName, enipTransaction);
        }

        // Process a response to a connection request
        //
        private void ProcessActionConnectionResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
        {
            // Locate the client by ID
            ENIPClient thisClient = eNIPChannel.GetClientFromCommRef(enipTransaction.CommRef);
            // The CommRef may no longer match if the client reconnected or disconnected while the
            // request was outstanding. In that case the host is never answered.
            if (thisClient == null)
            {
                LogErrorEvent("Error locating original client for connect response - comm ref " + enipTransaction.CommRef);
                return;
            }
            // We intially need a CIP parser, then build to xml for the DDD parser, a simple code for the outcome and a defice tag
            XNamespace responseNamespace = "http://www.schemas.example/schema/ACP2010.HartStack.Transaction";
            XNamespace hartPacketNamespace = "http://www.hartcomm.org/hart7/schema/2007-03-27/HARTProtocol.xsd";
            //
            // Work out which handler should process this response
            //
            if ((enipTransaction.State == ENIPTransactionState.Success) && (enipTransaction.Service == 0x0079))
            {
                // The online flag is set on any successful tunnel reply, before the HART payload
                // is known to decode.
                SetOnlineFlag(true);
                #region This is the handler for the case of a Connect request
                // The response data will be a wrapped HART command 0
                string errorMessage;
                HARTLongAddress longAddress;
                byte preambleCount = 1;
                byte universalCommandRevision;
                // Only a good command 0 decode returns the full response. On a decode failure the
                // method falls through to the fallback reply below.
                if (HARTHelper.DecodeHARTCommand0(enipTransaction.ResponseData, out longAddress, out preambleCount, out universalCommandRevision, out errorMessage))
                {
                    // Build the connect response xml
                    XElement xmlResponse = new XElement(hartPacketNamespace + "xmlFrameSet", new XAttribute(XNamespace.Xmlns + "hart", responseNamespace.NamespaceName));
                    // The reply's CommRef is the one issued in InstanceConnectRequest. The host
                    // must quote it in later transaction, disconnect and abort frames.
                    XElement xmlFrame = new XElement(hartPacketNamespace + "xmlFrame", new XAttribute(responseNamespace + "Tag", enipTransaction.Tag),
                        new XAttribute("Service", preambleCount),
                        new XAttribute("Status", "OK"),
                        new XAttribute("CommRef", enipTransaction.CommRef));
                    // Add the HART command zero things to the XML
                    XElement xmlLongAddress = new XElement(hartPacketNamespace + "response", new XAttribute("ManufacturerId", longAddress.ManufacturerId),
                        new XAttribute("DeviceTypeId", longAddress.DeviceTypeId),
                        new XAttribute("DeviceAddress1", longAddress.Address1),
                        new XAttribute("DeviceAddress2", longAddress.Address2),
                        new XAttribute("DeviceAddress3", longAddress.Address3));
                    // NewAddress reports the polling address used for the connect.
                    XElement xmlSlaveAddress = new XElement(hartPacketNamespace + "shortFrame", new XAttribute("NewAddress", enipTransaction.SlaveAddress));
                    xmlFrame.Add(xmlLongAddress);
                    xmlFrame.Add(xmlSlaveAddress);
                    xmlResponse.Add(xmlFrame);

                    // Update Channel properties
                    thisClient.HartLongAddress = longAddress;

                    String response = XMLHelper.ConvertXMLElementToString(xmlResponse);
                    LogXML("Sending HART gateway connect response, invoke id " + enipTransaction.InvokeID, response);
                    thisClient.CallBack.OnConnectResponse(enipTransaction.InvokeID, response);
                    // The return skips the fallback, so the host gets exactly one
                    // OnConnectResponse per connect transaction.
                    return;
                }
                else
                {
                    LogErrorEvent("HART Tunnel processing error : " + errorMessage);
                }
                #endregion
            }
            else
            {
                LogErrorEvent("CIP Tunnel Response reprots " + enipTransaction.State.ToString() + " for CIP PDU " + enipTransaction.Service);
            }
            // Fallback case - a connection binding operation with minimial HART response data
            XElement xConnection = new XElement(hartPacketNamespace + "xmlFrameSet", new XAttribute(XNamespace.Xmlns + "hartstack", responseNamespace.NamespaceName));
            XElement yConnection = new XElement(hartPacketNamespace + "xmlFrame", new XAttribute("CommRef", ""), new XAttribute(responseNamespace + "Tag", enipTransaction.Tag));
            xConnection.Add(yConnection);
            String responseXMl = XMLHelper.ConvertXMLElementToString(xConnection);
            LogXML("Sending HART gateway BIND message, invoke id " + enipTransaction.InvokeID, responseXMl);
            thisClient.CallBack.OnConnectResponse(enipTransaction.InvokeID, responseXMl);
        }

        // Process a response to a transaction request
        //
        private void ProcessActionTransactionResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
        {
            LogInfoEvent("ProcessActionTransactionResponse() - CIP PDU " + enipTransaction.Service.ToString() + "  status " + enipTransaction.State.ToString());
            // Exceptions are logged and swallowed. If one is thrown before a callback, the host
            // receives no transaction response for this invoke id.
            try
            {
                // Locate the original client
                ENIPClient thisClient = eNIPChannel.GetClientFromCommRef(enipTransaction.CommRef);
                // A client removed by disconnect before its reply arrived ends here with no host
                // callback.
                if (thisClient == null)
                {
                    LogErrorEvent("Error locating original client for Transaction response - comm ref " + enipTransaction.CommRef);
                    return;
                }
                // We intially need a CIP parser, then build to xml for the DDD/DTM parser, a simple code for the outcome and a defice tag
                //
                XNamespace responseNamespace = "http://www.schemas.example/schema/ACP2010.HartStack.Transaction";
                XNamespace hartStackNamespace = "http://www.hartcomm.org/hart7/schema/2009-12-18/xmlHartGateway.xsd";
                // Set up the root node for the response
                XElement xmlResponse = new XElement(hartStackNamespace + "response", new XAttribute(XNamespace.Xmlns + "xmlHartGateway", responseNamespace.NamespaceName));
                // Work out which handler should process this response
                //
                LogInfoEvent("ProcessActionTransactionResponse() - checking response and status");
                // Same success test as the connect handler: good state and service 0x79.
                if ((enipTransaction.State == ENIPTransactionState.Success) && (enipTransaction.Service == 0x0079))
                {
                    LogInfoEvent("ProcessActionTransactionResponse() - Successful UCMM PDU");
                    #region This is the handler for the case of a Transaction request
                    // Dump the ENIP response data (full UCMM Response with PDU metadata)
                    LogXML("ENIPTransaction::ResponseData", Utilities.ArrayHelper.ConvertArrayToHexString(enipTransaction.ResponseData));
                    // The response data will be a wrapped HART command x
                    String errorMessage;
                    HARTLongAddress longAddress;
                    byte responseCommand, hartStatus, fieldDeviceStatus;
                    byte[] commandResponseData;
                    // Parse the HART Command in its ENIP wrapper
                    if (!(HARTHelper.DecodeHARTLongCommand(enipTransaction.ResponseData, out responseCommand, out commandResponseData, out longAddress,
                        out hartStatus, out fieldDeviceStatus, out errorMessage)))
                    {
                        // After a decode failure the frame is still built and sent, with device
                        // status forced to 1. The other outputs are whatever the decoder left in
                        // them.
                        fieldDeviceStatus = 1;
                        LogErrorEvent("HART Tunnel processing error : " + errorMessage);
                    }
                    // Having parsed the response - create the DTM compatible response PDU
                    //
                    // Build the connect response xml
                    XElement xmlFrame = new XElement(hartStackNamespace + "xmlFrame", new XAttribute("Service", responseCommand), new XAttribute("CommRef", enipTransaction.CommRef));
                    xmlResponse.Add(xmlFrame);
                    // The ResponseData element is omitted when the command returned no data bytes.
                    if (commandResponseData.Length > 0)
                    {
                        // The command response, if any,  is raw binary - here a stream encoded as a hex array
                        string RSHexString = ArrayHelper.ConvertArrayToCompactHexString(commandResponseData);
                        XElement xmlResponseData = new XElement(responseNamespace + "ResponseData", new XAttribute("RawData", RSHexString));
                        xmlFrame.Add(xmlResponseData);
                    }
                    XElement commsResponse = new XElement(hartStackNamespace + "rawStatus", new XAttribute("DeviceStatus", fieldDeviceStatus));
                    // Bit 0x80 of the first status byte decides which element is written. When it
                    // is clear, the whole byte goes out as responseStatus.
                    if ((hartStatus & 0x80) == 0)
                    {
                        // Valid HART responses have an 8-bit numeric status here.
                        XElement xmlTransportStatus = new XElement(hartStackNamespace + "responseStatus", new XAttribute("Value", hartStatus));
                        commsResponse.Add(xmlTransportStatus);
                    }
                    else
                    {
                        // Framing errors (invalid checksum, underrun etc) have an exception flag set in the HART status. Strip it here.
                        XElement xmlTransportStatus = new XElement(hartStackNamespace + "exceptionStatus", new XAttribute("Value", (hartStatus & 0x7F)));
                        commsResponse.Add(xmlTransportStatus);
                    }
                    xmlFrame.Add(commsResponse);

                    // Encode the XML to return as a string
                    String response = XMLHelper.ConvertXMLElementToString(xmlResponse);
                    LogXML("Sending HART gateway response", response);
                    thisClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, response);
                    #endregion
                }
                else
                {
                    LogErrorEvent("CIP Tunnel Response reprots " + enipTransaction.State.ToString() + " for CIP PDU " + enipTransaction.Service);
                    // error connection response
                    XElement xTransaction = new XElement(hartStackNamespace + "response", new XAttribute(XNamespace.Xmlns + "hartstack", responseNamespace.NamespaceName));
                    // The error frame carries no CommRef, only Status "Error" and the transaction
                    // tag, which is empty for transactions.
                    XElement yTransaction = new XElement(hartStackNamespace + "xmlFrame", new XAttribute("Status", "Error"),
                        new XAttribute(responseNamespace + "Tag", enipTransaction.Tag)
                        );
                    xTransaction.Add(yTransaction);
                    // Encode the XML to return as a string
                    string errorResponse = XMLHelper.ConvertXMLElementToString(xTransaction);
                    LogXML("Sending HART gateway bad response", errorResponse);
                    // The error response goes out before OnAbort, so the host completes the
                    // pending call before being told to abort.
                    thisClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, errorResponse);
                    // Abort callback in case of total FDT breakdown also
                    if (enipTransaction.State == ENIPTransactionState.TimeOut)
                    {
                        // Where a timeout happens - return a transaction response - AND abort the transaction response stack.
                        LogErrorEvent("Aborting all FDT outstanding calls");
                        thisClient.CallBack.OnAbort(enipTransaction.CommRef);
                    }
                }
            }
            catch (Exception eX)
            {
                LogErrorEvent("ProcessActionTransactionResponse died with exception : " + eX.Message);
            }
        }

        // Process a response to a scan request
        //
        private void ProcessActionScanResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
        {
            // This logging reads eNIPChannel before the null check below.
            LogInfoEvent("ProcessActionScanResponse() -- CIP PDU " + enipTransaction.Service.ToString() + "  status "
                + enipTransaction.State.ToString() + " scan range "
                + eNIPChannel.ScanStartNode.ToString() + ".." + eNIPChannel.ScanEndNode.ToString() + " current node " + eNIPChannel.ScanCurrentNode.ToString());
            try
            {
                // Locate the channel we need to add this device to
                if (eNIPChannel == null)
                {
                    LogErrorEvent("ProcessActionScanResponse() - error locating original channel, comm ref " + enipTransaction.CommRef);
                    return;
                }

                // Only add devices we have a response from
                if ((enipTransaction.State == ENIPTransactionState.Success) && (enipTransaction.Service == 0x0079))
                {
                    #region This is the handler for the case of a Transaction request
                    // The response data will be a wrapped HART command x
                    String errorMessage;
                    HARTLongAddress longAddress;
                    byte universalCommandRevision, preambleCount;
                    // Parse the HART Command in its ENIP wrapper
                    if (HARTHelper.DecodeHARTCommand0(enipTransaction.ResponseData, out longAddress, out preambleCount, out universalCommandRevision, out errorMessage))
                    {
                        // Now form a device for consumption by the device list on the host
                        // We need 64 bytes from this :-
                        // http://www.hartcomm.org/hart7/schema/HART_7/NamedComplexTypeDefinitions.xsd#gatewayDeviceListType/LongAddressInfo
                        // AND a device tag (from DevTag in the command 0 response) (Hosts dump these without selection or ordering)
                        longAddress.ShortAddress = eNIPChannel.ScanCurrentNode;
                        // let's format the PDU in a verbose way for debugging
                        string logStr = "<gatewayDeviceListType>\n"
                        + "<hartLongAddress shortAddress=\""
                        + longAddress.ShortAddress
                        + "\" manufacturerId=\""
                        + longAddress.ManufacturerId
                        + "\" deviceTypeId=\""
                        + longAddress.DeviceTypeId
                        + "\" usedCommandStatus=\""
                        + preambleCount
                        + "\" commandStatus=\"" + universalCommandRevision
                        + "\" address1=\"" + longAddress.Address1
                        + "\" address2=\"" + longAddress.Address2
                        + "\" address3=\"" + longAddress.Address3;
                        LogXML("ProcessActionScanResponse() - HART long address received from device", logStr);
                        // A device is left out only when both hold: node above 15 and the second
                        // decoded byte below 7. Everything else found is listed, including nodes
                        // 16..63 when that byte is 7 or more.
                        if (longAddress.ShortAddress > 15 && universalCommandRevision < 7)
                        {
                            LogInfoEvent("ProcessActionScanResponse() - Not adding device due to poll address or other error");
                        }
                        else
                        {
                            eNIPChannel.ScanDeviceList.Add(longAddress);
                        }
                    }
                    else
                    {
                        LogInfoEvent("ProcessActionScanResponse() - broken HART response in ENIP response : " + errorMessage);
                    }
                    #endregion
                }

                // Schedule next and complete
                if (eNIPChannel.ScanCurrentNode < 255)
                {
                    eNIPChannel.ScanCurrentNode++;
                }
                // Estimate progress %
                int pcnt = 100 * (eNIPChannel.ScanCurrentNode - eNIPChannel.ScanStartNode) / (eNIPChannel.ScanEndNode - eNIPChannel.ScanStartNode);
                if (pcnt < 0) pcnt = 0;
                if (pcnt > 100) pcnt = 100;
                Int16 progress = (Int16)pcnt;
                SendOnProgress("Scanning", progress, true);
                // The scan ends once the counter passes the end node, so the end node itself is
                // scanned.
                if (eNIPChannel.ScanCurrentNode > eNIPChannel.ScanEndNode)
                {
                    LogInfoEvent("ProcessActionScanResponse() -- scan complete");
                    // return a complete scan result to the FDT main
                    eNIPChannel.ScanBusy = false;
                    eNIPChannel.ScanComplete = true;
                    // Display scanning progress at 100%
                    SendOnProgress("Scanning", 100, false);
                    // Break comms before returning the scan results to the FDT main
                    eNIPChannel.Target.Disconnect();
                    string response = BuildScanResult(eNIPChannel);
                    LogXML("Sending Scan response, invoke id " + eNIPChannel.ScanInvokeId, response);
                    SendOnScanResponse(eNIPChannel.ScanInvokeId, response);
                }
                else
                {
                    LogInfoEvent("ProcessActionScanResponse() -- scanning - sending next command");
                    // Scanning is sequential. Each reply queues the next node, so at most one scan
                    // request per channel is outstanding.
                    SendScanRequest(eNIPChannel);
                }
            }
            catch (Exception eX)
            {
                LogErrorEvent("ProcessActionScanResponse died with exception : " + eX.Message);
            }
        }

        /// <summary>
        /// Disconnect request from main FDT - follow up with unbind
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="invokeId"></param>
        /// <param name="fieldbusFrame"></param>
        /// <returns></returns>
        public override bool InstanceDisconnectRequest(string channelName, string invokeId, string fieldbusFrame)
        {
            LogInfoEvent("DisconnectRequest() - " + invokeId);
            LogXML("Received HART gateway disconnect request", fieldbusFrame);
            string commRef = "";
            // xml Namespace declaration
            XNamespace responseNamespace = "http://www.hartcomm.org/hart7/schema/2009-12-18/xmlHartGateway.xsd";
            XNamespace requestNamespace = "http://www.schemas.example/schema/ACP2010.HartStack.Disconnect";
            // get the ID of the disconnecting channel
            commRef = (string)
                (
                    from a in XDocument.Parse(fieldbusFrame).Descendants(responseNamespace + "xmlHartGateway")
                    select a
                ).FirstOrDefault().Attribute("CommRef");
            // lookup the channel
            ENIPChannel thisChannel = eNIPComm.GetChannelFromName(channelName);
            if (thisChannel == null)
            {
                LogErrorEvent("Error locating channel for disconnect");
                return false;
            }
            ENIPClient thisClient = thisChannel.GetClientFromCommRef(commRef);
            if (thisClient == null)
            {
                LogErrorEvent("Error locating client for disconnect request");
                return false;
            }
            // Build up an unbind reply to force the connection DTM destroy
            XElement xmlRoot = new XElement(responseNamespace + "xmlHartGateway", new XAttribute(XNamespace.Xmlns + "xmlHartGateway", requestNamespace.NamespaceName));
            XElement xmlDisconnect = new XElement(responseNamespace + "disconnect", new XAttribute("CommRef", commRef));
            xmlRoot.Add(xmlDisconnect);
            String response = XMLHelper.ConvertXMLElementToString(xmlRoot);
            LogXML("Sending HART gateway disconnect response", response);
            // The reply is sent before the client is removed, because the callback is read from
            // the client.
            thisClient.CallBack.OnDisconnectResponse(invokeId, response);

            LogInfoEvent("DisconnectRequest() - Releasing connection");
            // Remove channel references
            thisChannel.ClientList.Remove(thisClient);
            LogInfoEvent("DisconnectRequest() - All done");
            return true;
        }

        /// <summary>
        /// Handle abort call from FDT main - terminate the relevant connection
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="fieldbusFrame"></param>
        public override void InstanceAbort(string channelName, string fieldbusFrame)
        {
            LogInfoEvent("InstanceAbort() - Channel :" + channelName);
            // lookup the channel
            ENIPChannel thisChannel = eNIPComm.GetChannelFromName(channelName);
            if (thisChannel == null)
            {
                LogErrorEvent("InstanceAbort() - Error locating channel");
                return;
            }
            XNamespace responseNamespace = "http://www.hartcomm.org/hart7/schema/2009-12-18/xmlHartGateway.xsd";
            XNamespace requestNamespace = "http://www.schemas.example/schema/ACP2010.HartStack.Abort";
            // This parses the same way as InstanceDisconnectRequest, with the same requirement on
            // the frame.
            string commRef = (string)
                (
                    from a in XDocument.Parse(fieldbusFrame).Descendants(responseNamespace + "xmlHartGateway")
                    select a
                )
                .FirstOrDefault().Attribute("CommRef");
            LogInfoEvent("DisconnectRequest() - Releasing connection" + commRef);
            // Unlike disconnect, the client stays in ClientList, and no reply is sent to the host.
            thisChannel.AbortCommRef(commRef);
        }
        /// <summary>
        /// protocol inquiry from main
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public override string InstanceGetSupportedProtocols(string channelName)
        {
            // Allow the DTM to be added to HART bus networks only
            XNamespace fdtDescriptorNamespace = "http://www.fdtgroup.org/fdt1.2/schema/FDT12.xsd";
            XNamespace fdtPacketNamespace = "http://www.nivis.com/schemas/PacketDefinitions";
            // Only the HART protocol id is declared, so the host offers this channel only to HART
            // devices.
            XElement xProtocols = new XElement(fdtDescriptorNamespace + "fdt", new XAttribute(XNamespace.Xmlns + "fdt", fdtPacketNamespace.NamespaceName));
            XElement xParent = new XElement(fdtPacketNamespace + "parent");
            XElement yParent = new XElement(fdtPacketNamespace + "parent", new XAttribute("protocolId", "http://www.hartcomm.org"), new XAttribute("type", "http://www.hartcomm.org"));
            XElement zParent = new XElement(fdtPacketNamespace + "protocol", new XAttribute("id", "http://www.hartcomm.org"));
            yParent.Add(zParent);
            xParent.Add(yParent);
            xProtocols.Add(xParent);
            // return document as String
            return XMLHelper.ConvertXMLElementToString(xProtocols);
        }

        /// <summary>
        /// set position etc of channel in GUI - with read from persistence
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="parameterPath"></param>
        /// <param name="protocolId"></param>
        /// <returns></returns>
        public override string InstanceGetChannelParameters(string channelName, string parameterPath, string protocolId)
        {
            //
            // This feature implements loading of position of the port adaptor in the GUI from persistenced device params
            // 
            LogInfoEvent("InstanceGetChannelParameters for " + channelName);
            // These values read back the keys created in ConfigureDTMCommsAndChannels for this
            // channel.
            string slaveAddress = DTMDeviceConfig.GetParameterItemValue(channelName + ".SlaveAddress");
            string longAddress = DTMDeviceConfig.GetParameterItemValue(channelName + ".LongAddress");

            // build a device property response
            XNamespace xmlns = "http://www.hartcomm.org/hart7/schema/2009-12-26/xmlAttributes.xsd";
            XNamespace defaultNamespace = "http://www.hartcomm.org/hart7/schema/2009-12-26/xmlAttributes.xsd";
            XElement xmlRoot = new XElement(xmlns + "deviceEditor", new XAttribute(XNamespace.Xmlns + "deviceEditor", defaultNamespace.NamespaceName));
            XElement frame = new XElement("editorFrame");
            XElement frameData = new XElement(defaultNamespace + "frameData", new XAttribute("device", ""));
            frame.Add(frameData);
            XElement properties = new XElement("frameProperties",
                new XAttribute(defaultNamespace + "slaveAddress", slaveAddress),
                new XAttribute(defaultNamespace + "longAddress", longAddress)
                );
            xmlRoot.Add(frame);
            xmlRoot.Add(properties);
            return XMLHelper.ConvertXMLElementToString(xmlRoot);
        }

        /// <summary>
        /// Set the state of this channel to be persisted
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="parameterPath"></param>
        /// <param name="protocolId"></param>
        /// <param name="xmlDocument"></param>
        /// <returns></returns>
        public override bool InstanceSetChannelParameters(string channelName, string parameterPath, string protocolId, string xmlDocument)
        {
            LogInfoEvent("InstanceSetChannelParameters() for " + channelName);
            LogXML("InstanceSetChannelParameters() for " + channelName, xmlDocument);

            string slaveAddress = DTMDeviceConfig.GetParameterItemValue(channelName + ".SlaveAddress");
            string longAddress = DTMDeviceConfig.GetParameterItemValue(channelName + ".LongAddress");
            LogInfoEvent("InstanceSetChannelParameters() channel state slave " + slaveAddress + "  long" + longAddress);
            // Sanity checks on the xml
            if (String.IsNullOrEmpty(xmlDocument))
            {
                return false;
            }

            string xmlEncoding;
            if (!(XMLHelper.GetAttributeValueFromXml(xmlDocument, "encoding", "Encoding", out xmlEncoding)))
            {
                LogInfoEvent("InstanceSetChannelParameters() - odd xml - no encoding");
                return false;
            }
            // The frame's encoding attribute must equal the stored long address of this channel.
            // Otherwise the change is refused and an error is shown in the frame.
            if (xmlEncoding != longAddress)
            {
                LogInfoEvent("InstanceSetChannelParameters() - device mismatch");
                String mismatchMessage = "<hartbroker:LongAddressMismatch xmlns:se2:Hadrian.Broker=\"http://www.hartcomm.org/hart7/schema/Protocols/Hart7/Plugins/Hadrian.Broker\" />";
                LogErrorMessageToFrame(mismatchMessage);
                return false;
            }
            // If we have new channel parameters then apply them.
            String parmSetting;
            // Only the slave address is taken from the document. The long address is never changed
            // here.
            if (XMLHelper.GetAttributeValueFromXml(xmlDocument, "slaveAddress", "SlaveAddress", out parmSetting))
            {
                slaveAddress = parmSetting;
                this.DTMDeviceConfig.SetParameterItemValue(channelName + ".SlaveAddress", slaveAddress);
            }
            // This runs even when no slaveAddress attribute is found.
            SetPersistenceFlag(false);
            return true;
        }

        /// <summary>
        /// Used to validate the acceptability of the Fieldbus Network type host in responding to the add child notification
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="strChildInfo"></param>
        /// <returns></returns>
        public override bool InstanceValidateAddChild(string channelName, string strChildInfo)
        {
            // It checks to see if there is a "network" node present - if so it is OK - otherwise it returns false.
            bool isNetwork = (strChildInfo.IndexOf("network") > -1);
            LogInfoEvent("ValidateChildContract() returned " + isNetwork);
            return isNetwork;
        }

        /// <summary>
        /// Used to set the SA of the device in a connection (This is a HART specific feature - this entry point updates the Child Device Address
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="slaveAddress"></param>
        /// <param name="parametersUpdate"></param>
        /// <returns></returns>
        public override bool InstanceUpdateChildParameters(string parameters, byte slaveAddress, out string parametersUpdate)
        {
            // Parse the parameters from the bus
            XNamespace responseNamespace = "http://www.hartcomm.org/hart7/schema/2009-12-26/xmlAttributes.xsd";
            XNamespace completeNamespace = "http://www.hartcomm.org/hart3.3";
            XDocument xDocument = XDocument.Parse(parameters);
            // We don't keep the device root - so patch it in
            XElement xRoot = (
                (
                    from a in xDocument.Descendants()
                    select a
                )
                .FirstOrDefault());
            if (xRoot != null)
                xRoot.SetAttributeValue(completeNamespace + "device", "pactware:///DTMS/Fieldbus/HART/Hart_DTM_V1.0/60000010.xml");
            // Get the editor property element
            XElement xProperties = (
                (
                    from a in xDocument.Descendants(responseNamespace + "properties")
                    select a
                )
                .FirstOrDefault());
            // Update the slave address - if we find the property value we expect
            if(xProperties != null && xProperties.Attribute("slaveAddress")!=null)
            {
                xProperties.SetAttributeValue("slaveAddress", slaveAddress.ToString());
                // Update the host - the main FDT host app will use this response message
                parametersUpdate = XMLHelper.ConvertXMLElementToString(xRoot);
                return true;
            }
            // Can't find the property to change 
            parametersUpdate = parameters;
            return false;
        }

        /// <summary>
        /// Releases the Communications
        /// </summary>
        /// <returns></returns>
        public override bool InstancePrepareToReleaseCommunication()
        {
            LogInfoEvent("InstancePrepareToReleaseCommunication()");
            eNIPComm.PrepareToReleaseCommunication();
            LogInfoEvent("eNIP Prepared to release communication");
            SetOnlineFlag(false);
            return true;
        }

        /// <summary>
        /// Releases all assigned resources
        /// </summary>
        /// <returns></returns>
        public override bool InstancePrepareToRelease()
        {
            LogInfoEvent("InstancePrepareToRelease()");
            eNIPComm.PrepareToRelease();
            return true;
        }

        /// <summary>
        /// Start a scan of the short addresses on a channel
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="invokeId"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public override bool InstanceScanRequest(string channelName, string invokeId, string request)
        {
            // Locate this channel
            ENIPChannel thisChannel = eNIPComm.GetChannelFromName(channelName);
            if (thisChannel == null)
            {
                LogErrorEvent("Error locating channel " + channelName + " for scan request");
                return false;
            }
            // Only one scan per channel at a time. A second request is refused until the scan
            // completes or is cancelled.
            if (thisChannel.ScanBusy)
            {
                LogErrorEvent("Channel " + channelName + " is reported busy - scan request invalid");
                return false;
            }
            if (!(thisChannel.Connected))
            {
                if (!(eNIPComm.ConnectChannel(thisChannel)))
                {
                    LogErrorEvent("Error reconnecting " + channelName + " for scan request");
                    return false;
                }
            }
            // Set scan parameters
            thisChannel.ScanStartNode = 0;
            thisChannel.ScanEndNode = 63;
            thisChannel.ScanInvokeId = invokeId;

            // Send the first device command
            thisChannel.ScanCurrentNode = thisChannel.ScanStartNode;
            thisChannel.ScanBusy = true;
            // The list is cleared before the first request is queued, so results from an earlier
            // scan never mix with this one.
            thisChannel.ScanDeviceList.Clear();
            SendScanRequest(thisChannel);
            return true;
        }

        /// <summary>
        /// Cancel a running scan on a channel
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="invokeId"></param>
        /// <returns></returns>
        public override bool InstanceScanCancelAction(string channelName, string invokeId)
        {
            LogInfoEvent("InstanceScanCancelAction() " + channelName + " scan cancel");
            // Locate this channel
            ENIPChannel thisChannel = eNIPComm.GetChannelFromName(channelName);
            if (thisChannel == null)
            {
                LogErrorEvent("Error locating channel " + channelName + " for scan cancel");
                return false;
            }
            // Remove scans
            thisChannel.RemoveAllScanTransactions();
            thisChannel.ScanBusy = false;
            thisChannel.ScanComplete = false;
            return true;
        }

        public override bool InstanceGetCIPAttributeSingle(UInt16 classID, UInt16 instanceID, UInt16 attributeID, ref Byte[] response)
        {
            if (eNIPComm == null)
                return false;
            else
                return eNIPComm.GetCIPAttributeSingle(classID, instanceID, attributeID, ref response);
        }
        #endregion

        #region Private Method Implementation

        /// <summary>
        /// Queue the identity request for the current scan node
        /// </summary>
        /// <param name="eNIPChannel"></param>
        private void SendScanRequest(ENIPChannel eNIPChannel)
        {
            LogInfoEvent("SendScanRequest() - sending ScanRequest to " + eNIPChannel.ChannelName + " slave address " + eNIPChannel.ScanCurrentNode.ToString());
            // Every node request resets the freshness counter, so FreshlyScanned stays true while
            // a scan is running and for about 22.5 s after its last request.
            scanElapsedTicks = 0;
            // Set up the ENIP comms for ID
            ENIP.ENIPTransaction thisTransaction = new ENIPTransaction();
            thisTransaction.ResponseAction = ENIPResponseAction.ScanResponse;
            thisTransaction.InvokeID = eNIPChannel.ScanInvokeId;
            // Each scan request gets a new comm ref
            thisTransaction.CommRef = System.Guid.NewGuid().ToString().ToUpper();
            thisTransaction.Tag = "";
            thisTransaction.SlaveAddress = eNIPChannel.ScanCurrentNode;
            thisTransaction.Service = 0x0079;               // CIP Unconnected_Send
            thisTransaction.ClassId = 0x040F;               // Port Object
            thisTransaction.InstanceId = eNIPChannel.ChannelNumber + 1;
            thisTransaction.AttributeId = 0;
            // Each node is polled by short address with the same identity request used when
            // connecting.
            thisTransaction.RequestData = HARTHelper.BuildReadUniqueIdentityRequest(eNIPChannel.ScanCurrentNode);
            eNIPChannel.TransactionStack.Add(thisTransaction);
        }

        /// <summary>
        /// Build an marshalled version of the HART long address (which is all a DTM host currently reads from a remote device's scan response)
        /// </summary>
        /// <param name="eNIPChannel"></param>
        /// <returns></returns>
        private string BuildScanResult(ENIPChannel eNIPChannel)
        {
            // per http://www.hartcomm.org/hart7/schema/HART_7/NamedComplexTypeDefinitions.xsd
            // 
            XNamespace scanResponseNamespace = "http://www.hartcomm.org/hart7/schema/2009-12-26/xmlAttributes.xsd";
            XNamespace responseNamespace = "http://www.hartcomm.org/hart7/schema/2007-03-27/HARTProtocol.xsd";
            XNamespace gatewayListNamespace = "http://www.hartcomm.org/hart7/schema/HART_7/NamedComplexTypeDefinitions.xsd";
            XNamespace fdtNamespace = "http://www.fdtgroup.org/fdt1.2/schema/FDT12.xsd";
            XNamespace defaultNamespace = "http://www.hartcomm.org/hart3.3";
            XElement xRoot = new XElement(scanResponseNamespace + "scanInformation",
                new XAttribute(XNamespace.Xmlns + "xmlFrameSet", responseNamespace.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "hart", gatewayListNamespace.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "fdt", fdtNamespace.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "hart1", defaultNamespace.NamespaceName));
            // Devices are listed in the order they answered, which is ascending node order.
            foreach (HARTLongAddress longAddress in eNIPChannel.ScanDeviceList)
            {
                XElement yFrame = new XElement(fdtNamespace + "xmlFrame",
                    new XAttribute(gatewayListNamespace + "manufacturerId", longAddress.ManufacturerId.ToString()),
                    new XAttribute(gatewayListNamespace + "deviceTypeId", longAddress.DeviceTypeId.ToString()),
                    new XAttribute(gatewayListNamespace + "deviceAddress", longAddress.ShortAddress.ToString()),
                    new XAttribute(responseNamespace + "expandedPackets", "")
                );
                xRoot.Add(yFrame);
            }
            return XMLHelper.ConvertXMLElementToString(xRoot);
        }

        /// <summary>
        /// Ensure the ENIP access is complete
        /// </summary>
        /// <returns></returns>
        private bool ConnectMain()
        {
            LogInfoEvent("ConnectMain()");
            // On failure the online flag is cleared before returning, so a failed reconnect always
            // leaves the DTM offline.
            if (!(this.eNIPComm.ConnectMain()))
            {
                LogInfoEvent("ConnectMain() - aborted - eNIPComm reports no connect");
                SetOnlineFlag(false);
                return false;
            }
            SetOnlineFlag(true);
            return true;
        }

        /// <summary>
        /// Disconnects the main protocol
        /// </summary>
        private void DisconnectMain()
        {
            LogInfoEvent("DisconnectMain()");
            eNIPComm.DisconnectMain();
            SetOnlineFlag(false);
            SetDTMState(DTMState.CommunicationSet);
        }

        /// <summary>
        /// Method to log a string
        /// </summary>
        /// <param name="parm"></param>
        /// <param name="value"></param>
        private void LogString(string parm, string value)
        {
            LogCentral.LogString(logClassName, logInstanceName, parm, value);
        }

        /// <summary>
        /// Method to log xml
        /// </summary>
        /// <param name="heading"></param>
        /// <param name="xDocument"></param>
        private void LogXML(string heading, XDocument xDocument)
        {
            LogCentral.LogXML(logClassName, logInstanceName, heading, xDocument);
        }

        /// <summary>
        /// Method to log xml
        /// </summary>
        /// <param name="heading"></param>
        /// <param name="xmlString"></param>
        private void LogXML(string heading, string xmlString)
        {
            LogCentral.LogXML(logClassName, logInstanceName, heading, xmlString);
        }

        /// <summary>
        /// Method to log an informational event
        /// </summary>
        /// <param name="message"></param>
        private void LogInfoEvent(string message)
        {
            LogCentral.LogInfoEvent(logClassName, logInstanceName, message);
        }

        /// <summary>
        /// Method to log an error event
        /// </summary>
        /// <param name="message"></param>
        private void LogErrorEvent(string message)
        {
            LogCentral.LogErrorEvent(logClassName, logInstanceName, message);
        }

        /// <summary>
        /// Method to log a warning event
        /// </summary>
        /// <param name="message"></param>
        private void LogWarningEvent(string message)
        {
            LogCentral.LogWarningEvent(logClassName, logInstanceName, message);
        }

        /// <summary>
        /// Persistence method
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="payload"></param>
        private void SaveStringToFile(string filename, string payload)
        {
        }
        #endregion Private Method Implementation
    }
}
