/*
 * Drives the ILX56PBM DTM end to end against a simulated gateway. Each test gets a fresh server
 * from the constructor, stopped again in Dispose. Each test builds a frame host for the DTM's
 * ProgId and feeds it string steps through Gateway.Run. It then checks the XML the child or the
 * scan last received, or whether the child's last request was accepted. The shared "Gateway"
 * collection keeps xUnit from running these tests in parallel with other classes in that
 * collection. The last test decodes a general status block directly, with no server involved.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DTMBase;
using GatewaySim;
using ILX56PBM;
using ILX56PBM.CIPObjects;
using Jigfdt.Fdt100;
using LORBETO;
using LORBETO.CIP;
using PLX51PBM.CIPObjects;
using Xunit;

namespace UnitTests
{
    // ILX56PBMDTM online, driven by the example frame's steps against GatewaySim (kind ilx56) in
    // this process; its DPV1 Class 2 requests and replies are the little-endian PSPB layouts.
    [Collection("Gateway")]
    public class ILX56PBMTests : IDisposable
    {
        const string ProgId = "BelveVik.ILX56PBMDTM";
        readonly GatewayServer server;

        public ILX56PBMTests()
        {
            // The stations given here are the ones later asserts rely on: the scan finds 3 and 7
            // but not 4, and the observe control's live list reads 3, 5, 7.
            server = Gateway.Start("ilx56", 3, 5, 7);
        }

        public void Dispose()
        {
            // xUnit builds a new instance for each test, so every test starts and stops its own
            // server.
            server.Stop();
        }

        [Fact]
        public void ChildWritesReadsBackAndDisconnects()
        {
            Frame.Host host = Gateway.Frame(ProgId, "new");
            Gateway.Run(host, "child", "connect", "5");
            // The DPV1 schema's ConnectResponse names the reference communicationReference.
            Assert.Contains("errorCode=\"000000\"", host.Child.LastResponse);
            // The communication reference handed back on connect must parse as a Guid.
            Assert.True(Guid.TryParse(host.Child.CommRef, out _));
            Assert.True(host.Online);
            Gateway.Run(host, "child", "read", "1", "20");
            // The first read returns the value the simulator holds for slot 1, index 20 at station
            // 5; station 3 holds a different one.
            Assert.Contains("byteArray=\"05011410\"", host.Child.LastResponse);
            Gateway.Run(host, "child", "write", "1", "20", "A1B2C3");
            Assert.Contains("<WriteResponse slot=\"1\" index=\"20\"", host.Child.LastResponse);
            Gateway.Run(host, "child", "read", "1", "20");
            // Reading back the written bytes shows the write was stored, not only acknowledged.
            Assert.Contains("byteArray=\"A1B2C3\"", host.Child.LastResponse);
            Gateway.Run(host, "child", "disconnect");
            Assert.Contains("DisconnectResponse", host.Child.LastResponse);
            Gateway.Run(host, "child", "read", "1", "20");
            // Once disconnected, the child's next request is not accepted at all.
            Assert.False(host.Child.LastAccepted);
        }

        [Fact]
        public void AbortDropsTheChildConnection()
        {
            Frame.Host host = Gateway.Frame(ProgId, "new");
            Gateway.Run(host, "child", "connect", "3");
            // A frame without a DPV1 Abort element (here the DPV0 schema's) aborts nothing.
            object index = 1;
            ((IFdtCommunication)((IDtmChannel)host.Dtm).GetChannels().get_Item(ref index)).Abort(
                "<FDT xmlns=\"x-schema:FDTProfibusDPV0CommunicationSchema.xml\"><Abort communicationReference=\"" + host.Child.CommRef + "\" /></FDT>");
            // Only the frame's own abort step drops the connection, so the read after it is
            // refused.
            Gateway.Run(host, "child", "abort");
            Gateway.Run(host, "child", "read", "1", "20");
            Assert.False(host.Child.LastAccepted);
        }

        [Fact]
        public void AConnectToStationZeroLeavesTheOtherStationsClient()
        {
            Frame.Host host = Gateway.Frame(ProgId, "new", "child", "connect", "3");
            Frame.ChildDevice station3 = host.Child;
            // A second child is added and connected to station 0 while the child for station 3 is
            // still connected.
            Gateway.Run(host, "addchild", "C2", "0", "child", "connect", "0");
            object index = 1;
            // The read is issued directly on the first channel with the station 3 child object
            // kept from before.
            station3.Run((IFdtCommunication)((IDtmChannel)host.Dtm).GetChannels().get_Item(ref index), "read", new Frame.Steps(new[] { "", "1", "20" }));
            Assert.True(station3.LastAccepted);
            // The read succeeding with station 3's own value shows the station 0 connect left that
            // connection in place.
            Assert.Contains("byteArray=\"03011416\"", station3.LastResponse);
        }

        [Fact]
        public void ScanListsTheStationsWithTheirIdents()
        {
            Frame.Host host = Gateway.Frame(ProgId, "new", "scan");
            // Station 3 is reported together with the device type id the gateway gives for it.
            Assert.Contains("busAddress=\"3\" fdt:deviceTypeId=\"38659\"", host.LastScanResponse);
            Assert.Contains("busAddress=\"7\"", host.LastScanResponse);
            // Station 4 is not among the simulator's stations, so the scan must leave it out.
            Assert.DoesNotContain("busAddress=\"4\"", host.LastScanResponse);
        }

        [Fact]
        public void StationsNotThereAreRefused()
        {
            Frame.Host host = Gateway.Frame(ProgId, "new");
            // DPV0: answered at once from the master's live list.
            Gateway.Run(host, "child", "connect", "4", "dpv0");
            Assert.False(host.Child.LastAccepted);
            // The DPV0 refusal carries a non-zero error code, where the accepted connect to
            // station 3 below carries all zeros.
            Assert.Contains("errorCode=\"D70000\"", host.Child.LastResponse);
            Gateway.Run(host, "child", "connect", "3", "dpv0");
            Assert.True(host.Child.LastAccepted);
            Assert.Contains("errorCode=\"000000\"", host.Child.LastResponse);
            // DPV1: the connect response does not carry the initialize status, so the refusal
            // shows on the first read, as the DP status DPV1 not initialized.
            Gateway.Run(host, "child", "connect", "4", "child", "read", "1", "20");
            Assert.Contains("errorCode=\"0F0000\"", host.Child.LastResponse);
        }

        [Fact]
        public void AnotherGatewayOrNoneIsRefused()
        {
            // With the server stopped, nothing answers, so the connect is refused.
            server.Stop();
            Frame.Host host = Gateway.Frame(ProgId, "new");
            Gateway.Run(host, "child", "connect", "3");
            Assert.False(host.Child.LastAccepted);
            // A gateway of another kind at station 3 must also be refused.
            GatewayServer pa = Gateway.Start("pa", 3);
            try
            {
                Gateway.Run(host, "child", "connect", "3");
                Assert.False(host.Child.LastAccepted);
                // A second attempt against the same gateway is refused again.
                Gateway.Run(host, "child", "connect", "3");
                Assert.False(host.Child.LastAccepted);
                pa.Stop();
                // Swapping in an ilx56 gateway makes the same connect succeed, which shows the
                // earlier refusals came from the gateway kind.
                pa = Gateway.Start("ilx56", 3);
                Gateway.Run(host, "child", "connect", "3");
                Assert.True(host.Child.LastAccepted);
            }
            finally
            {
                // The finally block stops whichever server pa holds at that point.
                pa.Stop();
            }
        }

        [Fact]
        public void ObserveControlShowsTheMasterOfTheOnlineDTM()
        {
            Frame.Host host = Gateway.Frame(ProgId, "new");
            using (var observe = new ILX56PBMObserveUC())
            {
                // Offline the status cannot be read.
                observe.Test(host.Dtm);
                Assert.False(observe.RefreshStatus());
                Assert.Equal("No data", observe.Controls.Find("lblMaster", true).Single().Text);

                Gateway.Run(host, "child", "connect", "5");
                // After a connect the DTM is online, so the refresh can read the status.
                Assert.True(observe.RefreshStatus());
                var live = (ListBox)observe.Controls.Find("lstLive", true).Single();
                // The live list matches the stations the constructor started the server with.
                Assert.Equal(new[] { "3", "5", "7" }, live.Items.Cast<string>());
                string master = observe.Controls.Find("lblMaster", true).Single().Text;
                Assert.StartsWith("State: Operational", master);
                Assert.Contains("Mode: Standalone Master", master);
                Assert.Contains("Baud: 1500", master);
                Assert.Contains("Acyclic Clients: 1", master);
            }
            // The pictures come from the embedded resources.
            Assert.NotNull(((DTM)host.Dtm).DeviceImage);
        }

        [Fact]
        public void GeneralStatusDecodesModeAndRefusesAShortBlock()
        {
            // 96 bytes is the shortest block that decodes; 95 is refused further down.
            byte[] raw = new byte[96];
            raw[0] = 1 << 5;                // OFFLINE
            raw[1] = (1 << 3) | (1 << 4);   // redundancy enabled and active
            // Byte 8 holds the mode: 2 decodes as RedundantMaster, and 3 decodes as "Unknown".
            raw[8] = 2;
            // Byte 27 + 1 = 28, bit 1 stands for station 8 × 1 + 1 = 9.
            raw[27 + 1] = 1 << 1;           // live station 9
            var status = new PSILX56ObjectGeneralStatus { RawData = raw };
            Assert.True(status.Decode());
            Assert.Equal(PSILX56Mode.RedundantMaster, status.Mode);
            Assert.Equal("Offline", status.ProfibusState);
            Assert.Equal("Active", status.ModuleRedundancyString);
            Assert.True(status.SlavesLiveList[9]);
            raw[8] = 3;
            Assert.True(status.Decode());
            Assert.Equal("Unknown", status.ModeString);

            status.RawData = new byte[95];
            Assert.False(status.Decode());
            // A refused decode leaves Mode as the last successful decode set it, here 3.
            Assert.Equal((PSILX56Mode)3, status.Mode);
        }
    }
}
