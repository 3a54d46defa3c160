using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using PALinkObjects;
using Utilities;


namespace DTMUtilities
{/// <summary>
 /// Helper class for converting data between DP driver types and interface strings
 /// </summary>
    public static class SolriNixHelper
    {
        public static PALinkMode GetMode(byte value)
        {
            try
            {
                // A C# enum cast never throws. An undefined byte comes back as an undefined
                // PALinkMode value, and its description lookup throws later.
                return (PALinkMode)value;
            }
            catch
            {
                return PALinkMode.Master;
            }
        }
        public static PALinkMode GetMode(string value)
        {
            // Compares descriptions exactly and case-sensitively. Only the input is trimmed. A
            // null value throws, and so does any member without a description.
            foreach (PALinkMode mode in Enum.GetValues(typeof(PALinkMode)))
            {
                if (GetEnumDescription(mode) == value.Trim())
                {
                    return mode;
                }
            }

            return PALinkMode.Master;
        }

        public static string GetBAUDGSDString()
        {
            return "N.A.";
        }
        #region modbus data types
        public static PALinkDataType GetDataType(byte rawDataType)
        {
            try
            {
                // An undefined byte passes through as an undefined PALinkDataType, not NONE.
                return (PALinkDataType)rawDataType;
            }
            catch
            { }
            return PALinkDataType.None;
        }
        public static PALinkDataType GetDataType(string stringDataType)
        {
            try
            {
                // Matches member names case-sensitively, not descriptions, so it pairs with
                // GetDataTypeString. Numeric text such as "3" is also accepted, even if undefined.
                // Null or unmatched text gives NONE.
                return (PALinkDataType)Enum.Parse(typeof(PALinkDataType), stringDataType);
            }
            catch
            { }
            return PALinkDataType.None;
        }
        public static string GetDataTypeString(PALinkDataType dataType)
        {
            return dataType.ToString(); 
        }
        #endregion

        #region modbus fail type
        /// <summary>
        /// Convert byte to fail type
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static PALinkCommFailProg GetCommFailProgType(byte value)
        {
            try
            {
                // An undefined byte passes through unchanged. The cast does not throw.
                return (PALinkCommFailProg)value;
            }
            catch
            {
                return PALinkCommFailProg.Offline;
            }
        }
        /// <summary>
        /// Convert descriptive string to fail type
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static PALinkCommFailProg GetCommFailProgType(string value)
        {
            // Exact, case-sensitive description match after trimming the input. A null value
            // throws.
            foreach (PALinkCommFailProg commFailType in Enum.GetValues(typeof(PALinkCommFailProg)))
            {
                if (GetEnumDescription(commFailType) == value.Trim())
                {
                    return commFailType;
                }
            }

            return PALinkCommFailProg.Offline;
        }
        /// <summary>
        /// Convert fail type to description
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetCommFailProgTypeString(PALinkCommFailProg value)
        {
            try
            {
                return GetEnumDescription(value);
            }
            catch
            {
                return "ERROR";
            }
        }
        #endregion

        #region PALinkModbus register type
        /// <summary>
        /// Convert byte to register type
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static PALinkModbusRegisterType GetPALinkModbusRegisterType(byte value)
        {
            try
            {
                // An undefined byte passes through unchanged. The cast does not throw.
                return (PALinkModbusRegisterType)value;
            }
            catch
            {
                return PALinkModbusRegisterType.HR;
            }
        }
        /// <summary>
        /// Convert descriptive string to register type
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static PALinkModbusRegisterType GetPALinkModbusRegisterType(string value)
        {
            foreach (PALinkModbusRegisterType registerType in Enum.GetValues(typeof(PALinkModbusRegisterType)))
            {
                if (GetEnumDescription(registerType) == value.Trim())
                {
                    return registerType;
                }
            }

            return PALinkModbusRegisterType.HR;
        }
        /// <summary>
        /// Convert register type to description 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetPALinkModbusRegisterTypeString(PALinkModbusRegisterType value)
        {
            try
            {
                return GetEnumDescription(value);
            }
            catch
            {
                return "ERROR";
            }
        }
        #endregion

