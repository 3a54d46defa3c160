/*
 * Holds the state of one ENIP channel: the list of pending transactions, the list of clients, and
 * the settings and progress flags for a node scan. A 10 ms timer, once StartTimer enables it, only
 * reports scan progress. While ScanBusy is set, it adds up elapsed time and asks the owning DTM to
 * refresh the scan interval under this channel's name. AbortCommRef and RemoveAllScanTransactions
 * prune the lists, matching by communication reference or by response action. Both release methods
 * stop the timer and empty both lists, and every log line is tagged with the class name and the
 * current ChannelName.
 */
using System;


using System.Collections;
using System.Collections.Generic;

using System.Xml.XPath;

using System.Timers;
using System.Threading;


using DTMUtilities;
using DTMChannel = DTMBase.DTMChannel;

namespace DTMBase.ENIP
{
    /// <summary>
    /// ENIP Channel class to represent a communications channel for an ENIP protocol.
    /// </summary>
    public class FTENIPChannel
    {
        #region Data Members
        private string                      channelName;
        private int                         channelNumber;
        private DTMChannel                  dTMChannel;
        /// <summary>
        /// Owning DTM; commTimerElapsed calls InstanceScanIntervalRefresh on it with this channel's
        /// name.
        /// </summary>
        private DTM                         dtm;
        /// <summary>
        /// Exposed read-only through Connected; FTENIPComm.ConnectChannel reads it to decide
        /// whether to start the timer.
        /// </summary>
        private bool                        connected;
        /// <summary>
        /// Written by FTENIPComm.SetCIPPath, which copies the path only to channels that already
        /// exist when it is called.
        /// </summary>
        private string                      fullPath;

        /// <summary>
        /// Searched from index 0 upward by GetNextPendingTransaction, so the lowest-index Pending
        /// entry is served first.
        /// </summary>
        private List<ENIPTransaction>       transactionStack;               // Stack of pending ENIP transactions
        private List<ENIPClient>            clientList;                     // Mappings for clients to do multiple lookups on responders to each client request
        private FTENIPComm                  eNIPComm;
        private object                      lockObject = new Object();
        /// <summary>
        /// Created with a 10 ms interval and left disabled until StartTimer; its Interval is also
        /// the amount added to scanReportElapsed on each tick.
        /// </summary>
        private System.Timers.Timer         commTimer;                      // Communications transaction timer.
        /// <summary>
        /// Serializes commTimerElapsed, because System.Timers.Timer raises Elapsed on thread-pool
        /// threads and ticks can overlap.
        /// </summary>
        private object                      lockTimer = new Object();

        // Scan control
        private string                      scanInvokeId;
        /// <summary>
        /// The current, start and end nodes bound a scan; the constructor sets 0x00 to 0x0f, and
        /// AddChannel overwrites start and end.
        /// </summary>
        private byte                        scanCurrentNode;
        private byte                        scanStartNode;
        private byte                        scanEndNode;
        private bool                        scanBusy;
        private bool                        scanComplete;
        /// <summary>
        /// Threshold in the same unit as the timer Interval (milliseconds); the default is 500.
        /// </summary>
        private int                         scanReportInterval;
        /// <summary>
        /// Time accumulated since the last refresh request; reset after each request and on any
        /// tick where no scan is busy.
        /// </summary>
        private int                         scanReportElapsed;

        private List<HARTLongAddress>       scanDeviceList;


        /// <summary>
        /// First argument to every LogCentral call from this class, paired with channelName as the
        /// instance name.
        /// </summary>
        private string              logClassName;
        #endregion

        #region Properties

        public string ChannelName
        {
            get { return channelName; }
            set { channelName = value; }
        }
        public int ChannelNumber
        {
            get { return channelNumber; }
            set { channelNumber = value; }
        }

        public DTMBase.DTMChannel DTMChannel
        {
            get { return dTMChannel; }
            set { dTMChannel = value; }
        }

        public bool Connected
        {
            get { return connected; }
        }

        public string FullPath
        {
            get { return fullPath; }
            set { fullPath = value; }
        }

        public List<ENIPTransaction> TransactionStack
        {
            get { return transactionStack; }
            set { transactionStack = value; }
        }
        public List<ENIPClient> ClientList
        {
            get { return clientList; }
            set { clientList = value; }
        }

        public string ScanInvokeId
        {
            get { return scanInvokeId; }
            set { scanInvokeId = value; }
        }

        public byte ScanCurrentNode
        {
            get { return scanCurrentNode; }
            set{scanCurrentNode = value;}
        }

        public byte ScanStartNode
        {
            get { return scanStartNode; }
            set{scanStartNode = value;}
        }

        public byte ScanEndNode
        {
            get { return scanEndNode; }
            set{scanEndNode = value;}
        }

        public bool ScanBusy
        {
            get { return scanBusy; }
            set{scanBusy = value;}
        }

