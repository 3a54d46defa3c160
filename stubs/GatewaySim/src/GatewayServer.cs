// Stand-in for the gateway device, used by the examples and tests: not a device, only enough of
// one for the project's code to run. This file holds the EtherNet/IP side: a TCP server on
// 127.0.0.1 answering the encapsulation commands, with a thread per client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LORBETO.EtherNetIP;
using Utilities;
using SocketAddress = LORBETO.EtherNetIP.SocketAddress;

namespace GatewaySim
{
    /// <summary>
    /// EtherNet/IP server on 127.0.0.1: RegisterSession, UnRegisterSession, ListIdentity and
    /// SendRRData (unconnected CIP requests, answered by the device). Every client gets its own
    /// thread and session.
    /// </summary>
    public class GatewayServer
    {
        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private int lastSessionHandle;
        private volatile bool running;

        /// <summary>
        /// The device that answers the CIP requests.
        /// </summary>
        public GatewayDevice Device { get; private set; }

        /// <summary>
        /// The TCP port listened on; with port 0 given, the free port chosen at Start.
        /// </summary>
        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public GatewayServer(GatewayDevice device, int port)
        {
            Device = device;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            listener.Start();
            running = true;
            Thread acceptThread = new Thread(AcceptClients);
            acceptThread.IsBackground = true;
            acceptThread.Start();
        }

        /// <summary>
        /// Stops listening and closes every client.
        /// </summary>
        public void Stop()
        {
            running = false;
            listener.Stop();
            lock (clients)
            {
                foreach (TcpClient client in clients) client.Close();
                clients.Clear();
            }
        }

        private void AcceptClients()
        {
            while (running)
            {
                try
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (clients) clients.Add(client);
                    Thread clientThread = new Thread(() => Serve(client));
                    clientThread.IsBackground = true;
                    clientThread.Start();
                }
                catch (Exception)
                {
                    if (!running) return;
                }
            }
        }

        /// <summary>
        /// Reads one encapsulated message after another and answers it, until the client closes,
        /// unregisters its session, or the server stops.
        /// </summary>
        private void Serve(TcpClient client)
        {
            uint session = 0;
            try
            {
                NetworkStream stream = client.GetStream();
                while (running)
                {
                    byte[] message = ReadExactly(stream, 24);
                    if (message == null) break;
                    byte[] data = ReadExactly(stream, BitConverter.ToUInt16(message, 2));
                    if (data == null) break;
                    ArrayHelper.AppendToArray(ref message, data);

                    ENIPEncap request = new ENIPEncap();
                    request.RawData = message;
                    request.Decode();
                    if (request.Command == ENIPEncap.ENIPCommand.UnRegisterSession) break;

                    ENIPEncap reply = Answer(request, ref session);
                    reply.Encode();
                    stream.Write(reply.RawData, 0, reply.RawData.Length);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                lock (clients) clients.Remove(client);
                client.Close();
            }
        }

        private ENIPEncap Answer(ENIPEncap request, ref uint session)
        {
            ENIPEncap reply = new ENIPEncap();
            reply.Data = new byte[0];
            switch (request.Command)
            {
                case ENIPEncap.ENIPCommand.RegisterSession:
                    if (request.Data.Length < 4 || BitConverter.ToUInt16(request.Data, 0) != 1)
                    {
                        reply.Status = ENIPEncap.ENIPStatus.UnsupportedProtocolVersion;
                        reply.Data = new byte[] { 1, 0, 0, 0 };
                        break;
                    }
                    session = (uint)Interlocked.Increment(ref lastSessionHandle);
                    reply.Data = request.Data;
                    break;
                case ENIPEncap.ENIPCommand.ListIdentity:
                    reply.Data = ListIdentityData();
                    break;
                case ENIPEncap.ENIPCommand.SendRRData:
                    if (session == 0 || request.SessionHandle != session)
                    {
                        reply.Status = ENIPEncap.ENIPStatus.InvalidSessionHandle;
                        break;
                    }
                    ENIPSendRRData rrData = new ENIPSendRRData();
                    rrData.Encap = request;
                    byte[] cipRequest = null;
                    if (!rrData.Decode() || !rrData.CommonPacketFormat.ReturnDataFromMatchingItem(ENIPDataAddressItem.ENIPCommonPacketFormatItem.UnconnectedDataItem, ref cipRequest))
                    {
                        reply.Status = ENIPEncap.ENIPStatus.InvalidData;
                        break;
                    }
                    ENIPSendRRData rrReply = new ENIPSendRRData();
                    rrReply.Timeout = 0;
                    rrReply.CommonPacketFormat.AddCPFItem(ENIPDataAddressItem.ENIPCommonPacketFormatItem.NullAddressItem);
                    rrReply.CommonPacketFormat.AddCPFItem(ENIPDataAddressItem.ENIPCommonPacketFormatItem.UnconnectedDataItem, Device.Process(cipRequest));
                    rrReply.Encode();
                    reply = rrReply.Encap;
                    break;
                default:
                    reply.Status = ENIPEncap.ENIPStatus.InvalidCommand;
                    break;
            }
            reply.Command = request.Command;
            reply.SessionHandle = request.Command == ENIPEncap.ENIPCommand.RegisterSession ? session : request.SessionHandle;
            reply.SenderContext = request.SenderContext;
            reply.Options = request.Options;
            return reply;
        }

        /// <summary>
        /// ListIdentity reply data: one CIP identity item (type 0x0C) holding the protocol
        /// version, the socket address and the identity.
        /// </summary>
        private byte[] ListIdentityData()
        {
            SocketAddress socketAddress = new SocketAddress();
            socketAddress.Family = 2;
            socketAddress.Port = (ushort)Port;
            socketAddress.AddressString = "127.0.0.1";
            socketAddress.Encode();
            Device.Identity.Encode();

            byte[] item = BitConverter.GetBytes((ushort)1);
            ArrayHelper.AppendToArray(ref item, socketAddress.RawData);
            ArrayHelper.AppendToArray(ref item, Device.Identity.RawData);

            byte[] data = BitConverter.GetBytes((ushort)1);
            ArrayHelper.AppendToArray(ref data, BitConverter.GetBytes((ushort)0x0C));
            ArrayHelper.AppendToArray(ref data, BitConverter.GetBytes((ushort)item.Length));
            ArrayHelper.AppendToArray(ref data, item);
            return data;
        }

        /// <summary>
        /// Reads exactly count bytes; null if the stream ends first.
        /// </summary>
        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0) return null;
                read += n;
            }
            return buffer;
        }
    }
}
