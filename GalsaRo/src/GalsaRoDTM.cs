using DTMBase;
using DTMBase.Components;
using DTMBase.ENIP;
using DTMBase.Interfaces;
using DTMUtilities;
using FFLinkObjects;
using FFLinkObjects.CIPObjects;
using FFLinkObjects.FFObjects;
using Jigfdt.Fdt100;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Linq;
using Utilities;

namespace GalsaRo
{
   /// <summary>
   /// The frame finds this class through COM by this Guid and ProgId, so changing either turns it
   /// into a different component.
   /// </summary>
   [ComVisible(true)]
   [Guid("52492E61-7173-4A62-BD4A-44F3E65C85FC")] // Guid:GalsaRo.GalsaRoDTM 
   [ProgId("Sydenex.FFLinkDTM")]
   public class GalsaRoDTM : DTM
   {
      /// <summary>
      /// The same FMS timeout is put into every GetOD, Read and Write request.
      /// </summary>
      private ushort fmsTimeout = 2000;

      //This GUID is used for the ProtocolGUID and springs from SerialHart.
      private const string childProtocolGUIDH1 = "036D1691-387B-11D4-86E1-00E0987270B9";
      //This is the minimum firmware version we recommending pemitting to be connected to this DTM
      private const float minimumProductFirmware = 0.001f;

      //The FFLink uses FF over ENIP. The ENIPComm class encapsulates the Ethernet connection.
      private ENIPComm eNIPComm;

      //This is a timer for performing scans on the network
      System.Timers.Timer deviceTimer = new System.Timers.Timer();
      private string logClassName;
      private string logInstanceName;
      
      /// <summary>
      /// Stays null until the first InstanceScanRequest creates it. A new list is started for each
      /// scan.
      /// </summary>
      List<FFLinkObjectH1DeviceDiagnostics> discoveredNodes;

      /// <summary>
      /// scanDeviceIndex is the position in scanDeviceList of the next node to request. Both are
      /// reset by InstanceScanRequest and rebuilt by BuildScanLiveList.
      /// </summary>
      private int scanDeviceIndex;
      private List<byte> scanDeviceList;
      private int scanElapsedTicks;
      private FFLinkObjectGeneralStatus fFLinkObjectGeneralStatus;

      public override Image DeviceImage
      {
         get { return Properties.Resources.FFLink; }
      }

      public override Image VendorLogo
      {
         get { return Properties.Resources.SydenexLogo; }
      }



      public GalsaRoDTM()
      {
         logClassName = "FFLink";
         logInstanceName = "-";
         LogInfoEvent("Constructor");
         ConfigureDTM();
         // This starts above the freshness threshold of 45, so FreshlyScanned reports false until
         // a scan has run.
         scanElapsedTicks = 99;
         //Create a timer for scanning
         deviceTimer.Interval = 500;
         // The handler only advances scanElapsedTicks. FreshlyScanned and the scan code read and
         // reset that value.
         deviceTimer.Elapsed += new ElapsedEventHandler(deviceTimerElapsed);
         deviceTimer.Enabled = true;
         LogInfoEvent("Constructor Complete");
      }

      private void ConfigureDTM()
      {
         fFLinkObjectGeneralStatus = new FFLinkObjectGeneralStatus();

         //This is a single channel application so configure the DeviceConfig and initialize the EIPCore class.
         //The DTMDeviceConfig gives the FDTManager and Framework infomation and behaviors required by this specific DTM device

         DTMDeviceConfig newDtmDeviceConfig = new DTMDeviceConfig();

         LogInfoEvent("ConfigureDTM  -  Start");

         //First setup some general device information
         newDtmDeviceConfig.Vendor = "Sydenex Inc";
         newDtmDeviceConfig.ShortName = "FF Link";
         newDtmDeviceConfig.LongName = "FF Link";
         newDtmDeviceConfig.ProductName = "FF Link/B";
         newDtmDeviceConfig.Descriptor = "Ethernet Foundation Fieldbus H1 Link Master";
         newDtmDeviceConfig.ManufacturerID = 0x55A;
         newDtmDeviceConfig.DeviceTypeId = 0x000C;  //Assigned by FDT group for EIP devices
         newDtmDeviceConfig.ProductCode = 0x78;
         newDtmDeviceConfig.MajorVersion = 1;
         newDtmDeviceConfig.MinorVersion = 02;
         newDtmDeviceConfig.DateString = "2026-02-19";
         newDtmDeviceConfig.DeviceIcon = "GalsaRo.ico";
         newDtmDeviceConfig.SupportedLanguages = new List<ushort>();
         newDtmDeviceConfig.SupportedLanguages.Add(1033);
         newDtmDeviceConfig.ChannelCount = 1;
         LogInfoEvent("ConfigureDTM  -  1");
         newDtmDeviceConfig.DTMFolder = @"Sydenex\DTM";

         //Now add specific FDT functions - note the message name doesn't match - eg com, config, observe
         newDtmDeviceConfig.AddBusCategory("Foundation Fieldbus H1", childProtocolGUIDH1);
         // Each function registers a user control by name and GUID. Only Observe passes true in
         // the first flag, and only ShortAddress passes true in the second.
         newDtmDeviceConfig.AddFunction("Configuration", 52, "fdtConfiguration", "Sydenex.GatewayConfigurationUC", "04CF44DC-7FAA-466E-83A3-C35F38EA89C1", false, false);
         newDtmDeviceConfig.AddFunction("About", 53, "", "Sydenex.AboutUC", "FC0F227F-C669-4EF0-AD09-2EA379DCEFEB", false, false);
         newDtmDeviceConfig.AddFunction("ShortAddress", 54, "fdtConfiguration", "Sydenex.SlaveAddressUC", "20C3BF29-E679-42ED-8429-8405D68A8103", false, true);
         newDtmDeviceConfig.AddFunction("Observe", 4, "fdtObserve", "Sydenex.GalsaRoObserveUC", "E20E4FD2-8F99-4038-9EDE-40BE311CE00A", true, false);

         LogInfoEvent("ConfigureDTM  -  2");
         //Now set the tag in the DeviceConfig
         newDtmDeviceConfig.SetTag(newDtmDeviceConfig.LongName);
         LogInfoEvent("ConfigureDTM  -  3");
         //Now set this value in the DTM - so that calls passing a channel can find the correct settings
         DTMDeviceConfig = newDtmDeviceConfig;
         LogInfoEvent("ConfigureDTM  -  3.5");
         //Next create the ENIPComm object that encapsulates the ENIP/CIP stack and
         //handles connections and and transmission and reception of messages
         eNIPComm = new ENIPComm(this);

         LogInfoEvent("ConfigureDTM  -  4");
         //Now create the channels - in this case the FF Link only has one channel
         //Instead of overriding the methods in the base channel we pass an event handler 
         //for the transaction response messages 
         //We also pass protocol and bus category information for the first stage of connecting.

         DTMBase.Interfaces.IAPIntface myAPIntface = this;

         for (int i = 0; i < newDtmDeviceConfig.ChannelCount; i++)
         {
            LogInfoEvent("ConfigureDTM  -  5");
            // Channel numbers start at 1. ENIPComm is given the zero-based index i as its target
            // connection ID.
            DTMChannel tmpChannel = new DTMChannel(i + 1, DTMDeviceConfig.DTMFolder, DTMDeviceConfig.LongName,
                                                          DTMDeviceConfig.ShortName, myAPIntface);
            LogInfoEvent("ConfigureDTM  -  6");
            // This has to be the same GUID that AddBusCategory and InstanceGetSupportedProtocols
            // use, so the frame pairs child DTMs consistently.
            tmpChannel.DownStreamProtocolId = childProtocolGUIDH1;


            //Now add the DTM Channel to the collection
            ChannelCollection.FdtChannels.Add(tmpChannel);
            LogInfoEvent("ConfigureDTM  -  7");
            // Now we can add the ENIP channel 
            // NOTE  - the number used here is the TargetConnectionID NOT the channel index
            // each connection will get its own channel index.
            eNIPComm.AddChannel(tmpChannel.ChannelName, i, 0, 2);

            LogInfoEvent("ConfigureDTM  -  8");
            //Next add the variables to the DTMDeviceConfig - This is done so that if the channel
            //names change so will the configuration variables - this isn't the best approach but
            //it is what provided in the reference example DTM code so I have continued to follow
            //it here

            //Now add channel tag and ID parameters to deviceConfig so we have a storage place
            newDtmDeviceConfig.AddParameterItem(tmpChannel.ChannelName + "_ChannelTag", tmpChannel.ChannelName + "Tag");
            newDtmDeviceConfig.AddParameterItem(tmpChannel.ChannelName + "_ChannelId", tmpChannel.ChannelName);
            LogInfoEvent("ConfigureDTM  -  9");
         }

         //Set the default interval for network polling of the FFLink

         eNIPComm.SetChannelScanReportInterval(600);

         LogErrorEvent("ConfigureDTM Channels Added " + this.ChannelCollection.FdtChannels.Count.ToString());

      }

