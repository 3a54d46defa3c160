using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DTMBase;
using GatewaySim;
using Jigfdt.Fdt100;
using Xunit;

namespace UnitTests
{
    // The HART gateway DTMs of DTMBase, created by class name in the example frame, against
    // GatewaySim's hart (4 channels) and hart8 (8 channels) kinds in this process, stations 0, 3
    // and 20 on every channel.
    [Collection("Gateway")]
    public class HARTGatewayTests : IDisposable
    {
        const string Hart = "DTMBase.DTMHARTGateway";
        const string Dvs = "DTMBase.DTMDVSHARTGateway";

        GatewayServer server;
        Frame.Host host;

        public void Dispose()
        {
            // The DTM is released before its gateway stops, and only if a test created it.
            if (host != null) Run("release");
            server.Stop();
        }

        static string Kind(string dtm)
        {
            // Every DTM other than Hart is taken as the 8-channel kind.
            return dtm == Hart ? "hart" : "hart8";
        }

        /// <summary>
        /// GatewaySim of the DTM's kind, and a new DTM in the frame with its path set to it.
        /// </summary>
        void Start(string dtm, string productName = null)
        {
            // With port 0 the DTM is pointed at whatever port the server reports after it starts.
            server = new GatewayServer(new GatewayDevice(Kind(dtm), new byte[] { 0, 3, 20 }, productName), 0);
            server.Start();
            LORBETO.Target.Port = server.Port;
            host = new Frame.Host();
            Assert.True(host.Create(dtm));
            Run("new");
            ((DTM)host.Dtm).DTMDeviceConfig.SetParameterItemValue("IpAddress", "127.0.0.1");
        }

        void Run(params string[] words)
        {
            // Each step is asserted, so the first failing word stops the test.
            var steps = new Frame.Steps(new[] { "" }.Concat(words).ToArray());
            while (steps.More) Assert.True(host.Run(steps.Next(), steps));
        }

        [Theory]
        [InlineData(Hart)]
        [InlineData(Dvs)]
        public void GoesOnlineOnlyWithItsOwnGateway(string dtm)
        {
            Start(dtm);
            Assert.True(host.Dtm.SetCommunication(null));
            Assert.True(host.Online);
            Assert.Equal(DTMState.Online, ((DTM)host.Dtm).DTMState);

            Run("release");
            server.Stop();
            // This is the right kind of gateway under another product name, and it must be refused
            // both for a child and for SetCommunication.
            Start(dtm, "Other Gateway");
            Run("child", "connect", "3", "child", "connect", "3");
            Assert.False(host.Child.LastAccepted);
            Assert.False(host.Dtm.SetCommunication(null));
            Run("child", "connect", "3");
            Assert.False(host.Child.LastAccepted);
            server.Stop();
            // After the refusals, a matching gateway is accepted on the next connect.
            server = Gateway.Start(Kind(dtm), 0, 3, 20);
            Run("child", "connect", "3");
            Assert.True(host.Child.LastAccepted);
        }

        [Theory]
        [InlineData(Hart)]
        [InlineData(Dvs)]
        public void ScanListsTheSimulatedStations(string dtm)
        {
            Start(dtm);
            Run("online", "scan");
            foreach (string address in new[] { "0", "3", "20" })
            {
                // Leaving off the first letter matches the attribute whether it starts with d or
                // D.
                Assert.Contains("eviceAddress=\"" + address + "\"", host.LastScanResponse);
            }
            Assert.DoesNotContain("eviceAddress=\"4\"", host.LastScanResponse);
        }

        [Theory]
        [InlineData(Hart)]
        [InlineData(Dvs)]
        public void ChildConnectsRunsCommandsAndDisconnects(string dtm)
        {
            Start(dtm);
            Run("online", "child", "connect", "3");
            // The match is written to hold whether the attribute is spelt with a capital A or not.
            Assert.Contains("ddress3=\"3\"", host.Child.LastResponse);
            Assert.NotEqual("", host.Child.CommRef);

            // Command 1: PV 27.5 (0x41DC0000) in degrees Celsius (32).
            Run("child", "command", "1");
            Assert.Contains("2041DC0000", host.Child.LastResponse);

            // Command 18 writes tag, descriptor and date; command 13 reads them back.
            const string written = "C2345678ABCDEF123456789ABCDEF1234567890102";
            Run("child", "command", "18", written);
            Run("child", "command", "13");
            Assert.Contains(written, host.Child.LastResponse);

            Run("child", "disconnect");
            // The disconnect response names the comm ref it closed.
            Assert.Contains(host.Child.CommRef, host.Child.LastResponse);
            Run("child", "command", "13");
            // After the disconnect the comm ref no longer takes commands.
            Assert.False(host.Child.LastAccepted);
        }

