/*
 * Holds the identity of one device type (names, vendor IDs, version, icon, folder) together with
 * lists of bus categories, language IDs, functions and named parameters, and turns that state into
 * XML strings. Callers fill the state through the properties and the Add methods, then call
 * GetFunctionsXML, GetDeviceInformation or GetIDTMParameters. Each of these builds a LINQ to XML
 * tree from the shared private element builders and hands the root to
 * XMLHelper.ConvertXMLElementToString. The Tag and IpAddress parameters, seeded by the
 * constructor, become the Connection tag and the CIP endpoint path. IsFTLinxMode picks which CIP
 * bus builder GetIDTMParameters uses.
 */
#region Using declarations

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.Serialization;
using DTMUtilities;

#endregion

namespace DTMBase.Components
{
  /// <summary>
  /// The XmlAttribute markings let XmlSerializer store the scalar settings as attributes of one
  /// element, while the untagged list properties are written as child elements by default.
  /// </summary>
  public class DTMDeviceConfig
  {
    #region Private class variables and definitions

    // These are the device defining attributes that are
    // used to define this device
    private string longName;
    private string shortName;
    private string productName;
    private ushort manufacturerID;
    private ushort deviceTypeId; // This is the ODVA defined device type
    private ushort productCode; // This is the ODVA defined product code
    private string vendor;
    private byte minorVersion;
    private byte majorVersion;
    private string descriptor;
    private string dateString;
    /// <summary>
    /// A file name only; GetDeviceInformation joins it to dtmFolder under the Common Files folder
    /// of Program Files.
    /// </summary>
    private string deviceIcon;

    // These are variables that should be the same for all instances of this DTM
    private List<BusCategoryItem> busCategoryList;
    /// <summary>
    /// Each entry is written unchanged as one fdtLanguageID value, in list order, with duplicates
    /// kept.
    /// </summary>
    private List<ushort> supportedLanguages;
    private List<FunctionItem> functionList;
    private List<ParameterItem> parameterList;
    /// <summary>
    /// Number of ChannelReference entries written into the Connection element; zero or a negative
    /// value gives an empty Channels element.
    /// </summary>
    private int channelCount;

    /// <summary>
    /// Folder name placed between Common Files and deviceIcon when the icon path is built.
    /// </summary>
    private string dtmFolder;
    /// <summary>
    /// When true, GetIDTMParameters goes through GetIDTMParametersFT; when false, through
    /// GetIDTMParametersDirect.
    /// </summary>
    private bool isFTLinxMode;

    #endregion // Private class variables and definitions

    #region Public class properties

    [XmlAttribute("LongName")]
    public string LongName
    {
      get { return longName; }
      set { longName = value; }
    }

    [XmlAttribute("ShortName")]
    public string ShortName
    {
      get { return shortName; }
      set { shortName = value; }
    }

    [XmlAttribute("ProductName")]
    public string ProductName
    {
      get { return productName; }
      set { productName = value; }
    }

    [XmlAttribute("ManufacturerID")]
    public ushort ManufacturerID
    {
      get { return manufacturerID; }
      set { manufacturerID = value; }
    }

    [XmlAttribute("DeviceTypeId")]
    public ushort DeviceTypeId
    {
      get { return deviceTypeId; }
      set { deviceTypeId = value; }
    }

    [XmlAttribute("ProductCode")]
    public ushort ProductCode
    {
      get { return productCode; }
      set { productCode = value; }
    }

    [XmlAttribute("Vendor")]
    public string Vendor
    {
      get { return vendor; }
      set { vendor = value; }
    }

    [XmlAttribute("MinorVersion")]
    public byte MinorVersion
    {
      get { return minorVersion; }
      set { minorVersion = value; }
    }

    [XmlAttribute("MajorVersion")]
    public byte MajorVersion
    {
      get { return majorVersion; }
      set { majorVersion = value; }
    }

    /// <summary>
    /// Derived and read-only, so it is kept out of serialization; MajorVersion and MinorVersion
    /// carry the stored values.
    /// </summary>
    [XmlIgnore]
    public string VersionString
    {
      get
      {
          // The minor number is padded to three digits, so major 2 and minor 5 give "2.005" and
          // minor 123 gives "2.123"; a byte never exceeds 255, so the padding never has to cut
          // digits.
          return majorVersion.ToString() + "." +
                 minorVersion.ToString().PadLeft(3, '0');
      }
    }

    [XmlAttribute("Descriptor")]
    public string Descriptor
    {
      get { return descriptor; }
      set { descriptor = value; }
    }

