/*
 * Converts between raw configuration bytes, display text and enum values for a PROFIBUS DP setup,
 * and also computes Modbus addresses and element counts, watchdog factor pairs, typed value byte
 * arrays, unique and cleaned tag names, and DP timing values. Most enums get three converters:
 * byte to enum by cast, text to enum by matching each member's DescriptionAttribute (or its name,
 * via Enum.Parse), and enum to text through the same attribute. Each converter falls back to a
 * fixed default member or "Unknown". The timing methods all go through DPTimingGetBitRate to turn
 * bit counts into milliseconds. No state is kept between calls, so they can be made in any order;
 * only the two watchdog methods have a side effect, a console line.
 */
using System;
using System.ComponentModel;
using Utilities;
using DTMUtilities;
using System.Collections.Generic; // used for List<>
using System.Linq;

namespace PLX51PBM
{
    /// <summary>
    /// Every member is static and works only on its arguments.
    /// </summary>
    public static class PLX51PBMHelper
    {
        //===============================================================================
        // Baud
        //===============================================================================

        public static PSPBBaud GetBAUD(byte rawBaud)
        {
            // A byte cast to an enum keeps its number whether or not a member has that value, so
            // an unnamed byte comes back as an unnamed PSPBBaud value. GetBAUDString later reports
            // such a value as "Unknown".
            try
            {
                return (PSPBBaud)rawBaud;
            }
            catch { }
            return PSPBBaud.Baud45_45;
        }

        /// <summary>
        /// Compares the trimmed text, exactly and case-sensitively, with each member's Description,
        /// in the ascending value order Enum.GetValues gives, and returns the first hit. Text that
        /// matches nothing yields Baud45_45. The argument must be non-null because Trim is called
        /// on it, and each member is read as carrying at least one DescriptionAttribute.
        /// </summary>
        public static PSPBBaud GetBAUD(string stringBAUD)
        {
            foreach (PSPBBaud p in Enum.GetValues(typeof(PSPBBaud)))
            {
                var memInfo = typeof(PSPBBaud).GetField(p.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes[0].Description == stringBAUD.Trim())
                    return p;
            }
            return PSPBBaud.Baud45_45;
        }

