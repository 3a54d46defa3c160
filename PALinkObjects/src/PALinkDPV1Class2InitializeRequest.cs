using System;
using Utilities;

namespace PALinkObjects
{
    // Implements a PA-Link DPV1 Initialize request
    // 
    // Request the intialization of a DPV1 Class 2 communications connection with a slave from the PA-Link master.
    //
    // References:
    // PA-Link System Dynamic-Link Library Manual, D191726EN-A, April 2005, p.303
    public class PALinkDPV1Class2InitializeRequest
    {
        private byte[] rawData;
        private uint timeout;
        private byte slaveAddress;
        private ushort sendTimeout;
        private ushort featuresSupported;
        private ushort profileFeaturesSupported;
        private ushort profileIdentNumber;
        private byte sourceType;
        private byte sourceAddressLength;
        private byte destinationType;
        private byte destinationAddressLength;
        private byte sourceAPI;
        private byte sourceSCL;
        private byte[] sourceNetAddress;
        private byte[] sourceMACAddress;
        private byte destinationAPI;
        private byte destinationSCL;
        private byte[] destinationNetAddress;
        private byte[] destinationMACAddress;

        // The raw byte array that builds this Message
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public uint Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        public byte SlaveAddress
        {
            get { return slaveAddress; }
            set { slaveAddress = value; }
        }

        public ushort SendTimeout
        {
            get { return sendTimeout; }
            set { sendTimeout = value; }
        }

        public ushort FeaturesSupported
        {
            get { return featuresSupported; }
            set { featuresSupported = value; }
        }

        public bool FeaturesSupported_DPV1_RW
        {
            // Only 1 bit in FeaturesSupported is used as of this time, so we will
            // expose its boolean value as a property.
            get
            {
                return NumberHelper.CheckBitValue(featuresSupported, 0);
            }
            set
            {
                featuresSupported = (ushort)(value ? 1 : 0);
            }
        }
        
        public ushort ProfileFeaturesSupported
        {
            get { return profileFeaturesSupported; }
            set { profileFeaturesSupported = value; }
        }

        public ushort ProfileIdentNumber
        {
            get { return profileIdentNumber; }
            set { profileIdentNumber = value; }
        }

        public byte SourceType
        {
            // 0 is a physical device (Profibus DP), while 1 is a virtual device (MAC-Address)
            get { return sourceType; }
            set { sourceType = value; }
        }

        public byte SourceAddressLength
        {
            get { return sourceAddressLength; }
            set { sourceAddressLength = value; }
        }

        public byte DestinationType
        {
            // 0 is a physical device (Profibus DP), while 1 is a virtual device (MAC-Address)
            get { return destinationType; }
            set { destinationType = value; }
        }

        public byte DestinationAddressLength
        {
            get { return destinationAddressLength; }
            set { destinationAddressLength = value; }
        }

        public byte SourceAPI
        {
            // Access Point of S2 Partner
            get { return sourceAPI; }
            set { sourceAPI = value; }
        }

        public byte SourceSCL
        {
            // Service Access Point of S2 Partner
            get { return sourceSCL; }
            set { sourceSCL = value; }
        }

        public byte[] SourceNetAddress
        {
            get { return sourceNetAddress; }
            set { sourceNetAddress = value; }
        }

        public byte[] SourceMACAddress
        {
            get { return sourceMACAddress; }
            set { sourceMACAddress = value; }
        }

        public byte DestinationAPI
        {
            // Access Point of S2 Partner
            get { return destinationAPI; }
            set { destinationAPI = value; }
        }

        public byte DestinationSCL
        {
            // Service Access Point of S2 Partner
            get { return destinationSCL; }
            set { destinationSCL = value; }
        }

        public byte[] DestinationNetAddress
        {
            get { return destinationNetAddress; }
            set { destinationNetAddress = value; }
        }

        public byte[] DestinationMACAddress
        {
            get { return destinationMACAddress; }
            set { destinationMACAddress = value; }
        }

