namespace LORBETO.CIP
{
    using System;

    /// <summary>
    /// The Identity Objec status See Vol 1 Chapter 5-2.3.2.
    /// </summary>
    public class IdentityObjectStatus
    {
        /// <summary>
        /// Enumation of extended device status.
        /// </summary>
        public enum IdentityExtendedDeviceStatus : byte
        {
            /// <summary>
            /// Self Testing.
            /// </summary>
            SelfTesting = 0x00,

            /// <summary>
            /// Firmware Updating.
            /// </summary>
            FirmwareUpdating = 0x01,

            /// <summary>
            /// I/O Connection Fault.
            /// </summary>
            IOConnectionFault = 0x02,

            /// <summary>
            /// No I/O Connections.
            /// </summary>
            NoIOConnections = 0x03,

            /// <summary>
            /// Non-Volatile Configuration Bad.
            /// </summary>
            BadNonVolatileConfig = 0x04,

            /// <summary>
            /// Major Fault-Either Bit 10 Or Bit 11 is true (1).
            /// </summary>
            MajorFault = 0x05,

            /// <summary>
            /// At Least One I/O Connection in Run Mode.
            /// </summary>
            RunWithAtLeastOneIO = 0x06,

            /// <summary>
            /// At Least on I/O Connection Established, All in Idle Mode.
            /// </summary>
            IdleWithAtLeastOneIO = 0x07,

            /// <summary>
            /// Added based on design document.
            /// </summary>
            Invalid = 0x08,
        }

        /// <summary>
        /// Initializes a new instance of the IdentityObjectStatus class.
        /// </summary>
        public IdentityObjectStatus()
        {
            // Initialize all to false, normal state.
            StatusValue = 0;
            Owned = false;
            Configured = false;
            // Invalid (8) is the starting value, so an instance read before Decode or set by hand
            // reports no real extended state.
            ExtendedStatus = IdentityExtendedDeviceStatus.Invalid;
            MinorRecoverableFault = false;
            MinorUnRecoverableFault = false;
            MajorRecoverableFault = false;
            MajorUnRecoverableFault = false;
        }

        /// <summary>
        /// Gets or sets the status value. The 16-bits of status.
        /// </summary>
        /// <value>16 bit status.</value>
        public ushort StatusValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the device is owned. This gets the Identity Object Status bit for Owned.
        /// True=Owned.
        /// </summary>
        /// <value>Flag if the device owner exists.</value>
        public bool Owned { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this device has an application program configured. This gets the Identity Object Status bit for Configured.
        /// True = Application Configured.
        /// </summary>
        /// <value>Flag if the device has an applcation program configured through a Downloaded program or when the Get Attribute -> Configuration Consistency Value is non zero.</value>
        public bool Configured { get; set; }

        /// <summary>
        /// Gets or sets the Extended device status This gets the extended device status of the device, taken from bits 4 to 7 of the status value.
        /// </summary>
        /// <seealso cref="Decode()"/>
        /// <value>
        /// The device reported status, Vol 1 Chapter 5-2.3.2, page 2.
        /// </value>
        public IdentityExtendedDeviceStatus ExtendedStatus { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a recoverable fault exists. This gets the status of the Minor Recoverable Fault bit.
        /// </summary>
        /// <value>Flag if a recoverable device fault exists.</value>
        public bool MinorRecoverableFault { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a unrecoverable fault exists. This gets the status of the Minor UnRecoverable Fault bit.
        /// </summary>
        /// <value>Flag if a unrecoverable device fault exists.</value>
        public bool MinorUnRecoverableFault { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a major recoverable fault exists. This gets the status of the Major Recoverable Fault bit.
        /// </summary>
        /// <value>Flag if a major recoverable device fault exists.</value>
        public bool MajorRecoverableFault { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a major unrecoverable fault exists. This gets the status of the Major UnRecoverable Fault bit.
        /// </summary>
        /// <value>Flag if device has unrecoverable fault.</value>
        public bool MajorUnRecoverableFault { get; set; }

        /// <summary>
        /// Encodes this instance.
        /// </summary>
        public void Encode()
        {
            // Start from zero so StatusValue is rebuilt only from the flags below; any bit not
            // mapped here (1, 3, 12 to 15) is cleared by Encode.
            ushort sValue = 0;

            if (Owned)
            {
                sValue |= (ushort)(1 << 0);
            }

            if (Configured)
            {
                sValue |= (ushort)(1 << 2);
            }

            // The extended status fills bits 4 to 7; only the low nibble is kept, so Invalid (8)
            // encodes as 0x0080. Example: MajorFault (5) gives 0x0050.
            sValue |= (ushort)((((byte)ExtendedStatus) & 0x0F) << 4);

            if (MinorRecoverableFault)
            {
                sValue |= (ushort)(1 << 8);
            }

            if (MinorUnRecoverableFault)
            {
                sValue |= (ushort)(1 << 9);
            }

            if (MajorRecoverableFault)
            {
                // Bits 10 and 11 are the two major fault bits; the MajorFault extended state is
                // described as either of these being set, but Encode does not keep the two in
                // step.
                sValue |= (ushort)(1 << 10);
            }

            if (MajorUnRecoverableFault)
            {
                sValue |= (ushort)(1 << 11);
            }

            // StatusValue is only replaced here, so flags changed after Encode are not seen until
            // Encode runs again.
            StatusValue = sValue;
        }

        /// <summary>
        /// Decodes this instance.
        /// </summary>
        /// <returns>True if the received status data value was successfully decoded.</returns>
        public bool Decode()
        {
            // Each flag is read from the same bit Encode writes, so Encode followed by Decode
            // returns the same flags.
            Owned = (StatusValue & 0x0001) > 0;
            Configured =(StatusValue & 0x0004) > 0;
            // Dividing by 0x10 shifts bits 4 to 7 down, giving 0 to 15. Example: 0x0065 gives 6,
            // RunWithAtLeastOneIO. Values 9 to 15 have no named member but are still cast.
            ExtendedStatus = (IdentityExtendedDeviceStatus)((StatusValue & 0x00F0) / 0x0010);
            MinorRecoverableFault = (StatusValue & 0x0100) > 0;
            MinorUnRecoverableFault = (StatusValue & 0x0200) > 0;
            MajorRecoverableFault = (StatusValue & 0x0400) > 0;
            MajorUnRecoverableFault = (StatusValue & 0x0800) > 0;
            // Every 16-bit value is accepted, so this always returns true.
            return true;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            string tempStatus = string.Empty;
            string fSep = "\r\n\t";
            // Each line starts with a newline and tab and ends with a newline, so entries are
            // separated by a blank line; the last entry has no trailing newline.
            tempStatus += fSep + "Extended Device State: " + ExtendedStatus.ToString() + "\r\n";
            tempStatus += fSep + "Owned: " + Owned.ToString() + "\r\n";
            tempStatus += fSep + "Configured: " + Configured.ToString() + "\r\n";
            tempStatus += fSep + "Minor Recoverable Fault: " + MinorRecoverableFault.ToString() + "\r\n";
            tempStatus += fSep + "Minor UnRecoverable Fault: " + MinorUnRecoverableFault.ToString() + "\r\n";
            tempStatus += fSep + "Major Recoverable Fault: " + MajorRecoverableFault.ToString() + "\r\n";
            tempStatus += fSep + "Major UnRecoverable Fault: " + MajorUnRecoverableFault.ToString();
            return tempStatus;
        }
    }
}