        /// <summary>
        /// Looks up the field by member name. For a value with no named member, ToString gives
        /// digits and GetField returns null; the resulting exception is caught and "Unknown" is
        /// returned.
        /// </summary>
        public static string GetBAUDString(PSPBBaud BAUD)
        {
            try
            {
                var memInfo = typeof(PSPBBaud).GetField(BAUD.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                return attributes[0].Description;
            }
            catch { }
            return "Unknown";
        }

        /// <summary>
        /// Gives the rate as kbit/s text: 9.6 for Baud9_6 matches the 9600 in DPTimingGetBitRate.
        /// From 1.5 Mbit/s up the text uses an M suffix. Any value not listed returns "0".
        /// </summary>
        public static string GetBAUDGSDString(PSPBBaud BAUD)
        {
            switch (BAUD)
            {
                case PSPBBaud.Baud9_6: return "9.6";
                case PSPBBaud.Baud19_2: return "19.2";
                case PSPBBaud.Baud45_45: return "45.45";
                case PSPBBaud.Baud93_75: return "93.75";
                case PSPBBaud.Baud187_5: return "187.5";
                case PSPBBaud.Baud500: return "500";
                case PSPBBaud.Baud1500: return "1.5M";
                case PSPBBaud.Baud3000: return "3M";
                case PSPBBaud.Baud6000: return "6M";
                case PSPBBaud.Baud12000: return "12M";
            }
            return "0";
        }

        //===============================================================================
        // Mode
        //===============================================================================

        public static PSPBMode GetMode(byte value)
        {
            // Same cast pattern as GetBAUD(byte), with StandaloneMaster as the fallback.
            try
            {
                return (PSPBMode)value;
            }
            catch { }
            return PSPBMode.StandaloneMaster;
        }

        /// <summary>
        /// Unlike the Description-based parsers, this matches the member name through Enum.Parse,
        /// which is case-sensitive here and also accepts a numeric string such as "1". A null,
        /// empty or unknown name throws inside the try and yields StandaloneMaster.
        /// </summary>
        public static PSPBMode GetMode(string value)
        {
            try
            {
                return (PSPBMode)Enum.Parse(typeof(PSPBMode), value);
            }
            catch { }
            return PSPBMode.StandaloneMaster;
        }

        //===============================================================================
        // DataTypes
        //===============================================================================
      
        public static PSPBDataType GetDataType(byte rawDataType)
        {
            // Same cast pattern; the fallback is None.
            try
            {
                return (PSPBDataType)rawDataType;
            }
            catch { }
            return PSPBDataType.None;
        }

        /// <summary>
        /// Parses the member name like GetMode(string); any failure gives None.
        /// </summary>
        public static PSPBDataType GetDataType(string stringDataType)
        {
            try
            {
                return (PSPBDataType)Enum.Parse(typeof(PSPBDataType), stringDataType);
            }
            catch { }
            return PSPBDataType.None;
        }

        /// <summary>
        /// Returns the member name, so the output parses back through GetDataType(string). An
        /// unnamed value gives its digits, which Enum.Parse also accepts.
        /// </summary>
        public static string GetDataTypeString(PSPBDataType dataType)
        {
            return dataType.ToString();
        }

        //===============================================================================
        // CommFailProgType
        //===============================================================================
     
        public static PSPBCommFailProg GetCommFailProgType(byte value)
        {
            // Same cast pattern; the fallback is Offline.
            try
            {
                return (PSPBCommFailProg)value;
            }
            catch { }
            return PSPBCommFailProg.Offline;
        }

        /// <summary>
        /// Same Description match as GetBAUD(string); unmatched text gives Offline.
        /// </summary>
        public static PSPBCommFailProg GetCommFailProgType(string value)
        {
            foreach (PSPBCommFailProg p in Enum.GetValues(typeof(PSPBCommFailProg)))
            {
                var memInfo = typeof(PSPBCommFailProg).GetField(p.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes[0].Description == value.Trim())
                    return p;
            }
            return PSPBCommFailProg.Offline;
        }

        /// <summary>
        /// Same lookup as GetBAUDString; an unnamed value gives "Unknown".
        /// </summary>
        public static string GetCommFailProgTypeString(PSPBCommFailProg value)
        {
            try
            {
                var memInfo = typeof(PSPBCommFailProg).GetField(value.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                return attributes[0].Description;
            }
            catch { }
            return "Unknown";
        }


        //===============================================================================
        // PSPBModbusRegisterType
        //===============================================================================

        public static PSPBModbusRegisterType GetPSPBModbusRegisterType(byte value)
        {
            // Same cast pattern; the fallback is HR.
            try
            {
                return (PSPBModbusRegisterType)value;
            }
            catch { }
            return PSPBModbusRegisterType.HR;
        }

        /// <summary>
        /// Description match; unmatched text gives HR.
        /// </summary>
        public static PSPBModbusRegisterType GetPSPBModbusRegisterType(string value)
        {
            foreach (PSPBModbusRegisterType p in Enum.GetValues(typeof(PSPBModbusRegisterType)))
            {
                var memInfo = typeof(PSPBModbusRegisterType).GetField(p.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes[0].Description == value.Trim())
                    return p;
            }
            return PSPBModbusRegisterType.HR;
        }

        public static string GetPSPBModbusRegisterTypeString(PSPBModbusRegisterType value)
        {
            try
            {
                var memInfo = typeof(PSPBModbusRegisterType).GetField(value.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                return attributes[0].Description;
            }
            catch { }
            return "Unknown";
        }

        //===============================================================================
        // PSPBModbusAddressOffsetType
        //===============================================================================

        public static PSPBModbusAddressOffsetType GetPSPBModbusAddressOffsetType(byte value)
        {
            // Same cast pattern; the fallback is Normal.
            try
            {
                return (PSPBModbusAddressOffsetType)value;
            }
            catch { }
            return PSPBModbusAddressOffsetType.Normal;
        }

        /// <summary>
        /// Description match; unmatched text gives Normal.
        /// </summary>
        public static PSPBModbusAddressOffsetType GetPSPBModbusAddressOffsetType(string value)
        {
            foreach (PSPBModbusAddressOffsetType p in Enum.GetValues(typeof(PSPBModbusAddressOffsetType)))
            {
                var memInfo = typeof(PSPBModbusAddressOffsetType).GetField(p.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes[0].Description == value.Trim())
                    return p;
            }
            return PSPBModbusAddressOffsetType.Normal;
        }

        public static string GetPSPBModbusAddressOffsetTypeString(PSPBModbusAddressOffsetType value)
        {
            try
            {
                var memInfo = typeof(PSPBModbusAddressOffsetType).GetField(value.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                return attributes[0].Description;
            }
            catch { }
            return "Unknown";
        }

        /// <summary>
        /// Normal passes the address through unchanged. Every other offset type moves it down by
        /// one, so 40001 becomes 40000, while 0 stays 0 because it cannot go lower.
        /// DecodeModbusAddress reverses this: an encode then decode round trip returns the input
        /// for any address above 0, but 0 comes back as 1.
        /// </summary>
        public static UInt16 EncodeModbusAddress(UInt16 address, PSPBModbusAddressOffsetType addressType)
        {
            if (addressType == PSPBModbusAddressOffsetType.Normal)
                return address;
            else if (address > 0)
                return (UInt16)(address-1);
            return address;
        }

        /// <summary>
        /// Returns the two bytes of the encoded address in the machine byte order
        /// BitConverter.GetBytes uses; on little-endian hardware 300 gives {44, 1}.
        /// </summary>
        public static byte[] EncodeModbusAddressArray(UInt16 address, PSPBModbusAddressOffsetType addressType)
        {
            return BitConverter.GetBytes(PLX51PBMHelper.EncodeModbusAddress(address, addressType));
        }

        /// <summary>
        /// Adds one for every non-Normal type. The sum is computed as an int and cast back, so
        /// 65535 wraps to 0.
        /// </summary>
        public static UInt16 DecodeModbusAddress(UInt16 address, PSPBModbusAddressOffsetType addressType)
        {
            if (addressType == PSPBModbusAddressOffsetType.Normal)
                return address;
            return (UInt16)(address + 1);
        }

        /// <summary>
        /// Reads two bytes at index in machine byte order, matching EncodeModbusAddressArray, then
        /// applies the same +1 as DecodeModbusAddress. data must hold at least index + 2 bytes, or
        /// BitConverter throws.
        /// </summary>
        public static UInt16 DecodeModbusAddressArray(byte[] data, int index, PSPBModbusAddressOffsetType addressType)
        {
            UInt16 value = BitConverter.ToUInt16(data, index);

            if (addressType == PSPBModbusAddressOffsetType.Normal)
                return value;
            return (UInt16)(value + 1);
        }

        public static UInt16 GetModbusObjectCountFromDPByteLength(PSPBModbusRegisterType registerType, int byteLength)
        {
            // Types other than HR, IR, IS and CS keep one object per byte.
            UInt16 count = (UInt16)byteLength;

            if ((registerType == PSPBModbusRegisterType.HR) || (registerType == PSPBModbusRegisterType.IR))
            {
                // HR and IR objects are two bytes each, rounded up: 5 bytes gives 5 / 2 = 2, and
                // since 4 < 5 the count becomes 3.
                count = (UInt16)(byteLength / 2);
                if ((count * 2) < byteLength) count++; // add a partial element 
            }

            // IS and CS count bits, so 5 bytes gives 40. The cast to UInt16 wraps once byteLength
            // reaches 8192, because 8192 * 8 = 65536 becomes 0.
            if ((registerType == PSPBModbusRegisterType.IS) || (registerType == PSPBModbusRegisterType.CS))
                count = (UInt16)(byteLength * 8); // Bits

            return count;
        }

        /// <summary>
        /// Both limits describe 240 bytes per packet: 1920 bits for CS and IS, or 120 two-byte
        /// registers for HR and IR. Any other type is limited to 1.
        /// </summary>
        public static int GetMaxModbusPacketElementCount(PSPBModbusRegisterType registerType)
        {
            switch (registerType)
            {
                case PSPBModbusRegisterType.CS:
                case PSPBModbusRegisterType.IS:
                    return 240*8;

                case PSPBModbusRegisterType.HR:
                case PSPBModbusRegisterType.IR:
                    return 120;
            }
            return 1;
        }


        //===============================================================================
        // PSPBModbusPollOptimizationStrategyType
        //===============================================================================
      
        public static PSPBModbusPollOptimizationStrategyType GetPSPBModbusPollOptimizationStrategyType(byte value)
        {
            // Same cast pattern; the fallback is Standard.
            try
            {
                return (PSPBModbusPollOptimizationStrategyType)value;
            }
            catch { }
            return PSPBModbusPollOptimizationStrategyType.Standard;
        }

        /// <summary>
        /// Description match; unmatched text gives Standard.
        /// </summary>
        public static PSPBModbusPollOptimizationStrategyType GetPSPBModbusPollOptimizationStrategyType(string value)
        {
            foreach (PSPBModbusPollOptimizationStrategyType p in Enum.GetValues(typeof(PSPBModbusPollOptimizationStrategyType)))
            {
                var memInfo = typeof(PSPBModbusPollOptimizationStrategyType).GetField(p.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes[0].Description == value.Trim())
                    return p;
            }
            return PSPBModbusPollOptimizationStrategyType.Standard;
        }

        public static string GetPSPBModbusPollOptimizationStrategyTypeString(PSPBModbusPollOptimizationStrategyType value)
        {
            try
            {
                var memInfo = typeof(PSPBModbusPollOptimizationStrategyType).GetField(value.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                return attributes[0].Description;
            }
            catch { }
            return "Unknown";
        }
        //===============================================================================
        // Modbus Watchdog refactoring
        //===============================================================================
        public static UInt16 RefactorWatchDog(UInt16 rawValue, out byte parm2, out byte parm3)
        {
            // Splits a period into two byte factors, parm2 and parm3, so that 10 * parm2 * parm3
            // is close to rawValue, and returns that product as the period actually achieved. Both
            // out values start at 1 so that every path leaves them set.
            parm2 = 1;
            parm3 = 1;

            // we want an integer
            int timeDesired = rawValue / 10;
            // Rounds the count of tens up: 1234 gives 123, then 124.
            if (rawValue % 10 > 0) timeDesired++;
            // Raises 0 to 1. The upper clamp holds timeDesired at 6553, so 65535 gives 6553 and
            // the returned 10 * product never exceeds 65530, which fits UInt16.
            if (timeDesired < 1) timeDesired = 1;
            if (timeDesired > UInt16.MaxValue / 10) timeDesired = UInt16.MaxValue / 10;

            if (timeDesired < 256)
            { // simple solution
                // Below 256 the count fits one byte, so parm3 carries it alone: 1234 returns 1240
                // with parm2 = 1 and parm3 = 124.
                parm2 = 1;
                parm3 = (byte)timeDesired;
                // Every call writes the chosen factors to the console, whichever path it takes.
                System.Console.WriteLine("Input = " + rawValue.ToString() + " Under Match i=" + parm2.ToString() + "  j=" + parm3.ToString());
                return (UInt16)(10 * parm2 * parm3);
            }

            // hard way
            int bestError = 1000;
            // i and j hold the best pair found so far; they are only used if no exact pair turns
            // up.
            byte i = 1;
            byte j = 1;

            // timeDesired is at least 256 here, so x starts at 1 or higher and the division below
            // never divides by zero. Starting at timeDesired / 255 skips divisors whose cofactor
            // would have to exceed 255.
            for (int x = timeDesired/255; x < 255; x++) // we know we need at least this - or 256 is too high
            {
                // Floor division means x * y never exceeds timeDesired, so error is never negative
                // and this path rounds the period down.
                int y = timeDesired / x;
                int error = timeDesired - (x * y);
                if (error < 1) error = -error;


                // we have a product - perfect
                if (((timeDesired % x) == 0) && (x < 256) && (y < 256))
                {
                    // An exact divisor with a byte-sized cofactor ends the search at the smallest
                    // such x. For 3000, timeDesired is 300: x = 1 gives y = 300, which is too big,
                    // and x = 2 gives 150, so the result is parm2 = 2, parm3 = 150, returning
                    // 3000.
                    parm2 = (byte)x;
                    parm3 = (byte)y;
                    System.Console.WriteLine("Input = " + rawValue.ToString() + " Exact Match i=" + parm2.ToString() + "  j=" + parm3.ToString());
                    return (UInt16)(10 * parm2 * parm3);
                }


                // keep track of the error
                if ((error < bestError) && (x < 256) && (y < 256))
                {
                    // Strict < keeps the first x with the lowest remainder. For 2570, timeDesired
                    // is 257, which is prime: x = 1 is skipped because y = 257, x = 2 gives y =
                    // 128 with error 1, and no later x is exact or smaller. The result is 2560.
                    bestError = error;
                    i = (byte)x;
                    j = (byte)y;
                }
            }


            // With no exact pair, the stored best pair is used, so the product is at or below
            // timeDesired.
            parm2 = i;
            parm3 = j;
            System.Console.WriteLine("Input = " + rawValue.ToString() + " Best  Match i=" + parm2.ToString() + "  j=" + parm3.ToString() + "  Error = " + bestError.ToString());
            return (UInt16)(10 * parm2 * parm3);
        }

        /// <summary>
        /// Wider-range variant of RefactorWatchDog with the opposite rounding. It chooses factors
        /// whose product is at or above the requested count, so the achieved period is never
        /// shorter than asked, apart from the clamp.
        /// </summary>
        public static UInt32 RefactorWatchDog32(UInt32 rawValue, out byte parm2, out byte parm3)
        {
            parm2 = 1;
            parm3 = 1;

            // 650250 is 10 * 255 * 255, the largest product two byte factors can give. The clamped
            // value is what the console line later prints.
            if (rawValue > 65025 * 10) rawValue = 65025 * 10; // max value

            // we want an integer
            int timeDesired = (int)(rawValue / 10);
            // Rounds up to whole tens and raises 0 to 1, as in the 16-bit version.
            if (rawValue % 10 > 0) timeDesired++;
            if (timeDesired < 1) timeDesired = 1;

            // Same single-byte shortcut as the 16-bit version.
            if (timeDesired < 256)
            { // simple solution
                parm2 = 1;
                parm3 = (byte)timeDesired;
                System.Console.WriteLine("Input = " + rawValue.ToString() + " Under Match i=" + parm2.ToString() + "  j=" + parm3.ToString());
                return (UInt32)(10 * parm2 * parm3);
            }

            // hard way
            int bestError = 1000;
            byte i = 1;
            byte j = 1;

            // Unlike the 16-bit version, x may reach 255.
            for (int x = timeDesired / 255; x < 256; x++) // we know we need at least this - or 256 is too high
            {
                int y = timeDesired / x;
                // y is rounded up so that x * y covers timeDesired, then capped at 255. After the
                // cap, x * y can fall short, giving a negative error that the tracking check
                // rejects.
                if ((x * y) < timeDesired) y++; // round up
                if (y > 255) y = 255;

                int error = (x * y) - timeDesired;

                // we have a product - perfect
                if (((x * y) == timeDesired) && (x < 256) && (y < 256))
                {
                    // For the clamped maximum the count is 65025: x starts at 255, y = 255 is
                    // exact, and 650250 is returned at once.
                    parm2 = (byte)x;
                    parm3 = (byte)y;
                    System.Console.WriteLine("Input = " + rawValue.ToString() + " Exact Match i=" + parm2.ToString() + "  j=" + parm3.ToString());
                    return (UInt32)(10 * parm2 * parm3);
                }


                // keep track of the error
                if ((error < bestError) && (x < 256) && (y < 256) && (error >= 0))
                {
                    // Only non-negative errors are kept. For 2570, the count is 257: x = 1 caps y
                    // at 255 for error -2, which is rejected; x = 2 gives y = 129, product 258,
                    // error 1; x = 3 gives 86, also 258 but not smaller. The result is parm2 = 2,
                    // parm3 = 129, returning 2580.
                    bestError = error;
                    i = (byte)x;
                    j = (byte)y;
                }
            }


            // With timeDesired at most 65025, the x = 255 pass always gives a y of at most 255
            // with x * y at or above timeDesired, so a non-negative pair is always stored before
            // this point.
            parm2 = i;
            parm3 = j;
            System.Console.WriteLine("Input = " + rawValue.ToString() + " Best  Match i=" + parm2.ToString() + "  j=" + parm3.ToString() + "  Error = " + bestError.ToString());
            return (UInt32)(10 * parm2 * parm3);
        }
        
        //===============================================================================
        // PSPBInterfaceType
        //===============================================================================

        public static PSPBInterfaceType GetPSPBInterfaceType(byte value)
        {
            // Same cast pattern; the fallback is EtherNetIP.
            try
            {
                return (PSPBInterfaceType)value;
            }
            catch { }
            return PSPBInterfaceType.EtherNetIP;
        }

        /// <summary>
        /// Description match; unmatched text gives EtherNetIP.
        /// </summary>
        public static PSPBInterfaceType GetPSPBInterfaceType(string value)
        {
            foreach (PSPBInterfaceType p in Enum.GetValues(typeof(PSPBInterfaceType)))
            {
                var memInfo = typeof(PSPBInterfaceType).GetField(p.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes[0].Description == value.Trim())
                    return p;
            }
            return PSPBInterfaceType.EtherNetIP;
        }

        public static string GetPSPBInterfaceTypeString(PSPBInterfaceType value)
        {
            try
            {
                var memInfo = typeof(PSPBInterfaceType).GetField(value.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                return attributes[0].Description;
            }
            catch { }
            return "Unknown";
        }

        /// <summary>
        /// Counts every interface type except EtherNetIP as Modbus.
        /// </summary>
        public static bool CheckInterfaceIsModbus(PSPBInterfaceType interfaceType)
        {
            if (interfaceType != PSPBInterfaceType.EtherNetIP)
                return true;
            return false;
        }

        /// <summary>
        /// True only for the three master types, including ModbusTCPMaster.
        /// </summary>
        public static bool CheckInterfaceIsModbusMaster(PSPBInterfaceType interfaceType)
        {
            if ((interfaceType == PSPBInterfaceType.Modbus232Master) ||
                (interfaceType == PSPBInterfaceType.Modbus485Master) ||
                (interfaceType == PSPBInterfaceType.ModbusTCPMaster))
                return true;
            return false;
        }

        /// <summary>
        /// True for the 232 and 485 master and slave types; ModbusTCPMaster is excluded.
        /// </summary>
        public static bool CheckInterfaceIsModbusSerial(PSPBInterfaceType interfaceType)
        {
            if ((interfaceType == PSPBInterfaceType.Modbus232Master) ||
                (interfaceType == PSPBInterfaceType.Modbus485Master) ||
                (interfaceType == PSPBInterfaceType.Modbus232Slave) ||
                (interfaceType == PSPBInterfaceType.Modbus485Slave))
                return true;
            return false;
        }

        /// <summary>
        /// True only for the two 485 types.
        /// </summary>
        public static bool CheckInterfaceIsModbus485(PSPBInterfaceType interfaceType)
        {
            if ((interfaceType == PSPBInterfaceType.Modbus485Master) ||
                (interfaceType == PSPBInterfaceType.Modbus485Slave))
                return true;
            return false;
        }

        //===============================================================================
        // PSPBModbusBaud
        //===============================================================================

        public static PSPBModbusBaud GetPSPBModbusBaud(byte value)
        {
            // Same cast pattern; the fallback is Baud19200.
            try
            {
                return (PSPBModbusBaud)value;
            }
            catch { }
            return PSPBModbusBaud.Baud19200;
        }

        /// <summary>
        /// Description match; unmatched text gives Baud19200.
        /// </summary>
        public static PSPBModbusBaud GetPSPBModbusBaud(string value)
        {
            foreach (PSPBModbusBaud p in Enum.GetValues(typeof(PSPBModbusBaud)))
            {
                var memInfo = typeof(PSPBModbusBaud).GetField(p.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes[0].Description == value.Trim())
                    return p;
            }
            return PSPBModbusBaud.Baud19200;
        }

        public static string GetPSPBModbusBaudString(PSPBModbusBaud value)
        {
            try
            {
                var memInfo = typeof(PSPBModbusBaud).GetField(value.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                return attributes[0].Description;
            }
            catch { }
            return "Unknown";
        }

        //===============================================================================
        // PSPBModbusParity
        //===============================================================================

        public static PSPBModbusParity GetPSPBModbusParity(byte value)
        {
            // Same cast pattern; the fallback is None.
            try
            {
                return (PSPBModbusParity)value;
            }
            catch { }
            return PSPBModbusParity.None;
        }

        /// <summary>
        /// Description match; unmatched text gives None.
        /// </summary>
        public static PSPBModbusParity GetPSPBModbusParity(string value)
        {
            foreach (PSPBModbusParity p in Enum.GetValues(typeof(PSPBModbusParity)))
            {
                var memInfo = typeof(PSPBModbusParity).GetField(p.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes[0].Description == value.Trim())
                    return p;
            }
            return PSPBModbusParity.None;
        }

        public static string GetPSPBModbusParityString(PSPBModbusParity value)
        {
            try
            {
                var memInfo = typeof(PSPBModbusParity).GetField(value.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                return attributes[0].Description;
            }
            catch { }
            return "Unknown";
        }

        //===============================================================================
        // PSPBModbusRealFormat
        //===============================================================================

        public static PSPBModbusRealFormat GetPSPBModbusRealFormat(byte value)
        {
            // Same cast pattern; the fallback is AABBCCDD.
            try
            {
                return (PSPBModbusRealFormat)value;
            }
            catch { }
            return PSPBModbusRealFormat.AABBCCDD;
        }

        /// <summary>
        /// Description match; unmatched text gives AABBCCDD.
        /// </summary>
        public static PSPBModbusRealFormat GetPSPBModbusRealFormat(string value)
        {
            foreach (PSPBModbusRealFormat p in Enum.GetValues(typeof(PSPBModbusRealFormat)))
            {
                var memInfo = typeof(PSPBModbusRealFormat).GetField(p.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes[0].Description == value.Trim())
                    return p;
            }
            return PSPBModbusRealFormat.AABBCCDD;
        }

        public static string GetPSPBModbusRealFormatString(PSPBModbusRealFormat value)
        {
            try
            {
                var memInfo = typeof(PSPBModbusRealFormat).GetField(value.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                return attributes[0].Description;
            }
            catch { }
            return "Unknown";
        }
  
        //===============================================================================
        // DataType String/Value conversion
        //===============================================================================

        public static int GetByteLengthofDataType(PSPBDataType dataType)
        {
            // Gives the byte width of one value: None 0, BOOL and SINT 1, INT 2, DINT and REAL 4.
            // Unlisted values also give 0, which lets them pass the length check in
            // ConvertDataTypeValueArrayToString.
            switch (dataType)
            {
                case PSPBDataType.None:
                    return 0;

                case PSPBDataType.BOOL: return 1;
                case PSPBDataType.SINT: return 1;
                case PSPBDataType.INT: return 2;
                case PSPBDataType.DINT: return 4;
                case PSPBDataType.REAL: return 4;
            }
            return 0;
        }


        /// <summary>
        /// Encodes the text as the bytes of one value. correctedString returns the text of what was
        /// actually stored, so a caller can show the normalised entry in place of what was typed.
        /// </summary>
        public static byte[] ConvertDataTypeStringToValueArray(bool bigEndian, PSPBDataType dataType, string dataValue, out string correctedString)
        {
            correctedString = dataValue;

            if (dataType == PSPBDataType.None)
            {
                correctedString = "";
                return (new byte[0]);
            }

            // Bool
            if (dataType == PSPBDataType.BOOL)
            {
                // Only the exact text "1" is true. "true", " 1" or "2" all store 0 and correct the
                // text to "0".
                if (dataValue == "1")
                {
                    correctedString = "1";
                    return (new byte[] { 1 });
                }
                correctedString = "0";
                return (new byte[1]);
            }

            // SINT
            if (dataType == PSPBDataType.SINT)
            {
                // StringHelper.ToByte is called with 0 as its second argument. The resulting byte,
                // not the input text, becomes correctedString.
                byte value = StringHelper.ToByte(dataValue, 0);
                correctedString = value.ToString();
                return (new byte[] { value });
            }

            // INT
            if (dataType == PSPBDataType.INT)
            {
                Int16 value = StringHelper.ToInt16(dataValue, 0);
                correctedString = value.ToString();
                // BitConverter lays the value out in machine order; on little-endian hardware 258
                // gives {2, 1}. When bigEndian is set, the array goes through
                // ArrayHelper.ReverseByteOrder before being returned.
                byte[] data = BitConverter.GetBytes(value);
                if (bigEndian)
                    data = ArrayHelper.ReverseByteOrder(data);
                return (data);
            }

            // DINT
            if (dataType == PSPBDataType.DINT)
            {
                // Same as INT, but with four bytes.
                Int32 value = StringHelper.ToInt32(dataValue, 0);
                correctedString = value.ToString();
                byte[] data = BitConverter.GetBytes(value);
                if (bigEndian)
                    data = ArrayHelper.ReverseByteOrder(data);
                return (data);
            }
        
            if (dataType == PSPBDataType.REAL)
            {
                // The corrected text comes from float.ToString, so its digits can differ from the
                // input once the value is stored as a single.
                float value = StringHelper.ToFloat(dataValue, 0.0f);
                correctedString = value.ToString();
                byte[] data = BitConverter.GetBytes(value);
                if (bigEndian)
                    data = ArrayHelper.ReverseByteOrder(data);
                return (data);
            }
            // A data type that matches no branch gives one zero byte and the text "0".
            correctedString = "0";
            return (new byte[1]);
        }

        /// <summary>
        /// Decodes the first bytes of dataValueArray as one value of dataType; any extra bytes are
        /// ignored.
        /// </summary>
        public static string ConvertDataTypeValueArrayToString(bool bigEndian, PSPBDataType dataType, byte[] dataValueArray)
        {
            if (dataType == PSPBDataType.None)
                return "";

            // Checks run in order: None gives "", null gives "(null)", and an array shorter than
            // the type's width gives "(error)". Unlisted types have width 0, pass these checks and
            // fall through to "(Error)" at the end.
            int requiredByteLength = GetByteLengthofDataType(dataType);
            if (dataValueArray == null)
                return "(null)";
            if (dataValueArray.Length < requiredByteLength)
                return "(error)";

            if (dataType == PSPBDataType.BOOL)
            {
                // Only a byte of exactly 1 reads as "1"; any other byte, including 2 or 255, gives
                // "0".
                if (dataValueArray[0] == 1)
                    return "1";
                return "0";
            }

            // The byte is printed unsigned, in the range 0 to 255.
            if (dataType == PSPBDataType.SINT)
                return dataValueArray[0].ToString();


            if (dataType == PSPBDataType.INT)
            {
                Int16 value;
                if (bigEndian)
                {
                    byte[] data = new byte[2];
                    // With bigEndian set, the first two bytes go through
                    // ArrayHelper.BlockCopyReverse into a fresh buffer before BitConverter reads
                    // them.
                    ArrayHelper.BlockCopyReverse(dataValueArray, 0, ref data, 0, data.Length);
                    value = BitConverter.ToInt16(data, 0);
                }
                else
                    value = BitConverter.ToInt16(dataValueArray, 0);
                return value.ToString();
            }


            if (dataType == PSPBDataType.DINT)
            {
                Int32 value;
                if (bigEndian)
                {
                    byte[] data = new byte[4];
                    // Same as INT, using the first four bytes.
                    ArrayHelper.BlockCopyReverse(dataValueArray, 0, ref data, 0, data.Length);
                    value = BitConverter.ToInt32(data, 0);
                }
                else
                    value = BitConverter.ToInt32(dataValueArray, 0);
                return value.ToString();
            }
        
            if (dataType == PSPBDataType.REAL)
            {
                float value;
                if (bigEndian)
                {
                    byte[] data = new byte[4];
                    // Same as DINT, read as a single-precision float.
                    ArrayHelper.BlockCopyReverse(dataValueArray, 0, ref data, 0, data.Length);
                    value = BitConverter.ToSingle(data, 0);
                }
                else
                    value = BitConverter.ToSingle(dataValueArray, 0);
 
                return value.ToString();
            }
            return "(Error)";
        }

        //===============================================================================
        // Strings
        //===============================================================================
        public static string GetFirstUniqueStringInList(string baseName, int lengthLimit, List<string> list)
        {
            // Matching ignores case with ordinal rules, so "Slave" and "SLAVE" clash. list must be
            // non-null. If all 200 numbered tries are taken, the cleaned base is returned even
            // though it is already in the list.
            string testString = StringHelper.CleanControlCharactersAndLimitLength(baseName, lengthLimit);
            // check to see if the testString is unique
            if (list.FindIndex(delegate(string o) { return (string.Equals(testString, o, StringComparison.OrdinalIgnoreCase)); }) == -1)
                return testString; // it was unique
            // not unique, try adding numbers
            for (int i = 1; i <= 200; i++)
            {
                string suffix = i.ToString();
                int workingLengthLimit = lengthLimit - suffix.Length;
                // The base is cut shorter to leave room for the suffix, so the total stays within
                // lengthLimit. With base "Slave", limit 5 and "Slave" taken, this gives "Slav1";
                // at i = 10 it gives "Sla10".
                testString = StringHelper.CleanControlCharactersAndLimitLength(baseName, workingLengthLimit) + suffix;
                if (list.FindIndex(delegate(string o) { return (string.Equals(testString, o, StringComparison.OrdinalIgnoreCase)); }) == -1)
                    return testString; // it was unique
            }
            // no unique strings can be found
            return (StringHelper.CleanControlCharactersAndLimitLength(baseName, lengthLimit));
        }

        
        /// <summary>
        /// Keeps only letters, digits and underscores; char.IsLetterOrDigit also accepts non-ASCII
        /// letters. It prefixes "a" when the result is empty or starts with a digit or underscore,
        /// then truncates. "1 Motor-A" becomes "1MotorA", then "a1MotorA", and with maxLength 5
        /// becomes "a1Mot".
        /// </summary>
        public static string CleanUnityTagname(string rawString, int maxLength)
        {
            if (string.IsNullOrEmpty(rawString))
                return "";
            string chars = new string((from c in rawString where char.IsLetterOrDigit(c) || c == '_' select c).ToArray());
            // first char must be a letter
            if (chars.Length == 0 || !char.IsLetter(chars.Substring(0, 1).ToCharArray()[0]))
                chars = "a" + chars;
            if (chars.Length > maxLength)
                return chars.Substring(0, maxLength);
            return chars;
        }
        
        // checks to see if string is a valid Unity Pro Engr name
        public static bool CheckUnityTagname(string rawString, int maxLength)
        {
            if (string.IsNullOrEmpty(rawString))
                return false;
            // A name is valid only if cleaning leaves it unchanged. Disallowed characters, a
            // leading digit or underscore, or a length over maxLength all fail: "Motor_1" passes,
            // while "1Motor" and "Motor 1" fail.
            string cleanString = CleanUnityTagname(rawString, maxLength);
            if (cleanString != rawString)
                return false;
            return true;
        }

        //===============================================================================
        // DPStatus
        //===============================================================================
        public static PSPBDPStatus GetDPStatus(byte rawDPStatus)
        {
            // Same cast pattern; the fallback is UnknownCommand.
            try
            {
                return (PSPBDPStatus)rawDPStatus;
            }
            catch { }
            return PSPBDPStatus.UnknownCommand;
        }

        /// <summary>
        /// Same Description lookup; an unnamed status gives "Unknown".
        /// </summary>
        public static string GetDPStatusString(PSPBDPStatus rawDPStatus)
        {
            try
            {
                var memInfo = typeof(PSPBDPStatus).GetField(rawDPStatus.ToString());
                var attributes = (DescriptionAttribute[])memInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                return attributes[0].Description;
            }
            catch { }
            return "Unknown";
        }

        /// <summary>
        /// Chains byte to enum to description, so an unnamed status byte gives "Unknown".
        /// </summary>
        public static string GetDPStatusString(byte rawDPStatusByte)
        {
            return (GetDPStatusString(PLX51PBMHelper.GetDPStatus(rawDPStatusByte)));
        }

        //===============================================================================
        // DP Timing
        //===============================================================================
        public static UInt16 DPTimingGetMillisecondsFromBits(int bits, PSPBBaud baud)
        {
            // baud must be one of the ten rates DPTimingGetBitRate lists, since its rate is the
            // divisor below.
            int baudValue = DPTimingGetBitRate(baud);
            // Microseconds per bit (1,000,000 / bit rate), so bits times it over 1000 gives
            // milliseconds.
            double microsecondsPerBit = 1000.0f * 1000.0f / baudValue;
            // Partial milliseconds round up, and results below 1 become 1. At 9600, 1000 bits take
            // 104.17 us each, so 104166.7 us, which is 104.17 ms, rounded up to 105.
            UInt16 result = (UInt16)Math.Ceiling((bits * microsecondsPerBit) /1000.0);
            if (result < 1) result = 1;
            return result;
        }
        

        // In MS
        public static UInt16 DPTimingGetMinimumProfibusCycle(int slaveCount, int totalBytes , PSPBBaud baud)
        {
            int bitRate = DPTimingGetBitRate(baud);
            double microsecondsPerBit = 1000.0f * 1000.0f / bitRate;

            // The bit count is 380, plus 300 per slave, plus 11 per data byte. It is multiplied by
            // microseconds per bit, 75 us is added, and the total is converted to ms and rounded
            // up. For 4 slaves and 100 bytes at 1.5 Mbit/s: 2680 bits * 0.667 us = 1786.7 us, plus
            // 75 = 1861.7 us, giving 2 ms.
            UInt16 result = (UInt16)Math.Ceiling(((((380 + ((slaveCount) * 300) + (totalBytes * 11)) * microsecondsPerBit) ) + 75.0 ) / 1000.0);
            if (result < 1) result = 1;
            return result;
        }

        public static UInt32 DPTimingGetMinimumTTR(int slaveCount, int totalBytes)
        {
            // Uses the same bit formula as the cycle, but with 500 extra bytes and no rate
            // conversion, so the result stays a bit count. 4 slaves and 100 bytes give 380 + 1200
            // + 6600 = 8180.
            UInt32 result = (UInt32)(380 + ((slaveCount) * 300) + ((totalBytes + 500) * 11));
            if (result < 1) result = 1;
            return result; 
        }

        public static int DPTimingGetBitRate(PSPBBaud baud)
        {
            // Returns each listed rate in bits per second, and 0 for any other value.
            switch (baud)
            {
                case PSPBBaud.Baud9_6:
                    return 9600;
                case PSPBBaud.Baud19_2:
                    return 19200;
                case PSPBBaud.Baud45_45:
                    return 45450;
                case PSPBBaud.Baud93_75:
                    return 93750;
                case PSPBBaud.Baud187_5:
                    return 187500;
                case PSPBBaud.Baud500:
                    return 500000;
                case PSPBBaud.Baud1500:
                    return 1500000;
                case PSPBBaud.Baud3000:
                    return 3000000;
                case PSPBBaud.Baud6000:
                    return 6000000;
                case PSPBBaud.Baud12000:
                    return 12000000;
            }
            return 0;
        }

        public static UInt16 DPTimingGetTSDIMax(PSPBBaud baud)
        {
            // Rates up to 187.5 kbit/s share 70; faster rates rise from 150 at 500 kbit/s to 800
            // at 12 Mbit/s.
            switch (baud)
            {
                case PSPBBaud.Baud500:
                    return 150;
                case PSPBBaud.Baud1500:
                    return 200;
                case PSPBBaud.Baud3000:
                    return 250;
                case PSPBBaud.Baud6000:
                    return 450;
                case PSPBBaud.Baud12000:
                    return 800;
            }
            return 70;
        }

        public static UInt16 DPTimingGetTSLDefault(PSPBBaud baud)
        {
            // Rates up to 187.5 kbit/s share 100; faster rates rise from 200 to 1000.
            switch (baud)
            {
                case PSPBBaud.Baud500:
                    return 200;
                case PSPBBaud.Baud1500:
                    return 300;
                case PSPBBaud.Baud3000:
                    return 400;
                case PSPBBaud.Baud6000:
                    return 600;
                case PSPBBaud.Baud12000:
                    return 1000;
            }
            return 100;
        }

        public static UInt16 DPTimingGetTSDRMax(PSPBBaud baud)
        {
            // Rates up to 187.5 kbit/s share 60; faster rates rise from 100 to 800.
            switch (baud)
            {
                case PSPBBaud.Baud500:
                    return 100;
                case PSPBBaud.Baud1500:
                    return 150;
                case PSPBBaud.Baud3000:
                    return 250;
                case PSPBBaud.Baud6000:
                    return 450;
                case PSPBBaud.Baud12000:
                    return 800;
            }
            return 60;
        }

        public static UInt16 DPTimingGetTSETDefault(PSPBBaud baud)
        {
            // Only 3, 6 and 12 Mbit/s raise the value, to 4, 8 and 16; all slower rates give 1.
            switch (baud)
            {
                case PSPBBaud.Baud3000:
                    return 4;
                case PSPBBaud.Baud6000:
                    return 8;
                case PSPBBaud.Baud12000:
                    return 16;
            }
            return 1;
        }

        public static UInt16 DPTimingGetTQUIDefault(PSPBBaud baud)
        {
            // 3, 6 and 12 Mbit/s give 3, 6 and 9; every slower rate gives 0.
            switch (baud)
            {
                case PSPBBaud.Baud3000:
                    return 3;
                case PSPBBaud.Baud6000:
                    return 6;
                case PSPBBaud.Baud12000:
                    return 9;
            }
            return 0;
        }

        public static UInt16 DPTimingGetMaxRetyLimit(PSPBBaud baud)
        {
            // 3, 6 and 12 Mbit/s give 2, 3 and 4; every slower rate gives 1.
            switch (baud)
            {
                case PSPBBaud.Baud3000:
                    return 2;
                case PSPBBaud.Baud6000:
                    return 3;
                case PSPBBaud.Baud12000:
                    return 4;
            }
            return 1;
        }

    }
}
