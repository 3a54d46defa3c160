using System;
using System.Runtime.InteropServices;

using DTMBase;

namespace ZalteNor
{
	/// <summary>
	/// Observe view of the PA Link-FT DTM: the general, bus and PCD status of the
	/// gateway, read through the parent communication DTM.
	/// </summary>
	[Guid("AFC32796-31AF-4C51-8258-84354F202825")]
	[ProgId("Sydenex.ZalteNorObserveUC")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class ZalteNorObserveUC : ParentLinkObserveUC
	{
		private ZalteNorDTM ZalteNorDtm
		{
			// This throws InvalidCastException when Dtm is not a ZalteNorDTM, so the view works
			// only under that DTM.
			get { return (ZalteNorDTM)Dtm; }
		}

		protected override bool UpConnectionOpen
		{
			get { return ZalteNorDtm.UpConnectionOpen; }
		}

		protected override void RequestUpConnection()
		{
			ZalteNorDtm.InternalRequestUpConnection();
		}

		protected override void RequestStatusUpdates()
		{
			ZalteNorDtm.RequestPALinkGeneralStatusUpdate();
			ZalteNorDtm.RequestPALinkBusStatusUpdate();
			ZalteNorDtm.RequestPALinkPCDStatusUpdate();
		}

		protected override void ShowValues()
		{
			PALinkObjects.PALinkObjectGeneralStatus general = ZalteNorDtm.PALinkObjectGeneralStatus;
			// The bus and PCD objects are checked only for null, not for RawData as general is. An
			// object present before any data arrives is shown with whatever its fields hold.
			PALinkObjects.PALinkObjectPAStatistics bus = ZalteNorDtm.PALinkObjectBusStatistics;
			PALinkObjects.PCDObjectGeneralStatus pcd = ZalteNorDtm.PCDObjectGeneralStatus;
			// The general status object exists from the start; it has data once RawData is set.
			bool generalValid = general != null && general.RawData != null;

			// Every general item is passed as null until general.RawData is set.
			AddItem("Profibus state", generalValid ? general.ProfibusState : null);
			AddItem("Master node address", generalValid ? general.MasterNodeAddress.ToString() : null);
			AddItem("Configuration valid", generalValid ? general.ConfigValid.ToString() : null);
			AddItem("Bandwidth utilization", generalValid ? general.ProfibusBandwidthUtilization.ToString() : null);
			AddItem("Live stations", generalValid ? LiveStations(general.SlavesLiveList) : null);
			// Voltages are shown with two decimals and the current with three, e.g. 0.0184 A as
			// "0.018".
			AddItem("Fieldbus voltage (V)", bus != null ? bus.FieldbusVoltagePort.ToString("0.00") : null);
			AddItem("Fieldbus current (A)", bus != null ? bus.FieldbusCurrent.ToString("0.000") : null);
			AddItem("Power conditioner voltage (V)", bus != null ? bus.PowerConditionerVoltage.ToString("0.00") : null);
			AddItem("Port trips", bus != null ? bus.PortTripCounter.ToString() : null);
			AddItem("Firmware", pcd != null ? pcd.MainExeRevisionString : null);
			AddItem("Uptime (s)", pcd != null ? pcd.Uptime.ToString() : null);
			AddItem("Temperature (C)", pcd != null ? pcd.DeviceTemperature.ToString("0.0") : null);
			AddItem("EtherNet/IP clients", pcd != null ? pcd.ENIPClientCount.ToString() : null);
		}
	}
}