        public bool ScanComplete
        {
            get { return scanComplete; }
            set{scanComplete = value;}
        }

        public int ScanReportInterval
        {
            get { return scanReportInterval; }
            set { scanReportInterval = value; }
        }

        public List<HARTLongAddress> ScanDeviceList
        {
            get { return scanDeviceList; }
            set { scanDeviceList = value; }
        }
        #endregion

        /// <summary>
        /// The log helpers run here before ChannelName is assigned, so the constructor's messages
        /// carry the initial blank name.
        /// </summary>
        public FTENIPChannel(DTM mapDTM)
        {
            logClassName = "FTENIPChannel";

            dtm = mapDTM;

            channelName = "";
            channelNumber = 0;

            dTMChannel = null;

            LogInfoEvent("Initializing ENIPChannel");
            transactionStack = new List<ENIPTransaction>();
            clientList = new List<ENIPClient>();

            commTimer = new System.Timers.Timer(10);                    // Initial enable delay
            commTimer.Elapsed += new System.Timers.ElapsedEventHandler(commTimerElapsed);
            LogInfoEvent("Initializing ENIPChannel - ENIP : Complete");

            scanInvokeId = "";
            scanCurrentNode = 0x00;
            scanStartNode = 0x00;
            scanEndNode = 0x0f;
            scanComplete = false;
            scanBusy = false;
            // With the 10 ms tick, 500 means a refresh request roughly every 51 ticks (see
            // commTimerElapsed).
            scanReportInterval = 500;
            scanReportElapsed = 0;

            scanDeviceList = new List<HARTLongAddress>();
        }

