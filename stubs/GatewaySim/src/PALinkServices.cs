// Stand-in for the gateway device, used by the examples and tests: not a device, only enough of
// one for the project's code to run. This file holds the services of the Profibus PA gateway
// (kind "pa"): the master object, class 0x432 instance 1, and the module status, class 0x404; the
// DPV1 Class 2 services, big-endian here, are DPV1Class2Services'. Byte layouts are those the
// PALinkObjects classes encode and decode.
using System;
using LORBETO.CIP;

namespace GatewaySim
{
    /// <summary>
    /// The PA master: general status (0x432/1/1), bus power figures (0x432/1/7), module status
    /// (0x404/1/1), and through DPV1Class2Services the DPV1 Class 2 Initialize, Abort, Read and
    /// Write and the station discovery.
    /// </summary>
    public class PALinkServices
    {
        const ushort MasterClass = DPV1Class2Services.MasterClass;
        const ushort ModuleClass = 0x404;

        readonly GatewayDevice device;
        readonly DPV1Class2Services dpv1;
        readonly DateTime started = DateTime.Now;

        PALinkServices(GatewayDevice device)
        {
            this.device = device;
            // The reply's send timeout counts 10 ms; the byte after a read's length is spare.
            dpv1 = new DPV1Class2Services(device, bigEndian: true, sendTimeoutUnit: 10, readRepeatsReference: false);
        }

        /// <summary>
        /// Adds the PA gateway's services to the device.
        /// </summary>
        public static void Register(GatewayDevice device)
        {
            PALinkServices services = new PALinkServices(device);
            device.AddHandler((byte)CIPServiceCodes.GetAttributeSingle, MasterClass, services.GetAttribute);
            device.AddHandler((byte)CIPServiceCodes.GetAttributeSingle, ModuleClass, services.GetAttribute);
            services.dpv1.Register();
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
        /// 97 bytes: DPV1Class2Services.GeneralStatus's 96, the 2 bytes after the master address
        /// spare, then interface type 0 (EtherNet/IP).
        /// </summary>
        byte[] GeneralStatus()
        {
            // Configuration valid, OPERATIONAL, run mode, power conditioner and terminator active.
            uint status = (1u << 0) | (1u << 8) | (1u << 10) | (1u << 15) | (1u << 16);
            return dpv1.GeneralStatus(97, status);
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
            Buffer.BlockCopy(BitConverter.GetBytes(0.013f * dpv1.StationCount), 0, data, 8, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(19.5f), 0, data, 16, 4);
            return data;
        }

        /// <summary>
        /// The platform status (PlatformStatus), uptime since the device was made.
        /// </summary>
        byte[] ModuleStatus()
        {
            byte[] serial = BitConverter.GetBytes(device.Identity.SerialNumber);
            PlatformStatus status = new PlatformStatus();
            status.Uptime = (uint)(DateTime.Now - started).TotalSeconds;
            status.ProcessCycles = 2000;
            status.Temperature = 41.5f;
            // Locally administered addresses made from the serial number.
            status.HardwareMac = new byte[] { 0x02, 0x00, serial[3], serial[2], serial[1], serial[0] };
            status.SystemMac = new byte[] { 0x06, 0x00, serial[3], serial[2], serial[1], serial[0] };
            status.ArpClients = 1;
            status.TcpClients = 1;
            status.EnipClients = 1;
            status.BootLoaderMajor = 1; status.BootLoaderMinor = 2;     // 1.002
            status.BootLoaderName = "Boot loader";
            status.FirmwareMajor = device.Identity.MajorRev;
            status.FirmwareMinor = device.Identity.MinorRev;
            return status.Encode();
        }
    }
}
