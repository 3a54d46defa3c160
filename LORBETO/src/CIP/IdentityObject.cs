using System;
using System.Text;
using System.Runtime.CompilerServices;
using Utilities;

namespace LORBETO.CIP
{
	/// <summary>
	/// Represents CIP Identity object fo which only a subset is supported.
	/// </summary>
	public class IdentityObject
	{
		/// <summary>
		/// Defines supported identity state values.
		/// </summary>
		public enum IdentityState : byte
		{
			/// <summary>
			/// Nonexistent
			/// </summary>
			Nonexistent = 0,
			/// <summary>
			/// Device self testing
			/// </summary>
			DeviceSelfTesting = 1,
			/// <summary>
			/// Standby
			/// </summary>
			Standby = 2,
			/// <summary>
			/// Operational
			/// </summary>
			Operational = 3,
			/// <summary>
			/// Major recoverable fault
			/// </summary>
			MajorRecoverableFault = 4,
			/// <summary>
			/// Major unrecoverable fault
			/// </summary>
			MajorUnrecoverableFault = 5
		}

		//
		// Raw object data.
		//
		private byte[] rawData;

		//
		// Class attributes.
		//
		private ushort vendorID;
		private ushort deviceType;
		private ushort productCode;
		private byte majorRev;
		private byte minorRev;
		private IdentityObjectStatus status;
		private UInt32 serialNumber;
		private string productName;
		private IdentityState state;

