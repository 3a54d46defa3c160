using System.Linq;
using System.Xml.Linq;
using System;

namespace DTMUtilities
{
    public static class HARTHelper
    {
        /// <summary>
        /// Replaces any suffix after the first underscore with the two-digit slave address.
        /// Example: "Pump_7" with address 3 gives "Pump_03". A null or empty name gives "Tag_03".
        /// </summary>
        public static string UpdateHARTTagName(string tagname, byte slaveAddress)
        {
            // zero pad the slaveAddress value to be up to 2 digits // e.g. 12 -> 12, 3 -> 03
            string hartAddressString = "_" + slaveAddress.ToString().PadLeft(2, '0');

            // if name is empty generate a default tag name and return it
            if (string.IsNullOrEmpty(tagname))
            {
                return ("Tag" + hartAddressString);
            }

            // look for an underscore in the name
            int pos = tagname.IndexOf('_');

            // if there is no underscore then append the full hart address string
            if (pos == -1)
            {
                return (tagname + hartAddressString);
            }

            // if the name begins with an underscore then return the name with hart address string added
            if (pos == 0)
            {
                // A name with nothing before the underscore falls back to the default "Tag"
                // prefix.
                return ("Tag" + hartAddressString);
            }

            // return the whole the string up to the underscore and append the hart address string
            return (tagname.Substring(0, pos) + hartAddressString);
        }

        /// <summary>
        /// Reads the number after the last underscore, so "A_B_12" gives 12. Returns 0 when there
        /// is no underscore, when nothing follows it, or, going by the 0 argument, when the text
        /// does not convert. A null tagname throws.
        /// </summary>
        public static byte ExtractHARTAddressFromTagname(string tagname)
        {
            // backwards - look for the last underscore in the name
            int pos = tagname.LastIndexOf('_');

            // if there is no underscore return 0
            if (pos < 0)
            {
                return (0);
            }

            // this means an underscore was found but after it there is nothing
            // if the name ends with underscore return 0
            if (tagname.Length < (pos + 2))
            {
                return (0);
            }

            // make a string with just the data after the underscore
            return (Utilities.StringHelper.ToByte(tagname.Substring(pos + 1), 0));
        }

        // returns success
        public static bool DecodeHARTConnectRequestXML(string fieldbusFrame, out byte shortAddress, out string tag)
        {
            shortAddress = 0;
            tag = "";

            // Both namespaces must match the incoming document exactly. Otherwise no "message"
            // element is found and the method returns false.
            XNamespace ns = "http://publictechnology.net/Common/PSTSchemas/NetworkCommon2";
            XNamespace tempNs = "http://publictechnology.net/Common/PSTSchemas/Templates2";

            // Extract the ConnectionRequest XElement using LINQ
            var connectRequestXml = XDocument.Parse(fieldbusFrame).Descendants(ns + "message")
                .Select(elD => elD)
                .FirstOrDefault();
            
            if (connectRequestXml == null)
            {
                return false;
            }

            // The tag attribute is optional. Its success result is ignored, and only the Address
            // num attribute decides success.
            XMLHelper.GetStringFromAttribute(connectRequestXml, tempNs + "taginstanceid", out tag);

            string shortAddressString;

            if (!XMLHelper.GetStringFromAttribute(connectRequestXml.Element(ns + "Address"), "num", out shortAddressString))
            {
                return false;
            }

            // A num value that does not convert becomes address 0, while the method still reports
            // success.
            shortAddress = Utilities.StringHelper.ToByte(shortAddressString, 0);
            return true;
        }