        #region PALinkModbus address offset type
        /// <summary>
        /// Convert byte to address offset type
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static PALinkModbusAddressOffsetType GetPALinkModbusAddressOffsetType(byte value)
        {
            try
            {
                // An undefined byte passes through unchanged. The cast does not throw.
                return (PALinkModbusAddressOffsetType)value;
            }
            catch
            {
                return PALinkModbusAddressOffsetType.Normal;
            }
        }
        /// <summary>
        /// Convert descriptive string to address offset type
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static PALinkModbusAddressOffsetType GetPALinkModbusAddressOffsetType(string value)
        {
            foreach (PALinkModbusAddressOffsetType addressType in Enum.GetValues(typeof(PALinkModbusAddressOffsetType)))
            {
                if (GetEnumDescription(addressType) == value.Trim())
                {
                    return addressType;
                }
            }

            return PALinkModbusAddressOffsetType.Normal;
        }
        /// <summary>
        /// Convert address offset type to descriptive string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetPALinkModbusAddressOffsetTypeString(PALinkModbusAddressOffsetType value)
        {
            try
            {
                return GetEnumDescription(value);
            }
            catch
            {
                return "ERROR";
            }
        }
        #endregion

        #region Encode/Decode Modbus Address 
        /// <summary>
        /// Convert a ushort from a packet array depending on the offset type
        /// </summary>
        /// <param name="address"></param>
        /// <param name="addressType"></param>
        /// <returns></returns>
        public static ushort EncodeModbusAddress(ushort address, PALinkModbusAddressOffsetType addressType)
        {
            // Zero means addresses are used as given. Every other offset type is treated as
            // one-based.
            if (addressType == PALinkModbusAddressOffsetType.Normal)
            {
                return address;
            }
            else
            {
                // One-based addresses are sent as address - 1. Address 0 has no lower neighbour,
                // so it goes out unchanged. Decoding then yields 1, so 0 does not round-trip.
                if (address > 0)
                {
                    return (ushort)(address - 1);
                }
                 
            }
            return address;
        }
        /// <summary>
        /// Convert a ushort into a value for a packet array depending on the offset type
        /// </summary>
        /// <param name="address"></param>
        /// <param name="addressType"></param>
        /// <returns></returns>
        public static byte[] EncodeModbusAddressArray(ushort address, PALinkModbusAddressOffsetType addressType)
        {
            // BitConverter uses host byte order, so this gives little-endian bytes on x86.
            // Example: one-based 100 encodes as 99, sent as 0x63 0x00.
            return System.BitConverter.GetBytes(EncodeModbusAddress(address, addressType)); 
        }
        /// <summary>
        /// Convert a ushort back to original format
        /// </summary>
        /// <param name="address"></param>
        /// <param name="addressType"></param>
        /// <returns></returns>
        public static ushort DecodeModbusAddress(ushort address, PALinkModbusAddressOffsetType addressType)
        {
            if (addressType == PALinkModbusAddressOffsetType.Normal)
            {
                return address;
            }
            else
            {
                // Unchecked ushort arithmetic: 65535 wraps to 0.
                return (ushort)(address+1);
            }
            
        }
        /// <summary>
        /// Convert value from a packet array back to original format
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="addressType"></param>
        /// <returns></returns>
        public static ushort DecodeModbusAddressArray(byte[] data, int index, PALinkModbusAddressOffsetType addressType)
        {
            // Needs two bytes at index and index + 1, read in host byte order to match
            // EncodeModbusAddressArray.
            ushort address = BitConverter.ToUInt16(data, index);
            return DecodeModbusAddress(address, addressType);
        }
        #endregion

        #region Modbus Obj Count (other)
        /// <summary>
        /// Determine the number of modbus objects from the original length in bytes 
        /// </summary>
        /// <param name="registerType"></param>
        /// <param name="byteLength"></param>
        /// <returns></returns>
        public static ushort GetModbusObjectCountFromDPByteLength(PALinkModbusRegisterType registerType, int byteLength)
        {
            // Types other than the four register and bit types count one object per byte. The
            // ushort cast truncates lengths above 65535.
            ushort retVal = (ushort) byteLength;
            //only registers have different object count
            if (registerType == PALinkModbusRegisterType.HR  || registerType == PALinkModbusRegisterType.IR )
            {
                // Registers are 16-bit, so an odd trailing byte takes a whole register: 5 bytes
                // give 3 registers.
                retVal = (ushort)(byteLength / 2);
                if (retVal * 2 < byteLength)
                {
                    retVal++;
                }
            }
            //bits
            if (registerType == PALinkModbusRegisterType.CS  || registerType == PALinkModbusRegisterType.IS)
            {
                // Coils and inputs are single bits: 3 bytes give 24 objects. Above 8191 bytes the
                // product no longer fits a ushort and wraps.
                retVal = (ushort)(byteLength * 8);
            }
            return retVal;
        }
        #endregion

