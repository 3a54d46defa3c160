using Utilities;
namespace PLX51PBM.CIPObjects
{
	/// <summary>
	/// One status byte, and only bit 0 (duplicate IP) is read.
	/// </summary>
	public class PCDEthernetStatus
	{
		private byte rawData;
		private bool duplicateIP;
		/// <summary>
		/// Raw data read from the device
		/// </summary>
		public byte RawData
		{
			get { return rawData; }
			set { rawData = value; }
		}
		/// <summary>
		/// Whether this device has a duplicate IP address or not
		/// </summary>
		public bool DuplicateIP
		{
			get { return duplicateIP; }
			set { duplicateIP = value; }
		}
		public PCDEthernetStatus()
		{
			duplicateIP = false;
		}
		/// <summary>
		/// Always returns true. Call it after setting RawData.
		/// </summary>
		public bool Decode()
		{
			duplicateIP = NumberHelper.CheckBitValue(rawData, 0);
			return true;
		}
	}
}
