/*
 * Decodes the two-byte HART status into flags and a readable message. Decode uses bit 7 of the
 * first byte to choose between two meanings. When it is set, the other bits of that byte are
 * communication-error flags; when it is clear, the whole byte is a command response code that
 * GetCommandError turns into a localized resource string. The second byte always yields the
 * field-device status flags, and ErrorString reports the first communication-error flag that is
 * set, or the command error text otherwise.
 */
using DTMBase.Properties;
using Utilities;

namespace DTMBase.HART8ChObjects
{
    public class PSH8ObjectHARTStatus
    {
        /// <summary>
        /// Must hold at least two bytes before Decode; the constructor leaves it null.
        /// </summary>
        private byte[] rawData;

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        private bool parityError;
        
        private bool timeOut;

        public bool TimeOut
        {
            get { return timeOut; }
            set { timeOut = value; }
        }

        public bool ParityError
        {
            get { return parityError; }
            set { parityError = value; }
        }
        
        private bool overrunError;

        public bool OverrunError
        {
            get { return overrunError; }
            set { overrunError = value; }
        }
        
        private bool framingError;

        public bool FramingError
        {
            get { return framingError; }
            set { framingError = value; }
        }
        
        private bool checksumError;

        public bool ChecksumError
        {
            get { return checksumError; }
            set { checksumError = value; }
        }
        
        private bool rxBufferOverflow;

        public bool RxBufferOverflow
        {
            get { return rxBufferOverflow; }
            set { rxBufferOverflow = value; }
        }
        
        private string commandError;

        public string CommandError
        {
            get { return commandError; }
            set { commandError = value; }
        }

        private bool deviceMalfunction;
        
        public bool DeviceMalfunction
        {
            get { return deviceMalfunction; }
            set { deviceMalfunction = value; }
        }
        
        private bool configChanged;

        public bool ConfigChanged
        {
            get { return configChanged; }
            set { configChanged = value; }
        }
        
        private bool coldStart;

        public bool ColdStart
        {
            get { return coldStart; }
            set { coldStart = value; }
        }
        
        private bool outputCurrentFixed;

        public bool OutputCurrentFixed
        {
            get { return outputCurrentFixed; }
            set { outputCurrentFixed = value; }
        }
        
        private bool analogOutputSaturated;

        public bool AnalogOutputSaturated
        {
            get { return analogOutputSaturated; }
            set { analogOutputSaturated = value; }
        }
        
        private bool variableOutOfLimits;

        public bool VariableOutOfLimits
        {
            get { return variableOutOfLimits; }
            set { variableOutOfLimits = value; }
        }
        
        private bool pVOutOfLimits;

        public bool PVOutOfLimits
        {
            get { return pVOutOfLimits; }
            set { pVOutOfLimits = value; }
        }

        /// <summary>
        /// Checks the flags in a fixed priority, so when several are set only the first is
        /// reported. For example, a first status byte of 0x88 sets bits 7 and 3 and returns the
        /// checksum-error text. With bit 7 set but none of these flags, as in 0x80, it falls
        /// through to commandError.
        /// </summary>
        public string ErrorString
        {
            get
            {
                if (isCommunicationError)
                {
                    if (parityError)
                    {
                        // The strings come from the project's resource accessor, so the wording
                        // can change without touching this logic.
                        return Resources.DeviceCommonStatusParityError;
                    }
                    if (overrunError)
                    {
                        return Resources.DeviceCommonStatusOverrunError;
                    }
                    if (framingError)
                    {
                        return Resources.DeviceCommonStatusFramingError;
                    }
                    if (checksumError)
                    {
                        return Resources.DeviceCommonStatusChecksumError;
                    }
                    if (rxBufferOverflow)
                    {
                        return Resources.DeviceCommonStatusRxBufferOverflow;
                    }
                    if (timeOut)
                    {
                        return Resources.DeviceCommonStatusTimeOut;
                    }
                }
                // Before any Decode, this is the empty string set by the constructor.
                return commandError;
            }
        }

        /// <summary>
        /// Set only by Decode from bit 7 of the first status byte. It decides whether ErrorString
        /// looks at the individual communication flags.
        /// </summary>
        private bool isCommunicationError;
        
        /// <summary>
        /// Constructor prepares empty structure.
        /// </summary>
        public PSH8ObjectHARTStatus()
        {
            // The defaults describe a device with no errors, so ErrorString returns the empty
            // command error until Decode runs.
            parityError = false;
            overrunError = false;
            framingError = false;
            checksumError = false;
            rxBufferOverflow = false;
            commandError = "";
            deviceMalfunction = false;
            configChanged = false;
            coldStart = false;
            outputCurrentFixed = false;
            analogOutputSaturated = false;
            variableOutOfLimits = false;
            pVOutOfLimits = false;
            timeOut = false;
            isCommunicationError = false;
        }

