using System;
using System.Runtime.CompilerServices;

namespace LORBETO.CIP
{
	/// <summary>
	/// CIP 'Get_Attribute_Single" MR request.
	/// </summary>
	public class GetAttributeSingleRequest
	{
		private byte[] rawData;

		private ushort classID;

		private ushort instanceID;

		private ushort attributeID;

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
		public ushort InstanceID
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
		/// Gets/sets the CIP attribute ID for which to get.
		/// </summary>
		public ushort AttributeID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return attributeID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				attributeID = value;
			}
		}

		/// <summary>
		/// Creates instance of message class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GetAttributeSingleRequest()
		{
			classID = 0;
			instanceID = 0;
			attributeID = 0;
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
			// Padded packing keeps the byte length even, which the word count in byte 1 depends
			// on.
			requestPath.PackingType = LORBETO.CIP.EPath.EPathPackingType.Padded;
			requestPath.AppendLogicalSegment(EPath.EPathLogicalType.ClassID, classID);
			requestPath.AppendLogicalSegment(EPath.EPathLogicalType.InstanceID, instanceID);
			requestPath.AppendLogicalSegment(EPath.EPathLogicalType.AttributeID, attributeID);
			//
			// Now build UCMM.
			//
			byte[] UCMM = new byte[1 + 1 + requestPath.RawData.Length];
			// Unlike the list request, this message has no body after the path, because the
			// attribute ID is a path segment.
			UCMM[0] = (byte)CIPServiceCodes.GetAttributeSingle;
			UCMM[1] = (byte)(requestPath.RawData.Length / sizeof(ushort));
			// Copy request path.
			System.Buffer.BlockCopy(requestPath.RawData, 0, UCMM, 2, requestPath.RawData.Length);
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
