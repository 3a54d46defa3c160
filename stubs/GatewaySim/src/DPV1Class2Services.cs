// Stand-in for the gateway device, used by the examples and tests: not a device, only enough of
// one for the project's code to run. This file holds what the two Profibus masters share, the PA
// gateway (kind "pa", PALinkServices) and the master module (kind "ilx56", ILX56Services): the
// simulated stations with their records, and the DPV1 Class 2 services and station discovery of
// the master object, class 0x432 instance 1. The PA layouts (PALinkObjects) are big-endian,
// the ILX56 ones (the PSPB classes, PLX51PBM) little-endian; the few other differences are named where
// the services are made.
using System;
using System.Collections.Generic;
using LORBETO.CIP;
using Utilities;

namespace GatewaySim
{
    /// <summary>
    /// DPV1 Class 2 Initialize, Abort, Read and Write, and the station discovery, on the master
    /// object. Each simulated station keeps its records by (slot, index) in memory; a record never
    /// written reads as four bytes made from station, slot and index. A request for a station that
    /// is not simulated gets DP status Timeout, as a station that does not answer.
    /// </summary>
    public class DPV1Class2Services
    {
        public const ushort MasterClass = 0x432;
        const byte MasterAddress = 1;

        // DP status bytes, as PALinkDPStatus and PSPXMDPStatus name them.
        const byte Successful = 0x00, AnotherCommandBusy = 0x07, InvalidRemoteAddress = 0x0A, DPV1NotInitialized = 0x0F, Timeout = 0x17;

        readonly GatewayDevice device;
        readonly bool bigEndian;
        readonly int sendTimeoutUnit;
        readonly bool readRepeatsReference;
        readonly Dictionary<byte, Dictionary<(byte slot, byte index), byte[]>> records = new Dictionary<byte, Dictionary<(byte, byte), byte[]>>();
        readonly Dictionary<byte, byte> connections = new Dictionary<byte, byte>();
        byte lastConnectionReference;
        bool discoveryBusy;
        byte discoveryFirst = 1, discoveryLast = 125;

        /// <summary>
        /// The services of one master, over the device's stations. bigEndian: the send timeout of
        /// the Initialize request and the 16-bit fields of its reply are big-endian (PA), else
        /// little-endian (ILX56). sendTimeoutUnit: the milliseconds a count of the reply's send
        /// timeout stands for (PA 10, ILX56 1). readRepeatsReference: the byte after the length in
        /// a Read reply is the connection reference (ILX56), else it is spare (PA).
        /// </summary>
        public DPV1Class2Services(GatewayDevice device, bool bigEndian, int sendTimeoutUnit, bool readRepeatsReference)
        {
            this.device = device;
            this.bigEndian = bigEndian;
            this.sendTimeoutUnit = sendTimeoutUnit;
            this.readRepeatsReference = readRepeatsReference;
            foreach (byte station in device.Stations) records[station] = new Dictionary<(byte, byte), byte[]>();
        }

        /// <summary>
        /// Adds the services to the device.
        /// </summary>
        public void Register()
        {
            device.AddHandler(0x4D, MasterClass, Initialize);
            device.AddHandler(0x4E, MasterClass, Abort);
            device.AddHandler(0x4F, MasterClass, Read);
            device.AddHandler(0x50, MasterClass, Write);
            device.AddHandler(0x55, MasterClass, StartDiscovery);
            device.AddHandler(0x56, MasterClass, GetDiscoveredList);
        }

        /// <summary>
        /// How many stations are simulated.
        /// </summary>
        public int StationCount
        {
            get { return records.Count; }
        }

        /// <summary>
        /// The general status (0x432/1/1) as far as the two layouts agree, little-endian in both:
        /// status bits (UINT32), configuration CRC (UINT16), master address, 2 bytes left zero for
        /// the caller, bus use in hundredths of a percent (UINT16), five 16-byte station lists
        /// (configured, live, data exchange, alarm, diagnosis; bit n is station n), IO bytes per
        /// second (UINT32), open Class 2 connections; bytes past those 96 are left zero.
        /// </summary>
        public byte[] GeneralStatus(int length, uint status)
        {
            byte[] data = new byte[length];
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
        /// Request: timeout (4), station, 3 spare, send timeout, features (little-endian in both
        /// layouts), profile features, profile ident, then the address parts. Reply, 13 bytes:
        /// status, 3 extended status, send timeout, features, profile features (0), profile ident
        /// and the connection reference.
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
                PutUInt16(reply, 4, (ushort)(GetUInt16(request.Data, 8) / sendTimeoutUnit));
                PutUInt16(reply, 6, BitConverter.ToUInt16(request.Data, 10));
                PutUInt16(reply, 10, (ushort)(0x9700 + station));
                reply[12] = lastConnectionReference;
            }
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, reply);
        }

        ushort GetUInt16(byte[] data, int at)
        {
            return bigEndian ? (ushort)((data[at] << 8) | data[at + 1]) : BitConverter.ToUInt16(data, at);
        }

        void PutUInt16(byte[] data, int at, ushort value)
        {
            data[bigEndian ? at : at + 1] = (byte)(value >> 8);
            data[bigEndian ? at + 1 : at] = (byte)value;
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
        /// status, 3 extended status, and on success the length, the connection reference or a
        /// spare byte, and the data.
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
            if (readRepeatsReference) reply[5] = request.Data[4];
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
        /// then 5 bytes a station: type, address, ident (UINT16, little-endian in both layouts),
        /// health.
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
