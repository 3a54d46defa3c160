/*
 * Builds and parses an eight-byte read request. It holds a four-byte timeout, then one byte each
 * for connection reference, slot, index and data length. Encode and Decode use the same layout, so
 * decoding an encoded array returns the same values.
 */
using System;






namespace PLX51PBM.CIPObjects
{
	/// <summary>
	/// V1 Messages are not forward compatible. DON'T USE THESE WITH FUTURE VERSION FIRMWARE!
	/// </summary>
	public class PSPBDPV1Class2ReadRequest
	{
		private byte[] rawData;
		private UInt32 timeout; //seconds -- Note: ignored server side. Only used for routing request
		private byte connectionReference;
		private byte slotNumber;
		private byte index;
		/// <summary>
		/// Carried as one byte, so a request can ask for at most 255 bytes.
		/// </summary>
		private byte dataLength;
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
		public byte DataLength
		{
			get { return dataLength; }
			set { dataLength = value; }
		}
		public PSPBDPV1Class2ReadRequest()
		{
			timeout = 0;
			connectionReference = 0;
			slotNumber = 0;
			index = 0;
			dataLength = 0;
		}
		/// <summary>
		/// Each call replaces RawData with a new array. The timeout is written in the machine's
		/// byte order.
		/// </summary>
		public void Encode()
		{
			int idx = 0;
			byte[] raw = new byte[8];
			Buffer.BlockCopy(BitConverter.GetBytes(timeout), 0, raw, idx, 4); idx += 4;
			raw[idx] = connectionReference; idx++;
			raw[idx] = slotNumber; idx++;
			raw[idx] = index; idx++;
			raw[idx] = dataLength; idx++;
			rawData = raw;
		}
		/// <summary>
		/// Needs at least eight bytes. Fewer returns false and leaves the fields unchanged, and
		/// extra bytes are ignored.
		/// </summary>
		public bool Decode()
		{
			if (rawData.Length < 8)
			{
				return false;
			}
			int idx = 0;
			timeout = BitConverter.ToUInt32(rawData, idx); idx += 4;
			connectionReference = rawData[idx]; idx++;
			slotNumber = rawData[idx]; idx++;
			index = rawData[idx]; idx++;
			dataLength = rawData[idx]; idx++;
			return true;
		}
	}
}
