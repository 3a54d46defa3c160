// The example frame's child device DTM: it talks to its station through the DTM's channel with
// the request documents of the channel's protocol, and prints the responses it gets.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Jigfdt.Fdt100;

namespace Frame
{
    /// <summary>
    /// Run sends one request and blocks the caller until a response callback sets answered or 15 s
    /// pass.
    /// </summary>
    public class ChildDevice : IDtm, IDtmInformation, IDtmParameter, IFdtCommunicationEvents
    {
        static readonly XNamespace Asr = "http://www.opc.org/DA/asrcommlink";
        static readonly XNamespace AsrData = "urn:x-siemens:tia.engineering.ou:13.0.0.0";
        static readonly XNamespace FF = "x-schema:FDTFFH1CommunicationSchema.xml";
        static readonly XNamespace HartGateway = "http://www.hartcomm.org/hart7/schema/2009-12-18/xmlHartGateway.xsd";
        static readonly XNamespace EmiDeviceEntry = "http://www.zaldato.com/xsd/netIdentDTM/emiDeviceEntry";
        static readonly XNamespace Information = "x-schema:DTMInformationSchema.xml";
        static readonly XNamespace NetworkCommon = "http://publictechnology.net/Common/PSTSchemas/NetworkCommon2";
        static readonly XNamespace Templates = "http://publictechnology.net/Common/PSTSchemas/Templates2";
        static readonly XNamespace Dpv1 = "x-schema:FDTProfibusDPV1CommunicationSchema.xml";
        static readonly XNamespace Parameter = "x-schema:DTMParameterSchema.xml";
        static readonly XNamespace Types = "x-schema:FDTDataTypesSchema.xml";

        /// <summary>
        /// This event is shared by all four callbacks and not matched to invokeId, so any response
        /// ends the current wait. A response arriving after a wait timed out leaves the event set,
        /// and the next wait returns at once.
        /// </summary>
        private readonly AutoResetEvent answered = new AutoResetEvent(false);
        private int invokeCount;
        private string parameters;
        private XNamespace responseSpace = XNamespace.None;

        /// <summary>
        /// The parent's supported protocols document: the child speaks the first of them.
        /// </summary>
        public string Protocols;
        public string CommRef = "";
        public string LastResponse = "";
        public bool LastAccepted;
        public string SystemTag;
        /// <summary>
        /// This stays "0" until a connect step sets it. In the constructor the byte parameter of
        /// the same name hides this field, so that value goes only into the parameter document.
        /// </summary>
        private string address = "0";

        public ChildDevice(string systemTag, byte address, string protocols)
        {
            SystemTag = systemTag;
            Protocols = protocols;
            // GetParameters returns this document for any path until SetParameters replaces it.
            parameters = new XElement(Parameter + "DTMParameter",
                new XAttribute(XNamespace.Xmlns + "fdt", Types.NamespaceName),
                new XAttribute(Types + "tag", systemTag),
                new XElement(Parameter + "MasterSlaveBus", new XAttribute("busAddress", address))).ToString();
        }

        private bool IsFF
        {
            // "Foundation" is matched without regard to case but "FF" with case. FF is tested
            // before HART everywhere, so a document that matches both is treated as FF.
            get { return Protocols.IndexOf("Foundation", StringComparison.OrdinalIgnoreCase) >= 0 || Protocols.Contains("FF"); }
        }

        /// <summary>
        /// HART, through the HART gateway or the 8 channel gateway, which offers its HART stations
        /// under the tcpip protocol id.
        /// </summary>
        private bool IsHART
        {
            get { return Protocols.Contains("hartcomm") || Protocols.Contains("#tcpip"); }
        }

