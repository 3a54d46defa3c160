using System;
using System.Text;
using Utilities;

namespace LORBETO.CIP
{
    /// --------------------------------------------------------------------------
    /// <summary>
    ///     CIP EPATH class
    /// </summary>

    // --------------------------------------------------------------------------

    public class EPath
    {

        #region Enums

        /// <summary>
        /// Data segment types
        /// </summary>
        public enum EPathDataType : byte
        {
            Simple = 0x80,
            ANSI = 0x91,
        }

        /// <summary>
        /// Logical segment formats
        /// </summary>
        public enum EPathLogicalFormat : byte
        {
            Format8Bit = 0,
            Format16Bit = 1,
            Format32Bit = 2,
            Reserved = 3,
        }

        /// <summary>
        /// Logical segment types
        /// </summary>
        public enum EPathLogicalType : byte
        {
            ClassID = 0x00,
            InstanceID = 0x04,
            MemberID = 0x08,
            Connectionpoint = 0x0C,
            AttributeID = 0x10,
            Special = 0x14,
            ServiceID = 0x18,
            ExtendedLogical = 0x1C,
        }

        /// <summary>
        /// Raw data packing types
        /// </summary>
        public enum EPathPackingType : byte
        {
            Packed = 0,
            Padded = 1,
        }

        /// <summary>
        /// Segment types
        /// </summary>
        public enum EPathSegmentType : byte
        {
            Port = 0x00,
            Logical = 0x20,
            Network = 0x40,
            Symbolic = 0x60,
            Data = 0x80,
            ConstructedDataType = 0xA0,
            ElementaryDateType = 0xC0,
            Unknown = 0xFF,
        }

        /// <summary>
        /// Extended symbolic segment types
        /// </summary>
        public enum EPathSymbolicExtendedType : byte
        {
            DoubleByte = 0x20,
            TripleByte = 0x40,
            NumericUSINT = 0xC6,
            NumericUINT = 0xC7,
            NumericUDINT = 0xC8,
        }

        #endregion Enums

        #region Private Member Functions

        /// <summary>
        /// Raw data byte array
        /// </summary>
        private byte[] rawData;

        /// <summary>
        /// Raw data packing
        /// padded = 8bit word
        /// packed = none
        /// </summary>
        private EPathPackingType packingType;

        #endregion Private Member Functions

        #region Public Member Functions

        /// <summary>
        /// Raw data byte array <value>Byte[]</value>
        /// </summary>
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        /// <summary>
        /// Raw data packaging type <value>EPathPackingType</value>
        /// </summary>
        public EPathPackingType PackingType
        {
            get { return packingType; }
            set { packingType = value; }
        }

        #endregion Public Member Functions

        #region Segment Type Subroutines

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public EPath()
        {
            // Starts empty so the Append methods can always extend it and the decoders see length
            // 0 instead of null.
            rawData = new byte[0];
            return;
        }

        #endregion Constructors


        /// <summary>
        /// Determines the segment type of a segment given its byte offset
        /// </summary>
        /// <param name="byteOffset">The offset of the byte array where the segment begins</param>
        /// <returns></returns>
        public EPathSegmentType GetSegmentType(int byteOffset)
        {            

            // Check for a valid offset
            if (rawData.Length < byteOffset + 1)
            {
                // Reading past the end yields Unknown rather than throwing, so callers can compare
                // it against any expected type.
                return EPathSegmentType.Unknown;
            }

            // Determine segment type
            try
            {
                // The top three bits of the first byte of a segment select its type; the low five
                // bits belong to the segment itself. For example, 0x25 masks to 0x20, a logical
                // segment.
                return (EPathSegmentType)(byte)(rawData[byteOffset] & 0xE0);
            }
            catch
            {
                // This should not be possible
                return EPathSegmentType.Unknown;
            }
        }

        #endregion Segment Type Subroutines

        #region Port Segment Subroutines

