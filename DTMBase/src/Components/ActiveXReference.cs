/*
 * Pairs an IAPActiveXFunctions interface with an invoke ID string. The constructor fills both, and
 * the properties read or replace them without any checks.
 */
using DTMBase.Interfaces;
using DTMUtilities;

namespace DTMBase.Components
{
	public class ActiveXReference
	{
		private IAPActiveXFunctions activeXFunctions;
		private string invokeID;

		public IAPActiveXFunctions ActiveXFunctions { get { return activeXFunctions; } set { activeXFunctions = value; } }
		public string InvokeID { get { return invokeID; } set { invokeID = value; } }

		public ActiveXReference(IAPActiveXFunctions mapActiveXFunctions, string mapInvokeID)
		{
			invokeID = mapInvokeID;
			activeXFunctions = mapActiveXFunctions;
		}
	}
}
