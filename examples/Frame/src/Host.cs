// The example frame's host side: the container, events, ActiveX and topology interfaces the DTM
// calls back on, and the steps a user runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Jigfdt.COMInterop;
using Jigfdt.Fdt100;

namespace Frame
{
    /// <summary>
    /// Host for one DTM at a time; the callbacks of every DTM it has given "this" to land here, and
    /// other DTMs are found only through the topology map.
    /// </summary>
    public class Host : IFdtContainer, IDtmEvents, IFdtActiveX, IFdtTopology
    {
        /// <summary>
        /// The user the frame passes to IDtm.Config: an engineer with administrator rights.
        /// </summary>
        public const string UserInfo = "<User xmlns=\"http://tempuri.org/User.xsd\" Name=\"engineer\" Level=\"engineer\" Administrator=\"true\"/>";
        /// <summary>
        /// System tag of the main DTM; the compare step loads its copy under "COMPARE".
        /// </summary>
        const string Tag = "DTM1";

        private Type dtmType;
        private object dtmObject;
        private IDtm dtm;
        private ChildDevice child;
        private int invokeCount;
        /// <summary>
        /// Stays empty until the first scan, so cancel before any scan passes "".
        /// </summary>
        private string scanInvokeId = "";
        /// <summary>
        /// Set by OnScanResponse; the scan step blocks on it.
        /// </summary>
        private readonly AutoResetEvent scanAnswered = new AutoResetEvent(false);
        private readonly Dictionary<string, IDtm> topology = new Dictionary<string, IDtm>();
        private readonly Dictionary<string, Form> windows = new Dictionary<string, Form>();
        private readonly Queue<string> pendingControls = new Queue<string>();

        /// <summary>
        /// What the DTM last reported: its online state and scan response.
        /// </summary>
        public bool Online;
        public string LastScanResponse = "";

        public IDtm Dtm
        {
            get { return dtm; }
        }

        public ChildDevice Child
        {
            get { return child; }
        }

        public bool Create(string name)
        {
            dtmType = Program.FindType(name);
            if (dtmType == null)
            {
                Console.WriteLine("no DTM class with ProgId or name " + name + " beside the frame");
                return false;
            }
            dtmObject = Activator.CreateInstance(dtmType);
            dtm = (IDtm)dtmObject;
            Program.Print("created", dtmType.FullName);
            return true;
        }

