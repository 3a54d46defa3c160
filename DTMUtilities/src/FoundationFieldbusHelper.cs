using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FFLinkObjects.CIPObjects;
using Utilities;

namespace DTMUtilities
{
    /// <summary>
    /// Static helpers for the FF H1 communication XML that passes between a child FF device DTM
    /// and the gateway DTM: request decoders (connect, transaction, disconnect, abort), response
    /// encoders (connect, SM identify, FMS initiate, Get OD, read, write, service error,
    /// disconnect, scan) and the child parameter helpers.
    ///
    /// Every element is in the namespace FFH1Namespace and wrapped in an FDT root element; the
    /// decoders look for their element anywhere in the document. Attributes carry no namespace.
    /// Numbers are decimal (the decoders also take "0x.." hex), booleans "true"/"false", byte
    /// data compact hex ("0A1B2C").
    ///
    ///   Requests (from the child):
    ///     ConnectRequest
    ///     TransactionRequest communicationReference="..." with one child:
    ///         SmIdentifyRequest nodeAddress="20"
    ///         FmsInitiateRequest nodeAddress="20"
    ///         FmsGetOdRequest index="256" allAttributes="false"
    ///         FmsReadRequest index="300" subIndex="0"
    ///         FmsWriteRequest index="300" subIndex="2" data="0A1B"
    ///     DisconnectRequest communicationReference="..."
    ///     AbortRequest communicationReference="..." invokeId="..." reasonCode="..." reasonDetail="..."
    ///
    ///   Responses (to the child):
    ///     ConnectResponse communicationReference="..."
    ///     TransactionResponse communicationReference="..." with one child:
    ///         SmIdentifyResponse pdTag="..." deviceId="..."
    ///         SmIdentifyError status="noCommunication" statusDetail="0"
    ///         FmsInitiateResponse odRevision="1" profileNumber="258"
    ///         FmsInitiateError
    ///         FmsGetOdResponse moreFollows="false" numberOfObjects="1" data="..."
    ///         FmsReadResponse data="..."
    ///         FmsWriteResponse
    ///         FmsServiceError errorClass="6" errorCode="7"
    ///     DisconnectResponse communicationReference="..."
    ///     ScanResponse with one DeviceInstance nodeAddress pdTag deviceId odRevision profileNumber
    ///         per device found
    ///
    /// The decoders return false (never throw) on a null, empty or malformed frame, on a missing
    /// element and on a missing required attribute.
    /// </summary>
    public static class FoundationFieldbusHelper
    {
        public const string FFH1Namespace = "x-schema:FDTFFH1CommunicationSchema.xml";

        #region Request Decoders

        /// <summary>
        /// The connect request carries nothing the gateway DTM needs (the node is named later by
        /// SM identify or FMS initiate), so only its presence is checked.
        /// </summary>
        public static bool DecodeH1ConnectRequestXML(string fieldbusFrame)
        {
            XNamespace ns = FFH1Namespace;
            XElement connectRequestElement = GetFirstElement(fieldbusFrame, ns + "ConnectRequest");
            return (connectRequestElement != null);
        }

