using System;






namespace PLX51PBM.CIPObjects
{
	/// <summary>
	/// Class 2 initialize message. The fixed part is 20 bytes, followed by a source block and a
	/// destination block whose sizes depend on SourceType and DestinationType.
	/// </summary>
	public class PSPBDPV1Class2InitializeRequest
	{
		private byte[] rawData;
		private UInt32 timeout; //seconds -- Note: ignored server side.
		private byte slaveAddress;
		private ushort sendTimeout; //milliseconds
		private ushort featuresSupported;
		private ushort profileFeaturesSupported;
		private ushort profileIdentNumber;
		private byte sourceType;
		private byte sourceAddressLength;
		private byte destinationType;
		private byte destinationAddressLength;
		private byte sourceAPI;
		private byte sourceSCL;
		private byte[] sourceNetAddress;
		private byte[] sourceMACAddress;
		private byte destinationAPI;
		private byte destinationSCL;
		private byte[] destinationNetAddress;
		private byte[] destinationMACAddress;

		/// <summary>
		/// Raw data read from the device
		/// </summary>
		public byte[] RawData
		{
			get { return rawData; }
			set { rawData = value; }
		}
		/// <summary>
		/// Timeout waiting for response (seconds)
		/// </summary>
		public UInt32 Timeout
		{
			get { return timeout; }
			set { timeout = value; }
		}
		public byte SlaveAddress
		{
			get { return slaveAddress; }
			set { slaveAddress = value; }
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
		/// <summary>
		/// Source Type. Use 0 to connect using IP Address and 1 to use MAC Address (not MAU)
		/// </summary>
		public byte SourceType
		{
			get { return sourceType; }
			set { sourceType = value; }
		}
		/// <summary>
		/// Source Address Length. Calculated on Encode(). Length in bytes of next section.
		/// </summary>
		public byte SourceAddressLength
		{
			get { return sourceAddressLength; }
			set { sourceAddressLength = value; }
		}
		/// <summary>
		/// Destination Type. Use 0 to connect using IP Address and 1 to use MAC Address (not MAU)
		/// </summary>
		public byte DestinationType
		{
			get { return destinationType; }
			set { destinationType = value; }
		}
		/// <summary>
		/// Destination Address Length. Calculated on Encode(). Length in bytes of next section.
		/// </summary>
		public byte DestinationAddressLength
		{
			get { return destinationAddressLength; }
			set { destinationAddressLength = value; }
		}
		public byte SourceAPI
		{
			get { return sourceAPI; }
			set { sourceAPI = value; }
		}
		public byte SourceSCL
		{
			get { return sourceSCL; }
			set { sourceSCL = value; }
		}
		/// <summary>
		/// Will be IP address (6 bytes in size
		/// </summary>
		public byte[] SourceNetAddress
		{
			get { return sourceNetAddress; }
			set { sourceNetAddress = value; }
		}
		/// <summary>
		/// Will be MAC address (0 or 4 bytes in size)
		/// </summary>
		public byte[] SourceMACAddress
		{
			get { return sourceMACAddress; }
			set { sourceMACAddress = value; }
		}
		public byte DestinationAPI
		{
			get { return destinationAPI; }
			set { destinationAPI = value; }
		}
		public byte DestinationSCL
		{
			get { return destinationSCL; }
			set { destinationSCL = value; }
		}
		/// <summary>
		/// Will be IP address (6 bytes in size
		/// </summary>
		public byte[] DestinationNetAddress
		{
			get { return destinationNetAddress; }
			set { destinationNetAddress = value; }
		}
		/// <summary>
		/// Will be MAC address (0 or 4 bytes in size)
		/// </summary>
		public byte[] DestinationMACAddress
		{
			get { return destinationMACAddress; }
			set { destinationMACAddress = value; }
		}
		public PSPBDPV1Class2InitializeRequest()
		{
			timeout = 0;
			slaveAddress = 0;
			sendTimeout = 0;
			featuresSupported = 0;
			profileFeaturesSupported = 0;
			profileIdentNumber = 0;
			sourceType = 0;
			sourceAddressLength = 0;
			destinationType = 0;
			destinationAddressLength = 0;
			sourceAPI = 0;
			sourceSCL = 0;
			sourceNetAddress = new byte[6];
			sourceMACAddress = new byte[0];
			destinationAPI = 0;
			destinationSCL = 0;
			destinationNetAddress = new byte[6];
			destinationMACAddress = new byte[0];
		}
		public void Encode()
		{
			int idx = 0;
			// Block length counts the API and SCL bytes plus, for type 1, the six-byte network
			// address and the MAC bytes. Type 0 gives 2, and type 1 with a 4-byte MAC gives 12. A
			// MAC longer than 247 bytes overflows the byte.
			sourceAddressLength = (byte)(sourceType == 0 ? 2 : 8 + sourceMACAddress.Length);
			destinationAddressLength = (byte)(destinationType == 0 ? 2 : 8 + destinationMACAddress.Length);
			// Example: source type 1 with a 4-byte MAC and destination type 0 gives 20 + 12 + 2 =
			// 34 bytes.
			byte[] raw = new byte[20 + sourceAddressLength + destinationAddressLength];
			// Timeout is written first, in host byte order (little-endian on Windows), like every
			// multi-byte field here.
			Buffer.BlockCopy(BitConverter.GetBytes(timeout), 0, raw, idx, 4); idx += 4;
			// Slave address is followed by three zero bytes, so the send timeout starts at offset
			// 8.
			raw[idx] = slaveAddress; idx++; idx += 3;
			Buffer.BlockCopy(BitConverter.GetBytes(sendTimeout), 0, raw, idx, 2); idx += 2;
			Buffer.BlockCopy(BitConverter.GetBytes(featuresSupported), 0, raw, idx, 2); idx += 2;
			Buffer.BlockCopy(BitConverter.GetBytes(profileFeaturesSupported), 0, raw, idx, 2); idx += 2;
			Buffer.BlockCopy(BitConverter.GetBytes(profileIdentNumber), 0, raw, idx, 2); idx += 2;
			raw[idx] = sourceType; idx++;
			raw[idx] = sourceAddressLength; idx++;
			raw[idx] = destinationType; idx++;
			raw[idx] = destinationAddressLength; idx++;
			raw[idx] = sourceAPI; idx++;
			raw[idx] = sourceSCL; idx++;
			// Type 0 sends only API and SCL. Type 1 also needs SourceNetAddress to hold at least
			// six bytes, or BlockCopy throws.
			if (sourceType == 1)
			{
				Buffer.BlockCopy(sourceNetAddress, 0, raw, idx, 6); idx += 6;
				Buffer.BlockCopy(sourceMACAddress, 0, raw, idx, sourceMACAddress.Length); idx += sourceMACAddress.Length;
			}
			raw[idx] = destinationAPI; idx++;
			raw[idx] = destinationSCL; idx++;
			// Same rule as the source block, using DestinationNetAddress.
			if (destinationType == 1)
			{
				Buffer.BlockCopy(destinationNetAddress, 0, raw, idx, 6); idx += 6;
				Buffer.BlockCopy(destinationMACAddress, 0, raw, idx, destinationMACAddress.Length); idx += destinationMACAddress.Length;
			}
			rawData = raw;
		}
	}
}
