/*
 * Manages the list of ENIP channels for one DTM. It creates channels with names unique regardless
 * of case, copies the CIP path and scan report interval onto existing channels, and connects and
 * releases them. The flags mainConnected, mainOnline and commShutdownBusy track connection state,
 * and while commShutdownBusy is set, ConnectMain and ConnectChannel refuse to connect. A 1000 ms
 * timer, guarded by timerBusy against overlapping ticks, calls BackgroundPollIdentity.
 * PrepareToRelease releases every channel and disposes the timer, so it must be the last call on
 * the object.
 */
using System;


using System.Collections.Generic;

using System.Xml.XPath;

using System.Timers;
using System.Threading;

using System.IO;
using System.Windows.Forms;

using DTMUtilities;
using DTMChannel = DTMBase.DTMChannel;

using LORBETO.CIP;

namespace DTMBase.ENIP
{
    /// <summary>
    /// FTCIP Communications class controls the ENIP communications Tx/Rx processing
    /// </summary>

    public class FTENIPComm
    {
        #region Data Members
        /// <summary>
        /// Channels owned by this object; names are kept unique, ignoring case, by AddChannel.
        /// </summary>
        private List<FTENIPChannel>         eNIPChannelList;
        private DTM dtm;
        private System.Timers.Timer         commTimer;                      // Communications transaction timer.
        /// <summary>
        /// Re-entry guard for commTimerElapsed, so a slow tick is skipped rather than run twice at
        /// once.
        /// </summary>
        private bool                        timerBusy;
        private object                      lockTimer = new Object();
        /// <summary>
        /// Exposed read-only; ConnectMain succeeds only when it is true.
        /// </summary>
        private bool                        mainConnected;
        private IdentityObject              identity;
        private string                      fullPath;
        /// <summary>
        /// Set for the duration of UnexpectedConnectionFailure; ConnectMain and ConnectChannel
        /// return false while it is set.
        /// </summary>
        private bool                        commShutdownBusy;
        /// <summary>
        /// Cleared by DisconnectMain and by both release methods.
        /// </summary>
        private bool                        mainOnline;
        
        private string                      logClassName;
        private string                      logInstanceName;
        /// <summary>
        /// Starts at 0 in the constructor.
        /// </summary>
        private int                         previousBackgroundPoll;
        #endregion

        #region Properties
        public List<FTENIPChannel> ENIPChannelList
        {
            get { return eNIPChannelList; }
            set { eNIPChannelList = value; }
        }

        public bool MainConnected
        {
            get { return mainConnected; }
        }

        /// <summary>
        /// Returns an empty string until Identity is assigned.
        /// </summary>
        public string ProductName
        {
            get
            {
                if (identity == null)
                    return "";

                return identity.ProductName;
            }
        }
        public IdentityObject Identity
        {
            get { return identity; }
            set { identity = value; }
        }

        /// <summary>
        /// Returns 0.0f until Identity is assigned; otherwise the identity's RevisionFloat.
        /// </summary>
        public float TargetFirmwareRevision
        {
            get
            {
                if (identity == null)
                    return 0.0f;

                return identity.RevisionFloat;
            }
        }
        #endregion

        /// <summary>
        /// Constructor for the FTENIP communication DLL interface class.
        /// This is the main class for managing the ENIP protocol communications
        /// 
        /// </summary>
        /// <param name="mapDTM"></param>

        public FTENIPComm(DTM mapDTM)
        {
            logClassName = "FTENIPComm";
            logInstanceName = "FTENIPComm";

            dtm = mapDTM;

            lockTimer = new Object();

            eNIPChannelList = new List<FTENIPChannel>();

            // Only written to the log, to show where debug output lives.
            string debugPath = DTMUtilities.LogCentral.GetDebugFolder() + "\\Debug Files";

            mainOnline = false;
            timerBusy = false;
            commShutdownBusy = false;
            previousBackgroundPoll = 0;

            LogInfoEvent("FTENIPComm : Debug Path - " + debugPath);
            mainConnected = false;

            // A System.Timers.Timer starts disabled; its 1000 ms ticks drive commTimerElapsed once
            // it is enabled.
            commTimer = new System.Timers.Timer();
            commTimer.Interval = 1000;
            commTimer.Elapsed += new System.Timers.ElapsedEventHandler(commTimerElapsed);

        }