        #region Input Refactor

        /// <summary>
        /// Refactor a watchdog value into two bytes. 
        /// </summary>
        /// <param name="rawValue"></param>
        /// <param name="parm2"></param>
        /// <param name="parm3"></param>
        /// <returns></returns>
        public static ushort RefactorWatchDog(ushort rawValue, out byte parm2, out byte parm3)
        {
            parm2 = 1;
            parm3 = 1;
            //fixed: first divide by 10
            int refact_part1 = rawValue / 10;
            //if there is modulo, add one by one
            if (rawValue % 10 > 0)
            {
                // Rounds the tenths up, so 1234 gives 124 and a returned watchdog of 1240.
                refact_part1++;
            }
            // Zero becomes one, so rawValue 0 still encodes as 10.
            if (refact_part1 < 1)
            {
                refact_part1++;
            }
            if (refact_part1 > ushort.MaxValue / 10)
            {
                refact_part1 = ushort.MaxValue / 10;
            }
            //if less than maximum for 1 byte
            if (refact_part1 < 256)
            {
                parm2 = 1;
                parm3 = (byte)refact_part1;
                // Trace of the chosen factors on the console.
                Console.WriteLine("Watchdog:" + rawValue.ToString() + ",Parm2:" + parm2.ToString() + ",Parm3:" + parm3.ToString());
                return (ushort)(parm2 * parm3 * 10); 
            }
            else //have to find the closest value to match (looking for modulo == 0 and closest to minimum)
            {
                // The starting value only has to exceed any real remainder. With j rounded down, a
                // remainder is always below i, which is at most 254.
                int minDelta = 1000;
                byte minParm1 = 1;
                byte minParm2 = 1;


                // Starts at refact_part1 / 255 because smaller factors would need a partner above
                // 255. refact_part1 is at least 256 here, so i starts at 1 or more and the
                // division below never hits zero.
                for (int i = refact_part1 / 255; i < byte.MaxValue; i++)
                {
                    // j is rounded down, so i * j never exceeds refact_part1, and curDelta is
                    // never negative.
                    int j = refact_part1 / i;
                    int curDelta = refact_part1 - i * j;
                    if (curDelta < 1)
                    {
                        curDelta = -curDelta;
                    }
                    // Exact split found. Example: 3000 ms gives 300. i = 1 fails because j = 300
                    // is too large, so i = 2, j = 150 returns 3000.
                    if (refact_part1 % i == 0 && i < 256 && j < 256)
                    {
                        parm2 = (byte)i;
                        parm3 = (byte)j;
                        Console.WriteLine("Watchdog:" + rawValue.ToString() + ",Parm2:" + parm2.ToString() + ",Parm3:" + parm3.ToString());
                        return (ushort)(parm2 * parm3 * 10); //returns the actual from the check
                    }
                    else if (curDelta < minDelta && i < 256 && j < 256)
                    {
                        minDelta = curDelta;
                        minParm1 = (byte)i;
                        minParm2 = (byte)j;

                    }
                }
                //not matching if we get here. output values
                parm2 = minParm1;
                parm3 = minParm2;
                Console.WriteLine("Watchdog:" + rawValue.ToString() + ",Parm2:" + parm2.ToString() + ",Parm3:" + parm3.ToString() + ",Remainder:" + minDelta.ToString());
                return (ushort) (parm2 * parm3 * 10);
            }
        }
        /// <summary>
        /// Refactor a watchdog value into two bytes. 
        /// </summary>
        /// <param name="rawValue"></param>
        /// <param name="parm2"></param>
        /// <param name="parm3"></param>
        /// <returns></returns>
        public static uint RefactorWatchDog32(uint rawValue, out byte parm2, out byte parm3)
        {
            parm2 = 1;
            parm3 = 1;
            // 650250 is 255 * 255 * 10, the largest value two byte factors times ten can express.
            if (rawValue > 650250)
            {
                rawValue = 650250;
            }
            //fixed: first divide by 10
            int refact_part1 = (int)(rawValue / 10);
            //if there is modulo, add one by one
            if (rawValue % 10 > 0)
            {
                refact_part1++;
            }
            if (refact_part1 < 1)
            {
                refact_part1++;
            }
            //if less than maximum for 1 byte
            if (refact_part1 < 256)
            {
                parm2 = 1;
                parm3 = (byte)refact_part1;
                Console.WriteLine("Watchdog:" + rawValue.ToString() + ",Parm2:" + parm2.ToString() + ",Parm3:" + parm3.ToString());
                return (uint) (parm2 * parm3 * 10);
            }
            else //have to find the closest value to match (looking for modulo == 0 and closest to minimum)
            {
                int minDelta = 1000;
                byte minParm1 = 1; 
                byte minParm2 = 1;
                // Starts at refact_part1 / 255 because smaller factors would need a partner above
                // 255. refact_part1 is at least 256 here, so i is never zero. Unlike the 16-bit
                // version, i runs up to 255 inclusive.
                for (int i =  refact_part1 / byte.MaxValue; i < byte.MaxValue + 1; i++)
                {
                    int j = refact_part1 / i;
                    // Rounds j up so i * j is never below the request before clamping. A clamped j
                    // can still leave i * j under it.
                    if (i * j < refact_part1)
                    {
                        j++;
                    }
                    if (j > 255)
                    {
                        j = 255;
                    }
                    // Positive means the product overshoots the request. The guard below keeps
                    // only non-negative deltas, so a fallback pair never gives a watchdog shorter
                    // than asked for.
                    int curDelta = i * j - refact_part1;

                    if (i * j == refact_part1 && i < 256 && j < 256)
                    {
                        parm2 = (byte)i;
                        parm3 = (byte)j;
                        Console.WriteLine("Watchdog:" + rawValue.ToString() + ",Parm2:" + parm2.ToString() + ",Parm3:" + parm3.ToString());
                        return (uint)(parm2 * parm3 * 10); //returns the actual watchdog value
                    }
                    else if (curDelta < minDelta && i < 256 && j < 256 && curDelta >= 0)
                    {
                        minDelta = curDelta;
                        minParm1 = (byte)i;
                        minParm2 = (byte)j;
                    }

                }
                //not matching if we get here. output values
                parm2 = minParm1;
                parm3 = minParm2;
                Console.WriteLine("Watchdog:" + rawValue.ToString() + ",Parm2:" + parm2.ToString() + ",Parm3:" + parm3.ToString() + ",Remainder:" + minDelta.ToString());
                               return (uint)(parm2 * parm3 * 10);
            }
        }
        #endregion

