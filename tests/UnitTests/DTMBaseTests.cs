using System.Linq;
using System.Xml.Linq;
using DTMBase.Components;
using DTMBase.ENIP;
using LORBETO.CIP;
using Xunit;

namespace UnitTests
{
    // DTMBase pieces that need no DTM subclass.
    public class DTMBaseTests
    {
        [Fact]
        public void FTLinxDocumentsRoundTrip()
        {
            // The Class attribute carries the class id in decimal, so 0x432 reads back as "1074".
            // Data carries the request bytes as compact hex, so { 1, 2 } becomes "0102".
            var transaction = new ENIPTransaction { Service = 0x0E, ClassId = 0x432, InstanceId = 1, AttributeId = 1, RequestData = new byte[] { 1, 2 } };
            XElement request = XDocument.Parse(FTLinxHelper.EncodeENIPDataExchangeRequestXML("ref1", transaction)).Root;
            Assert.Equal("1074", (string)request.Attribute("Class"));
            Assert.Equal("0102", (string)request.Attribute("Data"));

            var identity = new IdentityObject { VendorID = 1370, ProductCode = 119, ProductName = "PA Link/B" };
            identity.Encode();
            string connect = new XElement(FTLinxHelper.ENIPNamespace + "ConnectResponse", new XAttribute("CommRef", "ref1"), new XAttribute("Status", "0"),
                new XAttribute("Identity", Utilities.ArrayHelper.ConvertArrayToCompactHexString(identity.RawData))).ToString();
            string commRef = ""; ushort status = 9; IdentityObject got = null;
            Assert.True(FTLinxHelper.DecodeENIPConnectResponseXML(connect, ref commRef, ref status, ref got));
            Assert.Equal(119, got.ProductCode);

            // Status is read as a decimal number into the CIP status byte, so "20" gives 20, not
            // 0x20.
            string data = new XElement(FTLinxHelper.ENIPNamespace + "DataExchangeResponse", new XAttribute("CommRef", "ref1"), new XAttribute("Status", "20"), new XAttribute("Data", "AB")).ToString();
            byte cip = 0, additional = 0; uint extended = 0; byte[] bytes = null;
            Assert.True(FTLinxHelper.DecodeENIPDataExchangeResponseXML(data, ref commRef, ref cip, ref extended, ref additional, ref bytes));
            Assert.Equal(20, cip);
            Assert.Equal(new byte[] { 0xAB }, bytes);

            // Not a document, or another document, is refused.
            Assert.False(FTLinxHelper.DecodeENIPDisconnectResponseXML("<x", ref commRef));
            // A well-formed DataExchangeResponse is still refused by the connect decoder, so the
            // decoders check which document they were given and not only whether it parses.
            Assert.False(FTLinxHelper.DecodeENIPConnectResponseXML(data, ref commRef, ref status, ref got));
        }

        [Fact]
        public void SetParameterDocumentGivesThePath()
        {
            // FTLinx mode is set because the path is expected in a SetParameter document, which
            // the decoder below reads back.
            var config = new DTMDeviceConfig { IsFTLinxMode = true };
            config.SetParameterItemValue("IpAddress", "127.0.0.1,1,0");
            string parameters = config.GetIDTMParameters(false, DTMBase.DTMInstanceDataState.Default);
            Assert.True(FTLinxHelper.DecodeENIPSetParameterXML(parameters, out string path));
            Assert.Equal("127.0.0.1,1,0", path);
        }

        [Fact]
        public void FunctionListHidesOnlineFunctionsOffline()
        {
            var config = new DTMDeviceConfig();
            // Of the two flags, the first limits a function to the online list. The second keeps
            // it out of both lists, as 61 never appears below.
            config.AddFunction("Configuration", 52, "", "Prog.Config", "", false, false);
            config.AddFunction("Observe", 60, "", "Prog.Observe", "", true, false);
            config.AddFunction("Hidden", 61, "", "Prog.Hidden", "", false, true);
            // Only elements that carry a FunctionID are counted, whatever element type the list
            // uses.
            string Ids(bool online) => string.Join(",", XDocument.Parse(config.GetFunctionsXML(online)).Descendants().Select(e => (string)e.Attribute("FunctionID")).Where(v => !string.IsNullOrEmpty(v)));
            Assert.Equal("52", Ids(false));
            Assert.Equal("52,60", Ids(true));
            Assert.Equal("Prog.Observe", config.GetFunctionItemFromID(60).ActiveXProgID);
        }
    }
}
