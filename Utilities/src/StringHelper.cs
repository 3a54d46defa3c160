using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// A class to hold various string based helper methods.
    /// </summary>
    public static class StringHelper
    {
        #region public methods

        /// <summary>
        /// Method to remove any and all control characters and limit the resulting string
        /// to any desired length.
        /// </summary>
        /// <param name="rawString">The string to clean.</param>
        /// <param name="maxLength">The maximum number of characters to return.</param>
        /// <returns>Cleaned string.</returns>
        public static string CleanControlCharactersAndLimitLength(this string rawString, int maxLength)
        {
            // Null and empty input both return an empty string, never null.
            if (rawString == null)
            {
                return "";
            }
            if (rawString == "")
            {
                return "";
            }
            // Characters for which char.IsControl is true, such as CR, LF and tab, are removed
            // before cropping. The length limit therefore counts only the characters that remain.
            // For example, "AB\r\nCD" with a limit of 3 gives "ABC". A negative maxLength makes
            // Substring throw.
            string newString = new string(rawString.Where(c => !char.IsControl(c)).ToArray());
            if (newString.Length > maxLength)
            {
                return newString.Substring(0, maxLength);
            }
            return newString;

        }

        /// <summary>
        /// A method to check if a string starts with a specified character.
        /// </summary>
        /// <param name="examineString">String to check.</param>
        /// <param name="pattern">Desired pattern to check for.</param>
        /// <returns>True if the string starts with the pattern. False otherwise.</returns>
        public static bool CheckStringStartsWith(string examineString, string pattern)
        {
            // Null or empty on either side returns false, including an empty pattern. The
            // comparison is ordinal and case-sensitive, so "abc" does not start with "A".
            if (string.IsNullOrEmpty(examineString))
            {
                return false;
            }
            if (string.IsNullOrEmpty(pattern))
            {
                return false;
            }
            if (examineString.Length < pattern.Length)
            {
                return false;
            }
            //We have to determine if at the start of the string the desired pattern exists.
            if (examineString.Substring(0, pattern.Length) == pattern)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method to return the suggested length of the provided string.
        /// If the string contains more characters than desired it is cropped
        /// to only the specified characters.
        /// If the string is null or shorter than the desired length the entire string is
        /// returned.
        /// </summary>
        /// <param name="rawString">The string to examine.</param>
        /// <param name="maxLength">Maximum desired length to return.</param>
        /// <returns>Cropped string.</returns>
        public static string CropString(string rawString, int maxLength)
        {
            // Unlike CleanControlCharactersAndLimitLength, null is returned as null. A negative
            // maxLength makes Substring throw.
            if (rawString == null || rawString.Length <= maxLength)
            {
                return rawString;
            }
            return rawString.Substring(0, maxLength);
        }

        /// <summary>
        /// Only backslash is treated as a separator; a forward slash stays part of the name. For
        /// example, "C:\data\log.txt" gives "log.txt", or "log" without the extension.
        /// </summary>
        public static string ExtractFileNameFromFilePath(string filepath, bool includeExtension)
        {
            if (filepath == null)
            {
                return "";
            }
            //Backwards search for the \\ representing the path separator and return the string in between.
            string filenamestring;
            int fileNameStart = filepath.LastIndexOf('\\');
            if (fileNameStart < 0)
            {
                //No file path, only a file name. Already experienced this issue being called from the ED3000.
                filenamestring = filepath;
            }
            else
            {
                // A path ending in a backslash gives an empty name.
                filenamestring = filepath.Substring(fileNameStart + 1, filepath.Length - (fileNameStart + 1));
            }
            if (includeExtension)
            {
                return filenamestring;
            }
            //The filename with the extension have been extracted. Now based on wether the caller wants the 
            //extension removed or not.
            int extensionStart = filenamestring.LastIndexOf(".");
            if (extensionStart < 0)
            {
                return filenamestring;
            }
            else
            {
                return filenamestring.Substring(0, extensionStart);
            }
        }

        /// <summary>
        /// Returns the text after the last '.', without the dot, so "log.txt" gives "txt". A path
        /// with no dot gives "". A null path throws.
        /// </summary>
        public static string ExtractFileNameExtensionFromFilePath(string filepath)
        {
            int extensionStart = filepath.LastIndexOf(".");
            if (extensionStart < 0)
            {
                return "";
            }
            else
            {
                return filepath.Substring(extensionStart + 1, filepath.Length - (extensionStart + 1));
            }
        }
        /// <summary>
        /// The directory is returned without its trailing backslash, so "C:\data\log.txt" gives
        /// "C:\data". Input with no backslash is returned unchanged.
        /// </summary>
        public static string ExtractDirectoryFromFilePath(string filepath)
        {
            if (filepath == null)
            {
                return "";
            }
            //Backwards search for the \\ representing the path separator and return the string in between.
            string directorystring;
            int fileNameStart = filepath.LastIndexOf('\\');
            if (fileNameStart < 0)
            {
                //No file path, only a file name. Already experienced this issue being called from the ED3000.
                directorystring = filepath;
            }
            else
            {
                directorystring = filepath.Substring(0, fileNameStart);
            }
            return directorystring;
        }

        public static string ReplaceLastIPAddressInPath(string existingPath, string newIPAddress)
        {
            //This method has been built to handle locating the last character, the comma and the operation revolves around
            //returning the path and comma and adding the desired IP on the end.
            int locationOfLastIP = existingPath.LastIndexOf(',');
            if (locationOfLastIP < 0)
            {
                //There is no comma in the string so we want to create a full path based on the provided
                //newIPAddress.
                return newIPAddress;
            }
            return existingPath.Substring(0, locationOfLastIP + 1) + newIPAddress;
        }

        /// <summary>
        /// Returns the text after the last comma, or the whole input if there is no comma. A
        /// trailing comma gives "".
        /// </summary>
        public static string GetLastSegmentInPath(string existingPath)
        {
            int locationOfLastIP = existingPath.LastIndexOf(',');
            if (locationOfLastIP < 0)
            {
                return existingPath;
            }
            if (existingPath.Length < locationOfLastIP + 1)
            {
                return "";
            }
            return existingPath.Substring(locationOfLastIP + 1, existingPath.Length - (locationOfLastIP + 1));
        }

        /// <summary>
        /// Method to determine if the string passed in contains a valid byte value.
        /// </summary>
        /// <param name="raw">String to examine.</param>
        /// <returns>True on success, false on faluire. System.Convert.ToByte throws on invalid input.</returns>
        public static bool IsValidByte(string raw)
        {
            // Convert.ToByte returns 0 for a null string, so null counts as a valid byte.
            // Whitespace, values over 255 and hex digits fail.
            try
            {
                Convert.ToByte(raw);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Method to take an integers and format it with the correct ordinal suffixes.
        /// </summary>
        /// <param name="num">The number to use..</param>
        /// <returns>The formatted string.</returns>
        public static string FormatOrdinal(int num)
        {
            // Zero and negative numbers are returned with no suffix.
            if (num <= 0)
            {
                return num.ToString();
            }
            // 11, 12 and 13 take "th" in every hundred, so 112 gives "112th". 22 still gives
            // "22nd".
            switch (num % 100)
            {
                case 11:
                case 12:
                case 13:
                    return num + "th";
            }
            switch (num % 10)
            {
                case 1:
                    return num + "st";
                case 2:
                    return num + "nd";
                case 3:
                    return num + "rd";
                default:
                    return num + "th";
            }
            
        }
        /// <summary>
        /// A method to check if a supplied string is a valid Logix PLC Tagname.
        /// Valid Tagname must only contain ASCII letters, digits and the characters
        /// '_', '.', ':', '[' or ']'.
        /// </summary>
        /// <param name="tagname">Tagname to validate.</param>
        /// <returns>True if tagname appears valid, false otherwise.</returns>
        public static bool CheckValidLogixTagname(string tagname)
        {
            if (string.IsNullOrEmpty(tagname))
            {
                return false;
            }
            // Encoding.ASCII turns every non-ASCII character into '?'. That falls in the rejected
            // range between ':' and 'A', so any non-ASCII tag name fails. Only the character set
            // is checked, not position or bracket pairing.
            byte[] rawbytes = Encoding.ASCII.GetBytes(tagname);
            foreach (byte b in rawbytes)
            {
                // Byte ranges: anything below '.' is rejected; '/' is rejected; digits and ':'
                // pass; ';' to '@' are rejected; letters, '[', ']' and '_' pass; '\', '^', '`' and
                // anything above 'z' are rejected.
                if (b < '.')
                {
                    return false;
                }
                if ((b == '/') || (b == '\\') || (b == '^') || (b == '`'))
                {
                    return false;
                }
                if ((b > ':') && (b < 'A'))
                {
                    return false;
                }
                if (b > 'z')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Method to return a string as a Byte. If the method is unable to convert the string to a Byte
        /// return the value of defaultValue.
        /// </summary>
        /// <param name="raw">The raw string to convert.</param>
        /// <param name="defaultValue">The default value to return if the method fails.</param>
        /// <returns>The converted value or the default value.</returns>
        public static byte ToByte(string raw, byte defaultValue = 0)
        {
            try
            {
                if (string.IsNullOrEmpty(raw))
                {
                    return defaultValue;
                }
                //Stage the string convert if necessary and return. Any exception will return the default.
                raw = raw.Trim();
                // An 'X' anywhere switches to base 16, which accepts an optional "0x" prefix. For
                // example, "0x1F" gives 31. Without an X only decimal is accepted, so "1F" or
                // "300" return the default.
                if (raw.ToUpper().IndexOf("X") >= 0)
                {
                    return Convert.ToByte(raw, 16);
                }
                return Convert.ToByte(raw);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Method to return a string as a Boolean value. If true or 1 returns true. If false or 0 returns false.
        /// </summary>
        /// <param name="raw">The raw string to convert.</param>
        /// <param name="defaultValue">The default value to return if the method fails.</param>
        /// <returns>The converted value or the default value.</returns>
        public static bool ToBool(string raw, bool defaultValue)
        {
            try
            {
                if (string.IsNullOrEmpty(raw))
                {
                    return defaultValue;
                }
                //Stage the string convert if necessary and return. Any exception will return the default.
                raw = raw.Trim().ToUpper();
                // Any text other than TRUE or 1, in any case, returns false rather than the
                // default. For example, "yes" gives false.
                if ((raw == "TRUE") || raw == "1")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Method to return a string as a SBYTE. If the method is unable to convert the string to a Byte
        /// return the value of defaultValue.
        /// </summary>
        /// <param name="raw">The raw string to convert.</param>
        /// <param name="defaultValue">The default value to return if the method fails.</param>
        /// <returns>The converted value or the default value.</returns>
        public static sbyte ToSByte(string raw, sbyte defaultValue)
        {
            try
            {
                if (string.IsNullOrEmpty(raw))
                {
                    return defaultValue;
                }
                //Stage the string convert if necessary and return. Any exception will return the default.
                raw = raw.Trim();
                // Base 16 reads the hex digits as two's complement, so "0xFF" gives -1. In
                // decimal, "255" is out of range and returns the default.
                if (raw.ToUpper().IndexOf("X") >= 0)
                {
                    return Convert.ToSByte(raw, 16);
                }
                return Convert.ToSByte(raw);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Method to return a string as a 32-bit signed integer. If the method is unable to convert the string to the
        /// integer return the value of defaultValue.
        /// </summary>
        /// <param name="raw">The raw string to convert.</param>
        /// <param name="defaultValue">The default value to return if the method fails.</param>
        /// <returns>The converted value or the default value.</returns>
        public static int ToInt32(string raw, int defaultValue = 0)
        {
            try
            {
                if (string.IsNullOrEmpty(raw))
                {
                    return defaultValue;
                }
                //Stage the string convert if necessary and return. Any exception will return the default.
                raw = raw.Trim();
                if (raw.ToUpper().IndexOf("X") >= 0)
                {
                    // In base 16 "0xFFFFFFFF" gives -1, while the same value in decimal overflows
                    // and returns the default.
                    return Convert.ToInt32(raw, 16);
                }
                return Convert.ToInt32(raw);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Method to return a string as a 32-bit unsigned integer. If the method is unable to convert the string to the
        /// integer return the value of defaultValue.
        /// </summary>
        /// <param name="raw">The raw string to convert.</param>
        /// <param name="defaultValue">The default value to return if the method fails.</param>
        /// <returns>The converted value or the default value.</returns>
        public static UInt32 ToUInt32(string raw, UInt32 defaultValue)
        {
            try
            {
                if (string.IsNullOrEmpty(raw))
                {
                    return defaultValue;
                }
                //Stage the string convert if necessary and return. Any exception will return the default.
                raw = raw.Trim();
                if (raw.ToUpper().IndexOf("X") >= 0)
                {
                    return Convert.ToUInt32(raw, 16);
                }
                return Convert.ToUInt32(raw);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Method to return a string as a 16-bit signed integer. If the method is unable to convert the string to the
        /// integer return the value of defaultValue.
        /// </summary>
        /// <param name="raw">The raw string to convert.</param>
        /// <param name="defaultValue">The default value to return if the method fails.</param>
        /// <returns>The converted value or the default value.</returns>
        public static Int16 ToInt16(string raw, Int16 defaultValue = 0)
        {
            try
            {
                if (string.IsNullOrEmpty(raw))
                {
                    return defaultValue;
                }
                //Stage the string convert if necessary and return. Any exception will return the default.
                raw = raw.Trim();
                if (raw.ToUpper().IndexOf("X") >= 0)
                {
                    return Convert.ToInt16(raw, 16);
                }
                return Convert.ToInt16(raw);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Method to return a string as a 16-bit unsigned integer. If the method is unable to convert the string to the
        /// integer return the value of defaultValue.
        /// </summary>
        /// <param name="raw">The raw string to convert.</param>
        /// <param name="defaultValue">The default value to return if the method fails.</param>
        /// <returns>The converted value or the default value.</returns>
        public static UInt16 ToUInt16(string raw, UInt16 defaultValue)
        {
            try
            {
                if (string.IsNullOrEmpty(raw))
                {
                    return defaultValue;
                }
                //Stage the string convert if necessary and return. Any exception will return the default.
                raw = raw.Trim();
                if (raw.ToUpper().IndexOf("X") >= 0)
                {
                    return Convert.ToUInt16(raw, 16);
                }
                return Convert.ToUInt16(raw);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Method to return a string as a 64-bit signed integer. If the method is unable to convert the string to the
        /// integer return the value of defaultValue.
        /// </summary>
        /// <param name="raw">The raw string to convert.</param>
        /// <param name="defaultValue">The default value to return if the method fails.</param>
        /// <returns>The converted value or the default value.</returns>
        public static Int64 ToInt64(string raw, Int64 defaultValue)
        {
            try
            {
                if (string.IsNullOrEmpty(raw))
                {
                    return defaultValue;
                }
                //Stage the string convert if necessary and return. Any exception will return the default.
                raw = raw.Trim();
                if (raw.ToUpper().IndexOf("X") >= 0)
                {
                    return Convert.ToInt64(raw, 16);
                }
                return Convert.ToInt64(raw);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Method to return a string as a 64-bit unsigned integer. If the method is unable to convert the string to the
        /// integer return the value of defaultValue.
        /// </summary>
        /// <param name="raw">The raw string to convert.</param>
        /// <param name="defaultValue">The default value to return if the method fails.</param>
        /// <returns>The converted value or the default value.</returns>
        public static UInt64 ToUInt64(string raw, UInt64 defaultValue)
        {
            try
            {
                if (string.IsNullOrEmpty(raw))
                {
                    return defaultValue;
                }
                //Stage the string convert if necessary and return. Any exception will return the default.
                raw = raw.Trim();
                if (raw.ToUpper().IndexOf("X") >= 0)
                {
                    return Convert.ToUInt64(raw, 16);
                }
                return Convert.ToUInt64(raw);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Method to return a string as a 32-bit floating point. If the method is unable to convert the string to the
        /// floating point return the value of defaultValue.
        /// </summary>
        /// <param name="raw">The raw string to convert.</param>
        /// <param name="defaultValue">The default value to return if the method fails.</param>
        /// <returns>The converted value or the default value.</returns>
        public static float ToFloat(string raw, float defaultValue = 0)
        {
            try
            {
                if (string.IsNullOrEmpty(raw))
                {
                    return defaultValue;
                }
                //Stage the string convert if necessary and return. Any exception will return the default.
                raw = raw.Trim();
                // There is no hex path. The decimal separator follows the current culture, so
                // "1.5" may fail and return the default on systems that use a comma.
                return Convert.ToSingle(raw);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Method to return a string as a 64-bit floating point. If the method is unable to convert the string to the
        /// floating point return the value of defaultValue.
        /// </summary>
        /// <param name="raw">The raw string to convert.</param>
        /// <param name="defaultValue">The default value to return if the method fails.</param>
        /// <returns>The converted value or the default value.</returns>
        public static double ToDouble(string raw, double defaultValue)
        {
            try
            {
                if (string.IsNullOrEmpty(raw))
                {
                    return defaultValue;
                }
                //Stage the string convert if necessary and return. Any exception will return the default.
                raw = raw.Trim();
                return Convert.ToDouble(raw);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// The method takes a DataGridViewCell and retrieves the .Value property as a string
        /// and returns it. If exception occurs during conversion returns the defaultValue instead.
        /// </summary>
        /// <param name="cell">The DataGridViewCell to convert.</param>
        /// <param name="defaultValue">The default value to return upon exception.</param>
        /// <returns>The converted string or the defaultValue.</returns>
        public static string CellToString(DataGridViewCell cell, string defaultValue)
        {
            try
            {
                if (cell == null)
                {
                    return defaultValue;
                }
                if (cell.Value == null)
                {
                    return defaultValue;
                }
                // A DBNull value is not null and turns into an empty string, not defaultValue.
                return cell.Value.ToString();
            }
            catch
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// Method to convert a double into a string representing the latitude. 
        /// (+ or - 45.AAAAAAA converts to 45 degree 7 minute 7.7 second North or South.
        /// </summary>
        /// <param name="latitude">The raw latitude to convert.</param>
        /// <returns></returns>
        public static string ConvertLatitudeToDegMinSec(double latitude)
        {
            string direction = "N";
            if (latitude < 0)
            {
                direction = "S";
                latitude = latitude * (-1);
            }

            // The sign is removed first, so the parts are never negative. For example, 45.5 gives
            // 45° 30' with seconds formatted as ".00", because the ".00" format drops the leading
            // zero for seconds below 1. Zero is reported as N.
            int degree = (int)latitude;
            double tmp = (latitude - degree) * 60;
            int minute = (int)tmp;
            double seconds = (tmp - minute) * 60;
            string returnString = degree.ToString().PadLeft(2, '0') + "° " + minute.ToString().PadLeft(2, '0') + "' " +
                seconds.ToString(".00") + "\"" + " " + direction;
            return returnString;
        }

        /// <summary>
        /// Method to convert a double into a string representing the longitude. 
        /// (+ or - -120.AAAAAAA converts to 120 degree 7 minute 7.7 second East or West.
        /// </summary>
        /// <param name="longitude">The raw longitude to convert.</param>
        /// <returns></returns>
        public static string ConvertLongitudeToDegMinSec(double longitude)
        {
            string direction = "E";
            if (longitude < 0)
            {
                direction = "W";
                longitude = longitude * (-1);
            }

            // Degrees are padded to three digits and minutes to two. For example, 7.5 gives "007°
            // 30' .00"".
            int degree = (int)longitude;
            double tmp = (longitude - degree) * 60;
            int minute = (int)tmp;
            double seconds = (tmp - minute) * 60;
            string returnString = degree.ToString().PadLeft(3, '0') + "° " + minute.ToString().PadLeft(2, '0') + "' " +
                seconds.ToString(".00") + "\"" + " " + direction;
            return returnString;
        }
        #endregion

    }
}