        #region PALink Mode
        /// <summary>
        /// Convert byte to PALink mode
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static PALinkMode GetPALinkMode(byte value)
        {
            try
            {
                return (PALinkMode)value;
            }
            catch
            {
                return PALinkMode.Master;
            }
        }
        /// <summary>
        /// Convert descriptive string to PALink Mode
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static PALinkMode GetPALinkMode(string value)
        {
            foreach (PALinkMode mode in Enum.GetValues(typeof(PALinkMode)))
            {
                if (GetEnumDescription(mode) == value.Trim())
                {
                    return mode;
                }
            }

            return PALinkMode.Master;
        }
        /// <summary>
        /// Convert PALink mode to descrptive string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetPALinkModeString(PALinkMode value)
        {
            try
            {
                return GetEnumDescription(value);
            }
            catch
            {
                return "ERROR";
            }
        }
        #endregion

        #region PALink Interface Type
        /// <summary>
        /// Convert byte to PALink interface type
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static PALinkInterfaceType GetPALinkInterfaceType(byte value)
        {
            try
            {
                return (PALinkInterfaceType)value;
            }
            catch
            {
                return PALinkInterfaceType.EtherNetIP;
            }
        }
        /// <summary>
        /// Convert descriptive string to PALink interface type
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static PALinkInterfaceType GetPALinkInterfaceType(string value)
        {
            foreach (PALinkInterfaceType mode in Enum.GetValues(typeof(PALinkInterfaceType)))
            {
                if (GetEnumDescription(mode) == value.Trim())
                {
                    return mode;
                }
            }

            return PALinkInterfaceType.EtherNetIP;
        }
        /// <summary>
        /// Convert PALink interface type to descriptive string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetPALinkInterfaceTypeString(PALinkInterfaceType value)
        {
            try
            {
                return GetEnumDescription(value);
            }
            catch
            {
                return "ERROR";
            }
        }
        /// <summary>
        /// Check to see if the interface type is using modbus
        /// </summary>
        /// <param name="interfaceType"></param>
        /// <returns></returns>
        public static bool CheckInterfaceIsModbus(PALinkInterfaceType interfaceType)
        {
            // Both Modbus TCP slave and master count as Modbus.
            return interfaceType == PALinkInterfaceType.ModbusTCPSlave || interfaceType == PALinkInterfaceType.ModbusTCPMaster;
        }
        public static bool CheckInterfaceIsEthernetIP(PALinkInterfaceType interfaceType)
        {
            return interfaceType == PALinkInterfaceType.EtherNetIP;
        }
        /// <summary>
        /// Check to see if the interface type is using modbus master
        /// </summary>
        /// <param name="interfaceType"></param>
        /// <returns></returns>
        public static bool CheckInterfaceIsModbusMaster(PALinkInterfaceType interfaceType)
        {
            return  interfaceType == PALinkInterfaceType.ModbusTCPMaster;
        }
        #endregion

