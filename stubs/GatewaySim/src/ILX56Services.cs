// Stand-in for the gateway device, used by the examples and tests: not a device, only enough of
// one for the project's code to run. This file holds the services of the Profibus master module
// (kind "ilx56"): the master object, class 0x432 instance 1; the DPV1 Class 2 services,
// little-endian here, are DPV1Class2Services'. Byte layouts are those that
// PSILX56ObjectGeneralStatus (ILX56PBM) and the PSPB classes (PLX51PBM) decode and encode, little-endian.
using LORBETO.CIP;

namespace GatewaySim
{
    /// <summary>
    /// The master module: general status (0x432/1/1), and through DPV1Class2Services the DPV1
    /// Class 2 Initialize, Abort, Read and Write and the station discovery.
    /// </summary>
    public class ILX56Services
    {
        const ushort MasterClass = DPV1Class2Services.MasterClass;
        const byte Baud1500 = 0x07, StandaloneMaster = 0x01;

        readonly DPV1Class2Services dpv1;

        ILX56Services(GatewayDevice device)
        {
            // The reply's send timeout is the request's, in ms; a read's length is followed by
            // the connection reference.
            dpv1 = new DPV1Class2Services(device, bigEndian: false, sendTimeoutUnit: 1, readRepeatsReference: true);
        }

        /// <summary>
        /// Adds the master module's services to the device.
        /// </summary>
        public static void Register(GatewayDevice device)
        {
            ILX56Services services = new ILX56Services(device);
            device.AddHandler((byte)CIPServiceCodes.GetAttributeSingle, MasterClass, services.GetAttribute);
            services.dpv1.Register();
        }

        GenericResponse GetAttribute(CipRequest request)
        {
            if (request.InstanceId != 1) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.ObjectDoesNotExist);
            if (request.AttributeId == 1) return GatewayDevice.Reply(request, CIPGeneralStatusCodes.Success, GeneralStatus());
            return GatewayDevice.Reply(request, CIPGeneralStatusCodes.AttributeNotSupported);
        }

        /// <summary>
        /// 96 bytes: DPV1Class2Services.GeneralStatus, with baud and mode after the master
        /// address.
        /// </summary>
        byte[] GeneralStatus()
        {
            // Configuration valid, OPERATIONAL, run mode.
            uint status = (1u << 0) | (1u << 8) | (1u << 10);
            byte[] data = dpv1.GeneralStatus(96, status);
            data[7] = Baud1500;
            data[8] = StandaloneMaster;
            return data;
        }
    }
}
