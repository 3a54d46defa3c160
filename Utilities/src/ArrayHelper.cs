using System;
using System.IO.Ports;

namespace Utilities {
	/// <summary>
	/// A collection of static methods related to array manipulation
	/// </summary>
	public static class ArrayHelper {

		/// <summary>
		/// Appends a new byte to a byte array
		/// </summary>
		public static void AppendToArray( ref byte[] arr, byte newData ) {

			// Create new array
			if (arr == null) {
				// A null buffer becomes a one-byte array, so callers can start from null and build
				// up with repeated appends.
				arr = new byte[1];
				arr[0] = newData;
				return;
			} // -- end if --	
			
			// Extend Array
			byte[] newArr = new byte[arr.Length + 1];
			// Each append copies the whole buffer, so building n bytes one at a time costs about n
			// squared copies.
			System.Buffer.BlockCopy( arr, 0, newArr, 0, arr.Length );
			newArr[arr.Length] = newData;
			arr = newArr;
		} // -- end method --
		
		/// <summary>
		/// Appends a new byte array to a byte array
		/// </summary>
		public static void AppendToArray( ref byte[] arr, byte[] newData ) {
			
			// Null or empty data leaves arr as it was, even when arr is null.
			if (newData == null) { return; }
			if (newData.Length == 0) { return; }
			
			// Create new array
			if (arr == null) {
				// The caller's buffer then points at the same array as newData, so later edits to
				// either one show in both.
				arr = newData;
				return;
			} // -- end if --	

			// Extend Array
			byte[] newArr = new byte[arr.Length + newData.Length];
			System.Buffer.BlockCopy( arr, 0, newArr, 0, arr.Length );
			System.Buffer.BlockCopy( newData, 0, newArr, arr.Length, newData.Length );
			arr = newArr;
		} // -- end method --
		
		/// <summary>
		/// Returns a subset of an array
		/// </summary>
		public static byte[] ArraySubset( byte[] arr, int start, int length ) {
			if (arr == null) { return new byte[0]; }
			// A start at or past the end gives an empty array, so a start equal to arr.Length is
			// not an error.
			if (arr.Length < start + 1) { return new byte[0]; }
			// The length is cut to what remains, for example 10 bytes with start 7 and length 5
			// copies 3 bytes.
			if (length > arr.Length - start) { length = arr.Length - start; }
			
			byte[] retArr = new byte[length];
			System.Buffer.BlockCopy( arr, start, retArr, 0, length );
			return retArr;
		} // -- end method --
		
		/// <summary>
		/// Returns a subset of an array
		/// </summary>
		public static byte[] ArraySubset( byte[] arr, int start ) {
			if (arr == null) { return new byte[0]; }
			// Passes arr.Length - start as the length, so everything from start to the end is
			// returned.
			return ArraySubset( arr, start, arr.Length - start );
		} // -- end method --
		
		/// <summary>
		/// C# implementation of BlockCopy, with elements copied in inverted order.
		/// Does NOT verify that sib and dib have valid ranges, assuming this is being
		/// used to update a big buffer from various small buffers that are the exact same size. 
		/// </summary>
		/// <param name="sourceArr">Source collection</param>
		/// <param name="sourceStart">Starting index in source array</param>
		/// <param name="destArr">Destination collection</param>
		/// <param name="destStart">Starting index in destination array</param>
		/// <param name="length">Length, that should go from source to dest</param>
		public static void BlockCopyReverse( byte[] sourceArr, int sourceStart, ref byte[] destArr, int destStart, int length ) {
			if (sourceArr == null || destArr == null) { return; }
			for (int i = 0; i < length; i++) {
				// Byte i of the destination takes source byte sourceStart + length - 1 - i, so
				// with length 4 the source bytes 3,2,1,0 land at destStart..destStart+3.
				destArr[i + destStart] = sourceArr[sourceStart + length - (i + 1) ];
			} // -- next --
		} // -- end method --
		
		/// <summary>
		/// Pads buffers up to the next even byte
		/// (since words = 2 bytes in length)
		/// </summary>
		public static void PadArrayToEven( ref byte[] arr ) {
			if (arr == null) { return; }
			if (arr.Length % 2 > 0) { //odd length
				// At most one zero byte is added, so the length only ever grows from odd to even.
				AppendToArray( ref arr, (byte)0x00 );
			} // -- end if --
		} // -- end method --
		