        /// <summary>
        /// Encodes a port segment with a native link address (byte)
        /// </summary>
        /// <param name="portIdentifier">The port identifier of the port to route to</param>
        /// <param name="linkAddress">The link address as a byte</param>
        public void AppendPortSegment(uint portIdentifier, byte linkAddress)
        {
            // Create the port segment
            byte[] portSegment;

            // Special case for extended port identifier
            if (portIdentifier > 14)
            {
                // Create a port segment structure
                portSegment = new byte[4];
                // Port number 15 in the low nibble marks an extended port identifier carried in
                // the next two bytes. Any identifier above 14, including 15 itself, must take this
                // form.
                portSegment[0] = (byte)0x0F;

                // Assign the extended port identifier
                Buffer.BlockCopy(BitConverter.GetBytes(portIdentifier), 0, portSegment, 1, 2);

                // Assign the address
                portSegment[3] = linkAddress;
            }
            else
            {
                // Create a port segment structure
                portSegment = new byte[2];
                // Identifiers 0 to 14 fit in the low nibble of the segment byte. Bit 4 stays
                // clear, meaning a single-byte link address follows.
                portSegment[0] = (byte)(0x00 | Convert.ToByte(portIdentifier));

                // Assign the address
                portSegment[1] = linkAddress;
            }

            // Append the data
            ArrayHelper.AppendToArray(ref rawData, portSegment);

            return;
        }

        /// <summary>
        /// Encodes a port segment with an extended link address (byte array)
        /// </summary>
        /// <param name="portIdentifier">The port identifier of the port to route to</param>
        /// <param name="linkAddress">The link address as a byte array</param>
        public void AppendPortSegment(uint portIdentifier, byte[] linkAddress)
        {
            // Create the port segment
            byte[] portSegment;

            // Special case for extended port identifier
            if (portIdentifier > 14)
            {
                // Create a port segmnet structure
                portSegment = new byte[4];
                // 0x1F combines bit 4 (a link address length byte follows) with the extended port
                // escape 0x0F. The order on the wire is length, then the two-byte port, then the
                // address.
                portSegment[0] = (byte)0x1F;

                // Assign the link address length
                portSegment[1] = (byte)linkAddress.Length;

                // Assign the extended port identifier
                Buffer.BlockCopy(BitConverter.GetBytes(portIdentifier), 0, portSegment, 2, 2);

                // Append the link address
                ArrayHelper.AppendToArray(ref portSegment, linkAddress);
            }
            else
            {
                // Create a port segment structure
                portSegment = new byte[2];
                // Bit 4 set means the next byte holds the link address length and the address
                // bytes follow it.
                portSegment[0] = (byte)(0x00 | Convert.ToByte(portIdentifier) | 0x10);

                // Assign the link address length
                portSegment[1] = (byte)linkAddress.Length;

                // Append the link address
                ArrayHelper.AppendToArray(ref portSegment, linkAddress);
            }

            // Check for padding
            ArrayHelper.PadArrayToEven(ref portSegment);

            // Append the data
            ArrayHelper.AppendToArray(ref rawData, portSegment);

            return;
        }

        /// <summary>
        /// Decodes the port segment to port identifier and byte[] array link address.
        /// Also provides next segment offset index.
        /// </summary>
        /// <param name="byteOffset">System.Int32</param>
        /// <param name="portIdentifier">System.UInt32 <value>Extended port identifier will throw cast exception</value></param>
        /// <param name="linkAddress">Byte[] array of link address (byte buffer) </param>
        /// <returns>
        /// <see langword="true"/> on a successful decoding,
        /// <see langword="false"/> otherwise
        /// </returns>
        public bool DecodePortSegment(ref int byteOffset, ref uint portIdentifier, ref byte[] linkAddress)
        {
            // Track our local offset
            int localByteOffset;

            bool extendedLinkAddress;
            bool extendedPort;
            int linkLength;
            byte[] rawPort;

            // Check for a valid offset
            if (rawData.Length < byteOffset + 2)
            {
                // byteOffset is not valid
                return false;
            }

            // Check for expected port segment
            if (GetSegmentType(byteOffset) != EPathSegmentType.Port)
            {
                // Expected port segment
                return false;
            }

            // determine if link address is byte or byte array
            extendedLinkAddress = ((rawData[byteOffset] & 0x10) > 0);

            // determine if extended port
            extendedPort = ((rawData[byteOffset] & 0x0F) == 0x0F);


            // Determine link length and data start
            if (extendedLinkAddress)
            {
                // link length first byte after segement type/port
                linkLength = (int)rawData[byteOffset + 1];
                // With an extended link address, the length byte sits at offset 1, so the port or
                // address starts at offset 2. This matches the layout the encoder writes.
                localByteOffset = 2;
            }
            else
            {
                linkLength = 1;
                // A native link address is one byte, placed right after the segment byte, or after
                // the extended port if there is one.
                localByteOffset = 1;
            }

            // The extended port is read into a 2-byte buffer so it can be decoded as UInt16. Its
            // value is therefore never above 0xFFFF.
            rawPort = new byte[2];
            if (extendedPort)
            {
                // Set the port identifier                
                rawPort[0] = rawData[byteOffset + localByteOffset];
                rawPort[1] = rawData[byteOffset + localByteOffset + 1];
                portIdentifier = BitConverter.ToUInt16(rawPort, 0);
                // The extended port comes before the link address, so the address start moves past
                // it.
                localByteOffset += 2;
            }
            else
            {
                // Set the port identifier
                portIdentifier = (uint)(rawData[byteOffset] & 0x0F);
            }

            // Extract the native or extended link address
            linkAddress = new byte[linkLength];
            
            // Check for a valid link length
            if (rawData.Length < byteOffset + localByteOffset + linkLength)
            {
                // byteOffset is not valid
                return false;
            }

            // After the bounds check, linkAddress is already replaced with a new array even if the
            // method returns false.
            Buffer.BlockCopy(rawData, byteOffset + localByteOffset, linkAddress, 0, linkLength);

            // Assign the caller's offset value to the index of the next segment
            byteOffset = byteOffset + localByteOffset + linkLength;

            // Check for pad byte
            if (extendedLinkAddress && (localByteOffset + linkLength) % 2 > 0)
            {
                // The encoder always pads an extended link address segment to an even length
                byteOffset = byteOffset + 1;
            }

            // Success
            return true;

        }

