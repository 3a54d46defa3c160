// Stand-in for the gateway device, used by the examples and tests: not a device, only enough of
// one for the project's code to run. This file holds the CIP side: the identity of each device
// kind, a table of attributes and the service handlers.
using System;
using System.Collections.Generic;
using LORBETO.CIP;
using Utilities;

namespace GatewaySim
{
    /// <summary>
    /// One CIP request as a handler sees it. An ID the request path does not hold is -1.
    /// </summary>
    public class CipRequest
    {
        public byte Service;
        public int ClassId;
        public int InstanceId;
        public int AttributeId;
        public byte[] Data;
    }

    /// <summary>
    /// Answers one request; build the reply with GatewayDevice.Reply.
    /// </summary>
    public delegate GenericResponse CipHandler(CipRequest request);

    /// <summary>
    /// The simulated device: identity from its kind, the field stations it has, a table of
    /// attributes served by Get_Attribute_Single, and handlers for other services, one per
    /// (service, class). A kind adds its services with AddHandler and its attributes with
    /// SetAttribute, called from the constructor. Requests from all sessions run one at a
    /// time under Lock, so handlers may keep state without locking.
    /// </summary>
    public class GatewayDevice
    {
        private readonly Dictionary<(byte service, ushort classId), CipHandler> handlers = new Dictionary<(byte, ushort), CipHandler>();
        private readonly Dictionary<(ushort classId, ushort instanceId, ushort attributeId), byte[]> attributes = new Dictionary<(ushort, ushort, ushort), byte[]>();

        /// <summary>
        /// Device kind from the command line: pa, ff, ilx56, hart or hart8.
        /// </summary>
        public string Kind { get; private set; }

        /// <summary>
        /// Identity object (class 1, instance 1).
        /// </summary>
        public IdentityObject Identity { get; private set; }

        /// <summary>
        /// Field station addresses the device simulates.
        /// </summary>
        public List<byte> Stations { get; private set; }

        /// <summary>
        /// Held while a request is answered.
        /// </summary>
        public readonly object Lock = new object();

        /// <summary>
        /// Creates the device of that kind; productName, when given, replaces the kind's name.
        /// </summary>
        public GatewayDevice(string kind, IEnumerable<byte> stations, string productName = null)
        {
            Kind = kind;
            Identity = IdentityForKind(kind);
            if (Identity == null) throw new ArgumentException("Unknown device kind " + kind);
            if (productName != null) Identity.ProductName = productName;
            Stations = new List<byte>(stations ?? new byte[0]);

            for (ushort attributeId = 1; attributeId <= 8; attributeId++)
            {
                SetAttribute(0x01, 0x01, attributeId, Identity.EncodeAttribute(attributeId));
            }
            AddHandler((byte)CIPServiceCodes.GetAttributesAll, 0x01, GetIdentityAll);

            // Each kind registers its own services and attributes here, from a class of its own,
            // e.g. if (kind == "pa") PALinkServices.Register(this);
            if (kind == "pa") PALinkServices.Register(this);
            if (kind == "ff") FFLinkServices.Register(this);
            if (kind == "ilx56") ILX56Services.Register(this);
            if (kind == "hart" || kind == "hart8") HARTServices.Register(this);
        }

        /// <summary>
        /// Identity of each kind, as the DTMs check it on connect: the direct DTMs compare the
        /// product name, the FT DTMs vendor, device type and product code.
        /// </summary>
        public static IdentityObject IdentityForKind(string kind)
        {
            IdentityObject identity = new IdentityObject();
            identity.DeviceType = 12;
            identity.MajorRev = 2;
            identity.MinorRev = 1;
            identity.State = IdentityObject.IdentityState.Operational;
            identity.Status.Configured = true;
            identity.Status.ExtendedStatus = IdentityObjectStatus.IdentityExtendedDeviceStatus.NoIOConnections;
            switch (kind)
            {
                case "pa": identity.VendorID = 1370; identity.ProductCode = 119; identity.ProductName = "PA Link/B"; identity.SerialNumber = 0x00010001; break;
                case "ff": identity.VendorID = 1370; identity.ProductCode = 120; identity.ProductName = "FF Link/B"; identity.SerialNumber = 0x00010002; break;
                case "ilx56": identity.VendorID = 309; identity.ProductCode = 5228; identity.ProductName = "ILX56-PBM"; identity.SerialNumber = 0x00010003; break;
                case "hart": identity.VendorID = 1370; identity.ProductCode = 150; identity.ProductName = "HART-Gateway"; identity.SerialNumber = 0x00010004; break;
                case "hart8": identity.VendorID = 1370; identity.ProductCode = 151; identity.ProductName = "DVS-HART-Gateway"; identity.SerialNumber = 0x00010005; break;
                default: return null;
            }
            return identity;
        }

        /// <summary>
        /// Registers the handler of one service on one class; it replaces an earlier one.
        /// </summary>
        public void AddHandler(byte service, ushort classId, CipHandler handler)
        {
            handlers[(service, classId)] = handler;
        }

