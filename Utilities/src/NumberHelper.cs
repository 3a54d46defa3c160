using System;
using System.Linq;
using System.Text;

namespace Utilities
{
    /// <summary>
    /// Utility class used to perform easy operations dealing with number, date, and bit conversions.
    /// </summary>
    public static class NumberHelper
    {
        #region [ Convenience Functions ]

        /// <summary>
        /// Converts the given bit address to a UInt32 binary value.
        /// </summary>
        /// <param name="bitAddress">Bit address to convert to a binary value.</param>
        /// <returns>UInt32 binary value.</returns>
        public static UInt32 GetUInt32FromBit(int bitAddress)
        {
            // Addresses above 31 give a mask of 0. Set calls then change nothing and checks return
            // false.
            if (bitAddress > 31)
                return 0;

            uint bitValue;

            // 1 << 31 is a negative int. The literal avoids converting a negative value to uint,
            // which would throw in a checked context.
            if (bitAddress == 31)
                bitValue = 0x80000000;
            else
                bitValue = (UInt32)(1 << bitAddress);

            return bitValue;
        }

        /// <summary>
        /// Converts the given bit address to a UInt16 binary value.
        /// </summary>
        /// <param name="bitAddress">Bit address to convert to a binary value.</param>
        /// <returns>UInt16 binary value.</returns>
        public static UInt16 GetUInt16FromBit(int bitAddress)
        {
            if (bitAddress > 15)
                return 0;

            ushort bitValue;

            if (bitAddress == 15)
                bitValue = (ushort)0x8000;
            else
                bitValue = (UInt16)(1 << bitAddress);

            return bitValue;
        }

        /// <summary>
        /// Converts the given bit address to a byte value.
        /// </summary>
        /// <param name="bitAddress">Bit address to convert to a binary value.</param>
        /// <returns>Byte binary value.</returns>
        public static byte GetByteFromBit(int bitAddress)
        {
            if (bitAddress > 7)
                return 0;

            return (byte)(1 << bitAddress);
        }

        /// <summary>
        /// Sets a value in the given bit address.
        /// </summary>
        /// <param name="value">Value to set the bit within.</param>
        /// <param name="bitAddress">Address of the bit to set within the value.</param>
        /// <param name="bitState">Value indicating whether the bit should be a 1 or 0.</param>
        public static void SetBitValue(ref UInt32 value, int bitAddress, bool bitState)
        {
            // A true bitState ORs the bit in; a false bitState clears it.
            if (bitState)
                value = value | GetUInt32FromBit(bitAddress);
            else
                value = value & ~GetUInt32FromBit(bitAddress);
        }

        /// <summary>
        /// Sets a value in the given bit address.
        /// </summary>
        /// <param name="value">Value to set the bit within.</param>
        /// <param name="bitAddress">Address of the bit to set within the value.</param>
        /// <param name="bitState">Value indicating whether the bit should be a 1 or 0.</param>
        public static void SetBitValue(ref UInt16 value, int bitAddress, bool bitState)
        {
            if (bitState)
                value = (ushort)(value | GetUInt16FromBit(bitAddress));
            else
                value = (ushort)(value & ~GetUInt16FromBit(bitAddress));
        }

        /// <summary>
        /// Sets a value in the given bit address.
        /// </summary>
        /// <param name="value">Value to set the bit within.</param>
        /// <param name="bitAddress">Address of the bit to set within the value.</param>
        /// <param name="bitState">Value indicating whether the bit should be a 1 or 0.</param>
        public static void SetBitValue(ref byte value, int bitAddress, bool bitState)
        {
            if (bitState)
                value = (byte)(value | GetByteFromBit(bitAddress));
            else
                value = (byte)(value & ~GetByteFromBit(bitAddress));
        }

        /// <summary>
        /// Checks if the bit at the specified address is enabled.
        /// </summary>
        /// <param name="value">Value to check the state of the bit within.</param>
        /// <param name="bitAddress">Address of the bit to check within the value.</param>
        /// <returns>True, if bit at the given address is set; otherwise, False.</returns>
        public static bool CheckBitValue(uint value, int bitAddress)
        {
            // An address beyond the type's width gives a zero mask, so the result is false.
            return ((value & GetUInt32FromBit(bitAddress)) != 0);
        }

