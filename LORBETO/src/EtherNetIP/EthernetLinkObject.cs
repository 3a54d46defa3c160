/*
 * Holds one Ethernet link's attributes and converts them to and from a flat byte array in RawData.
 * Encode first has each nested flag, counter and control object encode itself. It then copies
 * their RawData into one buffer in a fixed order: speed, flags, MAC address, interface counters,
 * media counters, control, three one-byte states and the label. Decode reads the same order back,
 * but once past the MAC address it stops early and still reports success when the buffer runs out.
 * Set RawData before calling Decode, and read it after calling Encode.
 */
using System;
using System.Text;

namespace LORBETO.EtherNetIP
{
   public class EthernetLinkObject
   {
      /// <summary>
      /// The wire form that Encode writes and Decode reads. Decode needs it to be non-null and at
      /// least 14 bytes long.
      /// </summary>
      private byte[] rawData;
      public byte[] RawData
      {
         get { return rawData; }
         set { rawData = value; }
      }

      #region Local Link Attributes
      private uint interfaceSpeed;
      public uint InterfaceSpeed
      {
         get { return interfaceSpeed; }
         set { interfaceSpeed = value; }
      }

      private EthernetLinkInterfaceFlagObject interfaceFlags;
      public EthernetLinkInterfaceFlagObject InterfaceFlags
      {
         get { return interfaceFlags; }
         set { interfaceFlags = value; }
      }

      private MACAddress mACAddress;
      public MACAddress MACAddress
      {
         get { return mACAddress; }
         set { mACAddress = value; }
      }

      private EthernetLinkInterfaceCountersObject interfaceCounters;
      public EthernetLinkInterfaceCountersObject InterfaceCounters
      {
         get { return interfaceCounters; }
         set { interfaceCounters = value; }
      }

      private EthernetLinkMediaCountersObject mediaCounters;
      public EthernetLinkMediaCountersObject MediaCounters
      {
         get { return mediaCounters; }
         set { mediaCounters = value; }
      }

      private EthernetLinkInterfaceControlObject interfaceControl;
      public EthernetLinkInterfaceControlObject InterfaceControl
      {
         get { return interfaceControl; }
         set { interfaceControl = value; }
      }

      #endregion

      #region Local Misc Attributes
      private EthernetLinkInterfaceType interfaceType;
      public EthernetLinkInterfaceType InterfaceType
      {
         get { return interfaceType; }
         set { interfaceType = value; }
      }

      private EthernetLinkInterfaceState interfaceState;
      public EthernetLinkInterfaceState InterfaceState
      {
         get { return interfaceState; }
         set { interfaceState = value; }
      }

      private EthernetLinkAdminState adminState;
      public EthernetLinkAdminState AdminState
      {
         get { return adminState; }
         set { adminState = value; }
      }

      private string interfaceLabel;
      public string InterfaceLabel
      {
         get { return interfaceLabel; }
         set { interfaceLabel = value; }
      }
      #endregion

      #region Local Methods

      /// <summary>
      /// Every nested object is created here, so Encode can run on a fresh instance without null
      /// checks. The label starts empty so its length can be added to the buffer size.
      /// </summary>
      public EthernetLinkObject()
      {
         // Init varibles
         this.interfaceSpeed = 0;
         this.interfaceFlags = new EthernetLinkInterfaceFlagObject();
         this.mACAddress = new MACAddress();
         this.interfaceCounters = new EthernetLinkInterfaceCountersObject();
         this.mediaCounters = new EthernetLinkMediaCountersObject();
         this.interfaceControl = new EthernetLinkInterfaceControlObject();
         this.interfaceType = EthernetLinkInterfaceType.Unknown;
         this.interfaceState = EthernetLinkInterfaceState.Unknown;
         this.adminState = EthernetLinkAdminState.Reserved;
         this.interfaceLabel = "";
      }

