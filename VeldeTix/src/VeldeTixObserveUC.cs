using System;
using System.Runtime.InteropServices;

using DTMBase;
using FFLinkObjects.CIPObjects;

namespace VeldeTix
{
    /// <summary>
    /// Observe view of the FF Link-FT DTM: the general, bus and PCD status of the
    /// gateway, read through the parent communication DTM.
    /// </summary>
    [Guid("DDA9631E-01E8-42CC-AFED-2A13B791F234")]
    [ProgId("Sydenex.VeldeTixObserveUC")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class VeldeTixObserveUC : ParentLinkObserveUC
    {
        private VeldeTixDTM VeldeTixDtm
        {
            // This throws InvalidCastException when Dtm is not a VeldeTixDTM, so the view works
            // only under that DTM.
            get { return (VeldeTixDTM)Dtm; }
        }

        protected override bool UpConnectionOpen
        {
            get { return VeldeTixDtm.UpConnectionOpen; }
        }

        protected override void RequestUpConnection()
        {
            VeldeTixDtm.InternalRequestUpConnection();
        }

        protected override void RequestStatusUpdates()
        {
            VeldeTixDtm.RequestFFLinkGeneralStatusUpdate();
            VeldeTixDtm.RequestFFLinkBusStatusUpdate();
            VeldeTixDtm.RequestFFLinkPCDStatusUpdate();
        }

        protected override void ShowValues()
        {
            FFLinkObjectGeneralStatus general = VeldeTixDtm.FFLinkObjectGeneralStatus;
            // bus and pcd are checked only for null, not for RawData as general is. A bus object
            // that was never decoded therefore shows its constructor's zero counters.
            FFLinkObjectBusStatistics bus = VeldeTixDtm.FFLinkObjectBusStatistics;
            PALinkObjects.PCDObjectGeneralStatus pcd = VeldeTixDtm.PCDObjectGeneralStatus;
            // The general status object exists from the start; it has data once RawData is set.
            bool generalValid = general != null && general.RawData != null;

            // A null value is passed when the object is missing or, for general, has no data yet.
            AddItem("H1 live list", generalValid ? LiveStations(general.SlavesLiveList) : null);
            AddItem("FMS requests", bus != null ? bus.FMSRequests.ToString() : null);
            AddItem("FMS responses OK", bus != null ? bus.FMSResponsesOk.ToString() : null);
            AddItem("FMS responses with error", bus != null ? bus.FMSResponsesError.ToString() : null);
            AddItem("FMS timeouts", bus != null ? bus.FMSTimeouts.ToString() : null);
            AddItem("Firmware", pcd != null ? pcd.MainExeRevisionString : null);
            AddItem("Uptime (s)", pcd != null ? pcd.Uptime.ToString() : null);
            AddItem("Temperature (C)", pcd != null ? pcd.DeviceTemperature.ToString("0.0") : null);
            AddItem("EtherNet/IP clients", pcd != null ? pcd.ENIPClientCount.ToString() : null);
        }
    }
}
