using DTMBase;
using DTMBase.Interfaces;
using DTMUtilities;
using FFLinkObjects.CIPObjects;
using Jigfdt.Fdt100;
using PALinkObjects;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace GalsaRo
{
   /// <summary>
   /// Observe dialog of the FF gateway: the H1 live list and bus statistics (class 0x434) and the
   /// gateway platform status (class 0x404), read through the DTM every second while it is open.
   /// The layout is built in code.
   /// </summary>
   [Guid("E20E4FD2-8F99-4038-9EDE-40BE311CE00A")]
   [ProgId("Sydenex.GalsaRoObserveUC")]
   [ComVisible(true)]
   [ClassInterface(ClassInterfaceType.None)]
   public class GalsaRoObserveUC : UserControl, IDtmActiveXControl, IAPActiveXFunctions
   {
      private string logClassName;
      private string logInstanceName;
      private DTM dtm;
      private IDtm iDtm;
      private bool released;
      private string invokeId;
      private bool localLockedStatus;

      private Timer timerRefresh;
      private PictureBox picDevice;
      private Label lblName;
      private Label lblOnline;
      private ListBox lstLiveList;
      private Label lblStatistics;
      private Label lblPlatform;
      private Button cmdClose;

      public GalsaRoObserveUC()
      {
         InitializeComponent();
         logClassName = "GalsaRoObserveUC";
         logInstanceName = DateTime.Now.ToString("HHmmssfff");
         released = false;
         this.Load += new EventHandler(UserControl_Load);
      }

      private void InitializeComponent()
      {
         picDevice = new PictureBox { Location = new Point(8, 8), Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom };
         lblName = new Label { Location = new Point(64, 8), Size = new Size(300, 20), Font = new Font(Font, FontStyle.Bold) };
         lblOnline = new Label { Location = new Point(64, 32), Size = new Size(300, 20) };
         GroupBox grpLiveList = new GroupBox { Text = "H1 Live List", Location = new Point(8, 64), Size = new Size(160, 220) };
         lstLiveList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
         grpLiveList.Controls.Add(lstLiveList);
         GroupBox grpStatistics = new GroupBox { Text = "H1 Bus Statistics", Location = new Point(176, 64), Size = new Size(260, 100) };
         lblStatistics = new Label { Dock = DockStyle.Fill };
         grpStatistics.Controls.Add(lblStatistics);
         GroupBox grpPlatform = new GroupBox { Text = "Gateway Status", Location = new Point(176, 168), Size = new Size(260, 116) };
         lblPlatform = new Label { Dock = DockStyle.Fill };
         grpPlatform.Controls.Add(lblPlatform);
         cmdClose = new Button { Text = "Close", Location = new Point(356, 292), Size = new Size(80, 26) };
         cmdClose.Click += new EventHandler(cmdClose_Click);
         timerRefresh = new Timer { Interval = 1000 };
         timerRefresh.Tick += new EventHandler(timerRefresh_Tick);

         Controls.AddRange(new Control[] { picDevice, lblName, lblOnline, grpLiveList, grpStatistics, grpPlatform, cmdClose });
         Name = "GalsaRoObserveUC";
         Size = new Size(446, 326);
         MinimumSize = Size;
      }

      private void InitialSetup(bool allowEdits)
      {
         LogInfoEvent("InitialSetup");
         picDevice.Image = dtm.DeviceImage;
         lblName.Text = dtm.DTMDeviceConfig.LongName;
         PeriodicRefresh();
         // Started last, so the first tick finds dtm and the controls in place.
         timerRefresh.Enabled = true;
      }

      private void PeriodicRefresh()
      {
         if (dtm == null) { return; }
         lblOnline.Text = (dtm.DTMState == DTMState.Online || dtm.DTMState == DTMState.GoingOnline) ? "Online" : "Offline";
         RefreshLiveList();
         RefreshStatistics();
         RefreshPlatform();
      }

      /// <summary>
      /// The list keeps its last content when the read fails.
      /// </summary>
      private void RefreshLiveList()
      {
         byte[] data = new byte[0];
         FFLinkObjectGeneralStatus generalStatus = new FFLinkObjectGeneralStatus();
         if (dtm.InstanceGetCIPAttributeSingle(0x434, 1, 1, ref data)) { generalStatus.RawData = data; }
         if (generalStatus.RawData == null || !generalStatus.Decode())
         {
            if (lstLiveList.Items.Count == 0) { lstLiveList.Items.Add("No data"); }
            return;
         }
         lstLiveList.BeginUpdate();
         lstLiveList.Items.Clear();
         for (int node = 0; node < generalStatus.SlavesLiveList.Length; node++)
         {
            if (generalStatus.SlavesLiveList[node])
            {
               lstLiveList.Items.Add("Node " + node.ToString() + " (0x" + node.ToString("X2") + ")");
            }
         }
         if (lstLiveList.Items.Count == 0) { lstLiveList.Items.Add("No H1 devices"); }
         lstLiveList.EndUpdate();
      }

      private void RefreshStatistics()
      {
         byte[] data = new byte[0];
         FFLinkObjectBusStatistics statistics = new FFLinkObjectBusStatistics();
         if (!dtm.InstanceGetCIPAttributeSingle(0x434, 1, 2, ref data)) { lblStatistics.Text = "No data"; return; }
         statistics.RawData = data;
         if (!statistics.Decode()) { lblStatistics.Text = "No data"; return; }
         lblStatistics.Text = "FMS requests: " + statistics.FMSRequests.ToString() + "\r\n" +
                              "Responses OK: " + statistics.FMSResponsesOk.ToString() + "\r\n" +
                              "Responses with error: " + statistics.FMSResponsesError.ToString() + "\r\n" +
                              "Timeouts: " + statistics.FMSTimeouts.ToString();
      }

      private void RefreshPlatform()
      {
         byte[] data = new byte[0];
         PCDObjectGeneralStatus pcdStatus = new PCDObjectGeneralStatus();
         if (!dtm.InstanceGetCIPAttributeSingle(0x404, 1, 1, ref data)) { lblPlatform.Text = "No data"; return; }
         pcdStatus.RawData = data;
         if (!pcdStatus.Decode()) { lblPlatform.Text = "No data"; return; }
         TimeSpan uptime = TimeSpan.FromSeconds(pcdStatus.Uptime);
         lblPlatform.Text = "Firmware: " + pcdStatus.MainExeRevisionString + "\r\n" +
                            "Uptime: " + ((int)uptime.TotalDays).ToString() + "d " + uptime.ToString(@"hh\:mm\:ss") + "\r\n" +
                            "Temperature: " + pcdStatus.DeviceTemperature.ToString("0.0") + " C\r\n" +
                            "Ethernet: port 1 " + (pcdStatus.EthPort1Status.LinkUp ? "up" : "down") + ", port 2 " + (pcdStatus.EthPort2Status.LinkUp ? "up" : "down") + "\r\n" +
                            "EtherNet/IP clients: " + pcdStatus.ENIPClientCount.ToString();
      }

      private void DeleteLocalReferences()
      {
         LogInfoEvent("DeleteLocalReferences");
         // The timer is stopped first, so no tick uses dtm after this.
         timerRefresh.Enabled = false;
         dtm = null;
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

         dtm.RegisterActiveX(this, invokeId);
         bool hasLock = dtm.RequestLockDataSet();
         // Observe only shows values, so the edit flag changes nothing here.
         InitialSetup(dtm.UserInformation.Administrator && hasLock);
         LogInfoEvent("Init Complete");
         return true;
      }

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

      public void CloseActiveXControl()
      {
         LogInfoEvent("CloseActiveXControl invokeID=" + invokeId);
         timerRefresh.Enabled = false;
         dtm.DeregisterActiveX(invokeId);
         dtm.RequestApplicationClose(invokeId);
      }

      #endregion

      #region Event handlers

      private void timerRefresh_Tick(object sender, EventArgs e)
      {
         PeriodicRefresh();
      }

      private void cmdClose_Click(object sender, EventArgs e)
      {
         LogInfoEvent("cmdClose_Click");
         CloseActiveXControl();
      }

      private void UserControl_Load(object sender, EventArgs e)
      {
         LogInfoEvent("UserControl_Load");
         this.Dock = DockStyle.Fill;
         if (this.ParentForm != null)
            this.ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);
      }

      /// <summary>
      /// A window closed before the DTM released the control asks the DTM to close it, then
      /// drops the references.
      /// </summary>
      private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
      {
         LogInfoEvent("ParentForm_FormClosing");
         timerRefresh.Enabled = false;
         if (!released && dtm != null)
         {
            dtm.RequestApplicationClose(invokeId);
         }
         DeleteLocalReferences();
      }

      #endregion

      #region -- Log handlers --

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

      #endregion
   }
}
