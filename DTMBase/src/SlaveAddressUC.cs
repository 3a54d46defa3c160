/*
 * A COM-visible control that shows and edits the node address of the slave device a DTM has
 * pending to add. Init must run first: it takes the invocation id and IDtm, casts it to DTM,
 * copies the pending channel and system tag, and fills the text box and description label from the
 * DTM. OK writes the parsed address back for that same channel and tag and then closes, while
 * Cancel only closes. PrepareToRelease and the parent form's FormClosing handler share the
 * released flag, so the DTM hears of readiness to close only while released is false.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using DTMBase.Interfaces;
using DTMUtilities;
using Utilities;

using Jigfdt.Fdt100;

namespace DTMBase
{
    /// <summary>
    /// User control for editing the address of a slave device.
    /// </summary>
    [ProgId("Sydenex.SlaveAddressUC")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisibleAttribute(true)]
    [Guid("20C3BF29-E679-42ED-8429-8405D68A8103")]
    public class SlaveAddressUC : UserControl, IDtmActiveXControl, IAPActiveXFunctions
    {
        private string logClassName;
        private string logInstanceName;
        private DTM dtm;
        private IDtm iDtm;
        /// <summary>
        /// Set to false by Init and to true by PrepareToRelease; it decides whether the DTM still
        /// has to be notified or asked to close.
        /// </summary>
        private bool released;
        string invokeId;
        bool localLockedStatus;
        /// <summary>
        /// Copied from the DTM once in Init, so a later change to the DTM's pending values does not
        /// affect this control's read or write.
        /// </summary>
        private string pendingSlaveAddChannel;
        private string pendingSlaveAddSystemTag;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOk;
        private System.Windows.Forms.TextBox txtNodeAddress;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblDescription;

        public SlaveAddressUC()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            logClassName = "SlaveAddress UserControl";
            // The creation time becomes the instance name passed with every log call from this
            // control.
            logInstanceName = DateTime.Now.ToString();
            released = false;

            // Hooked here because the parent form is only known once the control loads.
            this.Load += new System.EventHandler(this.UserControl_Load);
        }

        private void InitialSetup()
        {
            LogInfoEvent("INI>INITIAL_SETUP");
        }

        /// <summary>
        /// Update local memory from controls
        /// </summary>
        private void AcceptEdits()
        {
            // Text that StringHelper.ToByte cannot convert returns the given default; two different
            // defaults tell it apart, and then nothing is saved so the current node address is kept.
            Byte nodeAddress = StringHelper.ToByte(txtNodeAddress.Text, 0);
            // For example, "42" gives 42 with both defaults and is saved, while "abc" gives 0 and
            // 1, so it is logged and skipped.
            if (nodeAddress != StringHelper.ToByte(txtNodeAddress.Text, 1))
            {
                LogWarningEvent("INI>NODE_ADDRESS_NOT_CONVERTED=" + txtNodeAddress.Text);
                return;
            }
            dtm.InstanceUpdateChildAddress(pendingSlaveAddChannel, pendingSlaveAddSystemTag, nodeAddress);
        }

        private void cmdOk_Click(object sender, EventArgs e)
        {
            LogInfoEvent("INI>CMD_O_K_CLICK");
            // AcceptEdits can return without saving, but the control still closes, so text that
            // cannot be converted is discarded without a prompt.
            AcceptEdits();
            CloseActiveXControl();
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            LogInfoEvent("INI>CMD_CANCEL_CLICK");
            CloseActiveXControl();
        }
        #region Dereference /Deallocation

        private void DeleteLocalReferences()
        {
            LogInfoEvent("DeleteLocalReferences");

            // After this, any path that uses dtm, such as a button click or PrepareToRelease,
            // throws NullReferenceException.
            dtm = null;

            LogInfoEvent("CTX>UMM iDTM=null");
            iDtm = null;
        }
        #endregion
        #region IAPActiveXFunctions interface


        //Lifecycle management

        /// <summary>
        /// Initialise the User Control
        /// </summary>
        /// <param name="mapInvokeId"></param>
        /// <param name="functionCall"></param>
        /// <param name="mapIDtm"></param>
        public bool Init(string mapInvokeId, string functionCall, IDtm mapIDtm)
        {
            invokeId = mapInvokeId;
            // Cleared again so that a control initialised anew will notify the DTM on its next
            // release.
            released = false;
            LogInfoEvent("INI>INVOKE_ID=" + invokeId);
            LogXML("CTX>2CTL 		functionCall", functionCall);
            iDtm = mapIDtm;
            // The cast throws InvalidCastException if the IDtm passed in is not a DTM.
            dtm = (DTM)iDtm; // now available on main thread.

            pendingSlaveAddChannel = dtm.PendingSlaveAddChannel;
            pendingSlaveAddSystemTag = dtm.PendingSlaveAddSystemTag;

            InitialSetup();

            LogInfoEvent("INI>GET_CHILD_ADDRESS");
            Byte address = 0;
            string description = "";
            // The initial values are overwritten by the out arguments; the address is then shown
            // in decimal.
            dtm.InstanceGetChildAddressAndDescription(pendingSlaveAddChannel, pendingSlaveAddSystemTag, out address, out description);
            txtNodeAddress.Text = address.ToString();
            lblDescription.Text = description;

            LogInfoEvent("INI>RETURN");
            // Init always reports success; failures surface as exceptions instead.
            return true;
        }

        /// <summary>
        /// Ready to released down the control
        /// </summary>
        public bool PrepareToRelease()
        {
            LogInfoEvent("PTR>INVOKE_ID=" + invokeId + "\tReleased=" + released);
            // The DTM is notified only on the first call after Init; later calls just log and
            // return true.
            if (!released)
            {
                dtm.OnApplicationReadyToClose(invokeId, this);
            }
          
            released = true;

            return true;
        }

        /// <summary>
        /// Update the lock status of the data set
        /// </summary>
        public void UpdateDataSetLockStatus(bool locked)
        {
            LogInfoEvent("CTX>ENTER_ULSTATUS");
            localLockedStatus = locked;
            LogInfoEvent("CTX>SET_LOCKED=" + (localLockedStatus ? "TRUE" : "FALSE"));
            // Only the text box follows the lock; the OK button stays enabled and writes back the
            // address as shown.
            txtNodeAddress.Enabled = !localLockedStatus;
        }

        #endregion


        #region "Activex inbuilt functions"

        public void CloseActiveXControl()
        {
            LogInfoEvent("CAC>INVOKE_ID=" + invokeId);
            // Neither step changes released, so a later PrepareToRelease still notifies the DTM.
            dtm.DeregisterActiveX(invokeId);

            dtm.RequestApplicationClose(invokeId);
        }


        private void UserControl_Load(object sender, System.EventArgs e)
        {
            LogInfoEvent("URLD");
            this.Dock = DockStyle.Fill;
            // Form_Load() not functional in COM Activex server version 
            // so parent form not yet defined. Make new load registration
            if (this.ParentForm != null)
            {
                // If the control loads with no parent form, no closing handler is registered and
                // references are never dropped here.
                this.ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            LogInfoEvent("OHD RELEASED=" + released);
            base.OnHandleDestroyed(e);
        }


        /// <summary>
        /// Parent Form Closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            LogInfoEvent("PFC RELEASED=" + released);
            // The form is closing without PrepareToRelease having run, so the DTM is asked to
            // close the application before references are dropped.
            if (!released)
            {
                LogInfoEvent("<<<PFC_UMM_HANG!!!>>>");

                LogInfoEvent("<<<UNHANG_NEXT!!!>>>");
                dtm.RequestApplicationClose(invokeId);
            }

            // Runs whether or not the host released the control, so dtm is null from here on.
            DeleteLocalReferences();
        }


        #endregion "Activex inbuilt functions"

        #region Logging

        private void LogString(string parm, string value)
        {
            // Each wrapper passes this instance's class and instance names so its entries can be
            // told apart in the central log.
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

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless designer code assigns it, so normally only the base
            // class releases resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOk = new System.Windows.Forms.Button();
            this.txtNodeAddress = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblDescription);
            this.groupBox1.Controls.Add(this.cmdCancel);
            this.groupBox1.Controls.Add(this.cmdOk);
            this.groupBox1.Controls.Add(this.txtNodeAddress);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(24, 21);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(366, 198);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Slave Address";
            // 
            // cmdCancel
            // 
            this.cmdCancel.Location = new System.Drawing.Point(203, 126);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(98, 34);
            this.cmdCancel.TabIndex = 3;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdOk
            // 
            this.cmdOk.Location = new System.Drawing.Point(60, 126);
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Size = new System.Drawing.Size(98, 34);
            this.cmdOk.TabIndex = 2;
            this.cmdOk.Text = "OK";
            this.cmdOk.UseVisualStyleBackColor = true;
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            // 
            // txtNodeAddress
            // 
            this.txtNodeAddress.Location = new System.Drawing.Point(203, 67);
            this.txtNodeAddress.Name = "txtNodeAddress";
            this.txtNodeAddress.Size = new System.Drawing.Size(80, 22);
            this.txtNodeAddress.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(57, 70);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(98, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Node Address";
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(6, 32);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(354, 21);
            this.lblDescription.TabIndex = 4;
            this.lblDescription.Text = "Description";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SlaveAddressUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "SlaveAddressUC";
            this.Size = new System.Drawing.Size(416, 245);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }


}