        /// <summary>
        /// Checks if the bit at the specified address is enabled.
        /// </summary>
        /// <param name="value">Value to check the state of the bit within.</param>
        /// <param name="bitAddress">Address of the bit to check within the value.</param>
        /// <returns>True, if bit at the given address is set; otherwise, False.</returns>
        public static bool CheckBitValue(ushort value, int bitAddress)
        {
            return ((value & GetUInt16FromBit(bitAddress)) > 0);
        }

        /// <summary>
        /// Checks if the bit at the specified address is enabled.
        /// </summary>
        /// <param name="value">Value to check the state of the bit within.</param>
        /// <param name="bitAddress">Address of the bit to check within the value.</param>
        /// <returns>True, if bit at the given address is set; otherwise, False.</returns>
        public static bool CheckBitValue(byte value, int bitAddress)
        {
            return ((value & GetByteFromBit(bitAddress)) > 0);
        }

        /// <summary>
        /// Gets the value represented by the bits within the given range.
        /// </summary>
        /// <param name="value">Value to inspect.</param>
        /// <param name="bitAddress">Address of the first bit to consider.</param>
        /// <param name="bitLength">The number of bits to consider.</param>
        /// <returns>A value made up of the bits in the given range.</returns>
        public static byte GetBitsValue(byte value, int bitAddress, int bitLength)
        {
            // Extracts bitLength bits starting at bitAddress, where bit 0 is least significant,
            // and right-aligns them. For example, 0xB4 (10110100) with address 2 and length 3
            // reads bits 1,0,1 and returns 5.
            if (bitAddress < 0 || bitAddress > 7)
                return 0;

            int _lastBit = bitAddress + bitLength - 1;

            // The range must end at or below bit 7. A length of 0 returns 0 because the loop never
            // runs.
            if (bitLength < 0 || _lastBit > 7)
                return 0;

            // Must start at zero, because only the low bitLength bits are set below.
            byte _returnValue = 0;
            int _index = 0;

            for (int i = bitAddress; i <= _lastBit; i++)
            {
                SetBitValue(ref _returnValue, _index, CheckBitValue(value, i));
                _index++;
            }

            return _returnValue;
        }

        /// <summary>
        /// Creates an array of boolean values based on the bits in the given array.
        /// </summary>
        /// <param name="arr">Array to convert into an array of boolean values.</param>
        /// <param name="offset">Offset into the array.</param>
        /// <param name="bitLength">Number of bits to inspect.</param>
        /// <returns>An array of boolean values created from the given array.</returns>
        public static Boolean[] GetBooleanArray(Byte[] arr, int offset, int bitLength)
        {
            int _arrayIndex;
            int _bitIndex;
            // This is the number of source bytes needed, rounded up. For example, 10 bits need 2
            // bytes.
            int _booleanArrayLength = bitLength / 8;

            if (_booleanArrayLength * 8 < bitLength)
                _booleanArrayLength++;

            // If the array cannot supply that many bytes from offset, the result is null, not a
            // shorter array.
            if (arr.Length < offset + _booleanArrayLength)
                return null;

            Boolean[] _booleanArray = new Boolean[bitLength];
            _arrayIndex = offset;
            _bitIndex = 0;

            // Bits are read least significant first within each byte, then continue in the next
            // byte.
            for (int i = 0; i < bitLength; i++)
            {
                _booleanArray[i] = CheckBitValue(arr[_arrayIndex], _bitIndex);
                _bitIndex++;

                if (_bitIndex > 7)
                {
                    _bitIndex = 0;
                    _arrayIndex++;
                }
            }

            return _booleanArray;
        }