        /// <summary>
        /// Adds or changes an attribute served by Get_Attribute_Single.
        /// </summary>
        public void SetAttribute(ushort classId, ushort instanceId, ushort attributeId, byte[] value)
        {
            attributes[(classId, instanceId, attributeId)] = value;
        }

        /// <summary>
        /// Builds a reply to request with that status and data.
        /// </summary>
        public static GenericResponse Reply(CipRequest request, CIPGeneralStatusCodes status, byte[] data = null)
        {
            GenericResponse reply = new GenericResponse();
            reply.Service = (CIPServiceCodes)request.Service;
            reply.GeneralStatus = status;
            reply.Data = data ?? new byte[0];
            return reply;
        }

        /// <summary>
        /// Answers one encoded CIP request with the encoded reply. An Unconnected_Send to the
        /// Connection Manager (class 6, instance 1) is unwrapped and its request answered; its
        /// route path is accepted as it is.
        /// </summary>
        public byte[] Process(byte[] rawRequest)
        {
            CustomRequestWithEPath parsed = new CustomRequestWithEPath();
            parsed.RawData = rawRequest;
            CipRequest request = new CipRequest();
            request.Service = rawRequest.Length > 0 ? rawRequest[0] : (byte)0;
            request.Data = new byte[0];

            GenericResponse reply;
            if (!parsed.Decode())
            {
                reply = Reply(request, CIPGeneralStatusCodes.PathSegmentError);
            }
            else
            {
                parsed.EPath.PackingType = EPath.EPathPackingType.Padded;
                request.ClassId = parsed.EPath.DecodesClassID();
                request.InstanceId = parsed.EPath.DecodesInstanceID();
                request.AttributeId = parsed.EPath.DecodesAttributeID();
                request.Data = parsed.Data;

                if (request.Service == (byte)CIPServiceCodes.UnconnectedSend && request.ClassId == 0x06 && request.InstanceId == 0x01)
                {
                    byte[] embedded = EmbeddedRequest(request.Data);
                    if (embedded != null) return Process(embedded);
                    reply = Reply(request, CIPGeneralStatusCodes.NotEnoughData);
                }
                else
                {
                    lock (Lock)
                    {
                        reply = Dispatch(request);
                    }
                }
            }
            reply.Encode();
            return reply.RawData;
        }

        /// <summary>
        /// The request inside Unconnected_Send data: priority, timeout ticks, request size,
        /// request, pad, route path size in words, reserved, route path. Null if it is short.
        /// </summary>
        private static byte[] EmbeddedRequest(byte[] data)
        {
            if (data.Length < 4) return null;
            int size = BitConverter.ToUInt16(data, 2);
            int routeAt = 4 + size + size % 2;
            if (data.Length < routeAt + 2 || data.Length < routeAt + 2 + data[routeAt] * 2) return null;
            return ArrayHelper.ArraySubset(data, 4, size);
        }

        private GenericResponse Dispatch(CipRequest request)
        {
            if (request.ClassId < 0 || request.InstanceId < 0) return Reply(request, CIPGeneralStatusCodes.PathSegmentError);

            CipHandler handler;
            if (handlers.TryGetValue((request.Service, (ushort)request.ClassId), out handler)) return handler(request);
            if (request.Service == (byte)CIPServiceCodes.GetAttributeSingle) return GetAttributeSingle(request);
            if (ClassKnown(request.ClassId)) return Reply(request, CIPGeneralStatusCodes.ServiceNotSupported);
            return Reply(request, CIPGeneralStatusCodes.PathDestinationUnknown);
        }

        /// <summary>
        /// Get_Attribute_Single from the attribute table.
        /// </summary>
        private GenericResponse GetAttributeSingle(CipRequest request)
        {
            byte[] value;
            if (attributes.TryGetValue(((ushort)request.ClassId, (ushort)request.InstanceId, (ushort)request.AttributeId), out value))
            {
                return Reply(request, CIPGeneralStatusCodes.Success, value);
            }
            foreach (var key in attributes.Keys)
            {
                if (key.classId == request.ClassId && key.instanceId == request.InstanceId) return Reply(request, CIPGeneralStatusCodes.AttributeNotSupported);
            }
            if (ClassKnown(request.ClassId)) return Reply(request, CIPGeneralStatusCodes.ObjectDoesNotExist);
            return Reply(request, CIPGeneralStatusCodes.PathDestinationUnknown);
        }

        /// <summary>
        /// Get_Attribute_All of the identity object.
        /// </summary>
        private GenericResponse GetIdentityAll(CipRequest request)
        {
            if (request.InstanceId != 0x01) return Reply(request, CIPGeneralStatusCodes.ObjectDoesNotExist);
            Identity.Encode();
            return Reply(request, CIPGeneralStatusCodes.Success, Identity.RawData);
        }

        private bool ClassKnown(int classId)
        {
            foreach (var key in attributes.Keys)
            {
                if (key.classId == classId) return true;
            }
            foreach (var key in handlers.Keys)
            {
                if (key.classId == classId) return true;
            }
            return false;
        }
    }
}