      #region Network Device Scan Methods.

      private void deviceTimerElapsed(object sender, ElapsedEventArgs e)
      {
         // The cap stops the count from growing for the whole life of the instance. Any value of
         // 45 or more already means "not fresh", so the exact ceiling does not matter.
         if (scanElapsedTicks < 30000)
         {
            scanElapsedTicks++;
         }
      }

      public override bool FreshlyScanned()
      {
         LogInfoEvent("Freshly Scanned - Last Scan: " + scanElapsedTicks.ToString() + " ticks.");
         // The threshold is 45 ticks of 500 ms, so a scan counts as fresh for about 22.5 s. A
         // positive check pulls the count back to 10, which gives another (45 - 10) x 0.5 = 17.5 s
         // before it goes stale.
         if (scanElapsedTicks < 45) { scanElapsedTicks = 10; }
         return (scanElapsedTicks < 45);
      }

      #endregion Network Device Scan Methods.

      //This method is called by the channel object (not DTMInstance) AFTER the channel has connected
      //all the one time stuff is not repeated for further channels
      public override bool InstanceConnectRequest(string channelName, IFdtCommunicationEvents callBack,
                                            string invokeId, string protocolId, string fieldbusFrame)
      {
         LogInfoEvent("InstanceConnectRequest - " + channelName);
         // The main target connection and the product-name check are done only while the target
         // is not connected. A wrong product is disconnected again and the DTM reported offline.
         if (!eNIPComm.MainTargetConnected)
         {
            LogInfoEvent("InstanceConnectRequest - Main Target Not Connected Yet - Connection....");
            if (!ConnectMain())
            {
               LogInfoEvent("InstanceConnectRequest - Main Target Not Connected");
               return false;
            }

            LogInfoEvent("InstanceConnectRequest - Target ProductName = " + eNIPComm.TargetProductName);
            // The target must report the same product name that ConfigureDTM sets as ProductName.
            // Any other device connected at that address is refused.
            if (eNIPComm.TargetProductName != "FF Link/B")
            {
               LogErrorEvent("InstanceSetCommunication - Target ProductName Mismatch.");
               DisconnectMain();
               return (false);
            }
         }

         ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);

         if (eNIPChannel == null) { LogErrorEvent("InstanceConnectRequest - ENIP Channel NULL"); return false; }

         if (!eNIPChannel.Connected)
         {
            LogErrorEvent("InstanceConnectRequest - Attempting to Connect Channel");
            eNIPComm.ConnectChannel(eNIPChannel);
         }

         // ConnectChannel's result is not used, so the channel state is checked again to see
         // whether the attempt worked.
         if (!eNIPChannel.Connected)
         {
            LogErrorEvent("InstanceConnectRequest - Channel Not Connected");
            return false;
         }

         SetDTMState(DTMState.GoingOnline);
         if (!FoundationFieldbusHelper.DecodeH1ConnectRequestXML(fieldbusFrame))
         {
            LogErrorEvent("DecodeH1ConnectRequestXML - Invalid XML");
            return false;
         }
         //The ENIPClient class has a great deal more flexibilty built in than was utilized by this implementation
         //It can hold more than one Class3 connection and any number of Class1 and Class2 connections
         //Since this DTM only deals with one channel per instance (or client) and only one Class3
         //connection per channel the UCMM request results in a single channel with a blank
         //Class2Address

         //Stand alone DTM ONLY
         byte slaveAddress = 0;
         // Slave address 0 is used as the key for the one client a channel holds here. Repeated
         // connects on the same channel reuse it instead of adding another client.
         ENIPClient eNIPClient = eNIPChannel.GetClientFromSlaveAddress(slaveAddress);
         if (eNIPClient == null)
         {
            eNIPClient = new ENIPClient();
            eNIPChannel.ClientList.Add(eNIPClient);
         }

         // A new CommRef is issued on every connect, even when the slave-0 client is reused.
         // Transaction, disconnect and abort requests are matched to the client by this value, so
         // any earlier CommRef stops matching.
         eNIPClient.CommRef = Guid.NewGuid().ToString();
         eNIPClient.CallBack = callBack;
         string fdtFrame = FoundationFieldbusHelper.EncodeH1ConnectResponseXML(eNIPClient.CommRef);

         LogXML("InstanceConnectRequest - Immediate OnConnectResponse", fdtFrame);
         // The connect response goes to the frame synchronously, before this method returns.
         eNIPClient.CallBack.OnConnectResponse(invokeId, fdtFrame);
         return true;
      }