        /// <summary>
        /// Runs one child step (connect, read, write, disconnect, abort and the FF services) on
        /// the channel and waits for its response.
        /// </summary>
        public void Run(IFdtCommunication channel, string action, Steps steps)
        {
            // Ids run child1, child2 and so on, one per Run call, including aborts and unknown
            // steps.
            string invokeId = "child" + (++invokeCount);
            string protocolId = Program.Attribute(Protocols, "busCategory");
            bool accepted;
            switch (action)
            {
                case "connect":
                    address = steps.Next();
                    // The order is FF, HART, then Profibus. A "dpv0" token is consumed only when
                    // it is the next step, because Peek runs before Next. DPV0 sends the address
                    // as Val; otherwise it goes as SlaveAddress with Api 0.
                    XElement connect = IsFF ? new XElement(FF + "ConnectRequest", new XAttribute("nodeAddress", address))
                        : IsHART ? new XElement(NetworkCommon + "message", new XAttribute(Templates + "taginstanceid", SystemTag), new XElement(NetworkCommon + "Address", new XAttribute("num", address)))
                        : steps.Peek() == "dpv0" && steps.Next() == "dpv0" ? new XElement(Asr + "ConnectRequest", new XAttribute("Val", address))
                        : new XElement(Asr + "ConnectRequest", new XAttribute("SlaveAddress", address), new XAttribute("Api", 0));
                    accepted = channel.ConnectRequest(this, invokeId, protocolId, Frame(connect));
                    break;
                case "disconnect":
                    // The 8 channel disconnect uses the namespace of the connect response. Without
                    // a connect response it is XNamespace.None and the element has no namespace.
                    accepted = channel.DisconnectRequest(invokeId, IsFF
                        ? Frame(new XElement(FF + "DisconnectRequest", new XAttribute("communicationReference", CommRef)))
                        : IsHART ? HARTRelease(responseSpace + "ENIPMessage").ToString()
                        : Frame(new XElement(Asr + "DisconnectRequest", new XAttribute("SlaveAddress", address), new XAttribute("CommRibRef", CommRef))));
                    break;
                case "abort":
                    // An abort is not waited for, and it returns before LastAccepted is set, so
                    // LastAccepted keeps the previous step's value.
                    channel.Abort(IsFF ? Frame(new XElement(FF + "AbortRequest", new XAttribute("communicationReference", CommRef)))
                        : IsHART ? HARTRelease(EmiDeviceEntry + "Request").ToString()
                        : Frame(new XElement(Asr + "FDT", new XElement(Asr + "AbortRequest", new XAttribute("Val", CommRef)),
                            new XElement(Dpv1 + "Abort", new XAttribute("communicationReference", CommRef)))));
                    Program.Print("child abort", "sent");
                    return;
                default:
                    XElement request = IsFF ? FFRequest(action, steps) : IsHART ? HARTRequest(action, steps) : ProfibusRequest(action, steps);
                    // An unknown step sends nothing and also leaves LastAccepted unchanged.
                    if (request == null)
                    {
                        Program.Print("child " + action, "unknown child step");
                        return;
                    }
                    accepted = channel.TransactionRequest(invokeId, request.ToString());
                    break;
            }
            Program.Print("child " + action + " accepted", accepted);
            LastAccepted = accepted;
            // Only an accepted request is waited for; a rejected one returns at once.
            if (accepted && !answered.WaitOne(15000))
            {
                Program.Print("child " + action, "no response within 15 s");
            }
        }

        private XElement ProfibusRequest(string action, Steps steps)
        {
            if (action != "read" && action != "write")
            {
                return null;
            }
            // Steps are consumed in argument order: slot, then index, then the value for a write.
            XElement request = new XElement(Asr + (action == "read" ? "ReadRequest" : "WriteRequest"),
                new XAttribute("Slot", steps.Next()), new XAttribute("Index", steps.Next()), new XAttribute("CommRibRef", CommRef));
            if (action == "write")
            {
                request.Add(new XElement(AsrData + "Data", new XAttribute("Value", steps.Next())));
            }
            return new XElement(Asr + "TransactionRequest", request);
        }

        private XElement FFRequest(string action, Steps steps)
        {
            XElement service;
            switch (action)
            {
                // Tokens taken per service: identify, initiate and getod take one; read takes two
                // (index, subIndex); write takes three (index, subIndex, data).
                case "identify": service = new XElement(FF + "SmIdentifyRequest", new XAttribute("nodeAddress", steps.Next())); break;
                case "initiate": service = new XElement(FF + "FmsInitiateRequest", new XAttribute("nodeAddress", steps.Next())); break;
                case "getod": service = new XElement(FF + "FmsGetOdRequest", new XAttribute("index", steps.Next())); break;
                case "read": service = new XElement(FF + "FmsReadRequest", new XAttribute("index", steps.Next()), new XAttribute("subIndex", steps.Next())); break;
                case "write": service = new XElement(FF + "FmsWriteRequest", new XAttribute("index", steps.Next()), new XAttribute("subIndex", steps.Next()), new XAttribute("data", steps.Next())); break;
                default: return null;
            }
            return new XElement(FF + "FDT", new XElement(FF + "TransactionRequest", new XAttribute("communicationReference", CommRef), service));
        }

        /// <summary>
        /// A long frame command, "command CMD [HEX]", to the station connected.
        /// </summary>
        private XElement HARTRequest(string action, Steps steps)
        {
            if (action != "command")
            {
                return null;
            }
            XElement message = new XElement(NetworkCommon + "message", new XAttribute("command", steps.Next()), new XAttribute("tagcommref", CommRef));
            // Data is added only when the next token is made of whole hex byte pairs. "0A1B" is
            // taken; "A1B" is not and stays for the next step.
            if (Regex.IsMatch(steps.Peek(), "^([0-9A-Fa-f]{2})+$"))
            {
                message.Add(new XElement(Templates + "requestdata", new XAttribute("data", steps.Next())));
            }
            return message;
        }