        /// <summary>
        /// Formats a time given in seconds to a string with format "DD.HH24:MM:SS"
        /// </summary>
        /// <param name="time">The time to format, given in seconds.</param>
        /// <returns>A nicely formatted string of the time represented.</returns>
        public static string FormatElapsedTime(int time)
        {
            // Example: 90061 seconds gives "1.01:01:01". Days are not padded, so 10 days prints
            // "10.".
            int days = time / 86400;
            time = time % 86400;
            int hours = time / 3600;
            time = time % 3600;
            int minutes = time / 60;
            time = time % 60;
            int seconds = time;

            return days.ToString() + '.' + hours.ToString().PadLeft(2, '0') + ':' + minutes.ToString().PadLeft(2, '0') + ':' + seconds.ToString().PadLeft(2, '0');
        }

        /// <summary>
        /// Formats a time given in milli-seconds to a string with format "DD.HH24:MM:SS.FFF"
        /// </summary>
        /// <param name="time">The time to format, given in milli-seconds.</param>
        /// <returns>A nicely formatted string of the time represented.</returns>
        public static string FormatElapsedTimeInMilliseconds(int time)
        {
            int milliseconds = time % 1000;
            // time / 1000 is integer division done before the conversion to double, so
            // remainingTime holds whole seconds. Example: 90061123 gives "1.01:01:01.123".
            double remainingTime = time / 1000;
            int days = (int)remainingTime / 86400;
            remainingTime = remainingTime % 86400;
            int hours = (int)remainingTime / 3600;
            remainingTime = remainingTime % 3600;
            int minutes = (int)remainingTime / 60;
            remainingTime = remainingTime % 60;
            int seconds = (int)remainingTime;

            return days.ToString() + '.' + hours.ToString().PadLeft(2, '0') + ':' + minutes.ToString().PadLeft(2, '0') + ':' + seconds.ToString().PadLeft(2, '0') + '.' + milliseconds.ToString().PadLeft(3, '0');
        }

        /// <summary>
        /// Converts the given year, month, day, and time into a DateTime value.
        /// </summary>
        /// <param name="year">Year value.</param>
        /// <param name="month">Month value.</param>
        /// <param name="day">Day value.</param>
        /// <param name="secondsOfDay">Seconds of the day.</param>
        /// <returns><see cref="DateTime"/> object representing the given values.</returns>
        public static DateTime ConvertToDateTime(int year, int month, int day, int secondsOfDay)
        {            
            // Exactly 86400 passes this check and yields hour 24. The other overload resets that
            // to 0, giving midnight at the start of the same day.
            if (secondsOfDay < 0 || secondsOfDay > 86400)
                secondsOfDay = 0;

            int _hours = secondsOfDay / 3600;
            secondsOfDay -= _hours * 3600;
            int _minutes = secondsOfDay / 60;
            secondsOfDay -= _minutes * 60;
            int _seconds = secondsOfDay;

            return ConvertToDateTime(year, month, day, _hours, _minutes, _seconds);
        }

        /// <summary>
        /// Converts the given year, month, day, and time into a DateTime value.
        /// </summary>
        /// <param name="year">Year value.</param>
        /// <param name="month">Month value.</param>
        /// <param name="day">Day value.</param>        
        /// <param name="hour">Hour value.</param>
        /// <param name="minute">Minute value.</param>
        /// <param name="second">Second value.</param>
        /// <returns><see cref="DateTime"/> object representing the given values.</returns>
        public static DateTime ConvertToDateTime(int year, int month, int day, int hour, int minute, int second)
        {
            // Out-of-range parts are replaced with fixed defaults rather than rejected. Day is
            // checked only against 1-31, so a day the month lacks, such as 30 February, still
            // reaches the DateTime constructor, which throws.
            if (year > 2500 || year < 1900)
                year = 1900;
            
            if (month > 12 || month < 1)
                month = 1;

            if (day > 31 || day < 1)
                day = 1;
            
            if (hour > 23 || hour < 0)
                hour = 0;
            
            if (minute > 59 || minute < 0)
                minute = 0;
            
            if (second > 59 || second < 0)
                second = 0;

            return new DateTime(year, month, day, hour, minute, second);
        }
        
