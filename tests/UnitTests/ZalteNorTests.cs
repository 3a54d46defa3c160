using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DTMBase.ENIP;
using FtLinxComm;
using GatewaySim;
using Jigfdt.COMInterop;
using Jigfdt.Fdt100;
using LORBETO;
using Xunit;
using ZalteNor;

namespace UnitTests
{
    // 004 ZalteNorDTM created as a frame does, talking through the FtLinxComm stand-in to
    // GatewaySim in this process.
    [Collection("Gateway")]
    public class ZalteNorTests : IDisposable
    {
        const string UserInfo = "<User xmlns=\"http://tempuri.org/User.xsd\" Name=\"test\" Level=\"engineer\" Administrator=\"true\"/>";
        const string ChildConnect = "<ConnectRequest xmlns=\"http://www.opc.org/DA/asrcommlink\" SlaveAddress=\"3\" Api=\"0\"/>";

        GatewayServer server;

        public void Dispose()
        {
            if (server != null) server.Stop();
        }

        void StartGateway(string kind)
        {
            server = new GatewayServer(new GatewayDevice(kind, new byte[] { 3, 5, 7 }), 0);
            server.Start();
            Target.Port = server.Port;
        }

        static ZalteNorDTM NewDtm(Container frame)
        {
            var dtm = new ZalteNorDTM();
            ((UCOMIPersistPropertyBag)dtm).InitNew();
            IDtm iDtm = dtm;
            Assert.True(iDtm.Environment("ZalteNor1", frame));
            Assert.True(iDtm.InitNew(""));
            Assert.True(iDtm.Config(UserInfo));
            dtm.DTMDeviceConfig.SetParameterItemValue("IpAddress", "127.0.0.1");
            Assert.True(iDtm.SetCommunication(new FtLinxCommunication { ReceiveTimeOut = 1000 }));
            return dtm;
        }

        [Fact]
        public void UpConnectionOpensWhenTheIdentityMatches()
        {
            StartGateway("pa");
            var frame = new Container();
            ZalteNorDTM dtm = NewDtm(frame);

            Assert.True(dtm.InternalRequestUpConnection());
            Assert.True(frame.Online.Wait(5000));
            Assert.True(dtm.UpConnectionOpen);
            Assert.Equal(DTMBase.DTMState.Online, dtm.DTMState);
            Assert.Equal(new[] { true }, frame.OnlineStates.ToArray());
        }

        [Fact]
        public void AnotherGatewayIsRefused()
        {
            StartGateway("ff");
            var frame = new Container();
            ZalteNorDTM dtm = NewDtm(frame);
            var child = new Child();

            Assert.True(ChannelOf(dtm).ConnectRequest(child, "c1", "", ChildConnect));
            Assert.True(child.Answered.Wait(5000));
            Assert.Contains("ErrorCode=\"000000\"", child.Response);
            Assert.False(dtm.UpConnectionOpen);
            Assert.Empty(frame.OnlineStates);
        }

        [Fact]
        public void NoGatewayIsReported()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Target.Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var frame = new Container();
            ZalteNorDTM dtm = NewDtm(frame);
            var child = new Child();

            Assert.True(ChannelOf(dtm).ConnectRequest(child, "c1", "", ChildConnect));
            Assert.True(child.Answered.Wait(5000));
            Assert.Contains("ErrorCode=\"000000\"", child.Response);
            Assert.False(dtm.UpConnectionOpen);
            Assert.Empty(frame.OnlineStates);
        }