    [XmlAttribute("DeviceIcon")]
    public string DeviceIcon
    {
      get { return deviceIcon; }
      set { deviceIcon = value; }
    }

    [XmlAttribute("DateString")]
    public string DateString
    {
      get { return dateString; }
      set { dateString = value; }
    }

    [XmlAttribute("DTMFolder")]
    public string DTMFolder
    {
      get { return dtmFolder; }
      set { dtmFolder = value; }
    }


    [XmlAttribute("ChannelCount")]
    public int ChannelCount
    {
      get { return channelCount; }
      set { channelCount = value; }
    }

    [XmlAttribute("IsFTLinxMode")]
    public bool IsFTLinxMode
    {
      get { return isFTLinxMode ; }
      set { isFTLinxMode = value; }
    }

    /// <summary>
    /// Read-only display text built from the same version format as VersionString, followed by
    /// dateString and a fixed trailing text, for example "2.005 2008 " plus that text with the
    /// constructor defaults and those version numbers.
    /// </summary>
    [XmlIgnore]
    public string RevisionDisplay
    {
      get
      {
          return majorVersion.ToString() + @"." + minorVersion.ToString().PadLeft(3, '0') + @" " + dateString + " Zaldato GmbH";
      }
    }

    // Use these functions to get lists of values that describe the DTM
    public List<BusCategoryItem> BusCategoryList
    {
      get { return busCategoryList; }
      set { busCategoryList = value; }
    }

    public List<ushort> SupportedLanguages
    {
      get { return supportedLanguages; }
      set { supportedLanguages = value; }
    }

    public List<FunctionItem> FunctionList
    {
      get { return functionList; }
      set { functionList = value; }
    }

    public List<ParameterItem> ParameterList
    {
      get { return parameterList; }
      set { parameterList = value; }
    }
    // The namespaces of the documents the DVS HART gateway exchanges with its child DTMs.
    public string DeviceServiceResponseNamespace { get; set; } = "http://www.zaldato.com/xsd/netIdentDTM/deviceServiceResponse";
    public string CommonNamespace { get; set; } = "http://www.zaldato.com/xsd/netIdentDTM/common";
    public string EmiDeviceEntryNamespace { get; set; } = "http://www.zaldato.com/xsd/netIdentDTM/emiDeviceEntry";
    public string DeviceZoneNamespace { get; set; } = "http://www.zaldato.com/xsd/netIdentDTM/deviceZone";
    public string ChannelConfigResultNamespace { get; set; } = "http://www.zaldato.com/xsd/netIdentDTM/channelConfigResult";
    public string DeviceInformationNamespace { get; set; } = "http://www.zaldato.com/xsd/netIdentDTM/deviceInformation";
    public string HartNamespace { get; set; } = "http://www.zaldato.com/xsd/netIdentDTM/hart";
    #endregion // Public class properties

    #region Public class methods

    /// <summary>
    /// Strings start empty, numbers at zero and every list empty, so the XML builders can read the
    /// fields straight after construction.
    /// </summary>
    public DTMDeviceConfig()
    {
      isFTLinxMode = false;
      longName = "";
      shortName = "";
      productName = "";
      manufacturerID = 0;
      deviceTypeId = 0;
      productCode = 0;
      vendor = "";
      minorVersion = 0;
      majorVersion = 0;
      descriptor = "";
      deviceIcon = "";
      dtmFolder = "";
      dateString = "2008";
      busCategoryList = new List<BusCategoryItem>();
      supportedLanguages = new List<ushort>();
      functionList = new List<FunctionItem>();
      parameterList = new List<ParameterItem>();
      // Tag and IpAddress are added here so that GetTag, SetTag and the IpAddress lookup in the
      // IDTM builders find an entry; they exist until ParameterList is replaced through its
      // setter.
      AddParameterItem("Tag", "");
      AddParameterItem("IpAddress", "");
    }

    public void AddBusCategory(string busName, string category)
    {
      // The list setters are public and accept null, so the list is recreated before adding rather
      // than assumed to exist.
      if (busCategoryList == null)
        busCategoryList = new List<BusCategoryItem>();

      BusCategoryItem busCategoryItem = new BusCategoryItem();

      busCategoryItem.BusName = busName;
      busCategoryItem.Category = category;
      // Items added this way carry "unknown" as their type; GetBusCategoriesXElement writes it as
      // the NetworkType attribute.
      busCategoryItem.CommunicationType = "unknown";

      busCategoryList.Add(busCategoryItem);
    }

