using System;
using FFLinkObjects;
using FFLinkObjects.CIPObjects;
using FFLinkObjects.FFObjects;
using GatewaySim;
using LORBETO;
using LORBETO.CIP;
using Xunit;

namespace UnitTests
{
    // The FF gateway of GatewaySim (kind "ff", H1 stations 20 and 21) as 001 GalsaRoDTM talks to
    // it: the 012 request and response classes through LORBETO.Target.
    [Collection("Gateway")]
    public class GalsaRoTests : IDisposable
    {
        readonly GatewayServer server;
        readonly Target target;

        public GalsaRoTests()
        {
            server = new GatewayServer(new GatewayDevice("ff", new byte[] { 20, 21 }), 0);
            server.Start();
            Target.Port = server.Port;
            target = new Target("log") { FullPath = "127.0.0.1", ReceiveTimeOut = 1500 };
            Assert.True(target.Connect());
        }

        public void Dispose()
        {
            target.Disconnect();
            server.Stop();
        }

        FFLinkFMSResponse Fms(FFLinkFMSCommand command, byte station, ushort index, ushort subIndex, byte[] data = null)
        {
            var request = new FFLinkFMSRequest { Command = command, StationAddress = station, Index = index, SubIndex = subIndex, Timeout = 2000, Data = data };
            request.Encode();
            byte[] reply = new byte[0];
            var status = CIPGeneralStatusCodes.Unknown;
            Assert.True(target.CustomExchange((byte)CIPServiceCodeType.FMS_Message, 0x434, 1, request.RawData, ref reply, ref status));
            var response = new FFLinkFMSResponse { RawData = reply };
            Assert.True(response.Decode());
            return response;
        }

        [Fact]
        public void FmsWriteIsReadBack()
        {
            FFLinkFMSResponse before = Fms(FFLinkFMSCommand.Read, 20, 0x0101, 0);
            Assert.Equal(FFLinkFMSStatus.OK, before.Status);
            Assert.Equal(32, before.Data.Length);

            byte[] written = new byte[32];
            for (int i = 0; i < written.Length; i++) written[i] = (byte)('A' + i % 26);
            Assert.Equal(FFLinkFMSStatus.OK, Fms(FFLinkFMSCommand.Write, 20, 0x0101, 0, written).Status);
            Assert.Equal(written, Fms(FFLinkFMSCommand.Read, 20, 0x0101, 0).Data);
            // The other station keeps its own value.
            Assert.Equal(before.Data.Length, Fms(FFLinkFMSCommand.Read, 21, 0x0101, 0).Data.Length);
            Assert.NotEqual(written, Fms(FFLinkFMSCommand.Read, 21, 0x0101, 0).Data);

            // One element of an array, then the whole array.
            Assert.Equal(FFLinkFMSStatus.OK, Fms(FFLinkFMSCommand.Write, 21, 0x0102, 2, new byte[] { 0x10 }).Status);
            Assert.Equal(new byte[] { 0x10 }, Fms(FFLinkFMSCommand.Read, 21, 0x0102, 2).Data);
            Assert.Equal(0x10, Fms(FFLinkFMSCommand.Read, 21, 0x0102, 0).Data[1]);

            // A write of the wrong size changes nothing.
            FFLinkFMSResponse refused = Fms(FFLinkFMSCommand.Write, 20, 0x0101, 0, new byte[] { 1, 2 });
            Assert.Equal(FFLinkFMSStatus.Error, refused.Status);
            Assert.Equal(written, Fms(FFLinkFMSCommand.Read, 20, 0x0101, 0).Data);
        }

        [Fact]
        public void UnknownNodeGivesAnFmsError()
        {
            FFLinkFMSResponse response = Fms(FFLinkFMSCommand.Read, 30, 0x0101, 0);
            Assert.Equal(FFLinkFMSStatus.Error, response.Status);
            Assert.NotEqual(0, response.ErrorClass);
            Assert.Empty(response.Data);
            Assert.StartsWith("FMS error class " + response.ErrorClass, response.GetErrorMessage());

            // Known node, unknown index: also an FMS error, of another class.
            FFLinkFMSResponse noObject = Fms(FFLinkFMSCommand.Read, 20, 0x7000, 0);
            Assert.Equal(FFLinkFMSStatus.Error, noObject.Status);
            Assert.NotEqual(response.ErrorClass, noObject.ErrorClass);

            // The bus statistics counted the requests.
            byte[] data = new byte[0];
            var status = CIPGeneralStatusCodes.Unknown;
            Assert.True(target.GetAttributeSingle(0x434, 1, 2, ref data, ref status));
            var statistics = new FFLinkObjectBusStatistics { RawData = data };
            Assert.True(statistics.Decode());
            Assert.Equal(2u, statistics.FMSRequests);
            Assert.Equal(2u, statistics.FMSResponsesError);
        }

        [Fact]
        public void GetOdDecodesThroughGalsaRoHelper()
        {
            FFLinkFMSResponse response = Fms(FFLinkFMSCommand.Get_OD, 20, 0x0102, 0);
            Assert.Equal(FFLinkFMSStatus.OK, response.Status);
            byte[] od = null;
            bool moreFollows = false;
            Assert.True(GalsaRoHelper.DecodeConfirmedResponseGetOD(response.Data, ref od, ref moreFollows));
            Assert.True(moreFollows);
            // Index 0x0102 big-endian, then the object code of an array.
            Assert.Equal(new byte[] { 0x01, 0x02, 0x08 }, new[] { od[0], od[1], od[2] });

            // The last object has no more following; the all-attributes form is longer.
            response = Fms(FFLinkFMSCommand.Get_OD, 20, 0x0103, 0);
            Assert.True(GalsaRoHelper.DecodeConfirmedResponseGetOD(response.Data, ref od, ref moreFollows));
            Assert.False(moreFollows);
            int shortLength = od.Length;
            response = Fms(FFLinkFMSCommand.Get_OD_All, 20, 0x0103, 0);
            Assert.True(GalsaRoHelper.DecodeConfirmedResponseGetOD(response.Data, ref od, ref moreFollows));
            Assert.True(od.Length > shortLength);
        }

        [Fact]
        public void StatusObjectsDescribeTheStations()
        {
            byte[] data = new byte[0];
            var status = CIPGeneralStatusCodes.Unknown;
            Assert.True(target.GetAttributeSingle(0x434, 1, 1, ref data, ref status));
            var general = new FFLinkObjectGeneralStatus { RawData = data };
            Assert.True(general.Decode());
            Assert.True(general.SlavesLiveList[20]);
            Assert.True(general.SlavesLiveList[21]);
            Assert.False(general.SlavesLiveList[22]);

            Assert.True(target.GetAttributeSingle(0x435, 21, 1, ref data, ref status));
            var diagnostics = new FFLinkObjectH1DeviceDiagnostics { RawData = data };
            Assert.True(diagnostics.Decode());
            Assert.Equal(21, diagnostics.Station);
            Assert.NotEqual("", diagnostics.DeviceTag);
            Assert.NotEqual("", diagnostics.DeviceId);

            Assert.False(target.GetAttributeSingle(0x435, 22, 1, ref data, ref status));
            Assert.Equal(CIPGeneralStatusCodes.ObjectDoesNotExist, status);
        }
    }
}
