using System;

namespace PALinkObjects
{
    /// <summary>
    /// This class defines the host PCD PALinkPAStatistics object.
    /// </summary>
    public class PALinkObjectPAStatistics
    {
        // Raw data
        private byte[] rawData;

        /* This is a 32-bit counter that is incremented each time a block of statistics is decoded.
        The user can monitor this to ensure that the data is being refreshed. If the counter fails to
        increment, the data shown here does not represent current information. */
        private uint updateVersion;

        // Fieldbus voltage measured at the power conditioner voltage output (immediately before protection circuitry), in volts.
        private float fieldbusVoltageInternal;

        // Fieldbus voltage measured on the MAU power supply connector, in volts.
        private float fieldbusVoltagePort;

        // Main power supply voltage, in volts.
        private float powerConditionerVoltage;

        // Current measured at the power conditioner output, in Amperes.
        private float fieldbusCurrent;

        // Total number of times that the protection circuitry for the power conditioner has switched off the fieldbus.
        private uint portTripCounter;

        // Get Methods.
        public byte[] RawData { get => rawData; set => rawData = value; }

        public uint UpdateVersion { get => updateVersion; set => updateVersion = value; }

        public float FieldbusVoltageInternal { get => fieldbusVoltageInternal; set => fieldbusVoltageInternal = value; }

        public float FieldbusVoltagePort { get => fieldbusVoltagePort; set => fieldbusVoltagePort = value; }

        public float FieldbusCurrent { get => fieldbusCurrent; set => fieldbusCurrent = value; }

        public float PowerConditionerVoltage { get => powerConditionerVoltage; set => powerConditionerVoltage = value; }

        public uint PortTripCounter { get => portTripCounter; set => portTripCounter = value;}

        /// <summary>
        /// Default class constructor.
        /// </summary>
        public PALinkObjectPAStatistics()
        {
            // Initialize private members.
            this.updateVersion = 0;
            this.fieldbusVoltageInternal = 0;
            this.fieldbusVoltagePort = 0;
            this.powerConditionerVoltage = 0;
            this.fieldbusCurrent = 0;
            this.portTripCounter = 0;
        }

        /// <summary>
        /// Check the raw data and update the PALinkPAStatistics class
        /// instance accordingly.
        /// </summary>
        /// <returns>true if successful, false if not</returns>
        public bool Decode()
        {
            //Validate that the block holds at least 20 bytes.
            if (this.rawData.Length < 20)
            {
                // A short block leaves all values and updateVersion unchanged, so a caller
                // watching the counter sees no refresh.
                return false;
            }

            //Start the conversion.
            int offset = 0;
            // The wire order is not the declaration order. It runs power conditioner voltage at 0,
            // port voltage at 4, current at 8, trip counter at 12 and internal voltage at 16, for
            // 5 × 4 = 20 bytes.
            this.powerConditionerVoltage = BitConverter.ToSingle(rawData, offset);
            offset += 4;
            this.fieldbusVoltagePort = BitConverter.ToSingle(rawData, offset);
            offset += 4;
            this.fieldbusCurrent = BitConverter.ToSingle(rawData, offset);
            offset += 4;

            // The trip counter is an unsigned integer in the middle of the float values. Reading
            // it with ToSingle would misinterpret its bits.
            this.portTripCounter = BitConverter.ToUInt32(rawData, offset);
            offset += 4;
            this.fieldbusVoltageInternal = BitConverter.ToSingle(rawData, offset);
            offset += 4;

            // A new block of data was decoded.
            this.updateVersion++;

            return true;
        }
    }
}
