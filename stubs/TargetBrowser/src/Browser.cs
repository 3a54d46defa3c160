// Stand-in for an outside EtherNet/IP target browser control (outside code), used so the DTMs
// build and run. It asks only the address it is given (by the form, or typed into its address
// box by the user) for its identity over EtherNet/IP, through LORBETO.Target and so on the port
// that Target uses, and lists what answers. It never broadcasts and never addresses anything else.

using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using LORBETO;
using LORBETO.CIP;
using Utilities;

namespace TargetBrowser
{
    /// <summary>
    /// A control that asks one EtherNet/IP address for its identity and lists the device that
    /// answers, for the user to select or double-click.
    /// </summary>
    public class Browser : UserControl
    {
        /// <summary>
        /// Handler of <see cref="TargetItemSelected"/>.
        /// </summary>
        /// <param name="sender">The browser.</param>
        /// <param name="e">The selected item.</param>
        public delegate void TargetSelectEventHandler(object sender, TargetItem e);

        /// <summary>
        /// Handler of <see cref="TargetItemDoubleClick"/>.
        /// </summary>
        /// <param name="sender">The browser.</param>
        /// <param name="e">The double-clicked item.</param>
        public delegate void TargetItemDoubleClickEventHandler(object sender, TargetItem e);

        /// <summary>
        /// Occurs when the user selects a listed device.
        /// </summary>
        public event TargetSelectEventHandler TargetItemSelected;

        /// <summary>
        /// Occurs when the user double-clicks a listed device.
        /// </summary>
        public event TargetItemDoubleClickEventHandler TargetItemDoubleClick;

        private readonly TextBox txtAddress;
        private readonly Button cmdAsk;
        private readonly ListView lvTargets;
        private readonly Label lblMessage;

        private readonly object lockQueries = new object();
        private int generation;
        private int runningQueries;

        private string highlightCriteria;
        private bool eNIPAutoDiscovery;
        private LogEventThresholdType logEventThresholdType;
        private bool supportSelectOption;
        private Icon windowsIcon;

        /// <summary>
        /// Creates the browser with an empty list.
        /// </summary>
        public Browser()
        {
            highlightCriteria = "";
            logEventThresholdType = LogEventThresholdType.High;

            Label lblAddress = new Label();
            lblAddress.Text = "Address:";
            lblAddress.AutoSize = true;
            lblAddress.Location = new Point(6, 9);

            txtAddress = new TextBox();
            txtAddress.Location = new Point(70, 6);
            txtAddress.Width = 220;
            txtAddress.KeyDown += txtAddress_KeyDown;

            cmdAsk = new Button();
            cmdAsk.Text = "Ask";
            cmdAsk.Location = new Point(296, 4);
            cmdAsk.Width = 75;
            cmdAsk.Click += cmdAsk_Click;

            lvTargets = new ListView();
            lvTargets.View = View.Details;
            lvTargets.FullRowSelect = true;
            lvTargets.MultiSelect = false;
            lvTargets.HideSelection = false;
            lvTargets.Location = new Point(6, 34);
            lvTargets.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvTargets.Columns.Add("Address", 140);
            lvTargets.Columns.Add("Product", 180);
            lvTargets.Columns.Add("Vendor", 60);
            lvTargets.Columns.Add("Device type", 80);
            lvTargets.Columns.Add("Product code", 85);
            lvTargets.Columns.Add("Revision", 65);
            lvTargets.Columns.Add("Serial number", 95);
            lvTargets.SelectedIndexChanged += lvTargets_SelectedIndexChanged;
            lvTargets.DoubleClick += lvTargets_DoubleClick;

            lblMessage = new Label();
            lblMessage.AutoSize = false;
            lblMessage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblMessage.Text = "Type the device's address and press Ask.";

            Controls.Add(lblAddress);
            Controls.Add(txtAddress);
            Controls.Add(cmdAsk);
            Controls.Add(lvTargets);
            Controls.Add(lblMessage);

            Size = new Size(600, 300);
            LayOut();
        }

        #region Properties

        /// <summary>
        /// Gets whether an identity request is running.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool Scanning
        {
            get
            {
                lock (lockQueries)
                {
                    return runningQueries > 0;
                }
            }
        }

        /// <summary>
        /// Gets the number of identity requests still running.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int ScanningThreadCount
        {
            get
            {
                lock (lockQueries)
                {
                    return runningQueries;
                }
            }
        }

