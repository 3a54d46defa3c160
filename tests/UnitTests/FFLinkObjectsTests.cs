using System.Linq;
using System.Text;
using System.Xml.Linq;
using DTMUtilities;
using FFLinkObjects;
using FFLinkObjects.CIPObjects;
using FFLinkObjects.FFObjects;
using Xunit;

namespace UnitTests
{
    // FFLinkObjects and DTMUtilities' FoundationFieldbusHelper, called the way GalsaRo and VeldeTix call them.
    public class FFLinkObjectsTests
    {
        /// <summary>
        /// This is the FF H1 namespace that the encoders and decoders below expect on element
        /// names.
        /// </summary>
        const string Ff = FoundationFieldbusHelper.FFH1Namespace;

        [Fact]
        public void FmsWriteRequestEncodesToTheLayout()
        {
            FFLinkFMSRequest request = new FFLinkFMSRequest();
            request.VFDSelector = FFLinkVFDSelectorType.Application;
            request.Command = FFLinkFMSCommand.Write;
            request.Index = 0x0123;
            request.SubIndex = 2;
            request.StationAddress = 20;
            // 2000 is 0x07D0 and is written low byte first as D0 07. The index 0x0123 is written
            // the same way, as 23 01.
            request.Timeout = 2000;
            request.Data = new byte[] { 0xAA, 0xBB };
            request.Encode();

            // selector, command, station, reserved, index, subindex, timeout, length, data
            Assert.Equal(new byte[] { 1, 4, 20, 0, 0x23, 0x01, 2, 0, 0xD0, 0x07, 2, 0, 0xAA, 0xBB }, request.RawData);
            // Both DTMs' names reach the same codes.
            Assert.Equal(FFLinkFMSCommand.Get_OD_All, FFLinkFMSCommand.GetODall);
        }

        [Fact]
        public void FmsResponseDecodesDataAndErrors()
        {
            FFLinkFMSResponse response = new FFLinkFMSResponse();
            // The header is six bytes: status, error class, error code, one byte, then the data
            // length low byte first. Here the length is 3, so 1, 2, 3 is the data.
            response.RawData = new byte[] { 0, 0, 0, 0, 3, 0, 1, 2, 3 };
            Assert.True(response.Decode());
            Assert.Equal(FFLinkFMSStatus.FFOk, response.Status);
            Assert.Equal(new byte[] { 1, 2, 3 }, response.Data);

            response = new FFLinkFMSResponse();
            // Status 1 is Error. Class 6 and code 7 follow, and the length 0 means no data.
            response.RawData = new byte[] { 1, 6, 7, 0, 0, 0 };
            Assert.True(response.Decode());
            Assert.Equal(FFLinkFMSStatus.Error, response.Status);
            Assert.Equal(6, response.ErrorClass);
            Assert.Equal(7, response.ErrorCode);
            Assert.Equal("FMS error class 6 (Access), code 7", response.GetErrorMessage());

            // Too short for the header, or data length past the end.
            response.RawData = new byte[5];
            // Five bytes is one short of the six-byte header.
            Assert.False(response.Decode());
            response.RawData = new byte[] { 0, 0, 0, 0, 4, 0, 1 };
            // The length is 4 but only 1 data byte follows.
            Assert.False(response.Decode());
        }

        [Fact]
        public void GeneralStatusLiveListIsIndexedByNode()
        {
            // The 32 bytes give 256 nodes, and node n is bit n % 8 of byte n / 8, lowest bit
            // first. 0x10 is bit 4 of byte 2, so node 20. 0x40 is bit 6 of byte 31, so node 254.
            byte[] raw = new byte[32];
            raw[2] = 0x10;   // node 20
            raw[31] = 0x40;  // node 254
            FFLinkObjectGeneralStatus status = new FFLinkObjectGeneralStatus();
            status.RawData = raw;
            Assert.True(status.Decode());
            Assert.Equal(256, status.SlavesLiveList.Length);
            Assert.Equal(new[] { 20, 254 }, Enumerable.Range(0, 256).Where(n => status.SlavesLiveList[n]));

            status.RawData = new byte[31];
            // 31 bytes is one short of the 256-bit list.
            Assert.False(status.Decode());
        }

