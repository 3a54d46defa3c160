using System;

namespace ILX56PBM.CIPObjects
{
    /// <summary>
    /// Class to handle behavior of Generic Status Object
    /// </summary>
    public class FSAObjectGeneralStatus
    {
        #region Private Variables
        private byte[] rawData;

        private UInt32 uptime;
        private UInt16 dateYear;
        private byte dateMonth;
        private byte dateDay;
        private byte timeHour;
        private byte timeMinute;
        private byte timeSecond;

        private UInt32 processCycles;

        //Temp
        private float deviceTemperature;

        //SerialNumber
        private UInt32 serialNumber;

        //DIP SWITCH
        private byte dIPSwitchesAtStartup;
        private byte dIPSwitchesCurrent;

        //1756 Backplane
        private byte logixModuleSlot;

        //FIRMWARE REV
        private byte bootLoaderMajorRev;
        private byte bootLoaderMinorRev;
        private string bootloaderFirmwareName;
        private byte mainExeMajorRev;
        private byte mainExeMinorRev;
        private byte mainExeMicroRev;

        //CIP Status
        private bool cIPClass1Owned;

        //SD Card
        private bool sDCardPresent;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the raw data.
        /// </summary>
        /// <value>
        /// The raw data.
        /// </value>
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        //Uptime
        /// <summary>
        /// Gets or sets the uptime.
        /// </summary>
        /// <value>
        /// The uptime.
        /// </value>
        public UInt32 Uptime
        {
            get { return uptime; }
            set { uptime = value; }

        }

        //Date
        /// <summary>
        /// Gets or sets the date year.
        /// </summary>
        /// <value>
        /// The date year.
        /// </value>
        public UInt16 DateYear
        {
            get { return dateYear; }
            set { dateYear = value; }
        }

        /// <summary>
        /// Gets or sets the date month.
        /// </summary>
        /// <value>
        /// The date month.
        /// </value>
        public byte DateMonth
        {
            get { return dateMonth; }
            set { dateMonth = value; }
        }

        /// <summary>
        /// Gets or sets the date day.
        /// </summary>
        /// <value>
        /// The date day.
        /// </value>
        public byte DateDay
        {
            get { return dateDay; }
            set { dateDay = value; }
        }

        //Time
        /// <summary>
        /// Gets or sets the time hour.
        /// </summary>
        /// <value>
        /// The time hour.
        /// </value>
        public byte TimeHour
        {
            get { return timeHour; }
            set { timeHour = value; }
        }

        /// <summary>
        /// Gets or sets the time minute.
        /// </summary>
        /// <value>
        /// The time minute.
        /// </value>
        public byte TimeMinute
        {
            get { return timeMinute; }
            set { timeMinute = value; }
        }

        /// <summary>
        /// Gets or sets the time second.
        /// </summary>
        /// <value>
        /// The time second.
        /// </value>
        public byte TimeSecond
        {
            get { return timeSecond; }
            set { timeSecond = value; }
        }

        //Process Cycles
        /// <summary>
        /// Gets or sets the process cycles.
        /// </summary>
        /// <value>
        /// The process cycles.
        /// </value>
        public UInt32 ProcessCycles
        {
            get { return processCycles; }
            set { processCycles = value; }
        }

        /// <summary>
        /// Gets the process scan.
        /// </summary>
        /// <value>
        /// The process scan.
        /// </value>
        public UInt32 ProcessScan
        {
            get
            {
                // The zero guard keeps the integer division from throwing DivideByZeroException,
                // and the scan reads 0 instead. The division truncates: 3 cycles gives 333333, and
                // any count above 1000000 gives 0.
                if(processCycles > 0)
                    return 1000000 / processCycles;
                else
                    return 0;
            }
        }

        //Temperature

        /// <summary>
        /// Gets or sets the device temperature.
        /// </summary>
        /// <value>
        /// The device temperature.
        /// </value>
        public float DeviceTemperature
        {
            get { return deviceTemperature; }
            set { deviceTemperature = value; }
        }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        public UInt32 SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }

        //DIP SWITCHES
        /// <summary>
        /// The d ip switches at startup
        /// </summary>
        /// <value>
        /// The d ip switches at startup.
        /// </value>
        public byte DIPSwitchesAtStartup
        {
            get
            {
                return dIPSwitchesAtStartup;
            }
            set
            {
                dIPSwitchesAtStartup = value;
            }
        }

        /// <summary>
        /// Gets or sets the d ip switches current.
        /// </summary>
        /// <value>
        /// The d ip switches current.
        /// </value>
        public byte DIPSwitchesCurrent
        {
            get
            {
                return dIPSwitchesCurrent;
            }
            set
            {
                dIPSwitchesCurrent = value;
            }
        }