        /// <summary>
        /// Converts a 2-byte array to a UInt16 value, making sure the data is ordered properly and not reversed.
        /// </summary>
        /// <param name="array">Array of bytes to convert.</param>
        /// <param name="offset">Offset into the byte array.</param>
        /// <returns>UInt16 that is represented by the byte array given, offset BigEndian.</returns>
        public static UInt16 ToUInt16Reverse(byte[] array, int offset)
        {
            // The input is big-endian, so the first byte is most significant. The bytes are copied
            // in reverse because BitConverter reads in the machine's order, and this assumes
            // BitConverter.IsLittleEndian. Example: {0x12,0x34} gives 0x1234.
            if (array == null)
                return 0;

            // Requires offset + 1 < Length. A short or null array returns 0, which cannot be told
            // apart from a real zero value.
            if (array.Length <= offset + 1)
                return 0;

            return BitConverter.ToUInt16(new byte[] {
				array[offset + 1],
				array[offset]
			}, 0);
        }

        /// <summary>
        /// Converts a 2-byte array to a Int16 value, making sure the data is ordered properly and not reversed.
        /// </summary>
        /// <param name="array">Array of bytes to convert.</param>
        /// <param name="offset">Offset into the byte array.</param>
        /// <returns>Int16 that is represented by the byte array given, offset BigEndian.</returns>
        public static Int16 ToInt16Reverse(byte[] array, int offset)
        {
            if (array == null)
                return 0;

            if (array.Length <= offset + 1)
                return 0;

            return BitConverter.ToInt16(new byte[] {
				array[offset + 1],
				array[offset]
			}, 0);
        }

        /// <summary>
        /// Converts a 4-byte array to a UInt32 value, making sure the data is ordered properly and not reversed
        /// </summary>
        /// <param name="array">Array of bytes to convert.</param>
        /// <param name="offset">Offset into the byte array.</param>
        /// <returns>Uint32 that is represented by the byte array given, offset Big Endian.</returns>
        public static UInt32 ToUInt32Reverse(byte[] array, int offset)
        {
            if (array == null)
                return 0;

            if (array.Length <= offset + 3)
                return 0;

            return BitConverter.ToUInt32(new byte[] {
				array[offset + 3],
				array[offset + 2],
				array[offset + 1],
				array[offset]
			}, 0);
        }

        /// <summary>
        /// Converts a 3-byte array to a UInt32 value, making sure the data is ordered properly and not reversed
        /// </summary>
        /// <param name="array">Array of bytes to convert.</param>
        /// <param name="offset">Offset into the byte array.</param>
        /// <returns>Uint32 that is represented by the byte array given, offset Big Endian.</returns>
        public static UInt32 ToUInt24Reverse(byte[] array, int offset)
        {
            if (array == null)
                return 0;

            if (array.Length <= offset + 2)
                return 0;

            // The three bytes fill the low bytes and the top byte is 0, so the result is 0 to
            // 0xFFFFFF and never sign-extended. Example: {0x01,0x02,0x03} gives 0x010203.
            return BitConverter.ToUInt32(new byte[] {
				array[offset + 2],
				array[offset + 1],
				array[offset],
				0
			}, 0);
        }

        /// <summary>
        /// Converts a 4-byte array to a Int32 value, making sure the data is ordered properly and not reversed
        /// </summary>
        /// <param name="array">Array of bytes to convert.</param>
        /// <param name="offset">Offset into the byte array.</param>
        /// <returns>Int32 that is represented by the byte array given, offset Big Endian.</returns>
        public static Int32 ToInt32Reverse(byte[] array, int offset)
        {
            if (array == null)
                return 0;

            if (array.Length <= offset + 3)
                return 0;

            return BitConverter.ToInt32(new byte[] {
				array[offset + 3],
				array[offset + 2],
				array[offset + 1],
				array[offset]
			}, 0);
        }

        /// <summary>
        /// Converts an 8-byte array to a UInt64 value, making sure the data is ordered properly and not reversed
        /// </summary>
        /// <param name="array">Array of bytes to convert.</param>
        /// <param name="offset">Offset into the byte array.</param>
        /// <returns>UInt64 that is represented by the byte array given, offset Big Endian.</returns>
        
