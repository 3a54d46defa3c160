using System;
using System.Threading;
using LORBETO.CIP;
using LORBETO.Ethernet;
using LORBETO.EtherNetIP;
using Utilities;

namespace LORBETO
{
    /// <summary>
    /// CIP explicit messaging client for one device. It reaches the IP address at the start of
    /// FullPath over EtherNet/IP (TCP and a registered session) and sends each request unconnected
    /// with SendRRData. When FullPath goes on after the IP address (port and link pairs), the
    /// request is routed to that device inside an Unconnected_Send to the Connection Manager.
    /// One request runs at a time; a failed TCP exchange reports AbortingTCPCPUC and closes the
    /// link, so TCPConnected is false until Connect succeeds again.
    /// </summary>
    public class Target
    {
        /// <summary>
        /// TCP port of the EtherNet/IP encapsulation, shared by all targets: 44818, the EtherNet/IP
        /// port, unless the environment variable ENIP_PORT holds another port number. It may also
        /// be set in code; a change applies from the next Connect.
        /// </summary>
        public static int Port = PortFromEnvironment();

        private TCPServices tcp;
        private string fullPath;
        private double receiveTimeOut;
        private int tcpInactivityTimeOut;
        private LogEventThresholdType logEventThreshold;
        private uint sessionHandle;
        private ulong senderContext;
        private int lastExchange;
        private IdentityObject identity;
        private object lockExchange = new object();

        /// <summary>
        /// Gets/sets the CIP path: an IP address, then optional port and link pairs, e.g.
        /// "192.168.1.10" or "192.168.1.10,1,0" (see CIPDefinitions.CheckValidEtherNetIPPath).
        /// </summary>
        public string FullPath
        {
            get { return fullPath; }
            set { fullPath = value; }
        }

        /// <summary>
        /// Gets/sets how long, in milliseconds, a request waits for its reply.
        /// </summary>
        public double ReceiveTimeOut
        {
            get { return receiveTimeOut; }
            set { receiveTimeOut = value; }
        }

        /// <summary>
        /// Gets/sets, in milliseconds, how long the device keeps an idle link; a request after a
        /// longer pause opens the link again first. 0 turns this off.
        /// </summary>
        public int TcpInactivityTimeOut
        {
            get { return tcpInactivityTimeOut; }
            set { tcpInactivityTimeOut = value; }
        }

        /// <summary>
        /// Gets/sets the log level asked for by the caller. Target itself writes no log.
        /// </summary>
        public LogEventThresholdType LogEventThreshold
        {
            get { return logEventThreshold; }
            set { logEventThreshold = value; }
        }

        /// <summary>
        /// True while the TCP link is up and a session is registered.
        /// </summary>
        public bool TCPConnected
        {
            get { return tcp != null && sessionHandle != 0 && tcp.Connected; }
        }

        /// <summary>
        /// Gets the identity read by the last successful GetIdentity, or null before that.
        /// </summary>
        public IdentityObject Identity
        {
            get { return identity; }
        }

        /// <summary>
        /// Creates a target with no path. logFolder is accepted for the callers; Target keeps no
        /// log files.
        /// </summary>
        public Target(string logFolder)
        {
            fullPath = "";
            receiveTimeOut = 1500;
            tcpInactivityTimeOut = 0;
            logEventThreshold = LogEventThresholdType.None;
        }

        /// <summary>
        /// Opens the TCP link to the IP address of FullPath and registers a session. An earlier
        /// link is closed first. Returns false if the path is not valid, nothing answers, or the
        /// session is refused.
        /// </summary>
        public bool Connect()
        {
            lock (lockExchange)
            {
                CloseSession();
                if (!CIPDefinitions.CheckValidEtherNetIPPath(fullPath)) return false;

                tcp = new TCPServices();
                tcp.HostName = CIPDefinitions.IPAddressStringFromPath(fullPath);
                tcp.LocalPort = Port;
                if (!tcp.Connect() || !tcp.Connected)
                {
                    tcp.Disconnect();
                    return false;
                }

                ENIPEncap reply = Transfer(ENIPBuilder.EncodeRegisterSessionRequest());
                if (reply == null || reply.Command != ENIPEncap.ENIPCommand.RegisterSession ||
                    reply.Status != ENIPEncap.ENIPStatus.Success || reply.SessionHandle == 0)
                {
                    tcp.Disconnect();
                    return false;
                }
                sessionHandle = reply.SessionHandle;
                return true;
            }
        }