    public void AddBusCategoryWithType(string busName, string category, bool isRequired)
    {
      if (busCategoryList == null)
        busCategoryList = new List<BusCategoryItem>();

      BusCategoryItem busCategoryItem = new BusCategoryItem();

      busCategoryItem.BusName = busName;
      busCategoryItem.Category = category;
      // The flag maps to "required" or "optional", the other two NetworkType values that can reach
      // the Networks XML besides "unknown".
      busCategoryItem.CommunicationType = (isRequired ? "required" : "optional");

      busCategoryList.Add(busCategoryItem);
    }

    public void AddFunction(string functionName, ushort functionId, string applicationId,
                            string activeXProgID, string activeXGUID, bool online,
                            bool hidden)
    {
      if (functionList == null)
        functionList = new List<FunctionItem>();

      FunctionItem functionItem = new FunctionItem();

      functionItem.FunctionName = functionName;
      functionItem.FunctionId = functionId;
      functionItem.ApplicationId = applicationId;
      functionItem.ActiveXProgID = activeXProgID;
      functionItem.ActiveXGUID = activeXGUID;
      functionItem.Online = online;
      functionItem.Hidden = hidden;

      // Entries are appended in call order and no check is made for repeated names or IDs;
      // GetFunctionItemFromID returns the first entry with a matching ID.
      functionList.Add(functionItem);
    }

    public void AddParameterItem(string parameterName, string initialValue)
    {
      if (parameterList == null)
        parameterList = new List<ParameterItem>();

      // Names are unique by rule: a second call with a name already present returns without
      // change, so the first initial value is kept and the new one is dropped.
      ParameterItem paramItem = GetParameterItem(parameterName);

      if (paramItem != null)
        return; // We already have a parameter with the same name!

      paramItem = new ParameterItem();

      paramItem.ParameterName = parameterName;
      paramItem.OfflineValue = initialValue;
      // Both values start equal; only the offline value changes later through
      // SetParameterItemValue.
      paramItem.OnlineValue = initialValue;

      parameterList.Add(paramItem);
    }

    public string GetTag()
    {
      return GetParameterItemValue("Tag");
    }

    public void SetTag(string newTag)
    {
      SetParameterItemValue("Tag", newTag);
    }

    public ParameterItem GetParameterItem(string parameterName)
    {
      if (parameterList == null)
        return null;

      for (int j = 0; j < parameterList.Count; j++)
      {
        // Ordinal, case-sensitive comparison through string equality; the first match in list
        // order wins, so "tag" does not find "Tag".
        if (parameterName == parameterList[j].ParameterName)
          return parameterList[j];
      }

      return null;
    }

    public string GetParameterItemValue(string parameterName)
    {
      ParameterItem paramItem = GetParameterItem(parameterName);

      // A missing name and a stored empty value both come back as "", so callers cannot tell them
      // apart from this result alone.
      if (paramItem == null)
        return "";
      else
        return paramItem.OfflineValue;
    }

    /// <summary>
    /// Returns false and adds nothing when the name is absent; only names added earlier through
    /// AddParameterItem, such as Tag and IpAddress, can be set.
    /// </summary>
    public bool SetParameterItemValue(string parameterName, string parameterValue)
    {
      ParameterItem paramItem = GetParameterItem(parameterName);

      if (paramItem == null)
        return false;

      paramItem.OfflineValue = parameterValue;
      return true;
    }

