using System;

namespace LORBETO.EtherNetIP
{
	/// <summary>
	/// Object that contains the ENIPDataAddress methods and table values
	/// </summary>
	public class ENIPDataAddressItem
	{
		/// <summary>
		/// Enumeration containing the common packet format declarations (specification travesius)
		/// </summary>
		public enum ENIPCommonPacketFormatItem : ushort
		{
			/// <summary>
			/// Assigned to pass a null message for certain CIP commands that don't use Common Packet Format
			/// </summary>
			NullAddressItem	= 0,
			/// <summary>
			/// Address Item assigned for message that require a connection id
			/// </summary>
			ConnectedAddressItem = 0xA1,
			/// <summary>
			/// Address Item assigned for messages containing a connection id and messaging sequence number
			/// </summary>
			SequencedAddressItem = 0x8002,
			/// <summary>
			/// Unconnected messaging Data Type
			/// </summary>
			UnconnectedDataItem = 0xB2,
			/// <summary>
			/// Connected data item
			/// </summary>
			ConnectedDataItem = 0xB1,
			/// <summary>
			/// Address Item assigned for use with Originator to Target for Class 1
			/// </summary>
			SocketAddressItemOT = 0x8000,
			/// <summary>
			/// Address Item assigned for use with Target to Originator for Class 1
			/// </summary>
			SocketAddressItemTO = 0x8001
		};

		/// <summary>
		/// The wire form is a 2-byte type ID, a 2-byte length and then the data bytes.
		/// </summary>
		private byte[] rawData;
		private ENIPCommonPacketFormatItem typeID;	//2byte CPF ID code
		private byte[] data;

		/// <summary>
		/// Gets and sets the raw binary ENIPDataAddressItem data
		/// </summary>
		public byte[] RawData
		{ get { return rawData; } set { rawData = value; } }

		/// <summary>
		/// Gets the ENIPCommonPacketFormatItem that identifies this address item
		/// </summary>
		public ENIPCommonPacketFormatItem TypeID
		{ get { return typeID; } set { typeID = value; } }

		/// <summary>
		/// Gets and sets the binary representation of the data contained within the address item
		/// </summary>
		public byte[] Data
		{ get { return data; } set { data = value; } }

		/// <summary>
		/// Object that contains the ENIPDataAddress methods and table values
		/// </summary>
		public ENIPDataAddressItem()
		{
			this.typeID = ENIPCommonPacketFormatItem.NullAddressItem;
			// An empty array rather than null, so Encode can read Length right away.
			this.data = new byte[0];
		}

		/// <summary>
		/// Encodes the all the elements in this ENIPDataAddressItem so the data is in a binary format compatible with EIP sector
		/// </summary>
		public void Encode()
		{
			int index = 0;

			//type id
			byte[] encap = new byte[4 + this.data.Length];
			// Example: type 0xB2 with 6 data bytes encodes to 10 bytes, B2 00 06 00 followed by
			// the data.
			Buffer.BlockCopy(BitConverter.GetBytes((ushort)this.typeID), 0, encap, index, 2);
			index += 2;
			//data length
			Buffer.BlockCopy(BitConverter.GetBytes(this.data.Length), 0, encap, index, 2);
			index += 2;
			//data
			Buffer.BlockCopy(this.data, 0, encap, index, this.data.Length);
			index += 2;

			rawData = encap;
		}

		/// <summary>
		/// Decodes the binary represenation of an ENIPDataAddressItem storing contents in instance
		/// </summary>
		/// <returns>True when successful</returns>
		public bool Decode()
		{
			// The 4-byte type and length header must be present before anything is read.
			if(rawData.Length < 4) return false;

			int index = 0;

			typeID = (ENIPCommonPacketFormatItem)BitConverter.ToUInt16(rawData, index);
			index += 2;
			int dataLength = BitConverter.ToUInt16(rawData, index);
			index += 2;

			// Fails when fewer bytes follow than the length field states; any bytes past that
			// length are ignored.
			if(rawData.Length < 4 + dataLength) return false;

			data = new byte[dataLength];
            Buffer.BlockCopy(rawData, 4, data, 0, dataLength);
			return true;
		}
	}
}