        #endregion Port Segment Subroutines

        #region Logical Segment Subroutines

        /// <summary>
        /// Encodes a logicial segment
        /// </summary>
        /// <param name="logicalType">Logical type enum of logical segment</param>
        /// <param name="logicalValue">Unisgned 32 bit value</param>
        public void AppendLogicalSegment(EPathLogicalType logicalType, UInt32 logicalValue)
        {
            // Determine the required logical format via the logical value
            if (logicalValue > 0xFFFF)
            {
                // The narrowest format that holds the value is chosen. For example, 0x1234 gets
                // the 16-bit format and 0x12 gets the 8-bit format.
                AppendLogicalSegment(logicalType, EPathLogicalFormat.Format32Bit, logicalValue);
            }
            else if (logicalValue > 0xFF)
            {
                AppendLogicalSegment(logicalType, EPathLogicalFormat.Format16Bit, logicalValue);
            }
            else
            {
                AppendLogicalSegment(logicalType, EPathLogicalFormat.Format8Bit, logicalValue);
            }

            return;
        }

        /// <summary>
        /// Encodes a logical segment.
        /// </summary>
        /// <param name="logicalType">Logical type enum of logical segment</param>
        /// <param name="logicalFormat">Logical format enum of logical segment</param>
        /// <param name="logicalValue">Unisgned 32 bit value</param>
        public void AppendLogicalSegment(EPathLogicalType logicalType, EPathLogicalFormat logicalFormat, UInt32 logicalValue)
        {
            // Create the logical segment
            byte[] logicalSegment = new byte[1];
            // The value is taken from the little-endian bytes of the UInt32, so the low byte goes
            // first on the wire.
            byte[] valueAsArray = BitConverter.GetBytes(logicalValue);

            // Allocate storage for the literal
            switch (logicalFormat)
            {
                // An 8-bit value needs no pad in either packing mode: the descriptor plus value is
                // already 2 bytes.
                case EPathLogicalFormat.Format8Bit:
                    logicalSegment = new byte[2];
                    logicalSegment[1] = valueAsArray[0];
                    break;
                case EPathLogicalFormat.Format16Bit:
                    // In padded mode, a zero pad byte sits between the descriptor and a 16-bit
                    // value. That keeps the value word-aligned and makes the segment 4 bytes
                    // instead of 3.
                    if (packingType == EPathPackingType.Padded)
                    {
                        logicalSegment = new byte[4];
                        Buffer.BlockCopy(valueAsArray, 0, logicalSegment, 2, 2);
                    }
                    else
                    {
                        logicalSegment = new byte[3];
                        Buffer.BlockCopy(valueAsArray, 0, logicalSegment, 1, 2);
                    }
                    break;
                case EPathLogicalFormat.Format32Bit:
                    {
                        // Padded gives 6 bytes (descriptor, pad, value); packed gives 5 bytes.
                        if (packingType == EPathPackingType.Padded)
                        {
                            logicalSegment = new byte[6];
                            Buffer.BlockCopy(valueAsArray, 0, logicalSegment, 2, 4);
                        }
                        else
                        {
                            logicalSegment = new byte[5];
                            Buffer.BlockCopy(valueAsArray, 0, logicalSegment, 1, 4);
                        }
                        break;
                    }
            }

            // Set the segmennt descriptor            
            logicalSegment[0] = (byte)((byte)EPathSegmentType.Logical | (byte)logicalType | (byte)logicalFormat);

            // Append the data
            ArrayHelper.AppendToArray(ref rawData, logicalSegment);

            return;

        }