    public string GetFunctionsXML(bool online)
    {
      XNamespace fi = "http://www.semiconductor.net/fdtFunctionInfo";
      XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
      // These are local namespace values; the XML builders in this class use their own literals
      // and do not read the namespace properties above.
      XNamespace ddtOprMsgs = "http://www.zaldato.com/xsd/netIdentDTM/operationMessages";

      // The following XElement will be filled in later with the specific functions.
      // Use it like a template.
      XElement sampleSimpleDialog =
        new XElement(fi + "ADGComponentsWindow",
          new XAttribute(ddtOprMsgs + "func", ""),
          new XAttribute("FunctionID", ""),
          new XAttribute("ExternalRessource", "0"),
          new XAttribute("AreaID", ""),
          new XElement(fi + "DesktopRef",
            new XAttribute("Visible", "0"),
            new XAttribute("Enabled", "0"),
            new XAttribute("type", "ExternalRef"),
            new XAttribute("Offline", "0"),
            new XAttribute("nil", "0"))
          );

      // The following XElement will be filled in later with the specific functions.
      // Use it like a template.
      XElement sampleADGComponentsWindow =
        new XElement(fi + "ADGComponentsWindow",
          new XAttribute(ddtOprMsgs + "func", ""),
          new XAttribute("FunctionID", ""),
          new XAttribute("KnowOffline", "0"),
          new XAttribute("AreaID", ""),
          new XElement(fi + "DesktopRef",
            new XAttribute("Visible", "0"),
            new XAttribute("Enabled", "0"),
            new XAttribute("type", "ExternalRef"),
            new XAttribute("Offline", "0"),
            new XAttribute("nil", "0"))
          );

      // Add the following namespaces to the function info element
      XElement functionInfoElement =
        new XElement(fi + "FunctionInfo",
          new XAttribute(XNamespace.Xmlns + "ddtOprMsgs", ddtOprMsgs.NamespaceName),
          new XAttribute(XNamespace.Xmlns + "xsi", xsi.NamespaceName)
          );

      // The following element receives the functions
      functionInfoElement.Add(new XElement(fi + "FunctionInfo", new XAttribute("AreaName", "FunctionInfo"), new XAttribute(ddtOprMsgs + "func", ""), new XAttribute("AreaID", "")));

      // functions go here

      foreach (FunctionItem fi1 in functionList)
      {
          // With online false, functions flagged Online are left out, so an offline caller sees
          // only offline functions; with online true, every non-hidden function is kept.
          if ((!online) && (fi1.Online))
              continue;

        // Hidden functions are left out whatever the online flag says.
        if (fi1.Hidden)
          continue;

        // A non-empty ApplicationId selects the SimpleDialog form with an AppId child; an empty or
        // null one selects the ADGComponentsWindow form with progId and AreaName attributes.
        if (!string.IsNullOrEmpty(fi1.ApplicationId))
        {
          // The LINQ to XML copy constructor makes a deep copy, so each function gets its own
          // element and the template keeps its empty attributes for the next loop pass.
          XElement sampleFunctionElement = new XElement(sampleSimpleDialog);
          sampleFunctionElement.SetAttributeValue(ddtOprMsgs + "func", fi1.FunctionName);
          sampleFunctionElement.SetAttributeValue("FunctionID", fi1.FunctionId);

          // The template is built as ADGComponentsWindow and renamed here, so the SimpleDialog
          // output keeps the template's attribute set.
          sampleFunctionElement.Name = fi + "SimpleDialog";
          sampleFunctionElement.Add(new XElement(xsi + "AppId", new XAttribute("Id", fi1.ApplicationId)));
          // Element returns the first child with that name, which is the inner FunctionInfo added
          // above, not the outer element itself.
          functionInfoElement.Element(fi + "FunctionInfo").Add(sampleFunctionElement);
        }
        else
        {
          // Copy of the second template; FunctionId is a ushort and is written as its decimal text
          // by SetAttributeValue.
          XElement sampleFunctionElement = new XElement (sampleADGComponentsWindow);
          sampleFunctionElement.SetAttributeValue(ddtOprMsgs + "func", fi1.FunctionName);
          sampleFunctionElement.SetAttributeValue("FunctionID", fi1.FunctionId);
          sampleFunctionElement.SetAttributeValue("progId", "ExternalRef");
          sampleFunctionElement.SetAttributeValue("AreaName", fi1.FunctionName);
          functionInfoElement.Element(fi + "FunctionInfo").Add(sampleFunctionElement);
        }

      }


      // The string holds the outer FunctionInfo element, which carries the namespace declarations,
      // with the inner FunctionInfo and the selected functions below it.
      return XMLHelper.ConvertXMLElementToString(functionInfoElement);
    }