        /// <summary>
        /// Gets/sets a case-insensitive product name prefix; listed devices whose product name
        /// starts with it are shown highlighted. Empty highlights nothing, "*" everything.
        /// </summary>
        public string HighlightCriteria
        {
            get { return highlightCriteria; }
            set
            {
                highlightCriteria = value ?? "";
                foreach (ListViewItem item in lvTargets.Items)
                {
                    ShowHighlight(item);
                }
            }
        }

        /// <summary>
        /// Gets/sets automatic discovery. Kept for the callers only: this browser never discovers
        /// devices by itself and asks nothing but the address it is given.
        /// </summary>
        public bool ENIPAutoDiscovery
        {
            get { return eNIPAutoDiscovery; }
            set { eNIPAutoDiscovery = value; }
        }

        /// <summary>
        /// Gets/sets the log level passed on to the targets the browser creates.
        /// </summary>
        public LogEventThresholdType LogEventThresholdType
        {
            get { return logEventThresholdType; }
            set { logEventThresholdType = value; }
        }

        /// <summary>
        /// Gets/sets whether the hosting form offers selecting a device. The list is selectable
        /// either way.
        /// </summary>
        public bool SupportSelectOption
        {
            get { return supportSelectOption; }
            set { supportSelectOption = value; }
        }

        /// <summary>
        /// Gets/sets the icon for windows the browser opens.
        /// </summary>
        public Icon WindowsIcon
        {
            get { return windowsIcon; }
            set { windowsIcon = value; }
        }

        #endregion

        #region Browsing

        /// <summary>
        /// Starts browsing at the given address: a non-empty path is put into the address box and
        /// asked for its identity. With an empty path the browser waits for the user to type an
        /// address; nothing is broadcast, whatever scanIP says.
        /// </summary>
        /// <param name="fullPath">CIP path of the device: an IP address, optionally followed by
        /// port and link pairs.</param>
        /// <param name="clearList">True to empty the list first.</param>
        /// <param name="scanIP">Asked for an IP scan. This browser only asks the given address.</param>
        public void BrowserStart(string fullPath, bool clearList, bool scanIP)
        {
            if (clearList)
            {
                lvTargets.Items.Clear();
            }

            if (string.IsNullOrEmpty(fullPath))
            {
                ShowMessage("Type the device's address and press Ask.");
                txtAddress.Focus();
                return;
            }

            txtAddress.Text = fullPath;
            AskAddress(fullPath.Trim());
        }

        /// <summary>
        /// Stops browsing: the answers of requests still running are dropped.
        /// </summary>
        public void BrowserAbort()
        {
            bool wasRunning;
            lock (lockQueries)
            {
                wasRunning = runningQueries > 0;
                generation++;
                runningQueries = 0;
            }

            if (wasRunning)
            {
                ShowMessage("Stopped.");
            }
        }

        /// <summary>
        /// Asks the user for another address and asks that address for its identity.
        /// </summary>
        public void BrowserReStartWithNewIP()
        {
            using (InputForm inputForm = new InputForm("Address of the device:", "Add address", txtAddress.Text))
            {
                if (windowsIcon != null)
                {
                    inputForm.Icon = windowsIcon;
                }

                inputForm.ShowDialog(FindForm());
                if (inputForm.Action != PromptFormButton.Ok || string.IsNullOrEmpty(inputForm.EnteredValue))
                {
                    return;
                }

                txtAddress.Text = inputForm.EnteredValue;
            }

            AskAddress(txtAddress.Text.Trim());
        }

        /// <summary>
        /// Checks the address and starts a background request for its identity.
        /// </summary>
        private void AskAddress(string address)
        {
            string reason = "";
            if (!CIPDefinitions.CheckValidEtherNetIPPath(address, ref reason))
            {
                ShowMessage("Not a valid address: " + reason);
                return;
            }

            int myGeneration;
            lock (lockQueries)
            {
                myGeneration = generation;
                runningQueries++;
            }

            ShowMessage("Asking " + address + " ...");

            Thread worker = new Thread(() => QueryIdentity(address, myGeneration));
            worker.IsBackground = true;
            worker.Name = "TargetBrowser " + address;
            worker.Start();
        }

