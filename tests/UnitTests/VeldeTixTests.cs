/*
 * Drives the FF gateway DTM, which reaches the gateway through a parent communication DTM that the
 * frame hands it on the "online" step. Each instance starts an ff simulator with stations 20 and
 * 21 in a field initializer. Several tests stop that server and assign a new one, so Dispose stops
 * whichever is current. Scans report while they run, so tests poll the last scan response with
 * WaitForScanResponse before asserting.
 */
using System;
using System.Threading;
using GatewaySim;
using LORBETO.CIP;
using VeldeTix;
using Xunit;

namespace UnitTests
{
    // VeldeTixDTM: the FF gateway through the parent communication DTM the frame hands it on "online".
    [Collection("Gateway")]
    public class VeldeTixTests : IDisposable
    {
        /// <summary>
        /// Not readonly, because tests replace the server mid-test and Dispose must stop the
        /// replacement.
        /// </summary>
        GatewayServer server = Gateway.Start("ff", 20, 21);

        public void Dispose()
        {
            server.Stop();
        }

        [Fact]
        public void ChildConnectOpensTheLinkAndFmsGoesThroughTheParent()
        {
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkFTDTM", "new", "online", "child", "connect", "20");
            Assert.Contains("ConnectResponse", host.Child.LastResponse);
            Assert.True(host.Online);
            // The child connect also opens the up connection to the gateway.
            Assert.True(((VeldeTixDTM)host.Dtm).UpConnectionOpen);
            Gateway.Run(host, "child", "identify", "20");
            Assert.Contains("pdTag=\"H1_DEVICE_20\"", host.Child.LastResponse);
            // The written value is read back through the parent.
            Gateway.Run(host, "child", "write", "258", "2", "11", "child", "read", "258", "0");
            Assert.Contains("data=\"08111908\"", host.Child.LastResponse);
        }

        [Fact]
        public void ScanOpensTheLinkAndAScanOnTheOpenLinkCompletes()
        {
            // Before "online" there is no parent: that scan is refused and leaves the channel free.
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkFTDTM", "new", "scan", "online", "scan");
            WaitForScanResponse(host, "nodeAddress=\"21\"");
            Assert.Contains("nodeAddress=\"21\"", host.LastScanResponse);
            Assert.True(((VeldeTixDTM)host.Dtm).UpConnectionOpen);
            // Clearing the response lets the second scan's report be told apart from the first.
            host.LastScanResponse = "";
            Gateway.Run(host, "scan");
            WaitForScanResponse(host, "nodeAddress=\"21\"");
            // On a link already open, the scan reports both simulated stations.
            Assert.Contains("nodeAddress=\"20\"", host.LastScanResponse);
            Assert.Contains("nodeAddress=\"21\"", host.LastScanResponse);
        }

        [Fact]
        public void AScanOnABadPathIsAnsweredAndALaterScanRuns()
        {
            // A scan on a path other than the simulator's still gets a ScanResponse.
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkFTDTM", "new", "setparams", "path=127.0.0.2", "online", "scan");
            Assert.Contains("ScanResponse", host.LastScanResponse);
            Gateway.Run(host, "setparams", "path=127.0.0.1", "scan");
            WaitForScanResponse(host, "nodeAddress=\"21\"");
            Assert.Contains("nodeAddress=\"21\"", host.LastScanResponse);
        }

        [Fact]
        public void AScanWhoseLinkIsAbortedEndsAndALaterScanRuns()
        {
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkFTDTM", "new", "online");
            // The parent aborts the link as the gateway is asked for a station's diagnostics.
            server.Device.AddHandler(0x0E, 0x435, request =>
            {
                ((VeldeTixDTM)host.Dtm).UpFTCommEvents.OnAbort("");
                // After the abort the request is answered with an error status.
                return GatewayDevice.Reply(request, CIPGeneralStatusCodes.ObjectDoesNotExist);
            });
            Gateway.Run(host, "scan");
            Assert.Contains("ScanResponse", host.LastScanResponse);
            server.Stop();
            // Restarting the server drops the handler added above.
            server = Gateway.Start("ff", 20, 21);
            // The abort closed the link, so "online" is given again before the next scan.
            Gateway.Run(host, "online", "scan");
            WaitForScanResponse(host, "nodeAddress=\"21\"");
            Assert.Contains("nodeAddress=\"21\"", host.LastScanResponse);
        }

        [Fact]
        public void ACancelledScanAnswersNoMore()
        {
            // Stations 30 to 249 are added so that the scan still has work left when it is
            // cancelled.
            for (byte station = 30; station < 250; station++) server.Device.Stations.Add(station);
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkFTDTM", "new", "online", "scan", "100", "cancel");
            // A report already on its way as the scan is cancelled may still arrive.
            Thread.Sleep(200);
            host.LastScanResponse = "";
            Thread.Sleep(2000);
            // Two more seconds with no report show the cancelled scan answers nothing further.
            Assert.Equal("", host.LastScanResponse);
        }

