using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Jigfdt.Fdt100;
using DTMBase;
using PLX51PBM;

using ILX56PBM.CIPObjects;

namespace ILX56PBM
{
    /// <summary>
    /// Observe function of ILX56PBMDTM: shows the module's Profibus master state, settings and
    /// flags and its station lists. Each tick of the refresh timer reads the master general
    /// status (0x432/1/1) through the DTM. The layout is built in code.
    /// </summary>
    [Guid("7A02A9BB-49C5-414E-A8A1-1F2D938ACB92")]
    [ProgId("BelveVik.ILX56PBMObserveUC")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ILX56PBMObserveUC : ObserveUC
    {
        private const ushort MasterClass = 0x432;

        private PSILX56ObjectGeneralStatus generalStatus = new PSILX56ObjectGeneralStatus();

        private Label lblDeviceName;
        private Label lblStatus;
        private Label lblMaster;
        private ListBox[] stationLists;

        /// <summary>
        /// Init asks for the data-set lock; observing needs no edits, so the lock only follows
        /// the other controls' handshake. The control keeps its DTM when its form closes.
        /// </summary>
        public ILX56PBMObserveUC()
            : base(requestLock: true, dropDtmOnFormClosing: false)
        {
            BuildLayout();
        }

        #region Layout

        private void BuildLayout()
        {
            this.SuspendLayout();
            this.Size = new Size(720, 270);

            lblDeviceName = AddLabel(this, 12, 12, 400, 20, "");
            lblDeviceName.Font = new Font(this.Font, FontStyle.Bold);
            lblStatus = AddLabel(this, 600, 12, 100, 20, "Offline");
            lblStatus.Name = "lblStatus";

            GroupBox groupMaster = AddGroup("Profibus Master", 12, 40, 340, 220);
            lblMaster = AddLabel(groupMaster, 10, 20, 320, 190, "");
            lblMaster.Name = "lblMaster";

            GroupBox groupStations = AddGroup("Stations", 364, 40, 340, 220);
            stationLists = AddStationLists(groupStations, 172);

            this.ResumeLayout(false);
        }

        #endregion

        #region Control Specific Code

        /// <summary>
        /// Binds to a DTM without registering with it or asking for the data-set lock.
        /// </summary>
        public void Test(IDtm mapIDtm)
        {
            StartUnregistered(mapIDtm);
        }

        protected override void InitialSetup()
        {
            lblDeviceName.Text = Dtm.DTMDeviceConfig.LongName + " - " + Dtm.DTMDeviceConfig.Descriptor;
        }

        protected override void RefreshValues()
        {
            RefreshStatus();
        }

        /// <summary>
        /// Reads the master general status and shows it. A failed read or decode shows "No data"
        /// and leaves the station lists as they were. Returns true when it decoded.
        /// </summary>
        public bool RefreshStatus()
        {
            lblStatus.Text = (Dtm.DTMState == DTMState.Online) ? "Online" : "Offline";

            byte[] data = new byte[0];
            bool masterRead = Dtm.InstanceGetCIPAttributeSingle(MasterClass, 1, 1, ref data);
            if (masterRead)
            {
                generalStatus.RawData = data;
                masterRead = generalStatus.Decode();
            }
            if (!masterRead)
            {
                LogErrorEvent("RefreshStatus - 0x432/1/1 Read or Decode Failed, " + data.Length + " bytes");
                lblMaster.Text = "No data";
                return false;
            }

            lblMaster.Text = MasterText();
            FillStationLists(stationLists, generalStatus.SlavesProgList, generalStatus.SlavesLiveList, generalStatus.SlavesDataExchangeActive, generalStatus.SlavesAlarmList, generalStatus.SlavesDiagList);
            return true;
        }

        private string MasterText()
        {
            PSILX56ObjectGeneralStatus s = generalStatus;
            List<string> flags = new List<string>();
            if (s.ConfigValid) flags.Add("Config Valid");
            if (s.Owned) flags.Add("Owned");
            if (s.PLCModeRun) flags.Add("Run Mode");
            if (s.SlaveModeActive) flags.Add("Slave Mode");
            if (s.DuplicateDPStation) flags.Add("Duplicate Station");
            if (s.ProfibusFieldbusError) flags.Add("Fieldbus Error");
            if (s.ProfibusDeviceError) flags.Add("Device Error");

            return "State: " + s.ProfibusState
                + "\nFlags: " + (flags.Count == 0 ? "none" : string.Join(", ", flags))
                + "\nMode: " + s.ModeString + "   Redundancy: " + s.ModuleRedundancyString
                + "\nMaster Address: " + s.MasterNodeAddress + "   Baud: " + PLX51PBMHelper.GetBAUDString(s.MasterBAUDRate)
                + "\nBus Utilization: " + (s.ProfibusBandwidthUtilization / 100.0).ToString("0.00") + " %"
                + "\nIO Bytes/s: " + s.IOBytesPerSecond
                + "\nAcyclic Clients: " + s.AcyclicRequestClientcount
                + "\nConfiguration CRC: 0x" + s.MasterConfigCRC.ToString("X4")
                + "\nStation Lists CRC: 0x" + s.SlaveListStatusCRC.ToString("X4");
        }

        #endregion
    }
}
