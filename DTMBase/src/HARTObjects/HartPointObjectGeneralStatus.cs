/*
 * Converts the general-status record (config-valid flag, config CRC and point source) to and from
 * a 5-byte buffer held in RawData. Both methods use the same layout: a 16-bit flags word with
 * configValid in bit 0, the CRC in host byte order, then one source byte. A buffer from Encode
 * therefore decodes back to the same values.
 */
using System;
using System.Text;
using Utilities;

namespace DTMBase.HARTObjects
{
    public class HartPointObjectGeneralStatus
    {
        private byte[] rawData;
        private bool configValid;
        private ushort configCRC;
        private HartPointSource source;

        #region Properties

        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public bool ConfigValid
        {
            get { return configValid; }
            set { configValid = value; }
        }

        public ushort ConfigCRC
        {
            get { return configCRC; }
            set { configCRC = value; }
        }

        public HartPointSource Source
        {
            get { return source; }
            set { source = value; }
        }

        #endregion

        #region Default Constructor

        public HartPointObjectGeneralStatus()
        {
            configValid = false;
            configCRC = 0;
            source = HartPointSource.EtherNetIP;
        }

        #endregion

        #region General Methods

        /// <summary>
        /// Always replaces RawData with a new 5-byte array.
        /// </summary>
        public void Encode()
        {
            int startIndex = 0;
            byte[] encodedData = new byte[5];
         
            ushort dataFlags = 0;
            NumberHelper.SetBitValue(ref dataFlags, 0, configValid);
            // Only the first byte of the flags word is copied. The offset then moves by 2, so byte
            // 1 stays zero and the CRC starts at offset 2 as Decode expects.
            Buffer.BlockCopy(BitConverter.GetBytes(dataFlags), 0, encodedData, startIndex, 1);
            startIndex = startIndex + 2;
    
            Buffer.BlockCopy(BitConverter.GetBytes(configCRC), 0, encodedData, startIndex, 2);
            startIndex = startIndex + 2;
            
            encodedData[startIndex] = (byte)source;
            startIndex++;

            rawData = encodedData;
        }

        /// <summary>
        /// Reads bytes 0–1 as a word and keeps only bit 0. The other flag bits are ignored. A null
        /// RawData throws on the length check.
        /// </summary>
        public bool Decode()
        {
         
            if (rawData.Length < 5)
            {
                return false;
            }

            int startIndex = 0;
            ushort dataFlags  = BitConverter.ToUInt16(rawData, startIndex);
            startIndex = startIndex + 2;

            configValid = NumberHelper.CheckBitValue(dataFlags, 0);

            configCRC = BitConverter.ToUInt16(rawData, startIndex);
            startIndex = startIndex + 2;

            // The byte is cast without a range check, so a value with no HartPointSource member is
            // stored as it is.
            source = (HartPointSource)rawData[startIndex];
            startIndex++;

            return true;
        }

     

        #endregion
    }
}