        public static UInt64 ToUInt64Reverse(byte[] array, int offset)
        {
            if (array == null)
                return 0;

            if (array.Length <= offset + 7)
                return 0;

            return BitConverter.ToUInt64(new byte[] {
				array[offset + 7],
				array[offset + 6],
				array[offset + 5],
				array[offset + 4],
				array[offset + 3],
				array[offset + 2],
				array[offset + 1],
				array[offset]
			}, 0);
        }


        /// <summary>
        /// Converts an 8-byte array to a Int64 value, making sure the data is ordered properly and not reversed
        /// </summary>
        /// <param name="array">Array of bytes to convert.</param>
        /// <param name="offset">Offset into the byte array.</param>
        /// <returns>Int64 that is represented by the byte array given, offset Big Endian.</returns>
        public static Int64 ToInt64Reverse(byte[] array, int offset)
        {
            if (array == null)
                return 0;

            if (array.Length <= offset + 7)
                return 0;

            return BitConverter.ToInt64(new byte[] {
				array[offset + 7],
				array[offset + 6],
				array[offset + 5],
				array[offset + 4],
				array[offset + 3],
				array[offset + 2],
				array[offset + 1],
				array[offset]
			}, 0);
        }

        /// <summary>
        /// Converts a 4-byte array to a Single value, making sure the data is ordered properly and not reversed
        /// </summary>
        /// <param name="array">Array of bytes to convert.</param>
        /// <param name="offset">Offset into the byte array.</param>
        /// <returns>Single that is represented by the byte array given, offset Big Endian.</returns>
        public static Single ToSingleReverse(byte[] array, int offset)
        {

            if (array == null)
                return 0;
            if (array.Length <= offset + 3)

                return 0;
            // The four bytes are read as an IEEE 754 single in big-endian order.
            return BitConverter.ToSingle(new byte[] {
				array[offset + 3],
				array[offset + 2],
				array[offset + 1],
				array[offset]
			}, 0);
        }

        /// <summary>
        /// Converts an 8-byte array to a Double value, making sure the data is ordered properly and not reversed
        /// </summary>
        /// <param name="array">Array of bytes to convert.</param>
        /// <param name="offset">Offset into the byte array.</param>
        /// <returns>Double that is represented by the byte array given, offset Big Endian.</returns>
        public static System.Double ToDoubleReverse(byte[] array, int offset)
        {

            if (array == null)
                return 0;

            if (array.Length <= offset + 7)
                return 0;

            return BitConverter.ToDouble(new byte[] {
                array[offset + 7],
                array[offset + 6],
                array[offset + 5],
                array[offset + 4],
				array[offset + 3],
				array[offset + 2],
				array[offset + 1],
				array[offset]
			}, 0);
        }

        /// <summary>
        /// Converts a UInt16 value to a Int16 value to account for signs.
        /// </summary>
        /// <param name="data">UInt16 to convert to a Int16.</param>
        public static short ConvertUnsignedInt16ToSignedInt16(ushort data)
        {
            // This reinterprets the same 16 bits as signed. For example, 0xFFFF gives -1 and
            // 0x8000 gives -32768, while values up to 0x7FFF are unchanged.
            byte[] _temp = new byte[2];
            Buffer.BlockCopy(BitConverter.GetBytes(data), 0, _temp, 0, 2);
            return BitConverter.ToInt16(_temp, 0);
        }

        /// <summary>
        /// Gets the specified decimal digit of the value.
        /// </summary>
        /// <param name="value">Value to return the digit from.</param>
        /// <param name="position">Position to return (starting from the right). Valid positions are 0-2.</param>
        /// <returns>Decimal value of the specified position.</returns>
        public static byte GetByteDecimalAtPosition(byte value, int position)
        {
            if (position < 0 || position > 2)
                return 0;

            // A byte has at most three decimal digits, so padding to three makes positions 0-2
            // always exist. For example, 45 becomes "045", where position 0 selects '5' and
            // position 2 selects '0'.
            return StringHelper.ToByte(value.ToString().PadLeft(3, '0').Substring(2 - position, 1), 0);
        }

        #endregion
    }
}
