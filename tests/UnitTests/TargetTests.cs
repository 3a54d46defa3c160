using System;
using System.Net;
using System.Net.Sockets;
using GatewaySim;
using LORBETO;
using LORBETO.CIP;
using Xunit;

namespace UnitTests
{
    // LORBETO.Target against GatewaySim, started in this process on 127.0.0.1 with a free port.
    [Collection("Gateway")]
    public class TargetTests : IDisposable
    {
        readonly GatewayServer server;

        public TargetTests()
        {
            // Only stations 3 and 5 are live on this gateway.
            server = new GatewayServer(new GatewayDevice("pa", new byte[] { 3, 5 }), 0);
            server.Start();
            Target.Port = server.Port;
        }

        public void Dispose()
        {
            server.Stop();
        }

        static Target Connect(string path)
        {
            var target = new Target("log") { FullPath = path, ReceiveTimeOut = 1500 };
            Assert.True(target.Connect());
            Assert.True(target.TCPConnected);
            return target;
        }

        [Fact]
        public void ConnectsAndReadsTheIdentity()
        {
            Target target = Connect("127.0.0.1");
            var status = CIPGeneralStatusCodes.Unknown;
            Assert.True(target.GetIdentity(ref status));
            Assert.Equal(CIPGeneralStatusCodes.Success, status);
            Assert.Equal("PA Link/B", target.Identity.ProductName);
            Assert.Equal(1370, target.Identity.VendorID);
            Assert.Equal(119, target.Identity.ProductCode);
            target.Disconnect();
            Assert.False(target.TCPConnected);
        }

        [Fact]
        public void GetAttributeSingleReturnsTheAttributeOrTheDeviceStatus()
        {
            Target target = Connect("127.0.0.1");
            var status = CIPGeneralStatusCodes.Unknown;
            byte[] response = new byte[0];
            // Class 1, instance 1, attribute 7 is the identity object's product name, returned as
            // a short string.
            Assert.True(target.GetAttributeSingle(1, 1, 7, ref response, ref status));
            Assert.Equal("PA Link/B", Utilities.ArrayHelper.ShortStringFromArray(response));

            Assert.False(target.GetAttributeSingle(1, 1, 99, ref response, ref status));
            Assert.Equal(CIPGeneralStatusCodes.AttributeNotSupported, status);
            Assert.False(target.GetAttributeSingle(1, 2, 1, ref response, ref status));
            Assert.Equal(CIPGeneralStatusCodes.ObjectDoesNotExist, status);
            // Class 0x300 is unknown to the gateway, which gives a path error rather than a
            // missing object.
            Assert.False(target.GetAttributeSingle(0x300, 1, 1, ref response, ref status));
            Assert.Equal(CIPGeneralStatusCodes.PathDestinationUnknown, status);
            Assert.False(target.CustomExchange(0x10, 1, 1, 7, new byte[] { 1 }, ref response, ref status));
            Assert.Equal(CIPGeneralStatusCodes.ServiceNotSupported, status);
            // The link stays up after refusals.
            Assert.True(target.TCPConnected);
            target.Disconnect();
        }

        [Fact]
        public void RoutedPathGoesThroughUnconnectedSend()
        {
            // The route after the address makes every request travel inside an unconnected send.
            Target target = Connect("127.0.0.1,1,0");
            var status = CIPGeneralStatusCodes.Unknown;
            Assert.True(target.GetIdentity(ref status));
            Assert.Equal("PA Link/B", target.Identity.ProductName);
            byte[] response = new byte[0];
            Assert.True(target.CustomExchange(0x0E, 1, 1, 1, null, ref response, ref status));
            // Attribute 1 is the vendor ID, little-endian: 0x5A, 0x05 is 0x055A = 1370.
            Assert.Equal(new byte[] { 0x5A, 0x05 }, response);
            // This overload takes no attribute number.
            Assert.False(target.CustomExchange(0x33, 1, 1, new byte[0], ref response, ref status));
            Assert.Equal(CIPGeneralStatusCodes.ServiceNotSupported, status);
            target.Disconnect();
        }

        [Fact]
        public void NoDeviceFailsWithAbortingTCPCPUC()
        {
            // A device that goes away: the next exchange fails and the link is down.
            Target target = Connect("127.0.0.1");
            // A shorter timeout keeps the failing exchange quick.
            target.ReceiveTimeOut = 300;
            server.Stop();
            var status = CIPGeneralStatusCodes.Unknown;
            byte[] response = new byte[0];
            Assert.False(target.GetAttributeSingle(1, 1, 1, ref response, ref status));
            Assert.Equal(CIPGeneralStatusCodes.AbortingTCPCPUC, status);
            Assert.False(target.TCPConnected);

            // A port where nothing listens.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Target.Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Assert.False(target.Connect());
            status = CIPGeneralStatusCodes.Unknown;
            // A target that failed to connect reports the same status as one whose link dropped.
            Assert.False(target.GetIdentity(ref status));
            Assert.Equal(CIPGeneralStatusCodes.AbortingTCPCPUC, status);
        }
    }
}