    /// <summary>
    /// Builds a nested DeviceInformation tree: the outer element holds only namespace declarations,
    /// the inner one holds a 32 by 32 bmp element, the FDT version element and an identifications
    /// element with one DeviceType entry.
    /// </summary>
    public string GetDeviceInformation()
    {
      XNamespace dtmDefintion = "http://www.zaldato.com/xsd/netIdentDTM/netIdentDTM";
      XNamespace ddtOprMsgs = "http://www.zaldato.com/xsd/netIdentDTM/operationMessages";
      XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

      XElement templateElement =
        new XElement(dtmDefintion + "DeviceInformation", new XAttribute(XNamespace.Xmlns + "ddtOprMsgs", ddtOprMsgs.NamespaceName), new XAttribute(XNamespace.Xmlns + "xsi", xsi.NamespaceName));

      // Built without the declarations; once added under templateElement it inherits them from its
      // parent when serialized.
      XElement deviceInformationElement = new XElement(dtmDefintion + "DeviceInformation");

      XElement bmpElement = new XElement(dtmDefintion + "bmp", new XAttribute("height", 32), new XAttribute("width", 32));

      XElement versionInformationElement = GetFDTVersionInformationXElement();

      XElement identificationsElement = new XElement(dtmDefintion + "identifications");

      // DeviceType gains, in order, the DTM Version element, the language list, the Networks
      // element and the Bitmap element, so the children appear in that order in the XML.
      XElement identificationElement = GetDeviceTypeXElement();
      XElement dtmVersionElement = GetDTMVersionInformationXElement();
      identificationElement.Add(dtmVersionElement);

      XElement supportedLanguagesElement = GetSupportedLanguagesXElement();
      identificationElement.Add(supportedLanguagesElement);

      XElement busCategoriesElement = GetBusCategoriesXElement();
      identificationElement.Add(busCategoriesElement);

      // Path to the bitmap file of the device icon
      string appFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
      // Forward slashes join the parts, so with dtmFolder "X" and deviceIcon "dev.bmp" the path is
      // the Program Files folder followed by "/Common Files/X/dev.bmp".
      string path = appFolder + "/Common Files/" + dtmFolder + "/" + deviceIcon;

      // The icon path is carried in the type attribute of the Bitmap element; the file itself is
      // not opened or checked here.
      XElement bitmapElement = new XElement(ddtOprMsgs + "Bitmap", new XAttribute("type", path));

      identificationElement.Add(bitmapElement);

      deviceInformationElement.Add(bmpElement);
      deviceInformationElement.Add(versionInformationElement);

      identificationsElement.Add(identificationElement);
      deviceInformationElement.Add(identificationsElement);


      // The inner DeviceInformation is attached last, after all its children are in place, and the
      // outer element is what gets converted.
      templateElement.Add(deviceInformationElement);

      return XMLHelper.ConvertXMLElementToString(templateElement);
    }

    public FunctionItem GetFunctionItemFromID(ushort id)
    {
      if (functionList == null)
        return null;

      for (int index = 0; index < functionList.Count; index++)
      {
        if (functionList[index].FunctionId == id)
          return functionList[index];
      }

      return null;
    }

    public string GetIDTMParameters(bool dataPersistant,
                                    DTMInstanceDataState instanceDataState)
    {
      // Both branches produce the same IdentifyDescription layout and differ only in the CIP bus
      // builder they call.
      if (isFTLinxMode)
        return GetIDTMParametersFT(dataPersistant, instanceDataState);
      else
        return GetIDTMParametersDirect(dataPersistant, instanceDataState);
    }

    private string GetIDTMParametersDirect(bool dataPersistant, 
                                           DTMInstanceDataState instanceDataState)
    {
      XNamespace dtmDefintion = "http://www.zaldato.com/xsd/netIdentDTM/netIdentDTM";
      XNamespace ddtOprMsgs = "http://www.zaldato.com/xsd/netIdentDTM/operationMessages";
      XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
      XNamespace xsd = "http://www.w3.org/2001/XMLSchema";

      // Written out explicitly because bool.ToString gives "True" or "False" with a capital
      // letter, while the attribute here uses lower case.
      string persist = dataPersistant ? "true" : "false";
      string state = instanceDataState.ToString();

      // ToString gives the enum member name; GetDTMPersistentSubdata is reported as GetDTMSubdata
      // and every other name passes through unchanged.
      if (state == "GetDTMPersistentSubdata")
        state = "GetDTMSubdata"; 

      XElement topElement = new XElement(dtmDefintion + "IdentifyDescription",
        new XAttribute(XNamespace.Xmlns + "ddtOprMsgs", ddtOprMsgs.NamespaceName),
        new XAttribute(ddtOprMsgs + "dataPersistant", persist),
        new XAttribute(ddtOprMsgs + "instanceDataState", state),
        new XAttribute(XNamespace.Xmlns + "xsi", xsi.NamespaceName),
        new XAttribute(XNamespace.Xmlns + "xsd", xsd.NamespaceName)
      );

      XElement deviceTypeElement = GetDeviceTypeXElement();

      // The Descriptor and DQHardRevision values are fixed text added to a fresh DeviceType
      // element, so the output does not follow the descriptor field.
      deviceTypeElement.Add(new XAttribute("Descriptor", "CSharp VN Card"));
      deviceTypeElement.Add(new XAttribute("DQHardRevision", "0"));

      XElement versionElement = GetDTMVersionInformationXElement();
      deviceTypeElement.Add(versionElement);

      XElement supportedLanguagesElement = GetSupportedLanguagesXElement();
      deviceTypeElement.Add(supportedLanguagesElement);

      XElement busCategoriesElement = GetBusCategoriesXElement();
      deviceTypeElement.Add(busCategoriesElement);

      topElement.Add(deviceTypeElement);

      // Reads the offline Tag value; an empty tag still yields a tag attribute, with an empty
      // value.
      string tag = GetTag();

      XElement connectionElement =
        new XElement(dtmDefintion + "Connection", new XAttribute(ddtOprMsgs + "tag", tag));

      topElement.Add(connectionElement);

      XElement channelReferencesElement = GetChannelReferencesXElement();

      connectionElement.Add(channelReferencesElement);

      // We need to add the spot where the CIP path can be defined..
      string cipPath = GetParameterItemValue("IpAddress");

      // The offline value of IpAddress becomes the Path of the CIPEndpoint; if it was never set,
      // the path is "".
      XElement cipElement = GetCIPBusInformation(cipPath);
      connectionElement.Add(cipElement);

      return XMLHelper.ConvertXMLElementToString(topElement);
    }