        /// <summary>
        /// Encodes a logical segment with extended logical type
        /// </summary>
        /// <param name="extendedLogicalType">uint8 extended logical type</param>
        /// <param name="logicalFormat">Logical format</param>
        /// <param name="logicalValue">Uint32 value</param>
        public void AppendLogicalSegmentExtended(byte extendedLogicalType, EPathLogicalFormat logicalFormat, UInt32 logicalValue)
        {
            // Create the logical segment
            byte[] logicalSegment = new byte[2];
            // The value bytes start after the descriptor and the extended type byte, so no
            // separate pad byte sits before the value.
            byte[] valueAsArray = BitConverter.GetBytes(logicalValue);

            switch (logicalFormat)
            {
                case EPathLogicalFormat.Format8Bit:
                    logicalSegment = new byte[3];
                    logicalSegment[2] = valueAsArray[0];
                    break;
                case EPathLogicalFormat.Format16Bit:
                    logicalSegment = new byte[4];
                    Buffer.BlockCopy(valueAsArray, 0, logicalSegment, 2, 2);
                    break;
                case EPathLogicalFormat.Format32Bit:
                    {
                        logicalSegment = new byte[6];
                        Buffer.BlockCopy(valueAsArray, 0, logicalSegment, 2, 4);
                        break;
                    }
            }

            // Set the segmennt descriptor            
            logicalSegment[0] = (byte)(0x3C | (byte)logicalFormat);
            logicalSegment[1] = extendedLogicalType;
            
            // With padding, odd-sized results are made even. For example, an 8-bit value gives 3
            // bytes, which becomes 4. 16-bit and 32-bit segments are already even.
            if (packingType == EPathPackingType.Padded)
            {
                ArrayHelper.PadArrayToEven(ref logicalSegment);
            }

            // Append the data
            ArrayHelper.AppendToArray(ref rawData, logicalSegment);

            return;

        }

        /// <summary>
        /// Decodes a logical segment to literal, also providing the logical format
        /// and the extended logical type.
        /// </summary>
        /// <param name="byteOffset">System.Int32</param>
        /// <param name="logicalType">Logical type enum</param>
        /// <param name="logicalValue">Uint32 value</param>
        /// <param name="logicalFormat">Logical format enum</param>
        /// <param name="extendedLogicalType">uint8 extended logical type</param>
        /// <returns>
        /// <see langword="true"/> on a successful decoding,
        /// <see langword="false"/> otherwise
        /// </returns>
        public bool DecodeLogicalSegment(ref int byteOffset, ref EPathLogicalType logicalType, ref UInt32 logicalValue, ref EPathLogicalFormat logicalFormat, ref byte extendedLogicalType)
        {
            // Check for a valid offset
            if (rawData.Length < byteOffset + 2)
            {
                // byteOffset is not valid
                return false;
            }

            // Check for expected logical segment
            if (GetSegmentType(byteOffset) != EPathSegmentType.Logical)
            {
                // Expected logical segment
                return false;
            }

            // Determine logical type and format
            logicalType = (EPathLogicalType)(rawData[byteOffset] & 0x1C);
            // A Reserved format here makes the method return false further down, after logicalType
            // and logicalFormat have already been written to the caller's variables.
            logicalFormat = (EPathLogicalFormat)(rawData[byteOffset] & 0x03);

            // Determine where the value starts
            int valueOffset = 1;
            if (logicalType == EPathLogicalType.ExtendedLogical)
            {
                // For an extended type, the second byte is the extended type rather than a pad, so
                // the value always starts at offset 2.
                extendedLogicalType = rawData[byteOffset + 1];
                valueOffset = 2;
            }
            else if (packingType == EPathPackingType.Padded)
            {
                // Only padded 16-bit and 32-bit values have the pad byte after the descriptor that
                // the encoder inserts.
                if (logicalFormat == EPathLogicalFormat.Format16Bit || logicalFormat == EPathLogicalFormat.Format32Bit)
                {
                    valueOffset = 2;
                }
            }

            // Determine the size of the value
            int valueSize = 1;
            switch (logicalFormat)
            {
                case EPathLogicalFormat.Format8Bit:
                    valueSize = 1;
                    break;
                case EPathLogicalFormat.Format16Bit:
                    valueSize = 2;
                    break;
                case EPathLogicalFormat.Format32Bit:
                    valueSize = 4;
                    break;
                default:
                    // Reserved format
                    return false;
            }

            // Determine the size of the segment
            int segmentSize = valueOffset + valueSize;
            // This trailing pad covers padded extended segments with 8-bit values: 2 + 1 = 3 bytes
            // rounds up to 4, matching the encoder's PadArrayToEven.
            if (packingType == EPathPackingType.Padded && segmentSize % 2 > 0)
            {
                segmentSize++;
            }

            // Check for a valid segment size
            if (rawData.Length < byteOffset + segmentSize)
            {
                // byteOffset is not valid
                return false;
            }

            // Extract the value
            byte[] valueAsArray = new byte[4];
            // Copying into a zeroed 4-byte buffer zero-extends 8-bit and 16-bit values to the full
            // UInt32.
            Buffer.BlockCopy(rawData, byteOffset + valueOffset, valueAsArray, 0, valueSize);
            logicalValue = BitConverter.ToUInt32(valueAsArray, 0);

            // Assign the caller's offset value to the index of the next segment
            byteOffset = byteOffset + segmentSize;

            // Success
            return true;
        }