        [Fact]
        public void H1DeviceDiagnosticsDecode()
        {
            // The layout is: station at 0, OD revision at 2, profile number at 4 low byte first, a
            // 32-byte tag at 6 and a 32-byte device id at 38, 70 bytes in all.
            byte[] raw = new byte[70];
            raw[0] = 20;
            raw[2] = 3;          // OD revision 3
            raw[4] = 0x02;       // profile number 0x0102
            raw[5] = 0x01;
            Encoding.ASCII.GetBytes("PT-101").CopyTo(raw, 6);
            // The id is padded with spaces and the tag with zeros, and both come back without the
            // padding.
            Encoding.ASCII.GetBytes("0011223344-DEV-0001".PadRight(32)).CopyTo(raw, 38);
            FFLinkObjectH1DeviceDiagnostics diag = new FFLinkObjectH1DeviceDiagnostics();
            diag.RawData = raw;
            Assert.True(diag.Decode());
            Assert.Equal(20, diag.Station);
            Assert.Equal(3, diag.ODRevision);
            Assert.Equal(0x0102, diag.ProfileNumber);
            Assert.Equal("PT-101", diag.DeviceTag);
            Assert.Equal("0011223344-DEV-0001", diag.DeviceId);

            diag.RawData = new byte[69];
            // One byte short of the 70 is refused, not read with a cut id.
            Assert.False(diag.Decode());
        }

        [Fact]
        public void GetODConfirmedResponseGivesTheFirstDescription()
        {
            byte[] od = null;
            bool moreFollows = false;
            // more follows + 2 descriptions: (3 bytes) (1 byte)
            Assert.True(GalsaRoHelper.DecodeConfirmedResponseGetOD(new byte[] { 0x82, 3, 0x01, 0x00, 0x07, 1, 0x09 }, ref od, ref moreFollows));
            // The first byte 0x82 sets the more-follows bit over a count of 2. Only the first
            // description comes back, as the 3 bytes after its length byte.
            Assert.Equal(new byte[] { 0x01, 0x00, 0x07 }, od);
            Assert.True(moreFollows);

            // No description, a description running past the end, no data.
            Assert.False(GalsaRoHelper.DecodeConfirmedResponseGetOD(new byte[] { 0x00, 1, 5 }, ref od, ref moreFollows));
            // The length byte says 4 but only 2 bytes are left.
            Assert.False(GalsaRoHelper.DecodeConfirmedResponseGetOD(new byte[] { 0x01, 4, 1, 2 }, ref od, ref moreFollows));
            Assert.False(GalsaRoHelper.DecodeConfirmedResponseGetOD(null, ref od, ref moreFollows));
        }

        [Fact]
        public void H1RequestsDecodeAndResponsesParse()
        {
            XNamespace ns = Ff;
            // The connect request is only checked for its element, and no communicationReference
            // is needed.
            Assert.True(FoundationFieldbusHelper.DecodeH1ConnectRequestXML(new XElement(ns + "FDT", new XElement(ns + "ConnectRequest")).ToString()));

            string write = new XElement(ns + "FDT", new XElement(ns + "TransactionRequest", new XAttribute("communicationReference", "c1"),
                new XElement(ns + "FmsWriteRequest", new XAttribute("index", "300"), new XAttribute("subIndex", "2"), new XAttribute("data", "0A1B")))).ToString();
            // VeldeTix passes default(H1TransactionParameters), i.e. null.
            H1TransactionParameters parameters = null;
            // A null parameters object is replaced by the decoder, so callers that pass default
            // still get the fields.
            Assert.True(FoundationFieldbusHelper.DecodeH1TransactionRequestXML(write, ref parameters));
            Assert.Equal(H1TransactionType.FmsWriteRequest, parameters.TransactionType);
            Assert.Equal("c1", parameters.CommRef);
            // Index and subIndex are decimal text, and data is hex.
            Assert.Equal(300, parameters.Index);
            Assert.Equal(2, parameters.SubIndex);
            Assert.Equal(new byte[] { 0x0A, 0x1B }, parameters.RequestData);

            // There is no FDT wrapper here, so a bare TransactionRequest root is also accepted.
            string identify = new XElement(ns + "TransactionRequest", new XAttribute("communicationReference", "c1"),
                new XElement(ns + "SmIdentifyRequest", new XAttribute("nodeAddress", "20"))).ToString();
            parameters = new H1TransactionParameters();
            Assert.True(FoundationFieldbusHelper.DecodeH1TransactionRequestXML(identify, ref parameters));
            Assert.Equal(H1TransactionType.SmIdentifyRequest, parameters.TransactionType);
            Assert.Equal(20, parameters.NodeId);

            // The reply goes back to the child as a document, so it must parse.
            XDocument reply = XDocument.Parse(FoundationFieldbusHelper.EncodeH1FmsGetOdResponseXML("c1", false, 1, new byte[] { 1, 0, 7 }));
            XElement getOd = reply.Descendants(ns + "FmsGetOdResponse").Single();
            // The communication reference sits on the element around FmsGetOdResponse, not on it.
            Assert.Equal("c1", (string)getOd.Parent.Attribute("communicationReference"));
            Assert.Equal("010007", (string)getOd.Attribute("data"));
            FFLinkObjectH1DeviceDiagnostics device = new FFLinkObjectH1DeviceDiagnostics { Station = 20, DeviceTag = "PT-101" };
            reply = XDocument.Parse(FoundationFieldbusHelper.EncodeH1ScanDeviceInstancesResponseXML(new System.Collections.Generic.List<FFLinkObjectH1DeviceDiagnostics> { device }));
            Assert.Equal("20", (string)reply.Descendants(ns + "DeviceInstance").Single().Attribute("nodeAddress"));
        }

