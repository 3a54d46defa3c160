/*
 * Bridges FDT communication calls to HART devices reached through an EtherNet/IP gateway, using
 * one ENIPComm object created in ConfigureDTMCommsAndChannels. For each configured channel it
 * creates a DTMChannel, a matching ENIP channel under the same name, and two IP-address parameter
 * items. Connect, transaction and scan requests are turned into ENIPTransaction objects and queued
 * on a channel's TransactionStack. Replies come back through InstanceOnENIPResponse, which routes
 * them by ResponseAction to handlers that build XML documents for the caller's callback. Clients
 * are found by slave address when connecting and by a GUID CommRef afterwards. A scan drives
 * itself: each scan reply advances the node and queues the next probe until the end node is
 * passed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;

using Jigfdt.Fdt100;

using Utilities;
using DTMBase.Interfaces;
using DTMBase.ENIP;
using DTMUtilities;

namespace DTMBase
{
    public class DTMDVSHARTGateway : DTM
    {
        /// <summary>
        /// Created only in ConfigureDTMCommsAndChannels, and every request and response method
        /// dereferences it, so that method must run before any of them; only
        /// InstanceGetCIPAttributeSingle checks it for null.
        /// </summary>
        ENIPComm eNIPComm;

        /// <summary>
        /// Both log fields are passed as the first two arguments of every LogCentral call made by
        /// the private log wrappers at the end of the class.
        /// </summary>
        string logClassName;
        string logInstanceName;

        /// <summary>
        /// No device image is supplied; this override and VendorLogo both return null.
        /// </summary>
        public override Image DeviceImage
        {
            get { return null; }
        }

        public override Image VendorLogo
        {
            get { return null; }
        }

        // CONSTRUCTOR

        public DTMDVSHARTGateway()
        {
            // Set before the first LogInfoEvent call because the log wrappers read both fields.
            logClassName = "DTMHARTEMI";
            logInstanceName = "DTM";

            LogInfoEvent("Entering DTMHARTEMI constructor");
            // Created by its own class name (it has no ProgId), the gateway describes itself; a
            // derived DTM sets its own configuration and then calls ConfigureDTMCommsAndChannels.
            if (GetType() == typeof(DTMDVSHARTGateway))
            {
                // ChannelCount sets how many channels ConfigureDTMCommsAndChannels creates, and
                // ProductName is the string InstanceSetCommunication compares with the connected
                // target's product name.
                DTMDeviceConfig = new Components.DTMDeviceConfig { ShortName = "DVS HART Gateway", LongName = "DVS HART Gateway", ProductName = "DVS-HART-Gateway", Descriptor = "EtherNet/IP 8 channel HART gateway", ChannelCount = 8, DTMFolder = @"Sydenex\DTM" };
                // The codes, GUID strings and flags are passed to AddFunction exactly as written.
                DTMDeviceConfig.AddFunction("Configuration", 0x34, "fdtConfiguration", "Sydenex.GatewayConfigurationUC", "04CF44DC-7FAA-466E-83A3-C35F38EA89C1", false, false);
                DTMDeviceConfig.AddFunction("Observe", 0x04, "fdtObserve", "Sydenex.HART8ChObserveUC", "FC51C0C8-E238-4249-ABC8-3B511C3BDE0C", true, false);
                // Must come after the configuration above, because channel creation reads
                // ChannelCount, DTMFolder, LongName, ShortName and ProductName from
                // DTMDeviceConfig.
                ConfigureDTMCommsAndChannels();
            }
        }

        // CLASS METHODS

        public void ConfigureDTMCommsAndChannels()
        {
            // Builds the communication layer and then one host channel per ChannelCount; the
            // ChannelName of each new DTMChannel becomes the key that links the FDT channel, its
            // ENIP channel and its parameter items.
            DTMChannel dtmChannel;

            LogInfoEvent("Entering ConfigureDTMCommsAndChannels");

            // Version and date strings come from DTMDeviceConfig and are only logged.
            LogInfoEvent("Product: " + DTMDeviceConfig.ProductName + ", version: " + DTMDeviceConfig.VersionString + ", date: " + DTMDeviceConfig.DateString);

            // Use the eNIPComm as the interface to the ENIP target/controller function
            eNIPComm = new ENIPComm(this);

            LogInfoEvent("Exiting ConfigureDTMCommsAndChannels");

            // The DTM itself is handed to each channel as its IAPIntface, so calls made by a
            // channel come back into this object.
            Interfaces.IAPIntface api = this;

            // host channels are defined immediately for the DTMHARTEMI

            for (int channelLoop = 0; channelLoop < DTMDeviceConfig.ChannelCount; ++channelLoop)
            {
                LogInfoEvent("About to create a new DTM Channel");

                // Channel numbers passed here start at 1, so with ChannelCount 8 the loop values 0
                // to 7 create channels 1 to 8.
                dtmChannel = new DTMChannel(  channelLoop + 1,
                                              DTMDeviceConfig.DTMFolder,
                                              DTMDeviceConfig.LongName,
                                              DTMDeviceConfig.ShortName,
                                              api);

                LogInfoEvent("Created a new DTM Channel");

                // This protocol id is the same one InstanceGetSupportedProtocols reports.
                dtmChannel.DownStreamProtocolId = "urn:fdt:protocol:2007#tcpip";

                // The channel is added to ChannelCollection, which InstanceSetCommunication later
                // iterates to send communication notifications.
                ChannelCollection.FdtChannels.Add(dtmChannel);

                LogInfoEvent("Added a new DTM Channel");

                // The ENIP channel is registered under the same ChannelName, which every later
                // GetChannelFromName lookup in this class relies on; it receives the zero-based
                // loop value, while the DTMChannel above receives the one-based number.
                eNIPComm.AddChannel(dtmChannel.ChannelName, channelLoop, 0, 63);

                LogInfoEvent("Added a new ENIP channel");

                // Each channel gets two keys, its ChannelName followed by "IPAddress" and by
                // "IPAddressFromDevice"; each item names the other as its second argument, and the
                // channel parameter methods read them back with these exact suffixes.
                DTMDeviceConfig.AddParameterItem(dtmChannel.ChannelName + "IPAddress", dtmChannel.ChannelName + "IPAddressFromDevice");
                DTMDeviceConfig.AddParameterItem(dtmChannel.ChannelName + "IPAddressFromDevice", dtmChannel.ChannelName + "IPAddress");

                LogInfoEvent("Added a new DTM Channel with IP address Interfaces");

            }

            // The count logged is the collection's total, so it includes any channels already
            // present before the loop ran.
            LogInfoEvent("Channels have been added to ChannelCollection: " + ChannelCollection.FdtChannels.Count.ToString());

        }

        /// <summary>
        /// Sets up the gateway connection: takes the CIP path from the "IpAddress" parameter (a key
        /// distinct from the per-channel "IPAddress" keys), sets the channel timeout, notifies each
        /// channel, connects, and accepts the target only if its product name equals
        /// DTMDeviceConfig.ProductName.
        /// </summary>
        public override bool InstanceSetCommunication()
        {
            string defaultEnipCIPPathSetting;

            defaultEnipCIPPathSetting = DTMDeviceConfig.GetParameterItemValue("IpAddress");
            eNIPComm.SetCIPPath(defaultEnipCIPPathSetting);

            // The value 6000 is passed to SetChannelTimeout as it stands.
            eNIPComm.SetChannelTimeout(6000);

            // Every ChannelCollection entry is treated as an IAPLocalChan here, so each must
            // implement that interface.
            foreach (IAPLocalChan channel in ChannelCollection)
            {
                channel.SetCommunicationNotification();
            }

            // On failure the ConnectMain wrapper has already cleared the online flag, so returning
            // false here leaves the DTM offline.
            if (!ConnectMain())
            {
                return false;
            }


            LogInfoEvent("Target connected ok, target is: " + eNIPComm.TargetProductName);

            // A connection to the wrong product is closed again, which clears the online flag set
            // by ConnectMain, and returns false.
            if (eNIPComm.TargetProductName != DTMDeviceConfig.ProductName)
            {
                LogErrorEvent("Target does not match DTM");
                DisconnectMain();
                return false;
            }

            // Tell the base layer and the DTM that the device is now online
            SetOnlineFlag(true);


            // Reaching this point means the main connection is open and the target matched the
            // configured product name.
            return true;
        }

        /// <summary>
        /// Opens a logical connection to one HART device on a channel: connects the main target and
        /// the channel if needed, finds or creates the client for the requested slave address, and
        /// queues a read-unique-identity request. It returns true as soon as the request is queued;
        /// the device's answer reaches the caller later through ProcessActionConnectionResponse.
        /// </summary>
        public override bool InstanceConnectRequest(string channelName,
                                                    IFdtCommunicationEvents callBack,
                                                    string invokeId,
                                                    string protocolId,
                                                    string fieldbusFrame)
        {
            ENIPClient eNIPClient;
            byte slaveAddress;
            string tag;
            ENIPTransaction eNIPTransaction = new ENIPTransaction();

            LogInfoEvent("Entering InstanceConnectRequest for channel: " + channelName);

            // The main target is connected lazily here, so a connect request can succeed without
            // an earlier InstanceSetCommunication; in that case the product check uses the literal
            // product string rather than DTMDeviceConfig.ProductName.
            if (!eNIPComm.MainTargetConnected)
            {
                LogInfoEvent("Need to connect main");

                if (!ConnectMain())
                {
                    LogInfoEvent("Failed to connect main");
                    return false;
                }

                LogInfoEvent("Target connected ok, product name is: " + eNIPComm.TargetProductName);

                if (eNIPComm.TargetProductName != "DVS-HART-Gateway")
                {
                    LogErrorEvent("Target does not match DTM");
                    DisconnectMain();
                    return false;
                }
            }

            ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
            if (eNIPChannel == null)
            {
                LogErrorEvent("Invalid channel name");
                return false;
            }

            // The return value of ConnectChannel is not used; the Connected check that follows
            // decides whether the request continues.
            if (!eNIPChannel.Connected)
            {
                LogErrorEvent("Trying to connect channel");
                eNIPComm.ConnectChannel(eNIPChannel);
            }

            if (!eNIPChannel.Connected)
            {
                LogErrorEvent("Failed to connect channel");
                return false;
            }


            SetDTMState(DTMState.GoingOnline);


            // The connect frame supplies the HART short address and the tag; the tag travels with
            // the transaction so the reply XML can echo it.
            if (!HARTHelper.DecodeHARTConnectRequestXML(fieldbusFrame, out slaveAddress, out tag))
            {
                LogErrorEvent("Connect request XML failed to decode");
                return false;
            }

            // Clients are reused per slave address, so connecting to an address a second time
            // updates the existing client rather than adding a duplicate.
            eNIPClient = eNIPChannel.GetClientFromSlaveAddress(slaveAddress);

            if (eNIPClient == null)
            {
                eNIPClient = new ENIPClient();
                eNIPClient.SlaveAddress = slaveAddress;
                eNIPChannel.ClientList.Add(eNIPClient);
            }

            // A new CommRef is issued on every connect, replacing any earlier one, so later
            // lookups that use the previous CommRef no longer find this client.
            eNIPClient.CommRef = Guid.NewGuid().ToString();
            eNIPClient.CallBack = callBack;


            // ConnectionResponse routes the reply to ProcessActionConnectionResponse through
            // InstanceOnENIPResponse.
            eNIPTransaction.ResponseAction = ENIPResponseAction.ConnectionResponse;
            eNIPTransaction.InvokeID = invokeId;
            eNIPTransaction.CommRef = eNIPClient.CommRef;
            eNIPTransaction.Tag = tag;
            eNIPTransaction.SlaveAddress = slaveAddress;

            // All three request kinds in this class use service 0x79 on class 0x40f, with the
            // instance set to ChannelNumber + 1; for example, ChannelNumber 0 gives instance 1.
            eNIPTransaction.Service = 0x79;
            eNIPTransaction.ClassId = 0x40f;
            eNIPTransaction.InstanceId = eNIPChannel.ChannelNumber + 1;
            eNIPTransaction.AttributeId = 0;

            // The reply to this request is decoded as a HART command 0 response, which supplies
            // the long address used by later transactions.
            eNIPTransaction.RequestData = HARTHelper.BuildReadUniqueIdentityRequest(slaveAddress);

            // The transaction is only queued here; nothing in this method waits for the device.
            eNIPChannel.TransactionStack.Add(eNIPTransaction);

            LogXML("InstanceConnectRequest for channel: " + channelName + ", request: ", eNIPTransaction.GetDebugString());


            return true;
        }

        /// <summary>
        /// Sends one HART command to a device that has already been connected: the frame provides
        /// the command byte, payload and CommRef, and the CommRef selects the client whose stored
        /// long address is used to encode the command.
        /// </summary>
        public override bool InstanceTransactionRequest(string channelName,
                                                        string invokeId,
                                                        string fieldbusFrame)
        {
            ENIPChannel eNIPChannel;
            ENIPClient eNIPClient;
            ENIPTransaction eNIPTransaction = new ENIPTransaction();
            byte command;
            byte[] hartTxPayload;
            string commRef;

            eNIPChannel = eNIPComm.GetChannelFromName(channelName);
            if (eNIPChannel == null)
            {
                LogErrorEvent("Can't find channel: " + channelName + "[InstanceTransactionRequest]");
                return false;
            }

            // The CommRef comes from the request XML, so it must be one issued by
            // InstanceConnectRequest on this same channel, or the client lookup below fails.
            if (!HARTHelper.DecodeHARTTransactionRequestXML(fieldbusFrame, out command, out hartTxPayload, out commRef))
            {
                LogErrorEvent("Can't decode XML on channel: " + channelName + "[InstanceTransactionRequest]");
                return false;
            }

            eNIPClient = eNIPChannel.GetClientFromCommRef(commRef);
            if (eNIPClient == null)
            {
                LogErrorEvent("Can't find client[InstanceTransactionRequest] on channel:" + channelName + ":" + commRef);
                return false;
            }


            eNIPTransaction.ResponseAction = ENIPResponseAction.TransactionResponse;
            eNIPTransaction.InvokeID = invokeId;
            eNIPTransaction.CommRef = commRef;
            // Transactions carry an empty tag; the error reply built in
            // ProcessActionTransactionResponse still writes this tag into its Tag attribute.
            eNIPTransaction.Tag = "";
            eNIPTransaction.SlaveAddress = eNIPClient.SlaveAddress;

            eNIPTransaction.Service = 0x79;
            eNIPTransaction.ClassId = 0x40f;
            eNIPTransaction.InstanceId = eNIPChannel.ChannelNumber + 1;
            eNIPTransaction.AttributeId = 0;

            // HartLongAddress is set only when ProcessActionConnectionResponse decodes a
            // successful command 0 reply, so the long frame is built from whatever that reply
            // stored for this client.
            eNIPTransaction.RequestData = HARTHelper.EncodeHARTLongCommand(command, eNIPClient.HartLongAddress, hartTxPayload);

            // As with connect, the result is delivered asynchronously through
            // InstanceOnENIPResponse with ResponseAction TransactionResponse.
            eNIPChannel.TransactionStack.Add(eNIPTransaction);

            LogXML("InstanceTransactionRequest for channel: " + channelName + ", request: ", eNIPTransaction.GetDebugString());


            return true;
        }

        /// <summary>
        /// Entry point for every completed ENIP transaction; it resolves the channel by name and
        /// hands the transaction to the handler that matches its ResponseAction.
        /// </summary>
        public override void InstanceOnENIPResponse(string channelName, ENIPTransaction enipTransaction)
        {
            ENIPChannel eNIPChannel;


            LogInfoEvent("Received response for: " + enipTransaction.ResponseAction);

            eNIPChannel = eNIPComm.GetChannelFromName(channelName);

            if (eNIPChannel == null)
            {
                LogErrorEvent("Invalid channel name[InstanceOnENIPResponse]");
                return;
            }


            // The three checks are independent ifs on one value, so at most one handler runs; a
            // ResponseAction outside these three is logged and ignored.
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
        /// Turns a command 0 reply into the connect response XML for the client identified by the
        /// transaction's CommRef. Exactly one OnConnectResponse call is made once the client is
        /// found: a success document when the reply decodes, otherwise a CommunicationError
        /// document carrying the tag.
        /// </summary>
        private void ProcessActionConnectionResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
        {
            ENIPClient eNIPClient;

            XNamespace deviceInformationXMLNameSpace = DTMDeviceConfig.DeviceServiceResponseNamespace;
            XNamespace deviceInformationNameSpace = DTMDeviceConfig.DeviceInformationNamespace;
            HARTLongAddress longAddress;
            XElement emiDeviceEntryXElement;
            XElement responseXElement;
            string connectResponseDocument;


            eNIPClient = eNIPChannel.GetClientFromCommRef(enipTransaction.CommRef);



            if (eNIPClient == null)
            {
                LogErrorEvent("Can't find client, id:" + enipTransaction.CommRef);
                return;
            }



            // A reply counts as usable only if the transport reports Success and the service is
            // 0x79; any other state or service goes straight to the error frame.
            if ((enipTransaction.State == ENIPTransactionState.Success) && (enipTransaction.Service == 0x79))
            {
                string errorMessage;
                byte universalCommandRevision;
                // The initial value of 1 is always replaced, because DecodeHARTCommand0 assigns
                // all of its out parameters.
                byte preambleCount = 1;

                // set online flag just in case we have gone offline
                SetOnlineFlag(true);


                if (HARTHelper.DecodeHARTCommand0(enipTransaction.ResponseData, out longAddress, out preambleCount, out universalCommandRevision, out errorMessage))
                {
                    XElement hartProductDescriptionXElement;
                    XElement hartAddressXElement;

                    emiDeviceEntryXElement = new XElement(deviceInformationXMLNameSpace + "EMIDeviceEntry", new XAttribute(XNamespace.Xmlns + "DeviceInformation", deviceInformationNameSpace.NamespaceName));
                    // The ResponseCode attribute is filled with the preambleCount output of
                    // DecodeHARTCommand0, and CommRef lets the caller use this connection in later
                    // transaction and disconnect requests.
                    responseXElement = new XElement(deviceInformationXMLNameSpace + "Response", new XAttribute(deviceInformationNameSpace + "Tag", enipTransaction.Tag), new XAttribute("ResponseCode", preambleCount), new XAttribute("CommRef", enipTransaction.CommRef));
                    // The product description lists the manufacturer id, device type id and the
                    // three address bytes taken from the decoded long address.
                    hartProductDescriptionXElement = new XElement(deviceInformationXMLNameSpace + "HARTProductDescription", new XAttribute("manufacturerId", longAddress.ManufacturerId), new XAttribute("deviceTypeId", longAddress.DeviceTypeId), new XAttribute("address1", longAddress.Address1), new XAttribute("address2", longAddress.Address2), new XAttribute("address3", longAddress.Address3));
                    // InstanceUpdateChildParameters searches for a HARTAddress element with an
                    // address attribute in this same namespace when it rewrites a child's
                    // parameters.
                    hartAddressXElement = new XElement(deviceInformationXMLNameSpace + "HARTAddress", new XAttribute("address", enipTransaction.SlaveAddress));
                    responseXElement.Add(hartProductDescriptionXElement);
                    responseXElement.Add(hartAddressXElement);
                    emiDeviceEntryXElement.Add(responseXElement);

                    // Store the HART Long Address for use in future transactions
                    eNIPClient.HartLongAddress = longAddress;

                    connectResponseDocument = XMLHelper.ConvertXMLElementToString(emiDeviceEntryXElement);
                    LogXML("Formatted connect response, invoke id: " + enipTransaction.InvokeID, connectResponseDocument);

                    eNIPClient.CallBack.OnConnectResponse(enipTransaction.InvokeID, connectResponseDocument);
                    // Returning here skips the failure frame below, so the callback is not called
                    // a second time.
                    return;
                }

                // A decode failure falls through to the shared error frame after logging the
                // decoder's message.
                LogErrorEvent("Invalid HART command 0 response: " + errorMessage);
            }
            else
            {
                LogErrorEvent("Communications error detected[ProcessActionConnectionResponse]." + enipTransaction.State + " " + enipTransaction.Service);
            }

            // Build a frame to respond that the connection failed
            emiDeviceEntryXElement = new XElement(deviceInformationXMLNameSpace + "EMIDeviceEntry", new XAttribute(XNamespace.Xmlns + "DeviceInformation", deviceInformationNameSpace.NamespaceName));
            // The failure document has no CommRef attribute; the caller matches it through the
            // invoke id and the tag.
            responseXElement = new XElement(deviceInformationXMLNameSpace + "CommunicationError", new XAttribute("ErrorText", "Communications Error"), new XAttribute(deviceInformationNameSpace + "Tag", enipTransaction.Tag));
            emiDeviceEntryXElement.Add(responseXElement);

            connectResponseDocument = XMLHelper.ConvertXMLElementToString(emiDeviceEntryXElement);
            LogXML("Formatted connect error response, invoke id: " + enipTransaction.InvokeID, connectResponseDocument);

            eNIPClient.CallBack.OnConnectResponse(enipTransaction.InvokeID, connectResponseDocument);
        }

        /// <summary>
        /// Turns a long-frame HART reply into a transaction response for the client owning the
        /// CommRef; on a failed transport state it sends a CommunicationError document and, on
        /// timeout, also reports an abort. Any exception is logged and not rethrown, so no callback
        /// is made for that reply.
        /// </summary>
        private void ProcessActionTransactionResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
        {
            ENIPClient eNIPClient;
            string transactionResponseDocument;

            LogInfoEvent("ProcessActionTransactionResponse, service: " + enipTransaction.Service.ToString() + ", state: " + enipTransaction.State.ToString());

            try
            {
                
                eNIPClient = eNIPChannel.GetClientFromCommRef(enipTransaction.CommRef);
                if (eNIPClient == null)
                {
                    LogErrorEvent("Can't find client[ProcessActionTransactionResponse], id:" + enipTransaction.CommRef);
                    return;
                }
                

                // Build a device information response
                XNamespace commonXMLNameSpace = DTMDeviceConfig.CommonNamespace;
                XNamespace deviceInformationXMLNameSpace = DTMDeviceConfig.DeviceServiceResponseNamespace;
                // The xmlns prefix on this root is bound to CommonNamespace, whereas the connect
                // and disconnect responses bind it to DeviceInformationNamespace.
                XElement emiDeviceEntryXElement = new XElement(deviceInformationXMLNameSpace + "EMIDeviceEntry", new XAttribute(XNamespace.Xmlns + "DeviceInformation", commonXMLNameSpace.NamespaceName));
                

                LogInfoEvent("Starting to process the response");

                if ((enipTransaction.State == ENIPTransactionState.Success) && (enipTransaction.Service == 0x79))
                {
                    string dataAsAString;
                    XElement responseXElement;
                    XElement statusXElement;
                    XElement codeXElement;

                    LogInfoEvent("ProcessActionTransactionResponse succeeded");

                    LogXML("Response data[ProcessActionTransactionResponse]", ArrayHelper.ConvertArrayToHexString(enipTransaction.ResponseData));

                    byte responseCode;
                    HARTLongAddress longAddress;
                    byte[] hartRxPayload;
                    string logMessage;
                    byte extendedStatus;
                    byte commandStatus;

                    // On a decode failure the response is still sent, with CommandStatus forced to
                    // 1 so the caller sees a failed command.
                    if (!HARTHelper.DecodeHARTLongCommand(enipTransaction.ResponseData, out responseCode, out hartRxPayload, out longAddress, out extendedStatus, out commandStatus, out logMessage))
                    {
                        commandStatus = 1;
                        LogErrorEvent("DecodeBBHARTResponse returned status: " + logMessage);
                    }

                    // ResponseCode and CommRef go on the Response element; the payload and status
                    // are added as children below.
                    responseXElement = new XElement(deviceInformationXMLNameSpace + "Response", new XAttribute("ResponseCode", responseCode), new XAttribute("CommRef", enipTransaction.CommRef));
                    emiDeviceEntryXElement.Add(responseXElement);


                    // A Payload element is written only when the reply carried data, encoded with
                    // the compact hex form from ArrayHelper.
                    if (hartRxPayload.Length > 0)
                    {
                        dataAsAString = ArrayHelper.ConvertArrayToCompactHexString(hartRxPayload);
                        XElement payloadXElement = new XElement(commonXMLNameSpace + "Payload", new XAttribute("PayloadFormat", dataAsAString));
                        responseXElement.Add(payloadXElement);
                    }

                    // CommandStatus is the decoded command status, or 1 after a decode failure.
                    statusXElement = new XElement(deviceInformationXMLNameSpace + "HARTStatus", new XAttribute("CommandStatus", commandStatus));

                    // Bit 7 chooses the element and is removed from the written value: 0x85
                    // becomes HARTExtendedStatus with 5, while 0x05 becomes HARTResponseCode with
                    // 5.
                    if ((extendedStatus & 0x80) == 0)
                    {
                        // Extended status not in force
                        codeXElement = new XElement(deviceInformationXMLNameSpace + "HARTResponseCode", new XAttribute("PayloadFormat", extendedStatus));
                    }
                    else
                    {
                        // Extended status is present
                        codeXElement = new XElement(deviceInformationXMLNameSpace + "HARTExtendedStatus", new XAttribute("PayloadFormat", (byte)(extendedStatus & 0x7f)));
                    }
                    statusXElement.Add(codeXElement);
                    responseXElement.Add(statusXElement);

                    dataAsAString = XMLHelper.ConvertXMLElementToString(emiDeviceEntryXElement);
                    LogXML("Formatted transaction response", dataAsAString);

                    // The invoke id from InstanceTransactionRequest ties this document to the
                    // original request.
                    eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, dataAsAString);
                }
                else
                {
                    LogErrorEvent("Communications error detected[ProcessActionTransactionResponse]." + enipTransaction.State.ToString() + " " + enipTransaction.Service);

                    // Build a frame to respond that the communication failed
                    XElement errorEntryXElement = new XElement(deviceInformationXMLNameSpace + "EMIDeviceEntry", new XAttribute(XNamespace.Xmlns + "DeviceInformation", commonXMLNameSpace.NamespaceName));
                    XElement errorXElement = new XElement(deviceInformationXMLNameSpace + "CommunicationError", new XAttribute("ErrorText", "Communications Error"), new XAttribute(commonXMLNameSpace + "Tag", enipTransaction.Tag));
                    errorEntryXElement.Add(errorXElement);

                    transactionResponseDocument = XMLHelper.ConvertXMLElementToString(errorEntryXElement);
                    LogXML("Formatted transaction[ProcessActionTransactionResponse] EMI error response", transactionResponseDocument);

                    // The error document is delivered before any abort, so the caller first gets a
                    // reply for its invoke id.
                    eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, transactionResponseDocument);

                    // Only a timeout leads to OnAbort; other failure states send the error
                    // document alone.
                    if (enipTransaction.State == ENIPTransactionState.TimeOut)
                    {
                        LogErrorEvent("Timeout indicated, indicate that the connection is aborted to base layer");
                        eNIPClient.CallBack.OnAbort(enipTransaction.CommRef);
                    }
                }
            }
            catch (Exception ex)
            {
                LogErrorEvent("ProcessResponse exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Handles one probe of a channel scan. A decoded command 0 reply adds the device's long
        /// address to ScanDeviceList; then, whatever the outcome, the node advances, progress is
        /// reported, and the scan either finishes with a result document or queues the next probe.
        /// </summary>
        private void ProcessActionScanResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
        {
            string logMessage;

            logMessage = "Service: " + enipTransaction.Service + ", State: " + enipTransaction.State + ", ScanStartNode: " + eNIPChannel.ScanStartNode + ", ScanEndNode: " + eNIPChannel.ScanEndNode + ", ScanCurrentNode: " + eNIPChannel.ScanCurrentNode;

            LogInfoEvent(logMessage);

            try
            {
                if (eNIPChannel == null)
                {
                    LogErrorEvent("Can't find channel[ProcessActionScanResponse], id:" + enipTransaction.CommRef);
                    return;
                }

                // Process the scan result
                if ((enipTransaction.State == ENIPTransactionState.Success) && (enipTransaction.Service == 0x79))
                {
                    HARTLongAddress longAddress;
                    string errorMessage;
                    byte preambleCount;
                    byte universalCommandRevision;

                    if (HARTHelper.DecodeHARTCommand0(enipTransaction.ResponseData, out longAddress, out preambleCount, out universalCommandRevision, out errorMessage))
                    {
                        // The short address stored with each found device is the node being
                        // probed, and BuildScanResult writes it out as DeviceAddress.
                        longAddress.ShortAddress = eNIPChannel.ScanCurrentNode;
                        LogXML("Adding device to the list",
                               "Short address: " + longAddress.ShortAddress +
                               "Manufacturer: " + longAddress.ManufacturerId +
                               "DeviceType: " + longAddress.DeviceTypeId +
                               "ResponseCode: " + preambleCount +
                               "ExtendedStatus: " + universalCommandRevision +
                               "Address1: " + longAddress.Address1 +
                               "Address2: " + longAddress.Address2 +
                               "Address3: " + longAddress.Address3);

                        // Make sure this device is in range
                        // This is needed on xHART 5011 as it allows us to put a device onto an address greater than 15
                        // with a response code of 6 which is setting the burst mode to the address
                        if (longAddress.ShortAddress > 15 && universalCommandRevision < 7)
                        {
                            // Don't add it.
                            LogInfoEvent("This device is not in valid range <0,15>, discarding it");
                        }
                        else
                        {
                            // ScanDeviceList is filled in ascending node order because nodes are
                            // probed one after another upward.
                            eNIPChannel.ScanDeviceList.Add(longAddress);
                        }
                    }
                    else
                    {
                        // A failed decode is treated as an empty address, not an error, and the
                        // scan continues.
                        LogInfoEvent("No HART device found at this location - error string: " + errorMessage);
                    }
                }


                // Ask read next device unique identity
                if (eNIPChannel.ScanCurrentNode < 255)
                {
                    // The increment stops at 255, so the node never goes past that value.
                    eNIPChannel.ScanCurrentNode++;
                }



                // Calculate scanning progress
                int progress = 100 * (eNIPChannel.ScanCurrentNode - eNIPChannel.ScanStartNode) / (eNIPChannel.ScanEndNode - eNIPChannel.ScanStartNode);

                // Progress multiplies before dividing to keep integer precision; with start 0, end
                // 63 and current 32 it is 3200 / 63 = 50. It is clamped to the range 0 to 100.
                if (progress < 0)
                {
                    progress = 0;
                }
                if (progress > 100)
                {
                    progress = 100;
                }

                // The clamped value fits in a short, so the cast keeps it unchanged.
                SendOnProgress("Progress", (short)(progress), true);


                // Check to see if the scan has completed
                if (eNIPChannel.ScanCurrentNode > eNIPChannel.ScanEndNode)
                {
                    // The scan ends once the current node passes the end node; with the range 0 to
                    // 63 set by InstanceScanRequest the final probe is node 63, after which the
                    // node becomes 64.
                    LogInfoEvent("Scan done");

                    // Notify the UI that the scan is complete
                    eNIPChannel.ScanBusy = false;
                    // ScanBusy is cleared so another InstanceScanRequest is accepted, and
                    // ScanComplete is set, unlike a cancelled scan.
                    eNIPChannel.ScanComplete = true;

                    // Disconnect the channel target
                    eNIPChannel.Target.Disconnect();

                    // The result document is built only from ScanDeviceList, after the channel
                    // target has been disconnected.
                    string xmlString = BuildScanResult(eNIPChannel);

                    LogXML("Scan response, invoke id: " + eNIPChannel.ScanInvokeId, xmlString);
                    // The result uses the invoke id stored by InstanceScanRequest, not one carried
                    // per probe.
                    SendOnScanResponse(eNIPChannel.ScanInvokeId, xmlString);
                }
                else
                {
                    // Continue to scan
                    LogInfoEvent("Continue the scan");
                    // Each reply queues exactly one new probe, so this code keeps one scan request
                    // outstanding at a time.
                    SendScanRequest(eNIPChannel);
                }
            }
            catch (Exception ex)
            {
                LogErrorEvent("ProcessResponse exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Ends a logical connection without sending anything to the device: it reads the CommRef
        /// from the first ENIPMessage element of the frame, answers the caller through the client's
        /// callback, and then removes the client from the channel.
        /// </summary>
        public override bool InstanceDisconnectRequest(string channelName, string invokeId, string fieldbusFrame)
        {
            string commRef = "";

            LogInfoEvent("Entering InstanceDisconnectRequest CommRef: " + invokeId);
            LogXML("Disconnect Message", fieldbusFrame);

            // Process input
            XNamespace deviceInformationXMLNameSpace = DTMDeviceConfig.DeviceServiceResponseNamespace;
            XNamespace deviceInformationNameSpace = DTMDeviceConfig.DeviceInformationNamespace;

            // Casting an XAttribute to string gives null when the attribute is missing; the client
            // lookup then decides whether the request continues.
            commRef = (string)(from el in XDocument.Parse(fieldbusFrame).Descendants(deviceInformationXMLNameSpace + "ENIPMessage")
                       select el).FirstOrDefault().Attribute("CommRef");

            ENIPChannel channel = eNIPComm.GetChannelFromName(channelName);

            if (channel == null)
            {
                LogErrorEvent("Disconnect[eNIPController.GetChannelFromName] could not find channel wanted");
                return false;
            }

            ENIPClient client = channel.GetClientFromCommRef(commRef);

            if (client == null)
            {
                LogErrorEvent("Disconnect[GetClientFromCommRef] could not find client wanted");
                return false;
            }

            XElement emiDeviceEntryXElement = new XElement(deviceInformationXMLNameSpace + "EMIDeviceEntry", new XAttribute(XNamespace.Xmlns + "DeviceInformation", deviceInformationNameSpace.NamespaceName));
            XElement responseXElement = new XElement(deviceInformationXMLNameSpace + "Response", new XAttribute("CommRef", commRef));
            emiDeviceEntryXElement.Add(responseXElement);

            string disConnectResponseDocument = XMLHelper.ConvertXMLElementToString(emiDeviceEntryXElement);
            LogXML("Disconnect response", disConnectResponseDocument);

            // The response is sent before the client is removed, because the callback is reached
            // through the client object.
            client.CallBack.OnDisconnectResponse(invokeId, disConnectResponseDocument);


            LogInfoEvent("Disconnect[ConnectResponse] Removing client");
            // After removal, later transaction or abort lookups with this CommRef no longer find a
            // client.
            channel.ClientList.Remove(client);

            LogInfoEvent("Exiting InstanceDisconnectRequest");

            return true;
        }

        /// <summary>
        /// Passes an abort for one connection to the ENIP channel; the CommRef is read from the
        /// first Request element in EmiDeviceEntryNamespace.
        /// </summary>
        public override void InstanceAbort(string channelName, string fieldbusFrame)
        {
            LogInfoEvent("InstanceAbort for: " + channelName);

            // Process input
            XNamespace emiDeviceEntryXmlNamespace = DTMDeviceConfig.EmiDeviceEntryNamespace;
            ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);

            if (eNIPChannel == null)
            {
                LogErrorEvent("Can't find channel[GetChannelFromName]");
                return;
            }

            var commRef = (string)(from responseElement in XDocument.Parse(fieldbusFrame).Descendants(emiDeviceEntryXmlNamespace + "Request") select responseElement).FirstOrDefault().Attribute("CommRef");

            LogInfoEvent("InstanceAbort for comm ref: " + commRef);

            eNIPChannel.AbortCommRef(commRef);
        }

        /// <summary>
        /// Returns a fixed document that does not depend on channelName, advertising the same tcpip
        /// protocol id assigned to each channel as its downstream protocol.
        /// </summary>
        public override string InstanceGetSupportedProtocols(string channelName)
        {
            XNamespace deviceZoneNameSpace = DTMDeviceConfig.DeviceZoneNamespace;
            XNamespace resultZoneNameSpace = DTMDeviceConfig.ChannelConfigResultNamespace;

            XElement channelConfigurationResultXElement = new XElement(deviceZoneNameSpace + "EMIDeviceEntry", new XAttribute(XNamespace.Xmlns + "DeviceInformation", resultZoneNameSpace.NamespaceName));
            XElement configurationResultXElement = new XElement(resultZoneNameSpace + "ConfigurationResult");
            XElement configurationProtocolInfoXElement = new XElement(resultZoneNameSpace + "ConfigurationProtocolInfo", new XAttribute("ProtocolIdentification", "urn:fdt:protocol:2007#tcpip"), new XAttribute("Class", "0xffff"));
            XElement supportedProtocolsXElement = new XElement(resultZoneNameSpace + "SupportedProtocols", new XAttribute("Version", "urn:fdt:protocol:2007#tcpip"));
            configurationProtocolInfoXElement.Add(supportedProtocolsXElement);
            configurationResultXElement.Add(configurationProtocolInfoXElement);
            channelConfigurationResultXElement.Add(configurationResultXElement);

            return XMLHelper.ConvertXMLElementToString(channelConfigurationResultXElement);
        }

        /// <summary>
        /// Reports the two stored IP-address items for a channel; the configured address goes into
        /// the Tag attribute of EMIDevice, and the device-reported address into
        /// IPAddressFromDevice.
        /// </summary>
        public override string InstanceGetChannelParameters(string channelName, string parameterPath, string protocolId)
        {
            string ipAddressToGive;
            string ipAddressFromDevice;
            
            LogInfoEvent("Getting Channel parameters for " + channelName);

            ipAddressToGive = DTMDeviceConfig.GetParameterItemValue(channelName + "IPAddress");
            ipAddressFromDevice = DTMDeviceConfig.GetParameterItemValue(channelName + "IPAddressFromDevice");

            XNamespace resultZoneNameSpace = DTMDeviceConfig.ChannelConfigResultNamespace;
            XNamespace deviceInformationNameSpace = DTMDeviceConfig.DeviceInformationNamespace;
            XElement emiDeviceEntryXElement = new XElement(resultZoneNameSpace + "EMIDeviceEntry", new XAttribute(XNamespace.Xmlns + "DeviceInformation", deviceInformationNameSpace.NamespaceName));
            // EMIChannel and EMIDevice are created without a namespace, while their attributes and
            // ChannelProtocol use DeviceInformationNamespace.
            XElement channelXElement = new XElement("EMIChannel");
            XElement protocolXElement = new XElement(deviceInformationNameSpace + "ChannelProtocol", new XAttribute("Id", ""));
            channelXElement.Add(protocolXElement);
            XElement deviceXElement = new XElement("EMIDevice", new XAttribute(deviceInformationNameSpace + "Tag", ipAddressToGive), new XAttribute(deviceInformationNameSpace + "IPAddressFromDevice", ipAddressFromDevice));
            emiDeviceEntryXElement.Add(channelXElement);
            emiDeviceEntryXElement.Add(deviceXElement);

            return XMLHelper.ConvertXMLElementToString(emiDeviceEntryXElement);
        }

        /// <summary>
        /// Accepts a channel address change only if the request's IPAddress equals the stored
        /// IPAddressFromDevice; for example, with stored value A and a request of IPAddress A with
        /// NewIPAddress B, the channel's IPAddress item becomes B.
        /// </summary>
        public override bool InstanceSetChannelParameters(string channelName, string parameterPath, string protocolId, string xmlDocument)
        {
            string ipAddressToGive;
            string ipAddressFromDevice;

            LogInfoEvent("Setting Channel parameters for " + channelName);
            LogXML("Setting Channel parameters for " + channelName, xmlDocument);

            // Both stored values are read before the input check; they are used only for logging
            // and for the comparison below.
            ipAddressToGive = DTMDeviceConfig.GetParameterItemValue(channelName + "IPAddress");
            ipAddressFromDevice = DTMDeviceConfig.GetParameterItemValue(channelName + "IPAddressFromDevice");

            LogInfoEvent("config IP Address: " + ipAddressToGive + ", current IP address: " + ipAddressFromDevice);


            if (String.IsNullOrEmpty(xmlDocument))
            {
                return false;
            }



            string endNodeAddressString;
            if (!XMLHelper.GetAttributeValueFromXml(xmlDocument, "EMIDevice", "IPAddress", out endNodeAddressString))
            {
                LogInfoEvent("can't get the ip address from the xml message");
                return false;
            }

            // A mismatch shows the error text to the user through the frame and changes nothing.
            if (endNodeAddressString != ipAddressFromDevice)
            {
                LogInfoEvent("Current ip address does not match, can't set ip address");

                string responseString = "EMI does not support IP change";
                
                LogErrorMessageToFrame(responseString);
                return false;
            }

            // Update the host channel IP address
            if (XMLHelper.GetAttributeValueFromXml(xmlDocument, "EMIDevice", "NewIPAddress", out endNodeAddressString))
            {
                ipAddressToGive = endNodeAddressString;
                DTMDeviceConfig.SetParameterItemValue(channelName + "IPAddress", ipAddressToGive);
            }


            // Clearing the persistence flag is what marks the changed parameters for the frame.
            SetPersistenceFlag(false);

            return true;
        }

        /// <summary>
        /// Accepts a child whenever the child info contains the substring HARTDTM; the test is
        /// case-sensitive, and any other child is refused.
        /// </summary>
        public override bool InstanceValidateAddChild(string channelName, string strChildInfo)
        {
            bool isHartChild = strChildInfo.IndexOf("HARTDTM") > -1;

            LogInfoEvent("InstanceValidateAddChild, " + isHartChild.ToString());

            return isHartChild;
        }

        /// <summary>
        /// Rewrites the first HARTAddress element's address attribute to the given slave address
        /// and returns the re-serialized root; for example, slaveAddress 5 gives address="5". When
        /// no such element is found, the original text is returned with false.
        /// </summary>
        public override bool InstanceUpdateChildParameters(string parameters, byte slaveAddress, out string parametersUpdate)
        {
            XNamespace emiDeviceEntryXmlNamespace = DTMDeviceConfig.DeviceServiceResponseNamespace;
            XNamespace anonNameSpace = "";
            XDocument receivedDocument = XDocument.Parse(parameters);

            // On an XDocument, Descendants() lists the root element first, so this is the root,
            // and the root is also what gets serialized below.
            XElement enipMessageXElement = receivedDocument.Descendants().FirstOrDefault();
            if (enipMessageXElement != null)
            {
                // The xmlns attribute change is kept only on the success path; the false path
                // returns the original string, so the change is dropped.
                enipMessageXElement.SetAttributeValue(anonNameSpace + "xmlns", "uri:fdt:2007");
            }

            XElement deviceResponseXElement = (from responseElement in
                                                   receivedDocument.Descendants(emiDeviceEntryXmlNamespace + "HARTAddress")
                                               select responseElement).FirstOrDefault();

            if (deviceResponseXElement != null && deviceResponseXElement.Attribute("address") != null)
            {
                deviceResponseXElement.SetAttributeValue("address", slaveAddress.ToString());
                parametersUpdate = XMLHelper.ConvertXMLElementToString(enipMessageXElement);
                return true;
            }

            parametersUpdate = parameters;
            return false;
        }

        /// <summary>
        /// Releases communication in ENIPComm first and then clears the online flag.
        /// </summary>
        public override bool InstancePrepareToReleaseCommunication()
        {
            LogInfoEvent("Entering InstancePrepareToReleaseCommunication");
            eNIPComm.PrepareToReleaseCommunication();

            LogInfoEvent("InstancePrepareToReleaseCommunication After ReleaseCommunication");
            SetOnlineFlag(false);

            return true;
        }

        public override bool InstancePrepareToRelease()
        {
            LogInfoEvent("Entering InstancePrepareToRelease");
            eNIPComm.PrepareToRelease();

            return true;
        }

        /// <summary>
        /// Starts a scan of short addresses 0 to 63 on one channel: it refuses while a scan is
        /// busy, connects the channel if needed, resets the scan state and queues the first probe.
        /// The result arrives later through ProcessActionScanResponse.
        /// </summary>
        public override bool InstanceScanRequest(string channelName,
                                                 string invokeId,
                                                 string request)
        {
            ENIPChannel channel;

            channel = eNIPComm.GetChannelFromName(channelName);
            if (channel == null)
            {
                LogErrorEvent("Can't find channel: " + channelName + "[InstanceScanRequest]");
                return false;
            }
            if (channel.ScanBusy)
            {
                LogErrorEvent("Scan already busy for channel: " + channelName + "[InstanceScanRequest]");
                return false;
            }

            if (!channel.Connected)
            {
                if (!eNIPComm.ConnectChannel(channel))
                {
                    LogErrorEvent("ScanRequest could not connect channel: " + channelName);
                    return false;
                }
            }



            LogInfoEvent("Scan request for channel: " + channelName + ", invoke id: " + invokeId);


            // These fields must be set before SendScanRequest, which reads ScanCurrentNode and
            // ScanInvokeId; clearing ScanDeviceList stops a previous result from mixing into this
            // one.
            channel.ScanStartNode = 0;
            channel.ScanEndNode = 63;
            channel.ScanInvokeId = invokeId;
            channel.ScanCurrentNode = channel.ScanStartNode;
            channel.ScanBusy = true;
            channel.ScanDeviceList.Clear();

            SendScanRequest(channel);

            return true;
        }

        /// <summary>
        /// Removes the channel's queued scan probes and resets both flags; no scan response is sent
        /// to the caller.
        /// </summary>
        public override bool InstanceScanCancelAction(string channelName, string invokeId)
        {
            LogInfoEvent("Scan cancel action request for channel: " + channelName + ", invoke id: " + invokeId);

            ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
            if (eNIPChannel == null)
            {
                LogErrorEvent("Can't find channel:" + channelName + "[InstanceScanCancelAction]");
                return false;
            }

            eNIPChannel.RemoveAllScanTransactions();

            eNIPChannel.ScanBusy = false;
            // ScanComplete is false here, which tells a cancelled scan apart from one that
            // finished, where it is set to true.
            eNIPChannel.ScanComplete = false;

            return true;
        }


        /// <summary>
        /// Returns false before ConfigureDTMCommsAndChannels has created eNIPComm; after that the
        /// call is passed straight through.
        /// </summary>
        public override bool InstanceGetCIPAttributeSingle(ushort classID, ushort instanceID, ushort attributeID, ref byte[] response)
        {
            if (eNIPComm == null)
            {
                return false;
            }

            return eNIPComm.GetCIPAttributeSingle(classID, instanceID, attributeID, ref response);
        }


        /// <summary>
        /// Queues one read-unique-identity probe for the channel's current scan node; replies are
        /// routed back by channel name to ProcessActionScanResponse.
        /// </summary>
        void SendScanRequest(ENIPChannel eNIPChannel)
        {
            LogInfoEvent("Adding scan node for: " + eNIPChannel.ChannelName + ", Node: " + eNIPChannel.ScanCurrentNode.ToString());

            ENIPTransaction eNIPTransaction = new ENIPTransaction();

            eNIPTransaction.ResponseAction = ENIPResponseAction.ScanResponse;
            // Every probe in one scan shares the invoke id stored by InstanceScanRequest.
            eNIPTransaction.InvokeID = eNIPChannel.ScanInvokeId;
            // Each probe gets its own upper-case GUID CommRef that is not tied to any client; scan
            // replies are matched through the channel, not through a client.
            eNIPTransaction.CommRef = Guid.NewGuid().ToString().ToUpper();
            eNIPTransaction.Tag = "";
            eNIPTransaction.SlaveAddress = eNIPChannel.ScanCurrentNode;

            eNIPTransaction.Service = 0x79;
            eNIPTransaction.ClassId = 0x40f;
            eNIPTransaction.InstanceId = eNIPChannel.ChannelNumber + 1;
            eNIPTransaction.AttributeId = 0;

            eNIPTransaction.RequestData = HARTHelper.BuildReadUniqueIdentityRequest(eNIPChannel.ScanCurrentNode);

            eNIPChannel.TransactionStack.Add(eNIPTransaction);
        }


        /// <summary>
        /// Produces the scan result document with one HARTDevice element per ScanDeviceList entry,
        /// in list order; an empty list yields a root with no children.
        /// </summary>
        private string BuildScanResult(ENIPChannel eNIPChannel)
        {
            XNamespace emiDeviceEntryXmlNamespace = DTMDeviceConfig.EmiDeviceEntryNamespace;
            XNamespace deviceInformationXmlNamespace = DTMDeviceConfig.DeviceInformationNamespace;
            XNamespace deviceServiceResponseXmlNamespace = DTMDeviceConfig.DeviceServiceResponseNamespace;
            XNamespace hartXmlNamespace = DTMDeviceConfig.HartNamespace;
            XNamespace xsiXmlNamespace = "http://www.w3.org/2001/XMLSchema-instance";



            // All four prefixes are declared on the root so child elements and attributes
            // serialize with these prefixes.
            XElement emiDeviceEntryXElement = new XElement(emiDeviceEntryXmlNamespace + "EMIDeviceEntry",
                                              new XAttribute(XNamespace.Xmlns + "DeviceInformation", deviceInformationXmlNamespace.NamespaceName),
                                              new XAttribute(XNamespace.Xmlns + "ServiceResponse", deviceServiceResponseXmlNamespace.NamespaceName),
                                              new XAttribute(XNamespace.Xmlns + "HART", hartXmlNamespace.NamespaceName),
                                              new XAttribute(XNamespace.Xmlns + "xsi", xsiXmlNamespace.NamespaceName));

            foreach (HARTLongAddress longAddress in eNIPChannel.ScanDeviceList)
            {
                // Manufacturer, device type and short address are written as decimal strings, and
                // Tag is written empty.
                XElement deviceListEntry = new XElement(hartXmlNamespace + "HARTDevice",
                                                           new XAttribute(deviceServiceResponseXmlNamespace + "Manufacturer", longAddress.ManufacturerId.ToString()),
                                                           new XAttribute(deviceServiceResponseXmlNamespace + "DeviceType", longAddress.DeviceTypeId.ToString()),
                                                           new XAttribute(deviceServiceResponseXmlNamespace + "DeviceAddress", longAddress.ShortAddress.ToString()),
                                                           new XAttribute(deviceInformationXmlNamespace + "Tag", ""));
                emiDeviceEntryXElement.Add(deviceListEntry);
            }


            return XMLHelper.ConvertXMLElementToString(emiDeviceEntryXElement);
        }

        /// <summary>
        /// Mirrors the outcome of eNIPComm.ConnectMain into the online flag, so callers only need
        /// to check the return value.
        /// </summary>
        private bool ConnectMain()
        {
            LogInfoEvent("Entering ConnectMain");

            if (!eNIPComm.ConnectMain())
            {
                LogInfoEvent("Connect Main failed");
                SetOnlineFlag(false);
                return false;
            }

            SetOnlineFlag(true);
            return true;
        }

        /// <summary>
        /// Besides closing the main connection, this clears the online flag and moves the DTM state
        /// back to CommunicationSet.
        /// </summary>
        private void DisconnectMain()
        {
            LogInfoEvent("DisconnectMain, Entering method");

            eNIPComm.DisconnectMain();

            SetOnlineFlag(false);
            SetDTMState(DTMState.CommunicationSet);
        }

        /// <summary>
        /// Each log wrapper forwards to LogCentral with logClassName and logInstanceName placed in
        /// front of its own arguments.
        /// </summary>
        private void LogString(string parm, string value)
        {
            LogCentral.LogString(logClassName, logInstanceName, parm, value);
        }

        /// <summary>
        /// The two LogXML overloads differ only in whether the body is an XDocument or an XML
        /// string.
        /// </summary>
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
    }
}
