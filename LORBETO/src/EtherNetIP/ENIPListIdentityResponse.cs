/*
 * Parses a ListIdentity reply. Encap must hold raw bytes first. Decode decodes the encapsulation,
 * reads the first CPF item's header, passes its 16-byte socket address block to SocketAddress and
 * everything after it to IdentityObject. It returns true only when both sub-decodes succeed. On an
 * early failure the previously held objects remain.
 */
using System;
using LORBETO.CIP;

namespace LORBETO.EtherNetIP
{
	public class ENIPListIdentityResponse
	{
		private ENIPEncap encap;
		private IdentityObject identity;
		private SocketAddress socketAddress;

		public ENIPEncap Encap
		{ get { return encap; } set { encap = value; } }

		public IdentityObject Identity
		{ get { return identity; } set { identity = value; } }

		public SocketAddress SocketAddress
		{ get { return socketAddress; } set { socketAddress = value; } }

		public ENIPListIdentityResponse()
		{
			identity = new IdentityObject();
			socketAddress = new SocketAddress();
		}

		public bool Decode()
		{
			if(encap == null) return false;
			if(encap.Decode() == false) return false;
			// The 24 bytes cover item count, type, length and version (2 bytes each) plus the
			// 16-byte socket address, which is the fixed part read below.
			if(encap.Data.Length < 24) return false;

			int index = 0;

			//item count
			ushort itemCount = BitConverter.ToUInt16(encap.Data, index);
			index += 2;
			if(itemCount < 1) return false;

			//skip type id
			ushort typeID = BitConverter.ToUInt16(encap.Data, index);
			index += 2;
			// Only CPF item type 0x0C is accepted as an identity item.
			if(typeID != 0x0C) return false;

			//skip length
			ushort length = BitConverter.ToUInt16(encap.Data, index);
			index += 2;

			//skip version
			ushort version = BitConverter.ToUInt16(encap.Data, index);
			index += 2;

			byte[] tempBuffer = new byte[16];
			Buffer.BlockCopy(encap.Data, index, tempBuffer, 0, 16);
			index += 16;

			//Socket Address decode
			socketAddress = new SocketAddress();
			socketAddress.RawData = tempBuffer;
			bool socketAddressDecodeCheck = socketAddress.Decode();

			// The identity data runs to the end of the encapsulation data, so any bytes past the
			// first item are passed along too.
			tempBuffer = new byte[encap.Data.Length - index];
			Buffer.BlockCopy(encap.Data, index, tempBuffer, 0, tempBuffer.Length);

			//Identity object decode
			identity = new IdentityObject();
			identity.RawData = tempBuffer;
			bool identityObjectDecodeCheck = identity.Decode();

			return socketAddressDecodeCheck & identityObjectDecodeCheck;
		}
	}
}