        /// <summary>
        /// Unregisters the session and closes the TCP link. Safe to call when not connected.
        /// </summary>
        public void Disconnect()
        {
            lock (lockExchange)
            {
                CloseSession();
            }
        }

        /// <summary>
        /// Reads all attributes of the identity object (class 1, instance 1) into Identity.
        /// </summary>
        public bool GetIdentity(ref CIPGeneralStatusCodes status)
        {
            GetAttributeAllRequest request = new GetAttributeAllRequest();
            request.ClassID = 0x01;
            request.InstanceID = 0x01;
            request.Encode();

            byte[] response = new byte[0];
            if (!Exchange(request.RawData, ref response, ref status)) return false;

            IdentityObject newIdentity = new IdentityObject();
            newIdentity.RawData = response;
            if (!newIdentity.Decode())
            {
                status = CIPGeneralStatusCodes.NotEnoughData;
                return false;
            }
            identity = newIdentity;
            return true;
        }

        /// <summary>
        /// Get_Attribute_Single; response is the attribute data, status the device's general
        /// status (AbortingTCPCPUC when the TCP exchange failed).
        /// </summary>
        public bool GetAttributeSingle(ushort classId, ushort instanceId, ushort attributeId, ref byte[] response, ref CIPGeneralStatusCodes status)
        {
            GetAttributeSingleRequest request = new GetAttributeSingleRequest();
            request.ClassID = classId;
            request.InstanceID = instanceId;
            request.AttributeID = attributeId;
            request.Encode();
            return Exchange(request.RawData, ref response, ref status);
        }

        /// <summary>
        /// Sends any service to class, instance and attribute with request as its data; response
        /// is the reply data.
        /// </summary>
        public bool CustomExchange(byte service, ushort classId, ushort instanceId, ushort attributeId, byte[] request, ref byte[] response, ref CIPGeneralStatusCodes status)
        {
            CustomRequest customRequest = new CustomRequest();
            customRequest.Service = service;
            customRequest.ClassID = classId;
            customRequest.InstanceID = instanceId;
            customRequest.AttributeID = attributeId;
            customRequest.Data = request ?? new byte[0];
            customRequest.Encode();
            return Exchange(customRequest.RawData, ref response, ref status);
        }

        /// <summary>
        /// Sends any service to class and instance (no attribute) with request as its data.
        /// </summary>
        public bool CustomExchange(byte service, ushort classId, ushort instanceId, byte[] request, ref byte[] response, ref CIPGeneralStatusCodes status)
        {
            CustomRequestWithEPath customRequest = new CustomRequestWithEPath();
            customRequest.Service = service;
            customRequest.EPath.PackingType = EPath.EPathPackingType.Padded;
            customRequest.EPath.AppendLogicalSegment(EPath.EPathLogicalType.ClassID, classId);
            customRequest.EPath.AppendLogicalSegment(EPath.EPathLogicalType.InstanceID, instanceId);
            customRequest.Data = request ?? new byte[0];
            customRequest.Encode();
            return Exchange(customRequest.RawData, ref response, ref status);
        }

