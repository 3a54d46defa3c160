/*
 * Round-trips each library's request, response and status types through their own Encode and
 * Decode, with hand-built byte blocks where only decoding is tested. It also checks the length
 * checks that make Decode return false.
 */
using LORBETO.CIP;
using PALinkObjects;
using Xunit;

namespace UnitTests
{
    // Utilities, LORBETO, PALinkObjects and PLX51PBM through their own encoders and decoders.
    public class LibraryTests
    {
        [Fact]
        public void EPathFromRoutePathDecodesBackToTheSamePath()
        {
            // The leading IP address is not part of the EPath, so decoding it gives back only the
            // port and link pairs "1,0,2,5".
            EPath ePath = CIPDefinitions.RemainingEPathFromPath("192.0.2.1,1,0,2,5");
            Assert.Equal("1,0,2,5", CIPDefinitions.PathStringFromEPath(ePath));
        }

        [Fact]
        public void GenericResponseEncodesAndDecodes()
        {
            var sent = new GenericResponse { Service = CIPServiceCodes.GetAttributeSingle, GeneralStatus = CIPGeneralStatusCodes.AttributeNotSupported, AdditionalStatus = new byte[] { 1, 0 }, Data = new byte[] { 7, 8, 9 } };
            sent.Encode();
            // The encoded service byte is GetAttributeSingle 0x0E with the reply bit 0x80 set:
            // 0x0E | 0x80 = 0x8E.
            Assert.Equal(0x8E, sent.RawData[0]);
            var got = new GenericResponse { RawData = sent.RawData };
            Assert.True(got.Decode());
            Assert.Equal(CIPGeneralStatusCodes.AttributeNotSupported, got.GeneralStatus);
            Assert.Equal(new byte[] { 7, 8, 9 }, got.Data);
            // A request (no reply bit) and a short buffer are refused.
            Assert.False(new GenericResponse { RawData = new byte[] { 0x0E, 0, 0, 0 } }.Decode());
            Assert.False(new GenericResponse { RawData = new byte[] { 0x8E, 0 } }.Decode());
        }

        [Fact]
        public void IdentityObjectDecodesFromBytes()
        {
            var sent = new IdentityObject { VendorID = 1370, DeviceType = 12, ProductCode = 119, MajorRev = 2, MinorRev = 5, SerialNumber = 0x01020304, ProductName = "PA Link/B" };
            sent.Encode();
            var got = new IdentityObject { RawData = sent.RawData };
            Assert.True(got.Decode());
            Assert.Equal("PA Link/B", got.ProductName);
            Assert.Equal(119, got.ProductCode);
            // Major 2 and minor 5 give 2 + 5 / 1000 = 2.005, compared to three decimals.
            Assert.Equal(2.005f, got.RevisionFloat, 3);
            // Ten bytes are too few for an identity, so Decode returns false.
            Assert.False(new IdentityObject { RawData = new byte[10] }.Decode());
        }

        [Fact]
        public void PALinkGeneralStatusDecodesStateAndLiveList()
        {
            // 97 bytes include the optional primary interface byte at index 96; 95 bytes are
            // refused.
            byte[] raw = new byte[97];
            raw[1] = 0x01;              // status bit 8: OPERATIONAL
            raw[6] = 2;                 // master node address
            // With integer division 5 / 8 = 0, so station 5 is bit 5 of byte 27.
            raw[27 + 5 / 8] = 1 << 5;   // station 5 in the live list
            raw[96] = 1;                // the optional primary interface: Modbus TCP Slave
            var status = new PALinkObjectGeneralStatus { RawData = raw };
            Assert.True(status.Decode());
            Assert.Equal("OPERATIONAL", status.ProfibusState);
            Assert.Equal(2, status.MasterNodeAddress);
            Assert.True(status.SlavesLiveList[5]);
            Assert.False(status.SlavesLiveList[4]);
            Assert.Equal(PALinkInterfaceType.ModbusTCPSlave, status.PrimaryInterface);
            Assert.False(new PALinkObjectGeneralStatus { RawData = new byte[95] }.Decode());
        }

        [Fact]
        public void Class2AbortRequestsDecodeWhatTheyEncode()
        {
            var sent = new PALinkDPV1Class2AbortRequest { ConnectionReference = 4, Subnet = 1, InstanceReasonCode = 9 };
            sent.Encode();
            var got = new PALinkDPV1Class2AbortRequest { RawData = sent.RawData };
            Assert.True(got.Decode());
            Assert.Equal(new byte[] { 4, 1, 9 }, new[] { got.ConnectionReference, got.Subnet, got.InstanceReasonCode });
            // The PLX51PBM abort request must round-trip the same three fields as the PALink one.
            var pspbSent = new PLX51PBM.CIPObjects.PSPBDPV1Class2AbortRequest { ConnectionReference = 4, Subnet = 1, InstanceReasonCode = 9 };
            pspbSent.Encode();
            var pspbGot = new PLX51PBM.CIPObjects.PSPBDPV1Class2AbortRequest { RawData = pspbSent.RawData };
            Assert.True(pspbGot.Decode());
            Assert.Equal(new byte[] { 4, 1, 9 }, new[] { pspbGot.ConnectionReference, pspbGot.Subnet, pspbGot.InstanceReasonCode });
        }

        [Fact]
        public void StringHelperConvertsWithDefault()
        {
            Assert.Equal(12, Utilities.StringHelper.ToByte("12", 0));
            // "x" does not parse, so the default 3 comes back.
            Assert.Equal(3, Utilities.StringHelper.ToByte("x", 3));
        }
    }
}
