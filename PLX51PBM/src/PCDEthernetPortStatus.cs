using Utilities;
namespace PLX51PBM.CIPObjects
{
	/// <summary>
	/// One port status byte: bit 0 link up, bit 1 port mirroring enabled. Other bits are ignored.
	/// </summary>
	public class PCDEthernetPortStatus
	{
		private byte rawData;
		private bool linkUp;
		private bool portMirrorEnable;
		/// <summary>
		/// Raw data read from the device
		/// </summary>
		public byte RawData
		{
			get { return rawData; }
			set { rawData = value; }
		}
		/// <summary>
		/// Whether the ethernet port's link is up or down
		/// </summary>
		public bool LinkUp
		{
			get { return linkUp; }
			set { linkUp = value; }
		}
		/// <summary>
		/// Whether Port Mirroring for the ethernet port is enabled
		/// </summary>
		public bool PortMirrorEnable
		{
			get { return portMirrorEnable; }
			set { portMirrorEnable = value; }
		}
		public PCDEthernetPortStatus()
		{
			linkUp = false;
			portMirrorEnable = false;
		}
		/// <summary>
		/// Always returns true. The flags keep their defaults until this runs.
		/// </summary>
		public bool Decode()
		{
			linkUp = NumberHelper.CheckBitValue(rawData, 0);
			portMirrorEnable = NumberHelper.CheckBitValue(rawData, 1);
			return true;
		}
	}
}