        /// <summary>
        /// Sends one CIP request, routed when FullPath has a route, and decodes the reply. True
        /// only for general status Success.
        /// </summary>
        private bool Exchange(byte[] cipRequest, ref byte[] response, ref CIPGeneralStatusCodes status)
        {
            lock (lockExchange)
            {
                // The device drops a link left idle past its inactivity timeout.
                if (TCPConnected && tcpInactivityTimeOut > 0 && Environment.TickCount - lastExchange > tcpInactivityTimeOut)
                {
                    Connect();
                }
                if (!TCPConnected)
                {
                    status = CIPGeneralStatusCodes.AbortingTCPCPUC;
                    return false;
                }

                byte[] message = cipRequest;
                EPath route = CIPDefinitions.RemainingEPathFromPath(fullPath);
                if (route != null && route.RawData.Length > 0)
                {
                    UnconnectedSendRequest unconnectedSend = new UnconnectedSendRequest();
                    // 16 ms ticks; the route gives up before this target stops waiting.
                    unconnectedSend.Priority = 0x04;
                    unconnectedSend.TimeOut = (byte)Math.Max(1, Math.Min(255, receiveTimeOut * 0.75 / 16));
                    unconnectedSend.Data = cipRequest;
                    unconnectedSend.Path = route;
                    unconnectedSend.Encode();
                    message = unconnectedSend.RawData;
                }

                ENIPSendRRData rrData = new ENIPSendRRData();
                rrData.CommonPacketFormat.AddCPFItem(ENIPDataAddressItem.ENIPCommonPacketFormatItem.NullAddressItem);
                rrData.CommonPacketFormat.AddCPFItem(ENIPDataAddressItem.ENIPCommonPacketFormatItem.UnconnectedDataItem, message);
                rrData.Encode();

                ENIPSendRRData reply = new ENIPSendRRData();
                reply.Encap = Transfer(rrData.Encap);
                byte[] item = null;
                if (reply.Encap == null || reply.Encap.Status != ENIPEncap.ENIPStatus.Success || !reply.Decode() ||
                    !reply.CommonPacketFormat.ReturnDataFromMatchingItem(ENIPDataAddressItem.ENIPCommonPacketFormatItem.UnconnectedDataItem, ref item))
                {
                    CloseSession();
                    status = CIPGeneralStatusCodes.AbortingTCPCPUC;
                    return false;
                }

                GenericResponse cipReply = new GenericResponse();
                cipReply.RawData = item;
                if (!cipReply.Decode())
                {
                    status = CIPGeneralStatusCodes.Unknown;
                    return false;
                }
                status = cipReply.GeneralStatus;
                response = cipReply.Data;
                return status == CIPGeneralStatusCodes.Success;
            }
        }

        /// <summary>
        /// Sends one encapsulated message with this session and a new sender context, and waits
        /// up to ReceiveTimeOut for the reply with the same context. Null when the link fails.
        /// </summary>
        private ENIPEncap Transfer(ENIPEncap request)
        {
            try
            {
                senderContext++;
                request.SessionHandle = sessionHandle;
                request.SenderContext = senderContext;
                request.Encode();
                if (!tcp.SendData(request.RawData)) return null;

                byte[] received = new byte[0];
                int start = Environment.TickCount;
                while (Environment.TickCount - start < receiveTimeOut)
                {
                    byte[] chunk = new byte[0];
                    if (!tcp.ReceiveData(ref chunk)) return null;
                    ArrayHelper.AppendToArray(ref received, chunk);

                    // A whole message is the 24-byte header plus the data length it states.
                    while (received.Length >= 24 && received.Length >= 24 + BitConverter.ToUInt16(received, 2))
                    {
                        int size = 24 + BitConverter.ToUInt16(received, 2);
                        ENIPEncap reply = new ENIPEncap();
                        reply.RawData = ArrayHelper.ArraySubset(received, 0, size);
                        received = ArrayHelper.ArraySubset(received, size);
                        if (reply.Decode() && reply.SenderContext == senderContext)
                        {
                            lastExchange = Environment.TickCount;
                            return reply;
                        }
                    }
                    if (chunk.Length == 0) Thread.Sleep(1);
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Unregisters the session if there is one and closes the TCP link.
        /// </summary>
        private void CloseSession()
        {
            if (tcp == null) return;
            if (sessionHandle != 0 && tcp.Connected)
            {
                ENIPEncap unRegister = new ENIPEncap();
                unRegister.Command = ENIPEncap.ENIPCommand.UnRegisterSession;
                unRegister.SessionHandle = sessionHandle;
                unRegister.Data = new byte[0];
                unRegister.Encode();
                tcp.SendData(unRegister.RawData);
            }
            tcp.Disconnect();
            sessionHandle = 0;
        }

        private static int PortFromEnvironment()
        {
            int port;
            if (int.TryParse(Environment.GetEnvironmentVariable("ENIP_PORT"), out port) && port > 0 && port < 65536) return port;
            return 44818;
        }
    }
}