    /// <summary>
    /// Same element layout and call order as GetIDTMParametersDirect, ending in
    /// GetCIPBusInformationFT instead of GetCIPBusInformation.
    /// </summary>
    private string GetIDTMParametersFT(bool dataPersistant,
                                    DTMInstanceDataState instanceDataState)
    {
      XNamespace dtmDefintion = "http://www.zaldato.com/xsd/netIdentDTM/netIdentDTM";
      XNamespace ddtOprMsgs = "http://www.zaldato.com/xsd/netIdentDTM/operationMessages";
      XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
      XNamespace xsd = "http://www.w3.org/2001/XMLSchema";

      string persist = dataPersistant ? "true" : "false";
      string state = instanceDataState.ToString();

      // Same state mapping as in the direct path: GetDTMPersistentSubdata is sent as
      // GetDTMSubdata.
      if (state == "GetDTMPersistentSubdata")
        state = "GetDTMSubdata";

      XElement topElement = new XElement(dtmDefintion + "IdentifyDescription",
        new XAttribute(XNamespace.Xmlns + "ddtOprMsgs", ddtOprMsgs.NamespaceName),
        new XAttribute(ddtOprMsgs + "dataPersistant", persist),
        new XAttribute(ddtOprMsgs + "instanceDataState", state),
        new XAttribute(XNamespace.Xmlns + "xsi", xsi.NamespaceName),
        new XAttribute(XNamespace.Xmlns + "xsd", xsd.NamespaceName)
      );

      XElement deviceTypeElement = GetDeviceTypeXElement();

      deviceTypeElement.Add(new XAttribute("Descriptor", "CSharp VN Card"));
      deviceTypeElement.Add(new XAttribute("DQHardRevision", "0"));

      XElement versionElement = GetDTMVersionInformationXElement();
      deviceTypeElement.Add(versionElement);

      XElement supportedLanguagesElement = GetSupportedLanguagesXElement();
      deviceTypeElement.Add(supportedLanguagesElement);

      XElement busCategoriesElement = GetBusCategoriesXElement();
      deviceTypeElement.Add(busCategoriesElement);

      topElement.Add(deviceTypeElement);

      string tag = GetTag();

      XElement connectionElement =
        new XElement(dtmDefintion + "Connection", new XAttribute(ddtOprMsgs + "tag", tag));

      topElement.Add(connectionElement);

      XElement channelReferencesElement = GetChannelReferencesXElement();

      connectionElement.Add(channelReferencesElement);

      // We need to add the spot where the CIP path can be defined..
      string cipPath = GetParameterItemValue("IpAddress");

      // The CIP part comes from the FT builder; the rest of the tree matches the direct path.
      XElement cipElement = GetCIPBusInformationFT(cipPath);
      connectionElement.Add(cipElement);

      return XMLHelper.ConvertXMLElementToString(topElement);
    }



    /// <summary>
    /// Returns a new element on each call, so each caller can add its own children and attributes
    /// without touching another tree.
    /// </summary>
    private XElement GetDeviceTypeXElement()
    {
      XNamespace dtmDefintion = "http://www.zaldato.com/xsd/netIdentDTM/netIdentDTM";
      XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

      // Numeric IDs are written as decimal text through ToString; xsi here is a plain attribute
      // whose value is the namespace name, not a namespace declaration.
      return new XElement(dtmDefintion + "DeviceType",
        new XAttribute("xsi", xsi.NamespaceName),
        new XAttribute("LongName", longName),
        new XAttribute("ManufacturerID", manufacturerID.ToString()),
        new XAttribute("DeviceTypeID", deviceTypeId.ToString()),
        new XAttribute("ProductCode", productCode.ToString())
        );
    }

