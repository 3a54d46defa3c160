using System;
using System.Threading;
using GatewaySim;
using Jigfdt.Fdt100;
using Xunit;
using ZalteNor;

namespace UnitTests
{
    // ZalteNorDTM through the parent communication DTM the frame hands it on "online".
    [Collection("Gateway")]
    public class ZalteNorTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a fresh instance per test, so each test starts its own gateway and Dispose
        /// stops it.
        /// </summary>
        GatewayServer server = Gateway.Start("pa", 3, 5, 7);

        public void Dispose()
        {
            server.Stop();
        }

        [Fact]
        public void ChildReadsAndWritesThroughTheParent()
        {
            Frame.Host host = Gateway.Frame("Sydenex.PALinkFTDTM", "new", "online", "child", "connect", "3");
            Assert.Contains("StatusTag=\"OK\"", host.Child.LastResponse);
            Assert.True(host.Online);
            Gateway.Run(host, "child", "write", "1", "30", "CAFE");
            Gateway.Run(host, "child", "read", "1", "30");
            Assert.Contains("Value=\"CAFE\"", host.Child.LastResponse);
        }

        [Fact]
        public void NoConnectionStatusRefusesLaterRequests()
        {
            Frame.Host host = Gateway.Frame("Sydenex.PALinkFTDTM", "new", "online", "child", "connect", "3");
            server.Stop();
            Gateway.Run(host, "child", "read", "1", "30");
            Assert.StartsWith("aborted", host.Child.LastResponse);
            // After the abort, a further request is not accepted at all.
            Gateway.Run(host, "child", "read", "1", "30");
            Assert.False(host.Child.LastAccepted);
        }

        [Fact]
        public void AScanWhoseConnectFailedCanStartAgain()
        {
            server.Stop();
            Frame.Host host = Gateway.Frame("Sydenex.PALinkFTDTM", "new");
            // get_Item takes its index by ref, so it must be a variable.
            object index = 1;
            var channel = (IFdtChannelScan)((IDtmChannel)host.Dtm).GetChannels().get_Item(ref index);
            // No parent yet: the upstream connect is refused at once.
            Assert.False(channel.ScanRequest("1"));
            Gateway.Run(host, "online");
            // The gateway is down: the connect fails later, and each failure ends the scan.
            Assert.True(channel.ScanRequest("2"));
            bool again = false;
            // ScanRequest stays refused until the failed connect has ended the scan, so poll for
            // up to 50 × 100 ms = 5 s.
            for (int i = 0; i < 50 && !(again = channel.ScanRequest("3")); i++) Thread.Sleep(100);
            Assert.True(again);
        }

        [Fact]
        public void ReleaseAbortsEveryClass2Connection()
        {
            Gateway.Frame("Sydenex.PALinkFTDTM", "new", "online", "child", "connect", "3", "child", "disconnect", "child", "connect", "3", "release");
            // The gateway's general status counts its open Class 2 connections (byte 95).
            var target = new LORBETO.Target("") { FullPath = "127.0.0.1" };
            Assert.True(target.Connect());
            byte[] raw = new byte[0];
            var cip = LORBETO.CIP.CIPGeneralStatusCodes.Unknown;
            // Release aborts the connections asynchronously, so poll for up to 20 × 100 ms = 2 s
            // until the count reaches zero.
            for (int i = 0; i < 20 && target.GetAttributeSingle(0x432, 1, 1, ref raw, ref cip) && raw[95] != 0; i++) Thread.Sleep(100);
            Assert.Equal(0, raw[95]);
        }

        [Fact]
        public void TheParentsAbortClosesTheLink()
        {
            Frame.Host host = Gateway.Frame("Sydenex.PALinkFTDTM", "new", "online", "child", "connect", "3");
            server.Stop();
            // The parent communication DTM aborts the link it lost.
            ((ZalteNorDTM)host.Dtm).UpFTCommEvents.OnAbort("");
            Assert.False(host.Online);
            // Assigned back to the field so Dispose stops this new gateway.
            server = Gateway.Start("pa", 3, 5, 7);
            // Cleared so the check below sees only the reconnect's reply, not the OK from the
            // first connect.
            host.Child.LastResponse = "";
            Gateway.Run(host, "child", "connect", "3");
            Assert.Contains("StatusTag=\"OK\"", host.Child.LastResponse);
        }

        [Fact]
        public void ObserveValuesComeThroughTheParent()
        {
            Frame.Host host = Gateway.Frame("Sydenex.PALinkFTDTM", "new", "online");
            var dtm = (ZalteNorDTM)host.Dtm;
            Assert.True(dtm.InternalRequestUpConnection());
            // The upstream connection opens asynchronously; status can only be requested once it
            // is open.
            for (int i = 0; i < 50 && !dtm.UpConnectionOpen; i++) Thread.Sleep(100);
            Assert.True(dtm.RequestPALinkGeneralStatusUpdate());
            // RawData stays null until the status reply has arrived.
            for (int i = 0; i < 50 && dtm.PALinkObjectGeneralStatus.RawData == null; i++) Thread.Sleep(100);
            Assert.True(dtm.PALinkObjectGeneralStatus.SlavesLiveList[5]);
            Assert.False(dtm.PALinkObjectGeneralStatus.SlavesLiveList[4]);
        }

        [Fact]
        public void AnotherGatewayOrNoneIsReportedToTheChild()
        {
            server.Stop();
            Frame.Host host = Gateway.Frame("Sydenex.PALinkFTDTM", "new", "online", "child", "connect", "3");
            Assert.Contains("ErrorCode=\"D70000\"", host.Child.LastResponse);
            // A gateway of another kind must give the child the same error as no gateway, and
            // leave the host offline.
            server = Gateway.Start("ff", 3);
            host = Gateway.Frame("Sydenex.PALinkFTDTM", "new", "online", "child", "connect", "3");
            Assert.Contains("ErrorCode=\"D70000\"", host.Child.LastResponse);
            Assert.False(host.Online);
        }
    }
}
