using DTMBase;
using FFLinkObjects.CIPObjects;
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
   public class GalsaRoObserveUC : ObserveUC
   {
      private PictureBox picDevice;
      private Label lblName;
      private Label lblOnline;
      private ListBox lstLiveList;
      private Label lblStatistics;
      private Label lblPlatform;
      private Button cmdClose;

      public GalsaRoObserveUC()
         : base(requestLock: true, dropDtmOnFormClosing: true)
      {
         InitializeComponent();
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

         Controls.AddRange(new Control[] { picDevice, lblName, lblOnline, grpLiveList, grpStatistics, grpPlatform, cmdClose });
         Name = "GalsaRoObserveUC";
         Size = new Size(446, 326);
         MinimumSize = Size;
      }

      protected override void InitialSetup()
      {
         picDevice.Image = Dtm.DeviceImage;
         lblName.Text = Dtm.DTMDeviceConfig.LongName;
      }

      protected override void RefreshValues()
      {
         // GoingOnline is shown as Online.
         lblOnline.Text = (Dtm.DTMState == DTMState.Online || Dtm.DTMState == DTMState.GoingOnline) ? "Online" : "Offline";
         // Each refresh reads its own attribute and returns on its own failure, so one failed read
         // does not stop the others.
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
         if (Dtm.InstanceGetCIPAttributeSingle(0x434, 1, 1, ref data)) { generalStatus.RawData = data; }
         if (generalStatus.RawData == null || !generalStatus.Decode())
         {
            // A failed read leaves earlier nodes listed. The placeholder is added only to an empty
            // list, such as on the first refresh.
            if (lstLiveList.Items.Count == 0) { lstLiveList.Items.Add("No data"); }
            return;
         }
         // BeginUpdate holds back repainting while the list is cleared and refilled, so it does
         // not flicker every second.
         lstLiveList.BeginUpdate();
         lstLiveList.Items.Clear();
         for (int node = 0; node < generalStatus.SlavesLiveList.Length; node++)
         {
            if (generalStatus.SlavesLiveList[node])
            {
               // The array index is the node address, shown in decimal and hex, e.g. node 20 as
               // "Node 20 (0x14)".
               lstLiveList.Items.Add("Node " + node.ToString() + " (0x" + node.ToString("X2") + ")");
            }
         }
         // A good read with no live node gives "No H1 devices", which is distinct from "No data"
         // for a failed read.
         if (lstLiveList.Items.Count == 0) { lstLiveList.Items.Add("No H1 devices"); }
         lstLiveList.EndUpdate();
      }

      private void RefreshStatistics()
      {
         byte[] data = new byte[0];
         FFLinkObjectBusStatistics statistics = new FFLinkObjectBusStatistics();
         // Unlike the live list, the statistics and platform text is replaced with "No data" on
         // failure, so old values are not left showing.
         if (!Dtm.InstanceGetCIPAttributeSingle(0x434, 1, 2, ref data)) { lblStatistics.Text = "No data"; return; }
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
         if (!Dtm.InstanceGetCIPAttributeSingle(0x404, 1, 1, ref data)) { lblPlatform.Text = "No data"; return; }
         pcdStatus.RawData = data;
         if (!pcdStatus.Decode()) { lblPlatform.Text = "No data"; return; }
         // Uptime is in seconds. For example, 90061 s shows as "1d 01:01:01", since hh holds only
         // the hours within a day.
         TimeSpan uptime = TimeSpan.FromSeconds(pcdStatus.Uptime);
         lblPlatform.Text = "Firmware: " + pcdStatus.MainExeRevisionString + "\r\n" +
                            "Uptime: " + ((int)uptime.TotalDays).ToString() + "d " + uptime.ToString(@"hh\:mm\:ss") + "\r\n" +
                            "Temperature: " + pcdStatus.DeviceTemperature.ToString("0.0") + " C\r\n" +
                            "Ethernet: port 1 " + (pcdStatus.EthPort1Status.LinkUp ? "up" : "down") + ", port 2 " + (pcdStatus.EthPort2Status.LinkUp ? "up" : "down") + "\r\n" +
                            "EtherNet/IP clients: " + pcdStatus.ENIPClientCount.ToString();
      }
   }
}