      /// <summary>
      /// Receives FDT Request calls passed to the specified channel from the C# DTM
      /// Converts FDT XML Formated requests to a series of ENIP Transactions
      /// registers an asynchronous handling method in the response to deal with completion
      /// </summary>
      /// <param name="channelName"></param>
      /// <param name="invokeId"></param>
      /// <param name="fieldbusFrame"></param>
      /// <returns></returns>
      public override bool InstanceTransactionRequest(string channelName, string invokeId, string fieldbusFrame)
      {
         H1TransactionParameters h1TransactionParameters = new H1TransactionParameters();

         ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
         if (eNIPChannel == null) { LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - ENIP Channel NULL"); return false; }


         if (!FoundationFieldbusHelper.DecodeH1TransactionRequestXML(fieldbusFrame, ref h1TransactionParameters))
         {
            LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - DecodeH1TransactionRequestXML Failed");
            return false;
         }
         LogInfoEvent("InstanceTransactionRequest (" + channelName + ") - DecodeH1TransactionRequestXML Type = " + h1TransactionParameters.TransactionType);
         //First we match the CommRef to the channel this came from
         ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(h1TransactionParameters.CommRef);
         if (eNIPClient == null)
         {
            LogErrorEvent("InstanceTransactionRequest (" + channelName + ") - No ENIPClient matching CommRef - " + h1TransactionParameters.CommRef);
            return false;
         }

         bool result = false;
         ENIPTransaction enipTransaction = new ENIPTransaction();
         enipTransaction.ResponseAction = ENIPResponseAction.TransactionResponse;

         // Each transaction type is checked by its own if and sets result. A type not listed here
         // leaves result false, and the request is rejected without anything being queued.
         if (h1TransactionParameters.TransactionType == H1TransactionType.SmIdentifyRequest)
         {
            enipTransaction.SubType = ENIPTransactionSubType.GetDiagnosticsForSMIdentify;
            // SMIdentify and FMSInitiate are the only requests that store NodeId on the client.
            // Later GetOD, Read and Write requests take their StationAddress from it, so they
            // reach whichever node was last identified or initiated on this client.
            eNIPClient.SlaveAddress = h1TransactionParameters.NodeId;
            enipTransaction.Service = (byte)CIPServiceCodeType.Get_Attribute_Single;
            enipTransaction.ClassId = 0x435;
            // For these requests the H1 node address doubles as the CIP instance, so a node above
            // 255 cannot be expressed here.
            enipTransaction.InstanceId = h1TransactionParameters.NodeId;  //the node address is also the instance
            enipTransaction.AttributeId = 1;
            enipTransaction.RequestData = new byte[0];
            result = true;
         }

         // This sends exactly the same request as SMIdentify. Only the SubType differs, and it
         // decides whether the response is encoded as an identify or an initiate response.
         if (h1TransactionParameters.TransactionType == H1TransactionType.FmsInitiateRequest)
         {
            enipTransaction.SubType = ENIPTransactionSubType.FMSInitiate;
            eNIPClient.SlaveAddress = h1TransactionParameters.NodeId;
            enipTransaction.Service = (byte)CIPServiceCodeType.Get_Attribute_Single;
            enipTransaction.ClassId = 0x435;
            enipTransaction.InstanceId = h1TransactionParameters.NodeId;  //the node address is also the instance
            enipTransaction.AttributeId = 1;
            enipTransaction.RequestData = new byte[0];
            result = true;
         }

         //FMSGetOD
         if (h1TransactionParameters.TransactionType == H1TransactionType.FmsGetOdRequest)
         {
            enipTransaction.SubType = ENIPTransactionSubType.FMSGetODRequest;
            enipTransaction.Service = (byte)CIPServiceCodeType.FMS_Message;
            enipTransaction.ClassId = 0x434;
            // FMS requests all go to instance 1. The target node is carried only inside the FMS
            // payload as StationAddress.
            enipTransaction.InstanceId = 0x01;  //Main FMS Connection - it appears there is only 1 (?)
            enipTransaction.AttributeId = 0;

            FFLinkFMSRequest fmsRequest = new FFLinkFMSRequest();
            fmsRequest.VFDSelector = FFLinkVFDSelectorType.Remote_VFD;
            // AllAtributes selects the Get_OD_All command instead of Get_OD; SubIndex is always 0
            // for either.
            fmsRequest.Command = h1TransactionParameters.AllAtributes ? FFLinkFMSCommand.Get_OD_All : FFLinkFMSCommand.Get_OD;
            fmsRequest.Index = h1TransactionParameters.Index;
            fmsRequest.SubIndex = 0;
            fmsRequest.StationAddress = eNIPClient.SlaveAddress;
            fmsRequest.Timeout = fmsTimeout;
            fmsRequest.Encode();
            enipTransaction.RequestData = fmsRequest.RawData; ;
            result = true;
         }

         //FMSRead
         if (h1TransactionParameters.TransactionType == H1TransactionType.FmsReadRequest)
         {
            enipTransaction.SubType = ENIPTransactionSubType.FMSReadRequest;
            enipTransaction.Service = (byte)CIPServiceCodeType.FMS_Message;
            enipTransaction.ClassId = 0x434;
            enipTransaction.InstanceId = 0x01;  //Main FMS Connection
            enipTransaction.AttributeId = 0;

            FFLinkFMSRequest fmsRequest = new FFLinkFMSRequest();
            fmsRequest.VFDSelector = FFLinkVFDSelectorType.Remote_VFD;
            fmsRequest.Command = FFLinkFMSCommand.Read;
            fmsRequest.Index = h1TransactionParameters.Index;
            fmsRequest.SubIndex = h1TransactionParameters.SubIndex;
            fmsRequest.StationAddress = eNIPClient.SlaveAddress;
            fmsRequest.Timeout = fmsTimeout;
            fmsRequest.Encode();
            enipTransaction.RequestData = fmsRequest.RawData; ;
            result = true;
         }

         //FMSWrite
         if (h1TransactionParameters.TransactionType == H1TransactionType.FmsWriteRequest)
         {
            enipTransaction.SubType = ENIPTransactionSubType.FMSWriteRequest;
            enipTransaction.Service = (byte)CIPServiceCodeType.FMS_Message;
            enipTransaction.ClassId = 0x434;
            enipTransaction.InstanceId = 0x01;  //Main FMS Connection
            enipTransaction.AttributeId = 0;

            FFLinkFMSRequest fmsRequest = new FFLinkFMSRequest();
            fmsRequest.VFDSelector = FFLinkVFDSelectorType.Remote_VFD;
            fmsRequest.Command = FFLinkFMSCommand.Write;
            fmsRequest.Index = h1TransactionParameters.Index;
            fmsRequest.SubIndex = h1TransactionParameters.SubIndex;
            fmsRequest.StationAddress = eNIPClient.SlaveAddress;
            fmsRequest.Data = h1TransactionParameters.RequestData;
            fmsRequest.Timeout = fmsTimeout;
            fmsRequest.Encode();
            enipTransaction.RequestData = fmsRequest.RawData;
            result = true;
         }

         // Returning true only means the transaction was queued. The result comes back later
         // through InstanceOnENIPResponse as a TransactionResponse, and the frame is answered from
         // there with the same invokeId.
         if (result)
         {
            enipTransaction.InvokeID = invokeId;
            //We just return the transaction SM
            //FFLink doesn't properly handle FMS on connection class 1
            //so we need to use Class3 here so that the response is normal - return on SM connection (ECP)
            enipTransaction.CommRef = h1TransactionParameters.CommRef;
            enipTransaction.Tag = "";
            enipTransaction.SlaveAddress = eNIPClient.SlaveAddress;
            eNIPChannel.TransactionStack.Add(enipTransaction);
            LogXML("InstanceTransactionRequest - (" + channelName + ")", enipTransaction.GetDebugString());
            return true;
         }
         else
         {
            LogErrorEvent("InstanceTransactionRequest - (" + channelName + ") INvalid Transaction - Returning False");
            return false;
         }
      }

 


      //This is the overridden DTM method which handles asynchronous responses from the
      //ENIPStack to the FDT stack. Any class 1 responses will be returned here as well
      //as explicit responses

      public override void InstanceOnENIPResponse(string channelName, ENIPTransaction enipTransaction)
      {
         LogInfoEvent("InstanceOnENIPResponse - Action " + enipTransaction.ResponseAction);
         //this method handles the channel messages and the transaction messages
         //attempting to handle multiple events for multiple channels or instances
         //in a single method and distinguishing them by parsing them out within the payload
         //is not good design - we don't have the Execute on Timer overhead of PLCs because of the
         //DTM asynchronous design - we are event driven - so we only have minor switch case overhead
         //environment so full callback definition for each tyupe of response event is * GOOD *

         ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);

         if (eNIPChannel == null)
         {
            LogErrorEvent("InstanceOnENIPResponse - ENIP Channel NULL");
            return;
         }

         //This is indicitive of an asynchronous connection response within the ENIP layer
         //In this case the only action we need to take is to either mark the channel
         //as connected or release it so that is can connect later
         //The ENIP Layer just updates the ENIP channel states - we can do 
         //either cleanup or other parallel state changes here.
         if (enipTransaction.ResponseAction == ENIPResponseAction.ConnectionResponse)
         {
            ProcessActionConnectionResponse(eNIPChannel, channelName, enipTransaction);
         }

         //This is assumed to be a response returned over a class1 connection - so we haven't paid
         //any attention to the source connection ID
         if (enipTransaction.ResponseAction == ENIPResponseAction.TransactionResponse)
         {
            ProcessActionTransactionResponse(eNIPChannel, channelName, enipTransaction);
         }

         //This is indicitive of a topology scan null forward response
         if (enipTransaction.ResponseAction == ENIPResponseAction.ScanResponse)
         {
            ProcessActionScanResponse(eNIPChannel, channelName, enipTransaction);
         }
      }

