/*
 * Stores a six-byte hardware address. It can be filled from a slice of a larger buffer, yields a
 * vendor number built from its first three bytes, and formats itself as dash-separated hex.
 */
using System;

namespace LORBETO.EtherNetIP
{
   public class MACAddress
   {
      private byte[] data;
      public byte[] Data
      {
         get { return data; }
         set { data = value; }
      }

      /// <summary>
      /// Builds a little-endian array from bytes 2, 1 and 0 plus a zero. On little-endian hosts the
      /// result is data[0]&lt;&lt;16 | data[1]&lt;&lt;8 | data[2], so 12-34-56-… gives 0x123456. An
      /// array shorter than six bytes gives 0.
      /// </summary>
      public UInt32 VendorCode
      {
         get
         {
            if(this.data.Length < 6)
            {
               return 0;
            }

            byte[] GlobalCode = new byte[4];
            GlobalCode[0] = this.data[2];
            GlobalCode[1] = this.data[1];
            GlobalCode[2] = this.data[0];
            GlobalCode[3] = 0;

            return BitConverter.ToUInt32(GlobalCode, 0);
         }
      }

      public bool IsSydenex
      {
         get { return this.VendorCode == 0x00006035; }
      }

      /// <summary>
      /// True only when VendorCode equals one of the four listed values.
      /// </summary>
      public bool IsRockwell
      {
         get
         {
            switch(this.VendorCode)
            {
               case 0x000000BC:
                  return true;
               case 0x00001D9C:
                  return true;
               case 0x00EA9069:
                  return true;
               case 0x00F45433:
                  return true;
               default:
                  return false;
            }
         }
      }

      public MACAddress()
      {
         this.data = new byte[6];
      }

      /// <summary>
      /// Returns false and leaves the address unchanged when rawData is null or has fewer than six
      /// bytes from offset.
      /// </summary>
      public bool SetMACAddress(byte[] rawData, int offset)
      {
         if(rawData == null)
         {
            return false;
         }

         if(rawData.Length < offset + 6)
         {
            return false;
         }

         Buffer.BlockCopy(rawData, offset, this.data, 0, 6);

         return true;
      }

      public override string ToString()
      {
         return BuildMacString();
      }

      private string BuildMacString()
      {
         if(this.data == null)
         {
            return "--";
         }

         if(this.data.Length < 6)
         {
            return "--";
         }

         string Return = "";
         for (int i = 0; i < 6; i++)
         {
            if(i > 0)
            {
               Return = Return + "-";
            }
            // Each byte becomes uppercase hex padded to two digits, so 0x0A gives "0A" and six
            // bytes give a string like "0A-1B-2C-3D-4E-5F".
            Return = Return + this.data[i].ToString("X").PadLeft(2, '0');
         }

         return Return;
      }
   }
}