        [Fact]
        public void TheParentsAbortClosesTheLink()
        {
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkFTDTM", "new", "online", "child", "connect", "20");
            server.Stop();
            // The parent communication DTM aborts the link it lost.
            ((VeldeTixDTM)host.Dtm).UpFTCommEvents.OnAbort("");
            // The parent's abort takes the DTM offline.
            Assert.False(host.Online);
            server = Gateway.Start("ff", 20, 21);
            // After the restart, a new connect gives a working link again.
            Gateway.Run(host, "child", "connect", "20", "child", "identify", "20");
            Assert.Contains("pdTag=\"H1_DEVICE_20\"", host.Child.LastResponse);
        }

        [Fact]
        public void AScanReportsWhileItRuns()
        {
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkFTDTM", "new", "online");
            // The gateway answers nothing for 1.2 s as the scan starts.
            var busy = new ManualResetEvent(false);
            // The thread holds the device lock for 1.2 s, so the gateway cannot answer during that
            // time.
            new Thread(() => { lock (server.Device.Lock) { busy.Set(); Thread.Sleep(1200); } }).Start();
            // Waiting until the lock is held makes sure the scan starts while the gateway is busy.
            busy.WaitOne();
            Gateway.Run(host, "scan");
            Assert.Contains("ScanResponse", host.LastScanResponse);
            // The report arrives while nothing has been found yet, so it names no node.
            Assert.DoesNotContain("nodeAddress", host.LastScanResponse);
        }

        [Fact]
        public void ObserveValuesComeThroughTheParent()
        {
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkFTDTM", "new", "online");
            var dtm = (VeldeTixDTM)host.Dtm;
            Assert.True(dtm.InternalRequestUpConnection());
            // The up connection opens asynchronously; this polls for up to 5 s (50 × 100 ms).
            for (int i = 0; i < 50 && !dtm.UpConnectionOpen; i++) Thread.Sleep(100);
            Assert.True(dtm.RequestFFLinkGeneralStatusUpdate());
            Assert.True(dtm.RequestFFLinkBusStatusUpdate());
            Assert.True(dtm.RequestFFLinkPCDStatusUpdate());
            // The replies also arrive asynchronously, so this polls until both objects are set.
            for (int i = 0; i < 50 && (dtm.PCDObjectGeneralStatus == null || dtm.FFLinkObjectBusStatistics == null); i++) Thread.Sleep(100);
            Assert.True(dtm.FFLinkObjectGeneralStatus.SlavesLiveList[20]);
            // Station 22 was never started on the server, so it must not be live.
            Assert.False(dtm.FFLinkObjectGeneralStatus.SlavesLiveList[22]);
            Assert.NotNull(dtm.FFLinkObjectBusStatistics);
            Assert.NotNull(dtm.PCDObjectGeneralStatus);
        }

        [Fact]
        public void AnotherGatewaysIdentityAbortsTheChildConnect()
        {
            server.Stop();
            // A pa gateway at station 20 gives an identity of another kind.
            server = Gateway.Start("pa", 20);
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkFTDTM", "new", "online", "child", "connect", "20");
            Assert.StartsWith("aborted", host.Child.LastResponse);
            Assert.False(host.Online);
            Assert.False(((VeldeTixDTM)host.Dtm).UpConnectionOpen);
        }

        [Fact]
        public void NoConnectionStatusClosesTheLink()
        {
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkFTDTM", "new", "online", "child", "connect", "20", "child", "initiate", "20");
            Assert.True(((VeldeTixDTM)host.Dtm).UpConnectionOpen);
            server.Stop();
            Gateway.Run(host, "child", "read", "258", "0");
            // With the server gone, the read fails with an FMS service error and the link is
            // closed.
            Assert.Contains("FmsServiceError", host.Child.LastResponse);
            Assert.False(((VeldeTixDTM)host.Dtm).UpConnectionOpen);
            Gateway.Run(host, "child", "read", "258", "0");
            // With the link closed, the next read is not accepted.
            Assert.False(host.Child.LastAccepted);
        }

        /// <summary>
        /// A scan reports what it has found while it runs: this waits (at most 5 s) for the report
        /// with that text.
        /// </summary>
        static void WaitForScanResponse(Frame.Host host, string text)
        {
            // 50 tries with 100 ms between them make the 5 s limit; on a timeout this returns
            // quietly, and the caller's assert reports the failure.
            for (int i = 0; i < 50 && !host.LastScanResponse.Contains(text); i++) Thread.Sleep(100);
        }
    }
}