      public void Encode()
      {
         int DataPos = 0;

         // Calculate Length
         int DataLength = 144 + this.interfaceLabel.Length;
         
         // The buffer grows with the label length so the label fits after the fixed fields.
         // BitConverter writes multi-byte values in the host's byte order, which matches the
         // BitConverter.ToUInt32 reads in Decode.
         byte[] Data = new byte[DataLength];
         // Get Interface Speed Data
         Buffer.BlockCopy(BitConverter.GetBytes(this.interfaceSpeed), 0, Data, DataPos, 4);
         DataPos += 4;

         // Get Interface Flag Data
         this.interfaceFlags.Encode();
         // Each nested object must run Encode before its RawData is copied; otherwise bytes left
         // from an earlier encode or decode would be written.
         Buffer.BlockCopy(BitConverter.GetBytes(this.interfaceFlags.RawData), 0, Data, DataPos, 4);
         DataPos += 4;

         // Get MAC Address
         Buffer.BlockCopy(this.mACAddress.Data, 0, Data, DataPos, 6);
         DataPos += 6;

         // Get Interface Counters Data
         this.interfaceCounters.Encode();
         // Exactly 44 bytes are copied, so the counters' RawData must hold at least that many.
         // Decode slices the same 44 bytes back out.
         Buffer.BlockCopy(this.interfaceCounters.RawData, 0, Data, DataPos, 44);
         DataPos += 44;
        
         // Get Media Counters Data
         this.mediaCounters.Encode();
         // Exactly 48 bytes are copied here, mirrored by the 48-byte slice in Decode.
         Buffer.BlockCopy(this.mediaCounters.RawData, 0, Data, DataPos, 48);
         DataPos += 48;
        
         // Get Interface Control Data
         this.interfaceControl.Encode();
         Buffer.BlockCopy(this.interfaceControl.RawData, 0, Data, DataPos, 4);
         DataPos += 4;

         // Get Interface Type
         Data[DataPos] = (byte)this.interfaceType;
         // Type, state and admin state take one byte each; the byte cast keeps only the low 8 bits
         // of each enum value.
         DataPos ++;

         // Get Interface State
         Data[DataPos] = (byte)this.interfaceState;
         DataPos ++;

         // Get Admin State
         Data[DataPos] = (byte)this.adminState;
         DataPos ++;

         // Get Interface Label
         byte[] InterfaceLabel = Utilities.ArrayHelper.ShortStringToArray(this.interfaceLabel);
         // The whole converted label is copied at the current position. Its layout comes from
         // ShortStringToArray, which Decode mirrors with ShortStringFromArray.
         Buffer.BlockCopy(InterfaceLabel, 0, Data, DataPos, InterfaceLabel.Length);
         DataPos++;
         
         // RawData gets a new array, so an array a caller read from RawData earlier is not
         // changed.
         this.rawData = Data;
      }

      public bool Decode()
      {
         // Fourteen bytes cover the required speed (4), flags (4) and MAC address (6). A shorter
         // buffer returns false with no field changed, and a null RawData throws
         // NullReferenceException.
         if (this.rawData.Length < 14)
         {
            return false;
         }

         int DataPos = 0;

         // Get Interface Speed Data
         this.interfaceSpeed = BitConverter.ToUInt32(this.rawData, DataPos);
         DataPos += 4;

         // Get Interface Flag Data
         this.interfaceFlags = new EthernetLinkInterfaceFlagObject();
         // A new flags object replaces the old one, so a reference taken from InterfaceFlags
         // before Decode no longer reflects this object's state.
         this.interfaceFlags.RawData = BitConverter.ToUInt32(this.rawData, DataPos);
         this.interfaceFlags.Decode();
         DataPos += 4;

         // Get MAC Address
         this.mACAddress.SetMACAddress(this.rawData, DataPos);
         // The MAC bytes go into the existing MACAddress instance rather than a new one. The
         // 14-byte check above guarantees the six bytes exist.
         DataPos += 6;

         // Each later section is optional: when too few bytes remain, the method returns true and
         // the later fields keep their previous values. For example, a 58-byte buffer decodes the
         // counters (14 + 44 = 58), then fails the 106-byte check for media counters and returns.
         if (this.rawData.Length < (DataPos + 44))
         {
            return true;
         }

         // Get Interface Counters Data
         this.interfaceCounters = new EthernetLinkInterfaceCountersObject();
         // ArraySubset hands the counters exactly the 44 bytes starting at DataPos, which they
         // decode themselves.
         this.interfaceCounters.RawData = Utilities.ArrayHelper.ArraySubset(this.rawData, DataPos, 44);
         this.interfaceCounters.Decode();
         DataPos += 44;

         if (this.rawData.Length < (DataPos + 48))
         {
            return true;
         }

         // Get Media Counters Data
         this.mediaCounters = new EthernetLinkMediaCountersObject();
         this.mediaCounters.RawData = Utilities.ArrayHelper.ArraySubset(this.rawData, DataPos, 48);
         this.mediaCounters.Decode();
         DataPos += 48;

         if (this.rawData.Length < (DataPos + 4))
         {
            return true;
         }

         // Get Interface Control Data
         this.interfaceControl = new EthernetLinkInterfaceControlObject();
         this.interfaceControl.RawData = Utilities.ArrayHelper.ArraySubset(this.rawData, DataPos, 4);
         this.interfaceControl.Decode();
         DataPos += 4;

         if (this.rawData.Length < (DataPos + 1))
         {
            return true;
         }

         // Get Interface Type
         this.interfaceType = (EthernetLinkInterfaceType)this.rawData[DataPos];
         DataPos++;

         if (this.rawData.Length < (DataPos + 1))
         {
            return true;
         }

         // Get Interface State
         this.interfaceState = (EthernetLinkInterfaceState)this.rawData[DataPos];
         DataPos++;

         if (this.rawData.Length < (DataPos + 1))
         {
            return true;
         }

         // Get Admin State
         this.adminState = (EthernetLinkAdminState)this.rawData[DataPos];
         DataPos++;

         // The label is every byte after the admin state, read by ShortStringFromArray. If no byte
         // remains, the previous label is kept.
         if (this.rawData.Length < (DataPos + 1))
         {
            return true;
         }

         // Get Interface Label
         byte[] InterfaceLabel = Utilities.ArrayHelper.ArraySubset(this.rawData, DataPos);
         this.interfaceLabel = Utilities.ArrayHelper.ShortStringFromArray(InterfaceLabel);
         DataPos++;

         return true;
      }
      #endregion
   }
}