      private void ProcessActionConnectionResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
      {
         LogErrorEvent("ProcessActionConnectionResponse - Unexpected !!! " + enipTransaction.CommRef);
      }

      private void ProcessActionTransactionResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
      {
         LogInfoEvent("ProcessActionTransactionResponse - Service Code - 0x" + enipTransaction.Service.ToString("X") + " State " + enipTransaction.State.ToString());
         string xmlResponse = "";

         try
         {

            //need to match commRef in transaction to the appropriate ENIPClient
            ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(enipTransaction.CommRef);
            // A response whose CommRef no longer matches a client, for example after a disconnect
            // or a reconnect issued a new CommRef, is logged and dropped.
            if (eNIPClient == null)
            {
               LogErrorEvent("ProcessActionTransactionResponse - No Matching ENIP Client - " + enipTransaction.CommRef);
               return;
            }

            // If the main target dropped while the transaction was pending, the frame gets an
            // abort for this CommRef instead of a response.
            if (!eNIPComm.MainTargetConnected)
            {
               LogErrorEvent("ProcessActionTransactionResponse - Sending Abort");
               SendAbort(eNIPClient, enipTransaction.CommRef);
               return;
            }

            LogXML("ProcessActionTransactionResponse - " + enipTransaction.SubType.ToString(), Utilities.ArrayHelper.ConvertArrayToHexString(enipTransaction.ResponseData));

            if (enipTransaction.SubType == ENIPTransactionSubType.GetDiagnosticsForSMIdentify)
            {
               if (enipTransaction.State != ENIPTransactionState.Success)
               {
                  LogErrorEvent("ProcessActionTransactionResponse - GetDiagnosticsForSMIdentify Failed");
                  xmlResponse = FoundationFieldbusHelper.EncodeH1SmIdentifyResponseFailXML(enipTransaction.CommRef, "noCommunication", "0");
                  eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, xmlResponse);
                  return;
               }

               FFLinkObjectH1DeviceDiagnostics h1Diag = new FFLinkObjectH1DeviceDiagnostics();
               h1Diag.RawData = enipTransaction.ResponseData;
               if (!h1Diag.Decode())
               {
                  LogErrorEvent("ProcessActionTransactionResponse - h1Diag Decode Failed");
                  xmlResponse = FoundationFieldbusHelper.EncodeH1SmIdentifyResponseFailXML(enipTransaction.CommRef, "noCommunication", "0");
                  eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, xmlResponse);
                  return;
               }
               xmlResponse = FoundationFieldbusHelper.EncodeH1SmIdentifyResponseXML(enipTransaction.CommRef, h1Diag.DeviceTag, h1Diag.DeviceId);
               LogXML("ProcessActionTransactionResponse - SMIdentify - Returning", xmlResponse);
               eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, xmlResponse);
            }

            if (enipTransaction.SubType == ENIPTransactionSubType.FMSInitiate)
            {
               if (enipTransaction.State != ENIPTransactionState.Success)
               {
                  LogErrorEvent("ProcessActionTransactionResponse - FMS Initiate Failed");
                  xmlResponse = FoundationFieldbusHelper.EncodeH1FmsInitiateResponseFailXML(enipTransaction.CommRef);
                  eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, xmlResponse);
                  return;
               }

               FFLinkObjectH1DeviceDiagnostics h1Diag = new FFLinkObjectH1DeviceDiagnostics();
               h1Diag.RawData = enipTransaction.ResponseData;
               if (!h1Diag.Decode())
               {
                  LogErrorEvent("ProcessActionTransactionResponse - FMS Initiate h1Diag Decode Failed");
                  xmlResponse = FoundationFieldbusHelper.EncodeH1FmsInitiateResponseFailXML(enipTransaction.CommRef);
                  eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, xmlResponse);
                  return;
               }
               xmlResponse = FoundationFieldbusHelper.EncodeH1FmsInitiateResponseXML(enipTransaction.CommRef,
                   h1Diag.ODRevision, h1Diag.ProfileNumber);
               LogXML("ProcessActionTransactionResponse - FMS Initiate - Returning", xmlResponse);
               eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, xmlResponse);
            }


            if (enipTransaction.SubType == ENIPTransactionSubType.FMSGetODRequest)
            {
               // Error class and code stay 0 unless the device answered with an Error status. A
               // timeout, a decode failure or a failed transport state all fall through to a
               // service error carrying class 0 and code 0.
               byte errorClass = 0;
               byte errorCode = 0;
               if (enipTransaction.State == ENIPTransactionState.Success)
               {
                  FFLinkFMSResponse fmsResponse = new FFLinkFMSResponse();
                  fmsResponse.RawData = enipTransaction.ResponseData;
                  if (fmsResponse.Decode())
                  {
                     if (fmsResponse.Status == FFLinkFMSStatus.OK)
                     {

                        LogInfoEvent("ProcessActionTransactionResponse - FMS GetOD fmsResponse.Data " + Utilities.ArrayHelper.ConvertArrayToHexString(fmsResponse.Data));
                        byte[] od = null;
                        bool ODCrossesMultiple = false;
                        if (GalsaRoHelper.DecodeConfirmedResponseGetOD(fmsResponse.Data, ref od, ref ODCrossesMultiple))
                        {
                           xmlResponse = FoundationFieldbusHelper.EncodeH1FmsGetOdResponseXML(enipTransaction.CommRef,
                              false, 1, od);
                           LogXML("ProcessActionTransactionResponse - FMS GetOD - Returning", xmlResponse);
                           eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, xmlResponse);
                           return;
                        }
                        else
                        {
                           LogErrorEvent("ProcessActionTransactionResponse - FMS GetOD OD Decode Failed");
                        }
                     }
                     else if (fmsResponse.Status == FFLinkFMSStatus.Error)
                     {
                        errorClass = fmsResponse.ErrorClass;
                        errorCode = fmsResponse.ErrorCode;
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

               //If we get here it's a reject - note the transaction service code was unconfirmed - but we eturn a confirmed request
               xmlResponse = FoundationFieldbusHelper.EncodeH1FmsServiceErrorResponseXML(enipTransaction.CommRef, errorClass, errorCode);
               LogXML("ProcessActionTransactionResponse - FMS GetOD - Returning", xmlResponse);
               eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, xmlResponse);
            }

            if (enipTransaction.SubType == ENIPTransactionSubType.FMSReadRequest)
            {

               byte errorClass = 0;
               byte errorCode = 0;
               if (enipTransaction.State == ENIPTransactionState.Success)
               {
                  FFLinkFMSResponse fmsResponse = new FFLinkFMSResponse();
                  fmsResponse.RawData = enipTransaction.ResponseData;
                  if (fmsResponse.Decode())
                  {
                     if (fmsResponse.Status == FFLinkFMSStatus.OK)
                     {
                        xmlResponse = FoundationFieldbusHelper.EncodeH1FmsReadResponseXML(enipTransaction.CommRef, fmsResponse.Data);
                        LogXML("ProcessActionTransactionResponse - FMS READ - Returning", xmlResponse);
                        eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, xmlResponse);
                        return;
                     }
                     else if (fmsResponse.Status == FFLinkFMSStatus.Error)
                     {
                        errorClass = fmsResponse.ErrorClass;
                        errorCode = fmsResponse.ErrorCode;
                        LogErrorEvent("ProcessActionTransactionResponse - FMS READ Status ERROR ErrorClass: " + errorClass.ToString() + " ErrorCode: " + errorCode.ToString() +
                            " Msg: " + fmsResponse.GetErrorMessage());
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
               //If we get here it's a reject - note the transaction service code was unconfirmed - but we eturn a confirmed request
               xmlResponse = FoundationFieldbusHelper.EncodeH1FmsServiceErrorResponseXML(enipTransaction.CommRef, errorClass, errorCode);
               LogXML("ProcessActionTransactionResponse - FMS READ FAIL - Returning", xmlResponse);
               eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, xmlResponse);
            }

            if (enipTransaction.SubType == ENIPTransactionSubType.FMSWriteRequest)
            {
               byte errorClass = 0;
               byte errorCode = 0;
               if (enipTransaction.State == ENIPTransactionState.Success)
               {
                  FFLinkFMSResponse fmsResponse = new FFLinkFMSResponse();
                  fmsResponse.RawData = enipTransaction.ResponseData;
                  if (fmsResponse.Decode())
                  {
                     if (fmsResponse.Status == FFLinkFMSStatus.OK)
                     {
                        xmlResponse = FoundationFieldbusHelper.EncodeH1FmsWriteResponseXML(enipTransaction.CommRef);
                        LogXML("ProcessActionTransactionResponse - FMS WRITE - Returning", xmlResponse);
                        eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, xmlResponse);
                        return;
                     }
                     else if (fmsResponse.Status == FFLinkFMSStatus.Error)
                     {
                        errorClass = fmsResponse.ErrorClass;
                        errorCode = fmsResponse.ErrorCode;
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
               //If we get here it's a reject -
               xmlResponse = FoundationFieldbusHelper.EncodeH1FmsServiceErrorResponseXML(enipTransaction.CommRef, errorClass, errorCode);
               LogXML("ProcessActionTransactionResponse - FMS WRITE - Returning", xmlResponse);
               eNIPClient.CallBack.OnTransactionResponse(enipTransaction.InvokeID, xmlResponse);
            }

         }

         catch (Exception e)
         {
            LogErrorEvent("ProcessActionTransactionResponse - Error: " + e.Message);
         }

      }

      

      private void SendAbort(ENIPClient client, string commRef)
      {
         LogInfoEvent("SendAbort - Sending Abort to commRef " + commRef);
         if (client != null)
         {
            // The abort goes through the client's own callback, so it is sent only when a client
            // was found.
            client.CallBack.OnAbort(commRef);
         }
         else
         {
            LogInfoEvent("SendAbort - Client is null");
         }
      }

      private void ProcessActionScanResponse(ENIPChannel eNIPChannel, string channelName, ENIPTransaction enipTransaction)
      {
         LogInfoEvent("ProcessActionScanResponse - Service Code - 0x" + enipTransaction.Service.ToString("X") + " State " + enipTransaction.State.ToString());

         try
         {
            //we know this must have come from our Target connection
            if (eNIPChannel == null)
            {
               LogErrorEvent("ProcessActionScanResponse - Channel NULL  - " + enipTransaction.CommRef);
               return;
            }

            if (enipTransaction.SubType == ENIPTransactionSubType.GeneralStatus)
            {
               if (enipTransaction.State == ENIPTransactionState.Success)
               {
                  fFLinkObjectGeneralStatus = new FFLinkObjectGeneralStatus();
                  fFLinkObjectGeneralStatus.RawData = enipTransaction.ResponseData;
                  if (fFLinkObjectGeneralStatus.Decode())
                  {
                     BuildScanLiveList();
                     // The live-list response starts the node scan. Each node response then queues
                     // the next request, so nodes are queried one at a time in live-list order.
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
                  FFLinkObjectH1DeviceDiagnostics h1Diag = new FFLinkObjectH1DeviceDiagnostics();
                  h1Diag.RawData = enipTransaction.ResponseData;
                  if (h1Diag.Decode())
                  {
                     // Results build up across the scan. InstanceScanIntervalRefresh and the final
                     // response each send the whole list gathered so far.
                     discoveredNodes.Add(h1Diag);
                     LogInfoEvent("ProcessActionScanResponse - Device Diag at Station " + h1Diag.Station.ToString() + " Tag: " + h1Diag.DeviceTag);
                  }
                  else
                  {
                     LogErrorEvent("ProcessActionScanResponse - Device Diag Decode Failed");
                  }

                  // The scan moves on even when a node's diagnostics fail to decode; that node is
                  // simply left out of the results.
                  SendScanRequestNext(eNIPChannel);
               }
               else
               {
                  LogErrorEvent("ProcessActionScanResponse - Scan Node Failed");
                  SendScanRequestNext(eNIPChannel);
               }
            }

            UpdateScanProgressBar(false);
         }
         catch (Exception e)
         {
            LogErrorEvent("ProcessActionScanResponse - Error: " + e.Message);
         }
      }

      private void UpdateScanProgressBar(bool forceHide)
      {
         //By using null forward we want to keep the scan complete GUI
         //up until the last minute to provide a bit of time to load our
         //stuff before it hides
         short percentScanned = 100;
         // The percentage is requests sent over live nodes. For example, 3 of 12 gives (100 x 3) /
         // 12 = 25. An empty list, or an index at or past the end, leaves it at 100 and shows the
         // complete message.
         if (scanDeviceList != null && scanDeviceList.Count > 0 && scanDeviceIndex < scanDeviceList.Count)
         {
            int perc = (100 * scanDeviceIndex) / scanDeviceList.Count;
            if (perc < 0) { perc = 0; }
            if (perc > 100) { perc = 100; }
            percentScanned = (short)perc;
         }

         //Scan ProgressBar
         if ((percentScanned < 100) && (forceHide == false))
         {
            SendOnProgress("Toplogy Scan", percentScanned, true);
         }
         else
         {
            //You do get a pop-up to acknowledge or you can let it hide
            //after 5 seconds
            SendOnProgress("Toplogy Scan - Complete", percentScanned, false);
         }

      }
      public override bool InstanceDisconnectRequest(string channelName, string invokeId, string fieldbusFrame)
      {
         LogInfoEvent("InstanceDisconnectRequest. invokeId = " + invokeId); 
         LogXML("InstanceDisconnectRequest", fieldbusFrame);

         ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
         if (eNIPChannel == null) { LogErrorEvent("InstanceDisconnectRequest (" + channelName + ") - ENIP Channel NULL"); return false; }

         string commRef = "";
         if (!FoundationFieldbusHelper.DecodeH1DisconnectRequestXML(fieldbusFrame, ref commRef))
         {
            LogErrorEvent("InstanceDisconnectRequest Invalid");
            return false;
         }

         //The CommRef identifies the connection in the later FDT layers

         ENIPClient eNIPClient = eNIPChannel.GetClientFromCommRef(commRef);
         if (eNIPClient == null)
         {
            LogErrorEvent("InstanceDisconnectRequest (" + channelName + ") - No ENIPClient matching CommRef - " + commRef);
            return false;
         }

         //We want to be caerful in removing the ENIPClient but we should at least
         //send the right disconnect to the FDT layer
         string fdtFrame = FoundationFieldbusHelper.EncodeH1DisconnectResponseXML(commRef);
         LogXML("InstanceDisconnectRequest. Calling OnDisconnectResponse ", fdtFrame);
         eNIPClient.CallBack.OnDisconnectResponse(invokeId, fdtFrame);
         LogInfoEvent("InstanceDisconnectRequest. Removing ENIP Client");
         eNIPChannel.ClientList.Remove(eNIPClient);
         LogInfoEvent("InstanceDisconnectRequest. Returning True");
         return true;
      }

      public override void InstanceAbort(string channelName, string fieldbusFrame)
      {
         LogInfoEvent("InstanceAbort channelName: " + channelName);
         ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
         if (eNIPChannel == null) 
         {
            LogErrorEvent("InstanceAbort. ENIPChannel NULL");
            return;
         }

         string commRef = "";
         string invokeIDString = "";
         string status = "";
         string statusDetail = "";

         FoundationFieldbusHelper.DecodeH1FmsAbortRequestXML(fieldbusFrame, ref commRef, ref invokeIDString, ref status, ref statusDetail);
         //The CommRef identifies the connection in the later FDT layers
         LogInfoEvent("FmsAbort  - commRef = " + commRef + " Reason: " + status + " Detail: " + statusDetail);      
         eNIPChannel.AbortCommRef(commRef);
      }

      //This method is used by an infrastructure DTM to querry the channel downstream DTM 
      //for parameters it supports
      public override string InstanceGetSupportedProtocols(string channelName)
      {
         XNamespace nsProtocols = "x-schema:DTMProtocolsSchema.xml";
         XNamespace nsDataTypes = "x-schema:FDTDataTypesSchema.xml";

         XElement xrootElement = new XElement(nsProtocols + "FDT",
                                              new XAttribute(XNamespace.Xmlns + "fdt",
                                              nsDataTypes.NamespaceName));

         XElement xbusCatsElement = new XElement(nsDataTypes + "BusCategories");
         // This bus category GUID and name must match the AddBusCategory call in ConfigureDTM.
         XElement xbusCatElement = new XElement(nsDataTypes + "BusCategory",
                                                new XAttribute("busCategory", childProtocolGUIDH1),
                                                new XAttribute("busCategoryName", "Foundation Fieldbus H1"));
         XElement xbusCatEntryElement = new XElement(nsDataTypes + "CommunicationTypeEntry",
                                                     new XAttribute("communicationType", "supported"));

         xbusCatElement.Add(xbusCatEntryElement);
         xbusCatsElement.Add(xbusCatElement);
         xrootElement.Add(xbusCatsElement);

         return (DTMUtilities.XMLHelper.ConvertXMLElementToString(xrootElement));

      }

      //This method is used by an infrastructure DTM to querry the channel downstream DTM 
      //for parameters it supports
      public override string InstanceGetChannelParameters(string channelName, string parameterPath, string protocolId)
      {
         string tagString;
         LogInfoEvent("GetChannelParameters - Channel: " + channelName);
         tagString = DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelTag");
         string idString = DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelId");

         XNamespace nsBasicParams = "x-schema:FDTBasicChannelParameterSchema.xml";
         XNamespace nsDataTypes = "x-schema:FDTDataTypesSchema.xml";

         XElement xrootElement = new XElement(nsBasicParams + "FDT",
                                              new XAttribute(XNamespace.Xmlns + "fdt",
                                              nsDataTypes.NamespaceName));

         XElement xchannelTypeElement = new XElement("FDTChannelType");
         XElement xversionInformationElement = new XElement(nsDataTypes + "VersionInformation",
                                                            new XAttribute("name", ""));

         xchannelTypeElement.Add(xversionInformationElement);
         // FDTBasicChannel has no namespace of its own, but its tag and id attributes sit in the
         // fdt namespace. InstanceSetChannelParameters reads them back as "fdt:tag" and "fdt:id".
         XElement xBasicChannelElement = new XElement("FDTBasicChannel",
                                                      new XAttribute(nsDataTypes + "tag", tagString),
                                                      new XAttribute(nsDataTypes + "id", idString));

         xrootElement.Add(xchannelTypeElement);
         xrootElement.Add(xBasicChannelElement);

         return (DTMUtilities.XMLHelper.ConvertXMLElementToString(xrootElement));
      }

      //This method is used by an infrastructure DTM to set the channel parameters
      //for parameters it supports
      public override bool InstanceSetChannelParameters(string channelName, string parameterPath, string protocolId, string xmlDocument)
      {
         LogInfoEvent("SetChannelParameters  - Channel: " + channelName);
         LogXML("SetChannelParameters Received XML - Channel: " + channelName, xmlDocument);
         string tagString = DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelTag");
         string idString = DTMDeviceConfig.GetParameterItemValue(channelName + "_ChannelId");
         LogInfoEvent("Parameters : ChannelTag = " + tagString + "  ChannelId = " + idString);
         if (string.IsNullOrEmpty(xmlDocument)) { return false; }

         string attValue = "";
         if (!DTMUtilities.XMLHelper.GetAttributeValueFromXml(xmlDocument, "FDTBasicChannel", "fdt:id", out attValue))
         {
            LogInfoEvent("SetChannelParameters - Error - No FDTBasicChannel ID");
            return false;
         }

         // A set is accepted only for the channel ID stored in DTMDeviceConfig. The tag can
         // change, the ID cannot.
         if (attValue != idString)
         {
            LogInfoEvent("SetChannelParameters - Error - Invalid ID");
            string logMessage = "Invalid SetChannelParameters";
            LogErrorMessageToFrame(logMessage);
            return false;
         }

         //Check to see if tag name has changed
         if (DTMUtilities.XMLHelper.GetAttributeValueFromXml(xmlDocument, "FDTBasicChannel", "fdt:tag", out attValue))
         {
            tagString = attValue;
            DTMDeviceConfig.SetParameterItemValue(channelName + "_ChannelTag", tagString);
         }

         SetPersistenceFlag(false);
         //We aren't keeping track of any of the other stuff (ie wireless connections here) so just
         //accept that we are the command DTM

         return true;
      }

      //This method is called by a framework or infrastructure dtm to validate that it can 
      //take this DTM as a child
      public override bool InstanceValidateAddChild(string channelName, string strChildInfo)
      {
         Boolean isProtocolMatchH1 = false;

         // IndexOf(string) is case-sensitive, so the child info must carry the protocol GUID in
         // the same upper-case form to match.
         isProtocolMatchH1 = (strChildInfo.IndexOf(childProtocolGUIDH1) > -1);

         LogInfoEvent("ValidateAddChild ProtocolMatchH1 = " + isProtocolMatchH1.ToString());
         return isProtocolMatchH1;
      }

      //This method is called by a framework or infrastructure dtm to update the child DTM
      //parameters - i.e. slave address
      public override bool InstanceUpdateChildParameters(string parameters, byte slaveAddress,
                                                        out string parametersUpdate)
      {
         LogInfoEvent("InstanceUpdateChildParameters Start");
         parametersUpdate = FoundationFieldbusHelper.UpdateChildParameterSlaveAddress(parameters, slaveAddress);
         return true;
      }

      //This method returns the device address.
      public override bool InstanceGetChildAddressFromParameters(string parameters, out byte slaveAddress)
      {
         LogXML("InstanceGetChildAddress", parameters);
         slaveAddress = 0;
         slaveAddress = FoundationFieldbusHelper.GetChildParameterSlaveAddress(parameters);
         return true;
      }

      //This method returns the device description.
      public override bool InstanceGetChildDescriptionFromParameters(string parameters, out string description)
      {
         LogXML("InstanceGetChildAddress", parameters);
         description = "";
         description = FoundationFieldbusHelper.GetChildParameterDescription(parameters);
         return true;
      }

      /// <summary>
      /// Called by Infra or Frame prior to destroying or freeing the
      /// network communication objects
      /// </summary>
      public override bool InstancePrepareToReleaseCommunication()
      {
         LogInfoEvent("InstancePrepareToReleaseCommunication");

         eNIPComm.PrepareToReleaseCommunication();

         //HOWEVER chances are the mesage fails - some don't process this message properly - just hope that they
         //clean the connection - do other systems like do a connect to the same device next using a DTM without a relevant release
         LogInfoEvent("InstancePrepareToReleaseCommunication - SetOnlineFlag(false)");
         SetOnlineFlag(false);
         return true;
      }

      public override bool InstancePrepareToRelease()
      {
         LogInfoEvent("InstancePrepareToRelease");
         eNIPComm.PrepareToRelease();
         // The comm object is gone after this. Only InstanceGetCIPAttributeSingle checks for that
         // and returns false instead of using it.
         eNIPComm = null;
         return true;
      }

      #region Topology Scan Methods
      /// <summary>
      /// Receives FDT Scan Request calls passed to the specified channel from the C# DTM
      /// Converts FDT XML Formated requests to a series of ENIP Transactions
      /// registers an asynchronous handling method in the response to deal with completion
      /// </summary>
      public override bool InstanceScanRequest(string channelName, string invokeId, string request)
      {
         ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
         if (eNIPChannel == null) { LogErrorEvent("InstanceScanRequest (" + channelName + ") - ENIP Channel NULL"); return false; }


          // Only one scan per channel is allowed at a time. ScanBusy is cleared on completion in
          // SendScanRequestNext or by InstanceScanCancelAction.
          if (eNIPChannel.ScanBusy == true)
         {
            LogErrorEvent("InstanceScanRequest (" + channelName + ") - Scan Already Busy - Fail.");
            return false;
         }

         if (!eNIPChannel.Connected)
         {
            if (!eNIPComm.ConnectChannel(eNIPChannel))
            {
               LogErrorEvent("InstanceScanRequest (" + channelName + ") - Cannot Connect.");
               return false;
            }
         }

         // A new scan throws away the nodes found by the previous one.
         discoveredNodes = new List<FFLinkObjectH1DeviceDiagnostics>();

         eNIPChannel.ScanInvokeId = invokeId;
         // These bounds are stored on the channel, but the nodes actually queried come from the
         // live list built in BuildScanLiveList.
         eNIPChannel.ScanStartNode = 0;
         eNIPChannel.ScanEndNode = 255;
         eNIPChannel.ScanCurrentNode = eNIPChannel.ScanStartNode;
         eNIPChannel.ScanBusy = true;
         eNIPChannel.ScanComplete = false;
         scanDeviceList = new List<byte>();
         scanDeviceIndex = 0;

         // The first step reads the live list. Node requests are queued only after its response
         // has been handled in ProcessActionScanResponse.
         ENIPTransaction enipTransaction = new ENIPTransaction();
         enipTransaction.ResponseAction = ENIPResponseAction.ScanResponse;
         enipTransaction.SubType = ENIPTransactionSubType.GeneralStatus;
         enipTransaction.Service = (byte)CIPServiceCodeType.Get_Attribute_Single;
         enipTransaction.ClassId = 0x434;
         enipTransaction.InstanceId = 0x01;  //Main FMS Connection
         enipTransaction.AttributeId = 1;  //Main FMS Connection
         enipTransaction.RequestData = new byte[0];
         enipTransaction.InvokeID = invokeId;

         //We just return the transaction SM
         //FFLink doesn't properly handle FMS on connection class 1
         //so we need to use Class3 here so that the response is normal - return on SM connection (ECP)
         enipTransaction.CommRef = Guid.NewGuid().ToString().ToUpper();
         enipTransaction.Tag = "";
         enipTransaction.SlaveAddress = 0;
         eNIPChannel.TransactionStack.Add(enipTransaction);
         LogXML("InstanceScanRequest - (" + channelName + ")", enipTransaction.GetDebugString());
         // ScanBusy is already true from above; the transaction is queued for the ENIP layer to
         // send.
         eNIPChannel.ScanBusy = true;

         LogInfoEvent("InstanceScanRequest (" + channelName + ") - Return TRUE.");
         return true;
      }

      /// <summary>
      /// Abort the scan
      /// </summary>
      public override bool InstanceScanCancelAction(string channelName, string invokeId)
      {
         LogInfoEvent("InstanceScanCancelAction (" + channelName + ")");
         // The progress display is closed before the channel lookup, so it goes away even when the
         // channel name is unknown.
         UpdateScanProgressBar(true);
         ENIPChannel eNIPChannel = eNIPComm.GetChannelFromName(channelName);
         if (eNIPChannel == null) { LogErrorEvent("InstanceScanCancelAction (" + channelName + ") - ENIP Channel NULL"); return false; }

         // Only the queued scan transactions are removed. The nodes discovered so far stay in
         // discoveredNodes.
         eNIPChannel.RemoveAllScanTransactions();
         eNIPChannel.ScanBusy = false;
         eNIPChannel.ScanComplete = false;
         return true;
      }

      /// <summary>
      /// Monitor the scan and occasionally send new data to the frame via the OnScanResponse method callback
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

         // discoveredNodes is created before ScanBusy is set in InstanceScanRequest, so it is
         // never null once this check passes.
         if (eNIPChannel.ScanBusy == false)
         {
            LogErrorEvent("InstanceScanIntervalRefresh (" + channelName + ") - Scan not busy - Exiting.");
            return;
         }

         //Update the frame with the current scan status
         string scanResults = FoundationFieldbusHelper.EncodeH1ScanDeviceInstancesResponseXML(discoveredNodes);
         LogXML("InstanceScanIntervalRefresh - Sending  OnScanResponse - InvokeID = " + eNIPChannel.ScanInvokeId, scanResults);
         this.SendOnScanResponse(eNIPChannel.ScanInvokeId, scanResults);
         UpdateScanProgressBar(false);
      }
      #endregion Topology Scan Code

      public override bool InstanceGetCIPAttributeSingle(ushort classID, ushort instanceID, 
                                                    ushort attributeID, ref byte[] response)
      {
         // Returns false once InstancePrepareToRelease has cleared the comm object.
         if (eNIPComm == null) { return false; }
         return eNIPComm.GetCIPAttributeSingle(classID, instanceID, attributeID, ref response);
      }

      #region Private Methods
      private bool SendScanRequestNext(ENIPChannel eNIPChannel)
      {
         // Resetting the tick count on every node request keeps FreshlyScanned true for as long as
         // the scan keeps moving, not just at its end.
         scanElapsedTicks = 0;
         //set the current node
         //Start at first node in the live list
         byte scanNodeID = 0;
         // The index is advanced after reading, whether or not a node was found, so it always
         // points at the next entry to request. UpdateScanProgressBar relies on it counting
         // requests already sent.
         if (scanDeviceList != null && scanDeviceIndex < scanDeviceList.Count)
         {
            scanNodeID = scanDeviceList[scanDeviceIndex];
         }
         scanDeviceIndex++;

         // Node 0 means the live list is used up: the index has passed the last entry, or the list
         // was empty or null. For example, with a list of 17 and 20 the calls request 17, then 20,
         // and the third call finds index 2 past the end and finishes the scan.
         if (scanNodeID == 0)
         {
            LogInfoEvent("SendScanRequestNext Scan Complete");
            scanElapsedTicks = 0;
            eNIPChannel.ScanBusy = false;
            eNIPChannel.ScanComplete = true;
            // The scan ends by dropping the target connection. The next InstanceScanRequest finds
            // the channel disconnected and reconnects it through ConnectChannel.
            eNIPChannel.Target.Disconnect();

            //Remove the progress bar 
            UpdateScanProgressBar(true);

            //Send the final results to the Response Handler 
            //Update the frame with the current scan status
            string scanResults = FoundationFieldbusHelper.EncodeH1ScanDeviceInstancesResponseXML(discoveredNodes);
            LogXML("SendScanRequestNext - Sending  OnScanResponse - InvokeID = " + eNIPChannel.ScanInvokeId, scanResults);
            this.SendOnScanResponse(eNIPChannel.ScanInvokeId, scanResults);
            scanElapsedTicks = 0;
            return false;
         }

         LogInfoEvent("SendScanRequestNext Request for Node " + scanNodeID.ToString());
         eNIPChannel.ScanCurrentNode = scanNodeID;
         SendScanRequest(eNIPChannel, eNIPChannel.ScanCurrentNode);
         return true;
      }

      private bool SendScanRequest(ENIPChannel eNIPChannel, byte node)
      {
         LogInfoEvent("SendScanRequest (" + eNIPChannel.ChannelName + ") - Node : " + node.ToString());
         ENIPTransaction enipTransaction = new ENIPTransaction();
         enipTransaction.ResponseAction = ENIPResponseAction.ScanResponse;
         enipTransaction.SubType = ENIPTransactionSubType.ScanNode;
         enipTransaction.Service = (byte)CIPServiceCodeType.Get_Attribute_Single;
         enipTransaction.ClassId = 0x435;
         // The node address serves as both the CIP instance and the slave address, the same layout
         // used for an SMIdentify request.
         enipTransaction.InstanceId = node; //Allows sending back to main connection for FMS
         enipTransaction.AttributeId = 1;
         enipTransaction.RequestData = new byte[0];
         enipTransaction.InvokeID = eNIPChannel.ScanInvokeId;

         //We just return the transaction SM
         //FFLink doesn't properly handle FMS on connection class 1 - especially in giant FMS frames
         //so we need to use Class3 here so that the response is normal - return on SM connection (ECP)
         enipTransaction.CommRef = Guid.NewGuid().ToString().ToUpper();
         enipTransaction.Tag = "";
         enipTransaction.SlaveAddress = node; //Allows sending back to main connection for FMS
         eNIPChannel.TransactionStack.Add(enipTransaction);
         return true;
      }

      private bool BuildScanLiveList()
      {
         LogInfoEvent("BuildScanLiveList");

         if (fFLinkObjectGeneralStatus == null)
         {
            LogErrorEvent("BuildScanLiveList Failed - General Status is null");
            return false;
         }

         string liveAddresses = "";
         scanDeviceList = new List<byte>();

         // Only addresses 10 to 254 go on the scan list. Zero can therefore never be a real entry,
         // which lets SendScanRequestNext use node 0 as its end marker. The bound is "< 255" so
         // the byte counter stops before it could wrap past 255 to 0. SlavesLiveList needs at
         // least 255 entries; a shorter array throws here, and ProcessActionScanResponse catches
         // and logs that.
         for (byte i = 10; i < 255; i++)
         {
            if (fFLinkObjectGeneralStatus.SlavesLiveList[i])
            {
               scanDeviceList.Add(i);
               liveAddresses += " " + i.ToString();
            }
         }

         LogInfoEvent("BuildScanLiveList - Nodes to Scan: " + liveAddresses);
         return true;
      }

      private bool ConnectMain()
      {
         LogInfoEvent("ConnectMain");
         if (!eNIPComm.ConnectMain())
         {
            //Connection Failed
            LogInfoEvent("ConnectMain - Main Target Connection Failed");
            // The online flag follows the outcome of every main connect attempt, success or
            // failure.
            SetOnlineFlag(false);
            return (false);
         }
         //Connection Succeeded
         SetOnlineFlag(true);
         return (true);
      }

      private void DisconnectMain()
      {
         LogInfoEvent("DisconnectMain");
         eNIPComm.DisconnectMain();
         SetOnlineFlag(false);
         SetDTMState(DTMState.CommunicationSet);
      }

      private bool GetFFLinkMasterStatus()
      {
         LogInfoEvent("GetFFLinkMasterStatus");
         if (!eNIPComm.MainTargetConnected)
         {
            LogErrorEvent("GetFFLinkMasterStatus - Failed - Not connected.");
            return false;
         }

         Byte[] attributeResponse = new Byte[0];
         if (!eNIPComm.GetCIPAttributeSingle(0x434, 0x01, 0x01, ref attributeResponse))
         {
            LogErrorEvent("GetFFLinkMasterStatus - GetCIPAttributeSingle Failed");
            return (false);
         }
         // The shared status object is replaced before decoding. After a failed decode the field
         // holds the undecoded object, not the last good status.
         fFLinkObjectGeneralStatus = new FFLinkObjectGeneralStatus();
         fFLinkObjectGeneralStatus.RawData = attributeResponse;
         if (!fFLinkObjectGeneralStatus.Decode())
         {
            LogErrorEvent("GetFFLinkMasterStatus - Decode Failed");
            return (false);
         }

         return (true);
      }

      /// <summary>
      /// Reads the live list from the gateway synchronously and reports whether the given station
      /// is marked live.
      /// </summary>
      private bool CheckMasterLiveListAlive(byte stationAddress)
      {
         LogInfoEvent("CheckMasterLiveListAlive stationAddress " + stationAddress.ToString());
         if (!GetFFLinkMasterStatus())
         {
            LogErrorEvent("CheckMasterLiveListAlive - GetFFLinkMasterStatus Failed.");
            return false;
         }

         if (fFLinkObjectGeneralStatus == null) { return false; }
         if (fFLinkObjectGeneralStatus.SlavesLiveList == null) { return false; }
         if (fFLinkObjectGeneralStatus.SlavesLiveList.Length < stationAddress) { return false; }

         bool result = fFLinkObjectGeneralStatus.SlavesLiveList[stationAddress];
         LogInfoEvent("CheckMasterLiveListAlive stationAddress " + stationAddress.ToString() + " Live = " + result.ToString());
         return result;         
      }

      #endregion Private Methods

      #region Loggging Methods

      private void LogString(string parm, string value)
      {
         LogCentral.LogString(logClassName, logInstanceName, parm, value);
      }

      private void LogXML(string heading, System.Xml.Linq.XDocument xDocument)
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
      #endregion Log Methods

   }

}
