namespace PLX51PBM.CIPObjects
{
	/// <summary>
	/// V1 Messages are not forward compatible. DON'T USE THESE WITH FUTURE VERSION FIRMWARE!
	/// </summary>
	public class PSPBDPV1Class2AbortRequest
	{
		private byte[] rawData;
		private byte connectionReference;
		private byte subnet;
		private byte instanceReasonCode;

		/// <summary>
		/// Raw data read from the device
		/// </summary>
		public byte[] RawData
		{
			get { return rawData; }
			set { rawData = value; }
		}
		public byte ConnectionReference
		{
			get { return connectionReference; }
			set { connectionReference = value; }
		}
		/// <summary>
		/// Subnet to reset from. Set to Zero (0) to leave default.
		/// </summary>
		public byte Subnet
		{
			get { return subnet; }
			set { subnet = value; }
		}
		public byte InstanceReasonCode
		{
			get { return instanceReasonCode; }
			set { instanceReasonCode = value; }
		}
		public PSPBDPV1Class2AbortRequest()
		{
			connectionReference = 0;
			subnet = 0;
			instanceReasonCode = 0;
		}
		/// <summary>
		/// Seven-byte message. Bytes 0 to 3 stay zero, then the connection reference, subnet and
		/// instance/reason code fill bytes 4, 5 and 6.
		/// </summary>
		public void Encode()
		{
			int idx = 4;
			byte[] raw = new byte[7];
			raw[idx] = connectionReference; idx++;
			raw[idx] = subnet; idx++;
			raw[idx] = instanceReasonCode; idx++;
			rawData = raw;
		}
		/// <summary>
		/// Reads the three fields from bytes 4 to 6, where Encode puts them. It needs at least seven
		/// bytes and ignores any extra.
		/// </summary>
		public bool Decode()
		{
			if (rawData.Length < 7)
			{
				return false;
			}
			int idx = 4;
			connectionReference = rawData[idx]; idx++;
			subnet = rawData[idx]; idx++;
			instanceReasonCode = rawData[idx]; idx++;
			return true;
		}
	}
}
