/*
 * Holds the data for one client of an ENIP channel: a comm reference string, a slave byte address,
 * a HART long address, three one-byte identifiers, a class-2 flag and an IFdtCommunicationEvents
 * callback. ENIPChannel finds clients by SlaveAddress or case-insensitively by CommRef, and
 * removes them by CommRef or when the channel releases.
 */
using DTMUtilities;
using Jigfdt.Fdt100;  
using TargetBrowser;

namespace DTMBase.ENIP
{
    public class ENIPClient
    {
        string commRef;
        byte slaveAddress;
        HARTLongAddress hartLongAddress;
        byte aPI;
        byte sAP;
        byte connectionReference;
        bool class2Active;
        IFdtCommunicationEvents callBack;

        public string CommRef
        {
            get { return commRef; }
            set { commRef = value; }
        }
        
        public byte SlaveAddress
        {
            get { return slaveAddress; }
            set { slaveAddress = value; }
        }
        
        public byte API
        {
            get { return aPI; }
            set { aPI = value; }
        }
        
        public byte SAP
        {
            get { return sAP; }
            set { sAP = value; }
        }
        
        public byte ConnectionReference
        {
            get { return connectionReference; }
            set { connectionReference = value; }
        }
        
        public bool Class2Active
        {
            get { return class2Active; }
            set { class2Active = value; }
        }
        
        public IFdtCommunicationEvents CallBack
        {
            get { return callBack; }
            set { callBack = value; }
        }

        public HARTLongAddress HartLongAddress
        {
            get { return hartLongAddress; }
            set { hartLongAddress = value; }
        }

        #region Public Methods
        /// <summary>
        /// Starts with an empty CommRef, zeroed bytes, no callback and a new HARTLongAddress.
        /// HartLongAddress is therefore non-null unless a caller sets it to null, and the empty
        /// CommRef keeps case-insensitive lookups from throwing on this client.
        /// </summary>
        public ENIPClient() 
        {
            commRef=""; 
            slaveAddress=0;
            callBack=null;
            aPI=0;
            sAP=0;
            connectionReference=0;
            hartLongAddress = new HARTLongAddress();
            class2Active = false;
        }

        #endregion Public Methods

    }
}
