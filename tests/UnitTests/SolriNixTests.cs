using System;
using System.Linq;
using System.Windows.Forms;
using DTMBase;
using GatewaySim;
using SolriNix;
using Xunit;

namespace UnitTests
{
    // SolriNixDTM online, driven by the example frame's steps against GatewaySim in this process.
    [Collection("Gateway")]
    public class SolriNixTests : IDisposable
    {
        readonly GatewayServer server;

        public SolriNixTests()
        {
            server = Gateway.Start("pa", 3, 5, 7);
        }

        public void Dispose()
        {
            server.Stop();
        }

        [Fact]
        public void ChildWritesReadsBackAndDisconnects()
        {
            Frame.Host host = Gateway.Frame("Sydenex.PALinkDTM", "new");
            Gateway.Run(host, "child", "connect", "5");
            // This DTM reports the connect result as a StatusTag, not as an errorCode.
            Assert.Contains("StatusTag=\"OK\"", host.Child.LastResponse);
            Assert.True(host.Online);
            Gateway.Run(host, "child", "write", "1", "20", "123456");
            Assert.Contains("ErrorCode=\"000000\"", host.Child.LastResponse);
            Gateway.Run(host, "child", "read", "1", "20");
            Assert.Contains("Value=\"123456\"", host.Child.LastResponse);
            Gateway.Run(host, "child", "disconnect");
            Assert.Contains("DisconnectResponse", host.Child.LastResponse);
            // The disconnected reference takes no more transactions.
            Gateway.Run(host, "child", "read", "1", "20");
            Assert.False(host.Child.LastAccepted);
        }

        [Fact]
        public void AbortDropsTheChildConnection()
        {
            Frame.Host host = Gateway.Frame("Sydenex.PALinkDTM", "new");
            Gateway.Run(host, "child", "connect", "3");
            Gateway.Run(host, "child", "abort");
            Gateway.Run(host, "child", "read", "1", "20");
            Assert.False(host.Child.LastAccepted);
        }

        [Fact]
        public void ScanListsTheStations()
        {
            Frame.Host host = Gateway.Frame("Sydenex.PALinkDTM", "new", "scan");
            Assert.Contains("busAddress=\"3\"", host.LastScanResponse);
            Assert.Contains("busAddress=\"7\"", host.LastScanResponse);
            Assert.DoesNotContain("busAddress=\"4\"", host.LastScanResponse);
        }

        [Fact]
        public void StationsNotThereAreRefused()
        {
            Frame.Host host = Gateway.Frame("Sydenex.PALinkDTM", "new");
            // DPV1: the initialize times out, and the DP status comes back in the connect response.
            Gateway.Run(host, "child", "connect", "4");
            // Unlike the ILX56 DTM, the refusal shows on the connect itself.
            Assert.Contains("ErrorCode=\"17000000\"", host.Child.LastResponse);
            // DPV0: answered at once from the live list.
            Gateway.Run(host, "child", "connect", "4", "dpv0");
            Assert.False(host.Child.LastAccepted);
            // The DPV0 answer spells the attribute errorCode, and the DPV1 one spells it
            // ErrorCode. Contains is case-sensitive.
            Assert.Contains("errorCode=\"D70000\"", host.Child.LastResponse);
        }

        [Fact]
        public void AnotherGatewayOrNoneIsRefused()
        {
            server.Stop();
            Frame.Host host = Gateway.Frame("Sydenex.PALinkDTM", "new");
            Gateway.Run(host, "child", "connect", "3");
            Assert.False(host.Child.LastAccepted);
            GatewayServer ff = Gateway.Start("ff", 3);
            try
            {
                Gateway.Run(host, "child", "connect", "3");
                Assert.False(host.Child.LastAccepted);
                Gateway.Run(host, "child", "connect", "3");
                Assert.False(host.Child.LastAccepted);
                ff.Stop();
                // Reassigning ff means the finally stops the pa server started here, since the ff
                // one is already stopped.
                ff = Gateway.Start("pa", 3);
                Gateway.Run(host, "child", "connect", "3");
                Assert.True(host.Child.LastAccepted);
            }
            finally
            {
                ff.Stop();
            }
        }

        [Fact]
        public void ObserveControlShowsTheStationsOfTheOnlineDTM()
        {
            Frame.Host host = Gateway.Frame("Sydenex.PALinkDTM", "new", "child", "connect", "5");
            using (var observe = new SolriNixObserveUC())
            {
                observe.Test(host.Dtm);
                Assert.True(observe.RefreshStatus());
                var live = (ListBox)observe.Controls.Find("lstLive", true).Single();
                Assert.Equal(new[] { "3", "5", "7" }, live.Items.Cast<string>());
                Assert.StartsWith("State: OPERATIONAL", observe.Controls.Find("lblMaster", true).Single().Text);
            }
        }
    }

    /// <summary>
    /// GatewaySim in this process on a free port, and the example frame driving a DTM against it.
    /// </summary>
    static class Gateway
    {
        public static GatewayServer Start(string kind, params byte[] stations)
        {
            // Port 0 lets the system pick a free port, which is read back from server.Port.
            var server = new GatewayServer(new GatewayDevice(kind, stations), 0);
            server.Start();
            // Target.Port is static, so every Target made afterwards goes to this server. The test
            // classes share the Gateway collection, which xUnit runs one test at a time, so two
            // servers never compete for it.
            LORBETO.Target.Port = server.Port;
            return server;
        }

        /// <summary>
        /// A frame with the DTM of that ProgId, its gateway path set to this machine, after the
        /// steps given.
        /// </summary>
        public static Frame.Host Frame(string progId, params string[] steps)
        {
            var host = new Frame.Host();
            Assert.True(host.Create(progId));
            // The first step runs before IpAddress is set. Connects in the later steps therefore
            // already go to 127.0.0.1.
            Run(host, steps.First());
            ((DTM)host.Dtm).DTMDeviceConfig.SetParameterItemValue("IpAddress", "127.0.0.1");
            if (steps.Length > 1) Run(host, steps.Skip(1).ToArray());
            return host;
        }

        public static void Run(Frame.Host host, params string[] words)
        {
            // host.Run must report every step as handled, even a refused connect. Whether the
            // device accepted a step is read from LastAccepted afterwards.
            var steps = new Frame.Steps(new[] { "" }.Concat(words).ToArray());
            while (steps.More) Assert.True(host.Run(steps.Next(), steps));
        }
    }
}
