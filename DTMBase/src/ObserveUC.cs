using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DTMBase.Interfaces;
using DTMUtilities;

using Jigfdt.Fdt100;

namespace DTMBase
{
    /// <summary>
    /// The FDT plumbing the gateway DTMs' observe controls share: registration with the DTM, the
    /// one-second refresh timer, the release and close handshake with the DTM and the frame, and
    /// logging. A control derived from it builds its own layout, shows what it shows once in
    /// InitialSetup and reads and shows its values in RefreshValues.
    /// </summary>
    public abstract class ObserveUC : UserControl, IDtmActiveXControl, IAPActiveXFunctions
    {
        private readonly string logClassName;
        private readonly string logInstanceName;
        private readonly bool requestLock;
        private readonly bool dropDtmOnFormClosing;
        private readonly Timer timerRefresh;

        private DTM dtm;
        private IDtm iDtm;
        private bool released;
        private string invokeId;
        private bool localLockedStatus;

        /// <summary>
        /// Creates the refresh timer, stopped, and hooks the control's Load.
        /// </summary>
        /// <param name="requestLock">Init asks the DTM for the data-set lock after registering.</param>
        /// <param name="dropDtmOnFormClosing">The parent form's closing drops the references to
        /// the DTM; otherwise the control keeps them until it is disposed.</param>
        protected ObserveUC(bool requestLock, bool dropDtmOnFormClosing)
        {
            this.requestLock = requestLock;
            this.dropDtmOnFormClosing = dropDtmOnFormClosing;
            logClassName = this.GetType().Name;
            // The creation time tells the log lines of different instances apart.
            logInstanceName = DateTime.Now.ToString();
            released = false;
            timerRefresh = new Timer();
            timerRefresh.Interval = 1000;
            timerRefresh.Tick += new EventHandler(timerRefresh_Tick);
            this.Load += new EventHandler(UserControl_Load);
        }

        /// <summary>
        /// The DTM observed; null before Init and, for a control that drops it, after the parent
        /// form closed.
        /// </summary>
        protected DTM Dtm
        {
            get { return dtm; }
        }

        /// <summary>
        /// Shows what does not change while the control is open, such as the device name. Runs
        /// before the first RefreshValues.
        /// </summary>
        protected abstract void InitialSetup();

        /// <summary>
        /// Reads and shows the values; runs once at the start and then on every timer tick.
        /// </summary>
        protected abstract void RefreshValues();

        /// <summary>
        /// Binds to a DTM without registering with it or asking for the data-set lock, then
        /// starts as Init does. For the controls' test entry points.
        /// </summary>
        protected void StartUnregistered(IDtm mapIDtm)
        {
            Bind(mapIDtm);
            Start();
        }

        private void Bind(IDtm mapIDtm)
        {
            released = false;
            iDtm = mapIDtm;
            dtm = (DTM)iDtm;
        }

        /// <summary>
        /// Sets up, shows the first values and then starts the timer, so the first tick finds the
        /// DTM and the controls in place.
        /// </summary>
        private void Start()
        {
            LogInfoEvent("InitialSetup");
            InitialSetup();
            RefreshValues();
            timerRefresh.Enabled = true;
        }

        private void DeleteLocalReferences()
        {
            LogInfoEvent("DeleteLocalReferences");
            dtm = null;
            iDtm = null;
        }

        #region -- IDtmActiveXControl --

        /// <summary>
        /// Host entry point: registers this control with the DTM under invokeId, asks for the
        /// data-set lock if the control does, and starts the refresh.
        /// </summary>
        public bool Init(string mapInvokeId, string functionCall, IDtm mapIDtm)
        {
            invokeId = mapInvokeId;
            LogInfoEvent("Init:invokeId=" + invokeId);
            LogXML("Init:functionCall", functionCall);

            Bind(mapIDtm);
            dtm.RegisterActiveX(this, invokeId);
            if (requestLock)
            {
                localLockedStatus = dtm.RequestLockDataSet();
            }

            Start();
            LogInfoEvent("Init Complete");
            return true;
        }

        /// <summary>
        /// Stops the timer first, so no tick reaches the DTM during release, and tells the DTM
        /// once that the control is ready to close.
        /// </summary>
        public bool PrepareToRelease()
        {
            LogInfoEvent("PrepareToRelease: invokeId=" + invokeId + " released=" + released.ToString());
            timerRefresh.Enabled = false;
            if (!released)
            {
                dtm.OnApplicationReadyToClose(invokeId, this);
            }
            released = true;
            return true;
        }

        public void UpdateDataSetLockStatus(bool locked)
        {
            LogInfoEvent("UpdateDataSetLockStatus " + locked.ToString());
            localLockedStatus = locked;
        }

