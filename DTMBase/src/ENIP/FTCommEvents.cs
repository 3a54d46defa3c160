/*
 * Relays every FDT communication callback (abort, connect, disconnect and transaction responses)
 * to the DTM supplied at construction. It does so by calling that DTM's matching UpStream method
 * with the same arguments, adding no processing of its own. If the stored DTM is null, each
 * callback returns without doing anything.
 */
using Jigfdt.Fdt100;
using DTMBase;

namespace DTMBase.ENIP
{
    public class FTCommEvents : IFdtCommunicationEvents
    {
        /// <summary>
        /// Target of all forwarded callbacks. It is set once in the constructor and never
        /// reassigned here, so a null passed in disables every callback.
        /// </summary>
        private DTM dTM;

        /// <param name="mapDTM"></param>
        public FTCommEvents(DTM mapDTM)
        {
            dTM = mapDTM;
        }

        /// <param name="commRef"></param>
        public void OnAbort(string commRef)
        {
            if (dTM != null)
            {
                dTM.UpStreamOnAbort(commRef);
            }
        }

        /// <param name="invokeId"></param>
        /// <param name="response"></param>
        public void OnConnectResponse(string invokeId, string response)
        {
            if (dTM != null)
            {
                dTM.UpStreamOnConnectResponse(invokeId, response);
            }
        }

        /// <param name="invokeId"></param>
        /// <param name="response"></param>
        public void OnDisconnectResponse(string invokeId, string response)
        {
            if (dTM != null)
            {
                dTM.UpStreamOnDisconnectResponse(invokeId, response);
            }
        }

        /// <param name="invokeId"></param>
        /// <param name="response"></param>
        public void OnTransactionResponse(string invokeId, string response)
        {
            if (dTM != null)
            {
                dTM.UpStreamOnTransactionResponse(invokeId, response);
            }
        }

    }   // FTCommEvents
}
