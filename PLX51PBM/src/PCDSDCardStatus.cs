using Utilities;
namespace PLX51PBM.CIPObjects
{
	/// <summary>
	/// One status byte, and only bit 0 (card inserted) is read.
	/// </summary>
	public class PCDSDCardStatus
	{
		private byte rawData;
		private bool inserted;
		/// <summary>
		/// Raw data read from the device
		/// </summary>
		public byte RawData
		{
			get { return rawData; }
			set { rawData = value; }
		}
		/// <summary>
		/// Whether an SD Card is inserted or not
		/// </summary>
		public bool Inserted
		{
			get { return inserted; }
			set { inserted = value; }
		}
		public PCDSDCardStatus()
		{
			inserted = false;
		}
		/// <summary>
		/// Always returns true.
		/// </summary>
		public bool Decode()
		{
			inserted = NumberHelper.CheckBitValue(rawData, 0);
			return true;
		}
	}
}
