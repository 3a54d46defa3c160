using System;
using System.Collections.Generic;

namespace LORBETO.EtherNetIP
{
	/// <summary>
	/// Provides an object and methods for encoding and decoding the Common Packet Format
	/// </summary>
	public class ENIPCommonPacketFormat
	{
		private byte[] rawData;
		private List<ENIPDataAddressItem> cPFItems;

		/// <summary>
		/// Gets and sets the raw binary CPF message
		/// </summary>
		public byte[] RawData
		{ get { return rawData; } set { rawData = value; } }

		/// <summary>
		/// Gets and sets the CFP as a list of ENIPDataAddressItems
		/// </summary>
		public List<ENIPDataAddressItem> CPFItems
		{ get { return cPFItems; } set { cPFItems = value; } }

		/// <summary>
		/// Provides an object and methods for encoding and decoding the Common Packet Format
		/// </summary>
		public ENIPCommonPacketFormat()
		{
			cPFItems = new List<ENIPDataAddressItem>();
		}

		/// <summary>
		/// Adds an ENIPDataAddressItem to the collection
		/// </summary>
		/// <param name="typeID">DataAddressItem type id</param>
		/// <param name="data">DataAddressItem raw data</param>
		public void AddCPFItem(ENIPDataAddressItem.ENIPCommonPacketFormatItem typeID, byte[] data)
		{
			ENIPDataAddressItem ecpfItem = new ENIPDataAddressItem();
			ecpfItem.TypeID = typeID;
			ecpfItem.Data = data;
			cPFItems.Add(ecpfItem);
		}

		/// <summary>
		/// Adds an ENIPDataAddressItem to the collection
		/// </summary>
		/// <param name="typeID">DataAddressItem type id</param>
		/// <param name="sequenceNumber">DataAddressItem sequence number</param>
		/// <param name="data">DataAddressItem data</param>
		public void AddCPFItem(ENIPDataAddressItem.ENIPCommonPacketFormatItem typeID, ushort sequenceNumber, byte[] data)
		{
			ENIPDataAddressItem ecpfItem = new ENIPDataAddressItem();
			ecpfItem.TypeID = typeID;
			byte[] sequencedData = BitConverter.GetBytes(sequenceNumber);
			byte[] temp = new byte[data.Length + 2];
			Buffer.BlockCopy(sequencedData, 0, temp, 0, 2);
			Buffer.BlockCopy(data, 0, temp, 2, data.Length);
			ecpfItem.Data = temp;
			cPFItems.Add(ecpfItem);
		}

		/// <summary>
		/// Adds an ENIPDataAddressItem to the collection
		/// </summary>
		/// <param name="typeID">DataAddressItem type id</param>
		public void AddCPFItem(ENIPDataAddressItem.ENIPCommonPacketFormatItem typeID)
		{
			ENIPDataAddressItem ecpfItem = new ENIPDataAddressItem();
			ecpfItem.TypeID = typeID;
			ecpfItem.Data = new byte[0];
			cPFItems.Add(ecpfItem);
		}

        /// <summary>
        /// Searches through the collection of ENIPDataAddressItems and returns the data declared within
        /// </summary>
        /// <param name="typeID">ENIPDataAddressItem type id to find</param>
        /// <param name="data">byte data array (reference)</param>
        /// <returns>Returns true if a matching item was found</returns>
        public bool ReturnDataFromMatchingItem(ENIPDataAddressItem.ENIPCommonPacketFormatItem typeID, ref byte[] data)
        {
            foreach (ENIPDataAddressItem dataAddressItem in this.cPFItems)
            {
                if (dataAddressItem.TypeID == typeID)
                {
                    data = dataAddressItem.Data;
                    return true;
                }
            }

            return false;
        }

		/// <summary>
		/// Encodes the Common Packet Format so that the table of ENIPDataAddress items is converted into a binary format compatible with EIP standard
		/// </summary>
		public void Encode()
		{
			int tableEncodedSize = 2;	//size for item count field
			foreach(ENIPDataAddressItem ecpfItem in this.cPFItems)
			{
				ecpfItem.Encode();
				tableEncodedSize += ecpfItem.RawData.Length;
			}

			byte[] encap = new byte[tableEncodedSize];
			int index = 0;

			//Item Count
			Buffer.BlockCopy(BitConverter.GetBytes((ushort)this.cPFItems.Count), 0, encap, index, 2);
			index += 2;

			foreach(ENIPDataAddressItem ecpfItem in this.cPFItems)
			{
				Buffer.BlockCopy(ecpfItem.RawData, 0, encap, index, ecpfItem.RawData.Length);
				index += ecpfItem.RawData.Length;
			}

			rawData = encap;
		}

		/// <summary>
		/// Decodes the Common Packet Format raw data into a table of ENIPDataAddressItems
		/// </summary>
		/// <returns>True on success</returns>
		public bool Decode()
		{
			cPFItems = new List<ENIPDataAddressItem>();

			if(rawData.Length < 2) return false;

			int index = 0;
			int CPFItemCount = BitConverter.ToUInt16(rawData, index);
			index += 2;
			for(int x = 0; x < CPFItemCount; x++)
			{
				byte[] tempData = new byte[rawData.Length - index];
				Buffer.BlockCopy(rawData, index, tempData, 0, rawData.Length - index);
				ENIPDataAddressItem ecpfItem = new ENIPDataAddressItem();
				ecpfItem.RawData = tempData;
				if(ecpfItem.Decode() == false) return false;
				index = index + 4 + ecpfItem.Data.Length;
				cPFItems.Add(ecpfItem);
			}
			return true;
		}
	}
}