        #region PA Link Modbus Float Format 
        /// <summary>
        /// Convert byte to modbus format type
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static PALinkModbusRealFormat GetPALinkModbusRealFormat(byte value)
        {
            try
            {
                return (PALinkModbusRealFormat)value;
            }
            catch
            {
                return PALinkModbusRealFormat.AABBCCDD;
            }
        }
        /// <summary>
        /// Convert descriptive string to modbus format type
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static PALinkModbusRealFormat GetPALinkModbusRealFormat(string value)
        {
            foreach (PALinkModbusRealFormat mode in Enum.GetValues(typeof(PALinkModbusRealFormat)))
            {
                if (GetEnumDescription(mode) == value.Trim())
                {
                    return mode;
                }
            }

            return PALinkModbusRealFormat.AABBCCDD;
        }
        /// <summary>
        /// Convert modbus format type to descriptive string 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetPALinkModbusRealFormatString(PALinkModbusRealFormat value)
        {
            try
            {
                return GetEnumDescription(value);
            }
            catch
            {
                return "ERROR";
            }
        } 
        #endregion

        #region Unity Helper & Driver Tags
        /// <summary>
        /// Return the size of a PALink data type
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static int GetByteLengthofDataType(PALinkDataType dataType)
        {
            // Types not listed, like NONE, report 0 bytes.
            switch (dataType)
            {
                case PALinkDataType.None:
                return 0;
                
                case PALinkDataType.BOOL:
                return 1;

                case PALinkDataType.SINT:
                return 1;

                case PALinkDataType.INT:
                return 2;

                case PALinkDataType.DINT:
                return 4;

                case PALinkDataType.REAL:
                return 4;
            }
            return 0;
        }
        /// <summary>
        /// Convert a string to a data type depending on DP driver
        /// </summary>
        /// <param name="bigEndian"></param>
        /// <param name="dataType"></param>
        /// <param name="dataValue"></param>
        /// <param name="correctedString"></param>
        /// <returns></returns>
        public static byte[] ConvertDataTypeStringToValueArray(bool bigEndian, PALinkDataType dataType, string dataValue, out string correctedString)
        {
            correctedString = dataValue; 
            if (dataType == PALinkDataType.None)
            {
                correctedString = ""; 
                return new byte[0];
            }
            if (dataType == PALinkDataType.BOOL)
            {
                // Only the exact lowercase "true" sets the bit. "True", "1" and null all give 0.
                if (dataValue == "true")
                {
                    correctedString = "1"; 
                    return new byte[] { 1 };
                }
                else
                {
                    correctedString = "0"; 
                    return new byte[1];
                }
            }
            if (dataType == PALinkDataType.SINT)
            {
                byte b = Utilities.StringHelper.ToByte(dataValue);
                // correctedString reports the value as parsed, so the caller can show what will
                // actually be written.
                correctedString = b.ToString(); 
                return new byte[] { b };
            }
            if (dataType == PALinkDataType.INT)
            {
                short val = Utilities.StringHelper.ToInt16(dataValue);
                correctedString = val.ToString(); 
                byte[] retVal = System.BitConverter.GetBytes(val);
                
                // GetBytes yields host order, so reversing gives big-endian on a little-endian
                // host. The same applies to Long and Float below.
                if (bigEndian)
                {
                    retVal = retVal.ReverseByteOrder();
                }
                return retVal;
            }
            if (dataType == PALinkDataType.DINT)
            {
                int val = Utilities.StringHelper.ToInt32(dataValue);
                correctedString = val.ToString(); 
                byte[] retVal = BitConverter.GetBytes(val);
                if (bigEndian)
                {
                    retVal = retVal.ReverseByteOrder();
                }
                return retVal;
            }
            if (dataType == PALinkDataType.REAL)
            {
                Single  val = Utilities.StringHelper.ToFloat(dataValue);
                correctedString = val.ToString(); 
                byte[] retVal =  BitConverter.GetBytes(val);
                
                if (bigEndian)
                {
                    retVal = retVal.ReverseByteOrder();
                }
                return retVal;
            }
            // Unrecognised types give one zero byte, whereas NONE gives an empty array.
            correctedString = "0"; 
            return new byte[1];
        }