        /// <summary>
        /// Where the HART gateways read the CommRef of a disconnect or abort: an xmlHartGateway
        /// element, or for the 8 channel gateway the element named (an ENIPMessage in its connect
        /// response's namespace for a disconnect, a Request in the EmiDeviceEntry one for an abort).
        /// </summary>
        private XElement HARTRelease(XName eightChannel)
        {
            // The HART gateway is told apart from the 8 channel gateway by "hartcomm" in the
            // protocols document.
            return Protocols.Contains("hartcomm") ? new XElement(HartGateway + "xmlHartGateway", new XAttribute("CommRef", CommRef))
                : new XElement(eightChannel, new XAttribute("CommRef", CommRef));
        }

        private string Frame(XElement request)
        {
            return IsFF ? new XElement(FF + "FDT", request).ToString() : request.ToString();
        }

        #region IFdtCommunicationEvents

        public void OnConnectResponse(string invokeId, string response)
        {
            Program.Print("child connect response", response);
            LastResponse = response;
            // ProfibusHelper's responses name it CommRibRef, the DPV1 and FF schemas communicationReference.
            CommRef = Program.Attribute(response, "CommRibRef");
            // CommRibRef wins when both are present. An empty result falls through to
            // communicationReference.
            CommRef = CommRef != "" ? CommRef : Program.Attribute(response, "communicationReference");
            // The HART gateways' responses name it CommRef.
            if (IsHART)
            {
                // For HART this overwrites the value found above, even with an empty one.
                CommRef = Program.Attribute(response, "CommRef");
                // This is kept so the 8 channel disconnect is built in this response's namespace.
                responseSpace = XDocument.Parse(response).Root.Name.Namespace;
            }
            answered.Set();
        }

        public void OnTransactionResponse(string invokeId, string response)
        {
            Program.Print("child transaction response", response);
            LastResponse = response;
            answered.Set();
        }

        public void OnDisconnectResponse(string invokeId, string response)
        {
            Program.Print("child disconnect response", response);
            LastResponse = response;
            answered.Set();
        }

        public void OnAbort(string commRef)
        {
            Program.Print("child aborted", commRef);
            LastResponse = "aborted " + commRef;
            answered.Set();
        }

        #endregion

        #region The child's own DTM interfaces, as the parent DTM reads them

        /// <summary>
        /// The child's own information, as a device DTM on the channel's protocol gives it: its
        /// name and the network whose protocol it speaks (the last the parent names, the fieldbus).
        /// </summary>
        public string GetInformation()
        {
            // The last matching attribute in document order wins. With none of the three, protocol
            // is null and the XAttribute built from it throws ArgumentNullException.
            string protocol = XDocument.Parse(Protocols).Descendants().SelectMany(e => e.Attributes())
                .Where(a => a.Name.LocalName == "busCategory" || a.Name.LocalName == "protocolId" || a.Name.LocalName == "ProtocolIdentification")
                .Select(a => a.Value).LastOrDefault();
            return new XElement(Information + "DtmInformation",
                new XElement(Information + "DtmInfo", new XAttribute("name", (IsFF ? "FF" : IsHART ? "HART" : "Profibus") + "DTM"), new XAttribute("tag", SystemTag)),
                new XElement(Information + "network", new XAttribute("protocol", protocol))).ToString();
        }

        public string GetParameters(string parameterPath)
        {
            return parameters;
        }

        public bool SetParameters(string parameterPath, string fdtXmlDocument)
        {
            Program.Print("child " + SystemTag + " parameters set", fdtXmlDocument);
            // The document is stored as given and returned by GetParameters, and the call always
            // reports success.
            parameters = fdtXmlDocument;
            return true;
        }

        /// <summary>
        /// These accept every call without acting on it. GetFunctions offers no functions, and
        /// InvokeFunctionRequest always refuses.
        /// </summary>
        public bool InitNew(string deviceType) { return true; }
        public bool Config(string userInfo) { return true; }
        public bool Environment(string mapSystemTag, IFdtContainer container) { return true; }
        public bool SetCommunication(IFdtCommunication communication) { return true; }
        public bool ReleaseCommunication() { return true; }
        public bool PrepareToRelease() { return true; }
        public bool PrepareToReleaseCommunication() { return true; }
        public bool PrepareToDelete() { return true; }
        public bool SetLanguage(int languageId) { return true; }
        public string GetFunctions(string operationState) { return ""; }
        public bool InvokeFunctionRequest(string invokeId, string functionCall) { return false; }
        public bool PrivateDialogEnabled(bool enabled) { return true; }

        #endregion
    }
}