        //1756 Backplane
        /// <summary>
        /// Gets or sets the logix module slot.
        /// </summary>
        /// <value>
        /// The logix module slot.
        /// </value>
        public byte LogixModuleSlot
        {
            get
            {
                return logixModuleSlot;
            }
            set
            {
                logixModuleSlot = value;
            }
        }

        //FIRMWARE REV
        /// <summary>
        /// Gets or sets the boot loader major rev.
        /// </summary>
        /// <value>
        /// The boot loader major rev.
        /// </value>
        public byte BootLoaderMajorRev
        {
            get { return bootLoaderMajorRev; }
            set { bootLoaderMajorRev = value; }
        }

        /// <summary>
        /// Gets or sets the boot loader minor rev.
        /// </summary>
        /// <value>
        /// The boot loader minor rev.
        /// </value>
        public byte BootLoaderMinorRev
        {
            get { return bootLoaderMinorRev; }
            set { bootLoaderMinorRev = value; }
        }

        /// <summary>
        /// Gets the bootloader revision string.
        /// </summary>
        /// <value>
        /// The bootloader revision string.
        /// </value>
        public string BootloaderRevisionString
        {
            get
            {
                // The minor number is padded to three digits, so major 2 with minor 5 reads
                // "2.005" and with minor 120 reads "2.120".
                return bootLoaderMajorRev.ToString() + "." + bootLoaderMinorRev.ToString().PadLeft(3, '0');
            }
        }

        /// <summary>
        /// Gets or sets the name of the bootloader firmware.
        /// </summary>
        /// <value>
        /// The name of the bootloader firmware.
        /// </value>
        public string BootloaderFirmwareName
        {
            get
            {
                return bootloaderFirmwareName;
            }
            set
            {
                bootloaderFirmwareName = value;
            }
        }

        /// <summary>
        /// Gets or sets the main exe major rev.
        /// </summary>
        /// <value>
        /// The main exe major rev.
        /// </value>
        public byte MainExeMajorRev
        {
            get { return mainExeMajorRev; }
            set { mainExeMajorRev = value; }
        }

        /// <summary>
        /// Gets or sets the main exe minor rev.
        /// </summary>
        /// <value>
        /// The main exe minor rev.
        /// </value>
        public byte MainExeMinorRev
        {
            get { return mainExeMinorRev; }
            set { mainExeMinorRev = value; }
        }

        /// <summary>
        /// Gets or sets the main exe micro rev.
        /// </summary>
        /// <value>
        /// The main exe micro rev.
        /// </value>
        public byte MainExeMicroRev
        {
            get { return mainExeMicroRev; }
            set { mainExeMicroRev = value; }
        }

        /// <summary>
        /// Gets the main exe revision string.
        /// </summary>
        /// <value>
        /// The main exe revision string.
        /// </value>
        public string MainExeRevisionString
        {
            get
            {
                // A zero micro revision is dropped from this short form, so 1, 12, 0 reads "1.012"
                // while 1, 12, 7 reads "1.012.007".
                if (mainExeMicroRev == 0)
                    return mainExeMajorRev.ToString() + "." + mainExeMinorRev.ToString().PadLeft(3, '0');
                else
                    return mainExeMajorRev.ToString() + "." + mainExeMinorRev.ToString().PadLeft(3, '0') +
                        "." + mainExeMicroRev.ToString().PadLeft(3, '0');
            }
        }

        /// <summary>
        /// Gets the main exe revision string unabridged.
        /// </summary>
        /// <value>
        /// The main exe revision string unabridged.
        /// </value>
        public string MainExeRevisionStringUnabridged
        {
            get
            {
                // This form always has three parts, even when micro is 0, for example "1.012.000".
                return mainExeMajorRev.ToString() + "." + mainExeMinorRev.ToString().PadLeft(3, '0') +
                        "." + mainExeMicroRev.ToString().PadLeft(3, '0');
            }
        }

        //CIP
        /// <summary>
        /// Gets or sets a value indicating whether [cip class1 owned].
        /// </summary>
        /// <value>
        /// <c>true</c> if [cip class1 owned]; otherwise, <c>false</c>.
        /// </value>
        public bool CIPClass1Owned
        {
            get
            {
                return cIPClass1Owned;
            }
            set
            {
                cIPClass1Owned = value;
            }
        }

