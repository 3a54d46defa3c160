/*
 * Holds an IPv4 socket address and converts it to and from a 16-byte array. The layout is a
 * two-byte family and port in network byte order, the four address bytes as stored, then eight
 * filler bytes. Setting AddressString parses it into Address, while Decode rebuilds AddressString
 * from the decoded bytes. Assigning Address directly does not update AddressString.
 */
using System;
using System.Text;

namespace LORBETO.EtherNetIP
{
   public class SocketAddress
   {
      private byte[] rawData;
      public byte[] RawData
      {
         get { return rawData; }
         set { rawData = value; }
      }

      private short family;
      public short Family
      {
         get { return family; }
         set { family = value; }
      }

      private ushort port;
      public ushort Port
      {
         get { return port; }
         set { port = value; }
      }

      private byte[] address;
      public byte[] Address
      {
         get { return address; }
         set { address = value; }
      }

      private byte[] zero;
      public byte[] Zero
      {
         get { return zero; }
         set { zero = value; }
      }

      private string addressString;
      public string AddressString
      {
         get { return addressString; }
         set 
         { 
            // The string is stored before parsing, so an unparsable value makes IPAddress.Parse
            // throw a FormatException, leaving AddressString holding the new text and Address
            // holding the old bytes.
            addressString = value; 
            ConvertIPStringToAddress(); 
         }
      }

      #region Methods

      public SocketAddress()
      {
         this.family = 0;
         this.port = 0;
         this.address = new byte[4];
         this.zero = new byte[8];
         this.addressString = "";
      }

      public void Encode()
      {
         int DataPos = 0;
         int DataLength = 16;
         byte[] Data = new byte[DataLength];

         // Get Family
         Buffer.BlockCopy(BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(this.family)), 0, Data, DataPos, 2);
         // The port is cast to short only so that HostToNetworkOrder's short overload can swap its
         // bytes. The bit pattern is kept, so port 0x1234 is written as bytes 12 34.
         DataPos += 2;

         // Get Port Segment
         Buffer.BlockCopy(BitConverter.GetBytes((ushort)System.Net.IPAddress.HostToNetworkOrder((short)this.port)), 0, Data, DataPos, 2);
         DataPos += 2;

         // Get Address
         Buffer.BlockCopy(this.address, 0, Data, DataPos, 4);
         DataPos += 4;

         // Get Zero
         Buffer.BlockCopy(this.zero, 0, Data, DataPos, 8);
         DataPos += 8;

         this.rawData = Data;
      }

      public bool Decode()
      {
         // A buffer under 16 bytes returns false and changes nothing; a null RawData throws.
         if (this.rawData.Length < 16)
         {
            return false;
         }

         int DataPos = 0;

         // Get Family
         this.family = System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt16(this.rawData, DataPos));
         DataPos += 2;

         // Get Port Segment
         this.port = (ushort)System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt16(this.rawData, DataPos));
         DataPos += 2;

         // Get Address
         this.address = new byte[4];
         // Address gets a new array, but the filler bytes are copied into the existing Zero array,
         // which must therefore hold at least eight bytes.
         Buffer.BlockCopy(this.rawData, DataPos, this.address, 0, 4);
         DataPos += 4;

         // Get Zero
         Buffer.BlockCopy(this.rawData, DataPos, this.zero, 0, 8);
         DataPos += 8;

         // Build strings
         ConvertAddressToString();

         return true;
      }

      private void ConvertIPStringToAddress()
      {
         // Only the first four bytes of the parsed address are kept.
         byte[] Address = System.Net.IPAddress.Parse(this.addressString).GetAddressBytes();
         this.address = new byte[4];
         Buffer.BlockCopy(Address, 0, this.address, 0, 4);

      }

      private void ConvertAddressToString()
      {
         this.addressString = "";
         for (int i = 0; i < 4; i++)
         {
            this.addressString = addressString + this.address[i].ToString();
            if(i < 3)
            {
               this.addressString = this.addressString + ".";
            }
         }
      }

      #endregion
   }
}
