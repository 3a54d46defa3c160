/*
 * Packs and unpacks a status word: a four-bit configuration status in bits 0–3 and four flags in
 * bits 4–7. Encode builds RawData from the properties and Decode does the reverse.
 */
using System;

namespace LORBETO.EtherNetIP
{
   public class TCIPInterfaceStatusObject
   {
      private uint rawData;
      public uint RawData
      {
         get { return rawData; }
         set { rawData = value; }
      }

      private TCIPInterfaceStatusConfigStatus status;
      public TCIPInterfaceStatusConfigStatus Status
      {
         get { return status; }
         set { status = value; }
      }

      private bool mCastPending;
      public bool MCastPending
      {
         get { return mCastPending; }
         set { mCastPending = value; }
      }

      private bool interfaceConfigPending;
      public bool InterfaceConfigPending
      {
         get { return interfaceConfigPending; }
         set { interfaceConfigPending = value; }
      }

      private bool aCDStatus;
      public bool ACDStatus
      {
         get { return aCDStatus; }
         set { aCDStatus = value; }
      }

      private bool aCDFault;
      public bool ACDFault
      {
         get { return aCDFault; }
         set { aCDFault = value; }
      }

      /// <summary>
      /// RawData keeps its default of 0 here, so call Encode before reading it if the properties
      /// should be reflected.
      /// </summary>
      public TCIPInterfaceStatusObject()
      {
         this.status = TCIPInterfaceStatusConfigStatus.NotSet;
         this.mCastPending = false;
         this.interfaceConfigPending = false;
         this.aCDStatus = false;
         this.aCDFault = false;
      }

      public void Encode()
      {
         // Masking with 15 keeps the status in the low nibble so it cannot spill into the flag
         // bits; an enum value of 0x13 becomes 3.
         uint Attribute = ((byte)this.status) & 15u;

         Utilities.NumberHelper.SetBitValue(ref Attribute, 4, this.mCastPending);
         Utilities.NumberHelper.SetBitValue(ref Attribute, 5, this.interfaceConfigPending);
         Utilities.NumberHelper.SetBitValue(ref Attribute, 6, this.aCDStatus);
         Utilities.NumberHelper.SetBitValue(ref Attribute, 7, this.aCDFault);

         this.rawData = Attribute;
      }

      public bool Decode()
      {
         // Decode reads only bits 0–7 and always returns true, so any higher bits in RawData are
         // ignored.
         this.status = (TCIPInterfaceStatusConfigStatus)(byte)(this.rawData & 15);

         this.mCastPending = Utilities.NumberHelper.CheckBitValue(this.rawData, 4);
         this.interfaceConfigPending = Utilities.NumberHelper.CheckBitValue(this.rawData, 5);
         this.aCDStatus = Utilities.NumberHelper.CheckBitValue(this.rawData, 6);
         this.aCDFault = Utilities.NumberHelper.CheckBitValue(this.rawData, 7);

         return true;
      }
   }
}
