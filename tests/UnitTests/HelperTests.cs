using System.Xml.Linq;
using DTMUtilities;
using Xunit;

namespace UnitTests
{
    // DTMUtilities and PLX51PBM helpers, called the way the DTMs call them.
    public class HelperTests
    {
        /// <summary>
        /// The connect and transaction requests below are built in this namespace, as the DTMs
        /// receive them from the frame.
        /// </summary>
        const string Asr = "http://www.opc.org/DA/asrcommlink";

        [Fact]
        public void ProfibusDPV1ConnectAndReadRequestsDecodeAndTheReplyParses()
        {
            XNamespace ns = Asr;
            string connect = new XElement(ns + "ConnectRequest", new XAttribute("SlaveAddress", "5"), new XAttribute("Api", "0")).ToString();
            Assert.True(ProfibusHelper.DecodeProfibusDPV1ConnectRequestXML(connect, out byte address, out byte api));
            Assert.Equal(5, address);

            // Here the ReadRequest is nested in a TransactionRequest and carries CommRibRef; the
            // refused read further down has neither.
            string read = new XElement(ns + "TransactionRequest", new XElement(ns + "ReadRequest", new XAttribute("Slot", "1"), new XAttribute("Index", "17"), new XAttribute("CommRibRef", "c1"))).ToString();
            Assert.True(ProfibusHelper.DecodeProfibusDPV1TransactionRequestXML(read, out ProfibusTransactionType type, out byte slot, out byte index, out byte[] data, out string commRef));
            Assert.Equal(ProfibusTransactionType.ReadRequest, type);
            Assert.Equal(17, index);

            // The reply goes back to the frame as a document, so it must parse.
            XDocument reply = XDocument.Parse(ProfibusHelper.EncodeProfibusDPV1ReadResponse(commRef, slot, index, "0", new byte[] { 0xAB, 0xCD }));
            Assert.Equal("MessageDataResponse", reply.Root.Name.LocalName);

            // A connect without its slave address and a read without CommRibRef are refused.
            Assert.False(ProfibusHelper.DecodeProfibusDPV1ConnectRequestXML(new XElement(ns + "ConnectRequest").ToString(), out address, out api));
            string noRef = new XElement(ns + "ReadRequest", new XAttribute("Slot", "1"), new XAttribute("Index", "2")).ToString();
            Assert.False(ProfibusHelper.DecodeProfibusDPV1TransactionRequestXML(noRef, out type, out slot, out index, out data, out commRef));
        }

        [Fact]
        public void HartCommandZeroRequestAndReply()
        {
            byte[] request = HARTHelper.BuildReadUniqueIdentityRequest(3);
            // Polling address 3 appears as 0x83, the address with the top bit set.
            Assert.Equal(new byte[] { 4, 0, 2, 0x83, 0, 0 }, request);

            // The command 0 body is copied in at offset 10. Its second byte, 0x26, comes back as
            // ManufacturerId. Its fourth, 5, is the preamble count, and its last, 0xA3, is
            // Address3.
            byte[] reply = new byte[22];
            // Byte 4 is the packet type: 6 is accepted, and setting it to 2 further down gets the
            // same reply refused.
            reply[4] = 6;
            byte[] body = { 0xFE, 0x26, 0x11, 5, 7, 0, 0, 0, 0, 0xA1, 0xA2, 0xA3 };
            System.Buffer.BlockCopy(body, 0, reply, 10, body.Length);
            Assert.True(HARTHelper.DecodeHARTCommand0(reply, out HARTLongAddress longAddress, out byte preambles, out byte revision, out string error));
            Assert.Equal(0x26, longAddress.ManufacturerId);
            Assert.Equal(0xA3, longAddress.Address3);
            Assert.Equal(5, preambles);

            // A reply too short, or of another packet type, is refused with a reason.
            Assert.False(HARTHelper.DecodeHARTCommand0(new byte[12], out longAddress, out preambles, out revision, out error));
            Assert.Contains("too small", error);
            reply[4] = 2;
            Assert.False(HARTHelper.DecodeHARTCommand0(reply, out longAddress, out preambles, out revision, out error));
        }

        [Fact]
        public void XmlHelperReadsAttributesAndReturnsParsableDocuments()
        {
            string xml = "<a><b x=\"1\"/><b x=\"2\"/></a>";
            Assert.True(XMLHelper.GetAttributeValueFromXml(xml, "b", "x", out string first));
            Assert.Equal("1", first);
            // The plural form returns how many elements matched, and the single form takes the
            // first one.
            Assert.Equal(2, XMLHelper.GetAttributesValueFromXml(xml, "b", "x", out string[] all));
            // Unbalanced XML gives false rather than an exception.
            Assert.False(XMLHelper.GetAttributeValueFromXml("<a>", "b", "x", out first));
            Assert.Equal("b", XDocument.Parse(XMLHelper.ConvertXMLElementToString(new XElement("b"))).Root.Name.LocalName);
        }

        [Fact]
        public void HartStatusReportsTheCommunicationFault()
        {
            // With 0x80 and 0x40 together in the first byte the decode reports the parity error,
            // and 0x80 in the second byte sets DeviceMalfunction.
            var status = new PSH8ObjectHARTStatus { RawData = new byte[] { 0x80 | 0x40, 0x80 } };
            Assert.True(status.Decode());
            Assert.Equal("Parity error", status.ErrorString);
            Assert.True(status.DeviceMalfunction);
        }

        [Fact]
        public void PlxDataConversionsFollowTheEnumCodes()
        {
            Assert.Equal(PLX51PBM.PSPBMode.StandaloneMaster, PLX51PBM.PLX51PBMHelper.GetMode(1));
            // A baud value must survive the trip to its display string and back.
            Assert.Equal(PLX51PBM.PSPBBaud.Baud1500, PLX51PBM.PLX51PBMHelper.GetBAUD(PLX51PBM.PLX51PBMHelper.GetBAUDString(PLX51PBM.PSPBBaud.Baud1500)));
            Assert.True(SolriNixHelper.CheckInterfaceIsModbus(PALinkObjects.PALinkInterfaceType.ModbusTCPMaster));
        }
    }
}