        /// <summary>
        /// Generate a unique string based on base name and a max length 
        /// </summary>
        /// <param name="baseName"></param>
        /// <param name="lengthLimit"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static string GetFirstUniqueStringInList(string baseName, int lengthLimit, List<string> list)
        {
            string candidate = baseName.CleanControlCharactersAndLimitLength(lengthLimit);
            // Names match ignoring case, so "Tag" collides with "TAG".
            if (list.FindIndex(o => string.Equals(candidate, o, StringComparison.OrdinalIgnoreCase)) == -1)
            {
                return candidate;
            }
            for (int i = 1; i <= 200; i++)
            {
                //determine the length by adding length limit
                string suffix = i.ToString();
                //new max length
                int newLimit = lengthLimit - suffix.Length;
                candidate = baseName.CleanControlCharactersAndLimitLength(newLimit) + suffix;
                if (list.FindIndex(o => string.Equals(candidate, o, StringComparison.OrdinalIgnoreCase)) == -1)
                {
                    return candidate;
                }
            }

            // After 200 suffixes the plain truncated name is returned even though it is already in
            // the list.
            return baseName.CleanControlCharactersAndLimitLength(lengthLimit);
        }

        public static string CleanUnityTagname(string rawString, int maxLength)
        {
            if (string.IsNullOrEmpty(rawString))
            {
                return "";
            }
            // char.IsLetterOrDigit is Unicode-aware, so non-ASCII letters and digits survive.
            // Everything else except '_' is dropped: "a-b c" becomes "abc".
            string retVal = new string((from c in rawString where char.IsLetterOrDigit(c) || c == '_' select c).ToArray());

            // A name must start with a letter, so "1abc" becomes "T_1abc". An input with no usable
            // characters becomes "T_".
            if (retVal.Length == 0 || !char.IsLetter(retVal.Substring(0, 1).ToCharArray()[0]))
            {
                retVal = "T_" + retVal;
            }
            // Truncation happens after prefixing, so the "T_" counts toward maxLength.
            if (retVal.Length > maxLength)
            {
                return retVal.Substring(0, maxLength);
            }
            return retVal;
        }

        public static bool CheckUnityTagname(string rawString, int maxLength)
        {
            if (string.IsNullOrEmpty(rawString))
            {
                return false;
            }
            // True only when the text is already in cleaned form and no longer than maxLength.
            return CleanUnityTagname(rawString, maxLength) == rawString; 
            
        }
        #endregion

        #region APP_LINK DP STATUS

        /// <summary>
        /// Convert from a status code to an enumerated status
        /// </summary>
        /// <param name="rawDPStatus"></param>
        /// <returns></returns>
        public static PALinkDPStatus GetDPStatus(byte rawDPStatus)
        {
            try
            {
                // An undefined byte passes through unchanged, so GetDPStatusString then returns
                // "ERROR".
                return (PALinkDPStatus)rawDPStatus;
            }
            catch
            {
                return PALinkDPStatus.UnknownCommand; 
            }
        }
        /// <summary>
        /// Convert a status enumerated value into a string
        /// </summary>
        /// <param name="rawDPStatus"></param>
        /// <returns></returns>
        public static string GetDPStatusString(PALinkDPStatus rawDPStatus)
        {
            try
            {
                return GetEnumDescription(rawDPStatus);
            }
            catch
            {
                return "ERROR";
            }
        }
        /// <summary>
        /// Convert a status byte into a string
        /// </summary>
        /// <param name="rawDPStatusByte"></param>
        /// <returns></returns>
        public static string GetDPStatusString(byte rawDPStatusByte)
        {
           return GetDPStatusString(GetDPStatus(rawDPStatusByte));
        }
        #endregion