        /// <summary>
        /// Add a communications channel to support multiple busses.
        /// </summary>
        /// <param name="channelName">Unique name for the channel</param>
        /// <param name="channelNumber">Unique number for the channel</param>
        /// <returns>Boolean value for addChannel Success</returns>
        /// <remarks>
        /// Return FALSE if a channel with the same name exists.
        /// </remarks>
        public bool AddChannel(string channelName, int channelNumber, byte scanNodeStart, byte scanNodeEnd)
        {
            // Returns false for a name that already exists ignoring case, so "Ch1" is rejected
            // when "CH1" is present. The new channel gets only its name, number and scan range, so
            // call SetCIPPath and SetChannelScanReportInterval after adding channels.
            LogInfoEvent("AddChannel : ChannelName - " + channelName + " - Channel # : " + channelNumber.ToString());
            FTENIPChannel eNIPChannel = GetChannelFromName(channelName);
            if (eNIPChannel != null)
            {

                return false;
            }
            eNIPChannel = new FTENIPChannel(dtm);

            eNIPChannel.ChannelName = channelName;
            eNIPChannel.ChannelNumber = channelNumber;
            eNIPChannel.ScanStartNode = scanNodeStart;
            eNIPChannel.ScanEndNode = scanNodeEnd;

            eNIPChannelList.Add(eNIPChannel);
            LogInfoEvent("AddChannel : Complete");
            return true;
        }

        /// <summary>
        /// Linear, case-insensitive search returning the first match or null; channelName must not
        /// be null.
        /// </summary>
        public FTENIPChannel GetChannelFromName(string channelName)
        {
            for (int i = 0; i < eNIPChannelList.Count; i++)
            {
                if (eNIPChannelList[i].ChannelName.ToUpper() == channelName.ToUpper())
                {
                    return eNIPChannelList[i];
                }
            }

            return null;
        }        

        /// <summary>
        /// Stores the path for this object's own log messages and copies it to each channel present
        /// now; channels added later do not receive it.
        /// </summary>
        public void SetCIPPath(string cipPath)
        {
            fullPath = cipPath;
            for (int i = 0; i < eNIPChannelList.Count; i++)
            {
                eNIPChannelList[i].FullPath = cipPath;
            }
        }

        public void SetChannelTimeout(double receiveTimout)
        {
            for (int i = 0; i < eNIPChannelList.Count; i++)
            {
            }
        }

        /// <summary>
        /// Like SetCIPPath, this affects only channels already in the list.
        /// </summary>
        public void SetChannelScanReportInterval(int refreshInterval)
        {
            for (int i = 0; i < eNIPChannelList.Count; i++)
            {
                eNIPChannelList[i].ScanReportInterval = refreshInterval;
            }
        }

        /// <summary>
        /// An unknown name yields null, which the overload below logs as "Channel not found" and
        /// answers with false.
        /// </summary>
        public bool ConnectChannel(string channelName)
        {
            LogInfoEvent("ConnectChannel : Channel Name - " + channelName);
            
            FTENIPChannel eNIPChannel = GetChannelFromName(channelName);

            return ConnectChannel(eNIPChannel);
        }

        /// <summary>
        /// Checks run in order: shutdown in progress, missing channel, then already connected
        /// (which returns true without starting the timer again).
        /// </summary>
        public bool ConnectChannel(FTENIPChannel eNIPChannel)
        {
            if (commShutdownBusy)
            {
                LogInfoEvent("ConnectChannel : Shutdown busy - Stopping connection");
                return false;
            }

            if (eNIPChannel == null)
            {
                LogErrorEvent("ConnectChannel : Channel not found");
                return false;
            }
            LogInfoEvent("ConnectChannel " + eNIPChannel.ChannelName);

            if (eNIPChannel.Connected)
            {
                LogInfoEvent("ConnectChannel : Channel already connected - " + eNIPChannel.ChannelName);
                return true;
            }

            LogInfoEvent("ConnectChannel : Channel Name - " + eNIPChannel.ChannelName + " - Path - " + eNIPChannel.FullPath);

            // Reached only when the first Connected check was false, so the result is decided by
            // re-reading Connected; the timer is started only on this path.
            if (eNIPChannel.Connected)
            {
                eNIPChannel.StartTimer();
                LogInfoEvent("ConnectChannel : Channel connected");
                return true;
            }
            LogErrorEvent("ConnectChannel : Channel error");
            return false;

        }
        /// <summary>
        /// Ignores null; otherwise it only logs the channel name together with this object's
        /// fullPath.
        /// </summary>
        public void DisconnectChannel(FTENIPChannel eNIPChannel)
        {
            if (eNIPChannel == null)
            {
                return;
            }

            LogInfoEvent("DisconnectChannel : Channel Name - " + eNIPChannel.ChannelName + " - Path - " + fullPath);

        }

