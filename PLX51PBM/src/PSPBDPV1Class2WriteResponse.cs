/*
 * Parses a five-byte write reply made of a status byte, three extended-status bytes and a length
 * byte. ErrorCodeString packs status and the first two extended bytes into hex.
 */
using System;




using Utilities;
namespace PLX51PBM.CIPObjects
{
	/// <summary>
	/// V1 Messages are not forward compatible. DON'T USE THESE WITH FUTURE VERSION FIRMWARE!
	/// </summary>
	public class PSPBDPV1Class2WriteResponse
	{
		private byte[] rawData;
		private byte status;
		private byte[] extStatus;
		private byte dataLength;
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
		public byte DataLength
		{
			get { return dataLength; }
			set { dataLength = value; }
		}
		public string ErrorCodeString
		{
			get
			{
				byte[] codeRaw = new byte[3];
				codeRaw[0] = status;
				if (extStatus.Length > 2)
				{
					Buffer.BlockCopy(extStatus, 0, codeRaw, 1, 2);
				}
				return ArrayHelper.ConvertArrayToCompactHexString(codeRaw);
			}
		}
		public PSPBDPV1Class2WriteResponse()
		{
			status = 0;
			extStatus = new byte[3];
			dataLength = 0;
		}
		public bool Decode()
		{
			// Fewer than five bytes returns false and leaves the fields unchanged. Bytes past the
			// fifth are ignored.
			if (rawData.Length < 5)
			{
				return false;
			}
			int idx = 0;
			status = rawData[idx]; idx += 1;
			// A new array is made on each call, so an ExtStatus array a caller got earlier keeps
			// its old bytes.
			extStatus = new byte[3];
			Buffer.BlockCopy(rawData, idx, extStatus, 0, 3); idx += 3;
			dataLength = rawData[idx]; idx += 1;
			return true;
		}
	}
}
