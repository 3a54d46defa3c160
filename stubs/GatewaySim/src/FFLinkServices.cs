// Stand-in for the gateway device, used by the examples and tests: not a device, only enough of
// one for the project's code to run. This file is the FF H1 gateway (kind "ff"): its general
// status and bus statistics (class 0x434, instance 1), the diagnostics of each H1 station
// (class 0x435, instance = node), the platform status (class 0x404) and the FMS service 0x66 on
// class 0x434 instance 1, answered by the simulated H1 stations from an object dictionary each
// keeps in memory. Byte layouts are those of the decoders in FFLinkObjects and PALinkObjects.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using LORBETO.CIP;

namespace GatewaySim
{
    /// <summary>
    /// Registers the FF gateway on a GatewayDevice; all state lives in one FFLink per device.
    /// </summary>
    public static class FFLinkServices
    {
        public static void Register(GatewayDevice device)
        {
            FFLink link = new FFLink(device);
            device.AddHandler((byte)CIPServiceCodes.GetAttributeSingle, FFLink.StatusClass, link.GetStatus);
            device.AddHandler((byte)CIPServiceCodes.GetAttributeSingle, FFLink.PlatformClass, link.GetPlatformStatus);
            device.AddHandler(FFLink.FmsMessage, FFLink.StatusClass, link.Fms);
            foreach (byte station in device.Stations)
            {
                device.SetAttribute(FFLink.DeviceClass, station, 1, FFLink.Diagnostics(station));
            }
        }
    }

    /// <summary>
    /// One object of an H1 station's dictionary: a simple variable (one element, sub-index 0)
    /// or an array of equal elements (sub-index 1..n, 0 = all).
    /// </summary>
    class FmsObject
    {
        public const byte SimpleVariable = 7;
        public const byte Array = 8;

        public string Name;
        public byte ObjectCode;
        public ushort DataType;         // FMS data type index: 5 Unsigned8, 6 Unsigned16, 10 OctetString
        public byte ElementSize;
        public byte[][] Elements;

        public FmsObject(string name, byte objectCode, ushort dataType, params byte[][] elements)
        {
            Name = name;
            ObjectCode = objectCode;
            DataType = dataType;
            ElementSize = (byte)elements[0].Length;
            Elements = elements;
        }

        /// <summary>
        /// The object description (big-endian, as an H1 device sends it): index, object code,
        /// data type index, element size, then for an array the element count; Get OD all adds
        /// the name (length byte and ASCII).
        /// </summary>
        public byte[] Description(ushort index, bool allAttributes)
        {
            List<byte> description = new List<byte> { (byte)(index >> 8), (byte)index, ObjectCode, (byte)(DataType >> 8), (byte)DataType, ElementSize };
            if (ObjectCode == Array) description.Add((byte)Elements.Length);
            if (allAttributes)
            {
                description.Add((byte)Name.Length);
                description.AddRange(Encoding.ASCII.GetBytes(Name));
            }
            return description.ToArray();
        }

        /// <summary>
        /// The value at subIndex (0 = the whole object), or null if there is none.
        /// </summary>
        public byte[] Read(ushort subIndex)
        {
            if (subIndex == 0)
            {
                List<byte> all = new List<byte>();
                foreach (byte[] element in Elements) all.AddRange(element);
                return all.ToArray();
            }
            if (ObjectCode != Array || subIndex > Elements.Length) return null;
            return (byte[])Elements[subIndex - 1].Clone();
        }
    }

    class FFLink
    {
        public const ushort StatusClass = 0x434;
        public const ushort DeviceClass = 0x435;
        public const ushort PlatformClass = 0x404;
        public const byte FmsMessage = 0x66;

        // FMS commands and the VFD the gateway serves (FFLinkFMSRequest)
        const byte RemoteVfd = 1, GetOd = 1, GetOdAll = 2, Read = 3, Write = 4;
        // FFLinkFMSResponse status
        const byte StatusOk = 0, StatusError = 1;
        // FMS error class and code of each refusal
        const byte ClassApplicationReference = 2, CodeNoStation = 1;    // no H1 station at that node
        const byte ClassDefinition = 3, CodeObjectUndefined = 1;        // no object at that index
        const byte ClassService = 5, CodeParameterInconsistent = 3;     // unknown VFD or command
        const byte ClassAccess = 6, CodeInvalidAddress = 5, CodeTypeConflict = 6;    // no such sub-index; write of the wrong size

