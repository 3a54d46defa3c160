using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Xml;
using System.Xml.Linq;

namespace DTMUtilities
{
    public static class XMLHelper
    {
        /// <summary>
        /// Description: Load an XML file and return the loaded file's text
        /// Return: the loaded XML file text or an error text
        /// <param> string XMLFile: File name of the load-in file </param>
        /// </summary>
        public static string LoadXMLFile(string relativeFilePath )
        {
            String path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // relativeFilePath is appended as-is, so it must start with a backslash. For example,
            // "\\a.xml" gives "...\\DTM Configuration\\a.xml".
            path = path + "\\DTM Configuration" + relativeFilePath ;
            try
            {
                // Failures come back as text, not as an exception. Callers can tell them apart
                // only by the "Error!" prefix.
                return System.IO.File.ReadAllText(path);
            }
            catch (Exception ex)
            {
                return "Error! could not load file for path = " + path;
            }
        }

        /// <summary>
        /// Description: Save the XML file and returns flag if successful or not
        /// Return: flag (true or false)
        /// <param> string XMLFile: File name for the Saved-out File </param>
        /// <param> string content: Text to be added to the file </param>
        /// </summary>
        public static bool SaveXMLFile(string relativeFilePath, string content)
        {
            bool flag = true;
            try
            {
                // This builds the same folder path as LoadXMLFile. WriteAllText creates or
                // overwrites the file, but it does not create a missing "DTM Configuration"
                // folder.
                System.IO.File.WriteAllText (Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\DTM Configuration" + relativeFilePath , content);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error! File Location: Exception: " + ex +
                    Environment.NewLine + "Stack Trace: " +
                    ex.StackTrace);
                // Any exception, such as a missing folder or denied access, is reported only
                // through the false return and debug output.
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Description: Looks through the root file for the child element
        /// Return: the Xml element of the child, if not found then null is returned
        /// <param name="xDoc">Parent Xml document</param>
        /// <param name="element">Child element to search for; no xaml only the xml element search</param>
        /// </summary>
        public static XmlElement GetXMLDocChild(XmlDocument xDoc, string element)
        {
            // GetElementsByTagName matches every descendant at any depth, not just direct
            // children. The first match in document order is returned.
            XmlNodeList nodeChildren = xDoc.GetElementsByTagName(element);

            if (nodeChildren == null)
            {
                return null;
            }
            else if (nodeChildren.Count < 1)
            {
                return null;
            }

            return nodeChildren[0] as XmlElement;
        }

        /// <summary>
        /// Description: Looks through the root file for the child element
        /// Return: the Xml element of the child, if not found then null is returned
        /// <param name="xDoc">Parent Xml element</param>
        /// <param name="element">Child element to search for; no xaml only the xml element search</param>
        /// </summary>
        public static XmlElement GetXMLElementChild(XmlElement xDoc, string element)
        {
            // This searches all descendants of the element, not only its immediate children.
            XmlNodeList nodeChildren = xDoc.GetElementsByTagName(element);

            if (nodeChildren == null)
            {
                return null;
            }
            else if (nodeChildren.Count < 1)
            {
                return null;
            }

            return nodeChildren[0] as XmlElement;
        }

        /// <summary>
        /// Description: function which gets the attribute value from an element
        /// Return: yes/no if value found
        /// <param name="element">the xml element to search in</param>
        /// <param name="attribute">the attribute name to find</param>
        /// <param name="valueString">the found value or empty string if no value found</param>
        /// </summary>
        public static bool GetStringFromAttribute(XElement element, XName attribute, out string valueString)
        {
            // valueString is always assigned, so it is empty on every false return.
            valueString = "";

            if (element == null)
            {
                return false;
            }

            if (element.Attribute(attribute) == null)
            {
                return false;
            }

            if (element.Attribute(attribute).Value == null)
            {
                return false;
            }

            valueString = element.Attribute(attribute).Value;
            return true;
        }

        /// <summary>
        /// Description: update the attribute value from and element
        /// Return: yes/no if updated
        /// <param name="element">the xml element to search in</param>
        /// <param name="attribute">the attribute name to update</param>
        /// <param name="valueString">the new value to assign</param>
        /// </summary>
        public static bool UpdateAttribute(XElement element, XName attribute, string valueString)
        {
            if (element == null)
            {
                return false;
            }

            //if there is not an existing attribute then return no
            if (element.Attribute(attribute) == null)
            {
                return false;
            }

            //if there is an existing attribute, then modify the attribute value
            element.Attribute(attribute).Value = valueString;
            return true;
        }

        /// <summary>
        /// Description: function which replaces the existing identifier in a responsed
        ///              parameter values with a user supplied value
        /// Return: the new response xml
        /// <param name="parameterXML">the xml with the element and value to update</param>
        /// <param name="variableName">the variable to update</param>
        /// <param name="variableValue">the value to assign</param>
        /// </summary>
        public static string UpdateParameterExportedVariable(string parameterXML, string variableName, string variableValue)
        {
            //namespaces are required to navigate the xml in this instance
            XNamespace flatFileNs = "http://ffws.flatfile.services.example/";

            // Invalid XML makes Parse throw an XmlException, which this method does not catch.
            XDocument vaXml = XDocument.Parse(parameterXML);

            // Only the first ValueID whose Variable attribute equals variableName is searched,
            // then its first ID, then the first Value under that. A missing Variable attribute
            // casts to null and never matches a non-null name.
            XElement vaValueElement = vaXml.Descendants(flatFileNs + "ValueID")
                                        .Where(vaEl1 => (string)vaEl1.Attribute("Variable") == variableName)
                                        .Take(1)
                                        .Elements(flatFileNs + "ID")
                                        .Take(1)
                                        .Elements(flatFileNs + "Value")
                                        .FirstOrDefault();

            if (vaValueElement != null)
            {
                // When the serialization nil attribute is present, it is removed and the value is
                // written as the element's text content.
                if (vaValueElement.Attribute("{http://schemas.microsoft.com/2003/10/Serialization/}nil") != null)
                {
                    vaValueElement.SetAttributeValue("{http://schemas.microsoft.com/2003/10/Serialization/}nil", null);
                    vaValueElement.Value = variableValue;
                }
            }
            return vaXml.ToString();
        }

        /// <summary>
        /// Description: function which replaces the existing identifier in a responsed
        ///              with a user supplied value
        /// Return: the new response xml
        /// <param name="parameterXML">the xml with the element and value to update</param>
        /// <param name="newExtendedIdentifier">the value to assign</param>
        /// </summary>
        public static string UpdateExtendedIdentifier(string parameterXML, string newExtendedIdentifier)
        {
            //namespaces are required to navigate the xml in this instance
            XNamespace soapEnvelopeNs = "http://schemas.xmlsoap.org/soap/envelope/";
            XNamespace dIFlowNs = "http://ffws.difworkflow.services.example/";
            XNamespace dTMConfigurationNs = "http://ffws.dtmconfiguration.services.example/";

            XDocument vaXml = XDocument.Parse(parameterXML);

            // Each Take(1) keeps only the first match at that level. A KeyValue inside a later
            // Body, RemoteParms or ConfigParms is never reached.
            XElement vaParm = vaXml.Descendants(soapEnvelopeNs + "Body").Take(1)
                                .Descendants(soapEnvelopeNs + "ExtConnectParms").Take(1)
                                .Descendants(dTMConfigurationNs + "RemoteParms").Take(1)
                                .Descendants(dIFlowNs + "ConfigParms").Take(1)
                                .Descendants(dIFlowNs + "KeyValue")
                                .FirstOrDefault();

            if (vaParm != null)
            {
                // The xsi:type attribute is only overwritten when it already exists, so the
                // document is unchanged if it is absent or no KeyValue is found.
                if (vaParm.Attribute("{http://www.w3.org/2001/XMLSchema-instance}type") != null)
                {
                    vaParm.SetAttributeValue("{http://www.w3.org/2001/XMLSchema-instance}type", newExtendedIdentifier);
                }
            }
            return vaXml.ToString();
        }

        /// <summary>
        /// Description: function which gets the existing identifier in a request
        ///              if none is found then an empty string is returned
        /// Return: the new response xml
        /// <param name="connectRequestXML">the xml to be searched</param>
        /// </summary>
        public static string GeExtendedIdentifierFromConnectRequest(string connectRequestXML)
        {
            //namespaces are required to navigate the xml in this instance
            XNamespace soapEnvelopeNs = "http://schemas.xmlsoap.org/soap/envelope/";
            XNamespace dIFlowNs = "http://ffws.difworkflow.services.example/";

            XDocument vaXml = XDocument.Parse(connectRequestXML);

            // Unlike UpdateExtendedIdentifier, this path expects RemoteParms in the difworkflow
            // namespace and does not go through ExtConnectParms.
            XElement vaParm = vaXml.Descendants(soapEnvelopeNs + "Body").Take(1)
                                .Descendants(dIFlowNs + "RemoteParms").Take(1)
                                .Descendants(dIFlowNs + "ConfigParms").Take(1)
                                .Descendants(dIFlowNs + "KeyValue")
                                .FirstOrDefault();

            if (vaParm != null)
            {
                if (vaParm.Attribute("{http://www.w3.org/2001/XMLSchema-instance}type") != null)
                {
                    return vaParm.Attribute("{http://www.w3.org/2001/XMLSchema-instance}type").Value.ToString ();
                }
            }
            // An empty string also covers a missing KeyValue or a missing xsi:type.
            // XDocument.Parse still throws on text that is not well-formed XML.
            return "";
        }

        public static bool GetAttributeValueFromXml(string xml, string element, string attributeName, out string result)
        {
            if (String.IsNullOrEmpty(xml))
            {
                result = "XML element is empty";
                return false;
            }

            if (String.IsNullOrEmpty(element))
            {
                result = "Element is empty";
                return false;
            }

            if (String.IsNullOrEmpty(attributeName))
            {
                result = "Attribute the find is empty";
                return false;
            }

            try
            {
                XmlDocument x = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities named in the
                // input.
                x.XmlResolver = null;
                x.LoadXml(xml);

                XmlNodeList xmlNodeList = x.GetElementsByTagName(element);

                if (xmlNodeList == null || xmlNodeList.Count == 0)
                {
                    result = "Not Found - Element";
                    return false;
                }

                for (int i = 0; i < xmlNodeList.Count; i++)
                {
                    // Only the first element that carries a non-empty value for the attribute is
                    // used. Elements where it is missing or empty are skipped, so a later element
                    // can still match.
                    XmlNode attribute = xmlNodeList[i].Attributes.GetNamedItem(attributeName);

                    if (attribute != null && !String.IsNullOrEmpty(attribute.Value))
                    {
                        result = attribute.Value;
                        return true;
                    }
                }
            }
            catch (XmlException ex)
            {
                result = String.Format("Invalid XML string: {0}", ex.Message);
                return false;
            }

            result = "Not Found - Attribute";
            return false;
        }

        public static int GetAttributesValueFromXml(string xml, string element, string attributeName, out string[] result)
        {
            // On every failure path result[0] carries a message instead of data.
            result = new string[100];

            if ( String.IsNullOrEmpty(xml))
            {
                result[0] = "XML element is empty";
                return 0;
            }

            if (String.IsNullOrEmpty(element))
            {
                result[0] = "Element is empty";
                return 0;
            }

            if (String.IsNullOrEmpty(attributeName))
            {
                result[0] = "Attribute the find is empty";
                return 0;
            }

            try
            {
                XmlDocument x = new XmlDocument();
                x.XmlResolver = null;
                x.LoadXml(xml);

                XmlNodeList xmlNodeList = x.GetElementsByTagName(element);

                if (xmlNodeList == null || xmlNodeList.Count == 0)
                {
                    result[0] = "Not Found - Element";
                    return 0;
                }

                // The array starts with 100 slots and grows only when there are more matching
                // elements. Its length therefore never equals the number of results; callers must
                // use the returned count.
                if (xmlNodeList.Count > result.Length)
                {
                    result = new string[xmlNodeList.Count];
                }

                // Each slot i matches the i-th element in document order. Elements without the
                // attribute, or with an empty value, leave their slot null. For example, three
                // elements where only the second has the attribute give a count of 3 and {null,
                // value, null, ...}.
                for (int i = 0; i < xmlNodeList.Count; i++)
                {
                    XmlNode attribute = xmlNodeList[i].Attributes.GetNamedItem(attributeName);

                    if (attribute != null && !String.IsNullOrEmpty(attribute.Value))
                    {
                        result[i] = attribute.Value;
                    }
                }
                // The count is the number of matching elements, not the number of values found. It
                // is 0 on every failure path, and in that case result[0] holds the message text.
                return xmlNodeList.Count;
            }
            catch (XmlException ex)
            {
                result[0] = String.Format("Invalid XML string: {0}", ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Description: Convert XML Element to an xml string
        /// Return: string with the xml formed
        /// <param name="xElement">The element to be converted</param>
        /// </summary>
        public static string ConvertXMLElementToString(XElement xElement)
        {
            string returnString = "";

            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-16", null), xElement);
            // Removing xmlns="" strips empty default-namespace declarations from the logged text.
            returnString = doc.ToString().Replace("xmlns=\"\"", "");

            return returnString;
        }

        /// <summary>
        /// Description: Convert XML XDocument to an xml string for logging
        /// Return: string with the xml formed
        /// <param name="xDocument">The element to be converted</param>
        /// </summary>
        public static string ConvertXMLXDocToString(XDocument doc)
        {
            string returnString = "";

            // The log text is built from a copy, so the caller's document is not changed.
            XDocument Newdoc = new XDocument(doc);

            returnString = Newdoc.ToString().Replace("xmlns=\"\"", "");

            return returnString;
        }


    }
}
