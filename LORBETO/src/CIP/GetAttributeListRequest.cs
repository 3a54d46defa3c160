using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace LORBETO.CIP
{
	/// <summary>
	/// CIP 'Get_Attribute_List" MR request.
	/// </summary>
	public class GetAttributeListRequest
	{
		private byte[] rawData;

		private ushort classID;

		private UInt32 instanceID;

		private List<ushort> attributeIDList;

		/// <summary>
		/// Gets/sets the raw explicit UCMM data for the request.
		/// </summary>
		public byte[] RawData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return rawData;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				rawData = value;
			}
		}

		/// <summary>
		/// Gets/sets the CIP class ID.
		/// </summary>
		public ushort ClassID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return classID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				classID = value;
			}
		}

		/// <summary>
		/// Gets/sets the CIP class instance ID.
		/// </summary>
		public uint InstanceID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return instanceID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				instanceID = value;
			}
		}

		/// <summary>
		/// Gets/sets the attribute ID list, each element specifies a CIP attribute ID for which to request data.
		/// </summary>
		public List<ushort> AttributeIDList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return attributeIDList;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				attributeIDList = value;
			}
		}

		/// <summary>
		/// Creates instance of message class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GetAttributeListRequest()
		{
			classID = 0;
			instanceID = 0;
			attributeIDList = new List<ushort>();
		}

		/// <summary>
		/// Encodes the RawData field.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Encode()
		{
			// 
			// First build the request path.
			//
			EPath requestPath = new EPath();
			// The path is padded, so its byte length is a whole number of 16-bit words; the word
			// count in byte 1 relies on this.
			requestPath.PackingType = LORBETO.CIP.EPath.EPathPackingType.Padded;
			requestPath.AppendLogicalSegment(EPath.EPathLogicalType.ClassID, classID);
			requestPath.AppendLogicalSegment(EPath.EPathLogicalType.InstanceID, instanceID);
			//
			// Now build UCMM.
			//
			byte[] UCMM = new byte[1 + 1 + requestPath.RawData.Length + 2 + attributeIDList.Count * 2];
			// Byte 0 is the service code and byte 1 the path size in words, ahead of the path
			// itself.
			UCMM[0] = 0x03;
			// The cast keeps only the low 8 bits, so a path longer than 510 bytes would give a
			// wrong word count.
			UCMM[1] = (byte)(requestPath.RawData.Length / sizeof(ushort));
			int idx = 2;
			// Copy request path
			System.Buffer.BlockCopy(requestPath.RawData, 0, UCMM, idx, requestPath.RawData.Length);
			idx += requestPath.RawData.Length;
			// Copy number of attributes IDs
			System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)attributeIDList.Count), 0, UCMM, idx, 2);
			idx += 2;
			// Copy attribute IDs.
			foreach (ushort attributeID in attributeIDList)
			{
				System.Buffer.BlockCopy(BitConverter.GetBytes(attributeID), 0, UCMM, idx, 2);
				idx += 2;
			}
			// RawData is replaced with a new array on each call; nothing is written to it until
			// the whole message is built.
			rawData = UCMM;
		}

		/// <summary>
		/// Decodes the RawData field.  Always returns false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Decode()
		{
			int dataLength = rawData.Length;
			return false;
		}
	}
}