        /// <summary>
        /// Runs one step with its words; false for a step the frame does not know.
        /// </summary>
        public bool Run(string step, Steps steps)
        {
            switch (step)
            {
                // Persistence InitNew runs before Environment, then IDtm.InitNew, Config and
                // SetLanguage; 1033 is the Windows LCID for English (United States).
                case "new":
                    ((UCOMIPersistPropertyBag)dtmObject).InitNew();
                    Program.Print("Environment", dtm.Environment(Tag, this));
                    Program.Print("InitNew", dtm.InitNew(""));
                    Program.Print("Config", dtm.Config(UserInfo));
                    Program.Print("SetLanguage", dtm.SetLanguage(1033));
                    break;
                case "load":
                    Load(dtmObject, Tag, steps.Next());
                    break;
                case "save":
                    string file = steps.Next();
                    // Writes every property the DTM saves, then the bag becomes the project XML
                    // file.
                    PropertyBag bag = new PropertyBag();
                    ((UCOMIPersistPropertyBag)dtmObject).Save(bag, true, true);
                    bag.Save(file);
                    Program.Print("Save", bag.Count + " properties to " + file);
                    break;
                case "info":
                    Program.Print("GetInformation", ((IDtmInformation)dtm).GetInformation());
                    break;
                case "functions":
                    Program.Print("GetFunctions", dtm.GetFunctions(""));
                    break;
                case "params":
                    Program.Print("GetParameters", ((IDtmParameter)dtm).GetParameters(""));
                    break;
                case "setparams":
                    SetParameters(steps);
                    break;
                case "channel":
                    IFdtChannelCollection channels = ((IDtmChannel)dtm).GetChannels();
                    Program.Print("channels", channels.Count);
                    IFdtChannel channel = Channel();
                    Program.Print("GetChannelPath", channel.GetChannelPath());
                    Program.Print("GetChannelParameters", channel.GetChannelParameters("", ""));
                    Program.Print("GetSupportedProtocols", ((IFdtCommunication)channel).GetSupportedProtocols());
                    break;
                case "online":
                    Program.Print("SetCommunication", dtm.SetCommunication(ParentCommunication()));
                    break;
                case "offline":
                    Program.Print("ReleaseCommunication", dtm.ReleaseCommunication());
                    break;
                case "scan":
                    scanInvokeId = NextInvokeId();
                    // Reset before the request: a response can arrive inside ScanRequest, and a
                    // Set left over from an earlier scan must not end this wait.
                    scanAnswered.Reset();
                    bool scanning = ((IFdtChannelScan)Channel()).ScanRequest(scanInvokeId);
                    Program.Print("ScanRequest", scanning);
                    // An optional number after "scan" replaces the one-minute wait, in ms.
                    int scanWait = 60000;
                    if (int.TryParse(steps.Peek(), out int given))
                    {
                        steps.Next();
                        scanWait = given;
                    }
                    // The wait runs only when the channel accepted the request; a timeout is
                    // printed and the step still succeeds.
                    if (scanning && !scanAnswered.WaitOne(scanWait))
                    {
                        Program.Print("scan", "no scan response within " + scanWait + " ms");
                    }
                    break;
                case "cancel":
                    Program.Print("CancelAction", ((IFdtChannelScan)Channel()).CancelAction(scanInvokeId));
                    break;
                case "child":
                    // Made on first use as CHILD1 at address 0; addchild replaces it.
                    if (child == null)
                    {
                        child = new ChildDevice("CHILD1", 0, ((IFdtCommunication)Channel()).GetSupportedProtocols());
                    }
                    child.Run((IFdtCommunication)Channel(), steps.Next(), steps);
                    break;
                case "addchild":
                    string childTag = steps.Next();
                    child = new ChildDevice(childTag, Utilities.StringHelper.ToByte(steps.Next(), 0), ((IFdtCommunication)Channel()).GetSupportedProtocols());
                    // Registered before ValidateAddChild and OnAddChild, so the DTM can reach the
                    // child through GetDtmForSystemTag during those calls.
                    AddToTopology(childTag, child);
                    IFdtChannelSubTopology subTopology = (IFdtChannelSubTopology)Channel();
                    Program.Print("ValidateAddChild", subTopology.ValidateAddChild(childTag));
                    subTopology.OnAddChild(childTag);
                    Program.Print("OnAddChild", childTag);
                    break;
                case "compare":
                    // A second instance of the same DTM class, loaded from the named file;
                    // registering it lets InitCompare("COMPARE") resolve it. It stays in the
                    // topology, and a later compare overwrites it.
                    object other = Activator.CreateInstance(dtmType);
                    Load(other, "COMPARE", steps.Next());
                    AddToTopology("COMPARE", (IDtm)other);
                    IDtmDiagnosis diagnosis = (IDtmDiagnosis)dtm;
                    Program.Print("InitCompare", diagnosis.InitCompare("COMPARE"));
                    Program.Print("Compare", diagnosis.Compare());
                    Program.Print("ReleaseCompare", diagnosis.ReleaseCompare());
                    break;
                case "verify":
                    Program.Print("Verify", ((IDtmDiagnosis)dtm).Verify());
                    break;
                case "open":
                    string function = steps.Next();
                    int closeAfter = 0;
                    // An optional number closes the window after that many ms; without one the
                    // window waits for the user.
                    if (int.TryParse(steps.Peek(), out closeAfter))
                    {
                        steps.Next();
                    }
                    OpenControl(FunctionCall(function), closeAfter);
                    break;
                case "release":
                    // Release order: communication first, then delete, then the DTM itself.
                    Program.Print("PrepareToReleaseCommunication", dtm.PrepareToReleaseCommunication());
                    Program.Print("ReleaseCommunication", dtm.ReleaseCommunication());
                    Program.Print("PrepareToDelete", dtm.PrepareToDelete());
                    Program.Print("PrepareToRelease", dtm.PrepareToRelease());
                    break;
                case "wait":
                    Thread.Sleep(Utilities.StringHelper.ToInt32(steps.Next(), 0));
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Opens, one after the other, the controls the DTM asked for while a step ran.
        /// </summary>
        public void OpenPendingControls()
        {
            // Controls requested by the DTM are queued rather than opened inside the callback;
            // each OpenControl blocks until its window closes, so they open one after another.
            while (pendingControls.Count > 0)
            {
                OpenControl(pendingControls.Dequeue(), 0);
            }
        }

        /// <summary>
        /// Makes a DTM reachable through IFdtTopology under that system tag.
        /// </summary>
        public void AddToTopology(string systemTag, IDtm member)
        {
            // A tag already present is replaced.
            topology[systemTag] = member;
        }

        public void Shutdown(int exitCode)
        {
            // The DTMs keep timers running; the frame's process ends with its steps.
            Console.Out.Flush();
            System.Environment.Exit(exitCode);
        }

        private void Load(object target, string tag, string file)
        {
            ((UCOMIPersistPropertyBag)target).Load(PropertyBag.Open(file), null);
            Program.Print("Load", file);
            IDtm targetDtm = (IDtm)target;
            Program.Print("Environment", targetDtm.Environment(tag, this));
            Program.Print("Config", targetDtm.Config(UserInfo));
            Program.Print("SetLanguage", targetDtm.SetLanguage(1033));
        }

        /// <summary>
        /// SetParameters with the DTM's own parameter document, its tag and CIP path changed as
        /// the words tag=... and path=... say.
        /// </summary>
        private void SetParameters(Steps steps)
        {
            XDocument document = XDocument.Parse(((IDtmParameter)dtm).GetParameters(""));
            // Consumes words while they contain '='; the first word without one stops the loop.
            while (steps.Peek().Contains("="))
            {
                // Split at the first '=' only: "path=1,2=3" sets Path to "1,2=3".
                string[] pair = steps.Next().Split(new[] { '=' }, 2);
                // Every attribute with that local name anywhere in the document changes; a name
                // that matches none changes nothing.
                string attribute = pair[0] == "path" ? "Path" : pair[0];
                foreach (XAttribute found in document.Descendants().SelectMany(e => e.Attributes()).Where(a => a.Name.LocalName == attribute).ToList())
                {
                    found.Value = pair[1];
                }
            }
            Program.Print("SetParameters", ((IDtmParameter)dtm).SetParameters("", document.ToString()));
        }

        /// <summary>
        /// The DTM's first channel.
        /// </summary>
        private IFdtChannel Channel()
        {
            // Index 1 is the first channel; get_Item takes the index by reference as an object.
            object index = 1;
            return ((IDtmChannel)dtm).GetChannels().get_Item(ref index);
        }

        /// <summary>
        /// A DTM that requires an EtherNet/IP parent gets the parent communication DTM stand-in;
        /// a direct one gets none.
        /// </summary>
        private IFdtCommunication ParentCommunication()
        {
            // Decided only by whether "EtherNet_IP" appears anywhere in the information document.
            if (!((IDtmInformation)dtm).GetInformation().Contains("EtherNet_IP"))
            {
                return null;
            }
            string file = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FtLinxComm.dll");
            // The first concrete type implementing IFdtCommunication in that assembly; First
            // throws if there is none.
            Type type = System.Reflection.Assembly.LoadFrom(file).GetTypes().First(t => typeof(IFdtCommunication).IsAssignableFrom(t) && !t.IsInterface);
            Program.Print("parent communication", type.FullName);
            return (IFdtCommunication)Activator.CreateInstance(type);
        }

        private string NextInvokeId()
        {
            // One counter for scans and controls, so ids run frame1, frame2, ... and never repeat
            // within a run.
            return "frame" + (++invokeCount);
        }

        /// <summary>
        /// The function call document for a function named in GetFunctions, or given by its id.
        /// </summary>
        private string FunctionCall(string function)
        {
            string functionId = function;
            XDocument functions = XDocument.Parse(dtm.GetFunctions(""));
            // Any element whose func attribute equals the word; when none does, the word itself is
            // used as the function id.
            XElement named = functions.Descendants().FirstOrDefault(e => e.Attributes().Any(a => a.Name.LocalName == "func" && a.Value == function));
            if (named != null)
            {
                functionId = (string)named.Attribute("FunctionID");
            }
            XNamespace excel = "urn:schemas-microsoft-com:office:excel";
            XNamespace spreadsheet = "urn:schemas-microsoft-com:office:spreadsheet";
            // For id 7 this gives <FunctionCall xmlns:x=...
            // xmlns:ss=...><x:FunctionActiveXLocalMethod ss:protocol="7" ss:space=""
            // /></FunctionCall>.
            return new XElement("FunctionCall",
                new XAttribute(XNamespace.Xmlns + "x", excel.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "ss", spreadsheet.NamespaceName),
                new XElement(excel + "FunctionActiveXLocalMethod", new XAttribute(spreadsheet + "protocol", functionId), new XAttribute(spreadsheet + "space", ""))).ToString();
        }

        /// <summary>
        /// Creates the control GetActiveXProgId names, initialises it and shows it in a window
        /// until it is closed (or closeAfter ms have passed), releasing it as it closes.
        /// </summary>
        private void OpenControl(string functionCall, int closeAfter)
        {
            string progId = ((IDtmActiveXInformation)dtm).GetActiveXProgId(functionCall);
            Program.Print("GetActiveXProgId", progId);
            // A null or empty ProgId, or one with no type beside the frame, opens no window.
            Type type = string.IsNullOrEmpty(progId) ? null : Program.FindType(progId);
            if (type == null)
            {
                Program.Print("open", "no control for that function");
                return;
            }
            object control = Activator.CreateInstance(type);
            IDtmActiveXControl activeX = (IDtmActiveXControl)control;
            string invokeId = NextInvokeId();
            Form window = new Form();
            window.Text = progId;
            window.ClientSize = ((Control)control).Size;
            window.Controls.Add((Control)control);
            // Kept under its invoke id so CloseActiveXControlRequest can find the window; removed
            // once Run returns.
            windows[invokeId] = window;
            Program.Print("Init", activeX.Init(invokeId, functionCall, dtm));
            if (closeAfter > 0)
            {
                // A Windows Forms timer ticks on the window's thread; stopping it first makes it
                // fire once.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = closeAfter;
                timer.Tick += (sender, e) => { timer.Stop(); window.Close(); };
                timer.Start();
            }
            // However the window closes, the control is released first, the FDT way: it then
            // tells the DTM, which reports OnApplicationClosed.
            window.FormClosing += (sender, e) => Program.Print("PrepareToRelease", activeX.PrepareToRelease());
            // Runs the message loop on this thread and returns only when the window has closed.
            Application.Run(window);
            windows.Remove(invokeId);
        }

        #region IFdtContainer

        public string GetXmlSchemaPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// Locks, unlocks and save requests are always granted.
        /// </summary>
        public bool LockDataSet(string systemTag)
        {
            Program.Print("event LockDataSet", systemTag);
            return true;
        }

        public bool UnlockDataSet(string systemTag)
        {
            Program.Print("event UnlockDataSet", systemTag);
            return true;
        }

        public bool SaveRequest(string systemTag)
        {
            Program.Print("event SaveRequest", systemTag);
            return true;
        }

        #endregion

        #region IDtmEvents

        public void OnApplicationClosed(string invokeId)
        {
            Program.Print("event OnApplicationClosed", invokeId);
        }

        public void OnErrorMessage(string systemTag, string errorMessage)
        {
            Program.Print("event OnErrorMessage", errorMessage);
        }

        public void OnFunctionChanged(string systemTag)
        {
            Program.Print("event OnFunctionChanged", systemTag);
        }

        public void OnOnlineStateChanged(string systemTag, bool onlineState)
        {
            Program.Print("event OnOnlineStateChanged", onlineState);
            // Holds only the latest report, whichever system tag sent it.
            Online = onlineState;
        }

        public void OnParameterChanged(string systemTag, string parameter)
        {
            Program.Print("event OnParameterChanged", parameter);
        }

        public void OnPreparedToRelease(string systemTag)
        {
            Program.Print("event OnPreparedToRelease", systemTag);
        }

        public void OnPreparedToReleaseCommunication(string systemTag)
        {
            Program.Print("event OnPreparedToReleaseCommunication", systemTag);
        }

        public void OnProgress(string systemTag, string title, short percent, bool show)
        {
            Program.Print("event OnProgress", title + " " + percent + "%");
        }

        public void OnScanResponse(string invokeId, string response)
        {
            Program.Print("event OnScanResponse", response);
            // Stored before Set so the waiting scan step sees it; a response for any invoke id
            // ends the wait.
            LastScanResponse = response;
            scanAnswered.Set();
        }

        #endregion

        #region IFdtActiveX

        public bool OpenActiveXControlRequest(string systemTag, string functionCall)
        {
            Program.Print("event OpenActiveXControlRequest", functionCall);
            pendingControls.Enqueue(functionCall);
            return true;
        }

        public bool CloseActiveXControlRequest(string invokeId)
        {
            Program.Print("event CloseActiveXControlRequest", invokeId);
            Form window;
            if (windows.TryGetValue(invokeId, out window))
            {
                // BeginInvoke queues Close on the window's thread and returns at once, so the
                // DTM's call is not closing the window under itself. An unknown id still returns
                // true.
                window.BeginInvoke((Action)window.Close);
            }
            return true;
        }

        #endregion

        #region IFdtTopology

        public IDtm GetDtmForSystemTag(string systemTag)
        {
            IDtm found;
            // An unknown tag gives null.
            topology.TryGetValue(systemTag, out found);
            Program.Print("event GetDtmForSystemTag", systemTag + (found == null ? " (none)" : ""));
            return found;
        }

        public bool ReleaseDtmForSystemTag(string systemTag)
        {
            Program.Print("event ReleaseDtmForSystemTag", systemTag);
            // The entry stays in the topology.
            return true;
        }

        public string GetChildNodes(string systemTag, string channelPath)
        {
            // Lists every ChildDevice in the topology whatever tag and channel path are asked for,
            // each tag as a DtmInfo type; with none, an empty TopologyNodeList.
            XNamespace catalog = "http://www.fdtgroup.org/FDT/FDT12/Schema/CatalogSchema";
            return new XElement(catalog + "TopologyNodeList",
                topology.Values.OfType<ChildDevice>().Select(c => new XElement(catalog + "DtmInfo", new XAttribute("type", c.SystemTag)))).ToString();
        }

        #endregion
    }
}