		/// <summary>
		/// Creates an array that has a length byte and an ascii string in it
		/// </summary>
		public static byte[] ShortStringToArray( string shortString ) {
			// Null or empty input still gives one byte, a zero length prefix, so a reader sees an
			// empty string instead of no data.
			if (shortString == null) { return new byte[1]; }
			if (shortString.Length == 0) { return new byte[1]; }
			// The prefix is a single byte, so text over 255 characters is cut to fit.
			if (shortString.Length > 255) { shortString = shortString.Substring(0,255); }
			byte[] rslt = new byte[shortString.Length + 1];
			byte[] asciiBytes = System.Text.Encoding.ASCII.GetBytes(shortString);
			rslt[0] = (byte)shortString.Length;
			System.Buffer.BlockCopy( asciiBytes, 0, rslt, 1, asciiBytes.Length );
			return rslt;
		} // -- end method --
		
		/// <summary>
		/// Takes an array and translates the first element length bytes into an ascii solution
		/// </summary>
		public static string ShortStringFromArray( byte[] arr ) {
			if (arr == null) { return String.Empty; }
			if (arr.Length < 2) { return String.Empty; }
			int strLen = arr[0];
			if (strLen > 255) { strLen = 255; }
			// The length byte is capped at the bytes really present, so a short buffer gives a
			// shorter string rather than an exception.
			if (strLen > arr.Length - 1) { strLen = arr.Length - 1; }
			byte[] asciiChars = new byte[strLen];
			System.Buffer.BlockCopy( arr, 1, asciiChars, 0, strLen );
			return System.Text.Encoding.ASCII.GetString(asciiChars);
		} // -- end method --
		
		/// <summary>
		/// Takes an array and translates the first element length bytes into an ascii solution
		/// </summary>
		public static string ShortStringFromArray( byte[] arr, ref int offset ) {
			if (arr == null) { return String.Empty; }
			if (arr.Length < 2) { return String.Empty; }
			if (arr.Length < offset + 1) { return String.Empty; }
			byte[] subsetArr = new byte[arr.Length - offset];
			System.Buffer.BlockCopy( arr, offset, subsetArr, 0, subsetArr.Length );
			string rslt = ShortStringFromArray(subsetArr);
			// The offset moves past the prefix byte plus the decoded characters, so repeated calls
			// walk strings laid end to end.
			offset += rslt.Length + 1;
			return rslt;
		} // -- end method --
		
		/// <summary>
		/// Encodes a long string into a byte array, where the first two bytes indicate the raw length of the string
		/// And the remaining bytes are ascii encoded characters
		/// (and the total length of the data will be an even number)
		/// </summary>
		public static byte[] StringToArray( string stdString ) {
			if (stdString == null) { return new byte[2]; }
			if (stdString.Length == 0) { return new byte[2]; }
			// The prefix is a UInt16, so text over 65535 characters is cut to fit.
			if (stdString.Length > 65535) { stdString = stdString.Substring(0,65535); }
			byte[] rslt = new byte[stdString.Length + 2];
			byte[] asciiBytes = System.Text.Encoding.ASCII.GetBytes(stdString);
			// BitConverter writes in machine byte order, which is little-endian on Windows, so
			// "AB" becomes 02 00 41 42.
			System.Buffer.BlockCopy( BitConverter.GetBytes((UInt16)stdString.Length), 0, rslt, 0, 2 );
			System.Buffer.BlockCopy( asciiBytes, 0, rslt, 2, stdString.Length );
			PadArrayToEven( ref rslt );
			return rslt;
		} // -- end method --
		
		/// <summary>
		/// Decodes a long string from a byte array, where the first two bytes indicate the raw length of the string
		/// And the remaining bytes are ascii encoded characters
		/// (The total length of the data is assumed to be an even number)
		/// </summary>
		public static string StringFromArray( byte[] arr ) {
			if (arr == null) { return String.Empty; }
			if (arr.Length < 2) { return String.Empty; }
			int strLen = BitConverter.ToUInt16( arr, 0 );
			if (strLen > 65535) { strLen = 65535; }
			// The length is capped at the bytes really present after the two-byte prefix.
			if (strLen > arr.Length - 2) { strLen = arr.Length - 2; }
			byte[] asciiChars = new byte[strLen];
			System.Buffer.BlockCopy( arr, 2, asciiChars, 0, strLen );
			return System.Text.Encoding.ASCII.GetString(asciiChars);
		} // -- end method --
		