        public PALinkDPV1Class2InitializeRequest()
        {
            // Initialize all of the variables with safe values
            timeout = 0; // Zero means infinite
            slaveAddress = 0;
            sendTimeout = 0;
            featuresSupported = 0;
            profileFeaturesSupported = 0;
            profileIdentNumber = 0;
            sourceType = 0;
            sourceAddressLength = 0;
            destinationType = 0;
            destinationAddressLength = 0;
            sourceAPI = 0;
            sourceSCL = 0;
            // Sized for the fixed 6-byte network address that Encode copies when the type is 1.
            sourceNetAddress = new byte[6];
            // An empty MAC address gives an address length of 8 when the type is 1.
            sourceMACAddress = new byte[0];
            destinationAPI = 0;
            destinationSCL = 0;
            destinationNetAddress = new byte[6];
            destinationMACAddress = new byte[0];
        }

        // Encodes the class into the rawData byte array
        public void Encode()
        {
            int index = 0;

            // Calculate the lengths before we start
            sourceAddressLength = (byte) (sourceType == 0 ? 2 : 8 + sourceMACAddress.Length);
            destinationAddressLength = (byte) (destinationType == 0 ? 2 : 8 + destinationMACAddress.Length);

            // The length fields are recomputed above, so values set through their properties are
            // overwritten here.
            rawData = new byte[20 + sourceAddressLength + destinationAddressLength];

            // Timeout
            Buffer.BlockCopy(BitConverter.GetBytes(timeout), 0, rawData, index, 4);
            index += 4;

            // Slave Address
            rawData[index] = slaveAddress;
            index += 1;

            // The next 3 bytes are left as zero
            index += 3;

            // Send Timeout
            // This value is expected to be big-endian
            ArrayHelper.BlockCopyReverse(BitConverter.GetBytes(sendTimeout), 0, ref rawData, index, 2);
            index += 2;

            // Features Supported
            // The value will arrive in big-endian and needs to be re-encoded into little-endian
            Buffer.BlockCopy(BitConverter.GetBytes(featuresSupported), 0, rawData, index, 2);
            index += 2;

            // Profile Features Supported
            // The value will arrive in big-endian and needs to be re-encoded into little-endian
            Buffer.BlockCopy(BitConverter.GetBytes(profileFeaturesSupported), 0, rawData, index, 2);
            index += 2;

            // Profile Ident Number
            // The value will arrive in big-endian and needs to be re-encoded into little-endian
            Buffer.BlockCopy(BitConverter.GetBytes(profileIdentNumber), 0, rawData, index, 2);
            index += 2;

            // Source Type
            rawData[index] = sourceType;
            index += 1;

            // Source Address Length
            rawData[index] = sourceAddressLength;
            index += 1;

            // Destination Type
            rawData[index] = destinationType;
            index += 1;

            // Destination Address Length
            rawData[index] = destinationAddressLength;
            index += 1;

            // Source API
            rawData[index] = sourceAPI;
            index += 1;

            // Source SCL
            rawData[index] = sourceSCL;
            index += 1;

            // When the type is 0, only the API and SCL bytes are written for this side, which
            // matches the address length of 2.
            if (sourceType == 1)
            {
                // Write the Source Network Address
                Buffer.BlockCopy(sourceNetAddress, 0, rawData, index, 6);
                index += 6;

                // Write the Source MAC Address
                Buffer.BlockCopy(sourceMACAddress, 0, rawData, index, sourceMACAddress.Length);
                index += sourceMACAddress.Length;
            }

            rawData[index] = destinationAPI;
            index += 1;

            rawData[index] = destinationSCL;
            index += 1;

            if (destinationType == 1)
            {
                // Write the Destination Network Address
                Buffer.BlockCopy(destinationNetAddress, 0, rawData, index, 6);
                // After this, index equals rawData.Length when the type is 0 or 1.
                index += 6;

                // Write the Destination MAC Address
                Buffer.BlockCopy(destinationMACAddress, 0, rawData, index, destinationMACAddress.Length);
                index += destinationMACAddress.Length;
            }
        }
    }
}
