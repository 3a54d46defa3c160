using System;
using System.Linq;
using System.Xml.Linq;
using Utilities;
using DTMUtilities;
using LORBETO.CIP;

namespace DTMBase.ENIP
{
    /// <summary>
    /// Builds and reads the documents exchanged with the parent EtherNet/IP communication DTM of
    /// the FT variants: connect to a CIP path, exchange one CIP request, disconnect. Byte fields
    /// travel as compact hex strings.
    ///   ConnectRequest Path                     ConnectResponse CommRef Status Identity
    ///   DataExchangeRequest CommRef Service Class Instance Attribute Data
    ///   DataExchangeResponse CommRef Status ExtendedStatus AdditionalStatus Data
    ///   DisconnectRequest CommRef               DisconnectResponse CommRef
    /// </summary>
    public static class FTLinxHelper
    {
        public static readonly XNamespace ENIPNamespace = "http://www.zaldato.com/xsd/netIdentDTM/enipCommunication";

        public static string EncodeENIPConnectRequestXML(string cipPath)
        {
            return XMLHelper.ConvertXMLElementToString(new XElement(ENIPNamespace + "ConnectRequest",
                new XAttribute("Path", cipPath ?? "")));
        }

        /// <summary>
        /// The identity of the device at the end of the path comes back as the identity object's
        /// attribute bytes.
        /// </summary>
        public static bool DecodeENIPConnectResponseXML(string response, ref string commRef, ref ushort cipStatus, ref IdentityObject identity)
        {
            XElement element = FindElement(response, "ConnectResponse");
            string status;
            if (element == null || !XMLHelper.GetStringFromAttribute(element, "Status", out status))
            {
                return false;
            }
            commRef = (string)element.Attribute("CommRef") ?? "";
            cipStatus = StringHelper.ToUInt16(status, 0xFFFF);

            identity = new IdentityObject();
            identity.RawData = ArrayHelper.ConvertCompactHexStringToArray((string)element.Attribute("Identity") ?? "");
            if (cipStatus == 0 && !identity.Decode())
            {
                return false;
            }
            return true;
        }

        public static string EncodeENIPDataExchangeRequestXML(string commRef, ENIPTransaction transaction)
        {
            return XMLHelper.ConvertXMLElementToString(new XElement(ENIPNamespace + "DataExchangeRequest",
                new XAttribute("CommRef", commRef ?? ""),
                new XAttribute("Service", transaction.Service),
                new XAttribute("Class", transaction.ClassId),
                new XAttribute("Instance", transaction.InstanceId),
                new XAttribute("Attribute", transaction.AttributeId),
                new XAttribute("Data", ArrayHelper.ConvertArrayToCompactHexString(transaction.RequestData ?? new byte[0]))));
        }

        public static bool DecodeENIPDataExchangeResponseXML(string response, ref string commRef, ref byte cipStatus, ref uint extendedStatus, ref byte additionalStatus, ref byte[] responseData)
        {
            XElement element = FindElement(response, "DataExchangeResponse");
            string status;
            if (element == null || !XMLHelper.GetStringFromAttribute(element, "Status", out status))
            {
                return false;
            }
            commRef = (string)element.Attribute("CommRef") ?? "";
            cipStatus = StringHelper.ToByte(status, 0xFF);
            extendedStatus = (uint)StringHelper.ToInt32((string)element.Attribute("ExtendedStatus") ?? "0", 0);
            additionalStatus = StringHelper.ToByte((string)element.Attribute("AdditionalStatus") ?? "0", 0);
            responseData = ArrayHelper.ConvertCompactHexStringToArray((string)element.Attribute("Data") ?? "");
            return true;
        }

        public static string EncodeENIPDisconnectRequestXML(string commRef)
        {
            return XMLHelper.ConvertXMLElementToString(new XElement(ENIPNamespace + "DisconnectRequest",
                new XAttribute("CommRef", commRef ?? "")));
        }

        public static bool DecodeENIPDisconnectResponseXML(string response, ref string commRef)
        {
            XElement element = FindElement(response, "DisconnectResponse");
            if (element == null)
            {
                return false;
            }
            commRef = (string)element.Attribute("CommRef") ?? "";
            return true;
        }

        /// <summary>
        /// Reads the CIP path the frame gives in a SetParameters document (the CIPEndpoint Path
        /// that GetParameters writes). False when the document holds none.
        /// </summary>
        public static bool DecodeENIPSetParameterXML(string parameterXML, out string cipPath)
        {
            cipPath = "";
            XNamespace cipIdent = "http://www.zaldato.com/xsd/netIdentDTM/cipIdentificationParameter";
            try
            {
                XElement endpoint = XDocument.Parse(parameterXML).Descendants(cipIdent + "CIPEndpoint").FirstOrDefault();
                return endpoint != null && XMLHelper.GetStringFromAttribute(endpoint, "Path", out cipPath) && cipPath.Length > 0;
            }
            catch (System.Xml.XmlException)
            {
                return false;
            }
        }

        private static XElement FindElement(string xml, string name)
        {
            try
            {
                return XDocument.Parse(xml).Descendants(ENIPNamespace + name).FirstOrDefault();
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }
        }
    }
}