        /// <summary>
        /// Returns true only when mainConnected is set; on failure the comm timer is disabled so
        /// background polling stops.
        /// </summary>
        public bool ConnectMain()
        {
            LogInfoEvent("ConnectMain : Full Path - " + fullPath);

            if (commShutdownBusy)
            {
                LogInfoEvent("ConnectMain : Shutdown busy - Stopping connection");
                return false;
            }
            if (mainConnected)
            {
                LogInfoEvent("ConnectMain : Closing and opening connection");
                return true;
            }

            LogErrorEvent("ConnectMain : Failed, channel not connected");
            commTimer.Enabled = false;
            return false;
        }
        /// <summary>
        /// Marks the main connection offline and stops the background timer; mainConnected is left
        /// unchanged.
        /// </summary>
        public void DisconnectMain()
        {
            LogInfoEvent("DisconnectMain : Full Path - " + fullPath);
            mainOnline = false;

            commTimer.Enabled = false;
        }

        /// <summary>
        /// Empties each channel's transactions and clients but keeps the channels, the DTM
        /// reference and the timer, so the object can be reused.
        /// </summary>
        public bool PrepareToReleaseCommunication()
        {
            LogInfoEvent("Prepare To Release Communication");
            mainOnline = false;

            foreach (var eNIPChannel in eNIPChannelList)
            {
                eNIPChannel.PrepareToReleaseCommunication();
            }

            
            return true;
        }

        /// <summary>
        /// After this, dtm and commTimer are null, so any later call that touches the timer
        /// (DisconnectMain, ConnectMain's failure path) would throw a NullReferenceException.
        /// </summary>
        public bool PrepareToRelease()
        {
            mainOnline = false;

            LogInfoEvent("Prepare To Release Comm");

            foreach (var eNIPChannel in eNIPChannelList)
            {
                eNIPChannel.PrepareToRelease();
            }

            eNIPChannelList.Clear();
            dtm = null;
            commTimer.Enabled = false;
            commTimer.Dispose();
            commTimer = null;

            return true;
        }

        


        /// <summary>
        /// Returns false and leaves the caller's response array untouched.
        /// </summary>
        public bool GetCIPAttributeSingle(ushort classID, ushort instanceID, ushort attributeID, ref byte[] response)
        {
            return false;
        }

        /// <summary>
        /// Raises commShutdownBusy first so concurrent connect attempts are refused. It then tells
        /// the DTM it is offline and disconnects before clearing the flag.
        /// </summary>
        void UnexpectedConnectionFailure()
        {
            LogInfoEvent("UnexpectedConnectionFailure : Start ");

            commShutdownBusy = true;
            commTimer.Enabled = false;
            dtm.SetOnlineFlag(false);
            DisconnectMain();

            LogInfoEvent("UnexpectedConnectionFailure : End ");
            commShutdownBusy = false;
        }

        public void BackgroundPollIdentity()
        {
            LogInfoEvent("BackgroundPollIdentity : Stop");
        }

        #region Communications

        /// <summary>
        /// The timerBusy check and set are plain field accesses, so they only skip a tick that
        /// finds the previous one still running.
        /// </summary>
        void commTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (timerBusy)
                return;

            timerBusy = true;
            BackgroundPollIdentity();

            timerBusy = false;
        }
        #endregion

        #region Log Utilities
        /// <summary>
        /// Each helper forwards to LogCentral using the fixed class and instance names set in the
        /// constructor.
        /// </summary>
        private void LogString(string parm, string value)
        {
            DTMUtilities.LogCentral.LogString(logClassName, logInstanceName, parm, value);
        }

        private void LogXML(string heading, string xmlString)
        {
            DTMUtilities.LogCentral.LogXML(logClassName, logInstanceName, heading, xmlString);
        }
        private void LogInfoEvent(string message)
        {
            DTMUtilities.LogCentral.LogInfoEvent(logClassName, logInstanceName, message);
        }
        private void LogErrorEvent(string message)
        {
            DTMUtilities.LogCentral.LogErrorEvent(logClassName, logInstanceName, message);
        }
        private void LogWarningEvent(string message)
        {
            DTMUtilities.LogCentral.LogWarningEvent(logClassName, logInstanceName, message);
        }

        private void SaveStringToFile(string filename, string payload)
        {

        }
        #endregion
    }
}