        /// <summary>
        /// Decodes a logical segment to literal.
        /// </summary>
        /// <param name="byteOffset">System.Int32</param>
        /// <param name="logicalType">Logical type enum</param>
        /// <param name="logicalValue">Uint32 value</param>
        /// <returns>
        /// <see langword="true"/> on a successful decoding,
        /// <see langword="false"/> otherwise
        /// </returns>
        public bool DecodeLogicalSegment(ref int byteOffset, ref EPathLogicalType logicalType, ref UInt32 logicalValue)
        {
            // The format and extended type are decoded but discarded by this overload.
            EPathLogicalFormat logicalFormat = EPathLogicalFormat.Reserved;
            byte extendedLogicalType = 0;

            return DecodeLogicalSegment(ref byteOffset, ref logicalType, ref logicalValue, ref logicalFormat, ref extendedLogicalType);
        }

        /// <summary>
        /// Decodes the logical segments by logical type
        /// </summary>
        /// <param name="logicalType">Logical Type to get value</param>
        /// <returns>int literal uint32 - returns -1 if not found</returns>
        public int DecodesLogicalTypeFromLogicalSegment(EPathLogicalType logicalType)
        {
            // The scan always starts at the first byte of the path.
            int pathOffset = 0;
            bool decoding = true;
            while (decoding)
            {
                EPathLogicalType decodedType = EPathLogicalType.Special;
                uint decodedValue = 0;

                // We should always move forward
                decoding = DecodeLogicalSegment(ref pathOffset, ref decodedType, ref decodedValue);

                // Check our decode status
                if (decoding)
                {
                    if (decodedType == logicalType)
                    {
                        // The first matching segment wins; later segments of the same type are
                        // ignored. The uint is cast to int here, so values above int.MaxValue come
                        // back negative.
                        return (int)decodedValue;
                    }
                }
            }

            // -1 means no logical segment of that type appears before the first non-logical
            // segment.
            return -1;
        }

        /// <summary>
        /// Decodes the ClassID logical segments
        /// </summary>
        /// <returns></returns>
        public int DecodesClassID()
        {
            // Only the leading run of logical segments is searched; see
            // DecodesLogicalTypeFromLogicalSegment.
            return this.DecodesLogicalTypeFromLogicalSegment(EPathLogicalType.ClassID);
        }

        /// <summary>
        /// Decodes the instance logical segment
        /// </summary>
        /// <returns></returns>
        public int DecodesInstanceID()
        {
            return this.DecodesLogicalTypeFromLogicalSegment(EPathLogicalType.InstanceID);
        }

        /// <summary>
        /// Decodes the AttributeID logical segment.
        /// </summary>
        /// <returns></returns>
        public int DecodesAttributeID()
        {
            return this.DecodesLogicalTypeFromLogicalSegment(EPathLogicalType.AttributeID);
        }

        #endregion Logical Segment Subroutines

        #region Data Segment Subroutines

