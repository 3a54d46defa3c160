/*
 * Builds a ListIdentity request as a bare ENIP header; Encode must run before Encap holds a
 * message.
 */
namespace LORBETO.EtherNetIP
{
	public class ENIPListIdentityRequest
	{
		private ENIPEncap encap;
		private ushort maxResponseDelay;

		public ENIPEncap Encap
		{ get { return encap; } set { encap = value; } }

		public ushort MaxResponseDelay
		{ get { return maxResponseDelay; } set { maxResponseDelay = value; } }

		public ENIPListIdentityRequest()
		{
			maxResponseDelay = 0;
		}

		public void Encode()
		{
			ENIPEncap enip = new ENIPEncap();
			// Empty data makes the length field 0 and the message only 24 bytes.
			enip.Data = new byte[] { };
			enip.Command = ENIPEncap.ENIPCommand.ListIdentity;
			enip.Status = ENIPEncap.ENIPStatus.Success;
			// MaxResponseDelay travels in the sender context field.
			enip.SenderContext = maxResponseDelay;
			enip.SessionHandle = 0;
			enip.Encode();
			encap = enip;
		}
	}
}