        [Fact]
        public void FtLinxCommAnswersInTheHelperShapes()
        {
            StartGateway("ff");
            var comm = new FtLinxCommunication();
            var answers = new Child();
            Assert.True(comm.ConnectRequest(answers, "i1", "", FTLinxHelper.EncodeENIPConnectRequestXML("127.0.0.1")));
            Assert.True(answers.Answered.Wait(5000));
            string commRef = ""; ushort status = 0xFFFF; LORBETO.CIP.IdentityObject identity = null;
            Assert.True(FTLinxHelper.DecodeENIPConnectResponseXML(answers.Response, ref commRef, ref status, ref identity));
            Assert.Equal(0, status);
            Assert.Equal(120, identity.ProductCode);

            // Get_Attribute_Single of the identity's product name, then one the device refuses.
            var read = new ENIPTransaction { Service = 0x0E, ClassId = 1, InstanceId = 1, AttributeId = 7 };
            byte cip = 0xFF, additional = 0; uint extended = 0; byte[] data = null;
            answers.Answered.Reset();
            Assert.True(comm.TransactionRequest("i2", FTLinxHelper.EncodeENIPDataExchangeRequestXML(commRef, read)));
            Assert.True(answers.Answered.Wait(5000));
            Assert.True(FTLinxHelper.DecodeENIPDataExchangeResponseXML(answers.Response, ref commRef, ref cip, ref extended, ref additional, ref data));
            Assert.Equal(0, cip);
            Assert.Equal("FF Link/B", Utilities.ArrayHelper.ShortStringFromArray(data));
            read.AttributeId = 99;
            answers.Answered.Reset();
            Assert.True(comm.TransactionRequest("i3", FTLinxHelper.EncodeENIPDataExchangeRequestXML(commRef, read)));
            Assert.True(answers.Answered.Wait(5000));
            Assert.True(FTLinxHelper.DecodeENIPDataExchangeResponseXML(answers.Response, ref commRef, ref cip, ref extended, ref additional, ref data));
            Assert.Equal((byte)LORBETO.CIP.CIPGeneralStatusCodes.AttributeNotSupported, cip);

            answers.Answered.Reset();
            Assert.True(comm.DisconnectRequest("i4", FTLinxHelper.EncodeENIPDisconnectRequestXML(commRef)));
            Assert.True(answers.Answered.Wait(5000));
            Assert.True(FTLinxHelper.DecodeENIPDisconnectResponseXML(answers.Response, ref commRef));
            // The connection is gone.
            Assert.False(comm.TransactionRequest("i5", FTLinxHelper.EncodeENIPDataExchangeRequestXML(commRef, read)));
        }

        static IFdtCommunication ChannelOf(ZalteNorDTM dtm)
        {
            return (IFdtCommunication)dtm.ChannelCollection.FdtChannels[0];
        }

        // The child device DTM's side of the channel (or the DTM's side of the parent's).
        class Child : IFdtCommunicationEvents
        {
            public readonly ManualResetEventSlim Answered = new ManualResetEventSlim();
            public string Response;

            public void OnConnectResponse(string invokeId, string response) { Response = response; Answered.Set(); }
            public void OnDisconnectResponse(string invokeId, string response) { Response = response; Answered.Set(); }
            public void OnTransactionResponse(string invokeId, string response) { Response = response; Answered.Set(); }
            public void OnAbort(string commRef) { }
        }

        // The least of a frame: records the online states it is told.
        class Container : IFdtContainer, IDtmEvents, IFdtActiveX, IFdtTopology
        {
            public readonly List<bool> OnlineStates = new List<bool>();
            public readonly ManualResetEventSlim Online = new ManualResetEventSlim();

            public string GetXmlSchemaPath() { return ""; }
            public bool LockDataSet(string systemTag) { return true; }
            public bool UnlockDataSet(string systemTag) { return true; }
            public bool SaveRequest(string systemTag) { return true; }

            public void OnApplicationClosed(string invokeId) { }
            public void OnErrorMessage(string systemTag, string errorMessage) { }
            public void OnFunctionChanged(string systemTag) { }
            public void OnOnlineStateChanged(string systemTag, bool onlineState)
            {
                lock (OnlineStates) OnlineStates.Add(onlineState);
                if (onlineState) Online.Set();
            }
            public void OnParameterChanged(string systemTag, string parameter) { }
            public void OnPreparedToRelease(string systemTag) { }
            public void OnPreparedToReleaseCommunication(string systemTag) { }
            public void OnProgress(string systemTag, string title, short percent, bool show) { }
            public void OnScanResponse(string invokeId, string response) { }

            public bool OpenActiveXControlRequest(string systemTag, string functionCall) { return false; }
            public bool CloseActiveXControlRequest(string invokeId) { return true; }

            public IDtm GetDtmForSystemTag(string systemTag) { return null; }
            public bool ReleaseDtmForSystemTag(string systemTag) { return true; }
            public string GetChildNodes(string systemTag, string channelPath) { return ""; }
        }
    }
}