		/// <summary>
		/// Gets/sets the raw object data.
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
		/// Gets/sets the vendor ID attribute.
		/// </summary>
		public ushort VendorID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return vendorID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				vendorID = value;
			}
		}

		/// <summary>
		/// Gets/sets the device type attribute.
		/// </summary>
		public ushort DeviceType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return deviceType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				deviceType = value;
			}
		}

		/// <summary>
		///  Gets/sets the product code attribute.
		/// </summary>
		public ushort ProductCode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return productCode;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				productCode = value;
			}
		}

		/// <summary>
		/// Gets/sets the firmware major revision attribute.
		/// </summary>
		public byte MajorRev
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return majorRev;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				majorRev = value;
			}
		}

		/// <summary>
		/// Gets/sets the firmware minor revision attribute.
		/// </summary>
		public byte MinorRev
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return minorRev;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				minorRev = value;
			}
		}

		/// <summary>
		/// Gets the firmware revision as a string 'X.XXX'. 
		/// </summary>
		public string Revision
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The minor revision is padded to three digits, e.g. 2 and 5 give "2.005".
				return majorRev.ToString() + "." + minorRev.ToString().PadLeft(3, '0');
			}
		}

		/// <summary>
		/// Gets the firmware revision as a float.
		/// </summary>
		public float RevisionFloat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Same scale as Revision: 2 and 5 give 2.005, up to float rounding.
				return (float)majorRev + (float)minorRev / 1000F;
			}
		}

		/// <summary>
		/// Gets/sets hte status attribute.
		/// </summary>
		public IdentityObjectStatus Status
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return status;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				status = value;
			}
		}

		/// <summary>
		/// Gets/sets the serial number attribute.
		/// </summary>
		public UInt32 SerialNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return serialNumber;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				serialNumber = value;
			}
		}

		/// <summary>
		/// Gets/sets the product name attribute.
		/// </summary>
		public string ProductName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return productName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				productName = value;
			}
		}

		/// <summary>
		/// Gets/sets hte state attribute.
		/// </summary>
		public IdentityState State
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return state;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				state = value;
			}
		}

		/// <summary>
		/// Creates instance of the class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IdentityObject()
		{
			vendorID = 0;
			deviceType = 0;
			productCode = 0;
			majorRev = 0;
			minorRev = 0;
			status = new IdentityObjectStatus();
			serialNumber = 0;
			productName = "";
		}

		/// <summary>
		/// Encodes class attributes into RawData field.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Encode()
		{
			int idx = 0;
			// The 15 bytes are the fixed fields: three 2-byte IDs, two revision bytes, a 2-byte
			// status, a 4-byte serial and the name length byte.
			byte[] data = new byte[15];
			System.Buffer.BlockCopy(BitConverter.GetBytes(vendorID), 0, data, idx, 2);
			idx += 2;
			System.Buffer.BlockCopy(BitConverter.GetBytes(deviceType), 0, data, idx, 2);
			idx += 2;
			System.Buffer.BlockCopy(BitConverter.GetBytes(productCode), 0, data, idx, 2);
			idx += 2;
			// Only the low byte of the short is copied, which matches the byte value in machine
			// byte order.
			System.Buffer.BlockCopy(BitConverter.GetBytes((short)majorRev), 0, data, idx, 1);
			idx += 1;
			System.Buffer.BlockCopy(BitConverter.GetBytes((short)minorRev), 0, data, idx, 1);
			idx += 1;
			// Encode refreshes StatusValue from the status fields before it is copied out.
			status.Encode();
			System.Buffer.BlockCopy(BitConverter.GetBytes(status.StatusValue), 0, data, idx, 2);
			idx += 2;
			System.Buffer.BlockCopy(BitConverter.GetBytes(serialNumber), 0, data, idx, 4);
			idx += 4;
			byte[] productNameBytes = ASCIIEncoding.ASCII.GetBytes(productName);
			// The length is kept as one byte, so a name over 255 bytes stores a wrong length.
			data[idx] = (byte)productNameBytes.Length;
			// The name and state are appended after the 15 fixed bytes, e.g. a 4-char name gives
			// 15 + 4 + 1 = 20 bytes.
			ArrayHelper.AppendToArray(ref data, productNameBytes);
			ArrayHelper.AppendToArray(ref data, (byte)state);
			rawData = data;
		}

		/// <summary>
		/// Decode class attributes from RawData field.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Decode()
		{
			// Anything shorter than the fixed part is rejected before reading so that no fixed
			// field read goes past the array.
			if (rawData.Length < 15)
				return false;
			int idx = 0;
			vendorID = BitConverter.ToUInt16(rawData, idx);
			idx += 2;
			deviceType = BitConverter.ToUInt16(rawData, idx);
			idx += 2;
			productCode = BitConverter.ToUInt16(rawData, idx);
			idx += 2;
			majorRev = rawData[idx];
			idx++;
			minorRev = rawData[idx];
			idx++;
			ushort statusValue = BitConverter.ToUInt16(rawData, idx);
			status = new IdentityObjectStatus();
			status.StatusValue = statusValue;
			status.Decode();
			idx += 2;
			serialNumber = BitConverter.ToUInt32(rawData, idx);
			idx += 4;
			int productNameLength = (int)rawData[idx];
			idx++;
			// If the stated name length goes past the end, Decode returns false with the fields
			// before the name already overwritten.
			if (rawData.Length < idx + productNameLength)
				return false;
			productName = System.Text.ASCIIEncoding.ASCII.GetString(rawData, idx, productNameLength);
			idx += productNameLength;
			// The state byte is optional; if it is missing, state keeps its earlier value.
			if (rawData.Length > idx)
			{
				state = (IdentityState)rawData[idx];
				idx++;
			}
			return true;
		}

		/// <summary>
		/// Returns raw data for a given attribute ID.
		/// </summary>
		/// <param name="attributeID">CIP attribute ID</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] EncodeAttribute(uint attributeID)
		{
			byte[] raw = new byte[0];
			//
			// Vendor ID.
			//
			if (attributeID == 0x00000001)
			{
				raw = new byte[2];
				System.Buffer.BlockCopy(BitConverter.GetBytes(vendorID), 0, raw, 0, 2);
				return raw;
			}
			//
			// Device type.
			//
			if (attributeID == 0x00000002)
			{
				raw = new byte[2];
				System.Buffer.BlockCopy(BitConverter.GetBytes(deviceType), 0, raw, 0, 2);
				return raw;
			}
			//
			// Product code.
			//
			if (attributeID == 0x00000003)
			{
				raw = new byte[2];
				System.Buffer.BlockCopy(BitConverter.GetBytes(productCode), 0, raw, 0, 2);
				return raw;
			}
			//
			// Device revision.
			//
			if (attributeID == 0x00000004)
			{
				// The revision goes out as major then minor, one byte each, with no length prefix.
				raw = new byte[2];
				raw[0] = majorRev;
				raw[1] = minorRev;
				return raw;
			}
			//
			// Status
			//
			if (attributeID == 0x00000005)
			{
				raw = new byte[2];
				// Status is encoded first so the bytes match its current fields.
				status.Encode();
				System.Buffer.BlockCopy(BitConverter.GetBytes(status.StatusValue), 0, raw, 0, 2);
				return raw;
			}
			//
			// Serial number.
			//
			if (attributeID == 0x00000006)
			{
				raw = new byte[4];
				System.Buffer.BlockCopy(BitConverter.GetBytes(serialNumber), 0, raw, 0, 4);
				return raw;
			}
			//
			// Product name.
			//
			if (attributeID == 0x00000007)
			{
				raw = ArrayHelper.ShortStringToArray(productName);
				return raw;
			}
			//
			// State.
			//
			if (attributeID == 0x00000008)
			{
				raw = new byte[1];
				raw[0] = (byte)state;
				return raw;
			}
			// An unknown attribute ID returns an empty array, not null.
			return new byte[0];
		}

		/// <summary>
		/// Returns a string representation of the object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			string value = "";
			value += "vendor ID: " + vendorID.ToString("00000").PadLeft(4, '0') + Environment.NewLine;
			value += "device type: " + deviceType.ToString("00000").PadLeft(4, '0') + Environment.NewLine;
			value += "product code: " + productCode.ToString("00000").PadLeft(4, '0') + Environment.NewLine;
			value += "firmware rev: " + majorRev.ToString() + "." + minorRev.ToString().PadLeft(3, '0') + Environment.NewLine;
			// The opening bracket before the status text has no closing bracket.
			value += "product status: " + status.StatusValue.ToString("00000").PadLeft(4, '0') + "(" + status.ToString() + Environment.NewLine;
			// Padding to 8 digits lets the two 4-digit substrings work for small serials; the
			// 5-digit format alone would be too short.
			string serialNumberStr = serialNumber.ToString("00000").PadLeft(8, '0');
			// A serial with more than 8 digits keeps only its first 8 digits in this output.
			value += "serial number: " + serialNumberStr.Substring(0, 4) + "-" + serialNumberStr.Substring(4, 4) + Environment.NewLine;
			value += "product name: " + productName + Environment.NewLine;
			value += "state: " + state.ToString() + Environment.NewLine;
			return value;
		}
	}
}
