/*
 * Builds outgoing PROFIBUS DP-V1 response messages as XML strings and parses incoming DP-V1 and
 * DP-V0 request frames. Each encoder creates a response root with one Payload element, fills its
 * attributes from the arguments and serializes the tree through
 * XMLHelper.ConvertXMLElementToString. Each decoder parses the frame text, takes the first
 * matching request element anywhere in the document and copies its attributes into out parameters,
 * converting numbers with StringHelper.ToByte. The decoders return false when the element or a
 * required attribute is missing. The last three methods turn a raw DP status byte into a
 * PSPXMDPStatus value and its description text, and the class keeps no state between calls.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.Reflection;
using Utilities;

namespace DTMUtilities
{
    /// <summary>
    /// Stateless static helpers; every method builds or reads its own XDocument or XElement, so
    /// calls can be made in any order.
    /// </summary>
    public static class ProfibusHelper
    {
        /// <summary>
        /// Produces the reply to a connect request: Api, SlaveAddress and CommRibRef are always
        /// written, and success picks between StatusTag="OK" and ErrorCode=errorCode, so errorCode
        /// is ignored on success; byte arguments are written as decimal text, e.g. slaveAddress 5
        /// gives SlaveAddress="5".
        /// </summary>
        public static string EncodeProfibusDPV1ConnectionResponse(Boolean success, string commRef, byte api, byte slaveAddress, string errorCode)
        {
            XNamespace xmlns = "http://www.opc.org/DA/asrcommlink";
            XNamespace ou = "urn:x-siemens:tia.engineering.ou:13.0.0.0";
            // The root and Payload are in the ou namespace; the attribute only declares the prefix
            // ns for the namespace held in xmlns.
            XElement messageSubResponse = new XElement(ou + "MessageSubResponse", new XAttribute(XNamespace.Xmlns + "ns", xmlns.NamespaceName));
            if (success == true)
            {
                XElement connection = new XElement(ou + "Payload",
                    new XAttribute("Api", api),
                    new XAttribute("SlaveAddress", slaveAddress),
                    new XAttribute("CommRibRef", commRef),
                    new XAttribute("StatusTag", "OK")
                        );
                messageSubResponse.Add(connection);
            }
            else
            {
                XElement connection = new XElement(ou + "Payload",
                    new XAttribute("Api", api),
                    new XAttribute("SlaveAddress", slaveAddress),
                    new XAttribute("CommRibRef", commRef),
                    new XAttribute("ErrorCode", errorCode));
                messageSubResponse.Add(connection);
            }

            // The returned string is the serialized root, with the Payload as its only child.
            return XMLHelper.ConvertXMLElementToString(messageSubResponse);
        }

        /// <summary>
        /// Produces the reply to a read request: Payload carries Slot, Index, CommRibRef and
        /// ErrorCode, and its child Data holds the read bytes as a compact hex string in the Value
        /// attribute.
        /// </summary>
        public static string EncodeProfibusDPV1ReadResponse(string commRef, byte slot, byte index, string errorCode, byte[] data)
        {
            // Unlike the connect and disconnect replies, the read, write and failure replies bind
            // the ns prefix to the XML Schema instance namespace.
            XNamespace xmlns = "http://www.w3.org/2001/XMLSchema-instance";
            XNamespace ou = "urn:x-siemens:tia.engineering.ou:13.0.0.0";
            XElement messageDataResponse = new XElement(ou + "MessageDataResponse", new XAttribute(XNamespace.Xmlns + "ns", xmlns.NamespaceName));

            XElement payload = new XElement(ou + "Payload",
                new XAttribute("Slot", slot),
                new XAttribute("Index", index),
                new XAttribute("CommRibRef", commRef),
                new XAttribute("ErrorCode", errorCode)
                    );

            messageDataResponse.Add(payload);

            // ArrayHelper.ConvertCompactHexStringToArray is the matching conversion used by the
            // decoders on incoming Data values.
            string dataString = ArrayHelper.ConvertArrayToCompactHexString(data);

            // Data is named in the namespace held in xmlns, so it serializes with the ns prefix
            // declared on the root, not in the ou namespace that the Payload uses.
            XElement data_element = new XElement(xmlns + "Data",
                new XAttribute("Value", dataString)
                    );

            payload.Add(data_element);

            return XMLHelper.ConvertXMLElementToString(messageDataResponse);
        }

        /// <summary>
        /// Same Payload as the read reply but without a Data child, since a write returns no bytes.
        /// </summary>
        public static string EncodeProfibusDPV1WriteResponse(string commRef, byte slot, byte index, string errorCode)
        {
            XNamespace xmlns = "http://www.w3.org/2001/XMLSchema-instance";
            XNamespace ou = "urn:x-siemens:tia.engineering.ou:13.0.0.0";
            XElement messageDataResponse = new XElement(ou + "MessageDataResponse", new XAttribute(XNamespace.Xmlns + "ns", xmlns.NamespaceName));

            XElement payload = new XElement(ou + "Payload",
                new XAttribute("Slot", slot),
                new XAttribute("Index", index),
                new XAttribute("CommRibRef", commRef),
                new XAttribute("ErrorCode", errorCode)
                    );

            messageDataResponse.Add(payload);

            return XMLHelper.ConvertXMLElementToString(messageDataResponse);
        }

        /// <summary>
        /// Produces a generic failure reply carrying only the error code and the tag text.
        /// </summary>
        public static string EncodeProfibusDPV1FailureResponse(string tag, string errorCode)
        {
            XNamespace xmlns = "http://www.w3.org/2001/XMLSchema-instance";
            XNamespace ou = "urn:x-siemens:tia.engineering.ou:13.0.0.0";
            XElement protocolFailureResponse = new XElement(ou + "ProtocolFailureResponse", new XAttribute(XNamespace.Xmlns + "ns", xmlns.NamespaceName));
            // The nil attribute is in the XML Schema instance namespace declared on the root, so
            // it serializes as ns:nil with tag as its value.
            XElement payload = new XElement(ou + "Payload",
                new XAttribute("ErrorCode", errorCode), new XAttribute(xmlns + "nil", tag));
            protocolFailureResponse.Add(payload);
            return XMLHelper.ConvertXMLElementToString(protocolFailureResponse);
        }

        /// <summary>
        /// Produces the reply to a disconnect request; it has no error branch and always reports
        /// StatusTag="OK".
        /// </summary>
        public static string EncodeProfibusDPV1DisconnectResponse(string commRef, byte api, byte slaveAddress)
        {
            XNamespace xmlns = "http://www.opc.org/DA/asrcommlink";
            XNamespace ou = "urn:x-siemens:tia.engineering.ou:13.0.0.0";
            XElement disconnectResponse = new XElement(ou + "DisconnectResponse", new XAttribute(XNamespace.Xmlns + "ns", xmlns.NamespaceName));
            XElement disconnect = new XElement(ou + "Payload",
                new XAttribute("Api", api),
                new XAttribute("SlaveAddress", slaveAddress),
                new XAttribute("CommRibRef", commRef),
                new XAttribute("StatusTag", "OK")
                    );
            disconnectResponse.Add(disconnect);
            return XMLHelper.ConvertXMLElementToString(disconnectResponse);
        }
        
        /// <summary>
        /// Reads the communication reference from an abort frame; returns false only when no
        /// AbortRequest element exists, and XDocument.Parse throws on text that is not well-formed
        /// XML.
        /// </summary>
        public static Boolean DecodeProfibusDPV1Abort(string fieldbusFrame, out string commRef)
        {
            // Set before parsing so commRef is defined on the false path.
            commRef = "";
            XNamespace xmlns = "http://www.opc.org/DA/asrcommlink";
            XDocument profibusRequestDoc = XDocument.Parse(fieldbusFrame);
            XElement abortRequestElement = (from abort in profibusRequestDoc.Descendants(xmlns + "AbortRequest") select abort).FirstOrDefault();
            if (abortRequestElement == null)
            {
                return false;
            }
            // The explicit string conversion yields null when Val is absent, so true can come back
            // with a null commRef.
            commRef = (string)abortRequestElement.Attribute("Val");
            return true;
        }
        /// <summary>
        /// Reads a DP-V1 connect frame: SlaveAddress is required and its absence returns false,
        /// while Api is optional and stays 0 when absent.
        /// </summary>
        public static Boolean DecodeProfibusDPV1ConnectRequestXML(string fieldbusFrame,out byte busAddress, out byte api)
        {
            // Both outs are set first because C# requires out parameters to be assigned on every
            // return path, including the early false returns.
            busAddress = 0;
            api = 0;
            XNamespace xmlns = "http://www.opc.org/DA/asrcommlink";
            XNamespace ou = "urn:x-siemens:tia.engineering.ou:13.0.0.0";
            XDocument profibusRequestDoc = XDocument.Parse(fieldbusFrame);
            XElement connectRequestElement = (from connect in profibusRequestDoc.Descendants(xmlns + "ConnectRequest") select connect).FirstOrDefault();
            if (connectRequestElement == null)
            {
                return false;
            }
            string busAddressString;
            String apiString;
            if (XMLHelper.GetStringFromAttribute(connectRequestElement, "SlaveAddress", out busAddressString) == false)
            {
                return false;
            }
            // busAddress is set before Api is examined, so a frame without Api still yields the
            // address and true.
            busAddress = Utilities.StringHelper.ToByte(busAddressString);
            if (XMLHelper.GetStringFromAttribute(connectRequestElement, "Api", out apiString) == true)
            {
                api = Utilities.StringHelper.ToByte(apiString);
            }
            return true;
        }

        /// <summary>
        /// Reads a DP-V0 connect frame, where the bus address comes from the Val attribute instead
        /// of SlaveAddress; api is never read and always comes back as 0.
        /// </summary>
        public static Boolean DecodeProfibusDPV0ConnectRequestXML(string fieldbusFrame, out byte busAddress, out byte api)
        {
            busAddress = 0;
            api = 0;
            XNamespace xmlns = "http://www.opc.org/DA/asrcommlink";
            XNamespace ou = "urn:x-siemens:tia.engineering.ou:22.0.0.0";
            XDocument profibusRequestDoc = XDocument.Parse(fieldbusFrame);
            XElement connectRequestElement = (from connect in profibusRequestDoc.Descendants(xmlns + "ConnectRequest") select connect).FirstOrDefault();
            if (connectRequestElement == null)
            {
                return false;
            }
            string busAddressString;
            if (XMLHelper.GetStringFromAttribute(connectRequestElement, "Val", out busAddressString) == false)
            {
                return false;
            }
            busAddress = Utilities.StringHelper.ToByte(busAddressString);
            return true;
        }

        /// <summary>
        /// Classifies a DP-V1 frame as a read or a write and extracts slot, index, reference and,
        /// for writes, the data bytes; false means no ReadRequest or WriteRequest was found or a
        /// required attribute was missing.
        /// </summary>
        public static Boolean DecodeProfibusDPV1TransactionRequestXML(string fieldbusFrame, out ProfibusTransactionType transactionType,
                                                                out byte slot, out byte index, out byte[] requestData, out string commRef)
        {
            // Defaults returned on failure: Unknown type, zero slot and index, an empty but
            // non-null data array and an empty reference.
            transactionType = ProfibusTransactionType.Unknown;
            slot = 0;
            index = 0;
            requestData = new byte[0];
            commRef = "";
            string slotString = "";
            string indexString = "";

            XNamespace xmlns = "http://www.opc.org/DA/asrcommlink";
            XNamespace ou = "urn:x-siemens:tia.engineering.ou:13.0.0.0";
            XDocument profibusRequestDoc = XDocument.Parse(fieldbusFrame);
            // ReadRequest is searched first, so a frame holding both request kinds is treated as a
            // read.
            XElement readRequestElement = (from readReq in profibusRequestDoc.Descendants(xmlns + "ReadRequest") select readReq).FirstOrDefault();
            if (readRequestElement != null)
            {
                transactionType = ProfibusTransactionType.ReadRequest;
                // Slot, Index and CommRibRef are required and are read in that order; on a missing
                // one the method returns false with transactionType already set and the earlier
                // values already filled in.
                if (XMLHelper.GetStringFromAttribute(readRequestElement, "Slot", out slotString) == false)
                {
                    return false;
                }
                slot = Utilities.StringHelper.ToByte(slotString);
                if (XMLHelper.GetStringFromAttribute(readRequestElement, "Index", out indexString) == false)
                {
                    return false;
                }
                index = Utilities.StringHelper.ToByte(indexString);
                if (XMLHelper.GetStringFromAttribute(readRequestElement, "CommRibRef", out commRef) == false)
                {
                    return false;
                }
                return true;
            }
            XElement writeRequestElement = (from writeReq in profibusRequestDoc.Descendants(xmlns + "WriteRequest") select writeReq).FirstOrDefault();
            if (writeRequestElement != null)
            {
                transactionType = ProfibusTransactionType.WriteRequest;
                if (XMLHelper.GetStringFromAttribute(writeRequestElement, "Slot", out slotString) == false)
                {
                    return false;
                }
                slot = Utilities.StringHelper.ToByte(slotString);
                if (XMLHelper.GetStringFromAttribute(writeRequestElement, "Index", out indexString) == false)
                {
                    return false;
                }
                index = Utilities.StringHelper.ToByte(indexString);
                if (XMLHelper.GetStringFromAttribute(writeRequestElement, "CommRibRef", out commRef) == false)
                {
                    return false;
                }
                // Element looks only at direct children, and Data must be in the ou namespace; a
                // write without Data, or without its Value, still succeeds with an empty
                // requestData.
                XElement dataElement = writeRequestElement.Element(ou + "Data");
                string dataString;
                if (dataElement != null && XMLHelper.GetStringFromAttribute(dataElement, "Value", out dataString) == true)
                {
                    requestData = ArrayHelper.ConvertCompactHexStringToArray(dataString);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// DP-V0 counterpart of the transaction decoder: it looks for ReadByIdxRequest and
        /// WriteByIdxRequest, reads the index from Idx, and expects Data in its own ou namespace
        /// value.
        /// </summary>
        public static Boolean DecodeProfibusDPV0TransactionRequestXML(string fieldbusFrame, out ProfibusTransactionType transactionType,
                                                                out byte slot, out byte index, out byte[] requestData, out string commRef)
        {
            transactionType = ProfibusTransactionType.Unknown;
            slot = 0;
            index = 0;
            requestData = new byte[0];
            commRef = "";
            string slotString = "";
            string indexString = "";

            XNamespace xmlns = "http://www.opc.org/DA/asrcommlink";
            XNamespace ou = "urn:x-siemens:tia.engineering.ou:22.0.0.0";
            XDocument profibusRequestDoc = XDocument.Parse(fieldbusFrame);
            // As in the DP-V1 decoder, the read form takes precedence when both forms appear.
            XElement readRequestElement = (from readReq in profibusRequestDoc.Descendants(xmlns + "ReadByIdxRequest") select readReq).FirstOrDefault();
            if (readRequestElement != null)
            {
                transactionType = ProfibusTransactionType.ReadRequest;
                if (XMLHelper.GetStringFromAttribute(readRequestElement, "Slot", out slotString) == false)
                {
                    return false;
                }
                slot = Utilities.StringHelper.ToByte(slotString);
                if (XMLHelper.GetStringFromAttribute(readRequestElement, "Idx", out indexString) == false)
                {
                    return false;
                }
                index = Utilities.StringHelper.ToByte(indexString);
                if (XMLHelper.GetStringFromAttribute(readRequestElement, "CommRibRef", out commRef) == false)
                {
                    return false;
                }
                return true;
            }
            XElement writeRequestElement = (from writeReq in profibusRequestDoc.Descendants(xmlns + "WriteByIdxRequest") select writeReq).FirstOrDefault();
            if (writeRequestElement != null)
            {
                transactionType = ProfibusTransactionType.WriteRequest;
                if (XMLHelper.GetStringFromAttribute(writeRequestElement, "Slot", out slotString) == false)
                {
                    return false;
                }
                slot = Utilities.StringHelper.ToByte(slotString);
                if (XMLHelper.GetStringFromAttribute(writeRequestElement, "Idx", out indexString) == false)
                {
                    return false;
                }
                index = Utilities.StringHelper.ToByte(indexString);
                if (XMLHelper.GetStringFromAttribute(writeRequestElement, "CommRibRef", out commRef) == false)
                {
                    return false;
                }
                // Missing Data or Value again leaves requestData as the empty array and still
                // returns true.
                XElement dataElement = writeRequestElement.Element(ou + "Data");
                string dataString;
                if (dataElement != null && XMLHelper.GetStringFromAttribute(dataElement, "Value", out dataString) == true)
                {
                    requestData = ArrayHelper.ConvertCompactHexStringToArray(dataString);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads a disconnect frame: SlaveAddress and CommRibRef are required, Api is optional and
        /// defaults to 0.
        /// </summary>
        public static Boolean DecodeProfibusDisconnectRequestXML(string fieldbusFrame, out byte busAddress, out byte api, out string commRef)
        {
            busAddress = 0;
            api = 0;
            commRef = "";
            XNamespace xmlns = "http://www.opc.org/DA/asrcommlink";
            XNamespace ou = "urn:x-siemens:tia.engineering.ou:22.0.0.0";
            XDocument profibusRequestDoc = XDocument.Parse(fieldbusFrame);
            XElement disconnectRequestElement = (from disconnectElement in profibusRequestDoc.Descendants(xmlns + "DisconnectRequest") select disconnectElement).FirstOrDefault();
            if (disconnectRequestElement != null)
            {
                string busAddressString;
                if (XMLHelper.GetStringFromAttribute(disconnectRequestElement, "SlaveAddress", out busAddressString) == false)
                {
                    return false;
                }
                // busAddress is assigned before CommRibRef is checked, so a false return can still
                // leave a nonzero busAddress.
                busAddress = Utilities.StringHelper.ToByte(busAddressString);
                string apiString;
                if (XMLHelper.GetStringFromAttribute(disconnectRequestElement, "Api", out apiString) == true)
                {
                    api = Utilities.StringHelper.ToByte(apiString);
                }
                if (XMLHelper.GetStringFromAttribute(disconnectRequestElement, "CommRibRef", out commRef) == false)
                {
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Composes the two helpers below: the byte is mapped to the enum first and then to its
        /// description.
        /// </summary>
        public static string GetDPStatusString(Byte rawDPStatusByte)
        {
            return GetDPStatusString(GetDPStatus(rawDPStatusByte));
        }
        /// <summary>
        /// The cast keeps the numeric value, so a byte with no named member passes through as an
        /// unnamed PSPXMDPStatus value rather than being rejected here.
        /// </summary>
        public static PSPXMDPStatus GetDPStatus(Byte rawDPStatus)
        {
            try
            {
                return (PSPXMDPStatus)rawDPStatus;
            }
            catch
            {
                return PSPXMDPStatus.UnknownCommand;
            }
        }

        /// <summary>
        /// Finds the enum field whose name equals the value's ToString text and returns that
        /// field's DescriptionAttribute text. For an unnamed value, ToString gives digits (e.g.
        /// "255"), GetField returns null and the lookup throws; for a named member without a
        /// DescriptionAttribute, reading Description throws. Both cases are caught and return
        /// "Unknown".
        /// </summary>
        public static string GetDPStatusString(PSPXMDPStatus rawDPStatus)
        {
            try
            {
                DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(
                    typeof(PSPXMDPStatus).GetField(rawDPStatus.ToString()), typeof(DescriptionAttribute));
                return description.Description;
            }
            catch
            {
                return "Unknown";
            }
        }
    }
}