        /// <summary>
        /// Linear search that returns the first client with a matching slave address, or null when
        /// none matches or the list is null.
        /// </summary>
        public ENIPClient GetClientFromSlaveAddress(byte slaveAddress)
        {
            if (clientList == null)
                return null;

            for (int i = 0; i < clientList.Count; i++)
            {
                if (clientList[i].SlaveAddress == slaveAddress)
                {
                    return clientList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Matches case-insensitively by upper-casing both sides, so "abc" finds a client whose
        /// CommRef is "ABC". Neither commRef nor any client's CommRef may be null.
        /// </summary>
        public ENIPClient GetClientFromCommRef(string commRef)
        {
            if (clientList == null)
                return null;

            for (int i = 0; i < clientList.Count; i++)
            {
                if (clientList[i].CommRef.ToUpper() == commRef.ToUpper())
                {
                    return clientList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Stops scan reporting and drops every transaction and client; the object stays usable,
        /// and StartTimer can re-enable the timer.
        /// </summary>
        public bool PrepareToReleaseCommunication()
        {
            LogInfoEvent("Prepare To Release Communication");

            commTimer.Enabled = false;

            transactionStack.Clear();
            clientList.Clear();

            return true;
        }
        
        /// <summary>
        /// Has the same effects; FTENIPComm.PrepareToRelease calls it for each channel before
        /// clearing its own channel list.
        /// </summary>
        public bool PrepareToRelease()
        {
            LogInfoEvent("Prepare To Release Channel");

            commTimer.Enabled = false;

            transactionStack.Clear();
            clientList.Clear();

            return true;
        }

        #region Protocol Channel Methods
        /// <summary>
        /// The only place the timer is enabled; FTENIPComm.ConnectChannel calls it when the channel
        /// reports Connected.
        /// </summary>
        public void StartTimer()
        {
            commTimer.Enabled = true;
        }
        private void ProcessNextTransaction_old()
        {
        }
        /// <summary>
        /// The out parameter is set to an empty array before returning false, so callers always
        /// receive a non-null response.
        /// </summary>
        public bool CustomExchange(byte service, ushort classID, ushort instanceID, byte[] request, out byte[] response)
        {

            response = new byte[0];

            return false;
        }
        
        /// <summary>
        /// As in CustomExchange, response is an empty array and the result is false.
        /// </summary>
        public bool GetAttributeSingle(ushort classID, ushort instanceID, ushort attributeID, out byte[] response)
        {
            response = new byte[0];

            return false;
        }
        #endregion

        /** \def AbortCommRef - Abort the transaction and any pending transaction.
        */
        public void AbortCommRef(string commRef)
        {
            
            // Counts are logged before and after the removal so the log shows how many entries the
            // abort dropped.
            LogErrorEvent("Abort commRef : " + commRef + " : Transaction Stack : Initial count - " + transactionStack.Count.ToString());
            transactionStack.RemoveAll(delegate(ENIPTransaction r) { return r.CommRef.ToUpper() == commRef.ToUpper(); });
            LogErrorEvent("Abort commRef : " + commRef + " : Transaction Stack : Final count - " + transactionStack.Count.ToString());
            
            LogErrorEvent("Abort commRef : " + commRef + " : Client List : Initial count - " + clientList.Count.ToString());
            // Clients sharing the reference are removed too, so a later GetClientFromCommRef for
            // it returns null.
            clientList.RemoveAll(delegate(ENIPClient r) { return r.CommRef.ToUpper() == commRef.ToUpper(); });
            LogErrorEvent("Abort commRef : " + commRef + " : Client List : Final count - " + clientList.Count.ToString());

        }
        /** \def RemoveAllScanTransactions - Remove all scan transactions from the transaction stack.
        */
        public void RemoveAllScanTransactions()
        {
            LogErrorEvent("Remove All Scan Transactions : Transaction Stack : Initial count - " + transactionStack.Count.ToString());
            // Scan transactions are identified by ResponseAction, not by CommRef, so this drops
            // them whichever client queued them.
            transactionStack.RemoveAll(delegate(ENIPTransaction r) { return r.ResponseAction == ENIPResponseAction.ScanResponse; });
            LogErrorEvent("Remove All Scan Transactions : Transaction Stack : Final count - " + transactionStack.Count.ToString());

        }

        /// <summary>
        /// Each tick adds the timer Interval to scanReportElapsed while a scan is busy, and
        /// requests a refresh once the total exceeds scanReportInterval. For example, with a 10 ms
        /// tick and a 500 threshold, the total reaches 510 on the 51st tick, triggers the request
        /// and returns to 0.
        /// </summary>
        void commTimerElapsed(object sender, ElapsedEventArgs e)
        {
            lock (lockTimer)
            {
                if (scanBusy)
                {
                    // The cast truncates any fractional Interval, so a 10.5 ms interval would
                    // count as 10.
                    scanReportElapsed += (int)(commTimer.Interval);
                    if (scanReportElapsed > scanReportInterval)
                    {
                        LogInfoEvent("Request Scan Interval Refresh");
                        dtm.InstanceScanIntervalRefresh(channelName);
                        // Resetting after the request means the next request needs another full
                        // interval of busy ticks.
                        scanReportElapsed = 0;
                    }
                }
                else
                {
                    // Resetting while idle makes each new scan start counting from zero rather
                    // than from leftover time.
                    scanReportElapsed = 0;
                }
            }
        }

        #region Local Methods
        /// <summary>
        /// Returns the first Pending transaction in list order, or null when the list is empty or
        /// holds no Pending entry.
        /// </summary>
        private ENIPTransaction GetNextPendingTransaction()
        {
            if (transactionStack.Count == 0)
            {
                return null;
            }

            for (int i = 0; i < transactionStack.Count; i++)
            {
                if (transactionStack[i].State == ENIPTransactionState.Pending)
                {
                    return transactionStack[i];
                }
            }


            return null;
        }

        /// <summary>
        /// Builds a new ENIPTransaction holding the source's Service, ClassId, InstanceId and
        /// AttributeId; every other field keeps whatever the ENIPTransaction constructor gives it.
        /// </summary>
        private ENIPTransaction DeepCopyTransaction(ENIPTransaction transaction)
        {
            ENIPTransaction copyTransaction = new ENIPTransaction();

            copyTransaction.Service = transaction.Service;

            copyTransaction.ClassId = transaction.ClassId;
            copyTransaction.InstanceId = transaction.InstanceId;
            copyTransaction.AttributeId = transaction.AttributeId;

            copyTransaction.Service = transaction.Service;
            copyTransaction.Service = transaction.Service;
            copyTransaction.Service = transaction.Service;
            copyTransaction.Service = transaction.Service;
            copyTransaction.Service = transaction.Service;
            copyTransaction.Service = transaction.Service;
            copyTransaction.Service = transaction.Service;
            copyTransaction.Service = transaction.Service;
            copyTransaction.Service = transaction.Service;
            copyTransaction.Service = transaction.Service;
            copyTransaction.Service = transaction.Service;

            return copyTransaction;
        }
        #endregion


        #region Log Utilities
        /// <summary>
        /// Each helper forwards to LogCentral with logClassName and channelName, so messages can be
        /// filtered per channel.
        /// </summary>
        private void LogString(string parm, string value)
        {
            DTMUtilities.LogCentral.LogString(logClassName, channelName, parm, value);
        }

        private void LogXML(string heading, string xmlString)
        {
            DTMUtilities.LogCentral.LogXML(logClassName, channelName, heading, xmlString);
        }
        private void LogInfoEvent(string message)
        {
            DTMUtilities.LogCentral.LogInfoEvent(logClassName, channelName, message);
        }
        private void LogErrorEvent(string message)
        {
            DTMUtilities.LogCentral.LogErrorEvent(logClassName, channelName, message);
        }
        private void LogWarningEvent(string message)
        {
            DTMUtilities.LogCentral.LogWarningEvent(logClassName, channelName, message);
        }
        private void SaveStringToFile(string filename, string payload)
        {

        }
        #endregion

    }
}
