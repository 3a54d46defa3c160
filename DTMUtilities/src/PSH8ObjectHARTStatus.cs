/*
 * Interprets the two HART status bytes that follow a response's status and length bytes. Decode
 * reads the first byte either as a set of communication-error flags or as a single command-error
 * code, which GetCommandError turns into text. It reads device-status flags from the second byte.
 * ErrorString then gives one message, preferring the most specific communication flag and falling
 * back to commandError. Decode must run after RawData is set; until then every flag is false and
 * commandError is empty.
 */
using Utilities;

namespace DTMUtilities
{
    public class PSH8ObjectHARTStatus
    {
        private byte[] rawData;

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }
        private bool parityError;

        /// <summary>
        /// Backed by timeOut, declared further down, which Decode sets from bit 0 of the first byte
        /// only when bit 7 is also set.
        /// </summary>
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

        /// <summary>
        /// Holds either the text from GetCommandError or, for a communication error, "Time Out" or
        /// "Communication Error"; it starts as an empty string.
        /// </summary>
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

        private bool timeOut;

        /// <summary>
        /// When the first byte flagged a communication error, the first true flag in this order
        /// wins, so a byte with bits 7, 6 and 0 set reads "Parity error", not "Time out". If bit 7
        /// was set but none of these flags were, or there was no communication error, the
        /// commandError text is returned.
        /// </summary>
        public string ErrorString
        {
            get
            {
                if (isCommunicationError)
                {
                    if (parityError)
                        return "Parity error";
                    else if (overrunError)
                        return "Overrun error";
                    else if (framingError)
                        return "Framing error";
                    else if (checksumError)
                        return "Checksum error";
                    else if (rxBufferOverflow)
                        return "Receive buffer overflow";
                    else if (timeOut)
                        return "Time out";
                }
                return commandError;
            }
        }

        /// <summary>
        /// Decode sets this from bit 7 of the first byte, and it decides whether ErrorString checks
        /// the individual flags or returns commandError directly.
        /// </summary>
        private bool isCommunicationError;

        public PSH8ObjectHARTStatus()
        {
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
        /// Reads only the first two bytes and ignores any extra. Returns false just when fewer than
        /// two are given, and a null RawData throws. Every flag is rewritten on each call, so one
        /// object can be decoded again with new bytes.
        /// </summary>
        public bool Decode()
        {
            if (rawData.Length < 2)
                return false;
            int index = 0;
            byte statusByte0 = rawData[index]; index++ ;
            byte statusByte1 = rawData[index]; index++;
            // With bit 7 set, the first byte is read as a bit field of communication errors; bit 2
            // is not read here.
            if (NumberHelper.CheckBitValue(statusByte0,7))
            {
                isCommunicationError = true;
                parityError = NumberHelper.CheckBitValue(statusByte0, 6);
                overrunError = NumberHelper.CheckBitValue(statusByte0, 5);
                framingError = NumberHelper.CheckBitValue(statusByte0, 4);
                checksumError = NumberHelper.CheckBitValue(statusByte0, 3);
                rxBufferOverflow = NumberHelper.CheckBitValue(statusByte0, 1);
                timeOut = NumberHelper.CheckBitValue(statusByte0, 0);
                // The timeout flag gets its own commandError text; any other combination of flags,
                // including none beyond bit 7, gets the generic text.
                if (timeOut)
                    commandError = "Time Out";
                else
                    commandError = "Communication Error";
            }
            else
            {
                // Without bit 7 the whole byte is a command code, so the communication flags are
                // cleared to keep an earlier decode from leaking into ErrorString.
                isCommunicationError = false;
                parityError = false;
                overrunError = false;
                framingError = false;
                checksumError = false;
                rxBufferOverflow = false;
                timeOut = false;
                commandError = GetCommandError(statusByte0);
            }
            // The second byte is decoded the same way whichever branch ran above; bit 4 is not
            // read.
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
        /// Maps the command-error code to text. This branch only runs with bit 7 clear, so the code
        /// is 0 to 127. Codes 0-14, 16, 32 and 64 have text, with 1 and 10 both "Undefined"; 15 or
        /// any other value gives "Unknown".
        /// </summary>
        private string GetCommandError(byte code)
        {
            switch (code)
            {
                case 0:
                    return "No command specific errors";
                case 1:
                    return "Undefined";
                case 2:
                    return "Invalid selection (Parity error detected by PSH-8)";
                case 3:
                    return "Passed parameter too large";
                case 4:
                    return "Passed parameter too small";
                case 5:
                    return "Incorrect byte count";
                case 6:
                    return "Application not in application confirmation mode";
                case 7:
                    return "Not in the required multi-sensor configuration";
                case 8:
                    return "Update failure (The HART application specification was not updated in the requested scanner configuration)";
                case 9:
                    return "Update in progress";
                case 10:
                    return "Undefined";
                case 11:
                    return "IPC Addr in pass-thru record is bad";
                case 12:
                    return "Device descrptor reset failed";
                case 13:
                    return "Secondary Port in use (PSHSCAN is using the secondary port)";
                case 14:
                    return "Uninterrupted Analog is running";
                case 16:
                    return "No response bytes present";
                case 32:
                    return "Could not find specified database";
                case 64:
                    return "Database access lock set by someone else";
                default:
                    return "Unknown";
            }
        }
    }
}
