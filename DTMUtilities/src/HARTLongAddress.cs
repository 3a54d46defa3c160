/*
 * Holds a HART long address (manufacturer id, device type id and three address bytes) plus a short
 * address, all zeroed by the constructor. The command 0 decoders fill the first five from reply
 * bytes and leave ShortAddress at 0.
 */
namespace DTMUtilities
{
    public class HARTLongAddress
    {
        private byte manufacturerId;
        private byte deviceTypeId;
        private byte address1;
        private byte address2;
        private byte address3;
        private byte shortAddress;

        public byte ManufacturerId { get => manufacturerId; set => manufacturerId = value; }
        public byte DeviceTypeId { get => deviceTypeId; set => deviceTypeId = value; }
        public byte Address1 { get => address1; set => address1 = value; }
        public byte Address2 { get => address2; set => address2 = value; }
        public byte Address3 { get => address3; set => address3 = value; }
        public byte ShortAddress { get => shortAddress; set => shortAddress = value; }

        public HARTLongAddress()
        {
            manufacturerId = 0;
            deviceTypeId = 0;
            address1 = 0;
            address2 = 0;
            address3 = 0;
            shortAddress = 0;
        }
    }
}
