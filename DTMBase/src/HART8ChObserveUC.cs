using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using Jigfdt.Fdt100;
using FDT22BaseDTM;
using DTMBase.HART8ChObjects;
using DTMUtilities;
using Utilities;
using DTMBase.Interfaces;
using System.Runtime.InteropServices;

namespace DTMBase
{
    [Guid("FC51C0C8-E238-4249-ABC8-3B511C3BDE0C"), ProgId("Sydenex.HART8ChObserveUC"), ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public partial class HART8ChObserveUC : UserControl,IDtmActiveXControl, IAPActiveXFunctions
    {
        //Log File parameters.....
        String logClassName;                            // Dtm Name
        String logInstanceName;                         // Dtm Instance Id

        //Local Instance parameters.....
        DTM dtm;                                        // Dtm "Object" Parent Reference
        IDtm iDtm;                                      // Dtm Generic "Plugin" Parent Reference
        bool released;                                  // Dtm is released ?
        string invokeId;                                // FDT Invoke Id for UC (and activex if applicable)
        bool localLockedStatus;                         // DataSet is locked

        int channelCount = 1;                           //Channel count to work with

        //HART8Ch objects
        ushort selectedChannel = 0;                         //Currently selected menu item = device channel
        string selectedFunction;                            //selected function e.g. Diags, Hart Data, Sensor Data, Device Data

        PSH8ObjectGeneralStatus        objGeneralStatus = new PSH8ObjectGeneralStatus();
        /// <summary>
        /// The entries stay null until their channel is first read. There are 8 slots, one per
        /// channel from 0 to 7.
        /// </summary>
        PSH8ObjectHARTDeviceInfo[]     objDeviceInfo = new PSH8ObjectHARTDeviceInfo[8];
        PSH8ObjectHARTStatistics[]     objHARTStatistics = new PSH8ObjectHARTStatistics[8];

        /// <summary>
        /// This CIP class is used for every read. General status is instance 1, attribute 1, and
        /// channel statistics are instance channel+1, attribute 2.
        /// </summary>
        ushort Hart8CIPObject = 0x0444;                 // HART8Ch specific CIP object
        Color colorHealthy = Color.LightGreen;
        Color colorWarning = Color.OrangeRed;
        Color colorDisabled = Color.LightGray;
        Color colorHighlight = Color.LightCyan;

        public HART8ChObserveUC()
        {
            InitializeComponent();

            // Log File Startup Defs
            logClassName = MethodBase.GetCurrentMethod().DeclaringType.Name;
            // Tags every log line from this control instance so that several open instances can be
            // told apart in the shared log.
            logInstanceName = System.DateTime.Now.ToString("D16");
            released = false;
            Load += new EventHandler(UserControl_Load);

            HideAllFunctionPanels();
            // Moves the channel panel from the designer position (21, 49) to (21, 52) at run time.
            panelChannelStatus.Left = 21;
            panelChannelStatus.Top = 52;
        }

        /// <summary>
        /// Shows image 2 in the overview and runs the normal setup with edits allowed. It still
        /// needs dtm to be set first, because InitialSetup reads it straight away.
        /// </summary>
        public void TestSetup()
        {
            picStatusOverview.Image = imageIcons.Images[2];
            InitialSetup(true);
        }

        //
        // All 5 interface functions should call this after relevant setup or refresh actions prior to updating GUI details
        //
        private void InitialSetup(bool allowEdits)
        {
            LogInfoEvent("InitialSetup");
            
            picDevice.Image = dtm.DeviceImage;
            picVendor.Image = dtm.VendorLogo;

            lblDeviceName.Text = dtm.DTMDeviceConfig.LongName;
            lblDescription.Text = dtm.DTMDeviceConfig.Descriptor;

            RefreshOnline();                            // Refresh Dtm Online / Offline

            BuildTreeMenu();                            // Add the tree menu items
            
            SetControlsEnable(
                allowEdits);                            // When first started, set the state of all controls
                                                        // (read / write enabled / disabled)
            treeNav.SelectedNode = treeNav.Nodes.Count > 0 ? treeNav.Nodes[0] : null;
            TreeMenuChange();                           // Update the activex area of the display

            // The timer is enabled last, so the first 500 ms tick only comes after dtm, the tree
            // and selectedChannel are all in place.
            timerRefresh.Enabled = true;                // Ready to start refreshing the device info !

        }

        private void TreeMenuChange()
        {
            if (treeNav.SelectedNode == null)
            {
                return;
            }
            string treeSelectName = treeNav.SelectedNode.Name;                                                                    // Identify selected node
            // Node names have the form "chNN_". For example, "ch03_" splits into "ch03", and
            // dropping "ch" leaves "03", which gives channel 3. If the text does not parse, the
            // channel falls back to 0.
            string[] strings = treeSelectName.Split('_');
            LogInfoEvent("TreeMenuChange: " + treeSelectName);

            //pick out the channel
            selectedChannel = StringHelper.ToUInt16(strings[0].Replace("ch", "").Trim(), 0);     
            LogInfoEvent("TreeMenuChange: " + selectedChannel.ToString());

            lblHeading.Text = "Channel " + Convert.ToString(selectedChannel);
            // The panel is hidden here and made visible again in RefreshChannel, so it is only
            // shown once a channel is being drawn.
            HideAllFunctionPanels();                                                                                            // First hide all function panels

            RefreshChannel(selectedChannel);
            
        }

        //The ActiveX Dialog's Periodic Refresh Function
        private void PeriodicRefresh()
        {
            // refresh the "online" label
            RefreshOnline();
            RefreshChannel(selectedChannel);            //refresh the screen  (device settings etc)
        }

        //
        //Refresh the updateable channel views
        //
        private void RefreshChannel(ushort channel)
        {
            lblHeading.Text = "Channel " + Convert.ToString(selectedChannel);
            panelChannelStatus.Visible = true;

            bool overallStatus = false;
            if (ReadGeneralStatus())
            {
                // Only a successful read and decode with an entry for this channel lets the
                // measured values be written. Otherwise the labels keep their last text and the
                // icons switch to image 4.
                if ((objGeneralStatus.ChannelStatus != null) && (channel < objGeneralStatus.ChannelStatus.Length) && (objGeneralStatus.ChannelStatus[channel] != null))
                {
                    overallStatus = true;
                }
            }
            PSH8ObjectChannelsStatus chStatus = overallStatus ? objGeneralStatus.ChannelStatus[channel] : null;
            Image image;
            if (overallStatus)
            {
                // The "E" format gives scientific notation with six decimals, so 12.5 is shown as
                // "1.250000E+001".
                lblScaledValue.Text = chStatus.ScaledValue.ToString("E");                   //General Status read - Scaled Value
                lblCurrentValue.Text = chStatus.CurrentValue.ToString("E");                 //General Status read - Current Value
                lblVoltageValue.Text = chStatus.VoltageValue.ToString("E");                 //General Status read - Voltage value
                image = imageIcons.Images[3];
            }
            else
            {
                image = imageIcons.Images[4];
            }
            picScaledValue.Image = image;
            picCurrentValue.Image = image;
            picVoltageValue.Image = image;
            if (!overallStatus)
            {
                RefreshHARTStatistics(channel);
                return;
            }

            // An open loop is checked first, so it is shown even when the shorted flag is also
            // set.
            if (chStatus.LoopOpen)
            {
                lblLoopState.Text = Constants.asChState8ChLoopOpenStr;
                lblLoopState.BackColor = colorWarning;
            }
            else
            {
                lblLoopState.Text = chStatus.LoopShorted ? Constants.asChState8ChLoopShortedStr : Constants.asChState8ChLoopOKStr;
                lblLoopState.BackColor = chStatus.LoopShorted ? colorWarning : colorHealthy;
            }

            // The same pair of strings is used for under-range and over-range, and only the label
            // position tells them apart.
            lblUnderRange.Text = chStatus.UnderRange ? Constants.as8ChInRangeNOKStr : Constants.as8ChInRangeOKStr;
            lblUnderRange.BackColor = chStatus.UnderRange ? colorWarning : colorHealthy;

            lblOverRange.Text = chStatus.OverRange ? Constants.as8ChInRangeNOKStr : Constants.as8ChInRangeOKStr;
            lblOverRange.BackColor = chStatus.OverRange ? colorWarning : colorHealthy;

            lblAnalogFilter.Text = chStatus.AnalogFilter ? Constants.as8ChAnalogFilterOnStr : Constants.as8ChAnalogFilterOffStr;
            lblAnalogFilter.BackColor = chStatus.AnalogFilter ? colorHighlight : colorDisabled;

            lblCalibrationCurrentStatus.Text = chStatus.CalibrationCurrentOk ? Constants.as8ChCal1ChStatusOkStr : Constants.as8ChCal1ChStatusNOkStr; ;
            lblCalibrationCurrentStatus.BackColor = chStatus.CalibrationCurrentOk ? colorHealthy : colorWarning;
            lblCalibrationCurrentFactory.BackColor = chStatus.CalibrationFactoryCurrentOk ? colorHealthy : colorWarning;
            lblCalibrationCurrentUser.BackColor = chStatus.CalibrationUserCurrentOk ? colorHealthy : colorWarning;

            lblCalibrationVoltageStatus.Text = chStatus.CalibrationVoltageOk ? Constants.as8ChCal1ChStatusOkStr : Constants.as8ChCal1ChStatusNOkStr; ;
            lblCalibrationVoltageStatus.BackColor = chStatus.CalibrationVoltageOk ? colorHealthy : colorWarning;
            lblCalibrationVoltageFactory.BackColor = chStatus.CalibrationFactoryVoltageOk ? colorHealthy : colorWarning;
            lblCalibrationVoltageUser.BackColor = chStatus.CalibrationUserVoltageOk ? colorHealthy : colorWarning;
          
            // The statistics are read in their own CIP request after the general status on every
            // refresh, so one tick costs two device reads.
            RefreshHARTStatistics(channel);
        }
        private void RefreshHARTStatistics(ushort channel)
        {
            bool overallStatusOK = false;
            if (ReadChannelHARTStatistics(channel))
            {
                // If the read or decode fails, the counters keep their previous text and only the
                // icons change, to image 1.
                if ((channel < objHARTStatistics.Length) && (objHARTStatistics[channel] != null))
                {
                    overallStatusOK = true;
                }
            }

            Image image;
            //HART Health values
            if (overallStatusOK)
            {
                // ToString("") gives the same text as ToString() with no format.
                lblHARTStatsTxCount.Text = objHARTStatistics[channel].HARTTxCount.ToString("");
                lblHARTStatsRxCount.Text = objHARTStatistics[channel].HARTRxCount.ToString("");
                lblHARTStatsCommsErrors.Text = objHARTStatistics[channel].CommunicationErrors.ToString("");
                lblHARTStatsTimeOutErrors.Text = objHARTStatistics[channel].TimeoutErrors.ToString("");
                lblHARTStatsDeviceOfflineCount.Text = objHARTStatistics[channel].DeviceOfflineCount.ToString("");
                lblHARTStatsRelayTxCount.Text = objHARTStatistics[channel].RelayMessageTxCount.ToString("");
                lblHARTStatsRelayRxCount.Text = objHARTStatistics[channel].RelayMessageRxCount.ToString("");
                image = imageIcons.Images[3];
            }
            else
            {
                image = imageIcons.Images[1];
            }
            picHARTStatsTxCount.Image = image;
            picHARTStatsRxCount.Image = image;
            picHARTStatsCommsErrors.Image = image;
            picHARTStatsTimeOutErrors.Image = image;
            picHARTStatsDeviceOfflineCount.Image = image;
            picHARTStatsRelayTxCount.Image = image;
            picHARTStatsRelayRxCount.Image = image;
        }
        private void HideAllFunctionPanels()
        {

            panelChannelStatus.Visible = false;
        }

        /// <summary>
        /// A true state shows orange when warning is set and red when it is not. A false state goes
        /// back to the system control colour.
        /// </summary>
        private void RefreshStatusBox(Label label, bool state, bool warning)
        {
            if (state)
                if (warning)
                    label.BackColor = Color.Orange;
                else
                    label.BackColor = Color.Red;
            else
                label.BackColor = SystemColors.Control;
        }

        private void treeNav_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeMenuChange();
        }

        private void BuildTreeMenu()
        {
            LogInfoEvent("BuildTreeMenu");
            treeNav.Nodes.Clear();

            //Build the tree based on the channel count of the device configuration
            channelCount = dtm.DTMDeviceConfig.ChannelCount;
            for (int i = 0; i < channelCount; i++)
                AddMenuChannel(i);

            treeNav.ExpandAll();
        }

        private void AddMenuChannel(int channel)
        {
            // Channel main node
            String chTag = "ch" + channel.ToString().PadLeft(2, '0');
            // The trailing "_" gives the Split('_') in TreeMenuChange a separator. The shown text
            // "CH 3" is not parsed.
            treeNav.Nodes.Add(chTag + "_", "CH " + channel.ToString());
        }

        //Refresh the Dtm online display
        private void RefreshOnline()
        {
            bool online = (dtm.DTMState == DTMState.Online);
            LogInfoEvent("RefreshOnline: " + dtm.DTMState.ToString());

            if (online)
            {
                // The text is compared first so that the image is only reassigned when the state
                // really changes, not on every tick.
                if (lblStatus.Text != Constants.asConnectedStr)
                {
                    lblStatus.Text = Constants.asConnectedStr;
                    picStatusOverview.Image = imageIcons.Images[3];
                }
            }
            else
            {
                if (lblStatus.Text != Constants.asDisconnectedStr)
                {
                    lblStatus.Text = Constants.asDisconnectedStr;
                    picStatusOverview.Image = imageIcons.Images[2];
                }
            }
        }

        //Use the data set locking state to enable write focus controls
        private void SetControlsEnable(bool allowEdits)
        {
            LogInfoEvent("SetControlsEnable: " + allowEdits.ToString());
        }

        //File Based Object Cleanup
        private void DeleteLocalReferences()
        {
            LogInfoEvent("DeleteLocalReferences");
            // After this runs, any use of dtm throws, so the refresh timer must already be
            // stopped.
            dtm = null;
            LogInfoEvent("DeleteIDtmReferences");
            iDtm = null;
        }

        public bool ReadGeneralStatus()
        {
            byte[] data = new byte[0];
            // Reads attribute 1 of instance 1 of class 0x0444. This instance holds the general
            // status of all channels together.
            if (!dtm.InstanceGetCIPAttributeSingle(Hart8CIPObject, 1, 1, ref data))
            {
                return false;
            }
            // A new object is built on each successful read, so a failed decode never mixes values
            // from the old and new data.
            objGeneralStatus = new PSH8ObjectGeneralStatus();
            objGeneralStatus.RawData = data;
            return objGeneralStatus.Decode();
        }

        //Reads the HART statistics of a channel (channel instances start at 1)
        public bool ReadChannelHARTStatistics(ushort channelID)
        {
            // objHARTStatistics has 8 entries, so only channels 0 to 7 can be read. Higher numbers
            // return false without any device access.
            if (channelID >= objHARTStatistics.Length)
                return false;

            byte[] data = new byte[0];
            // Channel numbers start at 0 but instances start at 1, so channel 0 reads attribute 2
            // of instance 1, and channel 7 reads it from instance 8.
            if (!dtm.InstanceGetCIPAttributeSingle(Hart8CIPObject, (ushort)(channelID + 1), 2, ref data))
            {
                return false;
            }
            int decodedSize = 0;
            objHARTStatistics[channelID] = new PSH8ObjectHARTStatistics();
            objHARTStatistics[channelID].RawData = data;
            return objHARTStatistics[channelID].Decode(out decodedSize);
        }

        //UC INTERFACE FUNCTIONS FROM FDT2 HANDLER

        /// <summary>
        ///  ActiveX Dialog Start Point
        /// </summary>
        /// <param name="mapInvokeId">FDT 2.0 method unique reference</param>
        /// <param name="functionCall">XML Externally created FDT2.0 Message or null if none</param>
        /// <param name="mapIDtm">IDtm Reference to Parent</param>
        public bool Init(String mapInvokeId, String functionCall, IDtm mapIDtm)
        {

            invokeId = mapInvokeId;                     // PRP Generated Identifier for UC's invocation
            released = false;
            LogInfoEvent("InvokeId = " + invokeId);

            LogXML("FunctionCall", functionCall);

            iDtm = mapIDtm;
            // The cast throws InvalidCastException unless the parent IDtm is really a DTM.
            dtm = (DTM)iDtm;

            LogInfoEvent("RegisterActiveX");
            dtm.RegisterActiveX(this, invokeId);        // Inform the DTM we are using it's "Plugin"
                                                        // Interface as an ActiveX
            bool hasLock = dtm.RequestLockDataSet();    // Request data set read / write lock

            // Edits are only allowed for an administrator who also got the data set lock. Either
            // one alone gives read-only.
            bool allowEdits = dtm.UserInformation.Administrator && hasLock; //Determine edit mode

            InitialSetup(allowEdits);

            LogInfoEvent("Init - END");
            return true;                                // Do not close
        }

        //FDT 2.0 MUST : IDtm callback delegate for external callers
        //               When an FDT2 plugin or parent wants the UC to close, it requests this in a controlled way to make sure resources are properly freed
        public bool PrepareToRelease()                  // Called by user or by parent DTM dialog
        {
            LogInfoEvent("PrepareToRelease invokeId:- " + invokeId + "released: " + released.ToString());
            // The timer is stopped before the frame is told, so no tick reaches the device while
            // the control is being released.
            timerRefresh.Enabled = false;
            // The released flag makes the frame hear OnApplicationReadyToClose only once, even if
            // this is called again. It also stops ParentForm_FormClosing from asking again.
            if (!released)
                dtm.OnApplicationReadyToClose(invokeId, this);  // Tells the FDT2 frame we are going away
            released = true;
            return true;
        }

        //FDT 2.0 MUST : IDtm callback delegate for external callers
        //               When an FDT2 plugin or parent wants the UC to stop writing, it requests this in a controlled way to make sure resources are properly synchronised
        public void UpdateDataSetLockStatus(bool locked)
        {
            LogInfoEvent("UpdateDataSetLockStatus");
            localLockedStatus = locked;
            LogInfoEvent("UpdateDataSetLockStatus - " + (localLockedStatus ? "Write Lock" : "Read Only"));

            // This uses the same rule as Init: the administrator right and the lock state are both
            // needed.
            bool allowEdits = dtm.UserInformation.Administrator && localLockedStatus; //Determine edit mode
            SetControlsEnable(allowEdits);
        }

        //FDT 2.0 MUST : IDtm callback delegate for external callers
        //               When an FDT2 plugin or parent wants the UC to close, it requests this in a controlled way to make sure resources are properly freed
        public void CloseActiveXControl()
        {
            LogInfoEvent("CloseActiveXControl InvokeId:-" + invokeId);
            dtm.DeregisterActiveX(invokeId);            // Tell the DTM the DTM UC has been freed via Close()
            dtm.RequestApplicationClose(invokeId);      // Tell the DTM we are going away
        }

        //FDT 2.0 MUST :  Configure this UC control correctly for FDT 2.0
        //                Setup callback functions
        private void UserControl_Load(object sender, EventArgs e)
        {
            LogInfoEvent("UserControl_Load");
            this.Dock = DockStyle.Fill;

            // Add a local OnClosing handler so we can make sure the UC is closed normally and not due to the parent silently being destroyed
            if (this.ParentForm != null)
                this.ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            LogInfoEvent("OnHandleDestroyed");
            base.OnHandleDestroyed(e);
        }

        //FDT 2.0 MUST :  Configure this UC control correctly for FDT 2.0
        //                Fallback for when the parent form closes before the UC was released
        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            LogInfoEvent("ParentForm_FormClosing");
            // Only a control that was never released asks the DTM to close, so the close is not
            // requested twice after PrepareToRelease.
            if (!released)
            {
                LogInfoEvent("dtm.RequestApplicationClose(InvokeId)");
                dtm.RequestApplicationClose(invokeId);  // Let the dtm know this control is destroying itself
            }
        }

        // !!!! Debugging Log File Functions !!!!

        //Log a string
        private void LogString(String parm, String value)
        {
            LogCentral.LogString(logClassName, logInstanceName, parm, value);
        }

        //Log an XML string
        private void LogXML(String heading, string xmlString)
        {
            LogCentral.LogXML(logClassName, logInstanceName, heading, xmlString);
        }

        //Log an Information Message.
        private void LogInfoEvent(String message)
        {
            LogCentral.LogInfoEvent(logClassName, logInstanceName, message);
        }

        //Log an Error Message.
        private void LogErrorEvent(String message)
        {
            LogCentral.LogErrorEvent(logClassName, logInstanceName, message);
        }

        //Log a Warning Message.
        private void LogWarningEvent(String message)
        {
            LogCentral.LogWarningEvent(logClassName, logInstanceName, message);
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            PeriodicRefresh();
        }
    }
}
