/*
 * Parses a read reply. It starts with a status byte and three extended-status bytes, and may go on
 * with a length byte, a connection reference and that many data bytes. ErrorCodeString joins
 * status and extended status into one hex string.
 */
using System;




using Utilities;
namespace PLX51PBM.CIPObjects
{
	/// <summary>
	/// V1 Messages are not forward compatible. DON'T USE THESE WITH FUTURE VERSION FIRMWARE!
	/// </summary>
	public class PSPBDPV1Class2ReadResponse
	{
		private byte[] rawData;
		private byte status;
		private byte[] extStatus;
		private byte[] data;
		/// <summary>
		/// Raw data read from the device
		/// </summary>
		public byte[] RawData
		{
			get { return rawData; }
			set { rawData = value; }
		}
		public byte Status
		{
			get { return status; }
			set { status = value; }
		}
		public byte[] ExtStatus
		{
			get { return extStatus; }
			set { extStatus = value; }
		}
		public byte[] Data
		{
			get { return data; }
			set { data = value; }
		}
		public string ErrorCodeString
		{
			get
			{
				byte[] codeRaw = new byte[3];
				codeRaw[0] = status;
				// When ExtStatus is shorter than three bytes, the two extended positions stay
				// zero.
				if (extStatus.Length > 2)
				{
					Buffer.BlockCopy(extStatus, 0, codeRaw, 1, 2);
				}
				return ArrayHelper.ConvertArrayToCompactHexString(codeRaw);
			}
		}
		public PSPBDPV1Class2ReadResponse()
		{
			status = 0;
			extStatus = new byte[3];
			data = new byte[0];
		}
		public bool Decode()
		{
			if (rawData.Length < 4)
			{
				return false;
			}
			int idx = 0;
			status = rawData[idx]; idx += 1;
			extStatus = new byte[3];
			Buffer.BlockCopy(rawData, idx, extStatus, 0, 3); idx += 3;
			// A four-byte reply holds only status, so Data is empty and the result is success.
			if (rawData.Length < 5)
			{
				data = new byte[0];
				return true;
			}
			int size = rawData[idx]; idx += 1;
			idx += 1; //skip connection reference ID
			data = new byte[size];
			// With a length byte of 10 and 14 bytes in total, 6 + 10 = 16 is more than 14. The
			// call then returns false, and Data is already a zeroed ten-byte array.
			if (rawData.Length < (idx + size))
			{
				return false;
			}
			Buffer.BlockCopy(rawData, idx, data, 0, size); idx += size;
			return true;
		}
	}
}