        /// <summary>
        /// Appends a data segment based on a simple data type (uint16, byte[])
        /// </summary>
        /// <param name="data">Byte[] data to append as data segment</param>
        public void AppendDataSegmentSimple(Byte[] data)
        {

            // Check for packing requirement
            ArrayHelper.PadArrayToEven(ref data);

            // Create the data segment
            byte[] dataArray = new byte[data.Length + 2];

            // Set the data type
            dataArray[0] = (byte)EPathDataType.Simple;

            // Set the data size.. should be requesting word 8 data
            dataArray[1] = (byte)(data.Length / 2);

            // Copy the data into place
            Buffer.BlockCopy(data, 0, dataArray, 2, data.Length);

            // Append the data
            ArrayHelper.AppendToArray(ref rawData, dataArray);

            return;
        }

        /// <summary>
        /// Appends a data segment as an ANSI encoded string
        /// </summary>
        /// <param name="dataString">String data to append as data segment</param>
        public void AppendDataSegmentANSI(string dataString)
        {
            // Convert the data string to a byte array
            byte[] dataArray = Encoding.ASCII.GetBytes(dataString);

            // Create the data segment
            byte[] dataSegmentArray = new byte[dataArray.Length + 2];

            // Set the data type
            dataSegmentArray[0] = (byte)EPathDataType.ANSI;

            // Set the data size
            dataSegmentArray[1] = (byte)dataArray.Length;

            // Copy the data into place
            Buffer.BlockCopy(dataArray, 0, dataSegmentArray, 2, dataArray.Length);

            // Check for padding requirement
            ArrayHelper.PadArrayToEven(ref dataSegmentArray);

            // Append the data
            ArrayHelper.AppendToArray(ref rawData, dataSegmentArray);
            
        }

        /// <summary>
        /// Decodes the datasegement of a simple data type (uint16 [byte[2]])
        /// </summary>
        /// <param name="byteOffset">System.Int32</param>
        /// <param name="data">Decoded data is returned in byte []</param>
        /// <returns>
        /// <see langword="true"/> on a successful decoding,
        /// <see langword="false"/> otherwise
        /// </returns>
        public bool DecodeDataSegmentSimple(ref int byteOffset, ref byte[] data)
        {
            // Check for a valid offset
            if (rawData.Length < byteOffset + 2)
            {
                // byteOffset is not valid
                return false;
            }

            // Check for the correct data type
            if (rawData[byteOffset] != (byte)EPathDataType.Simple)
            {
                // Unexpected data type
                return false;
            }

            // The size byte counts 16-bit words, so the data length is always even. For example, 2
            // means 4 bytes.
            int dataWordSize = rawData[byteOffset + 1] * 2;

            // Check for a valid word size
            if (rawData.Length < byteOffset + 2 + dataWordSize)
            {
                // byteOffset is not valid
                return false;
            }

            // Extract the cleaned data
            data = new byte[dataWordSize];
            Buffer.BlockCopy(rawData, byteOffset + 2, data, 0, dataWordSize);

            // Assign the caller's offset value to the index of the next segment
            byteOffset = byteOffset + 2 + dataWordSize;

            // Success
            return true;
        }

        /// <summary>
        /// Decodes the datasegement of an ANSI data type (string)
        /// </summary>
        /// <param name="byteOffset">System.Int32</param>
        /// <param name="dataString">
        /// Decoded data is returned in string
        /// </param>
        /// <returns>
        /// <see langword="true"/> on a successful decoding,
        /// <see langword="false"/> otherwise
        /// </returns>
        public bool DecodeDataSegmentANSI(ref int byteOffset, ref string dataString)
        {
            // Check for a valid offset
            if (rawData.Length < byteOffset + 2)
            {
                // byteOffset is not valid
                return false;
            }

            // Check for expected data type
            if (rawData[byteOffset] != (byte)EPathDataType.ANSI)
            {
                // Unexpected data type
                return false;
            }

            // Sanity check the length and the contained data length
            int dataStringLength = (int)rawData[byteOffset + 1];

            // Check for a valid string length
            if (rawData.Length < byteOffset + 2 + dataStringLength)
            {
                // byteOffset is not valid
                return false;
            }

            // Extract the string
            dataString = Encoding.ASCII.GetString(rawData, byteOffset + 2, dataStringLength);

            // Assign the caller's offset value to the index of the next segment
            byteOffset = byteOffset + 2 + dataStringLength;

            // Check for pad byte
            if (dataStringLength % 2 > 0)
            {
                // The pad byte is skipped whenever the length is odd, whatever the packing type,
                // because AppendDataSegmentANSI always pads.
                byteOffset = byteOffset + 1;
            }
            
            // Success
            return true;
        }
        #endregion Data Segment Subroutines