        [Fact]
        public void H1DecodersRefuseBadFrames()
        {
            XNamespace ns = Ff;
            H1TransactionParameters parameters = new H1TransactionParameters();
            string commRef = "";
            // An unclosed document is refused rather than thrown.
            Assert.False(FoundationFieldbusHelper.DecodeH1ConnectRequestXML("<FDT><ConnectRequest>"));
            Assert.False(FoundationFieldbusHelper.DecodeH1TransactionRequestXML(null, ref parameters));
            // No communicationReference; a read without its index; a request of an unknown kind.
            Assert.False(FoundationFieldbusHelper.DecodeH1TransactionRequestXML(new XElement(ns + "TransactionRequest", new XElement(ns + "FmsReadRequest", new XAttribute("index", "1"))).ToString(), ref parameters));
            Assert.False(FoundationFieldbusHelper.DecodeH1TransactionRequestXML(new XElement(ns + "TransactionRequest", new XAttribute("communicationReference", "c1"), new XElement(ns + "FmsReadRequest")).ToString(), ref parameters));
            Assert.False(FoundationFieldbusHelper.DecodeH1TransactionRequestXML(new XElement(ns + "TransactionRequest", new XAttribute("communicationReference", "c1"), new XElement(ns + "FmsStatusRequest")).ToString(), ref parameters));
            // The same parameters object was passed in each time, and the last refusal leaves its
            // type as Unknown.
            Assert.Equal(H1TransactionType.Unknown, parameters.TransactionType);
            Assert.False(FoundationFieldbusHelper.DecodeH1DisconnectRequestXML(new XElement(ns + "DisconnectRequest").ToString(), ref commRef));
            string invokeId = "", reason = "", detail = "";
            Assert.False(FoundationFieldbusHelper.DecodeH1FmsAbortRequestXML("not xml", ref commRef, ref invokeId, ref reason, ref detail));
        }

        [Fact]
        public void ChildParametersCarryAddressAndDescription()
        {
            // The tag is in the fdt namespace, and the address is on the Bus element.
            string parameters = "<FDT xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><Device fdt:tag=\"PT-101\"><Bus busAddress=\"17\"/></Device></FDT>";
            Assert.Equal(17, FoundationFieldbusHelper.GetChildParameterSlaveAddress(parameters));
            Assert.Equal("PT-101", FoundationFieldbusHelper.GetChildParameterDescription(parameters));

            string updated = FoundationFieldbusHelper.UpdateChildParameterSlaveAddress(parameters, 33);
            Assert.Equal(33, FoundationFieldbusHelper.GetChildParameterSlaveAddress(updated));
            // Without an address to change, or unparsable, the parameters come back as they were.
            Assert.Equal("<FDT/>", FoundationFieldbusHelper.UpdateChildParameterSlaveAddress("<FDT/>", 33));
            // Unparsable parameters give address 0.
            Assert.Equal(0, FoundationFieldbusHelper.GetChildParameterSlaveAddress("<FDT"));
        }
    }
}