        // returns success
        public static bool DecodeHARTTransactionRequestXML(string fieldbusFrame, out byte command, out byte[] requestData, out string commRef)
        {
            command = 0;
            commRef = "";
            requestData = new byte[0];

            // XDocument.Parse throws on malformed XML; this method does not catch that.
            XNamespace ns = "http://publictechnology.net/Common/PSTSchemas/NetworkCommon2";
            XNamespace tempNs = "http://publictechnology.net/Common/PSTSchemas/Templates2";

            // Extract the ConnectionRequest XElement using LINQ
            var transactionRequestXml = XDocument.Parse(fieldbusFrame).Descendants(ns + "message")
                .Select(elD => elD)
                .FirstOrDefault();

            if (transactionRequestXml == null)
            {
                return false;
            }

            string commandString;
            if (!XMLHelper.GetStringFromAttribute(transactionRequestXml, "command", out commandString))
            {
                return false;
            }
            command = Utilities.StringHelper.ToByte(commandString, 0);

            if (!XMLHelper.GetStringFromAttribute(transactionRequestXml, "tagcommref", out commRef))
            {
                return false;
            }

            XElement requestDataXml = transactionRequestXml.Element(tempNs + "requestdata");
            if (requestDataXml != null)
            {
                string requestDataString;
                if (XMLHelper.GetStringFromAttribute(requestDataXml, "data", out requestDataString))
                {
                    requestData = Utilities.ArrayHelper.ConvertCompactHexStringToArray(requestDataString);
                }
            }

            return true;
        }
        /// <summary>
        /// Builds a command 0 request with the short-frame layout: 2-byte length, packet type 2,
        /// address byte, command, and a zero byte count.
        /// </summary>
        public static byte[] BuildReadUniqueIdentityRequest(byte shortAddress)
        {
            byte command = 0;
            byte[] commandData = new byte[0];

            // packetLength is the PSLow part of the HART long frame
            int packetLength = 4 + commandData.Length;

            // HARTAdaptorMessageHeader
            byte[] returnBytes = new byte[2 + packetLength];
            // PSLow HI  (excludes preable bytes)
            System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)packetLength), 0, returnBytes, 0, 2);
            returnBytes[2] = 2;  // packetType

            // HARTMessageHeader
            returnBytes[3] = (byte)(128 + shortAddress);
            returnBytes[4] = command;
            returnBytes[5] = (byte)(commandData.Length);

            // HARTMessageBody
            System.Buffer.BlockCopy(commandData, 0, returnBytes, 6, commandData.Length);

            return returnBytes;
        }

        // return success
        // errMsg is 0 length string on success
        public static bool DecodeHARTCommand0(byte[] byteArray, out HARTLongAddress longAddress, out byte preambleCount, out byte universalCommandRevision, out string errorMsg)
        {
            longAddress = new HARTLongAddress();
            preambleCount = 1;
            universalCommandRevision = 0;
            errorMsg = "";

            // HARTAdaptorMessageHeader
            // check size
            if (byteArray.Length < 18)
            {
                errorMsg = "Error in readUniqueIdentity response, raw data too small: " + byteArray.Length.ToString();
                return (false);
            }

            if (byteArray[4] != 6)  // PACKET_TYPE.HART_PACKET
            {
                errorMsg = "Error in readUniqueIdentity response, expected packetType HART_PACKET";
                return (false);
            }

            // HARTMessageHeader
            int commandDataLength = byteArray.Length - 10;
            if (commandDataLength < 12)
            {
                errorMsg = "Error in readUniqueIdentity response, command data too small ( < 12)";
                return (false);
            }

            // check the data is the size indicated in the command
            if (byteArray.Length < commandDataLength + 8)
            {
                errorMsg = "Error in readUniqueIdentity response, raw data too small: ";
                return (false);
            }

            // make xmit buffer
            byte[]commandReplyBytes = new byte[commandDataLength];

            // copy bytes to our new array
            System.Buffer.BlockCopy(byteArray, 10, commandReplyBytes, 0, commandReplyBytes.Length);

            // now analyze them

            if (commandReplyBytes[0] != 0xFE)
            {
                errorMsg = "Error in readUniqueIdentity response, expected delimiter 0xFE";
                return (false);
            }

            longAddress.ManufacturerId = commandReplyBytes[1];
            longAddress.DeviceTypeId = commandReplyBytes[2];
            longAddress.Address1 = commandReplyBytes[9];
            longAddress.Address2 = commandReplyBytes[10];
            longAddress.Address3 = commandReplyBytes[11];
            preambleCount = commandReplyBytes[3];
            universalCommandRevision = commandReplyBytes[4];

            return (true);
        }

        /// <summary>
        /// Builds a long-address frame. Example: 3 data bytes give dataLength 11 and a 13-byte
        /// array. The 2-byte length is written before the packet type and the 5-byte address.
        /// </summary>
        public static byte[] EncodeHARTLongCommand(byte command, HARTLongAddress longAddress, byte[] commandData)
        {
            // make a null (zero length) array if supplied nothing
            if (commandData == null)
            {
                commandData = new byte[0];
            }

            // dataLength exludes:  num bytes representing dataLength  (2)
            // dataLength includes:  delimiter (1), address (5), command (1), byteCount (1)
            int dataLength = commandData.Length + 8;

            // total packet length includes:  2 num bytes representing dataLength + dataLength
            int totalPacketLength = 2 + dataLength;

            byte[] returnBytes = new byte[totalPacketLength];

            // Only the low two bytes of the int length are copied. On a little-endian host they
            // are the value, low byte first.
            System.Buffer.BlockCopy(BitConverter.GetBytes(dataLength), 0, returnBytes, 0, 2);
            returnBytes[2] = 0x82;  // packetType
            // Bit 7 is set in the first address byte. DecodeHARTLongCommand clears it again with
            // 0x7F.
            returnBytes[3] = (byte)(longAddress.ManufacturerId | 0x80);
            returnBytes[4] = longAddress.DeviceTypeId;
            returnBytes[5] = longAddress.Address1;
            returnBytes[6] = longAddress.Address2;
            returnBytes[7] = longAddress.Address3;
            returnBytes[8] = command;
            returnBytes[9] = (byte)(commandData.Length);

            // copy the body if any
            if (commandData.Length != 0)
            {
                System.Buffer.BlockCopy(commandData, 0, returnBytes, 10, commandData.Length);
            }

            return returnBytes;
        }

        /// <summary>
        /// The reply layout is: two status bytes, the address from offset 5, the command at 10 and
        /// the byte count at 11. The body is copied from offset 14.
        /// </summary>
        public static bool DecodeHARTLongCommand(byte[] rawReply, out byte command, out byte[] commandReply, out HARTLongAddress longAddress, out byte status1, out byte status2, out string errorMsg)
        {
            commandReply = new byte[0];
            command = 0;
            longAddress = new HARTLongAddress();
            status1 = 0;
            status2 = 0;

            if (rawReply == null)
            {
                errorMsg = "Reply is null";
                return (false);
            }

            if (rawReply.Length < 14)
            {
                errorMsg = "Reply length is less than 14";
                return (false);
            }

            status1 = rawReply[0];
            status2 = rawReply[1];
            longAddress.ManufacturerId = (byte)(rawReply[5] & 0x7F);
            longAddress.DeviceTypeId = rawReply[6];
            longAddress.Address1 = rawReply[7];
            longAddress.Address2 = rawReply[8];
            longAddress.Address3 = rawReply[9];
            command = rawReply[10];

            // The byte count includes the two status-like bytes at 12 and 13, so the body is 2
            // shorter. Example: a byte count of 5 gives a 3-byte body.
            int bodyLength = rawReply[11];

            // packetLength includes delimiter, address & command & status bytes which we don't want.
            // all but bodyLength are included in packetLength let's chop them off.
            int replyBodyLength = bodyLength - 2;

            if (replyBodyLength < 0)
            {
                errorMsg = "Byte count " + bodyLength.ToString() + " is less than 2";
                return (false);
            }

            // if returned data less than packet length then not a complete reply
            if (rawReply.Length < bodyLength + 12)
            {
                Console.WriteLine("Packet size is " + bodyLength.ToString() + ", actual size is: " + rawReply.Length.ToString());
                errorMsg = "Final packet size is " + bodyLength.ToString() + " bytes long, actual size of packet is " + rawReply.Length.ToString();
                // packet supplied is not complete
                return (false);
            }

            // make xmit buffer
            commandReply = new byte[replyBodyLength];

            // copy bytes to our new array
            System.Buffer.BlockCopy(rawReply, 14, commandReply, 0, replyBodyLength);

            errorMsg = "";
            return (true);
        }

        /// <summary>
        /// Unpacks 6-bit packed characters: every 3 bytes hold 4 characters. Each character gets
        /// bit 6 set to the inverse of its bit 5, which maps the values to printable ASCII.
        /// </summary>
        private static string DecodeHARTString(byte[] data, int start, int encodedLength)
        {
            // make a memory buffer
            byte[] tempData = new byte[encodedLength];

            // copy the encoded string bytes
            Buffer.BlockCopy(data, start, tempData, 0, encodedLength);

            // convert it to make processing easier
            bool[] bits = GetBoolArray(tempData);

            // count the chars
            int count = bits.Length / 6;

            // make a temp array to hold decoded data
            byte[] outArray = new byte[count];

            // track the input bit
            int bitIndex = 0;
            for (int i = 0; i < count; i++)
            {
                // zero the byte that we are creating
                outArray[i] = 0;

                // process the bits
                for (int j = 5; j >= 0; j--)
                {
                    Utilities.NumberHelper.SetBitValue(ref outArray[i], j, bits[bitIndex]);

                    if (j == 5)
                    {
                        // bit 6 is the inverse of bit 5
                        Utilities.NumberHelper.SetBitValue(ref outArray[i], 6, !(bits[bitIndex]));
                    }
                    bitIndex++;
                }
            }

            Utilities.ArrayHelper.DebugArray("Decoded String ", outArray);

            // Trim drops the space padding that EncodeHARTString adds.
            return (System.Text.Encoding.ASCII.GetString(outArray).Trim());
        }

        /// <summary>
        /// Packs upper-cased ASCII into 6-bit characters by dropping the top two bits of each byte.
        /// Example: a length of 6 holds 8 characters. Longer text is cut off.
        /// </summary>
        private static byte[] EncodeHARTString(string text, int encodedLength)
        {
            int characterCount = (encodedLength * 8) / 6;

            // One extra character of padding is added.
            int maxHARTCharactersToUse = characterCount + 1;

            // Padding guarantees enough bytes for characterCount characters, so reads from bits
            // stay in range.
            string paddedName = text.ToUpper().PadRight(maxHARTCharactersToUse, ' ');

            bool[] bits = GetBoolArray(System.Text.Encoding.ASCII.GetBytes(paddedName));

            bool[] stuffedArray = new bool[encodedLength * 8];

            // extract the characters, remove extra bits
            int bitinc = 0;
            int stuffedArrayIndex = 0;
            for (int i = 0; i < (characterCount); i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    // skip the h byte
                    if (j > 1)
                    {
                        stuffedArray[stuffedArrayIndex] = bits[bitinc];
                        stuffedArrayIndex++;
                    }
                    bitinc++;
                }
            }

            // Assign all of the bits to a byte
            byte[] assembledByteArray = new byte[encodedLength];

            bitinc = 0;
            for (int i = 0; i < encodedLength; i++)
            {
                assembledByteArray[i] = 0;

                for (int j = 7; j >= 0; j--)
                {
                    Utilities.NumberHelper.SetBitValue(ref assembledByteArray[i], j, stuffedArray[bitinc]);
                    bitinc++;
                }
            }

            return (assembledByteArray);
        }

        /// <summary>
        /// Returns day, month and year minus 1900. Years outside 1900 to 2100 and text that does
        /// not parse both give 1, 1, 1.
        /// </summary>
        private static byte[] EncodeDateString(string dateString)
        {
            try
            {
                DateTime dateTime = DateTime.Parse(dateString);

                if ((dateTime.Year < 1900) || (dateTime.Year > 2100))
                {
                    // invalid dates default to 1/1/1
                    return (new byte[] { 1, 1, 1 });
                }

                return (new byte[] { (byte)dateTime.Day, (byte)dateTime.Month, (byte)(dateTime.Year - 1900) });
            }
            catch
            {
                // exceptions default to 1/1/1
                return (new byte[] { 1, 1, 1 });
            }
        }

        /// <summary>
        /// Latin strings are copied as they are, with no 6-bit unpacking.
        /// </summary>
        private static string DecodeHARTLatinString(byte[] data, int start, int encodedLength)
        {
            return Utilities.ArrayHelper.StringFromArrayWithNoLength(data, start, encodedLength);
        }

        ///////////////////////////////////////////////////////////////////////
        // conversions to and from hart types

        // convert each byte to 8 bools
        // index 0 is the most significant bit off byteArray[0] (bit7)
        private static bool[] GetBoolArray(byte[] byteArray)
        {
            if (byteArray == null)
            {
                return (new bool[0]);
            }

            bool[] returnBools = new bool[byteArray.Length * 8];

            int returnBoolsIndex = 0;
            for (int i = 0; i < byteArray.Length; i++)
            {
                for (int j = 7; j >= 0; j--)
                {
                    returnBools[returnBoolsIndex] = Utilities.NumberHelper.CheckBitValue(byteArray[i], j);
                    returnBoolsIndex++;
                }
            }

            return (returnBools);
        }

        // convert a 4 byte array into a single precision float
        private static float DecodeHartFloat(byte[] arr, int start)
        {
            byte[] tempArray = new byte[4];

            Buffer.BlockCopy(arr, start, tempArray, 0, 4);

            return (BitConverter.ToSingle(Utilities.ArrayHelper.ReverseByteOrder(tempArray), 0));
        }

        private static byte[] EncodeHartFloat(float value)
        {
            // Reversed so the output is big-endian on a little-endian host, matching
            // DecodeHartFloat.
            return (Utilities.ArrayHelper.ReverseByteOrder(BitConverter.GetBytes(value)));
        }
    }
}