        readonly GatewayDevice device;
        readonly Dictionary<byte, SortedDictionary<ushort, FmsObject>> dictionaries = new Dictionary<byte, SortedDictionary<ushort, FmsObject>>();
        readonly Stopwatch uptime = Stopwatch.StartNew();
        uint fmsRequests, fmsResponsesOk, fmsResponsesError;

        public FFLink(GatewayDevice device)
        {
            this.device = device;
            foreach (byte station in device.Stations)
            {
                SortedDictionary<ushort, FmsObject> od = new SortedDictionary<ushort, FmsObject>();
                od[0x0100] = new FmsObject("ST_REV", FmsObject.SimpleVariable, 6, new byte[] { 0x00, 0x01 });
                od[0x0101] = new FmsObject("TAG_DESC", FmsObject.SimpleVariable, 10, Padded(Tag(station)));
                od[0x0102] = new FmsObject("MODE_BLK", FmsObject.Array, 5, new byte[] { 0x08 }, new byte[] { 0x08 }, new byte[] { 0x19 }, new byte[] { 0x08 });
                od[0x0103] = new FmsObject("ALERT_KEY", FmsObject.SimpleVariable, 5, new byte[] { station });
                dictionaries[station] = od;
            }
        }

        static string Tag(byte station) { return "H1_DEVICE_" + station; }

        static byte[] Padded(string text)
        {
            byte[] field = new byte[32];
            for (int i = 0; i < field.Length; i++) field[i] = (byte)' ';
            Encoding.ASCII.GetBytes(text, 0, Math.Min(text.Length, 32), field, 0);
            return field;
        }

        /// <summary>
        /// FFLinkObjectH1DeviceDiagnostics of one station: station, reserved, OD revision,
        /// profile number, device tag and device ID.
        /// </summary>
        public static byte[] Diagnostics(byte station)
        {
            byte[] data = new byte[70];
            data[0] = station;
            BitConverter.GetBytes((ushort)1).CopyTo(data, 2);
            BitConverter.GetBytes((ushort)0x0101).CopyTo(data, 4);
            Padded(Tag(station)).CopyTo(data, 6);
            Padded("0000SIM0" + station.ToString("X2") + "-H1-" + station.ToString("D3")).CopyTo(data, 38);
            return data;
        }