        #region Symbolic Segment Subroutines

        /// <summary>
        /// Appends the ASCII encoded symbolic segment
        /// </summary>
        /// <param name="dataString">String data to append as a symbolic segment.</param>
        public void AppendSymbolicSegmentASCII(string dataString)
        {
            // ASCII encoded symbol only support 31 symbols
            if (dataString.Length > 31)
            {
                // The length goes in the low five bits of the segment byte, so anything longer
                // than 31 is cut to 31 characters.
                dataString = dataString.Substring(0, 31);
            }
            
            byte[] dataArray = Encoding.ASCII.GetBytes(dataString);
            byte[] dataSegmentArray = new byte[dataArray.Length + 1];

            // 0x60 marks a symbolic segment, and the length is ORed into bits 4..0. For example,
            // "Tag1" gives 0x64.
            dataSegmentArray[0] = (byte)((byte)EPathSegmentType.Symbolic | dataArray.Length);

            Buffer.BlockCopy(dataArray, 0, dataSegmentArray, 1, dataArray.Length);

            // Only padded paths get the zero pad byte. For example, "Tag1" is 5 bytes, which
            // becomes 6.
            if (this.packingType == EPath.EPathPackingType.Padded)
            {
                ArrayHelper.PadArrayToEven(ref dataSegmentArray);
            }

            // Append the data
            ArrayHelper.AppendToArray(ref this.rawData, dataSegmentArray);
        }

        /// <summary>
        /// Appends a symbolic segment (Extended)
        /// </summary>
        /// <param name="symbolicExtendedType">Extended Symbolic Type enum</param>
        /// <param name="data">Byte[] data to append as a symbol</param>
        public void AppendSymbolicSegmentExtended(EPathSymbolicExtendedType symbolicExtendedType, byte[] data)
        {
            // Create the data segment
            byte[] dataArray = new byte[data.Length + 2];

            // Set symbol type and size             
            dataArray[0] = (byte)EPathSegmentType.Symbolic;

            // Extended type
            dataArray[1] = (byte)symbolicExtendedType;
            
            // if dataArrary is for a symbol, mask in the format for double (word) and triple (dword) nibble size,
            // else the data is literal (byte, word, dword), no overrides required
            if (symbolicExtendedType == EPath.EPathSymbolicExtendedType.DoubleByte) { dataArray[1] = (byte)((byte)symbolicExtendedType | data.Length / 2); }
            // For double-byte and triple-byte symbols, the low five bits hold the character count
            // rather than the byte count. For example, 6 bytes of DoubleByte gives 0x23. Numeric
            // types keep the type byte unchanged.
            if (symbolicExtendedType == EPath.EPathSymbolicExtendedType.TripleByte) { dataArray[1] = (byte)((byte)symbolicExtendedType | data.Length / 3); }

            // Copy the data into place
            Buffer.BlockCopy(data, 0, dataArray, 2, data.Length);

            // Padding depends on the data length. A NumericUSINT literal (2 + 1 = 3 bytes) becomes
            // 4.
            if (this.packingType == EPath.EPathPackingType.Padded)
            {
                ArrayHelper.PadArrayToEven(ref dataArray);
            }

            // Append the data
            ArrayHelper.AppendToArray(ref this.rawData, dataArray);
        }

        /// <summary>
        /// Decodes a symbolic segment (where symbol is up to 31 characters)
        /// </summary>
        /// <param name="byteOffset"></param>
        /// <param name="dataString"></param>
        /// <returns>
        /// <see langword="true"/> on a successful decoding,
        /// <see langword="false"/> otherwise
        /// </returns>
        public bool DecodeSymbolicSegmentASCII(ref int byteOffset, ref string dataString)
        {
            // Check for a valid offset
            if (rawData.Length < byteOffset + 1)
            {
                // byteOffset is not valid
                return false;
            }

            // Check for expected type
            if (GetSegmentType(byteOffset) != EPathSegmentType.Symbolic)
            {
                // Expected symbolic segment
                return false;
            }

            // Get the length of the symbol
            int lengthOfSymbol = rawData[byteOffset] & 0x1F;

            // Check for a valid length
            if (lengthOfSymbol == 0)
            {
                // Zero length tags are not valid
                return false;
            }

            // Check for a valid offset and length
            if (rawData.Length < byteOffset + 1 + lengthOfSymbol)
            {
                // byteOffset is not valid
                return false;
            }

            // Assign the decoded string
            dataString = Encoding.ASCII.GetString(rawData, byteOffset + 1, lengthOfSymbol);

            // Assign the caller's offset value to the index of the next segment
            byteOffset = byteOffset + 1 + lengthOfSymbol;

            // Check for pad byte
            if ((lengthOfSymbol + 1) % 2 > 0 && packingType == EPathPackingType.Padded)
            {
                // The pad byte is skipped only in padded mode, and only when the 1-byte header
                // plus the symbol is odd, mirroring AppendSymbolicSegmentASCII.
                byteOffset = byteOffset + 1;
            }
            
            return true;
        }

