/*
 * Wraps a Common Packet Format table in a SendRRData encapsulation. Encode writes the interface
 * handle, the timeout and the encoded CPF into the data of a new ENIPEncap, encodes it and
 * replaces Encap. Decode reverses this from an Encap whose fields are already decoded, and it
 * replaces the CPF object.
 */
using System;

namespace LORBETO.EtherNetIP
{
	public class ENIPSendRRData
	{
		private ENIPEncap encap;			//ENIP encapsulation
		private uint interfaceHandle;		//4byte handle identifier, 0 = CIP
		private ushort timeout;				//2byte timeout request in seconds before message expires
		private ENIPCommonPacketFormat commonPacketFormat;

		public ENIPEncap Encap
		{ get { return encap; } set { encap = value; } }

		public uint InterfaceHandle
		{ get { return interfaceHandle; } set { interfaceHandle = value; } }

		public ushort Timeout
		{ get { return timeout; } set { timeout = value; } }

		public ENIPCommonPacketFormat CommonPacketFormat
		{ get { return commonPacketFormat; } set { commonPacketFormat = value; } }

		public ENIPSendRRData()
		{
			interfaceHandle = 0;
			timeout = 10;
			commonPacketFormat = new ENIPCommonPacketFormat();
		}

		public void Encode()
		{
			int index = 0;

			commonPacketFormat.Encode();
			// The CPF is encoded first so its length sizes the buffer; for example, two items with
			// empty data give 2 + 4 + 4 = 10 CPF bytes, 16 data bytes and a 40-byte message.
			byte[] rrData = new byte[6 + commonPacketFormat.RawData.Length];

			//Item ID
			Buffer.BlockCopy(BitConverter.GetBytes(interfaceHandle), 0, rrData, index, 4);
			index += 4;

			//Timeout
			Buffer.BlockCopy(BitConverter.GetBytes(timeout), 0, rrData, index, 2);
			index += 2;

			//CPF
			Buffer.BlockCopy(commonPacketFormat.RawData, 0, rrData, index, commonPacketFormat.RawData.Length);

			ENIPEncap enip = new ENIPEncap();
			enip.Data = rrData;
			enip.Command = ENIPEncap.ENIPCommand.SendRRData;
			enip.Status = ENIPEncap.ENIPStatus.Success;
			enip.SenderContext = 0;
			// Session handle and sender context are always written as zero here.
			enip.SessionHandle = 0;
			enip.Encode();

			encap = enip;
		}

		public bool Decode()
		{
			// Encap must already be decoded, because only its Command and Data are read here.
			if(encap.Command != ENIPEncap.ENIPCommand.SendRRData) return false;

			byte[] rrData = encap.Data;
			if(rrData.Length < 6) return false;

			int index = 0;

			//Item ID
			interfaceHandle = BitConverter.ToUInt32(rrData, index);
			index += 4;

			//Timeout
			timeout = BitConverter.ToUInt16(rrData, index);
			index += 2;

			//CPF
			byte[] tempData = new byte[rrData.Length - 6];
			Buffer.BlockCopy(rrData, 6, tempData, 0, rrData.Length - 6);
			commonPacketFormat = new ENIPCommonPacketFormat();
			commonPacketFormat.RawData = tempData;
			return commonPacketFormat.Decode();
		}
	}
}