        /// <summary>
        /// Get_Attribute_Single on class 0x434: attribute 1 the live list of the stations,
        /// attribute 2 the FMS counters.
        /// </summary>
        public GenericResponse GetStatus(CipRequest request)
        {
            if (request.InstanceId != 1) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.ObjectDoesNotExist);
            if (request.AttributeId == 1)
            {
                byte[] liveList = new byte[32];
                foreach (byte station in device.Stations) liveList[station / 8] |= (byte)(1 << (station % 8));
                return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, liveList);
            }
            if (request.AttributeId == 2)
            {
                byte[] statistics = new byte[16];
                BitConverter.GetBytes(fmsRequests).CopyTo(statistics, 0);
                BitConverter.GetBytes(fmsResponsesOk).CopyTo(statistics, 4);
                BitConverter.GetBytes(fmsResponsesError).CopyTo(statistics, 8);
                return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, statistics);
            }
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.AttributeNotSupported);
        }

        /// <summary>
        /// Get_Attribute_Single on class 0x404: attribute 1 is the 81-byte platform status
        /// (PlatformStatus) with the uptime in seconds since the server started.
        /// </summary>
        public GenericResponse GetPlatformStatus(CipRequest request)
        {
            if (request.InstanceId != 1) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.ObjectDoesNotExist);
            if (request.AttributeId != 1) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.AttributeNotSupported);
            PlatformStatus status = new PlatformStatus();
            status.Uptime = (uint)uptime.Elapsed.TotalSeconds;
            status.ProcessCycles = 1000;
            status.Temperature = 35.0f;
            status.HardwareMac = new byte[] { 0x02, 0x00, 0x00, 0x00, 0x00, 0x02 };
            status.SystemMac = new byte[] { 0x02, 0x00, 0x00, 0x00, 0x00, 0x02 };
            status.TcpClients = 1;
            status.EnipClients = 1;
            status.BootLoaderMajor = device.Identity.MajorRev; status.BootLoaderMinor = device.Identity.MinorRev;
            status.BootLoaderName = "boot";
            status.FirmwareMajor = device.Identity.MajorRev; status.FirmwareMinor = device.Identity.MinorRev;
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, status.Encode());
        }

        /// <summary>
        /// FMS service 0x66 on class 0x434 instance 1: the FFLinkFMSRequest runs against the
        /// station's dictionary and the answer is an FFLinkFMSResponse. A request too short for
        /// its header or its data length is refused at CIP level.
        /// </summary>
        public GenericResponse Fms(CipRequest request)
        {
            if (request.InstanceId != 1) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.ObjectDoesNotExist);
            byte[] data = request.Data;
            if (data.Length < 12 || data.Length < 12 + BitConverter.ToUInt16(data, 10)) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.NotEnoughData);
            byte vfd = data[0], command = data[1], station = data[2];
            ushort index = BitConverter.ToUInt16(data, 4), subIndex = BitConverter.ToUInt16(data, 6);
            byte[] value = new byte[BitConverter.ToUInt16(data, 10)];
            Buffer.BlockCopy(data, 12, value, 0, value.Length);
            fmsRequests++;

            SortedDictionary<ushort, FmsObject> od;
            if (!dictionaries.TryGetValue(station, out od)) return FmsError(request, ClassApplicationReference, CodeNoStation);
            if (vfd != RemoteVfd || command < GetOd || command > Write) return FmsError(request, ClassService, CodeParameterInconsistent);
            FmsObject item;
            if (!od.TryGetValue(index, out item)) return FmsError(request, ClassDefinition, CodeObjectUndefined);

            if (command == GetOd || command == GetOdAll)
            {
                bool moreFollows = false;
                foreach (ushort key in od.Keys) moreFollows |= key > index;
                byte[] description = item.Description(index, command == GetOdAll);
                List<byte> confirmed = new List<byte> { (byte)(1 | (moreFollows ? 0x80 : 0)), (byte)description.Length };
                confirmed.AddRange(description);
                return FmsOk(request, confirmed.ToArray());
            }

            byte[] current = item.Read(subIndex);
            if (current == null) return FmsError(request, ClassAccess, CodeInvalidAddress);
            if (command == Read) return FmsOk(request, current);

            if (value.Length != current.Length) return FmsError(request, ClassAccess, CodeTypeConflict);
            if (subIndex == 0)
            {
                for (int i = 0; i < item.Elements.Length; i++) Buffer.BlockCopy(value, i * item.ElementSize, item.Elements[i], 0, item.ElementSize);
            }
            else
            {
                item.Elements[subIndex - 1] = value;
            }
            return FmsOk(request, new byte[0]);
        }

        GenericResponse FmsOk(CipRequest request, byte[] value)
        {
            fmsResponsesOk++;
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, FmsResponse(StatusOk, 0, 0, value));
        }

        GenericResponse FmsError(CipRequest request, byte errorClass, byte errorCode)
        {
            fmsResponsesError++;
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, FmsResponse(StatusError, errorClass, errorCode, new byte[0]));
        }

        /// <summary>
        /// FFLinkFMSResponse: status, error class, error code, reserved, data length, data.
        /// </summary>
        static byte[] FmsResponse(byte status, byte errorClass, byte errorCode, byte[] value)
        {
            byte[] response = new byte[6 + value.Length];
            response[0] = status;
            response[1] = errorClass;
            response[2] = errorCode;
            BitConverter.GetBytes((ushort)value.Length).CopyTo(response, 4);
            value.CopyTo(response, 6);
            return response;
        }
    }
}
