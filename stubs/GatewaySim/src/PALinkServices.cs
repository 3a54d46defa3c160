// Stand-in for the gateway device, used by the examples and tests: not a device, only enough of
// one for the project's code to run. This file holds the services of the Profibus PA gateway
// (kind "pa"): the master object, class 0x432 instance 1, and the module status, class 0x404.
// Byte layouts are those the PALinkObjects classes encode and decode.
using System;
using System.Collections.Generic;
using System.Text;
using LORBETO.CIP;
using Utilities;

namespace GatewaySim
{
    /// <summary>
    /// The PA master: general status (0x432/1/1), bus power figures (0x432/1/7), module status
    /// (0x404/1/1), DPV1 Class 2 Initialize, Abort, Read and Write, and the station discovery.
    /// Each simulated station keeps its records by (slot, index) in memory; a record never written
    /// reads as four bytes made from station, slot and index. A request for a station that is not
    /// simulated gets DP status Timeout, as a station that does not answer.
    /// </summary>
    public class PALinkServices
    {
        const ushort MasterClass = 0x432;
        const ushort ModuleClass = 0x404;
        const byte MasterAddress = 1;

        // DP status bytes, as PALinkDPStatus names them.
        const byte Successful = 0x00, AnotherCommandBusy = 0x07, InvalidRemoteAddress = 0x0A, DPV1NotInitialized = 0x0F, Timeout = 0x17;

        readonly GatewayDevice device;
        readonly DateTime started = DateTime.Now;
        readonly Dictionary<byte, Dictionary<(byte slot, byte index), byte[]>> records = new Dictionary<byte, Dictionary<(byte, byte), byte[]>>();
        readonly Dictionary<byte, byte> connections = new Dictionary<byte, byte>();
        byte lastConnectionReference;
        bool discoveryBusy;
        byte discoveryFirst = 1, discoveryLast = 125;

        PALinkServices(GatewayDevice device)
        {
            this.device = device;
            foreach (byte station in device.Stations) records[station] = new Dictionary<(byte, byte), byte[]>();
        }

        /// <summary>
        /// Adds the PA gateway's services to the device.
        /// </summary>
        public static void Register(GatewayDevice device)
        {
            PALinkServices services = new PALinkServices(device);
            device.AddHandler((byte)CIPServiceCodes.GetAttributeSingle, MasterClass, services.GetAttribute);
            device.AddHandler((byte)CIPServiceCodes.GetAttributeSingle, ModuleClass, services.GetAttribute);
            device.AddHandler(0x4D, MasterClass, services.Initialize);
            device.AddHandler(0x4E, MasterClass, services.Abort);
            device.AddHandler(0x4F, MasterClass, services.Read);
            device.AddHandler(0x50, MasterClass, services.Write);
            device.AddHandler(0x55, MasterClass, services.StartDiscovery);
            device.AddHandler(0x56, MasterClass, services.GetDiscoveredList);
        }

        bool Simulated(byte station)
        {
            return records.ContainsKey(station);
        }