		/// <summary>
		/// Decodes a long string from a byte array, where the first two bytes indicate the raw length of the string
		/// And the remaining bytes are ascii encoded characters
		/// And offset is updated to skip as far as length + length byte + padding byte ahead
		/// (The total length of the data is assumed to be an even number)
		/// </summary>
		public static string StringFromArray( byte[] arr, ref int offset ) {
			if (arr == null) { return String.Empty; }
			if (arr.Length < 2) { return String.Empty; }
			if (arr.Length < offset + 2) { return String.Empty; }
			byte[] subsetArr = new byte[arr.Length - offset];
			System.Buffer.BlockCopy( arr, offset, subsetArr, 0, subsetArr.Length );
			string rslt = StringFromArray(subsetArr);
			offset += rslt.Length + 2;
			// A string of odd length is followed by one pad byte, so "ABC" moves offset by 2 + 3 +
			// 1 = 6 and lands on an even boundary.
			if (rslt.Length % 2 > 0) { offset++; } // if length is odd, move an extra byte after it to even it up
			return rslt;
		} // -- end method --
		
		/// <summary>
		/// Visual logging method to print out the elements of an array on one line
		/// </summary>
		public static void DebugArray( string comment, byte[] arr ) {
			string outVar;
			if (arr == null) { outVar = comment + " [null] "; }
			else { 
				outVar = comment + " [" + arr.Length.ToString() + "] ";
				// Debug Out
				for (int i = 0; i < arr.Length; i++) {
					outVar = outVar + " " + arr[i].ToString("X").PadLeft(2, '0');
				} // -- next --
			} // -- end if --
			System.Console.WriteLine(outVar);
		} // -- end method --
		
		public static UInt32 CalculateCRC32ofArray( byte[] arr ) {
			// The register starts at 0xFFFF, a 16-bit value, even though the return type is
			// UInt32.
			UInt32 retVal = 0xffff;
			for (Int64 i = 0; i < arr.Length  ; i++) {
				// A null arr throws here, since Length is read without a null check.
				CalcCRC( arr[i], ref retVal );
			} // --end calcs
			return retVal;
		} // -- end method -- 
		
		public static UInt16 CalculateCRC16ofArray( byte[] arr ) {
			// Keeps the low two bytes of the 32-bit result, on a little-endian machine.
			return BitConverter.ToUInt16( BitConverter.GetBytes( CalculateCRC32ofArray(arr) ), 0 );
		} // -- end method -- 
		
		public static byte[] ConvertHexStringToArray( string hexString ) {
			if (string.IsNullOrEmpty(hexString)) { return null; }
			// An odd trailing character is dropped, so "ABC" gives one byte.
			int len = hexString.Length / 2;
			byte[] arr = new byte[len];
			for (int i = 0; i < len; i ++) {
				string bytStr = hexString.Substring(i*2, 2);
				// Pairs that are not valid hex become 0x00 instead of throwing.
				arr[i] = ConvertHexToByte(bytStr);
			} // -- end for
			return arr;
		} // -- end method --
		
		public static string ConvertArrayToHexString( byte[] arr ) {
			string rVal = "";
			if (arr == null) { rVal = "[null]"; }
			else { 
				for (int i = 0; i < arr.Length; i ++) {
					rVal += " " + arr[i].ToString("X").PadLeft(2, '0');
				} // -- end for
			} // -- end if
			return rVal;
		} // -- end method -- 
		
		public static byte[] ConvertCompactHexStringToArray( string hexString ) {
			if (string.IsNullOrEmpty(hexString)) { return null; }
			// Only the ends are trimmed, so spaces inside the text still break up the
			// two-character pairs.
			hexString = hexString.Trim();
			int len = hexString.Length / 2;
			byte[] arr = new byte[len];
			for (int i = 0; i < len; i ++) {
				string bytStr = hexString.Substring(i*2, 2);
				arr[i] = ConvertHexToByte(bytStr);
			} // -- end for
			return arr;
		} // -- end method --
		
