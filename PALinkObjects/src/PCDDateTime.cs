using System;
using System.Linq;

namespace PALinkObjects
{
    /// <summary>
    /// Class that defines the host PCD Date and Time structure.
    /// </summary>
    public class PCDDateTime
    {
        // Raw data
        private byte[] rawData;

        // PCD date and time: Year.
        private ushort dateYear;


        // PCD date and time: Month.
        private byte dateMonth;

        // PCD date and time: Day.
        private byte dateDay;

        // PCD date and time: Hour.
        private byte timeHour;

        // PCD date and time: Minute.
        private byte timeMinute;

        // PCD date and time: Second.
        private byte timeSecond;

        // Date and time taken directly from the .NET environment
        private DateTime dT;

        // Get Methods.
        public byte[] RawData { get => rawData; set => rawData = value; }

        public ushort DateYear { get => dateYear; set => dateYear = value; }
        public byte DateMonth { get => dateMonth; set => dateMonth = value; }
        public byte DateDay { get => dateDay; set => dateDay = value; }

        public byte TimeHour { get => timeHour; set => timeHour = value; }
        public byte TimeMinute { get => timeMinute; set => timeMinute = value; }
        public byte TimeSecond { get => timeSecond; set => timeSecond = value; }

        public DateTime DT { get => dT; set => dT = value; }

        /// <summary>
        /// Default class constructor.
        /// </summary>
        public PCDDateTime()
        {
            dateYear = 0;

            dateMonth = 0;

            dateDay = 0;

            timeHour = 0;

            timeMinute = 0;

            timeSecond = 0;

            // This is set once at construction. Decode never changes it, so it does not track the
            // decoded device time.
            dT = DateTime.Now;
        }

        /// <summary>
        /// Check the raw data and update the PCDDateTime class
        /// instance accordingly.
        /// </summary>
        /// <returns>true if successful, false if not</returns>
        public bool Decode()
        {
            // 7 bytes are needed: a 2-byte year followed by five 1-byte fields. A shorter block
            // leaves the previous values in place.
            if (this.rawData.Length < 7)
            {
                return false;
            }

            int offset = 0;
            // The year is read in host byte order. For example, the bytes E8 07 on a little-endian
            // host give 2024.
            this.dateYear = BitConverter.ToUInt16(rawData, offset);
            offset += 2;
            // Month, day, hour, minute and second are taken as stored, with no range check.
            // Out-of-range values such as 0 or 13 pass through unchanged.
            this.dateMonth = this.rawData[offset];
            offset++;
            this.dateDay = this.rawData[offset];
            offset++;

            this.timeHour = this.rawData[offset];
            offset++;
            this.timeMinute = this.rawData[offset];
            offset++;
            this.timeSecond = this.rawData[offset];
            offset++;

            return true;
        }
    }
}
