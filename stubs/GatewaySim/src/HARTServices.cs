// Stand-in for the gateway device, used by the examples and tests: not a device, only enough of
// one for the project's code to run. This file holds the HART gateways (kinds "hart", 4
// channels, and "hart8", 8 channels): the HART pass-through service 0x79 on class 0x40F
// (instance = channel + 1), answered by simulated HART field devices at the short addresses
// --stations gives, on every channel; and the attributes the observe controls read: for "hart"
// class 0x40F attributes 1..4 of each channel, for "hart8" class 0x444 instance 1 attribute 1
// and attribute 2 of each channel. Byte layouts are those HARTHelper (DTMUtilities) builds and decodes
// and those of the decoders in DTMBase's HARTObjects and HART8ChObjects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LORBETO.CIP;
using Utilities;

namespace GatewaySim
{
    /// <summary>
    /// The HART gateway: pass-through to the field devices, kept in memory per (channel, short
    /// address), and the channel status and statistics. A request to an address with no device
    /// gets a reply with no HART frame from the device, its first status byte 0x81 (comms error,
    /// time-out). A device is present while its address is in GatewayDevice.Stations.
    /// </summary>
    public class HARTServices
    {
        const byte PassThroughService = 0x79;
        const ushort PortClass = 0x40F, Hart8Class = 0x444;
        const byte ShortFrame = 2, LongFrame = 0x82, HartPacket = 6;
        const byte NoResponse = 0x81;
        const CIPGeneralStatusCodes ObjectStateConflict = (CIPGeneralStatusCodes)0x0C;

        readonly GatewayDevice device;
        readonly int channelCount;
        readonly Dictionary<(int channel, byte address), HARTField> fields = new Dictionary<(int, byte), HARTField>();
        readonly uint[][] statistics;

        // Counters of each channel, in the order of the 40-byte statistics block.
        const int TxCount = 0, RxCount = 1, CommunicationErrors = 2, CommandErrors = 3, TimeOutErrors = 4, RelayRxCount = 5, RelayTxCount = 6;

        HARTServices(GatewayDevice device, int channelCount)
        {
            this.device = device;
            this.channelCount = channelCount;
            statistics = new uint[channelCount][];
            for (int channel = 0; channel < channelCount; channel++) statistics[channel] = new uint[10];
        }

        /// <summary>
        /// Adds the HART gateway's services to the device: 4 channels for "hart", 8 for "hart8".
        /// </summary>
        public static void Register(GatewayDevice device)
        {
            bool hart8 = device.Kind == "hart8";
            HARTServices services = new HARTServices(device, hart8 ? 8 : 4);
            device.AddHandler(PassThroughService, PortClass, services.PassThrough);
            if (hart8) device.AddHandler((byte)CIPServiceCodes.GetAttributeSingle, Hart8Class, services.GetHart8Attribute);
            else device.AddHandler((byte)CIPServiceCodes.GetAttributeSingle, PortClass, services.GetPointAttribute);
        }

        /// <summary>
        /// The device at that short address of the channel, or null if the address has none.
        /// </summary>
        HARTField Field(int channel, byte address)
        {
            if (!device.Stations.Contains(address)) return null;
            HARTField field;
            if (!fields.TryGetValue((channel, address), out field))
            {
                field = new HARTField(channel, address, (byte)device.Identity.SerialNumber);
                fields[(channel, address)] = field;
            }
            return field;
        }

        /// <summary>
        /// The channel's point device, the one at its lowest short address.
        /// </summary>
        HARTField PointField(int channel)
        {
            return device.Stations.Count == 0 ? null : Field(channel, device.Stations.Min());
        }

        /// <summary>
        /// Request: length of what follows it (UINT16), packet type (2 short frame, 0x82 long
        /// frame), address (1 byte 0x80 + short address, or 5 bytes long address), command,
        /// byte count, data. Reply: the HART status pair (response code, or 0x81 for no answer;
        /// field device status), length of what follows it (UINT16), packet type 6, the
        /// request's address, command, byte count, response code, field device status, data.
        /// </summary>
        GenericResponse PassThrough(CipRequest request)
        {
            int channel = request.InstanceId - 1;
            if (channel < 0 || channel >= channelCount) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.ObjectDoesNotExist);
            byte[] data = request.Data;
            int header = data.Length > 2 && data[2] == LongFrame ? 10 : 6;
            if (data.Length < header || (data[2] != ShortFrame && data[2] != LongFrame) || data.Length < header + data[header - 1])
            {
                return GatewayDevice.Reply(request, CIPGeneralStatusCodes.NotEnoughData);
            }
            byte[] address = ArrayHelper.ArraySubset(data, 3, header - 5);
            byte command = data[header - 2];
            uint[] counters = statistics[channel];
            counters[RelayRxCount]++;
            counters[TxCount]++;
            counters[RelayTxCount]++;