        /// <summary>
        /// Decodes the information in the raw byte array.
        /// </summary>
        public bool Decode()
        {
            // Only the first two bytes are read. A shorter array returns false and leaves all
            // flags as they were.
            if (rawData.Length < 2)
            {
                return false;
            }

            byte statusByte0 = rawData[0];
            byte statusByte1 = rawData[1];

            // test highest bit - 1 decides if communication error or status info
            if (NumberHelper.CheckBitValue(statusByte0, 7))
            {
                isCommunicationError = true;
                // Bits 6 to 3, 1 and 0 map to the six flags; bit 2 is not read.
                parityError = NumberHelper.CheckBitValue(statusByte0, 6);
                overrunError = NumberHelper.CheckBitValue(statusByte0, 5);
                framingError = NumberHelper.CheckBitValue(statusByte0, 4);
                checksumError = NumberHelper.CheckBitValue(statusByte0, 3);
                rxBufferOverflow = NumberHelper.CheckBitValue(statusByte0, 1);
                timeOut = NumberHelper.CheckBitValue(statusByte0, 0);
                // The command error text records only whether a timeout occurred. The other flags
                // are reported through ErrorString instead.
                if (timeOut)
                {
                    commandError = Resources.DeviceCommandStatusTimeOut;
                }
                else
                {
                    commandError = Resources.DeviceCommandStatusErrBitHasMeaning;
                }
            }
            else
            {
                // Every communication flag is cleared so values from an earlier Decode on the same
                // object cannot carry over into ErrorString.
                isCommunicationError = false;
                parityError = false;
                overrunError = false;
                framingError = false;
                checksumError = false;
                rxBufferOverflow = false;
                timeOut = false;
                // Since bit 7 is clear here, the code passed on lies between 0x00 and 0x7F.
                commandError = GetCommandError(statusByte0);
            }

            // Decoded in both branches; bit 4 of the second byte is not read.
            deviceMalfunction = NumberHelper.CheckBitValue(statusByte1, 7);
            configChanged = NumberHelper.CheckBitValue(statusByte1, 6);
            coldStart = NumberHelper.CheckBitValue(statusByte1, 5);
            outputCurrentFixed = NumberHelper.CheckBitValue(statusByte1, 3);
            analogOutputSaturated = NumberHelper.CheckBitValue(statusByte1, 2);
            variableOutOfLimits = NumberHelper.CheckBitValue(statusByte1, 1);
            pVOutOfLimits = NumberHelper.CheckBitValue(statusByte1, 0);
            return true;
        }

        /// <summary>
        /// Maps a response code to its localized message. Only 0x00 to 0x0E and the single values
        /// 0x10, 0x20 and 0x40 have their own text.
        /// </summary>
        private string GetCommandError(byte code)
        {
            switch (code)
            {
                case 0x00:
                    return Resources.DeviceCommandErrorNoCommandErrors;
                case 0x01:
                    return Resources.DeviceCommandErrorVeryEarlyResponse;
                case 0x02:
                    return Resources.DeviceCommandErrorCommandSpecificError;
                case 0x03:
                    return Resources.DeviceCommandErrorInWriteProtectMode;
                case 0x04:
                    return Resources.DeviceCommandErrorUpdateFailure;
                case 0x05:
                    return Resources.DeviceCommandErrorFieldDeviceBusy;
                case 0x06:
                    return Resources.DeviceCommandErrorDeviceSpecificCommandErrors;
                case 0x07:
                    return Resources.DeviceCommandErrorGenericDataAccessError;
                case 0x08:
                    return Resources.DeviceCommandErrorInvalidParameter;
                case 0x09:
                    return Resources.DeviceCommandErrorParameterTooLarge;
                case 0x0A:
                    return Resources.DeviceCommandErrorParameterTooSmall;
                case 0x0B:
                    return Resources.DeviceCommandErrorMissingParameters;
                case 0x0C:
                    return Resources.DeviceCommandErrorUndefined;
                case 0x0D:
                    return Resources.DeviceCommandErrorConfigurationChangeError;
                case 0x0E:
                    return Resources.DeviceCommandErrorError;
                // The cases jump past 0x0F, so 0x0F, 0x11 and combinations such as 0x30 fall to
                // the default case.
                case 0x10:
                    return Resources.DeviceCommandErrorAccessRestricted;
                case 0x20:
                    return Resources.DeviceCommandErrorInvalidStatusSimulateModeActive;
                case 0x40:
                    return Resources.DeviceCommandErrorAnalogCurrentLoopFixed;
                // Reached for every unlisted value, for example 0x0F or 0x7F.
                default:
                    return Resources.DeviceCommandErrorUndefinedError;
            }
        }

    }
}