        //SD Card
        /// <summary>
        /// Gets or sets a value indicating whether [SD card present].
        /// </summary>
        /// <value>
        /// <c>true</c> if [SD card present]; otherwise, <c>false</c>.
        /// </value>
        public bool SDCardPresent
        {
            get
            {
                return sDCardPresent;
            }
            set
            {
                sDCardPresent = value;
            }
        }
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="FSAObjectGeneralStatus"/> class.
        /// </summary>
        public FSAObjectGeneralStatus()
        {
            // Uptime
            uptime = 0;

            // Date
            dateYear = 0;
            dateMonth = 0;
            dateDay = 0;

            // Time
            timeHour = 0;
            timeMinute = 0;
            timeSecond = 0;

            // Process
            processCycles = 0;

            // Temperature
            deviceTemperature = 0;

            // Serial Number
            serialNumber = 0;

            // DIP Switches
            dIPSwitchesAtStartup = 0;
            dIPSwitchesCurrent = 0;

            //1756 Backplane
            logixModuleSlot = 0;

            // Firmware Revision
            bootLoaderMajorRev = 0;
            bootLoaderMinorRev = 0;
            bootloaderFirmwareName = "";
            mainExeMajorRev = 0;
            // mainExeMicroRev and sDCardPresent are not assigned here, so they start at the field
            // defaults of 0 and false.
            mainExeMinorRev = 0;

            //CIP
            cIPClass1Owned = false;

        }
        /// <summary>
        /// Decodes this instance.
        /// </summary>
        /// <returns></returns>
        public bool Decode()
        {
            // RawData must be assigned before Decode, because a null array throws here instead of
            // returning false. 64 bytes is exactly the fixed part of the layout, ending with the
            // CIP byte at offset 63, so every read up to there stays in range. On a short buffer
            // no field is changed and the previous values remain.
            if (rawData.Length < 64)
                return false;

            // Fields sit back to back with no padding: uptime 0-3, date 4-7, time 8-10, process
            // cycles 11-14, temperature 15-18, serial 19-22, DIP switches 23-24, slot 25,
            // bootloader revision 26-27, name 28-59, main revision 60-62, CIP flag 63. Inserting
            // or resizing a field shifts every later offset. BitConverter reads in the host byte
            // order, which is little-endian on x86 and x64 Windows, and it accepts the odd offsets
            // 11 and 15.
            int byteIndex = 0;

            // Uptime
            uptime = BitConverter.ToUInt32(rawData, byteIndex);
            byteIndex += 4;

            // Date
            dateYear = BitConverter.ToUInt16(rawData, byteIndex);
            byteIndex += 2;
            dateMonth = rawData[byteIndex];
            byteIndex += 1;
            dateDay = rawData[byteIndex];
            byteIndex += 1;

            // Time
            timeHour = rawData[byteIndex];
            byteIndex += 1;
            timeMinute = rawData[byteIndex];
            byteIndex += 1;
            timeSecond = rawData[byteIndex];
            byteIndex += 1;

            // Process
            processCycles = BitConverter.ToUInt32(rawData, byteIndex);
            byteIndex += 4;

            // Temperature
            deviceTemperature = BitConverter.ToSingle(rawData, byteIndex);
            byteIndex += 4;

            // Serial Number
            serialNumber = BitConverter.ToUInt32(rawData, byteIndex);
            byteIndex += 4;

            // Dip Switches @ start
            dIPSwitchesAtStartup = rawData[byteIndex];
            byteIndex += 1;

            // Dip Switches current
            dIPSwitchesCurrent = rawData[byteIndex];
            byteIndex += 1;

            // Module Backplane location
            logixModuleSlot = rawData[byteIndex];
            byteIndex += 1;

            // Firmware Revision
            bootLoaderMajorRev = rawData[byteIndex];
            byteIndex += 1;
            bootLoaderMinorRev = rawData[byteIndex];
            byteIndex += 1;

            // The name occupies a fixed 32-byte field, and the index advances by 32 whatever the
            // length of the text inside it.
            bootloaderFirmwareName = Utilities.ArrayHelper.StringFromArrayWithNoLength(rawData, byteIndex, 32);
            byteIndex += 32;

            mainExeMajorRev = rawData[byteIndex];
            byteIndex += 1;
            mainExeMinorRev = rawData[byteIndex];
            byteIndex += 1;
            mainExeMicroRev = rawData[byteIndex];
            byteIndex += 1;

            //CIP
            cIPClass1Owned = rawData[byteIndex] > 0;
            // byteIndex is 64 after this step, which is the end of the part the length check
            // guarantees.
            byteIndex += 1;
            // The SD card dword is optional and is read only when the buffer holds at least 68
            // bytes. With 64 to 67 bytes, sDCardPresent keeps the value it had before this call.
            if (rawData.Length >= byteIndex + 4)
            {
                // Only position 0 of this dword is tested, and its other bits are not decoded.
                UInt32 value = BitConverter.ToUInt32(rawData, byteIndex);
                byteIndex += 4;
                //SD Card Present
                sDCardPresent = Utilities.NumberHelper.CheckBitValue(value, 0); ;
            }

            // true only means the length check passed. No field is range-checked, so month, day,
            // hour and the rest can hold any byte value.
            return true;
        }
    }
}
