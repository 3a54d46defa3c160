using System;






namespace PLX51PBM.CIPObjects
{
	/// <summary>
	/// V1 Messages are not forward compatible. DON'T USE THESE WITH FUTURE VERSION FIRMWARE!
	/// </summary>
	public class PSPBDPV1Class2WriteRequest
	{
		private byte[] rawData;
		private UInt32 timeout; //seconds -- Note: ignored server side. Only used for routing request
		private byte connectionReference;
		private byte slotNumber;
		private byte index;
		private byte[] data;
		/// <summary>
		/// Raw data read from the device
		/// </summary>
		public byte[] RawData
		{
			get { return rawData; }
			set { rawData = value; }
		}
		public UInt32 Timeout
		{
			get { return timeout; }
			set { timeout = value; }
		}
		public byte ConnectionReference
		{
			get { return connectionReference; }
			set { connectionReference = value; }
		}
		public byte SlotNumber
		{
			get { return slotNumber; }
			set { slotNumber = value; }
		}
		public byte Index
		{
			get { return index; }
			set { index = value; }
		}
		/// <summary>
		/// Data payload, raw. Length of payload must be the same as was sent on the original read request
		/// </summary>
		public byte[] Data
		{
			get { return data; }
			set { data = value; }
		}
		public PSPBDPV1Class2WriteRequest()
		{
			timeout = 0;
			connectionReference = 0;
			slotNumber = 0;
			index = 0;
			data = new byte[0];
		}
		/// <summary>
		/// Same layout as the read request, but byte 7 carries the payload length and the payload
		/// follows: 10 data bytes give 18 bytes in all.
		/// </summary>
		public void Encode()
		{
			int idx = 0;
			byte[] raw = new byte[8 + data.Length];
			Buffer.BlockCopy(BitConverter.GetBytes(timeout), 0, raw, idx, 4); idx += 4;
			raw[idx] = connectionReference; idx++;
			raw[idx] = slotNumber; idx++;
			raw[idx] = index; idx++;
			// The length is cast to a byte, so a payload over 255 bytes stores a wrapped length.
			// Data must not be null.
			raw[idx] = (byte)(data.Length); idx++;
			Buffer.BlockCopy(data, 0, raw, idx, data.Length); idx += data.Length;
			rawData = raw;
		}
	}
}
