using System;
using GatewaySim;
using LORBETO.CIP;
using Xunit;

namespace UnitTests
{
    // GalsaRoDTM online: the frame plays a child FF device DTM against GatewaySim's FF gateway.
    [Collection("Gateway")]
    public class GalsaRoTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts its own FF gateway with
        /// stations 20 and 21, stopped in Dispose.
        /// </summary>
        GatewayServer server = Gateway.Start("ff", 20, 21);

        public void Dispose()
        {
            server.Stop();
        }

        [Fact]
        public void ChildIdentifiesInitiatesAndReadsBackAWrite()
        {
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkDTM", "new", "child", "connect", "20", "child", "identify", "20");
            Assert.Contains("pdTag=\"H1_DEVICE_20\"", host.Child.LastResponse);
            Gateway.Run(host, "child", "initiate", "20");
            Assert.Contains("FmsInitiateResponse", host.Child.LastResponse);
            Gateway.Run(host, "child", "getod", "256");
            Assert.Contains("FmsGetOdResponse", host.Child.LastResponse);
            Gateway.Run(host, "child", "write", "258", "2", "11");
            Gateway.Run(host, "child", "read", "258", "0");
            Assert.Contains("data=\"08111908\"", host.Child.LastResponse);
        }

        [Fact]
        public void FmsErrorsReachTheChild()
        {
            // Index 999 is read after a successful initiate, so the FMS error comes from the read,
            // and its class reaches the child.
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkDTM", "new", "child", "connect", "21", "child", "initiate", "21", "child", "read", "999", "0");
            Assert.Contains("errorClass=\"3\"", host.Child.LastResponse);
        }

        [Fact]
        public void AFailedIdentifyOrInitiateIsAnswered()
        {
            // Station 33 is not among the gateway's stations 20 and 21.
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkDTM", "new", "child", "connect", "33", "child", "identify", "33");
            Assert.Contains("SmIdentifyError", host.Child.LastResponse);
            Gateway.Run(host, "child", "initiate", "33");
            Assert.Contains("FmsInitiateError", host.Child.LastResponse);
        }

        [Fact]
        public void AScanWhoseReadsFailEndsAndALaterScanRuns()
        {
            // The gateway refuses the live-list read.
            server.Device.AddHandler(0x0E, 0x434, request => GatewayDevice.Reply(request, CIPGeneralStatusCodes.ObjectDoesNotExist));
            // A refused live-list read still ends the scan with a response.
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkDTM", "new", "child", "connect", "20", "scan");
            Assert.Contains("ScanResponse", host.LastScanResponse);
            server.Stop();
            // The field is reassigned so that Dispose stops the new server.
            server = Gateway.Start("ff", 20, 21);
            // Live, but its diagnostics can't be read.
            server.Device.Stations.Add(15);
            // Station 15 is live without readable diagnostics, and it must not stop the scan from
            // listing 21.
            Gateway.Run(host, "scan");
            Assert.Contains("nodeAddress=\"21\"", host.LastScanResponse);
        }

        [Fact]
        public void ScanListsTheH1Devices()
        {
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkDTM", "new", "child", "connect", "20", "scan");
            Assert.Contains("nodeAddress=\"20\"", host.LastScanResponse);
            Assert.Contains("nodeAddress=\"21\"", host.LastScanResponse);
        }

        [Fact]
        public void AnotherGatewayIsRefused()
        {
            GatewayServer pa = Gateway.Start("pa", 20);
            try
            {
                Frame.Host host = Gateway.Frame("Sydenex.FFLinkDTM", "new", "child", "connect", "20");
                Assert.False(host.Child.LastAccepted);
                // A second connect is refused too.
                Gateway.Run(host, "child", "connect", "20");
                Assert.False(host.Child.LastAccepted);
                pa.Stop();
                pa = Gateway.Start("ff", 20);
                // Once an FF gateway answers, the same child is accepted, so an earlier refusal is
                // not kept.
                Gateway.Run(host, "child", "connect", "20");
                Assert.True(host.Child.LastAccepted);
            }
            finally
            {
                // pa refers to whichever server is current here.
                pa.Stop();
            }
        }
    }
}