        #region APP_LINK Profibus DP Timing
        /// <summary>
        /// Determine the minimum milliseconds based on bit length and the baud rate
        /// </summary>
        /// <param name="bits"></param>
        /// <param name="baud"></param>
        /// <returns></returns>
        public static ushort DPTimingGetMillisecondsFromBits(int bits, PALinkBaud baud)
        {
            int operatingBitRate = DPTimingGetBitRate(baud);
            // Microseconds per bit. A baud not mapped by DPTimingGetBitRate gives a bit rate of 0,
            // making this infinity rather than throwing.
            double sendToBitRatio = 1000000f / operatingBitRate;
            // Rounds up to whole milliseconds. Example: 1000 bits at 93.75 kbit/s is about 10.67
            // µs per bit, 10667 µs in total, which gives 11 ms.
            ushort retVal = (ushort)Math.Ceiling((bits * sendToBitRatio) / 1000);
            if (retVal < 1)
            {
                retVal = 1;
            }
            return retVal;
        }
        /// <summary>
        /// Minimum TBC according to the bits and the baud rate
        /// </summary>
        /// <param name="slaveCount"></param>
        /// <param name="totalBytes"></param>
        /// <param name="baud"></param>
        /// <returns></returns>
        public static ushort DPTimingGetMinimumProfibusCycle(int slaveCount, int totalBytes, PALinkBaud baud)
        {
            int operatingBitRate = DPTimingGetBitRate(baud);
            double sendToBitRatio = 1000000f / operatingBitRate;
            // Bit budget is 380 fixed, plus 300 per slave, plus 11 per data byte, converted to µs.
            // Then 75 µs is added and the total is rounded up to ms. Example: 2 slaves and 20
            // bytes at 1.5 Mbit/s is 1200 bits, 800 µs + 75 µs, which gives 1 ms.
            ushort retVal = (ushort)Math.Ceiling(((380 + slaveCount * 300 + totalBytes * 11) * sendToBitRatio + 75.0) / 1000.0);
            if (retVal < 1)
            {
                retVal = 1;
            }
            return retVal;
        }
        /// <summary>
        /// Minimum watchdog value according to the bits and the baud rate
        /// </summary>
        /// <param name="slaveCount"></param>
        /// <param name="totalBytes"></param>
        /// <returns></returns>
        public static uint DPTimingGetMinimumTTR(int slaveCount, int totalBytes)
        {
            // A count in bits, independent of baud. Example: 2 slaves and 20 bytes give 380 + 600
            // + 520 * 11 = 5700.
            uint retVal = (uint)(380 + slaveCount * 300 + (totalBytes + 500) * 11);
            if (retVal < 1)
            {
                retVal = 1;
            }
            return retVal;
        }
        ///<summary>
        /// Convert baud rate to integer
        /// </summary>
        public static int DPTimingGetBitRate(PALinkBaud baud)
        {
            switch (baud)
            {
                case PALinkBaud.Baud9_6:
                    return 9600;

                case PALinkBaud.Baud19_2:
                    return 19200;

                case PALinkBaud.Baud31_25:
                    return 31250;

                case PALinkBaud.Baud45_45:
                    return 45450;

                case PALinkBaud.Baud93_75:
                    return 93750;

                case PALinkBaud.Baud187_5:
                    return 187500;

                case PALinkBaud.Baud500:
                    return 500000;

                case PALinkBaud.Baud1500:
                    return 1500000;

                case PALinkBaud.Baud3000:
                    return 3000000;

                case PALinkBaud.Baud6000:
                    return 6000000;

                case PALinkBaud.Baud12000:
                    return 12000000;
            }
            // Callers that divide by this rate must handle 0 for unlisted bauds.
            return 0;
        }
        /// <summary>
        /// Maximum TSDI according to baud rate
        /// </summary>
        /// <param name="baud"></param>
        /// <returns></returns>
        public static ushort DPTimingGetTSDIMax(PALinkBaud baud)
        {
            switch (baud)
            {
                case PALinkBaud.Baud500:
                    return 150;
                case PALinkBaud.Baud1500:
                    return 200;
                case PALinkBaud.Baud3000:
                    return 250;
                case PALinkBaud.Baud6000:
                    return 450;
                case PALinkBaud.Baud12000:
                    return 800;
            }
            // 70 applies to every baud not listed, including all rates up to 187.5 kbit/s.
            return 70;
        }
        /// <summary>
        /// TSL default according to baud rate
        /// </summary>
        /// <param name="baud"></param>
        /// <returns></returns>
        public static ushort DPTimingGetTSLDefault(PALinkBaud baud)
        {
            switch (baud)
            {
                case PALinkBaud.Baud31_25:
                    return 150;

                case PALinkBaud.Baud45_45:
                    return 640;

                case PALinkBaud.Baud93_75:
                    return 2500;

                case PALinkBaud.Baud500:
                    return 200;

                case PALinkBaud.Baud1500:
                    return 300;

                case PALinkBaud.Baud3000:
                    return 400;

                case PALinkBaud.Baud6000:
                    return 600;

                case PALinkBaud.Baud12000:
                    return 1000;
            }
            // 100 applies to bauds not listed: 9.6, 19.2 and 187.5 kbit/s.
            return 100;
        }
        /// <summary>
        /// TSDR maximum according to baud rate
        /// </summary>
        /// <param name="baud"></param>
        /// <returns></returns>
        public static ushort DPTimingGetTSDRMax(PALinkBaud baud)
        {
            switch (baud)
            {
                case PALinkBaud.Baud45_45:
                    return 400;

                case PALinkBaud.Baud93_75:
                    return 1000;

                case PALinkBaud.Baud500:
                    return 100;

                case PALinkBaud.Baud1500:
                    return 150;

                case PALinkBaud.Baud3000:
                    return 250;

                case PALinkBaud.Baud6000:
                    return 450;

                case PALinkBaud.Baud12000:
                    return 800;
            }
            // 60 applies to bauds not listed.
            return 60;
        }
        /// <summary>
        /// TSET default according to baud rate
        /// </summary>
        /// <param name="baud"></param>
        /// <returns></returns>
        public static ushort DPTimingGetTSETDefault(PALinkBaud baud)
        {
            switch (baud)
            {
                case PALinkBaud.Baud31_25:
                    return 30;

                case PALinkBaud.Baud45_45:
                    return 95;

                case PALinkBaud.Baud93_75:
                    return 95;

                case PALinkBaud.Baud3000:
                    return 4;

                case PALinkBaud.Baud6000:
                    return 8;

                case PALinkBaud.Baud12000:
                    return 16;
            }
            // 1 applies to bauds not listed.
            return 1;
        }
        /// <summary>
        /// TQUI according to baud rate
        /// </summary>
        /// <param name="baud"></param>
        /// <returns></returns>
        public static ushort DPTimingGetTQUIDefault(PALinkBaud baud)
        {
            switch (baud)
            {
                case PALinkBaud.Baud31_25:
                    return 0;

                case PALinkBaud.Baud3000:
                    return 3;

                case PALinkBaud.Baud6000:
                    return 6;

                case PALinkBaud.Baud12000:
                    return 9;

            }
            return 0;
        }
        /// <summary>
        /// Maximum retries according to baud rate
        /// </summary>
        /// <param name="baud"></param>
        /// <returns></returns>
        public static ushort DPTimingGetMaxRetyLimit(PALinkBaud baud)
        {
            switch (baud)
            {
                case PALinkBaud.Baud3000:
                    return 2;

                case PALinkBaud.Baud6000:
                    return 3;

                case PALinkBaud.Baud12000:
                    return 4;

            }
            // One retry for every baud below 3 Mbit/s.
            return 1;
        }

        #endregion

        /// <summary>
        /// Read the description attribute of an enumerated value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string GetEnumDescription(Enum value)
        {
            // Throws when the value has no field of that name (an undefined numeric value) or the
            // field has no DescriptionAttribute. The "ERROR" fallbacks rely on this, and the
            // string lookups below let it propagate.
            return ((DescriptionAttribute)Attribute.GetCustomAttribute(value.GetType().GetField(value.ToString()), typeof(DescriptionAttribute))).Description;
        }

    }
}