            HARTField field = header == 6 ? Field(channel, (byte)(address[0] & 0x3F)) : null;
            foreach (byte station in header == 10 ? device.Stations : new List<byte>())
            {
                if (Field(channel, station).HasLongAddress(address)) field = Field(channel, station);
            }
            if (field == null)
            {
                counters[TimeOutErrors]++;
                return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, Frame(NoResponse, 0, 0, address, command, new byte[0]));
            }
            counters[RxCount]++;
            byte responseCode;
            byte[] reply = field.Execute(command, ArrayHelper.ArraySubset(data, header, data[header - 1]), out responseCode);
            if (responseCode != 0) counters[CommandErrors]++;
            field.LastResponseCode = responseCode;
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, Frame(responseCode, responseCode, field.Status, address, command, reply));
        }

        static byte[] Frame(byte firstStatus, byte responseCode, byte fieldStatus, byte[] address, byte command, byte[] data)
        {
            byte[] frame = new byte[9 + address.Length + data.Length];
            frame[0] = firstStatus;
            frame[1] = fieldStatus;
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)(frame.Length - 4)), 0, frame, 2, 2);
            frame[4] = HartPacket;
            Buffer.BlockCopy(address, 0, frame, 5, address.Length);
            int at = 5 + address.Length;
            frame[at] = command;
            frame[at + 1] = (byte)(2 + data.Length);
            frame[at + 2] = responseCode;
            frame[at + 3] = fieldStatus;
            Buffer.BlockCopy(data, 0, frame, at + 4, data.Length);
            return frame;
        }

        /// <summary>
        /// Class 0x40F, instance channel + 1: 1 device info, 2 device status, 3 process values,
        /// 4 statistics, all of the channel's point device; a channel with no device has only 4.
        /// </summary>
        GenericResponse GetPointAttribute(CipRequest request)
        {
            int channel = request.InstanceId - 1;
            if (channel < 0 || channel >= channelCount) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.ObjectDoesNotExist);
            if (request.AttributeId == 4) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, Statistics(channel, false));
            if (request.AttributeId < 1 || request.AttributeId > 4) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.AttributeNotSupported);
            HARTField field = PointField(channel);
            if (field == null) return GatewayDevice.Reply(request, ObjectStateConflict);
            byte[] value = request.AttributeId == 1 ? field.DeviceInfo() : request.AttributeId == 2 ? field.DeviceStatus() : field.ProcessValues();
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, value);
        }

        /// <summary>
        /// Class 0x444: instance 1 attribute 1 the general status, attribute 2 of instance
        /// channel + 1 the channel's statistics.
        /// </summary>
        GenericResponse GetHart8Attribute(CipRequest request)
        {
            int channel = request.InstanceId - 1;
            if (channel < 0 || channel >= channelCount) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.ObjectDoesNotExist);
            if (request.AttributeId == 1 && channel == 0) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, GeneralStatus());
            if (request.AttributeId == 2) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, Statistics(channel, true));
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.AttributeNotSupported);
        }

        /// <summary>
        /// 40 bytes, ten UINT32: Tx, Rx, communication errors, command errors, time-outs, then
        /// for "hart" relay Rx, relay Tx and three zero counters, for "hart8" devices gone offline
        /// (0), relay Rx, relay Tx and two zero counters.
        /// </summary>
        byte[] Statistics(int channel, bool hart8)
        {
            byte[] data = new byte[40];
            uint[] counters = statistics[channel];
            for (int i = 0; i <= RelayTxCount; i++)
            {
                int at = hart8 && i >= RelayRxCount ? i + 1 : i;
                Buffer.BlockCopy(BitConverter.GetBytes(counters[i]), 0, data, 4 * at, 4);
            }
            return data;
        }

        /// <summary>
        /// 296 bytes: status bits (UINT32: configuration valid, EtherNet/IP comms, bottom power,
        /// run mode), configuration CRC (UINT16), reserved, board revision, 32 reserved, then 8
        /// channel records of 32 bytes: status bits (UINT32: 0 HART enabled, 3 under range, 4 over
        /// range, 5 loop open, 9 and 10 factory current and voltage calibration), current (mA),
        /// scaled value (the point device's PV) and voltage (V across 250 ohm), all float, the live
        /// list (64 bits, bit n short address n) and 8 reserved.
        /// </summary>
        byte[] GeneralStatus()
        {
            byte[] data = new byte[296];
            Buffer.BlockCopy(BitConverter.GetBytes((1u << 0) | (1u << 1) | (1u << 4) | (1u << 6)), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(ArrayHelper.CalculateCRC16ofArray(device.Stations.ToArray())), 0, data, 4, 2);
            data[7] = (byte)device.Identity.MajorRev;
            for (int channel = 0; channel < channelCount; channel++)
            {
                int at = 40 + 32 * channel;
                HARTField point = PointField(channel);
                float current = point == null ? 0 : point.Current;
                uint status = (1u << 9) | (1u << 10);
                if (point == null) status |= 1u << 5;
                else status |= 1u | (current < 3.9f ? 1u << 3 : 0) | (current > 20.8f ? 1u << 4 : 0);
                Buffer.BlockCopy(BitConverter.GetBytes(status), 0, data, at, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(current), 0, data, at + 4, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(point == null ? 0 : point.PV), 0, data, at + 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(0.25f * current), 0, data, at + 12, 4);
                foreach (byte address in device.Stations)
                {
                    if (address < 64) data[at + 16 + address / 8] |= (byte)(1 << (address % 8));
                }
            }
            return data;
        }
    }

    /// <summary>
    /// One simulated HART field device, kept in memory: identity, tag, descriptor, date and
    /// process values. A write (command 18) changes what later reads return and sets the
    /// configuration changed bit of its field device status.
    /// </summary>
    class HARTField
    {
        // Manufacturer 0 names no maker; HART 7 universal commands, device revision 1.
        const byte Manufacturer = 0, DeviceType = 0x10, Preambles = 5, UniversalRevision = 7, DeviceRevision = 1;
        const byte TooFewDataBytes = 5, CommandNotImplemented = 64, ConfigurationChanged = 0x40;
        const byte DegreesCelsius = 32, Bar = 7, Milliamperes = 39;

        public readonly byte Address;
        public readonly byte[] Id;
        public string Tag;
        public string Descriptor = "SIMULATED DEVICE";
        public byte[] Date = { 1, 1, 124 };
        public byte Status;
        public byte LastResponseCode;
        public float PV, SV, TV;

        public HARTField(int channel, byte address, byte serial)
        {
            Address = address;
            Id = new byte[] { serial, (byte)(channel + 1), address };
            Tag = "PT" + (channel + 1) + "_" + address.ToString("00");
            PV = 20 + 2.5f * address + channel;
            SV = 1 + 0.1f * channel;
            TV = 25;
        }

        /// <summary>
        /// Loop current from PV over its range 0..100.
        /// </summary>
        public float Current
        {
            get { return 4 + 0.16f * PV; }
        }

        public bool HasLongAddress(byte[] address)
        {
            return (address[0] & 0x3F) == Manufacturer && address[1] == DeviceType && address[2] == Id[0] && address[3] == Id[1] && address[4] == Id[2];
        }

        /// <summary>
        /// Runs one command: 0 identity, 1 PV, 2 current and percent of range, 3 current and the
        /// four variables, 13 read and 18 write tag, descriptor and date. Any other command gets
        /// response code 64. Values go out big-endian, as HART sends them.
        /// </summary>
        public byte[] Execute(byte command, byte[] request, out byte responseCode)
        {
            responseCode = 0;
            switch (command)
            {
                case 0:
                    return new byte[] { 0xFE, Manufacturer, DeviceType, Preambles, UniversalRevision, DeviceRevision, 1, 8, 0, Id[0], Id[1], Id[2] };
                case 1:
                    return Join(new[] { DegreesCelsius }, Float(PV));
                case 2:
                    return Join(Float(Current), Float(PV));
                case 3:
                    return Join(Float(Current), new[] { DegreesCelsius }, Float(PV), new[] { Bar }, Float(SV), new[] { DegreesCelsius }, Float(TV), new[] { Milliamperes }, Float(Current));
                case 18:
                    if (request.Length < 21)
                    {
                        responseCode = TooFewDataBytes;
                        return new byte[0];
                    }
                    Tag = Unpack(request, 0, 6);
                    Descriptor = Unpack(request, 6, 12);
                    Date = ArrayHelper.ArraySubset(request, 18, 3);
                    Status |= ConfigurationChanged;
                    return Join(Pack(Tag, 6), Pack(Descriptor, 12), Date);
                case 13:
                    return Join(Pack(Tag, 6), Pack(Descriptor, 12), Date);
                default:
                    responseCode = CommandNotImplemented;
                    return new byte[0];
            }
        }

        /// <summary>
        /// 57 bytes: manufacturer, device type, preambles, universal and device revision,
        /// software and hardware revision, flags, device id (3), sensor serial number (3), sensor
        /// unit, sensor upper and lower limit and minimum span (float), tag (8) and descriptor
        /// (16) in ASCII, date (day, month, year - 1900), final assembly number (3).
        /// </summary>
        public byte[] DeviceInfo()
        {
            byte[] data = new byte[57];
            byte[] identity = { Manufacturer, DeviceType, Preambles, UniversalRevision, DeviceRevision, 1, 8, 0, Id[0], Id[1], Id[2], Id[2], Id[1], Id[0], DegreesCelsius };
            Buffer.BlockCopy(identity, 0, data, 0, identity.Length);
            Buffer.BlockCopy(BitConverter.GetBytes(100f), 0, data, 15, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(0f), 0, data, 19, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(1f), 0, data, 23, 4);
            Encoding.ASCII.GetBytes(Tag.PadRight(8).Substring(0, 8), 0, 8, data, 27);
            Encoding.ASCII.GetBytes(Descriptor.PadRight(16).Substring(0, 16), 0, 16, data, 35);
            Buffer.BlockCopy(Date, 0, data, 51, 3);
            return data;
        }

        /// <summary>
        /// 30 bytes: loop flags (0 loop fault, 1 under range, 2 over range), the HART status pair
        /// of the last reply (response code, field device status), 6 device specific bytes,
        /// operational modes (UINT16), 6 standardized status bytes, 11 device specific bytes and
        /// the extended field mask (UINT16, bit 0 burst mode).
        /// </summary>
        public byte[] DeviceStatus()
        {
            byte[] data = new byte[30];
            data[0] = (byte)((Current < 3.9f ? 0x02 : 0) | (Current > 20.8f ? 0x04 : 0));
            data[1] = LastResponseCode;
            data[2] = Status;
            return data;
        }

        /// <summary>
        /// 32 bytes: raw current, scaled value (percent of range), digital current, PV, SV, TV,
        /// FV (float), then the four unit codes.
        /// </summary>
        public byte[] ProcessValues()
        {
            byte[] data = new byte[32];
            float[] values = { Current, PV, Current, PV, SV, TV, Current };
            for (int i = 0; i < values.Length; i++) Buffer.BlockCopy(BitConverter.GetBytes(values[i]), 0, data, 4 * i, 4);
            data[28] = DegreesCelsius; data[29] = Bar; data[30] = DegreesCelsius; data[31] = Milliamperes;
            return data;
        }

        static byte[] Float(float value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            return bytes;
        }

        static byte[] Join(params byte[][] parts)
        {
            List<byte> joined = new List<byte>();
            foreach (byte[] part in parts) joined.AddRange(part);
            return joined.ToArray();
        }

        /// <summary>
        /// HART packed ASCII: upper case, 6 bits a character, 4 characters in 3 bytes.
        /// </summary>
        static byte[] Pack(string text, int length)
        {
            byte[] packed = new byte[length];
            string padded = text.ToUpperInvariant().PadRight(length * 4 / 3);
            for (int i = 0; i < length * 4 / 3; i++)
            {
                int bit = 6 * i;
                int value = (padded[i] & 0x3F) << 2;
                packed[bit / 8] |= (byte)(value >> (bit % 8));
                if (bit % 8 > 2) packed[bit / 8 + 1] |= (byte)(value << (8 - bit % 8));
            }
            return packed;
        }

        static string Unpack(byte[] data, int start, int length)
        {
            StringBuilder text = new StringBuilder();
            for (int bit = 0; bit + 6 <= 8 * length; bit += 6)
            {
                int pair = (data[start + bit / 8] << 8) | (bit / 8 + 1 < length ? data[start + bit / 8 + 1] : 0);
                int value = (pair >> (10 - bit % 8)) & 0x3F;
                text.Append((char)((value & 0x20) == 0 ? value | 0x40 : value));
            }
            return text.ToString().TrimEnd();
        }
    }
}
