using System;

namespace LORBETO.EtherNetIP
{
	/// <summary>
	/// Factory class for building ENIP encapsulation
	/// </summary>
	public static class ENIPBuilder
	{
		/// <summary>
		/// Method to build the raw data for a Register Session Request send
		/// </summary>
		/// <returns>An ENIPEncap object that contains the raw EIP message to be sent</returns>
		public static ENIPEncap EncodeRegisterSessionRequest()
		{
			// The register payload is 4 bytes: protocol version 1, then option flags 0, both
			// 16-bit.
			uint ENIP_PROTOCOL_VERSION = 1;
			uint ENIP_OPTION_FLAGS = 0;

			byte[] data = new byte[4];
			int index = 0;

			//Protocol version (E/IP rev 1.0)
			Buffer.BlockCopy(BitConverter.GetBytes((ushort)ENIP_PROTOCOL_VERSION), 0, data, index, 2);
			index += 2;
			//Session Options
			Buffer.BlockCopy(BitConverter.GetBytes((ushort)ENIP_OPTION_FLAGS), 0, data, index, 2);
			index += 2;

			// Encode is not called here, so RawData stays unset until the caller encodes.
			ENIPEncap encap = new ENIPEncap();
			encap.Data = data;
			encap.Command = ENIPEncap.ENIPCommand.RegisterSession;
			encap.Status = ENIPEncap.ENIPStatus.Success;
			encap.SenderContext = 0;
			// A register request carries handle 0; the handle for later messages comes from the
			// reply.
			encap.SessionHandle = 0;

			return encap;
		}
	}
}
