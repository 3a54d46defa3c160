/*
 * Maps eight capability flags onto bits 0 through 7 of a 32-bit word. Encode builds RawData from
 * zero using the flags, and Decode sets each flag from the matching bit. Both methods must use the
 * same bit order for an encode-then-decode round trip to give back the same flags.
 */
using System;

namespace LORBETO.EtherNetIP
{
   public class TCPInterfaceConfigCapabilityObject
   {
      private uint rawData;
      public uint RawData
      {
         get { return rawData; }
         set { rawData = value; }
      }

      private bool bootPClient;
      public bool BootPClient
      {
         get { return bootPClient; }
         set { bootPClient = value; }
      }

      private bool dNSClient;
      public bool DNSClient
      {
         get { return dNSClient; }
         set { dNSClient = value; }
      }

      private bool dHCPClient;
      public bool DHCPClient
      {
         get { return dHCPClient; }
         set { dHCPClient = value; }
      }

      private bool dHCPDNSUpdate;
      public bool DHCPDNSUpdate
      {
         get { return dHCPDNSUpdate; }
         set { dHCPDNSUpdate = value; }
      }

      private bool configSettable;
      public bool ConfigSettable
      {
         get { return configSettable; }
         set { configSettable = value; }
      }

      private bool hardwareConfigrable;
      public bool HardwareConfigrable
      {
         get { return hardwareConfigrable; }
         set { hardwareConfigrable = value; }
      }

      private bool configRequiresReset;
      public bool ConfigRequiresReset
      {
         get { return configRequiresReset; }
         set { configRequiresReset = value; }
      }

      private bool aCDCapable;
      public bool ACDCapable
      {
         get { return aCDCapable; }
         set { aCDCapable = value; }
      }

      /// <summary>
      /// All flags start false, so Encode on a new instance produces RawData 0.
      /// </summary>
      public TCPInterfaceConfigCapabilityObject()
      {
         this.bootPClient = false;
         this.dNSClient = false;
         this.dHCPClient = false;
         this.dHCPDNSUpdate = false;
         this.configSettable = false;
         this.hardwareConfigrable = false;
         this.configRequiresReset = false;
         this.aCDCapable = false;
      }

      public void Encode()
      {
         // Starting from zero means bits 8–31 stay clear and only the eight flags can set bits.
         uint Attribute = 0;

         // Bit positions follow declaration order: BootPClient is bit 0 and ACDCapable is bit 7.
         // For example, BootPClient and DHCPClient alone give 0x5.
         Utilities.NumberHelper.SetBitValue(ref Attribute, 0, this.bootPClient);
         Utilities.NumberHelper.SetBitValue(ref Attribute, 1, this.dNSClient);
         Utilities.NumberHelper.SetBitValue(ref Attribute, 2, this.dHCPClient);
         Utilities.NumberHelper.SetBitValue(ref Attribute, 3, this.dHCPDNSUpdate);
         Utilities.NumberHelper.SetBitValue(ref Attribute, 4, this.configSettable);
         Utilities.NumberHelper.SetBitValue(ref Attribute, 5, this.hardwareConfigrable);
         Utilities.NumberHelper.SetBitValue(ref Attribute, 6, this.configRequiresReset);
         Utilities.NumberHelper.SetBitValue(ref Attribute, 7, this.aCDCapable);

         this.rawData = Attribute;
      }

      /// <summary>
      /// Every flag is overwritten from RawData and bits above 7 are ignored. The method always
      /// returns true, because there is no length or range to check.
      /// </summary>
      public bool Decode()
      {
         this.bootPClient = Utilities.NumberHelper.CheckBitValue(this.rawData, 0);
         this.dNSClient = Utilities.NumberHelper.CheckBitValue(this.rawData, 1);
         this.dHCPClient = Utilities.NumberHelper.CheckBitValue(this.rawData, 2);
         this.dHCPDNSUpdate = Utilities.NumberHelper.CheckBitValue(this.rawData, 3);
         this.configSettable = Utilities.NumberHelper.CheckBitValue(this.rawData, 4);
         this.hardwareConfigrable = Utilities.NumberHelper.CheckBitValue(this.rawData, 5);
         this.configRequiresReset = Utilities.NumberHelper.CheckBitValue(this.rawData, 6);
         this.aCDCapable = Utilities.NumberHelper.CheckBitValue(this.rawData, 7);
         return true;
      }
   }
}
