using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Jigfdt.Fdt100;
using System.Drawing;
using DTMBase.Interfaces;
using DTMBase.HARTObjects;
using DTMUtilities;        

namespace DTMBase
{            
    /// <summary>
    /// The Guid and ProgId give the control a fixed COM identity that a COM host can create it by.
    /// ClassInterfaceType.None exposes only the implemented interfaces to COM, not a generated
    /// class interface.
    /// </summary>
    [Guid("2FF90A70-8016-46ED-BA6B-9895A061BCF2")]
    [ProgId("Sydenex.HARTObserveUC")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class HARTObserveUC : UserControl, IDtmActiveXControl, IAPActiveXFunctions
    {
        string logClassName;                        // The name of the UserControl class used when logging messages              
        string logInstanceName;                     // The name of this instance of the UserControl class used when logging messages
        
        DTM dtm;                                    // DTM Class structure          
        IDtm iDtm;                                  // DTM interface pointer back to the Master DTM Object
        bool released;                              // Set if the controlled subcomponents do not need to be released.                                              
        string invokeId;                            // Localised invokid of this DTM
        /// <summary>
        /// Last lock state passed to UpdateDataSetLockStatus. It is used only there, together with
        /// the administrator flag, to decide whether editing is allowed.
        /// </summary>
        bool localLockedStatus;
        /// <summary>
        /// Starts at 1 in the constructor and is overwritten from the device configuration each
        /// time BuildTreeMenu runs. It sets how many channel nodes exist, not how many channels can
        /// be read.
        /// </summary>
        int channelCount;
        /// <summary>
        /// Zero-based channel chosen in the tree. It indexes the cache arrays directly and is sent
        /// to the gateway as instance channel + 1.
        /// </summary>
        ushort selectedChannel;
        /// <summary>
        /// Function name taken from the selected node. RefreshFunctionPanel matches it against the
        /// four function names on every selection and every tick.
        /// </summary>
        string selectedFunction;
        /// <summary>
        /// Kept in a field so that all four Read methods address the same CIP class.
        /// </summary>
        ushort HartPointCIPObject;
        HartPointObjectGeneralStatus hartPointObjectGeneralStatus = null;
        /// <summary>
        /// Each slot holds the object decoded by the latest gateway read for that channel. The next
        /// read replaces the object rather than updating it.
        /// </summary>
        HartPointObjectDeviceInfo[] hartPointObjectDeviceInfo = null;
        HartPointObjectDeviceStatus[] hartPointObjectDeviceStatus = null;
        HartPointObjectProcessValue[] hartPointObjectProcessValue = null;
        HartPointObjectHartStats[] hartPointObjectHartStats = null;
    
        //----------------------------------------------------------------
        /// <summary>
        /// HARTObserveUC Constructor
        /// </summary>        
        public HARTObserveUC()
        {
            // This is the CIP class code of the gateway's HART object; every attribute read in
            // this control uses it.
            HartPointCIPObject = 0x040F;
            // InitializeComponent has to run first, because HideAllFunctionPanels and the position
            // settings below use the panels it creates.
            InitializeComponent();
            // Every log message carries this class name together with the instance name set below.
            logClassName = this.GetType().Name;
            // The time the control was created gives log messages a way to tell instances apart.
            logInstanceName = DateTime.Now.ToString();
            released = false;
            // The Load handler docks the control and hooks the parent form's closing, which can
            // only be done once the control has a parent.
            this.Load += new EventHandler(UserControl_Load);
            // Placeholder only; BuildTreeMenu replaces it with the configured channel count.
            channelCount = 1;            
            hartPointObjectGeneralStatus = new HartPointObjectGeneralStatus();
            // Four slots per attribute set the channel limit for reading: a channel count above
            // four still builds tree nodes, but those channels always show the failed icon.
            hartPointObjectDeviceInfo = new HartPointObjectDeviceInfo[4];
            hartPointObjectDeviceStatus = new HartPointObjectDeviceStatus[4];
            hartPointObjectProcessValue = new HartPointObjectProcessValue[4];
            hartPointObjectHartStats = new HartPointObjectHartStats[4];
            // Only the status array is filled here, because the status panel reads its cached
            // entry even after a failed read; the other arrays are only read after a successful
            // read fills their slot.
            hartPointObjectDeviceStatus[0] = new HartPointObjectDeviceStatus();
            hartPointObjectDeviceStatus[1] = new HartPointObjectDeviceStatus();
            hartPointObjectDeviceStatus[2] = new HartPointObjectDeviceStatus();
            hartPointObjectDeviceStatus[3] = new HartPointObjectDeviceStatus();

            // The panels start hidden and share one position, so that exactly one function panel
            // is shown at a time.
            HideAllFunctionPanels();
            // These positions override the separate designer locations of the four panels, so
            // moving a panel in the designer has no effect at run time.
            panelDeviceInfo.Left = 21;
            panelDeviceStatus.Left = 21;
            panelHARTStatistics.Left = 21;
            panelProcessVariables.Left = 21;
            panelDeviceInfo.Top = 52;
            panelDeviceStatus.Top = 52;
            panelHARTStatistics.Top = 52;
            panelProcessVariables.Top = 52;
        }
                

        //----------------------------------------------------------------
        // UITest function. This is only used for the UITEST harness.
        public void TestSetup()
        {
            // The image index comes from StatusImage, which has to match the order of the icons in
            // imageIcons.
            this.picStatusOverview.Image = imageIcons.Images[(int)StatusImage.StatusNone];
            // InitialSetup reads dtm straight away, so this only works once dtm has been set.
            // Passing true grants the edit permission without the lock and administrator checks
            // that Init applies.
            InitialSetup(true);
        }
        
        //----------------------------------------------------------------
        private void InitialSetup(bool allowEdits)
        {            
            LogInfoEvent("InitialSetup()");            
            // The header images and texts come from the DTM and its device configuration. They are
            // set once here and are not refreshed by the timer.
            this.picDevice.Image = dtm.DeviceImage;
            this.picVendor.Image = dtm.VendorLogo;
            this.lblDeviceName.Text = dtm.DTMDeviceConfig.LongName;
            this.lblDescription.Text = dtm.DTMDeviceConfig.Descriptor;

            // This needs dtm, so InitialSetup must not run before Init has set it.
            RefreshOnline();

            // The tree is rebuilt from the configured channel count before a node is selected
            // below.
            BuildTreeMenu();

            // The permission passed in is handed on unchanged: true from TestSetup, or the
            // combined lock-and-administrator result from Init.
            SetControlsEnable(allowEdits);
            // Selecting the first child of the first channel opens that channel's first function
            // panel. This needs at least one channel, otherwise Nodes[0] throws.
            treeNav.SelectedNode = treeNav.Nodes[0].Nodes[0];
            // Called directly because setting SelectedNode to the node that is already selected
            // does not raise AfterSelect.
            TreeMenuChange();      

            // The timer starts only after the tree and the first panel are set up, because each
            // tick refreshes the panel chosen by selectedChannel and selectedFunction.
            timerRefresh.Enabled = true;
        }
        
        //----------------------------------------------------------------
        private void TreeMenuChange()
        {
            // With nothing selected, the selection fields and the visible panel are left as they
            // were.
            if (treeNav.SelectedNode == null)
            {
                return;
            }

            // The node Name is the key given to Nodes.Add in AddMenuChannel, not the visible text,
            // so the parsing below depends on that key format.
            string key = treeNav.SelectedNode.Name;
            string[] elements = key.Split('_'); // 0-channel #, 1-function name
            LogInfoEvent("TreeMenuChange(): " + key);
            // Node names are "ChannelNN_Function", so "Channel03_Device Info" splits into channel
            // "03", parsed as 3, and the function name. A channel part that cannot be parsed falls
            // back to 0.
            selectedChannel = Utilities.StringHelper.ToUInt16(elements[0].Replace("Channel", "").Trim(), 0);
            // A name without '_' leaves elements with a single entry, and elements[1] then throws.
            // Every node must therefore come from AddMenuChannel.
            selectedFunction = elements[1].Trim();
            // Top-level channel nodes carry the channel function name and select no panel, so the
            // current panel is left as it is.
            if (string.IsNullOrEmpty(selectedFunction)
                || selectedFunction == HartPointDefinitionsStrings.ChannelFunctionName)
            {
                return;
            }

            // Logged after the channel-node check, so only function selections are recorded here.
            LogInfoEvent("TreeMenuChange(): " + selectedChannel.ToString() + "_" + selectedFunction);            
            // Each Refresh method sets the heading again in the same form.
            this.lblHeading.Text = "Channel_" + selectedChannel.ToString() + "_" + selectedFunction;            
            // All panels are hidden first because each Refresh method only makes its own panel
            // visible.
            HideAllFunctionPanels();
            // Reads the gateway immediately, so the new panel is filled without waiting for the
            // next tick.
            RefreshFunctionPanel();
        }
        

        //----------------------------------------------------------------
        private void RefreshFunctionPanel()
        {
            string functionName = selectedFunction;
            // Each case passes the zero-based channel to its Refresh method, and each of those
            // methods makes only its own panel visible.
            switch (functionName)
            {
                case HartPointDefinitionsStrings.DeviceInfoFunctionName:
                    RefreshDeviceInfo(selectedChannel);
                    break;

                case HartPointDefinitionsStrings.DeviceStatusFunctionName:
                    RefreshDeviceStatus(selectedChannel);
                    break;

                case HartPointDefinitionsStrings.ProcessVariablesFunctionName:
                    RefreshProcessVariables(selectedChannel);
                    break;

                case HartPointDefinitionsStrings.HARTStatisticsFunctionName:
                    RefreshHARTStatistics(selectedChannel);
                    break;

                // Reached while a channel node is selected, because TreeMenuChange stores the
                // channel function name before it returns. No attribute is read, and the panel
                // still shown keeps its last values.
                default:
                    break;
            }
        }

        //----------------------------------------------------------------
        private void PeriodicRefresh()
        {
            // The online status is refreshed first and then only the visible function panel, so
            // each 500 ms tick reads one attribute from the gateway.
            RefreshOnline();
            // The panels are not hidden here, because after a selection only the matching panel
            // was made visible.
            RefreshFunctionPanel();
        }

        //----------------------------------------------------------------
        private void RefreshDeviceInfo(ushort channel)
        {
            // Heading.
            this.lblHeading.Text = "Channel_" + selectedChannel.ToString() + "_" + HartPointDefinitionsStrings.DeviceInfoFunctionName;
            
            // Make this panel visible            
            this.panelDeviceInfo.Visible = true;

            // Read the attributes used in this view
            bool deviceInfoValid = false;                       
            // The length check runs first so that a channel beyond the cache fails without calling
            // the read.
            if (channel < this.hartPointObjectDeviceInfo.Length
                && this.ReadDeviceInfo(channel))
            {
                // Set only when the channel is inside the cache and both the gateway read and
                // Decode succeed.
                deviceInfoValid = true;
            }
                        
            // Set the Status Icon images and text.
            Image statusImage;
            // For channel 2 with a good read, the labels are filled from
            // hartPointObjectDeviceInfo[2], the slot that ReadDeviceInfo has just replaced.
            if (deviceInfoValid)
            {
                // The numeric manufacturer ID is turned into text through HartDefinitions. The
                // device type code below is shown as a plain number.
                this.lblDeviceInfoManufacturerID.Text = DTMBase.HARTObjects.HartDefinitions.ConvertHartManufacturerIDToText(hartPointObjectDeviceInfo[channel].ManufacturerID);
                this.lblDeviceInfoDeviceType.Text = hartPointObjectDeviceInfo[channel].ManufacturerDeviceTypeCode.ToString();
                this.lblDeviceInfoTag.Text = hartPointObjectDeviceInfo[channel].Tag;
                this.lblDeviceInfoDescription.Text = hartPointObjectDeviceInfo[channel].Descriptor;
                // One icon covers all four fields. On a failed read the fields keep their last
                // text and only the icons turn to failed.
                statusImage = imageIcons.Images[(int)StatusImage.StatusOk];
            }
            else
            {
                // A failed read leaves the four labels with the text from the last good read, or
                // with the designer's "..." if there was none.
                statusImage = imageIcons.Images[(int)StatusImage.StatusFailed];             
            }

            // Assigned after the branch, so the four icons always agree with the single read
            // result.
            this.picDeviceInfoManufacturerID.Image = statusImage;
            this.picDeviceInfoDeviceType.Image = statusImage;
            this.picDeviceInfoTag.Image = statusImage;          
            this.picDeviceInfoDescription.Image = statusImage;
        }

        //----------------------------------------------------------------
        private void RefreshProcessVariables(ushort channel)
        {
            // Heading.
            this.lblHeading.Text = "Channel_" + selectedChannel.ToString() + "_" + HartPointDefinitionsStrings.ProcessVariablesFunctionName;

            // Make this panel visible
            this.panelProcessVariables.Visible = true;

            //Read attributes used in this view            
            bool processInfoValid = false;
            // Same guard as the other panels: for channel 4 or above the length check is false,
            // and ReadDeviceProcessValue is never called.
            if (channel < this.hartPointObjectProcessValue.Length
                && this.ReadDeviceProcessValue(channel))
            {
                processInfoValid = true;
            }

            // Set the Status Icon images and text.
            Image statusImage;
            if (processInfoValid)
            {                
                // The "0.000" format shows three decimals, so 4.1234 is shown as 4.123.
                this.lblProcessVariableRawCurrent.Text = hartPointObjectProcessValue[channel].RawCurrent.ToString("0.000");
                // Every value, negatives included, uses the same three-decimal format, so -0.5 is
                // shown as -0.500.
                this.lblProcessVariableScaledValue.Text = hartPointObjectProcessValue[channel].ScaledValue.ToString("0.000");
                this.lblProcessVariableDigitalCurrent.Text = hartPointObjectProcessValue[channel].DigitalCurrent.ToString("0.000");
                this.lblProcessVariablePV.Text = hartPointObjectProcessValue[channel].PV.ToString("0.000");
                this.lblProcessVariableSV.Text = hartPointObjectProcessValue[channel].SV.ToString("0.000");
                this.lblProcessVariableTV.Text = hartPointObjectProcessValue[channel].TV.ToString("0.000");
                this.lblProcessVariableFV.Text = hartPointObjectProcessValue[channel].FV.ToString("0.000");

                // Unit codes are mapped to text through HartDefinitions; the text for any given
                // code is kept there.
                this.lblProcessVariablePVUnit.Text = DTMBase.HARTObjects.HartDefinitions.ConvertHartUnitCodeToText(hartPointObjectProcessValue[channel].PVUnitsCode);
                this.lblProcessVariableSVUnit.Text = DTMBase.HARTObjects.HartDefinitions.ConvertHartUnitCodeToText(hartPointObjectProcessValue[channel].SVUnitsCode);
                this.lblProcessVariableTVUnit.Text = DTMBase.HARTObjects.HartDefinitions.ConvertHartUnitCodeToText(hartPointObjectProcessValue[channel].TVUnitsCode);
                this.lblProcessVariableFVUnit.Text = DTMBase.HARTObjects.HartDefinitions.ConvertHartUnitCodeToText(hartPointObjectProcessValue[channel].FVUnitsCode);


                statusImage = imageIcons.Images[(int)StatusImage.StatusOk];
            }
            else
            {
                // On failure the values and units keep their previous text, and only the seven
                // icons change.
                statusImage = imageIcons.Images[(int)StatusImage.StatusFailed];
            }

            // One image serves all seven icons, because every value comes from the one attribute
            // read.
            this.picProcessVariableRawCurrent.Image = statusImage;
            this.picProcessVariableScaledValue.Image = statusImage;
            this.picProcessVariableDigitalCurrent.Image = statusImage;
            this.picProcessVariablePV.Image = statusImage;
            this.picProcessVariableSV.Image = statusImage;
            this.picProcessVariableTV.Image = statusImage;
            this.picProcessVariableFV.Image = statusImage;
                      
        }

        //----------------------------------------------------------------
        private void RefreshHARTStatistics(ushort channel)
        {
            // Heading.
            this.lblHeading.Text = "Channel_" + selectedChannel.ToString() + "_" + HartPointDefinitionsStrings.HARTStatisticsFunctionName;

            // Make this panel visible
            this.panelHARTStatistics.Visible = true;

            //Read attributes used in this view       
            bool statsValid = false;
            // Channels from 4 up stop at the length check and show the failed icon without any
            // read.
            if (channel < this.hartPointObjectHartStats.Length
                && this.ReadDeviceHartStats(channel))
            {
                statsValid = true;
            }

            // Set the Status Icon images and text.
            Image statusImage;
            if (statsValid)
            {
                // An empty format string gives the default formatting, the same as ToString().
                this.lblHARTStatsTxCount.Text = hartPointObjectHartStats[channel].HARTTxCount.ToString("") ;
                this.lblHARTStatsRxCount.Text = hartPointObjectHartStats[channel].HARTRxCount.ToString("");
                // When a read fails, the counters keep their last successful values, so the icons
                // rather than the numbers show whether the values are current.
                this.lblHARTStatsCommsErrors.Text = hartPointObjectHartStats[channel].CommunicationErrors.ToString("");
                this.lblHARTStatsTimeOutErrors.Text = hartPointObjectHartStats[channel].TimeOutErrors.ToString("");
                this.lblHARTStatsRelayTxCount.Text = hartPointObjectHartStats[channel].RelayMessageTxCount.ToString("");
                this.lblHARTStatsRelayRxCount.Text = hartPointObjectHartStats[channel].RelayMessageRxCount.ToString("");

                statusImage = imageIcons.Images[(int)StatusImage.StatusOk];
            }
            else
            {
                statusImage = imageIcons.Images[(int)StatusImage.StatusFailed];
            }


            // The six icons share the single read result.
            this.picHARTStatsTxCount.Image = statusImage;
            this.picHARTStatsRxCount.Image = statusImage;
            this.picHARTStatsCommsErrors.Image = statusImage;
            this.picHARTStatsTimeOutErrors.Image = statusImage;
            this.picHARTStatsRelayTxCount.Image = statusImage;
            this.picHARTStatsRelayRxCount.Image = statusImage;
        }

        //----------------------------------------------------------------
        private void RefreshDeviceStatus(ushort channel)
        {
            // Heading.
            this.lblHeading.Text = "Channel_" + selectedChannel.ToString() + "_" + HartPointDefinitionsStrings.DeviceStatusFunctionName;

            // Make this panel visible
            this.panelDeviceStatus.Visible = true;

            // Read the attributes used in this view       
            bool deviceStatusValid = false;
            // A failed read here leaves the cached status object unchanged, and the colouring
            // below then uses it.
            if (channel < this.hartPointObjectDeviceStatus.Length
                && this.ReadDeviceStatus(channel))
            {
                deviceStatusValid = true;
            }

            // The status boxes are coloured from the cached object even when the read failed, so
            // they keep showing the last values read, or the all-clear of the object made in the
            // constructor.
            if(channel < hartPointObjectDeviceStatus.Length && hartPointObjectDeviceStatus[channel] != null)
            {               
                // The arguments are the label to colour, the status bit, and whether the bit is
                // only a warning; passing false colours a set bit red.
                RefreshStatusBox(this.lblDSLoopOpen, hartPointObjectDeviceStatus[channel].LoopFault, false);
                RefreshStatusBox(this.lblDSCurrentUnderrange, hartPointObjectDeviceStatus[channel].CurrentUnderrange, false);
                RefreshStatusBox(this.lblDSCurrentOverrange, hartPointObjectDeviceStatus[channel].CurrentOverrange, false);
                RefreshStatusBox(this.lblDSLoopShorted, hartPointObjectDeviceStatus[channel].LoopShorted, false);
                // The warning flag is set for calibration busy, config changed and cold start, so
                // those show orange, not red.
                RefreshStatusBox(this.lblDSCalibrationBusy, hartPointObjectDeviceStatus[channel].CalibrationBusy, true);
                RefreshStatusBox(this.lblDSCalibrationFailed, hartPointObjectDeviceStatus[channel].CalibrationFailed, false);
                RefreshStatusBox(this.lblDSHartCommsFault, hartPointObjectDeviceStatus[channel].HartCommsFault, false);
                RefreshStatusBox(this.lblDSRelayMsgInhibit, hartPointObjectDeviceStatus[channel].RelayMessageInhibit, false);
                RefreshStatusBox(this.lblDSBurstModeActive, hartPointObjectDeviceStatus[channel].BurstModeActive, false);

                // The second group reads the nested HartStatus object of the same cached status
                // entry.
                RefreshStatusBox(this.lblDSParityError, hartPointObjectDeviceStatus[channel].HartStatus.ParityError, false);
                RefreshStatusBox(this.lblDSOverrunError, hartPointObjectDeviceStatus[channel].HartStatus.OverrunError, false);
                RefreshStatusBox(this.lblDSFramingError, hartPointObjectDeviceStatus[channel].HartStatus.FramingError, false);
                RefreshStatusBox(this.lblDSChecksumError, hartPointObjectDeviceStatus[channel].HartStatus.ChecksumError, false);
                RefreshStatusBox(this.lblDSRxBufferOverflow, hartPointObjectDeviceStatus[channel].HartStatus.RxBufferOverflow, false);
                RefreshStatusBox(this.lblDSDeviceMalfunction, hartPointObjectDeviceStatus[channel].HartStatus.DeviceMalfunction, false);
                RefreshStatusBox(this.lblDSConfigChanged, hartPointObjectDeviceStatus[channel].HartStatus.ConfigChanged, true);
                RefreshStatusBox(this.lblDSColdStart, hartPointObjectDeviceStatus[channel].HartStatus.ColdStart, true);
                RefreshStatusBox(this.lblDSOutputCurrentFixed, hartPointObjectDeviceStatus[channel].HartStatus.OutputCurrentFixed, false);
                RefreshStatusBox(this.lblDSAnalogOutputSaturated, hartPointObjectDeviceStatus[channel].HartStatus.AnalogOutputSaturated, false);
                RefreshStatusBox(this.lblDSVairableOutOfLimits, hartPointObjectDeviceStatus[channel].HartStatus.VariableOutOfLimits, false);
                RefreshStatusBox(this.lblDSPVOutOfLimits, hartPointObjectDeviceStatus[channel].HartStatus.PVOutOfLimits, false);
                // The command error is shown as text and is not coloured.
                this.lblDSCommandError.Text = hartPointObjectDeviceStatus[channel].HartStatus.CommandError;
            }
           
            // Set the Status Icon images and text.
            if (deviceStatusValid)
            {
                Image statusImage = imageIcons.Images[(int)StatusImage.StatusOk];
            }
            else
            {                
                Image statusImage = imageIcons.Images[(int)StatusImage.StatusFailed];
            }
        }

        //----------------------------------------------------------------
        private void HideAllFunctionPanels()
        {
            // Called before any panel is shown, both in the constructor and on every function
            // selection.
            this.panelDeviceInfo.Visible = false;
            this.panelDeviceStatus.Visible = false;
            this.panelHARTStatistics.Visible = false;
            this.panelProcessVariables.Visible = false;
        }

        //----------------------------------------------------------------
        // Colour a status label: red when set, orange when set and only a warning.
        private void RefreshStatusBox(Label label, bool state, bool warning)
        {
            // The label keeps the normal control colour when the bit is clear, so a bit that
            // clears on a later refresh is shown as cleared.
            if (state)
            {
                if (warning)
                {
                    label.BackColor = Color.Orange;
                }
                else
                {
                    label.BackColor = Color.Red;
                }
            }
            else
            {
                // SystemColors.Control differs from the designer's Window background, so a label
                // turns from the window colour to the control colour at its first refresh with a
                // clear bit.
                label.BackColor = SystemColors.Control;
            }
        }
        

        /////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds imageIcons and timerRefresh, both created with it in
            // InitializeComponent, so disposing it also disposes the timer and the icon list.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base call disposes the child controls.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code


        /// <summary>
        /// Container that owns the components created with it; Dispose releases them through it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Images are looked up by position, so the order of this list must match the StatusImage
        /// values used as indexes.
        /// </summary>
        private ImageList imageIcons;
        private PictureBox picVendor;
        private PictureBox picDevice;
        private Panel panel2;
        private PictureBox picStatusOverview;
        private Label label1;
        private Label label2;
        private Label lblDeviceName;
        private Label lblStatus;
        private Label lblDescription;
        private Panel panel1;
        private TableLayoutPanel tableLayoutPanel3;
        private Label label3;
        private TableLayoutPanel tableLayoutPanel2;
        private TreeView treeNav;
        private SplitContainer splitContainer1;
        private Panel pnlAppArea;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblHeading;
        private Panel panelDeviceInfo;
        private Label label4;
        private Label lblDeviceInfoDescription;
        private Label label11;
        private Label lblDeviceInfoTag;
        private Label label9;
        private Label lblDeviceInfoDeviceType;
        private Label label7;
        private Label lblDeviceInfoManufacturerID;
        private PictureBox picDeviceInfoDescription;
        private PictureBox picDeviceInfoTag;
        private PictureBox picDeviceInfoDeviceType;
        private PictureBox picDeviceInfoManufacturerID;
        private Panel panelProcessVariables;
        private Label lblProcessVariableFVUnit;
        private PictureBox picProcessVariableFV;
        private Label lblProcessVariableFV;
        private Label label30;
        private Label lblProcessVariableTVUnit;
        private PictureBox picProcessVariableTV;
        private Label lblProcessVariableTV;
        private Label label26;
        private Label lblProcessVariableSVUnit;
        private PictureBox picProcessVariableSV;
        private Label lblProcessVariableSV;
        private Label label22;
        private Label lblProcessVariablePVUnit;
        private Label label18;
        private Label label17;
        private Label label16;
        private PictureBox picProcessVariablePV;
        private PictureBox picProcessVariableDigitalCurrent;
        private PictureBox picProcessVariableScaledValue;
        private PictureBox picProcessVariableRawCurrent;
        private Label lblProcessVariablePV;
        private Label label6;
        private Label lblProcessVariableDigitalCurrent;
        private Label label10;
        private Label lblProcessVariableScaledValue;
        private Label label13;
        private Label lblProcessVariableRawCurrent;
        private Label label15;
        private Panel panelHARTStatistics;
        private PictureBox picHARTStatsRelayRxCount;
        private Label lblHARTStatsRelayRxCount;
        private Label label20;
        private PictureBox picHARTStatsRelayTxCount;
        private Label lblHARTStatsRelayTxCount;
        private Label label24;
        private PictureBox picHARTStatsTimeOutErrors;
        private PictureBox picHARTStatsCommsErrors;
        private PictureBox picHARTStatsRxCount;
        private PictureBox picHARTStatsTxCount;
        private Label lblHARTStatsTimeOutErrors;
        private Label label32;
        private Label lblHARTStatsCommsErrors;
        private Label label34;
        private Label lblHARTStatsRxCount;
        private Label label36;
        private Label lblHARTStatsTxCount;
        private Label label38;
        private Panel panelDeviceStatus;
        private GroupBox groupBox2;
        private Label label27;
        private Label lblDSCommandError;
        private Label lblDSPVOutOfLimits;
        private Label lblDSVairableOutOfLimits;
        private Label lblDSAnalogOutputSaturated;
        private Label lblDSOutputCurrentFixed;
        private Label lblDSColdStart;
        private Label lblDSConfigChanged;
        private Label lblDSDeviceMalfunction;
        private Label lblDSRxBufferOverflow;
        private Label lblDSChecksumError;
        private Label lblDSFramingError;
        private Label lblDSOverrunError;
        private Label lblDSParityError;
        private GroupBox groupBox1;
        private Label lblDSBurstModeActive;
        private Label lblDSLoopOpen;
        private Label lblDSCurrentUnderrange;
        private Label lblDSCurrentOverrange;
        private Label lblDSLoopShorted;
        private Label lblDSCalibrationBusy;
        private Label lblDSCalibrationFailed;
        private Label lblDSHartCommsFault;
        private Label lblDSRelayMsgInhibit;
        /// <summary>
        /// Created disabled with a 500 ms interval. InitialSetup enables it and PrepareToRelease
        /// disables it.
        /// </summary>
        private Timer timerRefresh;

        /// <summary>
        /// Designer-built layout: it creates every control, loads the icon strip from the
        /// resources, and wires treeNav.AfterSelect and the timer tick to the handlers in this
        /// class.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HARTObserveUC));
            this.imageIcons = new System.Windows.Forms.ImageList(this.components);
            this.picVendor = new System.Windows.Forms.PictureBox();
            this.picDevice = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.picStatusOverview = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblDeviceName = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.treeNav = new System.Windows.Forms.TreeView();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.pnlAppArea = new System.Windows.Forms.Panel();
            this.panelProcessVariables = new System.Windows.Forms.Panel();
            this.lblProcessVariableFVUnit = new System.Windows.Forms.Label();
            this.picProcessVariableFV = new System.Windows.Forms.PictureBox();
            this.lblProcessVariableFV = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.lblProcessVariableTVUnit = new System.Windows.Forms.Label();
            this.picProcessVariableTV = new System.Windows.Forms.PictureBox();
            this.lblProcessVariableTV = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.lblProcessVariableSVUnit = new System.Windows.Forms.Label();
            this.picProcessVariableSV = new System.Windows.Forms.PictureBox();
            this.lblProcessVariableSV = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.lblProcessVariablePVUnit = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.picProcessVariablePV = new System.Windows.Forms.PictureBox();
            this.picProcessVariableDigitalCurrent = new System.Windows.Forms.PictureBox();
            this.picProcessVariableScaledValue = new System.Windows.Forms.PictureBox();
            this.picProcessVariableRawCurrent = new System.Windows.Forms.PictureBox();
            this.lblProcessVariablePV = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblProcessVariableDigitalCurrent = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.lblProcessVariableScaledValue = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.lblProcessVariableRawCurrent = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.panelDeviceStatus = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label27 = new System.Windows.Forms.Label();
            this.lblDSCommandError = new System.Windows.Forms.Label();
            this.lblDSPVOutOfLimits = new System.Windows.Forms.Label();
            this.lblDSVairableOutOfLimits = new System.Windows.Forms.Label();
            this.lblDSAnalogOutputSaturated = new System.Windows.Forms.Label();
            this.lblDSOutputCurrentFixed = new System.Windows.Forms.Label();
            this.lblDSColdStart = new System.Windows.Forms.Label();
            this.lblDSConfigChanged = new System.Windows.Forms.Label();
            this.lblDSDeviceMalfunction = new System.Windows.Forms.Label();
            this.lblDSRxBufferOverflow = new System.Windows.Forms.Label();
            this.lblDSChecksumError = new System.Windows.Forms.Label();
            this.lblDSFramingError = new System.Windows.Forms.Label();
            this.lblDSOverrunError = new System.Windows.Forms.Label();
            this.lblDSParityError = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblDSBurstModeActive = new System.Windows.Forms.Label();
            this.lblDSLoopOpen = new System.Windows.Forms.Label();
            this.lblDSCurrentUnderrange = new System.Windows.Forms.Label();
            this.lblDSCurrentOverrange = new System.Windows.Forms.Label();
            this.lblDSLoopShorted = new System.Windows.Forms.Label();
            this.lblDSCalibrationBusy = new System.Windows.Forms.Label();
            this.lblDSCalibrationFailed = new System.Windows.Forms.Label();
            this.lblDSHartCommsFault = new System.Windows.Forms.Label();
            this.lblDSRelayMsgInhibit = new System.Windows.Forms.Label();
            this.panelHARTStatistics = new System.Windows.Forms.Panel();
            this.picHARTStatsRelayRxCount = new System.Windows.Forms.PictureBox();
            this.lblHARTStatsRelayRxCount = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.picHARTStatsRelayTxCount = new System.Windows.Forms.PictureBox();
            this.lblHARTStatsRelayTxCount = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.picHARTStatsTimeOutErrors = new System.Windows.Forms.PictureBox();
            this.picHARTStatsCommsErrors = new System.Windows.Forms.PictureBox();
            this.picHARTStatsRxCount = new System.Windows.Forms.PictureBox();
            this.picHARTStatsTxCount = new System.Windows.Forms.PictureBox();
            this.lblHARTStatsTimeOutErrors = new System.Windows.Forms.Label();
            this.label32 = new System.Windows.Forms.Label();
            this.lblHARTStatsCommsErrors = new System.Windows.Forms.Label();
            this.label34 = new System.Windows.Forms.Label();
            this.lblHARTStatsRxCount = new System.Windows.Forms.Label();
            this.label36 = new System.Windows.Forms.Label();
            this.lblHARTStatsTxCount = new System.Windows.Forms.Label();
            this.label38 = new System.Windows.Forms.Label();
            this.panelDeviceInfo = new System.Windows.Forms.Panel();
            this.picDeviceInfoDescription = new System.Windows.Forms.PictureBox();
            this.picDeviceInfoTag = new System.Windows.Forms.PictureBox();
            this.picDeviceInfoDeviceType = new System.Windows.Forms.PictureBox();
            this.picDeviceInfoManufacturerID = new System.Windows.Forms.PictureBox();
            this.lblDeviceInfoDescription = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.lblDeviceInfoTag = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.lblDeviceInfoDeviceType = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblDeviceInfoManufacturerID = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblHeading = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.picVendor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDevice)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picStatusOverview)).BeginInit();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.pnlAppArea.SuspendLayout();
            this.panelProcessVariables.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessVariableFV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessVariableTV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessVariableSV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessVariablePV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessVariableDigitalCurrent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessVariableScaledValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessVariableRawCurrent)).BeginInit();
            this.panelDeviceStatus.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panelHARTStatistics.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsRelayRxCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsRelayTxCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsTimeOutErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsCommsErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsRxCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsTxCount)).BeginInit();
            this.panelDeviceInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picDeviceInfoDescription)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDeviceInfoTag)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDeviceInfoDeviceType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDeviceInfoManufacturerID)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageIcons
            // 
            this.imageIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageIcons.ImageStream")));
            this.imageIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageIcons.Images.SetKeyName(0, "okIcon.ico");
            this.imageIcons.Images.SetKeyName(1, "stopIcon.ico");
            this.imageIcons.Images.SetKeyName(2, "mini_icoup.gif");
            this.imageIcons.Images.SetKeyName(3, "mini_icodown.gif");
            this.imageIcons.Images.SetKeyName(4, "Untitled-5.bmp");
            // 
            // picVendor
            // 
            this.picVendor.BackColor = System.Drawing.SystemColors.Control;
            this.picVendor.Location = new System.Drawing.Point(2, 20);
            this.picVendor.Margin = new System.Windows.Forms.Padding(8, 6, 8, 6);
            this.picVendor.MinimumSize = new System.Drawing.Size(179, 79);
            this.picVendor.Name = "picVendor";
            this.picVendor.Size = new System.Drawing.Size(179, 88);
            this.picVendor.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picVendor.TabIndex = 2;
            this.picVendor.TabStop = false;
            // 
            // picDevice
            // 
            this.picDevice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picDevice.Location = new System.Drawing.Point(8, 6);
            this.picDevice.Margin = new System.Windows.Forms.Padding(8, 6, 8, 6);
            this.picDevice.MinimumSize = new System.Drawing.Size(125, 116);
            this.picDevice.Name = "picDevice";
            this.picDevice.Size = new System.Drawing.Size(125, 116);
            this.picDevice.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picDevice.TabIndex = 1;
            this.picDevice.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.picVendor);
            this.panel2.Location = new System.Drawing.Point(836, 4);
            this.panel2.Margin = new System.Windows.Forms.Padding(4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(184, 120);
            this.panel2.TabIndex = 2;
            // 
            // picStatusOverview
            // 
            this.picStatusOverview.BackColor = System.Drawing.SystemColors.Control;
            this.picStatusOverview.Location = new System.Drawing.Point(4, 4);
            this.picStatusOverview.Margin = new System.Windows.Forms.Padding(4);
            this.picStatusOverview.Name = "picStatusOverview";
            this.picStatusOverview.Size = new System.Drawing.Size(25, 22);
            this.picStatusOverview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picStatusOverview.TabIndex = 5;
            this.picStatusOverview.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 4);
            this.label1.Margin = new System.Windows.Forms.Padding(4);
            this.label1.MinimumSize = new System.Drawing.Size(100, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Device Name:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 48);
            this.label2.Margin = new System.Windows.Forms.Padding(4);
            this.label2.MinimumSize = new System.Drawing.Size(84, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(84, 17);
            this.label2.TabIndex = 1;
            this.label2.Text = "Description:";
            // 
            // lblDeviceName
            // 
            this.lblDeviceName.AutoEllipsis = true;
            this.lblDeviceName.AutoSize = true;
            this.lblDeviceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDeviceName.Location = new System.Drawing.Point(112, 4);
            this.lblDeviceName.Margin = new System.Windows.Forms.Padding(4);
            this.lblDeviceName.Name = "lblDeviceName";
            this.lblDeviceName.Size = new System.Drawing.Size(81, 17);
            this.lblDeviceName.TabIndex = 2;
            this.lblDeviceName.Text = "Unknown_01";
            this.lblDeviceName.UseMnemonic = false;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(32, 6);
            this.lblStatus.Margin = new System.Windows.Forms.Padding(4, 4, 4, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(16, 17);
            this.lblStatus.TabIndex = 6;
            this.lblStatus.Text = "...";
            // 
            // lblDescription
            // 
            this.lblDescription.AutoEllipsis = true;
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(112, 48);
            this.lblDescription.Margin = new System.Windows.Forms.Padding(4);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(48, 17);
            this.lblDescription.TabIndex = 3;
            this.lblDescription.Text = "Unused";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.lblStatus);
            this.panel1.Controls.Add(this.picStatusOverview);
            this.panel1.Location = new System.Drawing.Point(108, 88);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(268, 34);
            this.panel1.TabIndex = 5;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.BackColor = System.Drawing.SystemColors.Control;
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 108F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.lblDeviceName, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.lblDescription, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.panel1, 1, 2);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(141, 2);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(2);
            this.tableLayoutPanel3.MinimumSize = new System.Drawing.Size(219, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 3;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 44F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 44F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(689, 124);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(4, 92);
            this.label3.Margin = new System.Windows.Forms.Padding(4);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 17);
            this.label3.TabIndex = 4;
            this.label3.Text = "Status:";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.BackColor = System.Drawing.SystemColors.Control;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 139F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 192F));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.picDevice, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel2, 2, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 18);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.MinimumSize = new System.Drawing.Size(0, 128);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 128F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(1024, 128);
            this.tableLayoutPanel2.TabIndex = 2;
            // 
            // treeNav
            // 
            this.treeNav.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeNav.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeNav.HideSelection = false;
            this.treeNav.Location = new System.Drawing.Point(0, 0);
            this.treeNav.Margin = new System.Windows.Forms.Padding(4);
            this.treeNav.Name = "treeNav";
            this.treeNav.Size = new System.Drawing.Size(283, 476);
            this.treeNav.TabIndex = 0;
            this.treeNav.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeNav_AfterSelect);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Location = new System.Drawing.Point(4, 150);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(4);
            this.splitContainer1.MinimumSize = new System.Drawing.Size(0, 138);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeNav);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Panel2.Controls.Add(this.pnlAppArea);
            this.splitContainer1.Size = new System.Drawing.Size(1016, 480);
            this.splitContainer1.SplitterDistance = 287;
            this.splitContainer1.SplitterWidth = 2;
            this.splitContainer1.TabIndex = 1;
            // 
            // pnlAppArea
            // 
            this.pnlAppArea.AutoScroll = true;
            this.pnlAppArea.BackColor = System.Drawing.SystemColors.Control;
            this.pnlAppArea.Controls.Add(this.panelProcessVariables);
            this.pnlAppArea.Controls.Add(this.panelDeviceStatus);
            this.pnlAppArea.Controls.Add(this.panelHARTStatistics);
            this.pnlAppArea.Controls.Add(this.panelDeviceInfo);
            this.pnlAppArea.Controls.Add(this.lblHeading);
            this.pnlAppArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlAppArea.Location = new System.Drawing.Point(0, 0);
            this.pnlAppArea.Margin = new System.Windows.Forms.Padding(4);
            this.pnlAppArea.Name = "pnlAppArea";
            this.pnlAppArea.Size = new System.Drawing.Size(723, 476);
            this.pnlAppArea.TabIndex = 0;
            // 
            // panelProcessVariables
            // 
            this.panelProcessVariables.Controls.Add(this.lblProcessVariableFVUnit);
            this.panelProcessVariables.Controls.Add(this.picProcessVariableFV);
            this.panelProcessVariables.Controls.Add(this.lblProcessVariableFV);
            this.panelProcessVariables.Controls.Add(this.label30);
            this.panelProcessVariables.Controls.Add(this.lblProcessVariableTVUnit);
            this.panelProcessVariables.Controls.Add(this.picProcessVariableTV);
            this.panelProcessVariables.Controls.Add(this.lblProcessVariableTV);
            this.panelProcessVariables.Controls.Add(this.label26);
            this.panelProcessVariables.Controls.Add(this.lblProcessVariableSVUnit);
            this.panelProcessVariables.Controls.Add(this.picProcessVariableSV);
            this.panelProcessVariables.Controls.Add(this.lblProcessVariableSV);
            this.panelProcessVariables.Controls.Add(this.label22);
            this.panelProcessVariables.Controls.Add(this.lblProcessVariablePVUnit);
            this.panelProcessVariables.Controls.Add(this.label18);
            this.panelProcessVariables.Controls.Add(this.label17);
            this.panelProcessVariables.Controls.Add(this.label16);
            this.panelProcessVariables.Controls.Add(this.picProcessVariablePV);
            this.panelProcessVariables.Controls.Add(this.picProcessVariableDigitalCurrent);
            this.panelProcessVariables.Controls.Add(this.picProcessVariableScaledValue);
            this.panelProcessVariables.Controls.Add(this.picProcessVariableRawCurrent);
            this.panelProcessVariables.Controls.Add(this.lblProcessVariablePV);
            this.panelProcessVariables.Controls.Add(this.label6);
            this.panelProcessVariables.Controls.Add(this.lblProcessVariableDigitalCurrent);
            this.panelProcessVariables.Controls.Add(this.label10);
            this.panelProcessVariables.Controls.Add(this.lblProcessVariableScaledValue);
            this.panelProcessVariables.Controls.Add(this.label13);
            this.panelProcessVariables.Controls.Add(this.lblProcessVariableRawCurrent);
            this.panelProcessVariables.Controls.Add(this.label15);
            this.panelProcessVariables.Location = new System.Drawing.Point(561, 52);
            this.panelProcessVariables.Name = "panelProcessVariables";
            this.panelProcessVariables.Size = new System.Drawing.Size(414, 306);
            this.panelProcessVariables.TabIndex = 12;
            // 
            // lblProcessVariableFVUnit
            // 
            this.lblProcessVariableFVUnit.AutoSize = true;
            this.lblProcessVariableFVUnit.Location = new System.Drawing.Point(306, 257);
            this.lblProcessVariableFVUnit.Name = "lblProcessVariableFVUnit";
            this.lblProcessVariableFVUnit.Size = new System.Drawing.Size(16, 17);
            this.lblProcessVariableFVUnit.TabIndex = 30;
            this.lblProcessVariableFVUnit.Text = "...";
            // 
            // picProcessVariableFV
            // 
            this.picProcessVariableFV.BackColor = System.Drawing.SystemColors.Control;
            this.picProcessVariableFV.Location = new System.Drawing.Point(139, 256);
            this.picProcessVariableFV.Margin = new System.Windows.Forms.Padding(4);
            this.picProcessVariableFV.Name = "picProcessVariableFV";
            this.picProcessVariableFV.Size = new System.Drawing.Size(25, 22);
            this.picProcessVariableFV.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picProcessVariableFV.TabIndex = 29;
            this.picProcessVariableFV.TabStop = false;
            // 
            // lblProcessVariableFV
            // 
            this.lblProcessVariableFV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblProcessVariableFV.Location = new System.Drawing.Point(188, 256);
            this.lblProcessVariableFV.Name = "lblProcessVariableFV";
            this.lblProcessVariableFV.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblProcessVariableFV.Size = new System.Drawing.Size(112, 22);
            this.lblProcessVariableFV.TabIndex = 28;
            this.lblProcessVariableFV.Text = "...";
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(1, 259);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(25, 17);
            this.label30.TabIndex = 27;
            this.label30.Text = "FV:";
            // 
            // lblProcessVariableTVUnit
            // 
            this.lblProcessVariableTVUnit.AutoSize = true;
            this.lblProcessVariableTVUnit.Location = new System.Drawing.Point(306, 214);
            this.lblProcessVariableTVUnit.Name = "lblProcessVariableTVUnit";
            this.lblProcessVariableTVUnit.Size = new System.Drawing.Size(16, 17);
            this.lblProcessVariableTVUnit.TabIndex = 25;
            this.lblProcessVariableTVUnit.Text = "...";
            // 
            // picProcessVariableTV
            // 
            this.picProcessVariableTV.BackColor = System.Drawing.SystemColors.Control;
            this.picProcessVariableTV.Location = new System.Drawing.Point(139, 213);
            this.picProcessVariableTV.Margin = new System.Windows.Forms.Padding(4);
            this.picProcessVariableTV.Name = "picProcessVariableTV";
            this.picProcessVariableTV.Size = new System.Drawing.Size(25, 22);
            this.picProcessVariableTV.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picProcessVariableTV.TabIndex = 24;
            this.picProcessVariableTV.TabStop = false;
            // 
            // lblProcessVariableTV
            // 
            this.lblProcessVariableTV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblProcessVariableTV.Location = new System.Drawing.Point(188, 213);
            this.lblProcessVariableTV.Name = "lblProcessVariableTV";
            this.lblProcessVariableTV.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblProcessVariableTV.Size = new System.Drawing.Size(112, 22);
            this.lblProcessVariableTV.TabIndex = 23;
            this.lblProcessVariableTV.Text = "...";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(1, 216);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(26, 17);
            this.label26.TabIndex = 22;
            this.label26.Text = "TV:";
            // 
            // lblProcessVariableSVUnit
            // 
            this.lblProcessVariableSVUnit.AutoSize = true;
            this.lblProcessVariableSVUnit.Location = new System.Drawing.Point(306, 172);
            this.lblProcessVariableSVUnit.Name = "lblProcessVariableSVUnit";
            this.lblProcessVariableSVUnit.Size = new System.Drawing.Size(16, 17);
            this.lblProcessVariableSVUnit.TabIndex = 20;
            this.lblProcessVariableSVUnit.Text = "...";
            // 
            // picProcessVariableSV
            // 
            this.picProcessVariableSV.BackColor = System.Drawing.SystemColors.Control;
            this.picProcessVariableSV.Location = new System.Drawing.Point(139, 171);
            this.picProcessVariableSV.Margin = new System.Windows.Forms.Padding(4);
            this.picProcessVariableSV.Name = "picProcessVariableSV";
            this.picProcessVariableSV.Size = new System.Drawing.Size(25, 22);
            this.picProcessVariableSV.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picProcessVariableSV.TabIndex = 19;
            this.picProcessVariableSV.TabStop = false;
            // 
            // lblProcessVariableSV
            // 
            this.lblProcessVariableSV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblProcessVariableSV.Location = new System.Drawing.Point(188, 171);
            this.lblProcessVariableSV.Name = "lblProcessVariableSV";
            this.lblProcessVariableSV.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblProcessVariableSV.Size = new System.Drawing.Size(112, 22);
            this.lblProcessVariableSV.TabIndex = 18;
            this.lblProcessVariableSV.Text = "...";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(1, 174);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(26, 17);
            this.label22.TabIndex = 17;
            this.label22.Text = "SV:";
            // 
            // lblProcessVariablePVUnit
            // 
            this.lblProcessVariablePVUnit.AutoSize = true;
            this.lblProcessVariablePVUnit.Location = new System.Drawing.Point(306, 130);
            this.lblProcessVariablePVUnit.Name = "lblProcessVariablePVUnit";
            this.lblProcessVariablePVUnit.Size = new System.Drawing.Size(16, 17);
            this.lblProcessVariablePVUnit.TabIndex = 15;
            this.lblProcessVariablePVUnit.Text = "...";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(306, 90);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(28, 17);
            this.label18.TabIndex = 14;
            this.label18.Text = "Unit:";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(306, 48);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(28, 17);
            this.label17.TabIndex = 13;
            this.label17.Text = "Unit:";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(306, 6);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(28, 17);
            this.label16.TabIndex = 12;
            this.label16.Text = "Unit:";
            // 
            // picProcessVariablePV
            // 
            this.picProcessVariablePV.BackColor = System.Drawing.SystemColors.Control;
            this.picProcessVariablePV.Location = new System.Drawing.Point(139, 129);
            this.picProcessVariablePV.Margin = new System.Windows.Forms.Padding(4);
            this.picProcessVariablePV.Name = "picProcessVariablePV";
            this.picProcessVariablePV.Size = new System.Drawing.Size(25, 22);
            this.picProcessVariablePV.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picProcessVariablePV.TabIndex = 11;
            this.picProcessVariablePV.TabStop = false;
            // 
            // picProcessVariableDigitalCurrent
            // 
            this.picProcessVariableDigitalCurrent.BackColor = System.Drawing.SystemColors.Control;
            this.picProcessVariableDigitalCurrent.Location = new System.Drawing.Point(139, 87);
            this.picProcessVariableDigitalCurrent.Margin = new System.Windows.Forms.Padding(4);
            this.picProcessVariableDigitalCurrent.Name = "picProcessVariableDigitalCurrent";
            this.picProcessVariableDigitalCurrent.Size = new System.Drawing.Size(25, 22);
            this.picProcessVariableDigitalCurrent.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picProcessVariableDigitalCurrent.TabIndex = 10;
            this.picProcessVariableDigitalCurrent.TabStop = false;
            // 
            // picProcessVariableScaledValue
            // 
            this.picProcessVariableScaledValue.BackColor = System.Drawing.SystemColors.Control;
            this.picProcessVariableScaledValue.Location = new System.Drawing.Point(139, 45);
            this.picProcessVariableScaledValue.Margin = new System.Windows.Forms.Padding(4);
            this.picProcessVariableScaledValue.Name = "picProcessVariableScaledValue";
            this.picProcessVariableScaledValue.Size = new System.Drawing.Size(25, 22);
            this.picProcessVariableScaledValue.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picProcessVariableScaledValue.TabIndex = 9;
            this.picProcessVariableScaledValue.TabStop = false;
            // 
            // picProcessVariableRawCurrent
            // 
            this.picProcessVariableRawCurrent.BackColor = System.Drawing.SystemColors.Control;
            this.picProcessVariableRawCurrent.Location = new System.Drawing.Point(139, 3);
            this.picProcessVariableRawCurrent.Margin = new System.Windows.Forms.Padding(4);
            this.picProcessVariableRawCurrent.Name = "picProcessVariableRawCurrent";
            this.picProcessVariableRawCurrent.Size = new System.Drawing.Size(25, 22);
            this.picProcessVariableRawCurrent.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picProcessVariableRawCurrent.TabIndex = 8;
            this.picProcessVariableRawCurrent.TabStop = false;
            // 
            // lblProcessVariablePV
            // 
            this.lblProcessVariablePV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblProcessVariablePV.Location = new System.Drawing.Point(188, 129);
            this.lblProcessVariablePV.Name = "lblProcessVariablePV";
            this.lblProcessVariablePV.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblProcessVariablePV.Size = new System.Drawing.Size(112, 22);
            this.lblProcessVariablePV.TabIndex = 7;
            this.lblProcessVariablePV.Text = "...";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(1, 132);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(26, 17);
            this.label6.TabIndex = 6;
            this.label6.Text = "PV:";
            // 
            // lblProcessVariableDigitalCurrent
            // 
            this.lblProcessVariableDigitalCurrent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblProcessVariableDigitalCurrent.Location = new System.Drawing.Point(188, 87);
            this.lblProcessVariableDigitalCurrent.Name = "lblProcessVariableDigitalCurrent";
            this.lblProcessVariableDigitalCurrent.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblProcessVariableDigitalCurrent.Size = new System.Drawing.Size(112, 22);
            this.lblProcessVariableDigitalCurrent.TabIndex = 5;
            this.lblProcessVariableDigitalCurrent.Text = "...";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(1, 90);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(98, 17);
            this.label10.TabIndex = 4;
            this.label10.Text = "Digital current:";
            // 
            // lblProcessVariableScaledValue
            // 
            this.lblProcessVariableScaledValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblProcessVariableScaledValue.Location = new System.Drawing.Point(188, 45);
            this.lblProcessVariableScaledValue.Name = "lblProcessVariableScaledValue";
            this.lblProcessVariableScaledValue.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblProcessVariableScaledValue.Size = new System.Drawing.Size(112, 22);
            this.lblProcessVariableScaledValue.TabIndex = 3;
            this.lblProcessVariableScaledValue.Text = "...";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(1, 48);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(91, 17);
            this.label13.TabIndex = 2;
            this.label13.Text = "Scaled value:";
            // 
            // lblProcessVariableRawCurrent
            // 
            this.lblProcessVariableRawCurrent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblProcessVariableRawCurrent.Location = new System.Drawing.Point(188, 3);
            this.lblProcessVariableRawCurrent.Name = "lblProcessVariableRawCurrent";
            this.lblProcessVariableRawCurrent.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblProcessVariableRawCurrent.Size = new System.Drawing.Size(112, 22);
            this.lblProcessVariableRawCurrent.TabIndex = 1;
            this.lblProcessVariableRawCurrent.Text = "...";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(1, 6);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(86, 17);
            this.label15.TabIndex = 0;
            this.label15.Text = "Raw current:";
            // 
            // panelDeviceStatus
            // 
            this.panelDeviceStatus.Controls.Add(this.groupBox2);
            this.panelDeviceStatus.Controls.Add(this.groupBox1);
            this.panelDeviceStatus.Location = new System.Drawing.Point(528, 268);
            this.panelDeviceStatus.Name = "panelDeviceStatus";
            this.panelDeviceStatus.Size = new System.Drawing.Size(749, 411);
            this.panelDeviceStatus.TabIndex = 14;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label27);
            this.groupBox2.Controls.Add(this.lblDSCommandError);
            this.groupBox2.Controls.Add(this.lblDSPVOutOfLimits);
            this.groupBox2.Controls.Add(this.lblDSVairableOutOfLimits);
            this.groupBox2.Controls.Add(this.lblDSAnalogOutputSaturated);
            this.groupBox2.Controls.Add(this.lblDSOutputCurrentFixed);
            this.groupBox2.Controls.Add(this.lblDSColdStart);
            this.groupBox2.Controls.Add(this.lblDSConfigChanged);
            this.groupBox2.Controls.Add(this.lblDSDeviceMalfunction);
            this.groupBox2.Controls.Add(this.lblDSRxBufferOverflow);
            this.groupBox2.Controls.Add(this.lblDSChecksumError);
            this.groupBox2.Controls.Add(this.lblDSFramingError);
            this.groupBox2.Controls.Add(this.lblDSOverrunError);
            this.groupBox2.Controls.Add(this.lblDSParityError);
            this.groupBox2.Location = new System.Drawing.Point(260, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(448, 353);
            this.groupBox2.TabIndex = 78;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "HART Status Bits";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(23, 247);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(107, 17);
            this.label27.TabIndex = 74;
            this.label27.Text = "Command error";
            // 
            // lblDSCommandError
            // 
            this.lblDSCommandError.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSCommandError.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSCommandError.ForeColor = System.Drawing.Color.Black;
            this.lblDSCommandError.Location = new System.Drawing.Point(26, 273);
            this.lblDSCommandError.Name = "lblDSCommandError";
            this.lblDSCommandError.Size = new System.Drawing.Size(393, 25);
            this.lblDSCommandError.TabIndex = 73;
            this.lblDSCommandError.Text = "...";
            this.lblDSCommandError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSPVOutOfLimits
            // 
            this.lblDSPVOutOfLimits.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSPVOutOfLimits.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSPVOutOfLimits.ForeColor = System.Drawing.Color.Black;
            this.lblDSPVOutOfLimits.Location = new System.Drawing.Point(231, 205);
            this.lblDSPVOutOfLimits.Name = "lblDSPVOutOfLimits";
            this.lblDSPVOutOfLimits.Size = new System.Drawing.Size(188, 25);
            this.lblDSPVOutOfLimits.TabIndex = 72;
            this.lblDSPVOutOfLimits.Text = "...";
            this.lblDSPVOutOfLimits.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSVairableOutOfLimits
            // 
            this.lblDSVairableOutOfLimits.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSVairableOutOfLimits.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSVairableOutOfLimits.ForeColor = System.Drawing.Color.Black;
            this.lblDSVairableOutOfLimits.Location = new System.Drawing.Point(231, 171);
            this.lblDSVairableOutOfLimits.Name = "lblDSVairableOutOfLimits";
            this.lblDSVairableOutOfLimits.Size = new System.Drawing.Size(188, 25);
            this.lblDSVairableOutOfLimits.TabIndex = 71;
            this.lblDSVairableOutOfLimits.Text = "...";
            this.lblDSVairableOutOfLimits.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSAnalogOutputSaturated
            // 
            this.lblDSAnalogOutputSaturated.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSAnalogOutputSaturated.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSAnalogOutputSaturated.ForeColor = System.Drawing.Color.Black;
            this.lblDSAnalogOutputSaturated.Location = new System.Drawing.Point(231, 137);
            this.lblDSAnalogOutputSaturated.Name = "lblDSAnalogOutputSaturated";
            this.lblDSAnalogOutputSaturated.Size = new System.Drawing.Size(188, 25);
            this.lblDSAnalogOutputSaturated.TabIndex = 70;
            this.lblDSAnalogOutputSaturated.Text = "...";
            this.lblDSAnalogOutputSaturated.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSOutputCurrentFixed
            // 
            this.lblDSOutputCurrentFixed.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSOutputCurrentFixed.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSOutputCurrentFixed.ForeColor = System.Drawing.Color.Black;
            this.lblDSOutputCurrentFixed.Location = new System.Drawing.Point(231, 103);
            this.lblDSOutputCurrentFixed.Name = "lblDSOutputCurrentFixed";
            this.lblDSOutputCurrentFixed.Size = new System.Drawing.Size(188, 25);
            this.lblDSOutputCurrentFixed.TabIndex = 69;
            this.lblDSOutputCurrentFixed.Text = "...";
            this.lblDSOutputCurrentFixed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSColdStart
            // 
            this.lblDSColdStart.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSColdStart.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSColdStart.ForeColor = System.Drawing.Color.Black;
            this.lblDSColdStart.Location = new System.Drawing.Point(231, 69);
            this.lblDSColdStart.Name = "lblDSColdStart";
            this.lblDSColdStart.Size = new System.Drawing.Size(188, 25);
            this.lblDSColdStart.TabIndex = 68;
            this.lblDSColdStart.Text = "...";
            this.lblDSColdStart.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSConfigChanged
            // 
            this.lblDSConfigChanged.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSConfigChanged.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSConfigChanged.ForeColor = System.Drawing.Color.Black;
            this.lblDSConfigChanged.Location = new System.Drawing.Point(231, 35);
            this.lblDSConfigChanged.Name = "lblDSConfigChanged";
            this.lblDSConfigChanged.Size = new System.Drawing.Size(188, 25);
            this.lblDSConfigChanged.TabIndex = 67;
            this.lblDSConfigChanged.Text = "...";
            this.lblDSConfigChanged.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSDeviceMalfunction
            // 
            this.lblDSDeviceMalfunction.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSDeviceMalfunction.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSDeviceMalfunction.ForeColor = System.Drawing.Color.Black;
            this.lblDSDeviceMalfunction.Location = new System.Drawing.Point(26, 205);
            this.lblDSDeviceMalfunction.Name = "lblDSDeviceMalfunction";
            this.lblDSDeviceMalfunction.Size = new System.Drawing.Size(188, 25);
            this.lblDSDeviceMalfunction.TabIndex = 66;
            this.lblDSDeviceMalfunction.Text = "...";
            this.lblDSDeviceMalfunction.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSRxBufferOverflow
            // 
            this.lblDSRxBufferOverflow.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSRxBufferOverflow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSRxBufferOverflow.ForeColor = System.Drawing.Color.Black;
            this.lblDSRxBufferOverflow.Location = new System.Drawing.Point(26, 171);
            this.lblDSRxBufferOverflow.Name = "lblDSRxBufferOverflow";
            this.lblDSRxBufferOverflow.Size = new System.Drawing.Size(188, 25);
            this.lblDSRxBufferOverflow.TabIndex = 62;
            this.lblDSRxBufferOverflow.Text = "...";
            this.lblDSRxBufferOverflow.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSChecksumError
            // 
            this.lblDSChecksumError.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSChecksumError.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSChecksumError.ForeColor = System.Drawing.Color.Black;
            this.lblDSChecksumError.Location = new System.Drawing.Point(26, 137);
            this.lblDSChecksumError.Name = "lblDSChecksumError";
            this.lblDSChecksumError.Size = new System.Drawing.Size(188, 25);
            this.lblDSChecksumError.TabIndex = 61;
            this.lblDSChecksumError.Text = "...";
            this.lblDSChecksumError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSFramingError
            // 
            this.lblDSFramingError.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSFramingError.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSFramingError.ForeColor = System.Drawing.Color.Black;
            this.lblDSFramingError.Location = new System.Drawing.Point(26, 103);
            this.lblDSFramingError.Name = "lblDSFramingError";
            this.lblDSFramingError.Size = new System.Drawing.Size(188, 25);
            this.lblDSFramingError.TabIndex = 60;
            this.lblDSFramingError.Text = "...";
            this.lblDSFramingError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSOverrunError
            // 
            this.lblDSOverrunError.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSOverrunError.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSOverrunError.ForeColor = System.Drawing.Color.Black;
            this.lblDSOverrunError.Location = new System.Drawing.Point(26, 69);
            this.lblDSOverrunError.Name = "lblDSOverrunError";
            this.lblDSOverrunError.Size = new System.Drawing.Size(188, 25);
            this.lblDSOverrunError.TabIndex = 59;
            this.lblDSOverrunError.Text = "...";
            this.lblDSOverrunError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSParityError
            // 
            this.lblDSParityError.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSParityError.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSParityError.ForeColor = System.Drawing.Color.Black;
            this.lblDSParityError.Location = new System.Drawing.Point(26, 35);
            this.lblDSParityError.Name = "lblDSParityError";
            this.lblDSParityError.Size = new System.Drawing.Size(188, 25);
            this.lblDSParityError.TabIndex = 58;
            this.lblDSParityError.Text = "...";
            this.lblDSParityError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblDSBurstModeActive);
            this.groupBox1.Controls.Add(this.lblDSLoopOpen);
            this.groupBox1.Controls.Add(this.lblDSCurrentUnderrange);
            this.groupBox1.Controls.Add(this.lblDSCurrentOverrange);
            this.groupBox1.Controls.Add(this.lblDSLoopShorted);
            this.groupBox1.Controls.Add(this.lblDSCalibrationBusy);
            this.groupBox1.Controls.Add(this.lblDSCalibrationFailed);
            this.groupBox1.Controls.Add(this.lblDSHartCommsFault);
            this.groupBox1.Controls.Add(this.lblDSRelayMsgInhibit);
            this.groupBox1.Location = new System.Drawing.Point(5, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(242, 353);
            this.groupBox1.TabIndex = 77;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Device Status Bits";
            // 
            // lblDSBurstModeActive
            // 
            this.lblDSBurstModeActive.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSBurstModeActive.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSBurstModeActive.ForeColor = System.Drawing.Color.Black;
            this.lblDSBurstModeActive.Location = new System.Drawing.Point(27, 307);
            this.lblDSBurstModeActive.Name = "lblDSBurstModeActive";
            this.lblDSBurstModeActive.Size = new System.Drawing.Size(188, 25);
            this.lblDSBurstModeActive.TabIndex = 57;
            this.lblDSBurstModeActive.Text = "...";
            this.lblDSBurstModeActive.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSLoopOpen
            // 
            this.lblDSLoopOpen.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSLoopOpen.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSLoopOpen.ForeColor = System.Drawing.Color.Black;
            this.lblDSLoopOpen.Location = new System.Drawing.Point(27, 35);
            this.lblDSLoopOpen.Name = "lblDSLoopOpen";
            this.lblDSLoopOpen.Size = new System.Drawing.Size(188, 25);
            this.lblDSLoopOpen.TabIndex = 49;
            this.lblDSLoopOpen.Text = "...";
            this.lblDSLoopOpen.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSCurrentUnderrange
            // 
            this.lblDSCurrentUnderrange.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSCurrentUnderrange.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSCurrentUnderrange.ForeColor = System.Drawing.Color.Black;
            this.lblDSCurrentUnderrange.Location = new System.Drawing.Point(27, 69);
            this.lblDSCurrentUnderrange.Name = "lblDSCurrentUnderrange";
            this.lblDSCurrentUnderrange.Size = new System.Drawing.Size(188, 25);
            this.lblDSCurrentUnderrange.TabIndex = 50;
            this.lblDSCurrentUnderrange.Text = "...";
            this.lblDSCurrentUnderrange.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSCurrentOverrange
            // 
            this.lblDSCurrentOverrange.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSCurrentOverrange.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSCurrentOverrange.ForeColor = System.Drawing.Color.Black;
            this.lblDSCurrentOverrange.Location = new System.Drawing.Point(27, 103);
            this.lblDSCurrentOverrange.Name = "lblDSCurrentOverrange";
            this.lblDSCurrentOverrange.Size = new System.Drawing.Size(188, 25);
            this.lblDSCurrentOverrange.TabIndex = 51;
            this.lblDSCurrentOverrange.Text = "...";
            this.lblDSCurrentOverrange.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSLoopShorted
            // 
            this.lblDSLoopShorted.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSLoopShorted.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSLoopShorted.ForeColor = System.Drawing.Color.Black;
            this.lblDSLoopShorted.Location = new System.Drawing.Point(27, 137);
            this.lblDSLoopShorted.Name = "lblDSLoopShorted";
            this.lblDSLoopShorted.Size = new System.Drawing.Size(188, 25);
            this.lblDSLoopShorted.TabIndex = 52;
            this.lblDSLoopShorted.Text = "...";
            this.lblDSLoopShorted.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSCalibrationBusy
            // 
            this.lblDSCalibrationBusy.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSCalibrationBusy.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSCalibrationBusy.ForeColor = System.Drawing.Color.Black;
            this.lblDSCalibrationBusy.Location = new System.Drawing.Point(27, 171);
            this.lblDSCalibrationBusy.Name = "lblDSCalibrationBusy";
            this.lblDSCalibrationBusy.Size = new System.Drawing.Size(188, 25);
            this.lblDSCalibrationBusy.TabIndex = 53;
            this.lblDSCalibrationBusy.Text = "...";
            this.lblDSCalibrationBusy.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSCalibrationFailed
            // 
            this.lblDSCalibrationFailed.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSCalibrationFailed.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSCalibrationFailed.ForeColor = System.Drawing.Color.Black;
            this.lblDSCalibrationFailed.Location = new System.Drawing.Point(27, 205);
            this.lblDSCalibrationFailed.Name = "lblDSCalibrationFailed";
            this.lblDSCalibrationFailed.Size = new System.Drawing.Size(188, 25);
            this.lblDSCalibrationFailed.TabIndex = 54;
            this.lblDSCalibrationFailed.Text = "...";
            this.lblDSCalibrationFailed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSHartCommsFault
            // 
            this.lblDSHartCommsFault.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSHartCommsFault.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSHartCommsFault.ForeColor = System.Drawing.Color.Black;
            this.lblDSHartCommsFault.Location = new System.Drawing.Point(27, 239);
            this.lblDSHartCommsFault.Name = "lblDSHartCommsFault";
            this.lblDSHartCommsFault.Size = new System.Drawing.Size(188, 25);
            this.lblDSHartCommsFault.TabIndex = 55;
            this.lblDSHartCommsFault.Text = "...";
            this.lblDSHartCommsFault.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblDSRelayMsgInhibit
            // 
            this.lblDSRelayMsgInhibit.BackColor = System.Drawing.SystemColors.Window;
            this.lblDSRelayMsgInhibit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDSRelayMsgInhibit.ForeColor = System.Drawing.Color.Black;
            this.lblDSRelayMsgInhibit.Location = new System.Drawing.Point(27, 273);
            this.lblDSRelayMsgInhibit.Name = "lblDSRelayMsgInhibit";
            this.lblDSRelayMsgInhibit.Size = new System.Drawing.Size(188, 25);
            this.lblDSRelayMsgInhibit.TabIndex = 56;
            this.lblDSRelayMsgInhibit.Text = "...";
            this.lblDSRelayMsgInhibit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelHARTStatistics
            // 
            this.panelHARTStatistics.Controls.Add(this.picHARTStatsRelayRxCount);
            this.panelHARTStatistics.Controls.Add(this.lblHARTStatsRelayRxCount);
            this.panelHARTStatistics.Controls.Add(this.label20);
            this.panelHARTStatistics.Controls.Add(this.picHARTStatsRelayTxCount);
            this.panelHARTStatistics.Controls.Add(this.lblHARTStatsRelayTxCount);
            this.panelHARTStatistics.Controls.Add(this.label24);
            this.panelHARTStatistics.Controls.Add(this.picHARTStatsTimeOutErrors);
            this.panelHARTStatistics.Controls.Add(this.picHARTStatsCommsErrors);
            this.panelHARTStatistics.Controls.Add(this.picHARTStatsRxCount);
            this.panelHARTStatistics.Controls.Add(this.picHARTStatsTxCount);
            this.panelHARTStatistics.Controls.Add(this.lblHARTStatsTimeOutErrors);
            this.panelHARTStatistics.Controls.Add(this.label32);
            this.panelHARTStatistics.Controls.Add(this.lblHARTStatsCommsErrors);
            this.panelHARTStatistics.Controls.Add(this.label34);
            this.panelHARTStatistics.Controls.Add(this.lblHARTStatsRxCount);
            this.panelHARTStatistics.Controls.Add(this.label36);
            this.panelHARTStatistics.Controls.Add(this.lblHARTStatsTxCount);
            this.panelHARTStatistics.Controls.Add(this.label38);
            this.panelHARTStatistics.Location = new System.Drawing.Point(21, 268);
            this.panelHARTStatistics.Name = "panelHARTStatistics";
            this.panelHARTStatistics.Size = new System.Drawing.Size(414, 306);
            this.panelHARTStatistics.TabIndex = 13;
            // 
            // picHARTStatsRelayRxCount
            // 
            this.picHARTStatsRelayRxCount.BackColor = System.Drawing.SystemColors.Control;
            this.picHARTStatsRelayRxCount.Location = new System.Drawing.Point(139, 213);
            this.picHARTStatsRelayRxCount.Margin = new System.Windows.Forms.Padding(4);
            this.picHARTStatsRelayRxCount.Name = "picHARTStatsRelayRxCount";
            this.picHARTStatsRelayRxCount.Size = new System.Drawing.Size(25, 22);
            this.picHARTStatsRelayRxCount.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHARTStatsRelayRxCount.TabIndex = 24;
            this.picHARTStatsRelayRxCount.TabStop = false;
            // 
            // lblHARTStatsRelayRxCount
            // 
            this.lblHARTStatsRelayRxCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHARTStatsRelayRxCount.Location = new System.Drawing.Point(188, 213);
            this.lblHARTStatsRelayRxCount.Name = "lblHARTStatsRelayRxCount";
            this.lblHARTStatsRelayRxCount.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblHARTStatsRelayRxCount.Size = new System.Drawing.Size(112, 22);
            this.lblHARTStatsRelayRxCount.TabIndex = 23;
            this.lblHARTStatsRelayRxCount.Text = "...";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(1, 216);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(135, 17);
            this.label20.TabIndex = 22;
            this.label20.Text = "Relay Rx messages:";
            // 
            // picHARTStatsRelayTxCount
            // 
            this.picHARTStatsRelayTxCount.BackColor = System.Drawing.SystemColors.Control;
            this.picHARTStatsRelayTxCount.Location = new System.Drawing.Point(139, 171);
            this.picHARTStatsRelayTxCount.Margin = new System.Windows.Forms.Padding(4);
            this.picHARTStatsRelayTxCount.Name = "picHARTStatsRelayTxCount";
            this.picHARTStatsRelayTxCount.Size = new System.Drawing.Size(25, 22);
            this.picHARTStatsRelayTxCount.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHARTStatsRelayTxCount.TabIndex = 19;
            this.picHARTStatsRelayTxCount.TabStop = false;
            // 
            // lblHARTStatsRelayTxCount
            // 
            this.lblHARTStatsRelayTxCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHARTStatsRelayTxCount.Location = new System.Drawing.Point(188, 171);
            this.lblHARTStatsRelayTxCount.Name = "lblHARTStatsRelayTxCount";
            this.lblHARTStatsRelayTxCount.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblHARTStatsRelayTxCount.Size = new System.Drawing.Size(112, 22);
            this.lblHARTStatsRelayTxCount.TabIndex = 18;
            this.lblHARTStatsRelayTxCount.Text = "...";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(1, 174);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(134, 17);
            this.label24.TabIndex = 17;
            this.label24.Text = "Relay Tx messages:";
            // 
            // picHARTStatsTimeOutErrors
            // 
            this.picHARTStatsTimeOutErrors.BackColor = System.Drawing.SystemColors.Control;
            this.picHARTStatsTimeOutErrors.Location = new System.Drawing.Point(139, 129);
            this.picHARTStatsTimeOutErrors.Margin = new System.Windows.Forms.Padding(4);
            this.picHARTStatsTimeOutErrors.Name = "picHARTStatsTimeOutErrors";
            this.picHARTStatsTimeOutErrors.Size = new System.Drawing.Size(25, 22);
            this.picHARTStatsTimeOutErrors.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHARTStatsTimeOutErrors.TabIndex = 11;
            this.picHARTStatsTimeOutErrors.TabStop = false;
            // 
            // picHARTStatsCommsErrors
            // 
            this.picHARTStatsCommsErrors.BackColor = System.Drawing.SystemColors.Control;
            this.picHARTStatsCommsErrors.Location = new System.Drawing.Point(139, 87);
            this.picHARTStatsCommsErrors.Margin = new System.Windows.Forms.Padding(4);
            this.picHARTStatsCommsErrors.Name = "picHARTStatsCommsErrors";
            this.picHARTStatsCommsErrors.Size = new System.Drawing.Size(25, 22);
            this.picHARTStatsCommsErrors.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHARTStatsCommsErrors.TabIndex = 10;
            this.picHARTStatsCommsErrors.TabStop = false;
            // 
            // picHARTStatsRxCount
            // 
            this.picHARTStatsRxCount.BackColor = System.Drawing.SystemColors.Control;
            this.picHARTStatsRxCount.Location = new System.Drawing.Point(139, 45);
            this.picHARTStatsRxCount.Margin = new System.Windows.Forms.Padding(4);
            this.picHARTStatsRxCount.Name = "picHARTStatsRxCount";
            this.picHARTStatsRxCount.Size = new System.Drawing.Size(25, 22);
            this.picHARTStatsRxCount.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHARTStatsRxCount.TabIndex = 9;
            this.picHARTStatsRxCount.TabStop = false;
            // 
            // picHARTStatsTxCount
            // 
            this.picHARTStatsTxCount.BackColor = System.Drawing.SystemColors.Control;
            this.picHARTStatsTxCount.Location = new System.Drawing.Point(139, 3);
            this.picHARTStatsTxCount.Margin = new System.Windows.Forms.Padding(4);
            this.picHARTStatsTxCount.Name = "picHARTStatsTxCount";
            this.picHARTStatsTxCount.Size = new System.Drawing.Size(25, 22);
            this.picHARTStatsTxCount.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picHARTStatsTxCount.TabIndex = 8;
            this.picHARTStatsTxCount.TabStop = false;
            // 
            // lblHARTStatsTimeOutErrors
            // 
            this.lblHARTStatsTimeOutErrors.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHARTStatsTimeOutErrors.Location = new System.Drawing.Point(188, 129);
            this.lblHARTStatsTimeOutErrors.Name = "lblHARTStatsTimeOutErrors";
            this.lblHARTStatsTimeOutErrors.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblHARTStatsTimeOutErrors.Size = new System.Drawing.Size(112, 22);
            this.lblHARTStatsTimeOutErrors.TabIndex = 7;
            this.lblHARTStatsTimeOutErrors.Text = "...";
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(1, 132);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(102, 17);
            this.label32.TabIndex = 6;
            this.label32.Text = "Timeout errors:";
            // 
            // lblHARTStatsCommsErrors
            // 
            this.lblHARTStatsCommsErrors.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHARTStatsCommsErrors.Location = new System.Drawing.Point(188, 87);
            this.lblHARTStatsCommsErrors.Name = "lblHARTStatsCommsErrors";
            this.lblHARTStatsCommsErrors.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblHARTStatsCommsErrors.Size = new System.Drawing.Size(112, 22);
            this.lblHARTStatsCommsErrors.TabIndex = 5;
            this.lblHARTStatsCommsErrors.Text = "...";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(1, 90);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(97, 17);
            this.label34.TabIndex = 4;
            this.label34.Text = "Comms errors:";
            // 
            // lblHARTStatsRxCount
            // 
            this.lblHARTStatsRxCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHARTStatsRxCount.Location = new System.Drawing.Point(188, 45);
            this.lblHARTStatsRxCount.Name = "lblHARTStatsRxCount";
            this.lblHARTStatsRxCount.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblHARTStatsRxCount.Size = new System.Drawing.Size(112, 22);
            this.lblHARTStatsRxCount.TabIndex = 3;
            this.lblHARTStatsRxCount.Text = "...";
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(1, 48);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(65, 17);
            this.label36.TabIndex = 2;
            this.label36.Text = "Rx count:";
            // 
            // lblHARTStatsTxCount
            // 
            this.lblHARTStatsTxCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblHARTStatsTxCount.Location = new System.Drawing.Point(188, 3);
            this.lblHARTStatsTxCount.Name = "lblHARTStatsTxCount";
            this.lblHARTStatsTxCount.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblHARTStatsTxCount.Size = new System.Drawing.Size(112, 22);
            this.lblHARTStatsTxCount.TabIndex = 1;
            this.lblHARTStatsTxCount.Text = "...";
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(1, 6);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(64, 17);
            this.label38.TabIndex = 0;
            this.label38.Text = "Tx count:";
            // 
            // panelDeviceInfo
            // 
            this.panelDeviceInfo.Controls.Add(this.picDeviceInfoDescription);
            this.panelDeviceInfo.Controls.Add(this.picDeviceInfoTag);
            this.panelDeviceInfo.Controls.Add(this.picDeviceInfoDeviceType);
            this.panelDeviceInfo.Controls.Add(this.picDeviceInfoManufacturerID);
            this.panelDeviceInfo.Controls.Add(this.lblDeviceInfoDescription);
            this.panelDeviceInfo.Controls.Add(this.label11);
            this.panelDeviceInfo.Controls.Add(this.lblDeviceInfoTag);
            this.panelDeviceInfo.Controls.Add(this.label9);
            this.panelDeviceInfo.Controls.Add(this.lblDeviceInfoDeviceType);
            this.panelDeviceInfo.Controls.Add(this.label7);
            this.panelDeviceInfo.Controls.Add(this.lblDeviceInfoManufacturerID);
            this.panelDeviceInfo.Controls.Add(this.label4);
            this.panelDeviceInfo.Location = new System.Drawing.Point(21, 52);
            this.panelDeviceInfo.Name = "panelDeviceInfo";
            this.panelDeviceInfo.Size = new System.Drawing.Size(462, 177);
            this.panelDeviceInfo.TabIndex = 1;
            // 
            // picDeviceInfoDescription
            // 
            this.picDeviceInfoDescription.BackColor = System.Drawing.SystemColors.Control;
            this.picDeviceInfoDescription.Location = new System.Drawing.Point(139, 129);
            this.picDeviceInfoDescription.Margin = new System.Windows.Forms.Padding(4);
            this.picDeviceInfoDescription.Name = "picDeviceInfoDescription";
            this.picDeviceInfoDescription.Size = new System.Drawing.Size(25, 22);
            this.picDeviceInfoDescription.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picDeviceInfoDescription.TabIndex = 11;
            this.picDeviceInfoDescription.TabStop = false;
            // 
            // picDeviceInfoTag
            // 
            this.picDeviceInfoTag.BackColor = System.Drawing.SystemColors.Control;
            this.picDeviceInfoTag.Location = new System.Drawing.Point(139, 87);
            this.picDeviceInfoTag.Margin = new System.Windows.Forms.Padding(4);
            this.picDeviceInfoTag.Name = "picDeviceInfoTag";
            this.picDeviceInfoTag.Size = new System.Drawing.Size(25, 22);
            this.picDeviceInfoTag.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picDeviceInfoTag.TabIndex = 10;
            this.picDeviceInfoTag.TabStop = false;
            // 
            // picDeviceInfoDeviceType
            // 
            this.picDeviceInfoDeviceType.BackColor = System.Drawing.SystemColors.Control;
            this.picDeviceInfoDeviceType.Location = new System.Drawing.Point(139, 45);
            this.picDeviceInfoDeviceType.Margin = new System.Windows.Forms.Padding(4);
            this.picDeviceInfoDeviceType.Name = "picDeviceInfoDeviceType";
            this.picDeviceInfoDeviceType.Size = new System.Drawing.Size(25, 22);
            this.picDeviceInfoDeviceType.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picDeviceInfoDeviceType.TabIndex = 9;
            this.picDeviceInfoDeviceType.TabStop = false;
            // 
            // picDeviceInfoManufacturerID
            // 
            this.picDeviceInfoManufacturerID.BackColor = System.Drawing.SystemColors.Control;
            this.picDeviceInfoManufacturerID.Location = new System.Drawing.Point(139, 3);
            this.picDeviceInfoManufacturerID.Margin = new System.Windows.Forms.Padding(4);
            this.picDeviceInfoManufacturerID.Name = "picDeviceInfoManufacturerID";
            this.picDeviceInfoManufacturerID.Size = new System.Drawing.Size(25, 22);
            this.picDeviceInfoManufacturerID.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picDeviceInfoManufacturerID.TabIndex = 8;
            this.picDeviceInfoManufacturerID.TabStop = false;
            // 
            // lblDeviceInfoDescription
            // 
            this.lblDeviceInfoDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDeviceInfoDescription.Location = new System.Drawing.Point(188, 129);
            this.lblDeviceInfoDescription.Name = "lblDeviceInfoDescription";
            this.lblDeviceInfoDescription.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblDeviceInfoDescription.Size = new System.Drawing.Size(251, 22);
            this.lblDeviceInfoDescription.TabIndex = 7;
            this.lblDeviceInfoDescription.Text = "...";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(1, 132);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(79, 17);
            this.label11.TabIndex = 6;
            this.label11.Text = "Descriptor:";
            // 
            // lblDeviceInfoTag
            // 
            this.lblDeviceInfoTag.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDeviceInfoTag.Location = new System.Drawing.Point(188, 87);
            this.lblDeviceInfoTag.Name = "lblDeviceInfoTag";
            this.lblDeviceInfoTag.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblDeviceInfoTag.Size = new System.Drawing.Size(251, 22);
            this.lblDeviceInfoTag.TabIndex = 5;
            this.lblDeviceInfoTag.Text = "...";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(1, 90);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(33, 17);
            this.label9.TabIndex = 4;
            this.label9.Text = "Tag:";
            // 
            // lblDeviceInfoDeviceType
            // 
            this.lblDeviceInfoDeviceType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDeviceInfoDeviceType.Location = new System.Drawing.Point(188, 45);
            this.lblDeviceInfoDeviceType.Name = "lblDeviceInfoDeviceType";
            this.lblDeviceInfoDeviceType.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblDeviceInfoDeviceType.Size = new System.Drawing.Size(251, 22);
            this.lblDeviceInfoDeviceType.TabIndex = 3;
            this.lblDeviceInfoDeviceType.Text = "...";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(1, 48);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(87, 17);
            this.label7.TabIndex = 2;
            this.label7.Text = "Device type:";
            // 
            // lblDeviceInfoManufacturerID
            // 
            this.lblDeviceInfoManufacturerID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDeviceInfoManufacturerID.Location = new System.Drawing.Point(188, 3);
            this.lblDeviceInfoManufacturerID.Name = "lblDeviceInfoManufacturerID";
            this.lblDeviceInfoManufacturerID.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblDeviceInfoManufacturerID.Size = new System.Drawing.Size(251, 22);
            this.lblDeviceInfoManufacturerID.TabIndex = 1;
            this.lblDeviceInfoManufacturerID.Text = "...";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(1, 6);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(109, 17);
            this.label4.TabIndex = 0;
            this.label4.Text = "Manufacturer ID:";
            // 
            // lblHeading
            // 
            this.lblHeading.AutoSize = true;
            this.lblHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeading.Location = new System.Drawing.Point(16, 11);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(85, 25);
            this.lblHeading.TabIndex = 0;
            this.lblHeading.Text = "Heading";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(555, 315);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 128F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1024, 634);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // timerRefresh
            // 
            this.timerRefresh.Interval = 500;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // HARTObserveUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "HARTObserveUC";
            this.Size = new System.Drawing.Size(1024, 634);
            ((System.ComponentModel.ISupportInitialize)(this.picVendor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDevice)).EndInit();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picStatusOverview)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.pnlAppArea.ResumeLayout(false);
            this.pnlAppArea.PerformLayout();
            this.panelProcessVariables.ResumeLayout(false);
            this.panelProcessVariables.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessVariableFV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessVariableTV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessVariableSV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessVariablePV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessVariableDigitalCurrent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessVariableScaledValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessVariableRawCurrent)).EndInit();
            this.panelDeviceStatus.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.panelHARTStatistics.ResumeLayout(false);
            this.panelHARTStatistics.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsRelayRxCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsRelayTxCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsTimeOutErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsCommsErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsRxCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHARTStatsTxCount)).EndInit();
            this.panelDeviceInfo.ResumeLayout(false);
            this.panelDeviceInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picDeviceInfoDescription)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDeviceInfoTag)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDeviceInfoDeviceType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDeviceInfoManufacturerID)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion



        /// <summary>
        /// AfterSelect fires both for user clicks and when code selects a different node, so every
        /// change of selection goes through TreeMenuChange.
        /// </summary>
        private void treeNav_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeMenuChange();
        }

        //----------------------------------------------------------------
        private void BuildTreeMenu()
        {
            LogInfoEvent("BuildTreeMenu");
            // Cleared first, so running BuildTreeMenu again does not add a second set of channel
            // nodes.
            treeNav.Nodes.Clear();
            // A count of zero or less adds no nodes, and InitialSetup then fails when it selects
            // the first child.
            channelCount = dtm.DTMDeviceConfig.ChannelCount;
            for (int i = 0; i < channelCount; i++ )
            {                               
                // Channels are numbered from 0 in the node names, which matches the cache index
                // used later.
                AddMenuChannel(i);
            }
            
            // Expanded so the function nodes are visible without the user opening each channel.
            treeNav.ExpandAll();
        }

        //----------------------------------------------------------------
        private void AddMenuChannel(int channel)
        {                                    
            // The channel number is padded to two digits, so channel 3 becomes "Channel03";
            // TreeMenuChange strips the "Channel" prefix and parses the rest.
            string nodeName = "Channel" + channel.ToString().PadLeft(2, '0');
            // The node key holds the channel and function joined by '_', which TreeMenuChange
            // splits apart again, so a function name must not contain '_'.
            TreeNode nodeChannel = treeNav.Nodes.Add(nodeName + "_" + HartPointDefinitionsStrings.ChannelFunctionName, HartPointDefinitionsStrings.ChannelFunctionName + channel.ToString());
            // Each child key joins the channel prefix with a function name; for channel 0 the key
            // is "Channel00_" followed by the function name. The visible text is the function name
            // alone.
            nodeChannel.Nodes.Add(nodeName + "_" + HartPointDefinitionsStrings.DeviceInfoFunctionName, HartPointDefinitionsStrings.DeviceInfoFunctionName);
            nodeChannel.Nodes.Add(nodeName + "_" + HartPointDefinitionsStrings.DeviceStatusFunctionName, HartPointDefinitionsStrings.DeviceStatusFunctionName);
            nodeChannel.Nodes.Add(nodeName + "_" + HartPointDefinitionsStrings.ProcessVariablesFunctionName, HartPointDefinitionsStrings.ProcessVariablesFunctionName);
            nodeChannel.Nodes.Add(nodeName + "_" + HartPointDefinitionsStrings.HARTStatisticsFunctionName, HartPointDefinitionsStrings.HARTStatisticsFunctionName);
        }

        ///////////////////////////////////////////////////////////////////////
        // Non Designer Code
        #region Control Specific Code
       
        //Read attributes used in this view
        public bool ReadDeviceInfo(ushort channelID)
        {
            // The cache holds four channels, so any channelID from 4 up returns false before
            // anything is sent to the gateway.
            if (channelID > hartPointObjectDeviceInfo.Length - 1)
            {
                // Checked before any allocation or gateway call, so an out-of-range channel never
                // reaches the DTM.
                return false;
            }

            // Empty buffer passed to the DTM by ref; the call supplies the attribute bytes through
            // it.
            byte[] attributeSingleData = new byte[0];            
            // The gateway numbers HART object instances from 1, so channel 0 is read as instance 1
            // and channel 3 as instance 4.
            if (!dtm.InstanceGetCIPAttributeSingle(HartPointCIPObject, (ushort)(channelID + 1), (byte)HartPointCIPAttributes.DeviceInfo , ref attributeSingleData))
            {
                // On a failed read the slot is not touched, so it still holds the object from the
                // last successful read.
                return false;
            }

            // Instanciate and decode the data received into the object arrays
            this.hartPointObjectDeviceInfo[channelID] = new HartPointObjectDeviceInfo();
            // A new object is stored before decoding, so if Decode fails the cache slot keeps this
            // partly decoded object rather than the last good one.
            this.hartPointObjectDeviceInfo[channelID].RawData = attributeSingleData;

            // The method returns Decode's result, so it is true only when both the read and the
            // decode succeed.
            return this.hartPointObjectDeviceInfo[channelID].Decode();
        }

        public bool ReadDeviceStatus(ushort channelID)
        {
            // Same four-slot limit as ReadDeviceInfo.
            if (channelID > hartPointObjectDeviceStatus.Length - 1)
            {
                return false;
            }

            byte[] attributeSingleData = new byte[0];
            // Instance is channelID + 1 because gateway instances start at 1, so channel 2 is read
            // from instance 3.
            if (!dtm.InstanceGetCIPAttributeSingle(HartPointCIPObject, (ushort)(channelID + 1), (byte)HartPointCIPAttributes.DeviceStatus, ref attributeSingleData))
            {
                // A failed gateway read keeps the earlier status object, so the status boxes go on
                // showing the last bits that were read.
                return false;
            }

            // Instanciate and decode the data received into the object arrays
            this.hartPointObjectDeviceStatus[channelID] = new HartPointObjectDeviceStatus();
            // The new status object replaces the cached one before Decode runs, so on a failed
            // decode the status boxes are coloured from whatever Decode left in it.
            this.hartPointObjectDeviceStatus[channelID].RawData = attributeSingleData;

            // True only when both the read and the decode succeed.
            return this.hartPointObjectDeviceStatus[channelID].Decode();
        }

        public bool ReadDeviceProcessValue(ushort channelID)
        {
            // Same four-slot limit; channel 4 and above return false.
            if (channelID > hartPointObjectProcessValue.Length - 1)
            {
                return false;
            }

            byte[] attributeSingleData = new byte[0];
            // Instance is channelID + 1 because gateway instances start at 1, so channel 1 is read
            // from instance 2.
            if (!dtm.InstanceGetCIPAttributeSingle(HartPointCIPObject, (ushort)(channelID + 1), (byte)HartPointCIPAttributes.ProcessValue, ref attributeSingleData))
            {
                // The previous process values stay cached when the read fails.
                return false;
            }

            // Instanciate and decode the data received into the object arrays
            this.hartPointObjectProcessValue[channelID] = new HartPointObjectProcessValue();
            // As with the other reads, the new object is stored in the cache before Decode runs.
            this.hartPointObjectProcessValue[channelID].RawData = attributeSingleData;

            // True only when both the read and the decode succeed.
            return this.hartPointObjectProcessValue[channelID].Decode();
        }

        public bool ReadDeviceHartStats(ushort channelID)
        {
            // Same four-slot limit as the other reads.
            if (channelID > hartPointObjectHartStats.Length - 1)
            {
                return false;
            }

            byte[] attributeSingleData = new byte[0];
            // Instance is channelID + 1 because gateway instances start at 1, so channel 0 is read
            // from instance 1.
            if (!dtm.InstanceGetCIPAttributeSingle(HartPointCIPObject, (ushort)(channelID + 1), (byte)HartPointCIPAttributes.Statistics, ref attributeSingleData))
            {
                // The previous counters stay cached when the read fails.
                return false;
            }

            // Instanciate and decode the data received into the object arrays
            this.hartPointObjectHartStats[channelID] = new HartPointObjectHartStats();
            // The new object replaces the cached one before decoding.
            this.hartPointObjectHartStats[channelID].RawData = attributeSingleData;

            // True only when both the read and the decode succeed.
            return this.hartPointObjectHartStats[channelID].Decode();
        }

      
        //----------------------------------------------------------------
        // initComplete function is an interface function of a FDT UserControl
        public bool Init(string mapInvokeId, string functionCall, IDtm mapIDtm)
        {

            // Initialise the new instance data          
            invokeId = mapInvokeId;
            // Cleared again, so that a later PrepareToRelease notifies the DTM for this invokeId.
            released = false;
            LogInfoEvent("Init - invokeId=" + invokeId);


            // The function-call text from the host is logged through the XML logger.
            LogXML("FunctionCall:", functionCall);
            // Create a local DTM pointer
            iDtm = mapIDtm;
            // The interface passed in is cast to the concrete DTM class; any other implementation
            // throws here.
            dtm = (DTM)iDtm;

            // Register with the master
            LogInfoEvent("Register_Command_Observe_to_DTM");
            // The control registers with its invokeId, and CloseActiveXControl deregisters with
            // the same id.
            dtm.RegisterActiveX(this, invokeId);

            // Get the lock status of the current Dataset. We attempt to request the lock at this point.
            bool dataSetLocked = dtm.RequestLockDataSet();

            // Store if we are editable.            
            bool allowEdits = dtm.UserInformation.Administrator;
            // Edits are only allowed if the user is an administrator and the dataset lock was
            // granted.
            allowEdits &= dataSetLocked;           
            // InitialSetup runs only after dtm is set and the control is registered, because
            // everything it reads goes through dtm.
            InitialSetup(allowEdits);
            LogInfoEvent("initComplete is done");
            // There is no false return; every path that completes returns true.
            return true;
        }
        
        //---------------------------------------------------------------
        public bool PrepareToRelease()
        {
            // The log line records the flag, so repeated release requests can be seen.
            LogInfoEvent("PrepareToRelease - invokeId=" + invokeId + " released=" + released);
            
            // The timer is stopped first so that no tick can reach the DTM while the control is
            // being released.
            timerRefresh.Enabled = false;
           
            // The flag makes sure OnApplicationReadyToClose is sent only once, however often
            // release is requested.
            if (!released)
            {
                // Tells the DTM that this control, registered under invokeId, is ready to close.
                dtm.OnApplicationReadyToClose(invokeId, this);
            }
            // Set after the check, so any later call, and ParentForm_FormClosing, skips the DTM
            // notice.
            released = true;
            // Returns true on every call; the timer stays off afterwards.
            return true;
        }
        
        //---------------------------------------------------------------
        // updateLockState function is an interface function of a ISA100 UserControl
        public void UpdateDataSetLockStatus(bool locked)
        {
            // Actualise the local status of the data set
            LogInfoEvent("UpdateDataSetLockStatus");
            // Kept so the state can be logged and used below.
            localLockedStatus = locked;
            LogInfoEvent("UpdateDataSetLockStatus : localLockedStatus = " + (localLockedStatus ? "TRUE" : "FALSE"));
            // An unlocked dataset turns editing off even for an administrator.
            bool allowEdits = dtm.UserInformation.Administrator && localLockedStatus;
            // For an administrator with locked = false, allowEdits is false.
            SetControlsEnable(allowEdits);

        }

        //---------------------------------------------------------------
        // closeActiveXControl function is an interface function of a FDT UserControl
        public void CloseActiveXControl()
        {
            LogInfoEvent("CloseActiveXControl - invokeId=" + invokeId);
            
            // Unregister from the master
            dtm.DeregisterActiveX(invokeId);

            // The close request uses the same invokeId that was just deregistered and was used by
            // RegisterActiveX in Init.
            dtm.RequestApplicationClose(invokeId);
        }

        //------------------------------------------------------------------
        private void DeleteLocalReferences()
        {
            LogInfoEvent("DeletingAdrCmdData : dtm");
            // Once dtm and iDtm are null, RefreshOnline and the Read methods would throw, so the
            // timer has to be stopped before this runs.
            dtm = null;

            LogInfoEvent("DeletingAdrCmdData : iDtm");
            iDtm = null;           
        }

        //------------------------------------------------------------------
        private void RefreshOnline()
        {
            // Determine Online states
            bool online = (dtm.DTMState == DTMState.Online);
            // Logged on every call, including every timer tick, so the log gains one line every
            // 500 ms.
            LogInfoEvent("RefreshOnline - Online = " + dtm.DTMState.ToString());

            //Update the user interface with this status:
            if (online == true)
            {                
                // The text is compared so the label and icon are only set when the state changes,
                // not on every tick.
                if (this.lblStatus.Text != "Online")
                {
                    // The designer text "..." matches neither state, so the first call always sets
                    // the label and the icon.
                    this.lblStatus.Text = "Online";
                    this.picStatusOverview.Image = imageIcons.Images[(int)StatusImage.StatusOk];
                }
            }
            else
            {                               
                if (this.lblStatus.Text != "Offline")
                {
                    // Any DTMState other than Online counts as offline here.
                    this.lblStatus.Text = "Offline";
                    this.picStatusOverview.Image = imageIcons.Images[(int)StatusImage.StatusFailed];
                }
            }            
        }

        //------------------------------------------------------------------
        // set the controls to the correct enable state.

        private void SetControlsEnable(bool allowEdits)
        {
            LogInfoEvent("SetControlsEnable - allowEdits = " + allowEdits.ToString());
            
        }
        #endregion

        //------------------------------------------------------------------
        #region Class Event Handlers
           
        private void UserControl_Load(object sender, EventArgs e)
        {
            LogInfoEvent("UserControl_Load");
            // Docked to Fill on load, so it fills whatever container the host places it in.
            this.Dock = DockStyle.Fill;
            if (ParentForm != null)
            {
                // There is no parent form when the control is hosted without one, so the closing
                // hook is skipped.
                this.ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);
            }
        }
        
        //------------------------------------------------------------------
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Only logs; nothing is released when the handle is destroyed.
            LogInfoEvent("UserControl_HandleDestroyed");
            base.OnHandleDestroyed(e);
        }
        
        //------------------------------------------------------------------
        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            LogInfoEvent("ParentForm_FormClosing");

            // The form closing only asks the DTM to close the application if the control has not
            // already been released.
            if (!released)
            {
                LogInfoEvent("RequestApplicationClose");
                // Only the close request is sent here; deregistration happens in
                // CloseActiveXControl.
                dtm.RequestApplicationClose(invokeId);
            }
        }


        #endregion
        /////////////////////////////////////////////////////////////////////
        #region Log Support

        private void LogString(string parm, string value)
        {
            // Every log helper passes the class name and the creation-time instance name to
            // LogCentral, so entries from several open controls can be told apart.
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

        //---------------------------------------------------------------
        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            // A Windows Forms timer ticks on the UI thread, so the gateway reads in
            // PeriodicRefresh hold up the UI until they return.
            this.PeriodicRefresh();
        }       
    }
}