        /// <summary>
        /// Decodes an extended symbolic segment
        /// </summary>
        /// <param name="byteOffset">System.Int32</param>
        /// <param name="extendedType">EPathSymbolicExtendedType enum</param>
        /// <param name="data">System.Buffer</param>
        /// <returns> 
        /// <see langword="true"/> on a successful decoding,
        /// <see langword="false"/> otherwise
        /// </returns>
        public bool DecodeSymbolicSegmentExtended(ref int byteOffset, ref EPathSymbolicExtendedType extendedType, ref byte[] data)
        {
            // Check for a valid offset
            if (rawData.Length < byteOffset + 2)
            {
                // byteOffset is not valid
                return false;
            }

            // Check for correct symbol type
            if (rawData[byteOffset] != (byte)EPathSegmentType.Symbolic)
            {
                // Only the exact byte 0x60 is an extended symbol; a non-zero low part means an
                // ASCII symbol.
                return false;
            }

            int dataArraySize = 0;

            // Double word symbol            
            if ((rawData[byteOffset + 1] & 0xE0) == (byte)EPathSymbolicExtendedType.DoubleByte)
            {
                // For character symbols, the low five bits are the character count. The top three
                // bits pick the width: 2 bytes per character here.
                dataArraySize = (rawData[byteOffset + 1] & 0x1F) * 2;
                extendedType = EPathSymbolicExtendedType.DoubleByte;
            }

            // Triple word symbol
            if ((rawData[byteOffset + 1] & 0xE0) == (byte)EPathSymbolicExtendedType.TripleByte)
            {
                // 3 bytes per character, so an odd count gives odd data and a pad byte in padded
                // mode.
                dataArraySize = (rawData[byteOffset + 1] & 0x1F) * 3;
                extendedType = EPathSymbolicExtendedType.TripleByte;
            }

            // 8 bit literal (byte)
            if (rawData[byteOffset + 1] == (byte)EPathSymbolicExtendedType.NumericUSINT)
            {
                // The numeric types are matched on the whole byte. Their top bits, 0xC0, never
                // equal the DoubleByte or TripleByte masks.
                dataArraySize = 1;
                extendedType = EPathSymbolicExtendedType.NumericUSINT;
            }

            // 16 bit literal (word)
            if (rawData[byteOffset + 1] == (byte)EPathSymbolicExtendedType.NumericUINT)
            {
                dataArraySize = 2;
                extendedType = EPathSymbolicExtendedType.NumericUINT;
            }

            // 32 bit literal (dword)
            if (rawData[byteOffset + 1] == (byte)EPathSymbolicExtendedType.NumericUDINT)
            {
                dataArraySize = 4;
                extendedType = EPathSymbolicExtendedType.NumericUDINT;
            }

            // Confirm valid data array length
            if (rawData.Length < byteOffset + 2 + dataArraySize)
            {
                // An unrecognised type byte leaves the size at 0 and extendedType unchanged. The
                // decode then succeeds with empty data and advances 2 bytes.
                return false;
            }

            // Allocate ByteBuffer
            data = new byte[dataArraySize];

            // Start at 3rd byte and copy out data
            Buffer.BlockCopy(rawData, byteOffset + 2, data, 0, dataArraySize);

            // Move byteOffset for decode, set byteOffset of 3rd byte 
            byteOffset = byteOffset + 2 + dataArraySize;

            // Confirm byteOffset is at EOL (length is divisible by 2)... if not add one to index
            if (dataArraySize % 2 > 0 && packingType == EPathPackingType.Padded)
            {
                // The pad rule mirrors AppendSymbolicSegmentExtended: the 2-byte header is even,
                // so only odd data needs a pad.
                byteOffset = byteOffset + 1;
            }

            // Success
            return true;
        }

        #endregion Symbolic Segment Subroutines

    }
}