    /// <summary>
    /// Version uses the VersionString format, so major 1 and minor 20 give "1.020".
    /// </summary>
    private XElement GetDTMVersionInformationXElement()
    {
      XNamespace dtmDefintion = "http://www.zaldato.com/xsd/netIdentDTM/netIdentDTM";

      return new XElement(dtmDefintion + "Version",
        new XAttribute("LongName", longName),
        new XAttribute("Vendor", vendor),
        new XAttribute("Version", VersionString),
        new XAttribute("Date", dateString),
        new XAttribute("Descriptor", descriptor)
        );
    }

    private XElement GetFDTVersionInformationXElement()
    {
      XNamespace ddtOprMsgs = "http://www.zaldato.com/xsd/netIdentDTM/operationMessages";

      // Same fields as the DTM version element but in the ddtOprMsgs namespace, with the product
      // name formed by appending " Product Name" to longName.
      return new XElement(ddtOprMsgs + "fdtVersionInformation",
        new XAttribute("fdtProductName", longName + " Product Name"),
        new XAttribute("Vendor", vendor),
        new XAttribute("Version", VersionString),
        new XAttribute("Date", dateString),
        new XAttribute("Descriptor", descriptor)
        );
    }

    private XElement GetSupportedLanguagesXElement()
    {
      XNamespace dtmDefintion = "http://www.zaldato.com/xsd/netIdentDTM/netIdentDTM";
      XNamespace ddtOprMsgs = "http://www.zaldato.com/xsd/netIdentDTM/operationMessages";

      XElement supportedLanguagesElement =
        new XElement(ddtOprMsgs + "fdtSupportedLanguages",
                      new XAttribute("xsi", dtmDefintion.NamespaceName));

      // An empty language list gives an fdtSupportedLanguages element with no fdtLanguage
      // children.
      foreach (ushort languageId in supportedLanguages)
      {
        XElement languageElement =
          new XElement(ddtOprMsgs + "fdtLanguage",
                      new XAttribute("fdtLanguageID", languageId.ToString()));

        supportedLanguagesElement.Add(languageElement);
      }

      return supportedLanguagesElement;
    }

    private XElement GetBusCategoriesXElement()
    {
      XNamespace dtmDefintion = "http://www.zaldato.com/xsd/netIdentDTM/netIdentDTM";

      XElement busCategoriesElement =
        new XElement(dtmDefintion + "Networks");

      // One Network per list item, in insertion order, each with a Type child holding the item's
      // communication type.
      foreach (BusCategoryItem busCategoryItem in busCategoryList)
      {
        XElement busCategoryElement
          = new XElement(dtmDefintion + "Network",
                          new XAttribute("Category", busCategoryItem.Category),
                          new XAttribute("BusName", busCategoryItem.BusName));

        XElement busCategoryTypeElement
          = new XElement(dtmDefintion + "Type",
                         new XAttribute("NetworkType", busCategoryItem.CommunicationType));

        busCategoryElement.Add(busCategoryTypeElement);
        busCategoriesElement.Add(busCategoryElement);
      }

      return busCategoriesElement;
    }

