/*
 * Parses the reply to a class 2 initialize request. The 13 bytes are one status byte, three
 * extended-status bytes, four 16-bit words and a connection reference byte. A caller sets RawData
 * and then calls Decode.
 */
using System;






namespace PLX51PBM.CIPObjects
{
	/// <summary>
	/// V1 Messages are not forward compatible. DON'T USE THESE WITH FUTURE VERSION FIRMWARE!
	/// </summary>
	public class PSPBDPV1Class2InitializeResponse
	{
		private byte[] rawData;
		private byte status;
		/// <summary>
		/// The constructor makes this three bytes long, and Decode fills it in place. If a caller
		/// assigns an array shorter than three bytes, the copy in Decode throws.
		/// </summary>
		private byte[] extStatus;
		private ushort sendTimeout; //milliseconds
		private ushort featuresSupported;
		private ushort profileFeaturesSupported;
		private ushort profileIdentNumber;
		private byte connectionReference;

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
		public ushort SendTimeout
		{
			get { return sendTimeout; }
			set { sendTimeout = value; }
		}
		public ushort FeaturesSupported
		{
			get { return featuresSupported; }
			set { featuresSupported = value; }
		}
		public ushort ProfileFeaturesSupported
		{
			get { return profileFeaturesSupported; }
			set { profileFeaturesSupported = value; }
		}
		public ushort ProfileIdentNumber
		{
			get { return profileIdentNumber; }
			set { profileIdentNumber = value; }
		}
		public byte ConnectionReference
		{
			get { return connectionReference; }
			set { connectionReference = value; }
		}
		public PSPBDPV1Class2InitializeResponse()
		{
			status = 0;
			extStatus = new byte[3];
			sendTimeout = 0;
			featuresSupported = 0;
			profileFeaturesSupported = 0;
			profileIdentNumber = 0;
			connectionReference = 0;
		}
		/// <summary>
		/// The layout adds up to 1 + 3 + 2 + 2 + 2 + 2 + 1 = 13 bytes. A shorter reply returns
		/// false and leaves every field as it was. Extra bytes are ignored.
		/// </summary>
		public bool Decode()
		{
			if (rawData.Length < 13)
			{
				return false;
			}
			int idx = 0;
			status = rawData[idx]; idx += 1;
			Buffer.BlockCopy(rawData, idx, extStatus, 0, 3); idx += 3;
			// Each word is read in the machine's byte order. On a little-endian host, bytes 0xE8
			// 0x03 give a send timeout of 1000.
			sendTimeout = BitConverter.ToUInt16(rawData, idx); idx += 2;
			featuresSupported = BitConverter.ToUInt16(rawData, idx); idx += 2;
			profileFeaturesSupported = BitConverter.ToUInt16(rawData, idx); idx += 2;
			profileIdentNumber = BitConverter.ToUInt16(rawData, idx); idx += 2;
			connectionReference = rawData[idx]; idx++;
			return true;
		}
	}
}