        /// <summary>
        /// Runs on a worker thread: connects to the address, reads its identity and hands the
        /// result to the user interface thread.
        /// </summary>
        private void QueryIdentity(string address, int myGeneration)
        {
            IdentityObject identity = null;
            string failure = null;
            Target target = null;

            try
            {
                target = new Target(Path.Combine(Path.GetTempPath(), "TargetBrowser"));
                target.LogEventThreshold = logEventThresholdType;
                target.ReceiveTimeOut = 3000;
                target.FullPath = address;

                if (!target.Connect())
                {
                    failure = "No EtherNet/IP session with " + address + " (port " + Target.Port.ToString() + ").";
                }
                else
                {
                    CIPGeneralStatusCodes status = CIPGeneralStatusCodes.Unknown;
                    if (target.GetIdentity(ref status) && target.Identity != null)
                    {
                        identity = target.Identity;
                    }
                    else
                    {
                        failure = address + " did not return its identity, status " + status.ToString() + ".";
                    }
                }
            }
            catch (Exception exc)
            {
                failure = "Asking " + address + " failed: " + exc.Message;
            }
            finally
            {
                if (target != null)
                {
                    try
                    {
                        target.Disconnect();
                    }
                    catch (Exception)
                    {
                        // the link is dropped either way
                    }
                }
            }

            lock (lockQueries)
            {
                // A request started before the last BrowserAbort no longer counts and its answer
                // is dropped.
                if (myGeneration != generation)
                {
                    return;
                }
                runningQueries--;
            }

            RunOnUIThread(() => ShowResult(address, identity, failure));
        }

        /// <summary>
        /// Lists a device that answered, replacing an earlier entry for the same address, or shows
        /// why nothing answered.
        /// </summary>
        private void ShowResult(string address, IdentityObject identity, string failure)
        {
            if (identity == null)
            {
                ShowMessage(failure);
                return;
            }

            foreach (ListViewItem old in lvTargets.Items)
            {
                if (((TargetItem)old.Tag).IPAddress == address)
                {
                    lvTargets.Items.Remove(old);
                    break;
                }
            }

            TargetItem targetItem = new TargetItem(address, identity);
            ListViewItem item = new ListViewItem(address);
            item.SubItems.Add(targetItem.ProductName);
            item.SubItems.Add(identity.VendorID.ToString());
            item.SubItems.Add(identity.DeviceType.ToString());
            item.SubItems.Add(identity.ProductCode.ToString());
            item.SubItems.Add(identity.Revision);
            item.SubItems.Add(identity.SerialNumber.ToString("X8"));
            item.Tag = targetItem;
            ShowHighlight(item);
            lvTargets.Items.Add(item);

            ShowMessage(address + " answered: " + targetItem.ProductName);
        }

        #endregion

        #region User interface

        /// <summary>
        /// Shows a listed item highlighted when its product name matches
        /// <see cref="HighlightCriteria"/>.
        /// </summary>
        private void ShowHighlight(ListViewItem item)
        {
            string productName = ((TargetItem)item.Tag).ProductName;
            bool match = highlightCriteria == "*" ||
                (highlightCriteria.Length > 0 &&
                 productName.StartsWith(highlightCriteria, StringComparison.OrdinalIgnoreCase));

            item.ForeColor = match ? Color.Blue : SystemColors.WindowText;
        }

        private void ShowMessage(string message)
        {
            lblMessage.Text = message;
        }

        /// <summary>
        /// Runs an action on the thread that owns the control; dropped once the control is gone.
        /// </summary>
        private void RunOnUIThread(Action action)
        {
            try
            {
                if (IsDisposed || !IsHandleCreated)
                {
                    return;
                }
                BeginInvoke(action);
            }
            catch (InvalidOperationException)
            {
                // the control was closed meanwhile
            }
        }

        private void LayOut()
        {
            lvTargets.Size = new Size(Math.Max(32, ClientSize.Width - 12), Math.Max(32, ClientSize.Height - 34 - 28));
            lblMessage.Location = new Point(6, ClientSize.Height - 24);
            lblMessage.Size = new Size(Math.Max(32, ClientSize.Width - 12), 20);
        }

        /// <summary>
        /// Keeps the list and the message line fitted to the control.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (lvTargets != null)
            {
                LayOut();
            }
        }

        private void txtAddress_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                AskAddress(txtAddress.Text.Trim());
            }
        }

        private void cmdAsk_Click(object sender, EventArgs e)
        {
            AskAddress(txtAddress.Text.Trim());
        }

        private void lvTargets_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvTargets.SelectedItems.Count == 0)
            {
                return;
            }

            TargetSelectEventHandler handler = TargetItemSelected;
            if (handler != null)
            {
                handler(this, (TargetItem)lvTargets.SelectedItems[0].Tag);
            }
        }

        private void lvTargets_DoubleClick(object sender, EventArgs e)
        {
            if (lvTargets.SelectedItems.Count == 0)
            {
                return;
            }

            TargetItemDoubleClickEventHandler handler = TargetItemDoubleClick;
            if (handler != null)
            {
                handler(this, (TargetItem)lvTargets.SelectedItems[0].Tag);
            }
        }

        #endregion
    }
}