    private XElement GetChannelReferencesXElement()
    {
      XNamespace dtmDefintion = "http://www.zaldato.com/xsd/netIdentDTM/netIdentDTM";

      XElement channelsElement = new XElement(dtmDefintion + "Channels");

      // Channel names are zero padded to two digits: a count of 3 gives %CHAN_00, %CHAN_01 and
      // %CHAN_02, and from index 100 on the names grow to three digits.
      for (int i = 0; i < channelCount; i++)
      {
        string channelRefString = "%CHAN_" + i.ToString().PadLeft(2, '0');

        XElement channelReferenceElement =
          new XElement(dtmDefintion + "ChannelReference", new XAttribute("Name", channelRefString));

        channelsElement.Add(channelReferenceElement);
      }

      return channelsElement;
    }
    private XElement GetCIPBusInformation(string cipPath)
    {
      XNamespace dtmDefintion = "http://www.zaldato.com/xsd/netIdentDTM/netIdentDTM";
      XNamespace fieldbus = "http://www.zaldato.com/xsd/netIdentDTM/fieldbusParameter";
      XNamespace cipIdent = "http://www.zaldato.com/xsd/netIdentDTM/cipIdentificationParameter";


      // CommunicationDescription and Station are created without a namespace, while the other
      // elements below use the dtmDefintion, fieldbus or cipIdent namespaces.
      XElement communicationDescriptionElement =
        new XElement("CommunicationDescription");

      // Quantity is fixed at 1, and Stations and Station both sit directly under
      // CommunicationDescription as siblings.
      XElement stationsElement = new XElement(dtmDefintion + "Stations",
        new XAttribute("Quantity", 1));

      communicationDescriptionElement.Add(stationsElement);

      XElement stationElement = new XElement("Station");

      communicationDescriptionElement.Add(stationElement);

      XElement specificationParametersElement = new XElement(fieldbus + "SpecificationParameters");

      stationElement.Add(specificationParametersElement);

      // vendorID comes from manufacturerID and Address from longName; productName is written empty
      // whatever the productName field holds.
      XElement cipSpecificationParameterSetElement = new XElement(cipIdent + "CIPIdent3SpecificationParameterSet",
        new XAttribute("vendorID", manufacturerID),
        new XAttribute("deviceType", deviceTypeId),
        new XAttribute("productCode", productCode),
        new XAttribute("majorRevision", majorVersion),
        new XAttribute("minorRevision", minorVersion),
        new XAttribute("productName", ""),
        new XAttribute("Address", longName));

      specificationParametersElement.Add(cipSpecificationParameterSetElement);

      XElement communicationEndpointsElement = new XElement(cipIdent + "CommunicationEndpoints");

      specificationParametersElement.Add(communicationEndpointsElement);

      // The path is copied as given, with no format check, so an empty IpAddress value gives
      // Path="".
      XElement cipEndpointElement = new XElement(cipIdent + "CIPEndpoint",
        new XAttribute("Path", cipPath));

      communicationEndpointsElement.Add(cipEndpointElement);

      // Both configuration elements are added empty, after the endpoints, as further children of
      // SpecificationParameters.
      XElement cipConfigurationElement = new XElement(fieldbus + "CIPConfigurationParameters");

      specificationParametersElement.Add(cipConfigurationElement);

      XElement cipIdent3ConfigurationElement = new XElement(fieldbus + "CIPIdent3ConfigurationParameters");

      specificationParametersElement.Add(cipIdent3ConfigurationElement);

      return communicationDescriptionElement;
    }
    /// <summary>
    /// Builds the same CommunicationDescription tree as GetCIPBusInformation, from the same fields
    /// and the given CIP path; GetIDTMParametersFT calls it when IsFTLinxMode is true.
    /// </summary>
    private XElement GetCIPBusInformationFT(string cipPath)
    {
      XNamespace dtmDefintion = "http://www.zaldato.com/xsd/netIdentDTM/netIdentDTM";
      XNamespace fieldbus = "http://www.zaldato.com/xsd/netIdentDTM/fieldbusParameter";
      XNamespace cipIdent = "http://www.zaldato.com/xsd/netIdentDTM/cipIdentificationParameter";


      XElement communicationDescriptionElement =
        new XElement("CommunicationDescription");

      XElement stationsElement = new XElement(dtmDefintion + "Stations",
        new XAttribute("Quantity", 1));

      communicationDescriptionElement.Add(stationsElement);

      XElement stationElement = new XElement("Station");

      communicationDescriptionElement.Add(stationElement);

      XElement specificationParametersElement = new XElement(fieldbus + "SpecificationParameters");

      stationElement.Add(specificationParametersElement);

      XElement cipSpecificationParameterSetElement = new XElement(cipIdent + "CIPIdent3SpecificationParameterSet",
        new XAttribute("vendorID", manufacturerID),
        new XAttribute("deviceType", deviceTypeId),
        new XAttribute("productCode", productCode),
        new XAttribute("majorRevision", majorVersion),
        new XAttribute("minorRevision", minorVersion),
        new XAttribute("productName", ""),
        new XAttribute("Address", longName));

      specificationParametersElement.Add(cipSpecificationParameterSetElement);

      XElement communicationEndpointsElement = new XElement(cipIdent + "CommunicationEndpoints");

      specificationParametersElement.Add(communicationEndpointsElement);

      XElement cipEndpointElement = new XElement(cipIdent + "CIPEndpoint",
        new XAttribute("Path", cipPath));

      communicationEndpointsElement.Add(cipEndpointElement);

      XElement cipConfigurationElement = new XElement(fieldbus + "CIPConfigurationParameters");

      specificationParametersElement.Add(cipConfigurationElement);

      XElement cipIdent3ConfigurationElement = new XElement(fieldbus + "CIPIdent3ConfigurationParameters");

      specificationParametersElement.Add(cipIdent3ConfigurationElement);

      return communicationDescriptionElement;
    }
    #endregion // Public class methods
  }
}