        [Theory]
        [InlineData(Hart)]
        [InlineData(Dvs)]
        public void AbortedChildTakesNoMoreCommands(string dtm)
        {
            Start(dtm);
            Run("online", "child", "connect", "3", "child", "abort", "child", "command", "1");
            Assert.False(host.Child.LastAccepted);
        }

        [Theory]
        [InlineData(Hart)]
        [InlineData(Dvs)]
        public void AChildOnStation0LeavesTheChildOnStation3ItsClient(string dtm)
        {
            Start(dtm);
            Run("online", "child", "connect", "3");
            string station3 = host.Child.CommRef;
            Run("child", "connect", "0");
            // Connecting station 0 replaced the child's comm ref. Station 3's ref is put back to
            // show it still answers with that station's PV.
            host.Child.CommRef = station3;
            Run("child", "command", "1");
            Assert.Contains("41DC0000", host.Child.LastResponse);
        }

        [Fact]
        public void AChildConnectsAgainAfterTheGatewayDrops()
        {
            Start(Hart);
            Run("child", "connect", "3");
            // The port is kept so that the new server sits where the DTM already points.
            int port = server.Port;
            server.Stop();
            // Within 5 s of the gateway stopping, the DTM falls back from online to
            // CommunicationSet.
            Assert.True(SpinWait.SpinUntil(() => ((DTM)host.Dtm).DTMState == DTMState.CommunicationSet, 5000));
            // Only station 3 is served by the new gateway.
            server = new GatewayServer(new GatewayDevice("hart", new byte[] { 3 }), port);
            server.Start();
            Run("child", "connect", "3");
            Assert.True(host.Child.LastAccepted);
            Assert.Contains("Status=\"OK\"", host.Child.LastResponse);
        }

        [Fact]
        public void HARTObserveControlShowsThePointDevice()
        {
            Start(Hart);
            Run("online");
            using (var observe = new HARTObserveUC())
            {
                Assert.True(observe.Init("ax1", "", host.Dtm));
                // The label text is padded, so it is trimmed before comparing.
                Assert.Equal("PT1_00", Label(observe, "lblDeviceInfoTag").TrimEnd());
                Assert.True(observe.ReadDeviceHartStats(0));
                Assert.True(observe.ReadDeviceStatus(0));
                observe.PrepareToRelease();
            }
        }

        [Fact]
        public void HART8ChObserveControlShowsTheChannelValues()
        {
            Start(Dvs);
            Run("online", "child", "connect", "0", "child", "command", "1");
            using (var observe = new HART8ChObserveUC())
            {
                Assert.True(observe.Init("ax1", "", host.Dtm));
                // The scaled value is the PV of the channel's device at address 0: 20.
                Assert.Equal(20f.ToString("E"), Label(observe, "lblScaledValue"));
                Assert.Equal("2", Label(observe, "lblHARTStatsTxCount"));
                observe.PrepareToRelease();
            }
        }

        [Fact]
        public void HART8ChObserveControlOpensWithTheGatewayUnreachable()
        {
            Start(Dvs);
            server.Stop();
            // This passes if opening Observe does not throw while the gateway is down.
            Run("online", "open", "Observe", "100");
        }

        [Theory]
        [InlineData(Hart, "CommRef=\"\"")]
        [InlineData(Dvs, "CommunicationError")]
        public void AStationThatDoesNotAnswerGivesAShortCommand0Reply(string dtm, string failed)
        {
            // Station 4 is not simulated. Each kind reports this in its own way, as the inline
            // data shows.
            Start(dtm);
            Run("online", "child", "connect", "4");
            Assert.Contains(failed, host.Child.LastResponse);
        }

        [Theory]
        [InlineData(Hart, "<responseStatus Value=\"64\" />", "<exceptionStatus Value=\"1\" />")]
        [InlineData(Dvs, "<HARTResponseCode PayloadFormat=\"64\" />", "<HARTExtendedStatus PayloadFormat=\"1\" />")]
        public void ResponseCodesAndCommsErrorsReachTheChild(string dtm, string notImplemented, string timedOut)
        {
            Start(dtm);
            Run("online", "child", "connect", "3", "child", "command", "99");
            Assert.Contains(notImplemented, host.Child.LastResponse);

            // The station goes away: the gateway answers with the comms error flag and time-out.
            lock (server.Device.Lock)
            {
                // The station list is changed under the device's lock while the server runs.
                server.Device.Stations.Remove(3);
            }
            Run("child", "command", "1");
            Assert.Contains(timedOut, host.Child.LastResponse);
        }

        static string Label(Control control, string name)
        {
            // Find searches nested controls too. Single fails if the name is missing or appears
            // twice.
            return control.Controls.Find(name, true).Single().Text;
        }
    }
}
