/*
 * Holds the seven values of a CIP Sync local clock record and converts them to and from a fixed
 * 20-byte block kept in RawData. Encode packs the fields into a new array in a set order, and
 * Decode reads them back from RawData in that same order, so the two layouts must change together.
 * Callers either set the properties and call Encode, or set RawData and call Decode. The byte
 * order within each field follows BitConverter, which uses the byte order of the running machine.
 */
using System;
using System.Runtime.CompilerServices;

namespace LORBETO.CIPSync
{
    /// <summary>
    /// This class represents a CIP Sync Local Clock Info.
    /// </summary>
    public class CipSyncLocalClockInfo
    {
        /// <summary>
        /// Encoded form shared by Encode and Decode; it stays null after construction until Encode
        /// runs or RawData is set.
        /// </summary>
        private byte[] rawData;
        /// <summary>
        /// Takes bytes 0 to 7 of the encoded block; each of the six fields below takes two bytes.
        /// </summary>
        private UInt64 clockIdentity;
        private UInt16 clockClass;
        private UInt16 timeAccuracy;
        private UInt16 offsetScaledLogVariance;
        private UInt16 currentUTCOffset;
        private UInt16 timePropertyFlags;
        private UInt16 timeSource;

        public byte[] RawData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (rawData); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { rawData = value; }
        }
 
        public UInt64 ClockIdentity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (clockIdentity); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { clockIdentity = value; }
        }
 
        public UInt16 ClockClass
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (clockClass); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { clockClass = value; }
        }
 
        public UInt16 TimeAccuracy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (timeAccuracy); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { timeAccuracy = value; }
        }
 
        public UInt16 OffsetScaledLogVariance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (offsetScaledLogVariance); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { offsetScaledLogVariance = value; }
        }
 
        public UInt16 CurrentUTCOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (currentUTCOffset); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { currentUTCOffset = value; }
        }
 
        public UInt16 TimePropertyFlags
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (timePropertyFlags); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { timePropertyFlags = value; }
        }
 
        public UInt16 TimeSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (timeSource); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { timeSource = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CipSyncLocalClockInfo()
        {
            // Zeroes every numeric field, so encoding a fresh instance yields 20 zero bytes.
            clockIdentity = 0;
            clockClass = 0;
            timeAccuracy = 0;
            offsetScaledLogVariance = 0;
            currentUTCOffset = 0;
            timePropertyFlags = 0;
            timeSource = 0;
        }

        /// <summary>
        /// Generate raw data bytes for CIP Sync Local Clock Info structure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Encode()
        {

            /* 20 bytes */
            int offset = 0;
            // The size is 8 bytes for the identity plus six two-byte fields: 8 + 6 × 2 = 20.
            byte[] buffer = new byte[20];

            // Each BlockCopy writes exactly the value's width at the running offset; for example,
            // clockClass lands at bytes 8 and 9 and timeSource at bytes 18 and 19.
            System.Buffer.BlockCopy(BitConverter.GetBytes(clockIdentity), 0, buffer, offset, 8);
            offset += 8;
            System.Buffer.BlockCopy(BitConverter.GetBytes(clockClass), 0, buffer, offset, 2);
            offset += 2;
            System.Buffer.BlockCopy(BitConverter.GetBytes(timeAccuracy), 0, buffer, offset, 2);
            offset += 2;
            System.Buffer.BlockCopy(BitConverter.GetBytes(offsetScaledLogVariance), 0, buffer, offset, 2);
            offset += 2;
            System.Buffer.BlockCopy(BitConverter.GetBytes(currentUTCOffset), 0, buffer, offset, 2);
            offset += 2;
            System.Buffer.BlockCopy(BitConverter.GetBytes(timePropertyFlags), 0, buffer, offset, 2);
            offset += 2;
            System.Buffer.BlockCopy(BitConverter.GetBytes(timeSource), 0, buffer, offset, 2);
            offset += 2;
            // Replaces RawData with a new array rather than writing into an existing one.
            rawData = buffer;
        }

        /// <summary>
        /// Method to decode the raw byte data to properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Decode()
        {

            // Rejects short input before any field is touched, so on false the properties keep
            // their earlier values; bytes past the twentieth are ignored.
            if (rawData.Length < 20)
                return (false);

            int offset = 0;

            // Reads at the same offsets that Encode writes, so Encode followed by Decode returns
            // each field unchanged.
            clockIdentity = BitConverter.ToUInt64(rawData, offset);
            offset += 8;
            clockClass = BitConverter.ToUInt16(rawData, offset);
            offset += 2;
            timeAccuracy = BitConverter.ToUInt16(rawData, offset);
            offset += 2;
            offsetScaledLogVariance = BitConverter.ToUInt16(rawData, offset);
            offset += 2;
            currentUTCOffset = BitConverter.ToUInt16(rawData, offset);
            offset += 2;
            timePropertyFlags = BitConverter.ToUInt16(rawData, offset);
            offset += 2;
            timeSource = BitConverter.ToUInt16(rawData, offset);
            // The offset ends at 20, matching the length checked above.
            offset += 2;
            return (true);
        }
    }
}
