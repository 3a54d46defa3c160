using System;
using System.Linq;
using System.Windows.Forms;
using DTMBase;
using DTMUtilities;
using GatewaySim;
using Jigfdt.Fdt100;
using LORBETO;
using LORBETO.CIP;
using PALinkObjects;
using SolriNix;
using Xunit;

namespace UnitTests
{
    // The PA gateway services of GatewaySim, read with the 010 classes, and SolriNixDTM with its
    // observe control against them. GatewaySim runs in this process on a free port.
    [Collection("Gateway")]
    public class SolriNixTests : IDisposable
    {
        readonly GatewayServer server;

        public SolriNixTests()
        {
            server = new GatewayServer(new GatewayDevice("pa", new byte[] { 3, 5, 7 }), 0);
            server.Start();
            Target.Port = server.Port;
        }

        public void Dispose()
        {
            server.Stop();
        }

        static byte[] Exchange(Target target, byte service, byte[] request)
        {
            byte[] response = new byte[0];
            var status = CIPGeneralStatusCodes.Unknown;
            Assert.True(target.CustomExchange(service, 0x432, 1, request, ref response, ref status));
            return response;
        }

        [Fact]
        public void DPV1WriteIsReadBackAndAStationNotThereTimesOut()
        {
            var target = new Target("log") { FullPath = "127.0.0.1", ReceiveTimeOut = 1500 };
            Assert.True(target.Connect());
            var initialize = new PALinkDPV1Class2InitializeRequest { SlaveAddress = 5, Timeout = 4000, SendTimeout = 6000, FeaturesSupported_DPV1_RW = true };
            initialize.Encode();
            var connection = new PALinkDPV1Class2InitializeResponse { RawData = Exchange(target, 0x4D, initialize.RawData) };
            Assert.True(connection.Decode());
            Assert.Equal(0, connection.Status);

            var write = new PALinkDPV1Class2WriteRequest { ConnectionReference = connection.ConnectionReference, SlotNumber = 1, Index = 20, Data = new byte[] { 0x12, 0x34, 0x56 } };
            write.Encode();
            var written = new PALinkDPV1Class2WriteResponse { RawData = Exchange(target, 0x50, write.RawData) };
            Assert.True(written.Decode());
            Assert.Equal("000000", written.ErrorCodeString);

            var read = new PALinkDPV1Class2ReadRequest { ConnectionReference = connection.ConnectionReference, SlotNumber = 1, Index = 20, DataLength = 240 };
            read.Encode();
            var readBack = new PALinkDPV1Class2ReadResponse { RawData = Exchange(target, 0x4F, read.RawData) };
            Assert.True(readBack.Decode());
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56 }, readBack.Data);

            // After the abort the connection reference is no longer known.
            var abort = new PALinkDPV1Class2AbortRequest { ConnectionReference = connection.ConnectionReference };
            abort.Encode();
            Exchange(target, 0x4E, abort.RawData);
            readBack = new PALinkDPV1Class2ReadResponse { RawData = Exchange(target, 0x4F, read.RawData) };
            Assert.True(readBack.Decode());
            Assert.Equal(PSPXMDPStatus.DPV1NotInitialized, ProfibusHelper.GetDPStatus(readBack.Status));

            initialize.SlaveAddress = 4;
            initialize.Encode();
            var missing = new PALinkDPV1Class2InitializeResponse { RawData = Exchange(target, 0x4D, initialize.RawData) };
            Assert.True(missing.Decode());
            Assert.Equal(PSPXMDPStatus.Timeout, ProfibusHelper.GetDPStatus(missing.Status));
            target.Disconnect();
        }

        [Fact]
        public void ObserveControlShowsTheStationsOfTheOnlineDTM()
        {
            var frame = new TestFrame();
            var dtm = new SolriNixDTM();
            ((IDtm)dtm).Environment("PALink", frame);
            dtm.DTMDeviceConfig.SetParameterItemValue("IpAddress", "127.0.0.1");

            // A DPV0 connect takes the DTM online and is answered from the master's live list.
            Assert.True(dtm.InstanceConnectRequest("Channel 000", frame, "1", "", Dpv0Connect(5)));
            Assert.Contains("errorCode=\"000000\"", frame.LastResponse);
            Assert.False(dtm.InstanceConnectRequest("Channel 000", frame, "2", "", Dpv0Connect(4)));
            Assert.Contains("errorCode=\"D70000\"", frame.LastResponse);
            Assert.Equal(DTMState.Online, dtm.DTMState);

            using (var observe = new SolriNixObserveUC())
            {
                observe.Test(dtm);
                Assert.True(observe.RefreshStatus());
                var live = (ListBox)observe.Controls.Find("lstLive", true).Single();
                Assert.Equal(new[] { "3", "5", "7" }, live.Items.Cast<string>());
                Assert.StartsWith("State: OPERATIONAL", observe.Controls.Find("lblMaster", true).Single().Text);
            }
            dtm.InstancePrepareToReleaseCommunication();
            dtm.InstancePrepareToRelease();
        }

        static string Dpv0Connect(byte station)
        {
            return "<FDT xmlns=\"http://www.opc.org/DA/asrcommlink\"><ConnectRequest Val=\"" + station + "\"/></FDT>";
        }

        // The frame's side, as far as the DTM calls it here; the last connect response is kept.
        class TestFrame : IFdtContainer, IDtmEvents, IFdtActiveX, IFdtTopology, IFdtCommunicationEvents
        {
            public string LastResponse = "";
            public string GetXmlSchemaPath() => "";
            public bool LockDataSet(string systemTag) => true;
            public bool UnlockDataSet(string systemTag) => true;
            public bool SaveRequest(string systemTag) => true;
            public void OnApplicationClosed(string invokeId) { }
            public void OnErrorMessage(string systemTag, string errorMessage) { }
            public void OnFunctionChanged(string systemTag) { }
            public void OnOnlineStateChanged(string systemTag, bool onlineState) { }
            public void OnParameterChanged(string systemTag, string parameter) { }
            public void OnPreparedToRelease(string systemTag) { }
            public void OnPreparedToReleaseCommunication(string systemTag) { }
            public void OnProgress(string systemTag, string title, short percent, bool show) { }
            public void OnScanResponse(string invokeId, string response) { }
            public bool OpenActiveXControlRequest(string systemTag, string functionCall) => true;
            public bool CloseActiveXControlRequest(string invokeId) => true;
            public IDtm GetDtmForSystemTag(string systemTag) => null;
            public bool ReleaseDtmForSystemTag(string systemTag) => true;
            public string GetChildNodes(string systemTag, string channelPath) => "";
            public void OnConnectResponse(string invokeId, string response) { LastResponse = response; }
            public void OnDisconnectResponse(string invokeId, string response) { }
            public void OnTransactionResponse(string invokeId, string response) { }
            public void OnAbort(string commRef) { }
        }
    }
}
