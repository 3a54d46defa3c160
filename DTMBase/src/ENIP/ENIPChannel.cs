/*
 * Runs a queue of CIP requests for one channel over a single LORBETO Target connection. Callers
 * add ENIPTransaction objects to TransactionStack and ENIPClient entries to ClientList, then
 * StartTimer turns on a 10 ms System.Timers.Timer. On each tick the handler takes the first
 * Pending transaction, reconnects TCP if needed, runs the exchange and sets the result state. It
 * then removes the transaction from the stack and passes it to the DTM through
 * InstanceOnENIPResponse. While ScanBusy is set, the same tick also counts elapsed time and calls
 * InstanceScanIntervalRefresh about once per ScanReportInterval, and CustomExchange and
 * GetAttributeSingle skip the queue and talk to the target directly.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using TargetBrowser;
using LORBETO;

namespace DTMBase.ENIP
{
    /// <summary>
    /// Each instance owns its own Target, timer and lists, so separate channels keep separate TCP
    /// connections and separate queues.
    /// </summary>
    public class ENIPChannel
    {
        #region Private Fields

        string channelName;
        int channelNumber;
        DTMChannel dTMChannel;
        DTM dtm;
        /// <summary>
        /// PrepareToRelease sets this to null. CustomExchange, GetAttributeSingle and
        /// ProcessNextTransaction read TCPConnected on it directly, so they need it to be non-null,
        /// while Connected returns false for null.
        /// </summary>
        global::LORBETO.Target target;
        /// <summary>
        /// Processed in insertion order despite the name, because GetNextPendingTransaction scans
        /// from index 0. Entries leave the list after processing, through AbortCommRef or
        /// RemoveAllScanTransactions, or when the list is cleared on release.
        /// </summary>
        List<ENIPTransaction> transactionStack;
        List<ENIPClient> clientList;
        ENIPComm eNIPComm;
        object lockObject = new object();
        Timer commTimer;
        /// <summary>
        /// Serialises timer ticks. System.Timers.Timer can raise Elapsed again while an earlier
        /// tick is still blocked in a network exchange, so overlapping ticks wait here instead of
        /// running ProcessNextTransaction at the same time.
        /// </summary>
        object lockTimer = new object();
        string scanInvokeId;
        byte scanCurrentNode;
        byte scanStartNode;
        byte scanEndNode;
        bool scanBusy;
        bool scanComplete;
        int scanReportInterval;
        /// <summary>
        /// Counts milliseconds in whole timer intervals, not wall-clock time, and is compared
        /// against scanReportInterval in commTimerElapsed.
        /// </summary>
        int scanReportElapsed;
        List <DTMUtilities.HARTLongAddress> scanDeviceList;
        string logClassName;
        
        #endregion Private Fields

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
        
        public DTMChannel DTMChannel
        {
            get { return dTMChannel; }
            set { dTMChannel = value; }
        }
        
        public global::LORBETO.Target Target
        {
            get { return target; }
            set { target = value; }
        }
        
        /// <summary>
        /// Returns false instead of throwing once PrepareToRelease has cleared target.
        /// </summary>
        public bool Connected
        {
            get { 
                if (target==null) return false;
                return target.TCPConnected; 
            }
        }

        public List <ENIPTransaction> TransactionStack
        {
            get { return transactionStack; }
            set { transactionStack = value; }
        }
        
        public List <ENIPClient> ClientList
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
            set { scanCurrentNode = value; }
        }

        public byte ScanStartNode
        {
            get { return scanStartNode; }
            set { scanStartNode = value; }
        }
        
        public byte ScanEndNode
        {
            get { return scanEndNode; }
            set { scanEndNode = value; }
        }

        public bool ScanBusy
        {
            get { return scanBusy; }
            set { scanBusy = value; }
        }

        public bool ScanComplete
        {
            get { return scanComplete; }
            set { scanComplete = value; }
        }
        
        public int ScanReportInterval
        {
            get { return scanReportInterval; }
            set { scanReportInterval = value; }
        }
        
        public List<DTMUtilities.HARTLongAddress> ScanDeviceList
        {
            get { return scanDeviceList; }
            set { scanDeviceList = value; }
        }
        
        #endregion Properties

        #region Public Methods
        /// <summary>
        /// The timer is left disabled, so nothing is processed until StartTimer. The target is
        /// created but not connected; the connection is made lazily by the first pending
        /// transaction.
        /// </summary>
        public ENIPChannel(DTM mapDTM)
        {
            logClassName = "ENIPChannel";
            
            // Set up the Channel partameters
            dtm         = mapDTM;
            channelName = "";
            channelNumber = 0;
            dTMChannel  = null;

            // Create the COMM interface
            string workingFolder = DTMUtilities.LogCentral.GetDebugFolder() ;
            target = new global::LORBETO.Target(workingFolder+"\\LORBETO_LOG");
            // Receive timeout of 1500 ms and TCP inactivity timeout of 30000 ms, with LORBETO's
            // own event logging switched off.
            target.ReceiveTimeOut = 1500;    
            target.TcpInactivityTimeOut = 30000;    
            target.LogEventThreshold = Utilities.LogEventThresholdType.None;

            // Create empty transaction stack
            transactionStack = new List<ENIPTransaction>();
            clientList       = new List<ENIPClient>();

            // Create the commTimer
            commTimer = new Timer();
            // A 10 ms tick, which is also the amount added to scanReportElapsed per tick. With the
            // default interval of 500, the report fires on the 51st busy tick, because 510 > 500
            // and 500 is not.
            commTimer.Interval = 10;
            commTimer.Elapsed += new ElapsedEventHandler(commTimerElapsed);
            
            // Prep Scan variables
            scanInvokeId = "";
            scanCurrentNode = 0;
            scanStartNode   = 0;
            // Default scan range is nodes 0 to 15. This class only stores the scan node values and
            // does not advance them.
            scanEndNode     = 15;
            scanComplete    = false;
            scanBusy        = false;
            scanReportInterval = 500;
            scanReportElapsed  = 0;
            scanDeviceList = new List<DTMUtilities.HARTLongAddress>();
        }
        
        /// <summary>
        /// Linear search that returns the first client with a matching SlaveAddress, or null when
        /// there is no match or no list.
        /// </summary>
        public ENIPClient GetClientFromSlaveAddress(byte slaveAddress)
        {
            if (clientList == null) return null;
            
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
        /// Compares by upper-casing both sides, so "ab" matches "AB". A null commRef argument or a
        /// client with a null CommRef throws NullReferenceException.
        /// </summary>
        public ENIPClient GetClientFromCommRef(string commRef)
        {
            if (clientList == null) return null;
            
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
        /// Stops processing and empties both lists but keeps target. A later StartTimer therefore
        /// reconnects on the next pending transaction.
        /// </summary>
        public bool PrepareToReleaseCommunication()
        {
            // This method will be called when a Communication 
            // (such as FDT_APPLICATION_SENDDATA is properly stopped.
            LogInfoEvent("Preparing to Release Communication");
            
            // Disabling first stops new ticks. A tick already inside its exchange can still
            // finish, and ProcessNextTransaction's stack-membership check handles that case.
            commTimer.Enabled = false;
            transactionStack.Clear();
            clientList.Clear();

            // Disconnect from Comm Client, but leave objects intact
            if (target!=null && target.TCPConnected)
            {
                target.Disconnect();
            }
                
            return true;
        }

        /// <summary>
        /// Full teardown: after this, target is null and Connected reports false. CustomExchange,
        /// GetAttributeSingle and any queued work cannot be used again on this instance.
        /// </summary>
        public bool PrepareToRelease()
        {
            // This method will be called when the DTM is properly stopped.
            LogInfoEvent("Preparing to Release");
            
            commTimer.Enabled = false;
            transactionStack.Clear();
            clientList.Clear();
            
            // Disconnect from Comm Client
            if (target!=null)
            {
                target.Disconnect();
            }
            
            target = null;
            
            return true;
        }

        /// <summary>
        /// Once enabled, every tick with an empty stack, or with no Pending entry, returns without
        /// touching the target.
        /// </summary>
        public void StartTimer()
        {
            commTimer.Enabled = true;
        }
        #endregion Public Methods
        #region Local Methods
        
        /// <summary>
        /// Runs on a System.Timers.Timer thread pool callback, so the stack and list are touched
        /// from more than one thread. lockObject guards this work, AbortCommRef and
        /// RemoveAllScanTransactions, but the PrepareToRelease methods change the same lists without
        /// taking it.
        /// </summary>
        void ProcessNextTransaction()
        {
            lock (lockObject)
            {
                // If nothing is on the stack, return
                if (transactionStack.Count==0) 
                {
                    return;
                }

                // Find the next transaction that is pending
                ENIPTransaction transaction = GetNextPendingTransaction();

                // If nothing was found, return
                if (transaction == null)
                {
                    return;
                }
                
                LogInfoEvent("Found a pending transaction - "+transaction.Service.ToString("X2"));
                
                // If not connected, restart the connection here.
                if (!target.TCPConnected) 
                {
                    // Reconnection happens here, lazily, on the first pending transaction after a
                    // dropped link or after PrepareToReleaseCommunication.
                    target.Disconnect();
                    target.Connect();
                    LogInfoEvent("Receive Time Out = " + target.ReceiveTimeOut.ToString());
                }
                
                // The connection is checked again rather than relying on Connect. A failed
                // reconnect marks the request TimeOut, and it is still removed and reported below
                // like any other result.
                if (!target.TCPConnected)
                {
                    // Cound't reconnect, time out this request
                    LogInfoEvent("Cound't reconnect, time out this request");
                    transaction.State = ENIPTransactionState.TimeOut;
                }
                else
                {
                    transaction.State = ENIPTransactionState.Started;
                    
                    // Starting with AbortingTCPCPUC means that a failed exchange which leaves
                    // status unchanged is classified as TimeOut at the check below rather than
                    // Failed.
                    global::LORBETO.CIP.CIPGeneralStatusCodes status = global::LORBETO.CIP.CIPGeneralStatusCodes.AbortingTCPCPUC;
                
                    byte [] rsp = new byte [0];
                    bool rc = false;
                    // Process the message
                    if (transaction.AttributeId>0)
                    {
                        // An AttributeId above 0 adds the attribute to the request path. Otherwise
                        // the class/instance overload is used.
                        rc = target.CustomExchange(
                            transaction.Service, 
                            (ushort)transaction.ClassId, 
                            (ushort)transaction.InstanceId,
                            (ushort)transaction.AttributeId,
                            transaction.RequestData,
                            ref rsp, // Data response from target
                            ref status);
                    }
                    else  
                    {
                        rc = target.CustomExchange(
                            transaction.Service, 
                            (ushort)transaction.ClassId, 
                            (ushort)transaction.InstanceId,
                            transaction.RequestData,
                            ref rsp, // Data response from target
                            ref status);
                    }
                    
                    if (rc)
                    {
                        LogInfoEvent("Operation Success!");
                        transaction.State = ENIPTransactionState.Success;

                        // The response is copied into a new array for ResponseData. If the target
                        // returns null, ResponseData keeps whatever value it had before.
                        if (rsp != null)
                        {
                            transaction.ResponseData = new byte[rsp.Length];
                            Buffer.BlockCopy(rsp, 0, transaction.ResponseData, 0, transaction.ResponseData.Length);
                            LogXML("Response", Utilities.ArrayHelper.ConvertArrayToHexString(rsp));
                        }
                    }
                    else
                    {
                        LogErrorEvent("Operation Failure! " + status.ToString());
                        // AbortingTCPCPUC maps to TimeOut and every other CIP status maps to
                        // Failed, so callers can tell a dead link from a rejected request.
                        if (status == global::LORBETO.CIP.CIPGeneralStatusCodes.AbortingTCPCPUC)
                        {
                            // Time Out
                            transaction.State = ENIPTransactionState.TimeOut;
                        }
                        else
                        {
                            transaction.State = ENIPTransactionState.Failed;
                        }
                    }
                }//End if target is connected

                // The transaction may already be gone if the stack was cleared during the exchange
                // by a method that does not take lockObject. In that case no response is reported
                // to the DTM.
                if (transactionStack.IndexOf(transaction)>-1)
                {
                    // The transaction is removed before the DTM sees it. InstanceOnENIPResponse
                    // runs while lockObject and lockTimer are held, so AbortCommRef,
                    // RemoveAllScanTransactions and the next tick wait until it returns.
                    transactionStack.Remove(transaction);
                    dtm.InstanceOnENIPResponse(channelName, transaction);
                }
                else
                {
                    LogErrorEvent("Sync error!  Transaction Not Removed!");
                }
                
                LogInfoEvent("Transaction Count = "+transactionStack.Count.ToString());
            }//End Lock Stack
        }  

        /// <summary>
        /// Bypasses the queue and lockObject and never reconnects. It returns false with an empty
        /// response when not connected, and the CIP status from the target is discarded.
        /// </summary>
        public bool CustomExchange(byte service,
                                   ushort classID, 
                                   ushort instanceID, 
                                   byte [] request,
                                   out byte [] response)
		{
            response = new byte[0];
            if (!target.TCPConnected) return false;
            LogInfoEvent("Direct Exchange " + service.ToString("X2"));

            global::LORBETO.CIP.CIPGeneralStatusCodes status = global::LORBETO.CIP.CIPGeneralStatusCodes.AbortingTCPCPUC;

            return target.CustomExchange(service,
                                          classID,
                                          instanceID, 
                                          request,
                                          ref response,
                                          ref status);                                         
		}
        
        /// <summary>
        /// Same direct path as CustomExchange: no queue, no reconnect, an empty response and false
        /// when not connected, and the CIP status is discarded.
        /// </summary>
        public bool GetAttributeSingle(ushort classID, ushort instanceID, ushort attributeID, out byte [] response)
        {
            response = new byte[0];
            if (!target.TCPConnected) return false;
            LogInfoEvent("GetAttributeSingle class=" + classID.ToString("X4") +",instance=" + instanceID.ToString() + ",attribute=" + attributeID.ToString());

            global::LORBETO.CIP.CIPGeneralStatusCodes status = global::LORBETO.CIP.CIPGeneralStatusCodes.AbortingTCPCPUC;

            return target.GetAttributeSingle(classID, 
                                             instanceID, 
                                             attributeID, 
                                             ref response, 
                                             ref status);  
        }
        
        /// <summary>
        /// Removes every queued transaction and client whose CommRef matches case-insensitively,
        /// whatever its state. Because it takes lockObject, it waits for an exchange in progress to
        /// finish and be reported first.
        /// </summary>
        public void AbortCommRef(string commRef)
        {
            lock (lockObject)
            {
            // Check for a committed transaction
            LogErrorEvent("Aborting Transacts for "+commRef+", Transaction Count = "+transactionStack.Count.ToString());
            
            transactionStack.RemoveAll(r => r.CommRef.ToUpper()==commRef.ToUpper());
            LogErrorEvent("All Transacts for "+commRef+" Removed!" + "Transaction Count = "+transactionStack.Count.ToString());
            
            LogErrorEvent("Aborting ClientRef "+commRef+", Client Count = "+clientList.Count.ToString());
            
            clientList.RemoveAll(r => r.CommRef.ToUpper()==commRef.ToUpper());
            LogErrorEvent("ClientRef "+commRef+" Removed!" + "Client Count = "+clientList.Count.ToString());
            }
        }

        /// <summary>
        /// Drops every queued transaction whose ResponseAction is ScanResponse. It does not change
        /// scanBusy or scanComplete, so the scan refresh reports keep firing until ScanBusy is
        /// cleared.
        /// </summary>
        public void RemoveAllScanTransactions()
        {
            lock (lockObject)
            {
            LogErrorEvent("Transaction Count = "+transactionStack.Count.ToString());
            
            transactionStack.RemoveAll(r => (r.ResponseAction==ENIPResponseAction.ScanResponse));
            LogErrorEvent("Transaction Count = "+transactionStack.Count.ToString());
            }
        }
        
        /// <summary>
        /// The scan timer advances only after the transaction work of the same tick. A long
        /// exchange therefore delays the refresh call, and the counter resets whenever a scan is
        /// not busy.
        /// </summary>
        void commTimerElapsed(object sender, ElapsedEventArgs e)
        {
            lock (lockTimer) 
            {
                ProcessNextTransaction();
                if (scanBusy)
                {
                    // The interval is added rather than the real elapsed time, so a tick held up
                    // by a 1500 ms receive timeout still counts as only 10 ms.
                    scanReportElapsed += (int)commTimer.Interval;
                    if (scanReportElapsed > scanReportInterval)
                    {
                        dtm.InstanceScanIntervalRefresh(channelName);
                        scanReportElapsed = 0;
                    }
                }
                else
                {
                    scanReportElapsed = 0;
                }
            }
        }

        /// <summary>
        /// Returns the earliest Pending entry, or null if none exist. Started and completed entries
        /// are skipped.
        /// </summary>
        ENIPTransaction GetNextPendingTransaction()
        {
            if (transactionStack.Count==0) return null;

            for (int i=0; i < transactionStack.Count;i++)
            {
                if (transactionStack[i].State == ENIPTransactionState.Pending)  return transactionStack[i];
            }
            return null;
        }
            
        ENIPTransaction DeepCopyTransaction(ENIPTransaction transaction)
        {
            ENIPTransaction newTransaction = new ENIPTransaction();
            
            newTransaction.Service       = transaction.Service;
            newTransaction.ClassId       = transaction.ClassId;
            newTransaction.InstanceId    = transaction.InstanceId;
            newTransaction.AttributeId   = transaction.AttributeId;
            newTransaction.Service       = transaction.Service;
            newTransaction.Service       = transaction.Service;
            newTransaction.Service       = transaction.Service;
            newTransaction.Service       = transaction.Service;
            newTransaction.Service       = transaction.Service;
            newTransaction.Service       = transaction.Service;
            newTransaction.Service       = transaction.Service;
            newTransaction.Service       = transaction.Service;
            newTransaction.Service       = transaction.Service;
            newTransaction.Service       = transaction.Service;
            newTransaction.Service       = transaction.Service;
            
            return newTransaction;
        }
        
        #endregion Local Methods
        #region Log Routines
        /// <summary>
        /// Each helper tags entries with the class name and channelName, so logs from several
        /// channels can be told apart.
        /// </summary>
        void LogString(string parm, string value)
        {
            DTMUtilities.LogCentral.LogString(logClassName, this.channelName, parm, value);
        }

        void LogXML(string heading, string xmlString)
        {
            DTMUtilities.LogCentral.LogXML(logClassName, this.channelName, heading, xmlString);
        }

        void LogInfoEvent(string message)
        {
            DTMUtilities.LogCentral.LogInfoEvent(logClassName, this.channelName, message);
        }

        void LogErrorEvent(string message)
        {
            DTMUtilities.LogCentral.LogErrorEvent(logClassName, this.channelName, message);
        }
        void LogWarningEvent(string message)
        {
            DTMUtilities.LogCentral.LogWarningEvent(logClassName, this.channelName, message);
        }

        void SaveStringToFile(string filename, string payload)
        {
        }

        #endregion
    }
}
