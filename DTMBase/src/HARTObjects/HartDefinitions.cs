/*
 * Turns HART enum values or raw code bytes into display text, and text back into a unit code.
 * Every lookup uses reflection: it finds the enum field that the value's name refers to and reads
 * that field's DescriptionAttribute. The code-to-text methods return "Unknown" when a value has no
 * named field or the lookup throws. The text-to-unit search returns 0 when nothing matches.
 */
using System;
using System.ComponentModel;

namespace DTMBase.HARTObjects
{
    public static partial class HartDefinitions
    {
        /// <summary>
        /// Looks up the enum member's field by its name and returns that field's
        /// DescriptionAttribute text. A member with no DescriptionAttribute makes the cast yield
        /// null, so reading Description throws and the catch returns "Unknown".
        /// </summary>
        public static string ConvertHartManufacturerIDToText(HartManufacturerID hartManufacturerID)
        {
            try
            {
                System.Reflection.FieldInfo fi = typeof(HartManufacturerID).GetField(hartManufacturerID.ToString());

                // A value with no named member formats as its digits, so GetField finds no field
                // and returns null.
                if (fi == null)
                {
                    return "Unknown";
                }
                else
                {
                    return ((DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute))).Description;
                }
            }
            catch
            {
                return "Unknown";
            }
        }

        /// <summary>
        /// Same lookup as the enum overload, for a raw byte from a device. For example, a byte that
        /// matches no defined member formats as a number, finds no field and gives "Unknown".
        /// </summary>
        public static string ConvertHartManufacturerIDToText(byte hartManufacturerIDCode)
        {
            try
            {
                HartManufacturerID manufacturerCode = (HartManufacturerID)hartManufacturerIDCode;
                System.Reflection.FieldInfo fi = typeof(HartManufacturerID).GetField(manufacturerCode.ToString());

                if (fi == null)
                {
                    return "Unknown";
                }
                else
                {
                    return ((DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute))).Description;
                }
            }
            catch
            {
                return "Unknown";
            }
        }

        /// <summary>
        /// Unit counterpart of the manufacturer lookup. Undefined values, and members without a
        /// DescriptionAttribute, both give "Unknown".
        /// </summary>
        public static string ConvertHartUnitCodeToText(HartUnit hartUnit)
        {
            try
            {
                System.Reflection.FieldInfo fi = typeof(HartUnit).GetField(hartUnit.ToString());

                if (fi == null)
                {
                    return "Unknown";
                }
                else
                {
                    return ((DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute))).Description;
                }
            }
            catch
            {
                return "Unknown";
            }
        }

        /// <summary>
        /// Casts the raw unit byte to HartUnit, then resolves it exactly as the enum overload does.
        /// </summary>
        public static string ConvertHartUnitCodeToText(byte hartUnitID)
        {
            try
            {
                HartUnit hartUnit = (HartUnit)hartUnitID;
                System.Reflection.FieldInfo fi = typeof(HartUnit).GetField(hartUnit.ToString());

                if (fi == null)
                {
                    return "Unknown";
                }
                else
                {
                    return ((DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute))).Description;
                }
            }
            catch
            {
                return "Unknown";
            }
        }

        /// <summary>
        /// Walks the HartUnit members in Enum.GetValues order and returns the first one whose
        /// description equals text exactly, with case and spacing counted. If two members share a
        /// description, the one listed first wins.
        /// </summary>
        public static byte ConvertHartUnitTextToCode(string text)
        {
            try
            {
                foreach (HartUnit unit in Enum.GetValues(typeof(HartUnit)))
                {
                    string description = ((DescriptionAttribute)Attribute.GetCustomAttribute(typeof(HartUnit).GetField(unit.ToString()), typeof(DescriptionAttribute))).Description;

                    if (description == text)
                    {
                        return (byte)unit;
                    }
                }

                // No description matched. A member without a DescriptionAttribute that comes
                // before any match throws instead, and the catch also returns 0.
                return 0;
            }
            catch
            {
                return 0;
            }
        }

    }
}
