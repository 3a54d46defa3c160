using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace LORBETO.CIP
{
	/// <summary>
	/// CIP 'Get_Attribute_List" request issued directly to connection instance.
	/// </summary>
	public class GetInstanceAttributeList
	{
		private byte[] rawData;

		private string programString;

		private ushort classID;

		private UInt32 instanceID;

		private List<ushort> attributeIDList;

		/// <summary>
		/// Gets/sets the raw UCMM data for the request.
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
		/// Gets/sets the program name for directly to 'Program' object, ignored for all other objects.
		/// </summary>
		public string ProgramString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return programString;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				programString = value;
			}
		}

		/// <summary>
		/// Gets/sets the CIP class ID to which to direct the request.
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
		/// Gets/sets the CIP class instance ID to which to direct the requet.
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
		/// Gets/sets the attribute ID list, each element specifies a CIP attribute ID from which to get data from. 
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
		/// Creates instanct of message class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GetInstanceAttributeList()
		{
			classID = 0;
			instanceID = 0;
			programString = "";
			attributeIDList = new List<ushort>();
		}

		/// <summary>
		/// Encodes RawData field.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Encode()
		{
			// 
			// First build the request path.
			//
			EPath requestPath = new EPath();
			requestPath.PackingType = LORBETO.CIP.EPath.EPathPackingType.Padded;
			// The ANSI data segment must come before the class and instance segments, and it is
			// left out when the name is null or empty.
			if (programString != null && programString.Length > 0)
				requestPath.AppendDataSegmentANSI(programString);
			requestPath.AppendLogicalSegment(EPath.EPathLogicalType.ClassID, classID);
			requestPath.AppendLogicalSegment(EPath.EPathLogicalType.InstanceID, instanceID);
			//
			// Now build UCMM.
			//
			byte[] UCMM = new byte[1 + 1 + requestPath.RawData.Length + 2 + attributeIDList.Count * 2];
			// This service code differs from the plain list request, so both classes share the
			// same body layout but not the leading byte.
			UCMM[0] = 0x55;
			// If the program name segment makes the path longer than 510 bytes, this byte cast
			// drops the high bits.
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