        GenericResponse GetAttribute(CipRequest request)
        {
            if (request.InstanceId != 1) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.ObjectDoesNotExist);
            if (request.ClassId == MasterClass && request.AttributeId == 1) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, GeneralStatus());
            if (request.ClassId == MasterClass && request.AttributeId == 7) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, BusPower());
            if (request.ClassId == ModuleClass && request.AttributeId == 1) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, ModuleStatus());
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.AttributeNotSupported);
        }

        /// <summary>
        /// 97 bytes: status bits (UINT32), configuration CRC (UINT16), master address, 2 spare,
        /// bus use in hundredths of a percent (UINT16), five 16-byte station lists (configured,
        /// live, data exchange, alarm, diagnosis; bit n is station n), IO bytes per second
        /// (UINT32), open Class 2 connections, interface type 0 (EtherNet/IP).
        /// </summary>
        byte[] GeneralStatus()
        {
            byte[] data = new byte[97];
            // Configuration valid, OPERATIONAL, run mode, power conditioner and terminator active.
            uint status = (1u << 0) | (1u << 8) | (1u << 10) | (1u << 15) | (1u << 16);
            Buffer.BlockCopy(BitConverter.GetBytes(status), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(ArrayHelper.CalculateCRC16ofArray(device.Stations.ToArray())), 0, data, 4, 2);
            data[6] = MasterAddress;
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)(250 * records.Count)), 0, data, 9, 2);
            foreach (byte station in records.Keys)
            {
                if (station > 125) continue;
                foreach (int list in new[] { 11, 27, 43 }) data[list + station / 8] |= (byte)(1 << (station % 8));
            }
            Buffer.BlockCopy(BitConverter.GetBytes((uint)(40 * records.Count)), 0, data, 91, 4);
            data[95] = (byte)connections.Count;
            return data;
        }

        /// <summary>
        /// 20 bytes: power conditioner voltage, port voltage, current (A), all float, port trip
        /// count (UINT32), internal fieldbus voltage (float). The current is 13 mA a station.
        /// </summary>
        byte[] BusPower()
        {
            byte[] data = new byte[20];
            Buffer.BlockCopy(BitConverter.GetBytes(24.0f), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(19.2f), 0, data, 4, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(0.013f * records.Count), 0, data, 8, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(19.5f), 0, data, 16, 4);
            return data;
        }

        /// <summary>
        /// 81 bytes: uptime in seconds, date and time (UINT16 year, month, day, hour, minute,
        /// second), process cycles per second, temperature (float), hardware and system MAC,
        /// DIP switches at start and now, port 1, port 2 and SD card flags, ARP and TCP client
        /// counts (UINT16), EtherNet/IP clients, Ethernet flags, boot loader revision and name
        /// (32 bytes), firmware revision, Class 1 owner, DLR and NTP flags.
        /// </summary>
        byte[] ModuleStatus()
        {
            byte[] data = new byte[81];
            DateTime now = DateTime.Now;
            Buffer.BlockCopy(BitConverter.GetBytes((uint)(now - started).TotalSeconds), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)now.Year), 0, data, 4, 2);
            data[6] = (byte)now.Month; data[7] = (byte)now.Day; data[8] = (byte)now.Hour; data[9] = (byte)now.Minute; data[10] = (byte)now.Second;
            Buffer.BlockCopy(BitConverter.GetBytes(2000u), 0, data, 11, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(41.5f), 0, data, 15, 4);
            byte[] serial = BitConverter.GetBytes(device.Identity.SerialNumber);
            // Locally administered addresses made from the serial number.
            byte[] mac = { 0x02, 0x00, serial[3], serial[2], serial[1], serial[0] };
            Buffer.BlockCopy(mac, 0, data, 19, 6);
            mac[0] = 0x06;
            Buffer.BlockCopy(mac, 0, data, 25, 6);
            data[33] = 0x01;                        // port 1 link up
            data[36] = 1;                           // ARP clients
            data[38] = 1;                           // TCP clients
            data[40] = 1;                           // EtherNet/IP clients
            data[42] = 1; data[43] = 2;             // boot loader 1.002
            Encoding.ASCII.GetBytes("Boot loader", 0, 11, data, 44);
            data[76] = (byte)device.Identity.MajorRev;
            data[77] = (byte)device.Identity.MinorRev;
            return data;
        }

        /// <summary>
        /// Request: timeout (4), station, 3 spare, send timeout (big-endian), features, profile
        /// features, profile ident, then the address parts. Reply, 13 bytes: status, 3 extended
        /// status, send timeout in 10 ms, features, profile features, profile ident (all
        /// big-endian) and the connection reference.
        /// </summary>
        GenericResponse Initialize(CipRequest request)
        {
            if (request.Data.Length < 20) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.NotEnoughData);
            byte station = request.Data[4];
            byte[] reply = new byte[13];
            reply[0] = station > 125 ? InvalidRemoteAddress : Simulated(station) ? Successful : Timeout;
            if (reply[0] == Successful)
            {
                do { lastConnectionReference++; } while (lastConnectionReference == 0 || connections.ContainsKey(lastConnectionReference));
                connections[lastConnectionReference] = station;
                ushort sendTimeout = (ushort)(((request.Data[8] << 8) | request.Data[9]) / 10);
                ushort profileIdent = (ushort)(0x9700 + station);
                reply[4] = (byte)(sendTimeout >> 8); reply[5] = (byte)sendTimeout;
                reply[6] = request.Data[11]; reply[7] = request.Data[10];
                reply[10] = (byte)(profileIdent >> 8); reply[11] = (byte)profileIdent;
                reply[12] = lastConnectionReference;
            }
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, reply);
        }

        /// <summary>
        /// Request: 4 spare, connection reference, subnet, reason. Reply: status and 3 extended
        /// status bytes.
        /// </summary>
        GenericResponse Abort(CipRequest request)
        {
            if (request.Data.Length < 7) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.NotEnoughData);
            byte status = connections.Remove(request.Data[4]) ? Successful : DPV1NotInitialized;
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, new byte[] { status, 0, 0, 0 });
        }

        /// <summary>
        /// Request: timeout (4), connection reference, slot, index, longest length wanted. Reply:
        /// status, 3 extended status, and on success the length, a spare byte and the data.
        /// </summary>
        GenericResponse Read(CipRequest request)
        {
            if (request.Data.Length < 8) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.NotEnoughData);
            byte station;
            byte status = Connected(request.Data[4], out station);
            if (status != Successful) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, new byte[] { status, 0, 0, 0 });

            byte slot = request.Data[5], index = request.Data[6];
            byte[] record;
            if (!records[station].TryGetValue((slot, index), out record))
            {
                record = new byte[] { station, slot, index, (byte)(station ^ slot ^ index) };
            }
            int length = Math.Min(record.Length, request.Data[7] == 0 ? 240 : request.Data[7]);
            byte[] reply = new byte[6 + length];
            reply[4] = (byte)length;
            Buffer.BlockCopy(record, 0, reply, 6, length);
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, reply);
        }

        /// <summary>
        /// Request: timeout (4), connection reference, slot, index, length, data. Reply: status,
        /// 3 extended status and the length written.
        /// </summary>
        GenericResponse Write(CipRequest request)
        {
            if (request.Data.Length < 8 || request.Data.Length < 8 + request.Data[7]) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.NotEnoughData);
            byte station;
            byte status = Connected(request.Data[4], out station);
            byte length = 0;
            if (status == Successful)
            {
                length = request.Data[7];
                records[station][(request.Data[5], request.Data[6])] = ArrayHelper.ArraySubset(request.Data, 8, length);
            }
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, new byte[] { status, 0, 0, 0, length });
        }

        /// <summary>
        /// The station of an open connection: Successful, or DPV1NotInitialized for a reference
        /// no Initialize gave out.
        /// </summary>
        byte Connected(byte connectionReference, out byte station)
        {
            return connections.TryGetValue(connectionReference, out station) ? Successful : DPV1NotInitialized;
        }

        /// <summary>
        /// Request: first and last station. Reply: status. The first list asked for afterwards is
        /// still busy.
        /// </summary>
        GenericResponse StartDiscovery(CipRequest request)
        {
            if (request.Data.Length < 2) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.NotEnoughData);
            if (request.Data[0] > request.Data[1] || request.Data[1] > 125) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, new byte[] { InvalidRemoteAddress });
            discoveryFirst = request.Data[0];
            discoveryLast = request.Data[1];
            discoveryBusy = true;
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, new byte[] { Successful });
        }

        /// <summary>
        /// Reply: status (7 while busy), stations found, last station looked at, stations listed,
        /// then 5 bytes a station: type, address, ident (UINT16), health.
        /// </summary>
        GenericResponse GetDiscoveredList(CipRequest request)
        {
            List<byte> found = new List<byte>();
            if (!discoveryBusy)
            {
                foreach (byte station in records.Keys)
                {
                    if (station >= discoveryFirst && station <= discoveryLast) found.Add(station);
                }
                found.Sort();
            }
            byte[] reply = new byte[4 + 5 * found.Count];
            reply[0] = discoveryBusy ? AnotherCommandBusy : Successful;
            reply[1] = (byte)found.Count;
            reply[2] = discoveryLast;
            reply[3] = (byte)found.Count;
            for (int i = 0; i < found.Count; i++)
            {
                reply[4 + 5 * i + 1] = found[i];
                Buffer.BlockCopy(BitConverter.GetBytes((ushort)(0x9700 + found[i])), 0, reply, 4 + 5 * i + 2, 2);
            }
            discoveryBusy = false;
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, reply);
        }
    }
}
