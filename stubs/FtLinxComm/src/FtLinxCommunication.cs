// Stand-in for the parent EtherNet/IP communication DTM (outside code) that the FT variants get
// through IDtm.SetCommunication, used by the examples and tests: not that DTM, only its channel.
// It reads the documents FTLinxHelper writes, sends each CIP request to the device with a
// LORBETO.Target per connection, and answers in the documents FTLinxHelper reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Jigfdt.Fdt100;
using LORBETO;
using LORBETO.CIP;
using Utilities;
using FTLinxHelper = DTMBase.ENIP.FTLinxHelper;

namespace FtLinxComm
{
    /// <summary>
    /// The channel of the parent communication DTM. ConnectRequest opens a link to the Path and
    /// reads the identity; DataExchangeRequest sends one CIP request on the link of its CommRef;
    /// DisconnectRequest closes it. Every request that is accepted returns true at once and is
    /// answered later, from a pool thread, through the callback given in ConnectRequest, one
    /// answer at a time.
    /// </summary>
    public class FtLinxCommunication : IFdtCommunication
    {
        /// <summary>
        /// Status of a data exchange whose link is gone or unknown (the FT DTMs read 252 as "no
        /// connection").
        /// </summary>
        public const byte NoConnectionStatus = 0xFC;

        private class Connection
        {
            public Target Target;
            public IFdtCommunicationEvents CallBack;
        }

        private readonly Dictionary<string, Connection> connections = new Dictionary<string, Connection>();
        private readonly object lockAnswer = new object();

        /// <summary>
        /// How long, in milliseconds, each CIP request waits for the device.
        /// </summary>
        public double ReceiveTimeOut { get; set; } = 1500;

        public bool ConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
        {
            XElement request = FindElement(fieldbusFrame, "ConnectRequest");
            if (callBack == null || request == null)
            {
                return false;
            }
            Connection connection = new Connection();
            connection.CallBack = callBack;
            connection.Target = new Target("");
            connection.Target.FullPath = (string)request.Attribute("Path") ?? "";
            connection.Target.ReceiveTimeOut = ReceiveTimeOut;
            string commRef = Guid.NewGuid().ToString();

            Answer(() =>
            {
                CIPGeneralStatusCodes status = CIPGeneralStatusCodes.AbortingTCPCPUC;
                string identity = "";
                if (connection.Target.Connect() && connection.Target.GetIdentity(ref status))
                {
                    connection.Target.Identity.Encode();
                    identity = ArrayHelper.ConvertArrayToCompactHexString(connection.Target.Identity.RawData);
                    lock (connections)
                    {
                        connections[commRef] = connection;
                    }
                }
                else
                {
                    connection.Target.Disconnect();
                }
                callBack.OnConnectResponse(invokeId, Document("ConnectResponse",
                    new XAttribute("CommRef", identity.Length > 0 ? commRef : ""),
                    new XAttribute("Status", (byte)status),
                    new XAttribute("Identity", identity)));
            });
            return true;
        }

        public bool TransactionRequest(string invokeId, string fieldbusFrame)
        {
            XElement request = FindElement(fieldbusFrame, "DataExchangeRequest");
            Connection connection = request == null ? null : GetConnection((string)request.Attribute("CommRef"));
            if (connection == null)
            {
                return false;
            }
            string commRef = (string)request.Attribute("CommRef");
            byte service = StringHelper.ToByte((string)request.Attribute("Service"), 0);
            ushort classId = StringHelper.ToUInt16((string)request.Attribute("Class"), 0);
            ushort instanceId = StringHelper.ToUInt16((string)request.Attribute("Instance"), 0);
            ushort attributeId = StringHelper.ToUInt16((string)request.Attribute("Attribute"), 0);
            byte[] data = ArrayHelper.ConvertCompactHexStringToArray((string)request.Attribute("Data") ?? "");

            Answer(() =>
            {
                CIPGeneralStatusCodes status = CIPGeneralStatusCodes.Unknown;
                byte[] response = new byte[0];
                // Attribute 0 means the request names no attribute.
                if (attributeId == 0)
                {
                    connection.Target.CustomExchange(service, classId, instanceId, data, ref response, ref status);
                }
                else
                {
                    connection.Target.CustomExchange(service, classId, instanceId, attributeId, data, ref response, ref status);
                }
                byte statusByte = status == CIPGeneralStatusCodes.AbortingTCPCPUC ? NoConnectionStatus : (byte)status;
                connection.CallBack.OnTransactionResponse(invokeId, Document("DataExchangeResponse",
                    new XAttribute("CommRef", commRef),
                    new XAttribute("Status", statusByte),
                    new XAttribute("ExtendedStatus", 0),
                    new XAttribute("AdditionalStatus", 0),
                    new XAttribute("Data", ArrayHelper.ConvertArrayToCompactHexString(statusByte == 0 ? response ?? new byte[0] : new byte[0]))));
            });
            return true;
        }

        public bool DisconnectRequest(string invokeId, string fieldbusFrame)
        {
            XElement request = FindElement(fieldbusFrame, "DisconnectRequest");
            string commRef = request == null ? null : (string)request.Attribute("CommRef");
            Connection connection = GetConnection(commRef);
            if (connection == null)
            {
                return false;
            }
            lock (connections)
            {
                connections.Remove(commRef);
            }
            Answer(() =>
            {
                connection.Target.Disconnect();
                connection.CallBack.OnDisconnectResponse(invokeId, Document("DisconnectResponse", new XAttribute("CommRef", commRef)));
            });
            return true;
        }

        public void Abort(string fieldbusFrame)
        {
        }

        public string GetSupportedProtocols()
        {
            return "";
        }

        public bool SequenceBegin(string fieldbusFrame)
        {
            return false;
        }

        public bool SequenceEnd(string fieldbusFrame)
        {
            return false;
        }

        public bool SequenceStart(string fieldbusFrame)
        {
            return false;
        }

        /// <summary>
        /// Runs the work and its answer on a pool thread, after the request has returned. Answers
        /// go out one at a time; an exception thrown by the DTM's callback is dropped, as a COM
        /// caller would only see a failed HRESULT.
        /// </summary>
        private void Answer(Action work)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                lock (lockAnswer)
                {
                    try
                    {
                        work();
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("FtLinxComm: answer failed - " + ex.Message);
                    }
                }
            });
        }

        private Connection GetConnection(string commRef)
        {
            lock (connections)
            {
                Connection connection;
                return commRef != null && connections.TryGetValue(commRef, out connection) ? connection : null;
            }
        }

        private static string Document(string name, params object[] attributes)
        {
            return new XElement(FTLinxHelper.ENIPNamespace + name, attributes).ToString(SaveOptions.DisableFormatting);
        }

        private static XElement FindElement(string xml, string name)
        {
            try
            {
                return XDocument.Parse(xml).Descendants(FTLinxHelper.ENIPNamespace + name).FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