        /// <summary>
        /// Stops the timer, deregisters with the invokeId given to Init, then asks the frame to
        /// close the control.
        /// </summary>
        public void CloseActiveXControl()
        {
            LogInfoEvent("CloseActiveXControl invokeID=" + invokeId);
            timerRefresh.Enabled = false;
            dtm.DeregisterActiveX(invokeId);
            dtm.RequestApplicationClose(invokeId);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Click handler for a control's Close button.
        /// </summary>
        protected void cmdClose_Click(object sender, EventArgs e)
        {
            LogInfoEvent("cmdClose_Click");
            CloseActiveXControl();
        }

        private void UserControl_Load(object sender, EventArgs e)
        {
            LogInfoEvent("UserControl_Load");
            this.Dock = DockStyle.Fill;
            // Without a parent form, as in a test, closing is not observed.
            if (this.ParentForm != null)
            {
                this.ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);
            }
        }

        /// <summary>
        /// A window closed before the DTM released the control asks the DTM to close it.
        /// </summary>
        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            LogInfoEvent("ParentForm_FormClosing");
            timerRefresh.Enabled = false;
            if (!released && dtm != null)
            {
                dtm.RequestApplicationClose(invokeId);
            }
            // The close request above still needs dtm.
            if (dropDtmOnFormClosing)
            {
                DeleteLocalReferences();
            }
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            if (dtm == null || released)
            {
                timerRefresh.Enabled = false;
                return;
            }
            RefreshValues();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timerRefresh.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region -- Layout and display helpers --

        protected GroupBox AddGroup(string text, int left, int top, int width, int height)
        {
            GroupBox group = new GroupBox();
            group.Text = text;
            group.SetBounds(left, top, width, height);
            this.Controls.Add(group);
            return group;
        }

        protected static Label AddLabel(Control parent, int left, int top, int width, int height, string text)
        {
            Label label = new Label();
            label.AutoSize = false;
            label.SetBounds(left, top, width, height);
            label.Text = text;
            parent.Controls.Add(label);
            return label;
        }

        private static readonly string[] stationListNames = { "Configured", "Live", "Data Exch.", "Alarm", "Diagnosis" };

        /// <summary>
        /// One list a station list of a Profibus master's general status (configured, live, data
        /// exchange, alarm, diagnosis), each under its own heading in the group.
        /// </summary>
        protected static ListBox[] AddStationLists(GroupBox group, int listHeight)
        {
            ListBox[] stationLists = new ListBox[stationListNames.Length];
            for (int i = 0; i < stationLists.Length; i++)
            {
                AddLabel(group, 8 + i * 66, 20, 64, 16, stationListNames[i]);
                stationLists[i] = new ListBox();
                stationLists[i].Name = "lst" + stationListNames[i].Replace(" ", "").Replace(".", "");
                stationLists[i].SetBounds(8 + i * 66, 38, 60, listHeight);
                stationLists[i].IntegralHeight = false;
                group.Controls.Add(stationLists[i]);
            }
            return stationLists;
        }

        /// <summary>
        /// Fills each list of AddStationLists from the flags given in the same order.
        /// </summary>
        protected static void FillStationLists(ListBox[] stationLists, params bool[][] flags)
        {
            for (int i = 0; i < stationLists.Length; i++)
            {
                FillStationList(stationLists[i], flags[i]);
            }
        }

        /// <summary>
        /// Lists the station addresses whose flag is set; the list is rewritten only when it
        /// changes, so the selection and scroll position stay between ticks.
        /// </summary>
        private static void FillStationList(ListBox listBox, bool[] flags)
        {
            List<string> stations = new List<string>();
            for (int i = 0; flags != null && i < flags.Length; i++)
            {
                if (flags[i]) stations.Add(i.ToString());
            }
            string key = string.Join(",", stations);
            if ((listBox.Tag as string) == key) return;

            listBox.Tag = key;
            listBox.BeginUpdate();
            listBox.Items.Clear();
            listBox.Items.AddRange(stations.ToArray());
            listBox.EndUpdate();
        }

        /// <summary>
        /// The station addresses whose flag is set, comma separated.
        /// </summary>
        protected static string LiveStations(bool[] liveList)
        {
            if (liveList == null)
            {
                return "";
            }
            return string.Join(", ", Enumerable.Range(0, liveList.Length).Where(i => liveList[i]).Select(i => i.ToString()));
        }

        #endregion

        #region -- Log handlers --

        private void LogXML(string heading, string xmlString)
        {
            LogCentral.LogXML(logClassName, logInstanceName, heading, xmlString);
        }

        protected void LogInfoEvent(string message)
        {
            LogCentral.LogInfoEvent(logClassName, logInstanceName, message);
        }

        protected void LogErrorEvent(string message)
        {
            LogCentral.LogErrorEvent(logClassName, logInstanceName, message);
        }

        #endregion
    }
}
