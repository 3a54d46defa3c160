using Utilities;
namespace PLX51PBM.CIPObjects
{
	/// <summary>
	/// One status byte: bit 0 NTP enabled, bit 1 locked to the server. Other bits are ignored.
	/// </summary>
	public class PCDNTPStatus
	{
		private byte rawData;
		private bool enabled;
		private bool locked;
		/// <summary>
		/// Raw data read from the device
		/// </summary>
		public byte RawData
		{
			get { return rawData; }
			set { rawData = value; }
		}
		/// <summary>
		/// Whether NTP is enabled or not
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
		/// <summary>
		/// Whether the device's system time is locked to the NTP server.
		/// If NTP has completed the initial time/date adjustment for the current NTP session. The system time will 
		/// continue to be adjusted periodically by NTP.
		/// </summary>
		public bool Locked
		{
			get { return locked; }
			set { locked = value; }
		}
		public PCDNTPStatus()
		{
			enabled = false;
			locked = false;
		}
		/// <summary>
		/// Always returns true. Both flags stay false until RawData is set and this runs.
		/// </summary>
		public bool Decode()
		{
			enabled = NumberHelper.CheckBitValue(rawData, 0);
			locked = NumberHelper.CheckBitValue(rawData, 1);
			return true;
		}
	}
}
