using PALinkObjects;
using Utilities;
namespace PLX51PBM.CIPObjects
{
	/// <summary>
	/// One status byte: bit 0 enabled, bit 1 ring (clear means linear), bit 2 fault. Other bits are
	/// ignored.
	/// </summary>
	public class PCDDLRStatus
	{
		private byte rawData;
		private bool enabled;
		private PCDDLRTopologyType topology;
		private bool fault;
		/// <summary>
		/// Raw data read from the device
		/// </summary>
		public byte RawData
		{
			get { return rawData; }
			set { rawData = value; }
		}
		/// <summary>
		/// DLR Enabled
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
		/// <summary>
		/// DLR Topology
		/// </summary>
		public PCDDLRTopologyType Topology
		{
			get { return topology; }
			set { topology = value; }
		}
		/// <summary>
		/// DLR Fault condition
		/// </summary>
		public bool Fault
		{
			get { return fault; }
			set { fault = value; }
		}
		public PCDDLRStatus()
		{
			enabled = false;
			topology = PCDDLRTopologyType.Linear;
			fault = false;
		}
		/// <summary>
		/// Always returns true, since every byte value decodes.
		/// </summary>
		public bool Decode()
		{
			enabled = NumberHelper.CheckBitValue(rawData, 0);
			topology = NumberHelper.CheckBitValue(rawData, 1) ? PCDDLRTopologyType.Ring : PCDDLRTopologyType.Linear;
			fault = NumberHelper.CheckBitValue(rawData, 2);
			return true;
		}
	}
}
