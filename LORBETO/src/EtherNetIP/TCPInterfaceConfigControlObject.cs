/*
 * Packs a configuration method into bits 0–2 and a DNS-enable flag into bit 4 of RawData, and
 * unpacks them in Decode.
 */
using System;

namespace LORBETO.EtherNetIP
{
   public class TCPInterfaceConfigControlObject
   {
      private uint rawData;
      public uint RawData
      {
         get { return rawData; }
         set { rawData = value; }
      }

      private TCPInterfaceConfigControlMethod configMethod;
      public TCPInterfaceConfigControlMethod ConfigMethod
      {
         get { return configMethod; }
         set { configMethod = value; }
      }

      private bool dNSEnable;
      public bool DNSEnable
      {
         get { return dNSEnable; }
         set { dNSEnable = value; }
      }

      public TCPInterfaceConfigControlObject()
      {
         this.configMethod = TCPInterfaceConfigControlMethod.Static;
         this.dNSEnable = false;
      }

      public void Encode()
      {
         // Masking with 7 keeps only three bits of the method, so an enum value of 9 is written as
         // 1.
         uint Attribute = ((byte)this.configMethod) & 7u;

         Utilities.NumberHelper.SetBitValue(ref Attribute, 4, this.dNSEnable);

         Utilities.ArrayHelper.CalculateCRC32ofArray(new byte[4]);

         this.rawData = Attribute;
      }

      public bool Decode()
      {
         // Decode always returns true, and only bits 0–2 and bit 4 affect the result.
         this.configMethod = (TCPInterfaceConfigControlMethod)(byte)(this.rawData & 7);

         this.dNSEnable = Utilities.NumberHelper.CheckBitValue(this.rawData, 4);

         return true;
      }
   }
}
