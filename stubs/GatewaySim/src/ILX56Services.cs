// Stand-in for the gateway device, used by the examples and tests: not a device, only enough of
// one for the project's code to run. This file holds the services of the Profibus master module
// (kind "ilx56"): the master object, class 0x432 instance 1. Byte layouts are those that
// PSILX56ObjectGeneralStatus (006) and the PSPB classes (011) decode and encode, little-endian.
using System;
using System.Collections.Generic;
using LORBETO.CIP;
using Utilities;

namespace GatewaySim
{
    /// <summary>
    /// The master module: general status (0x432/1/1), DPV1 Class 2 Initialize, Abort, Read and
    /// Write, and the station discovery. Each simulated station keeps its records by (slot, index)
    /// in memory; a record never written reads as four bytes made from station, slot and index. A
    /// request for a station that is not simulated gets DP status Timeout.
    /// </summary>
    public class ILX56Services
    {
        const ushort MasterClass = 0x432;
        const byte MasterAddress = 1;
        const byte Baud1500 = 0x07, StandaloneMaster = 0x01;

        // DP status bytes, as PSPXMDPStatus names them.
        const byte Successful = 0x00, AnotherCommandBusy = 0x07, InvalidRemoteAddress = 0x0A, DPV1NotInitialized = 0x0F, Timeout = 0x17;

        readonly GatewayDevice device;
        readonly Dictionary<byte, Dictionary<(byte slot, byte index), byte[]>> records = new Dictionary<byte, Dictionary<(byte, byte), byte[]>>();
        readonly Dictionary<byte, byte> connections = new Dictionary<byte, byte>();
        byte lastConnectionReference;
        bool discoveryBusy;
        byte discoveryFirst = 1, discoveryLast = 125;

        ILX56Services(GatewayDevice device)
        {
            this.device = device;
            foreach (byte station in device.Stations) records[station] = new Dictionary<(byte, byte), byte[]>();
        }

        /// <summary>
        /// Adds the master module's services to the device.
        /// </summary>
        public static void Register(GatewayDevice device)
        {
            ILX56Services services = new ILX56Services(device);
            device.AddHandler((byte)CIPServiceCodes.GetAttributeSingle, MasterClass, services.GetAttribute);
            device.AddHandler(0x4D, MasterClass, services.Initialize);
            device.AddHandler(0x4E, MasterClass, services.Abort);
            device.AddHandler(0x4F, MasterClass, services.Read);
            device.AddHandler(0x50, MasterClass, services.Write);
            device.AddHandler(0x55, MasterClass, services.StartDiscovery);
            device.AddHandler(0x56, MasterClass, services.GetDiscoveredList);
        }

        GenericResponse GetAttribute(CipRequest request)
        {
            if (request.InstanceId != 1) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.ObjectDoesNotExist);
            if (request.AttributeId == 1) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, GeneralStatus());
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.AttributeNotSupported);
        }

        /// <summary>
        /// 96 bytes: status bits (UINT32), configuration CRC (UINT16), master address, baud, mode,
        /// bus use (UINT16), five 16-byte station lists (configured, live, data exchange, alarm,
        /// diagnosis; bit n is station n), IO bytes per second (UINT32), open Class 2 connections.
        /// </summary>
        byte[] GeneralStatus()
        {
            byte[] data = new byte[96];
            // Configuration valid, OPERATIONAL, run mode.
            uint status = (1u << 0) | (1u << 8) | (1u << 10);
            Buffer.BlockCopy(BitConverter.GetBytes(status), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(ArrayHelper.CalculateCRC16ofArray(device.Stations.ToArray())), 0, data, 4, 2);
            data[6] = MasterAddress;
            data[7] = Baud1500;
            data[8] = StandaloneMaster;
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
        /// Request: timeout (4), station, 3 spare, send timeout, features, profile features,
        /// profile ident, then the address parts. Reply, 13 bytes: status, 3 extended status, send
        /// timeout, features, profile features, profile ident and the connection reference.
        /// </summary>
        GenericResponse Initialize(CipRequest request)
        {
            if (request.Data.Length < 20) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.NotEnoughData);
            byte station = request.Data[4];
            byte[] reply = new byte[13];
            reply[0] = station > 125 ? InvalidRemoteAddress : records.ContainsKey(station) ? Successful : Timeout;
            if (reply[0] == Successful)
            {
                do { lastConnectionReference++; } while (lastConnectionReference == 0 || connections.ContainsKey(lastConnectionReference));
                connections[lastConnectionReference] = station;
                Buffer.BlockCopy(request.Data, 8, reply, 4, 4);
                Buffer.BlockCopy(BitConverter.GetBytes((ushort)(0x9700 + station)), 0, reply, 10, 2);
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
            if (!connections.TryGetValue(request.Data[4], out station)) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, new byte[] { DPV1NotInitialized, 0, 0, 0 });

            byte slot = request.Data[5], index = request.Data[6];
            byte[] record;
            if (!records[station].TryGetValue((slot, index), out record))
            {
                record = new byte[] { station, slot, index, (byte)(station ^ slot ^ index) };
            }
            int length = Math.Min(record.Length, request.Data[7] == 0 ? 240 : request.Data[7]);
            byte[] reply = new byte[6 + length];
            reply[4] = (byte)length;
            reply[5] = request.Data[4];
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
            if (!connections.TryGetValue(request.Data[4], out station)) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, new byte[] { DPV1NotInitialized, 0, 0, 0, 0 });
            records[station][(request.Data[5], request.Data[6])] = ArrayHelper.ArraySubset(request.Data, 8, request.Data[7]);
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, new byte[] { Successful, 0, 0, 0, request.Data[7] });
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
