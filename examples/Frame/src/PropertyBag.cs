// The example frame's project file: the DTM's property bag, kept as an XML file.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Jigfdt.COMInterop;

namespace Frame
{
    public class PropertyBag : UCOMIPropertyBag
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Read(string pszPropName, out object pVar, UCOMIErrorLog pErrorLog)
        {
            // An unknown name leaves pVar null.
            values.TryGetValue(pszPropName, out pVar);
        }

        public void Write(string pszPropName, ref object pVar)
        {
            values[pszPropName] = pVar;
        }

        public int Count
        {
            get { return values.Count; }
        }

        public void Save(string file)
        {
            // Null values are saved as empty strings.
            new XElement("Project", values.Select(v => new XElement("Property", new XAttribute("Name", v.Key), new XAttribute("Value", v.Value ?? "")))).Save(file);
        }

        public static PropertyBag Open(string file)
        {
            PropertyBag bag = new PropertyBag();
            foreach (XElement property in XDocument.Load(file).Root.Elements("Property"))
            {
                // Every value comes back as a string, whatever type was written; for a repeated
                // name the last one wins.
                bag.values[(string)property.Attribute("Name")] = (string)property.Attribute("Value");
            }
            return bag;
        }
    }
}
