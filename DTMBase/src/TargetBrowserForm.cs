/*
 * Hosts a target browser control in a dialog that lets the user pick a target whose product name
 * starts with a case-insensitive prefix. Load only clears the result and raises needScan; the 200
 * ms timer then starts the browse on its next tick and on every tick mirrors the browser's
 * scanning state into the toolbar. Clicking or double-clicking an item runs RefreshItem, which
 * builds the item's path, decides whether it may be chosen and sets SelectedPath. OK closes
 * keeping that path, Cancel clears it, and closing by any route aborts the browser, so callers
 * read SelectedPath after the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using TargetBrowser;

namespace DTMBase
{
    public partial class TargetBrowserForm : Form
    {
        /// <summary>
        /// Start path handed to BrowserStart; null or empty makes Load turn IP scanning on.
        /// </summary>
        string fullPath;
        /// <summary>
        /// The dialog's result: a path only while the last item refreshed was selectable, otherwise
        /// null.
        /// </summary>
        string selectedPath;
        /// <summary>
        /// needScan is a one-shot flag: set in Load, cleared by the timer tick that starts the
        /// browse, so the browse starts only once per Load.
        /// </summary>
        bool scanIP, supportSelectOption, needScan;
        /// <summary>
        /// Last item the browser reported; RefreshItem reads it, so it must be set before that
        /// call.
        /// </summary>
        TargetItem targetItem = null;
        string selectionCriteria;

        public string FullPath
        {
            get { return fullPath; }
            set { fullPath = value; }
        }

        public string SelectedPath
        {
            get { return selectedPath; }
        }

        /// <summary>
        /// Third argument to BrowserStart; Load forces it true when FullPath is null or empty.
        /// </summary>
        public bool ScanIP
        {
            get { return scanIP; }
            set { scanIP = value; }
        }

        // Selection Criteria, a case insenstive prefix pattern
        public string SelectionCriteria
        {
            get { return selectionCriteria; }
            set { selectionCriteria = value; }
        }

        /// <summary>
        /// mapSupportSelectOption shows or hides OK and Cancel and also changes how much height
        /// ResizeUC leaves for the browser. needScan starts false so no browse begins before Load.
        /// </summary>
        public TargetBrowserForm(bool mapSupportSelectOption)
        {
            InitializeComponent();
            selectionCriteria = "DTM";
            // Replaces the High threshold the designer sets.
            browserUC.LogEventThresholdType = Utilities.LogEventThresholdType.Low;
            supportSelectOption = mapSupportSelectOption;

            // close button invisible if not mapSupportSelectOption
            cmdCancel.Visible = supportSelectOption;

            // ok button invisible if not mapSupportSelectOption
            cmdOk.Visible = supportSelectOption;

            // resize UC
            ResizeUC();

            needScan = false;
        }

        /// <summary>
        /// Lets code outside the form stop a running scan without closing the dialog.
        /// </summary>
        public void AbortBrowsing()
        {
            if (browserUC == null) return;
            System.Console.WriteLine("TargetBrowserForm is going browserAbort");
            browserUC.BrowserAbort();
        }

        private void TargetBrowserForm_Load(object sender, EventArgs e)
        {
            // Cleared so a form shown again does not return the previous result.
            selectedPath = null;
            if (fullPath == null || fullPath == "")
            {
                scanIP = true;
            }

            needScan = true;
        }

        private void RefreshItem()
        {
           string path="";
            // With IPAddress "X" and Path "P" the path is "X/P"; with an empty Path it is just
            // "X".
            if (targetItem.Path.Length > 0)
            {
                path = targetItem.IPAddress + "/" + targetItem.Path;
            }
            else
            {
                path = targetItem.IPAddress;
            }
            lblCurrentPath.Text = path;
            lblProduct.Text = targetItem.ProductName;


            bool selectable = false;
            // An item that is its own parent is never selectable, whatever its product name.
            if (targetItem.IsOwnParent == true)
            {
                selectable = false;
                selectedPath = null;
            }
            else
            {
                selectable = PrefixPatternMatch(targetItem.ProductName, selectionCriteria);
                if (selectable == true)
                {
                    selectedPath = path;
                }
                else
                {
                    selectedPath = null;
                }
            }

            // OK is enabled only for a selectable item, and the labels turn red to mark one that
            // is not.
            cmdOk.Enabled = selectable;
            if (selectable == true)
            {
                lblCurrentPath.ForeColor = Color.Blue;
                lblProduct.ForeColor = Color.Blue;
            }
            else
            {
                lblCurrentPath.ForeColor = Color.Red;
                lblProduct.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Case-insensitive prefix test. With raw "DTM Adapter" and pattern "dtm", the first 3
        /// characters "DTM" upper-case to equal "DTM", so it returns true. A pattern of "" or "*"
        /// matches anything; any other "*" is compared literally.
        /// </summary>
        private bool PrefixPatternMatch(string raw, string pattern)
        {
            if (pattern == "" || pattern == "*")
            {
                return true;
            }


            // pattern longer than source
            if (pattern.Length > raw.Length)
            {
                return false;
            }


            if (raw.Substring(0, pattern.Length).ToUpper() == pattern.ToUpper())
            {
                return true;
            }

            return false;
        }

        // target selected by mouse double click
        private void browserUC_TargetItemDoubleClick(object sender, TargetItem e)
        {
            targetItem = e;
            RefreshItem();

            // all target path having double clicked will be passed to the host
            if (selectedPath != null)
            {
                // A double click on an unselectable item leaves the dialog open with the red
                // labels.
                CloseFormAndWindow();
            }
        }

        // target selected by mouse click
        private void browserUC_TargetItemSelected(object sender, TargetItem e)
        {
            targetItem = e;
            RefreshItem();
        }

        private void browserUC_Load(object sender, EventArgs e)
        {
        }

        private void cmdOk_Click(object sender, EventArgs e)
        {
            // selectedPath keeps whatever the last RefreshItem set.
            browserUC.BrowserAbort();
            CloseFormAndWindow();
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            selectedPath = null;
            browserUC.BrowserAbort();
            CloseFormAndWindow();
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            if (browserUC == null) return;
            // Status text and the marquee progress bar follow the browser's scanning state on
            // every tick.
            if (browserUC.Scanning)
            {
                lblStatus.Text = "In progess, " + browserUC.ScanningThreadCount.ToString() + " threads not done";
                toolStatus.Text = "In progess, " + browserUC.ScanningThreadCount.ToString() + " threads not done";
                toolProgress.Enabled = true;
                toolProgress.Visible = true;
                toolAbort.Visible = true;


            }
            else
            {
                lblStatus.Text = "";
                toolStatus.Text = "";
                toolProgress.Enabled = false;
                toolProgress.Visible = false;
                toolAbort.Visible = false;
            }

            if (needScan == true)
            {
                needScan = false;
                // The selection criteria are passed to the browser as its highlight criteria
                // before the browse starts.
                browserUC.HighlightCriteria = selectionCriteria;
                browserUC.BrowserStart(fullPath, true, scanIP);
            }
        }

        private void CloseFormAndWindow()
        {
            Close();
        }

        private void TargetBrowserForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            System.Console.WriteLine("TargetBrowserForm form is closed");
            // Runs on every close, including the title-bar button, so a scan never outlives the
            // form.
            browserUC.BrowserAbort();
        }

        private void toolRefresh_Click(object sender, EventArgs e)
        {
            browserUC.BrowserAbort();
            browserUC.BrowserStart(fullPath, true, scanIP);
        }

        private void toolStop_Click(object sender, EventArgs e)
        {
            browserUC.BrowserAbort();
        }

        private void toolAddIPNode_Click(object sender, EventArgs e)
        {
            browserUC.BrowserAbort();
            browserUC.BrowserReStartWithNewIP();

        }

        private void toolIPScan_Click(object sender, EventArgs e)
        {
            browserUC.BrowserAbort();
            browserUC.BrowserStart(null, true, true);
        }

        private void TargetBrowserForm_ParentChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Width is the form width minus 32. Height is the form height minus 48, or, when OK and
        /// Cancel show, minus 60 plus three button heights. For example, a form 600 high with
        /// 28-pixel buttons gives 600 − 144 = 456. Both values are raised to at least 32.
        /// </summary>
        private void ResizeUC()
        {
            int width = this.Width - 32;
            int height = this.Height -48;

            if (supportSelectOption == true)
            {
                height = this.Height - (60 + cmdOk.Height * 3);
            }

            if (width < 32) width = 32;
            if (height < 32) height = 32;
            browserUC.Width = width;
            browserUC.Height = height;
        }
        private void TargetBrowserForm_Resize(object sender, EventArgs e)
        {
            ResizeUC();
        }

        private void toolAbort_Click(object sender, EventArgs e)
        {
            browserUC.BrowserAbort();
        }

        private void cmdDebug_Click(object sender, EventArgs e)
        {
            // Shows the form, button and browser heights that ResizeUC works from.
            MessageBox.Show("Form " + this.Height.ToString() + ", button " + cmdOk.Height.ToString() + ", browser " + browserUC.Height.ToString());
        }

   
    }
}