		public static string ConvertArrayToCompactHexString( byte[] arr ) {
			string rVal = "";
			if (arr == null) { rVal = "null"; }
			else { 
				for (int i = 0; i < arr.Length; i ++) {
					rVal += arr[i].ToString("X").PadLeft(2, '0');
				} // -- end for
			} // -- end if
			return rVal.Trim();
		} // -- end method -- 
		
		public static string ConvertArrayToHexCSVString( byte[] arr ) {
			string rVal = "";
			if (arr == null) { rVal = "null"; }
			else { 
				for (int i = 0; i < arr.Length; i ++) {
					if (i > 0) { rVal += ","; }
					rVal += arr[i].ToString("X").PadLeft(2, '0');
				} // -- end for
			} // -- end if
			return rVal.Trim();
		} // -- end method -- 
		
		public static byte[] ConvertHexCSVStringToArray( string hexString ) {
			if (string.IsNullOrEmpty(hexString)) { return null; }
			hexString = hexString.Trim();
			// Each piece may have one or two hex digits, for example "A,0F" gives 0A 0F; an empty
			// piece becomes 0x00.
			string [] pieces = hexString.Split(new char[] {','});
			int len = pieces.Length;
			byte[] arr = new byte[len];
			for (int i = 0; i < len; i ++) {
				arr[i] = ConvertHexToByte(pieces[i]);
			} // -- end for
			return arr;
		} // -- end method --
		
		public static string StringFromArrayWithNoLength( byte[] arr, int offset, int maxLength ) {
			if (arr == null) { return String.Empty; }
			if (arr.Length < offset + 1) { return String.Empty; }
			int strEnd = -1;
			// Find length
			for (int i = offset; i < arr.Length; i++) {
				if (arr[i] == 0) {
					strEnd = i;
					break;
				} // -- end if --
			} // -- end loop --
			// The check is against index 0 of the array, not offset, so a zero at offset greater
			// than 0 falls through and gives length 0, which is still an empty string.
			if (strEnd == 0) { return string.Empty; } // no characters
			int length = arr.Length - offset;
			if (strEnd > -1) { length = strEnd - offset; }
			// With no zero byte found, the string runs to the end of the array, capped at
			// maxLength.
			if (length > maxLength) { length = maxLength; }
			byte[] data = new byte[length];
			System.Buffer.BlockCopy( arr, offset, data, 0, length );
			return System.Text.Encoding.ASCII.GetString(data);
		} // -- end method --
		
		public static byte[] StringToArrayWithNoLength( string rawString, int maxLength ) {
			// A null rawString throws here; characters outside ASCII are encoded as '?'.
			if (rawString.Length > maxLength) { rawString = rawString.Substring(0,maxLength); }
			return System.Text.Encoding.ASCII.GetBytes(rawString);
		} // -- end method --
		
		/// <summary>
		/// A method to scramble the data slightly
		/// </summary>
		public static void Reformat( ref byte[] arr) {
			byte configMask1 = 3;
			byte configMask2 = 123;
			int reserveBound = 3;
			int minimalOffset = 2;
			if (arr == null ) { return; } 
			// The last four bytes are never changed, and each byte i uses the value at i + 2
			// shifted right by 3 bits.
			for ( int i = 0; i < arr.Length - 4; i++) { 
				// a quick mask
				byte myTemp = (byte)(arr[i + minimalOffset] >> configMask1);
				arr[i] = (byte)(arr[i] ^ myTemp);
				// And some final cleanup
				if (arr[i] < reserveBound) { arr[i] = configMask2; }
			} // -- end for --
		} // -- end method --
		
		/// <summary>
		/// Reverses the endianness, if it's not a two wide byte de facto set of words already
		/// </summary>
		public static byte[] ReverseByteOrder( this byte[] arr ) {
			if (arr == null) { return null; }
			byte[] rVal = new byte[arr.Length];
			int j = arr.Length - 1;
			for (int i = 0; i < arr.Length; i++) {
				// Reverses the whole array, so 01 02 03 becomes 03 02 01.
				rVal[j-i] = arr[i];
			} // -- next --
			return rVal;
		} // -- end method --
		
