/*
 * Edits a gateway's "IpAddress" parameter, kept in the host DTM's device configuration. The value
 * is loaded into a text box, can be typed or picked from a target browser dialog, and on OK is
 * written back before the DTM is asked to save and the control closes. The host normally starts
 * the control through Init, which registers it with the DTM and takes the data-set lock; Test
 * performs the same setup with edits forced on and without registering. Shutdown can come through
 * CloseActiveXControl, PrepareToRelease or the parent form's FormClosing, and the released flag
 * decides which host notifications still fire.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using DTMUtilities;
using DTMBase.Interfaces;
using Jigfdt.Fdt100;
using System.Threading;
using System.Configuration;

namespace DTMBase
{
    /// <summary>
    /// COM-visible settings panel hosted through IDtmActiveXControl. It shows the gateway's stored
    /// "IpAddress", lets an editor change it, saves it and closes, logging every step.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("04CF44DC-7FAA-466E-83A3-C35F38EA89C1")]
    [ProgId("Sydenex.GatewayConfigurationUC")]
    [ComVisible(true)]
    public class GatewayConfigurationUC : UserControl, IDtmActiveXControl, IAPActiveXFunctions
    {
        
        #region Variables


        /// <summary>
        /// Together with logInstanceName, this tags every LogCentral entry so that output from
        /// separate instances can be told apart.
        /// </summary>
        private string logClassName;
        private string logInstanceName;
        /// <summary>
        /// Holds the same object as iDtm, cast to the concrete DTM type; every DTM call in this
        /// control goes through it.
        /// </summary>
        private DTM dtm;
        private IDtm iDtm;
        /// <summary>
        /// Set by PrepareToRelease and cleared again by Init; it stops repeat
        /// OnApplicationReadyToClose calls and skips the close request in FormClosing.
        /// </summary>
        private bool released = false;
        private string invokeId;
        /// <summary>
        /// Starts false and is written only by UpdateDataSetLockStatus; Init keeps its own lock
        /// result in a local variable, not in this field.
        /// </summary>
        private bool localLockedStatus = false;

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOk = new System.Windows.Forms.Button();
            this.txtCIPPath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cmdBrowse = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cmdBrowse);
            this.groupBox1.Controls.Add(this.cmdCancel);
            this.groupBox1.Controls.Add(this.cmdOk);
            this.groupBox1.Controls.Add(this.txtCIPPath);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(16, 18);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(469, 194);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Gateway Configuration";
            // 
            // cmdCancel
            // 
            this.cmdCancel.Location = new System.Drawing.Point(264, 131);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(98, 34);
            this.cmdCancel.TabIndex = 3;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdOk
            // 
            this.cmdOk.Location = new System.Drawing.Point(121, 131);
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Size = new System.Drawing.Size(98, 34);
            this.cmdOk.TabIndex = 2;
            this.cmdOk.Text = "OK";
            this.cmdOk.UseVisualStyleBackColor = true;
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            // 
            // txtCIPPath
            // 
            this.txtCIPPath.Location = new System.Drawing.Point(99, 44);
            this.txtCIPPath.Name = "txtCIPPath";
            this.txtCIPPath.Size = new System.Drawing.Size(250, 22);
            this.txtCIPPath.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "CIP Path:";
            // 
            // cmdBrowse
            // 
            this.cmdBrowse.Location = new System.Drawing.Point(366, 43);
            this.cmdBrowse.Name = "cmdBrowse";
            this.cmdBrowse.Size = new System.Drawing.Size(48, 24);
            this.cmdBrowse.TabIndex = 4;
            this.cmdBrowse.Text = "...";
            this.cmdBrowse.UseVisualStyleBackColor = true;
            this.cmdBrowse.Click += new System.EventHandler(this.cmdBrowse_Click);
            // 
            // GatewayConfigurationUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.groupBox1);
            this.MinimumSize = new System.Drawing.Size(514, 234);
            this.Name = "GatewayConfigurationUC";
            this.Size = new System.Drawing.Size(514, 234);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }


        #endregion

        #region Construction

        public GatewayConfigurationUC()
        {
            InitializeComponent();
            logClassName = "GatewayConfigurationUC";
            // Uses the time of day to the millisecond, so 14:05:09.123 becomes "140509123".
            logInstanceName = DateTime.Now.ToString("HHmmssfff");
            released = false;
            this.Load += new EventHandler(UserControl_Load);
        }

        #endregion

        #region Test Method

        public void Test(IDtm mapIDtm)
        {
            iDtm = mapIDtm;
            // Throws InvalidCastException if the host passes an IDtm that is not a DTM.
            dtm = (DTM)iDtm;
            bool allowEdits = true;
            InitialSetup(allowEdits);
        }

        /// <summary>
        /// Must run after dtm is assigned, because it reads the stored address through dtm.
        /// </summary>
        private void InitialSetup(bool allowEdits)
        {
            LogInfoEvent("Initial Setup");
            string CIPPath = dtm.DTMDeviceConfig.GetParameterItemValue("IpAddress");

            LogInfoEvent("CIP Path=" + CIPPath);

            // Shows the stored value as-is, with no validation.
            this.txtCIPPath.Text = CIPPath;
            SetControlsEnable(allowEdits);
        }


        private void SetControlsEnable(bool allowEdits)
        {
            LogInfoEvent("Allow Edits = " + allowEdits.ToString());
            this.txtCIPPath.Enabled = allowEdits;
            this.cmdBrowse.Enabled = allowEdits;
            this.cmdOk.Enabled = allowEdits;
        }

        /// <summary>
        /// The parameter is set before RequestSave, so the save request covers the new address.
        /// </summary>
        private void AcceptEdits()
        {
            LogInfoEvent("CIP Path=" + this.txtCIPPath.Text);
            dtm.DTMDeviceConfig.SetParameterItemValue("IpAddress", this.txtCIPPath.Text);
            dtm.RequestSave();
        }

           
        #endregion

        #region Local Events

     
        private void cmdOk_Click(object sender, EventArgs e)
        {
            LogInfoEvent("Edits Accepted");
            AcceptEdits();
            // Closes the control straight after the save is requested; the save result is not
            // checked here.
            CloseActiveXControl();
        } // private void cmdOk_Click(object sender, EventArgs e)

     
        private void cmdCancel_Click(object sender, EventArgs e)
        {
            LogInfoEvent("Cancel Button Clicked");
            CloseActiveXControl();
        } // private void cmdCancel_Click(object sender, EventArgs e)

 
        #endregion

        /// <summary>
        /// After this runs, any handler that touches dtm would get a null reference, so it runs
        /// only as the last step of FormClosing.
        /// </summary>
        private void DeleteLocalReferences()
        {
            LogInfoEvent("Deleting Local References...");
            dtm = null;
            LogInfoEvent("Set dtm = nothing to break COM");
            iDtm = null;
        }

        #region IAPActiveXFunctions Members

        public bool Init(string mapInvokeId, string functionCall, IDtm mapIDtm)
        {
            this.invokeId = mapInvokeId;
            this.released = false;
            LogInfoEvent("Init InvokeId=" + invokeId);
            LogXML("Function Call", functionCall);
            iDtm = mapIDtm;
            dtm = (DTM)iDtm;

            LogInfoEvent("Registering ActiveX Control");
            // dtm must be assigned before this call, since registration goes through it.
            dtm.RegisterActiveX(this, invokeId);
            bool dataSetLocked = dtm.RequestLockDataSet();
            // Both conditions are needed: an administrator who fails to get the lock gets a
            // read-only view, but Cancel stays enabled.
            bool allowEdits = dtm.UserInformation.Administrator && dataSetLocked;
            InitialSetup(allowEdits);
            
            LogInfoEvent("Init Complete");
            return true;
        }

        public bool PrepareToRelease()
        {
            LogInfoEvent("PrepareToRelease InvokeId=" + invokeId + " Released=" + released.ToString());
            // Only the first call after Init notifies the DTM; later calls just return true.
            if (!released)
            {
                dtm.OnApplicationReadyToClose(invokeId, this);
            }
            released = true;

            return true;
        }

        public void UpdateDataSetLockStatus(bool locked)
        {
            LogInfoEvent("Local Locked Status=" + ((localLockedStatus == true) ? "Locked" : "Unlocked"));
            LogInfoEvent("New Locked Status=" + ((locked == true) ? "Locked" : "Unlocked"));
            // Relocks only when neither the local status nor the new status is locked; for
            // example, local false and new true logs "No Change" and leaves the controls as they
            // are.
            if ((localLockedStatus == false) && (locked == false))
            {
                LogInfoEvent("Lock Returned to Us..Try Relock");
                localLockedStatus = dtm.RequestLockDataSet();
                LogInfoEvent("Relock Status=" + localLockedStatus.ToString());
                // Re-enables editing with the same administrator-and-lock rule that Init uses.
                bool allowEdits = dtm.UserInformation.Administrator && localLockedStatus;
                SetControlsEnable(allowEdits);
            }
            else
                LogInfoEvent("No Change");
        }

        public void CloseActiveXControl()
        {
            LogInfoEvent("Closing ActiveX Control InvokeId=" + invokeId);
            // Deregisters before asking the host to close, so the control is out of the DTM's
            // registry by the time the close is handled.
            dtm.DeregisterActiveX(invokeId);
            dtm.RequestApplicationClose(invokeId);
        }



        private void UserControl_Load(object sender, EventArgs e)
        {
            LogInfoEvent("UserControl Load");
            this.Dock = DockStyle.Fill;
            // Without a parent form the FormClosing hook is never attached, so
            // DeleteLocalReferences does not run for that host.
            if (this.ParentForm != null)
                this.ParentForm.FormClosing += new FormClosingEventHandler(this.ParentForm_FormClosing);
         
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            LogInfoEvent("Handle Destroyed");
            base.OnHandleDestroyed(e);
        }

        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            LogInfoEvent("Parent Form Closing");
            // Once PrepareToRelease has run, the host is already closing the control, so a second
            // close request is skipped.
            if (released == false)
            {
                LogInfoEvent("Requesting Application Close");
                dtm.RequestApplicationClose(invokeId);
            }

            DeleteLocalReferences();
        }

        #endregion

        #region Logging Methods
        private void LogString(string parm, string value)
        {
            LogCentral.LogString(logClassName, logInstanceName, parm, value);
        }

        private void LogXML(string heading, string xmlString)
        {
            LogCentral.LogXML(logClassName, logInstanceName, heading, xmlString);
        }

        private void LogInfoEvent(string message)
        {
            LogCentral.LogInfoEvent(logClassName, logInstanceName, message);
        }

        private void LogErrorEvent(string message)
        {
            LogCentral.LogErrorEvent(logClassName, logInstanceName, message);
        }

        private void LogWarningEvent(string message)
        {
            LogCentral.LogWarningEvent(logClassName, logInstanceName, message);
        }
        #endregion

        private void cmdBrowse_Click(object sender, EventArgs e)
        {
            string selectedFilter = "";
            
            // The device's product name becomes the browser's selection criteria and filters the
            // targets it offers.
            selectedFilter = this.dtm.DTMDeviceConfig.ProductName;


            TargetBrowserForm browserToFind = new TargetBrowserForm(true);
            browserToFind.FullPath = "";
            browserToFind.SelectionCriteria = selectedFilter;
            browserToFind.ScanIP = true;
            browserToFind.ShowDialog();
            // Only a non-null SelectedPath replaces the text; the dialog's result is not checked,
            // so an empty string would still overwrite the field.
            if (browserToFind.SelectedPath != null)
                this.txtCIPPath.Text = browserToFind.SelectedPath;
        }

 
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtCIPPath;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOk;
        private System.Windows.Forms.Button cmdBrowse;
    }
}