        /// <summary>
        /// Fills the parameters from a TransactionRequest: CommRef always, then by the request
        /// child NodeId (identify, initiate), Index and AllAtributes (Get OD), Index, SubIndex and
        /// RequestData (read, write). A null parameters object is replaced by a new one. On false
        /// TransactionType stays Unknown unless the request child was found and a required
        /// attribute is missing.
        /// </summary>
        public static bool DecodeH1TransactionRequestXML(string fieldbusFrame, ref H1TransactionParameters h1TransactionParameters)
        {
            if (h1TransactionParameters == null)
            {
                h1TransactionParameters = new H1TransactionParameters();
            }
            h1TransactionParameters.TransactionType = H1TransactionType.Unknown;

            XNamespace ns = FFH1Namespace;
            XElement transactionRequestElement = GetFirstElement(fieldbusFrame, ns + "TransactionRequest");
            if (transactionRequestElement == null)
            {
                return false;
            }

            string commRef;
            if (!XMLHelper.GetStringFromAttribute(transactionRequestElement, "communicationReference", out commRef))
            {
                return false;
            }
            h1TransactionParameters.CommRef = commRef;

            string valueString;
            XElement requestElement;

            // SM Identify and FMS Initiate both name the node; the gateway DTM reads the same
            // device diagnostics for either.
            requestElement = transactionRequestElement.Element(ns + "SmIdentifyRequest");
            if (requestElement != null)
            {
                h1TransactionParameters.TransactionType = H1TransactionType.SmIdentifyRequest;
                if (!XMLHelper.GetStringFromAttribute(requestElement, "nodeAddress", out valueString))
                {
                    return false;
                }
                h1TransactionParameters.NodeId = StringHelper.ToByte(valueString);
                return true;
            }

            requestElement = transactionRequestElement.Element(ns + "FmsInitiateRequest");
            if (requestElement != null)
            {
                h1TransactionParameters.TransactionType = H1TransactionType.FmsInitiateRequest;
                if (!XMLHelper.GetStringFromAttribute(requestElement, "nodeAddress", out valueString))
                {
                    return false;
                }
                h1TransactionParameters.NodeId = StringHelper.ToByte(valueString);
                return true;
            }

            requestElement = transactionRequestElement.Element(ns + "FmsGetOdRequest");
            if (requestElement != null)
            {
                h1TransactionParameters.TransactionType = H1TransactionType.FmsGetOdRequest;
                if (!XMLHelper.GetStringFromAttribute(requestElement, "index", out valueString))
                {
                    return false;
                }
                h1TransactionParameters.Index = StringHelper.ToUInt16(valueString, 0);
                // allAttributes is optional and defaults to false.
                if (XMLHelper.GetStringFromAttribute(requestElement, "allAttributes", out valueString))
                {
                    h1TransactionParameters.AllAtributes = StringHelper.ToBool(valueString, false);
                }
                return true;
            }

            requestElement = transactionRequestElement.Element(ns + "FmsReadRequest");
            if (requestElement != null)
            {
                h1TransactionParameters.TransactionType = H1TransactionType.FmsReadRequest;
                return DecodeIndexAndSubIndex(requestElement, h1TransactionParameters);
            }

            requestElement = transactionRequestElement.Element(ns + "FmsWriteRequest");
            if (requestElement != null)
            {
                h1TransactionParameters.TransactionType = H1TransactionType.FmsWriteRequest;
                if (!DecodeIndexAndSubIndex(requestElement, h1TransactionParameters))
                {
                    return false;
                }
                // A write without data sends no data; RequestData stays the empty array.
                if (XMLHelper.GetStringFromAttribute(requestElement, "data", out valueString) && valueString.Length > 0)
                {
                    h1TransactionParameters.RequestData = ArrayHelper.ConvertCompactHexStringToArray(valueString);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// communicationReference is required.
        /// </summary>
        public static bool DecodeH1DisconnectRequestXML(string fieldbusFrame, ref string commRef)
        {
            XNamespace ns = FFH1Namespace;
            XElement disconnectRequestElement = GetFirstElement(fieldbusFrame, ns + "DisconnectRequest");
            if (disconnectRequestElement == null)
            {
                return false;
            }

            string commRefString;
            if (!XMLHelper.GetStringFromAttribute(disconnectRequestElement, "communicationReference", out commRefString))
            {
                return false;
            }
            commRef = commRefString;
            return true;
        }

        /// <summary>
        /// communicationReference is required; invokeId, reasonCode and reasonDetail are optional
        /// and come back as "" when missing.
        /// </summary>
        public static bool DecodeH1FmsAbortRequestXML(string fieldbusFrame, ref string commRef, ref string invokeId, ref string status, ref string statusDetail)
        {
            XNamespace ns = FFH1Namespace;
            XElement abortRequestElement = GetFirstElement(fieldbusFrame, ns + "AbortRequest");
            if (abortRequestElement == null)
            {
                return false;
            }

            string valueString;
            if (!XMLHelper.GetStringFromAttribute(abortRequestElement, "communicationReference", out valueString))
            {
                return false;
            }
            commRef = valueString;

            XMLHelper.GetStringFromAttribute(abortRequestElement, "invokeId", out valueString);
            invokeId = valueString;
            XMLHelper.GetStringFromAttribute(abortRequestElement, "reasonCode", out valueString);
            status = valueString;
            XMLHelper.GetStringFromAttribute(abortRequestElement, "reasonDetail", out valueString);
            statusDetail = valueString;
            return true;
        }

        #endregion Request Decoders

        #region Response Encoders

        public static string EncodeH1ConnectResponseXML(string commRef)
        {
            XNamespace ns = FFH1Namespace;
            XElement connectResponse = new XElement(ns + "ConnectResponse",
                new XAttribute("communicationReference", commRef ?? ""));
            return XMLHelper.ConvertXMLElementToString(new XElement(ns + "FDT", connectResponse));
        }

        public static string EncodeH1SmIdentifyResponseXML(string commRef, string deviceTag, string deviceId)
        {
            XNamespace ns = FFH1Namespace;
            XElement smIdentifyResponse = new XElement(ns + "SmIdentifyResponse",
                new XAttribute("pdTag", deviceTag ?? ""),
                new XAttribute("deviceId", deviceId ?? ""));
            return EncodeTransactionResponse(commRef, smIdentifyResponse);
        }

        /// <summary>
        /// The identify failed before the device answered; status names why (the DTMs pass
        /// "noCommunication").
        /// </summary>
        public static string EncodeH1SmIdentifyResponseFailXML(string commRef, string status, string statusDetail)
        {
            XNamespace ns = FFH1Namespace;
            XElement smIdentifyError = new XElement(ns + "SmIdentifyError",
                new XAttribute("status", status ?? ""),
                new XAttribute("statusDetail", statusDetail ?? ""));
            return EncodeTransactionResponse(commRef, smIdentifyError);
        }

        public static string EncodeH1FmsInitiateResponseXML(string commRef, ushort odRevision, ushort profileNumber)
        {
            XNamespace ns = FFH1Namespace;
            XElement fmsInitiateResponse = new XElement(ns + "FmsInitiateResponse",
                new XAttribute("odRevision", odRevision),
                new XAttribute("profileNumber", profileNumber));
            return EncodeTransactionResponse(commRef, fmsInitiateResponse);
        }

        public static string EncodeH1FmsInitiateResponseFailXML(string commRef)
        {
            XNamespace ns = FFH1Namespace;
            return EncodeTransactionResponse(commRef, new XElement(ns + "FmsInitiateError"));
        }

        /// <summary>
        /// od is the object description data as the device sent it, in compact hex.
        /// </summary>
        public static string EncodeH1FmsGetOdResponseXML(string commRef, bool moreFollows, byte numberOfObjects, byte[] od)
        {
            XNamespace ns = FFH1Namespace;
            XElement fmsGetOdResponse = new XElement(ns + "FmsGetOdResponse",
                new XAttribute("moreFollows", moreFollows ? "true" : "false"),
                new XAttribute("numberOfObjects", numberOfObjects),
                new XAttribute("data", ArrayHelper.ConvertArrayToCompactHexString(od ?? new byte[0])));
            return EncodeTransactionResponse(commRef, fmsGetOdResponse);
        }

        public static string EncodeH1FmsReadResponseXML(string commRef, byte[] data)
        {
            XNamespace ns = FFH1Namespace;
            XElement fmsReadResponse = new XElement(ns + "FmsReadResponse",
                new XAttribute("data", ArrayHelper.ConvertArrayToCompactHexString(data ?? new byte[0])));
            return EncodeTransactionResponse(commRef, fmsReadResponse);
        }

        public static string EncodeH1FmsWriteResponseXML(string commRef)
        {
            XNamespace ns = FFH1Namespace;
            return EncodeTransactionResponse(commRef, new XElement(ns + "FmsWriteResponse"));
        }

        /// <summary>
        /// The DTMs send class 0 and code 0 when the gateway gave no FMS error (timeout, failed
        /// transport, undecodable reply).
        /// </summary>
        public static string EncodeH1FmsServiceErrorResponseXML(string commRef, byte errorClass, byte errorCode)
        {
            XNamespace ns = FFH1Namespace;
            XElement fmsServiceError = new XElement(ns + "FmsServiceError",
                new XAttribute("errorClass", errorClass),
                new XAttribute("errorCode", errorCode));
            return EncodeTransactionResponse(commRef, fmsServiceError);
        }

        public static string EncodeH1DisconnectResponseXML(string commRef)
        {
            XNamespace ns = FFH1Namespace;
            XElement disconnectResponse = new XElement(ns + "DisconnectResponse",
                new XAttribute("communicationReference", commRef ?? ""));
            return XMLHelper.ConvertXMLElementToString(new XElement(ns + "FDT", disconnectResponse));
        }

        /// <summary>
        /// One DeviceInstance per decoded device, in list order. A null or empty list gives an
        /// empty ScanResponse.
        /// </summary>
        public static string EncodeH1ScanDeviceInstancesResponseXML(List<FFLinkObjectH1DeviceDiagnostics> devices)
        {
            XNamespace ns = FFH1Namespace;
            XElement scanResponse = new XElement(ns + "ScanResponse");
            if (devices != null)
            {
                foreach (FFLinkObjectH1DeviceDiagnostics device in devices)
                {
                    if (device == null)
                    {
                        continue;
                    }
                    scanResponse.Add(new XElement(ns + "DeviceInstance",
                        new XAttribute("nodeAddress", device.Station),
                        new XAttribute("pdTag", device.DeviceTag ?? ""),
                        new XAttribute("deviceId", device.DeviceId ?? ""),
                        new XAttribute("odRevision", device.ODRevision),
                        new XAttribute("profileNumber", device.ProfileNumber)));
                }
            }
            return XMLHelper.ConvertXMLElementToString(new XElement(ns + "FDT", scanResponse));
        }

        #endregion Response Encoders

        #region Child Parameters

        /// <summary>
        /// Sets the first busAddress attribute (in any namespace, e.g. busAddress or
        /// fdt:busAddress) in the child's parameter document to slaveAddress and marks the root
        /// fdt:dataSetState="validModified". Parameters without a busAddress attribute, or that
        /// do not parse, come back unchanged.
        /// </summary>
        public static string UpdateChildParameterSlaveAddress(string parameters, byte slaveAddress)
        {
            XNamespace fdtXmlns = @"x-schema:FDTDataTypesSchema.xml";
            XDocument document = ParseDocument(parameters);
            if (document == null || document.Root == null)
            {
                return parameters;
            }

            XAttribute busAddressAttribute = FindFirstAttribute(document, "busAddress");
            if (busAddressAttribute == null)
            {
                return parameters;
            }

            busAddressAttribute.Value = slaveAddress.ToString();
            document.Root.SetAttributeValue(fdtXmlns + "dataSetState", "validModified");
            return XMLHelper.ConvertXMLElementToString(document.Root);
        }

        /// <summary>
        /// The value of the first busAddress attribute (any namespace) in the child's parameter
        /// document; 0 when there is none, it does not convert, or the document does not parse.
        /// </summary>
        public static byte GetChildParameterSlaveAddress(string parameters)
        {
            XDocument document = ParseDocument(parameters);
            if (document == null)
            {
                return 0;
            }

            XAttribute busAddressAttribute = FindFirstAttribute(document, "busAddress");
            if (busAddressAttribute == null)
            {
                return 0;
            }
            return StringHelper.ToByte(busAddressAttribute.Value, 0);
        }

        /// <summary>
        /// The first description attribute (any namespace) in the child's parameter document,
        /// else the first tag attribute (e.g. fdt:tag), else "".
        /// </summary>
        public static string GetChildParameterDescription(string parameters)
        {
            XDocument document = ParseDocument(parameters);
            if (document == null)
            {
                return "";
            }

            XAttribute descriptionAttribute = FindFirstAttribute(document, "description");
            if (descriptionAttribute == null)
            {
                descriptionAttribute = FindFirstAttribute(document, "tag");
            }
            return (descriptionAttribute == null) ? "" : descriptionAttribute.Value;
        }

        #endregion Child Parameters

        #region Private Methods

        private static string EncodeTransactionResponse(string commRef, XElement responseElement)
        {
            XNamespace ns = FFH1Namespace;
            XElement transactionResponse = new XElement(ns + "TransactionResponse",
                new XAttribute("communicationReference", commRef ?? ""),
                responseElement);
            return XMLHelper.ConvertXMLElementToString(new XElement(ns + "FDT", transactionResponse));
        }

        /// <summary>
        /// index is required, subIndex optional (0).
        /// </summary>
        private static bool DecodeIndexAndSubIndex(XElement requestElement, H1TransactionParameters h1TransactionParameters)
        {
            string valueString;
            if (!XMLHelper.GetStringFromAttribute(requestElement, "index", out valueString))
            {
                return false;
            }
            h1TransactionParameters.Index = StringHelper.ToUInt16(valueString, 0);
            if (XMLHelper.GetStringFromAttribute(requestElement, "subIndex", out valueString))
            {
                h1TransactionParameters.SubIndex = StringHelper.ToByte(valueString);
            }
            return true;
        }

        private static XElement GetFirstElement(string fieldbusFrame, XName name)
        {
            XDocument document = ParseDocument(fieldbusFrame);
            if (document == null)
            {
                return null;
            }
            return document.Descendants(name).FirstOrDefault();
        }

        /// <summary>
        /// Null for a null, empty or malformed document, so callers can refuse it instead of
        /// passing an XmlException up to the frame.
        /// </summary>
        private static XDocument ParseDocument(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            try
            {
                return XDocument.Parse(xml);
            }
            catch (XmlException)
            {
                return null;
            }
        }

        private static XAttribute FindFirstAttribute(XDocument document, string localName)
        {
            return document.Descendants().Attributes().FirstOrDefault(attribute => !attribute.IsNamespaceDeclaration && attribute.Name.LocalName == localName);
        }

        #endregion Private Methods
    }
}
