/*
 * Decodes the two-byte HART response status into separate flags and a command-error text. The
 * caller sets RawData and then calls Decode. Byte 0 is read either as a communication-error bit
 * field or as a whole command-response code, chosen by its bit 7. Byte 1 is always read as
 * device-status bits. The constructor clears every flag, so the properties read false and an empty
 * error text until a Decode succeeds.
 */
using System;

namespace DTMBase.HARTObjects
{
    public class HartPointObjectDeviceHartStatus
    {
        private byte[] rawData;

        private bool parityError;
        private bool overrunError;
        private bool framingError;
        private bool checksumError;
        private bool rxBufferOverflow;
        /// <summary>
        /// Holds either "Time-Out"/"Framing Error" from the communication-error branch or a
        /// GetCommandError text. It starts as an empty string until Decode runs.
        /// </summary>
        private string commandError;

        private bool deviceMalfunction;
        private bool configChanged;
        private bool coldStart;
        private bool outputCurrentFixed;
        private bool analogOutputSaturated;
        private bool variableOutOfLimits;
        private bool pVOutOfLimits;
        private bool timeOut;

        #region Properties

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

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

        public bool OverrunError
        {
            get { return overrunError; }
            set { overrunError = value; }
        }

        public bool FramingError
        {
            get { return framingError; }
            set { framingError = value; }
        }

        public bool ChecksumError
        {
            get { return checksumError; }
            set { checksumError = value; }
        }

        public bool RxBufferOverflow
        {
            get { return rxBufferOverflow; }
            set { rxBufferOverflow = value; }
        }

        public string CommandError
        {
            get { return commandError; }
            set { commandError = value; }
        }

        public bool DeviceMalfunction
        {
            get { return deviceMalfunction; }
            set { deviceMalfunction = value; }
        }

        public bool ConfigChanged
        {
            get { return configChanged; }
            set { configChanged = value; }
        }

        public bool ColdStart
        {
            get { return coldStart; }
            set { coldStart = value; }
        }

        public bool OutputCurrentFixed
        {
            get { return outputCurrentFixed; }
            set { outputCurrentFixed = value; }
        }

        public bool AnalogOutputSaturated
        {
            get { return analogOutputSaturated; }
            set { analogOutputSaturated = value; }
        }

        public bool VariableOutOfLimits
        {
            get { return variableOutOfLimits; }
            set { variableOutOfLimits = value; }
        }

        public bool PVOutOfLimits
        {
            get { return pVOutOfLimits; }
            set { pVOutOfLimits = value; }
        }

        #endregion

        #region Default Constructor

        public HartPointObjectDeviceHartStatus()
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
        }

        #endregion

        #region General Methods

        /// <summary>
        /// Reads only rawData[0] and rawData[1]; any extra bytes are ignored. RawData must have
        /// been set first, because a null array throws on the length check.
        /// </summary>
        public bool Decode()
        {
            // Returns false with every field left as it was, so a short buffer never overwrites
            // earlier decoded values.
            if (rawData.Length < 2)
            {
                return false;
            }

            byte rawStatus0 = rawData[0];
          

            byte rawStatus1 = rawData[1];


            // With bit 7 of byte 0 set, the byte is read as communication-error flags and is not
            // passed to GetCommandError.
            if (Utilities.NumberHelper.CheckBitValue(rawStatus0, 7) == true)
            {
                parityError = Utilities.NumberHelper.CheckBitValue(rawStatus0, 6);
                overrunError = Utilities.NumberHelper.CheckBitValue(rawStatus0, 5);
                framingError = Utilities.NumberHelper.CheckBitValue(rawStatus0, 4);
                checksumError = Utilities.NumberHelper.CheckBitValue(rawStatus0, 3);
                // Bit 2 of byte 0 is not read in this branch.
                rxBufferOverflow = Utilities.NumberHelper.CheckBitValue(rawStatus0, 1);
                timeOut = Utilities.NumberHelper.CheckBitValue(rawStatus0, 0);

                // The text depends only on bit 0. For example, a byte with bits 7 and 4 set gives
                // framingError true and "Framing Error". A byte with bits 7, 1 and 0 set gives
                // rxBufferOverflow and timeOut true, and the text "Time-Out".
                if (timeOut == true)
                {
                    commandError = "Time-Out";
                }
                else
                {
                    commandError = "Framing Error";
                }
            }
            else
            {
                // Clearing the communication flags here keeps a flag from a previous Decode from
                // surviving into a response whose byte 0 is a command code.
                parityError = false;
                overrunError = false;
                framingError = false;
                checksumError = false;
                rxBufferOverflow = false;
                timeOut = false;
                commandError = GetCommandError(rawStatus0);
            }

            // Byte 1 is decoded the same way in both branches. Bit 4 is not read.
            deviceMalfunction = Utilities.NumberHelper.CheckBitValue(rawStatus1, 7);
            configChanged = Utilities.NumberHelper.CheckBitValue(rawStatus1, 6);
            coldStart = Utilities.NumberHelper.CheckBitValue(rawStatus1, 5);
            outputCurrentFixed = Utilities.NumberHelper.CheckBitValue(rawStatus1, 3);
            analogOutputSaturated = Utilities.NumberHelper.CheckBitValue(rawStatus1, 2);
            variableOutOfLimits = Utilities.NumberHelper.CheckBitValue(rawStatus1, 1);
            pVOutOfLimits = Utilities.NumberHelper.CheckBitValue(rawStatus1, 0);

            return true;
        }


        /// <summary>
        /// Matches the whole byte against exact values, so it does not split the byte into bit
        /// flags. For example, 5 gives "Wrong message length", and 15 or 17 gives "Indeterminate".
        /// </summary>
        private string GetCommandError(byte code)
        {
         
            switch (code)
            {
                case 0:
                    return "No command-specific errors";

                case 1:
                    return "Undefined";

                case 2:
                    return "Invalid Selection";

                case 3:
                    return "Parameter too large";

                case 4:
                    return "Parameter too small";

                case 5:
                    return "Wrong message length";

                case 6:
                    return "Invalid command for current mode";

                case 7:
                    return "Command not implemented";

                case 8:
                    return "Busy";

                case 9:
                    return "Transmitter-specific command error";

                case 10:
                    return "Set to nearest possible value";

                case 11:
                    return "Function not implemented";

                case 12:
                    return "Badly-formatted Unit Code(s)";

                case 13:
                    return "Unknown Unit Code";

                case 14:
                    return "Lower Range Value too high";

                case 16:
                    return "Incorrect Range Values - too high";

                // Only the exact value 32 gives this text; 33 falls through to "Indeterminate".
                case 32:
                    return "DEVICE BUSY";

                case 64:
                    return "Command not allowed in current operational mode";

                // Covers every code with no case above, including 15, 17–31, 33–63 and 65–127.
                default:
                    return "Indeterminate";
            }
        }

        #endregion
    }
}
