/*
 * A COM-visible WinForms control that shows a DTM's identity: device image, vendor logo, device
 * config fields, and the core name and version. The host calls Init with an invoke id and an IDtm.
 * Init casts the IDtm to DTM, registers this control under that id, requests the data-set lock and
 * fills the labels. Shutdown runs along one of two paths. PrepareToRelease notifies the DTM and
 * sets released, or the parent form's closing asks the DTM to close the application when released
 * is still false, then drops the DTM references.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Jigfdt.Fdt100;

namespace DTMBase
{
    [System.Runtime.InteropServices.Guid("FC0F227F-C669-4EF0-AD09-2EA379DCEFEB")]
    [System.Runtime.InteropServices.ProgId("Sydenex.AboutUC")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(
        System.Runtime.InteropServices.ClassInterfaceType.None)]
    public partial class AboutUC : UserControl, IDtmActiveXControl, DTMBase.Interfaces.IAPActiveXFunctions
    {
        /// <summary>
        /// Every log line is tagged with the class name and the creation time, so that instances
        /// can be told apart in the log.
        /// </summary>
        private string logClassName;
        private string logInstanceName;
        private DTM dtm;
        private IDtm iDtm;
        /// <summary>
        /// Set to true by PrepareToRelease and reset by Init and Test. ParentForm_FormClosing reads
        /// it to decide whether the control must request the close itself.
        /// </summary>
        private bool released;
        private string invokeId;

        private bool localLockedStatus;


        public AboutUC()
        {
            InitializeComponent();
            logClassName = this.GetType().Name;
            logInstanceName = DateTime.Now.ToString();
            released = false;
            this.Load += new EventHandler(UserControl_Load);
        }


        /// <summary>
        /// Maps the IDtm and fills the labels, but does not register with the DTM or request a
        /// lock.
        /// </summary>
        public void Test(IDtm mapIDtm)
        {
            released = false;

            iDtm = mapIDtm;
            // The cast throws InvalidCastException when the IDtm is not a DTM. Every later use of
            // dtm requires Init or Test to have run first.
            dtm = (DTM)iDtm;

            bool dataSetHandlingEnabled = true;
            InitialSetup(dataSetHandlingEnabled);
        }


        private void InitialSetup(Boolean allowEdits)
        {
            LogInfoEvent("InitialSetup");

            picDevice.Image = dtm.DeviceImage;
            picVendor.Image = dtm.VendorLogo;
            lblLongName.Text = dtm.DTMDeviceConfig.LongName;
            lblDescriptor.Text = dtm.DTMDeviceConfig.Descriptor;
            lblVendor.Text = dtm.DTMDeviceConfig.Vendor;
            lblInstanceVersion.Text = dtm.DTMDeviceConfig.VersionString;
            // The three ids are joined with " - ". For example, ManufacturerID 26, DeviceTypeId 3
            // and ProductCode 1 give "26 - 3 - 1".
            lblExtProductCode.Text = dtm.DTMDeviceConfig.ManufacturerID.ToString() + " - " + dtm.DTMDeviceConfig.DeviceTypeId.ToString() + " - " + dtm.DTMDeviceConfig.ProductCode.ToString();
            lblCoreName.Text = dtm.DTMCoreName;
            lblCoreVersion.Text = dtm.DTMCoreVersion;
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            LogInfoEvent("cmdClose_Click");

            CloseActiveXControl();
        }


        /// <summary>
        /// Runs only from ParentForm_FormClosing. After it, PrepareToRelease or CloseActiveXControl
        /// would dereference a null dtm.
        /// </summary>
        private void DeleteLocalReferences()
        {
            LogInfoEvent("DeleteLocalReferences");

            // RELEASE AS LAST THING AS DTM NEEDED 
            dtm = null;

            LogInfoEvent("dtm set to null");

            iDtm = null;
        }


        #region -- IDtmActiveXControl --

        public bool Init(string mapInvokeId, string functionCall, IDtm mapIDtm)
        {
            invokeId = mapInvokeId;
            released = false;    
            LogInfoEvent("Init:invokeId=" + invokeId);

            LogXML("Init:functionCall", functionCall);

            iDtm = mapIDtm;
            dtm = (DTM)iDtm;

            LogInfoEvent("RegisterActiveX with invokeId");
            // Registration must come before the lock request and setup, so the DTM can reach this
            // control through invokeId.
            dtm.RegisterActiveX(this, invokeId);

            bool localLocked = dtm.RequestLockDataSet();
            // Data-set handling is allowed only for an administrator who also obtained the lock.
            // One false gives false.
            bool dataSetHandlingEnabled = dtm.UserInformation.Administrator && localLocked;

            InitialSetup(dataSetHandlingEnabled);

            LogInfoEvent("Init Complete");

            return true;
        }

        public bool PrepareToRelease()
        {
            LogInfoEvent("PrepareToRelease: invokeId=" + invokeId + " released=" + released.ToString());

            // Makes sure OnApplicationReadyToClose is sent at most once until Init or Test resets
            // released.
            if (!released)
            {
                dtm.OnApplicationReadyToClose(invokeId, this);
                // SOS DO NOT CALL DtmReadyToClose here ... app will crash!
            }

            released = true;
            return true;
        }


        /// <summary>
        /// The DTM pushes the new lock state here. It is only stored and logged.
        /// </summary>
        public void UpdateDataSetLockStatus(bool locked)
        {
            LogInfoEvent("RECEIVED UpdateDataSetLockStatus");
            localLockedStatus = locked;
            LogInfoEvent("localLockedStatus=" + (localLockedStatus == true ? "true" : "false"));
        }


        public void CloseActiveXControl()
        {
            LogInfoEvent("CloseActiveXControl invokeID=" + invokeId);

            // We issue at unregister to make sure our local references are cleaned up
            dtm.DeregisterActiveX(invokeId);

            // Deregistration has already happened by this point, so the close request runs after
            // the DTM no longer holds this control under invokeId.
            dtm.RequestApplicationClose(invokeId);
        }



        #endregion

        #region Event handlers
        private void UserControl_Load(object sender, EventArgs e)
        {
            LogInfoEvent("UserControl_Load");
            this.Dock = DockStyle.Fill;

            // When the control is not hosted in a Form, no closing hook is attached, and
            // DeleteLocalReferences is never reached.
            if (this.ParentForm != null)
                this.ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            LogInfoEvent("OnHandleDestroyed");

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Fired when our windows closes down and parent form is closing
        /// We are the parent and will notify the DTM engine of this to
        /// make sure that our references are removed
        /// </summary>
        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            LogInfoEvent("ParentForm_FormClosing called");

            // Did we close unexpected or did DTMs do the release
            if (!released) // released = dtms invoked release automatically
            {
                // The DTM did not release the control first, so the control requests the close
                // itself before dropping its references.
                LogInfoEvent("ParentForm_FormClosing - not released => close");
                dtm.RequestApplicationClose(invokeId);
            }

            DeleteLocalReferences();
        }
        #endregion

        #region -- Log handlers --

        /// <summary>
        /// The log helpers forward to LogCentral with this instance's class and instance tags.
        /// </summary>
        private void LogString(string parm, string value)
        {
            DTMUtilities.LogCentral.LogString(logClassName, logInstanceName, parm, value);
        }

        private void LogXML(string heading, string xmlString)
        {
            DTMUtilities.LogCentral.LogXML(logClassName, logInstanceName, heading, xmlString);
        }

        private void LogInfoEvent(string message)
        {
            DTMUtilities.LogCentral.LogInfoEvent(logClassName, logInstanceName, message);
        }

        private void LogErrorEvent(string message)
        {
            DTMUtilities.LogCentral.LogErrorEvent(logClassName, logInstanceName, message);
        }

        private void LogWarningEvent(string message)
        {
            DTMUtilities.LogCentral.LogWarningEvent(logClassName, logInstanceName, message);
        }

        #endregion

        /// <summary>
        /// InitializeComponent wires this handler to label4.Click. The handler has an empty body.
        /// </summary>
        private void label4_Click(object sender, EventArgs e)
        {

        }
    }
}