		/// <summary>
		/// Reverses the endianness of data couples
		/// </summary>
		public static byte[] ReverseByteOrderCouples( byte[] arr ) {
			if (arr == null) { return null; }
			// An odd length gives null rather than a partly swapped array.
			if (arr.Length % 2 > 0) { return null; } // only for even lengths
			byte[] rVal = new byte[arr.Length];
			for (int i = 0; i < arr.Length; i+= 2) {
				rVal[i+1] = arr[i];
				rVal[i  ] = arr[i+1];
			} // -- next --
			return rVal;
		} // -- end method --
		
		public static UInt16 ReverseBitConvertToUInt16( byte[] arr, int offset ) {
			if (arr == null) { return 0; }
			if (arr.Length < offset + 2 ) { return 0; }
			// Reads the two bytes as big-endian, so 12 34 gives 0x1234 on a little-endian machine.
			return BitConverter.ToUInt16( new byte[] { arr[offset+1], arr[offset] }, 0 );
		} // -- end method --

		public static byte[] RemoveBitsFromByteArray( byte[] arr, int bitCount ) {
			if (arr == null) { return null; }
			// Drops the first bitCount bits, counted from bit 0 of byte 0, and moves every later
			// bit down into a new array rounded up to whole bytes.
			int newLength = arr.Length * 8 - bitCount;
			if (newLength < 1) { return null; }
			int byteLength = newLength / 8;
			// For example, 2 bytes minus 3 bits leaves 13 bits, which needs 2 bytes.
			if (newLength % 8 > 0) { byteLength++; } // round up if not evenly divisible by 8
			byte[] rVal = new byte[byteLength];
			int destBit = 0;
			for (int srcBit = bitCount; srcBit < arr.Length * 8; srcBit++) {
				bool bitValue = NumberHelper.CheckBitValue( arr[srcBit / 8], srcBit % 8 );
				NumberHelper.SetBitValue( ref rVal[destBit / 8], destBit % 8, bitValue );
				destBit++;
			} // -- next --
			return rVal;
		} // -- end method --
		
		public static byte[] PadBitsIntoByteArray( byte[] arr, int bitCount ) {
			if (arr == null) { return null; }
			int newLength = arr.Length * 8 + bitCount;
			if (newLength < 1) { return null; }
			int byteLength = newLength / 8;
			if (newLength % 8 > 0) { byteLength++; } // round up if not evenly divisible by 8
			byte[] rVal = new byte[byteLength];
			// Shifts every bit up by bitCount, so the first bitCount bits of the result stay zero.
			int destBit = bitCount;
			for (int srcBit = 0; srcBit < arr.Length * 8; srcBit++) {
				bool bitValue = NumberHelper.CheckBitValue( arr[srcBit / 8], srcBit % 8 );
				Console.WriteLine ("src " + srcBit.ToString() + " / " + (srcBit / 8).ToString() + " / " + (srcBit % 8).ToString() + " " + bitValue.ToString() );
				NumberHelper.SetBitValue( ref rVal[destBit / 8], destBit % 8, bitValue );
				destBit++;
			} // -- next --
			return rVal;
		} // -- end method --

		private static byte ConvertHexToByte(string raw) {
			try { return Convert.ToByte(raw, 16); }
			catch { return 0x00; }
		} // -- end method --
		
		private static void CalcCRC( byte iData, ref UInt32 crc ) {
	      UInt32 crcWORD = crc;

	      // XOR-in the new byte of data and check its 8 bits,
	      // performing the CRC algorithm with resulting value
	      UInt32 dataByte = iData;
	      for ( UInt32 bitMask = 0x80; bitMask > 0; bitMask >>= 1 ) { // Bits = 8
	         // Bit 15 of the register is tested before the shift; bits above 15 build up in
	         // crcWORD and are never masked off.
	         UInt32 XORTemp = ( crcWORD & 0x8000 );
	         crcWORD = crcWORD << 1;
	         if (( dataByte & bitMask ) > 0 ) { XORTemp = XORTemp ^ 0x8000; }
				// The feedback constant 0x1DCF is XORed in when the register's top bit and the
				// data bit differ.
				if ( XORTemp > 0 ) crcWORD = crcWORD ^ 0x1DCF;
	      } // -- next bit (8 bits) --
	      crc = crcWORD;
		} // -- end method --


	} // -- end helper class --
	
} // -- end namespace --
