/*
 * Runs ENIP communication for a DTM through one main Target and a list of named ENIPChannel
 * objects, each with its own Target. ConnectMain and ConnectChannel first copy the "IpAddress"
 * parameter from the DTM's device config into the FullPath of every target. A main connect counts
 * only once the identity is read, and that also starts a one-second timer. Each tick polls the
 * identity again. If the TCP link is down or the read fails, UnexpectedConnectionFailure takes the
 * DTM offline, disconnects every target and puts the DTM back in CommunicationSet.
 * PrepareToReleaseCommunication only disconnects, while PrepareToRelease also drops the targets,
 * channels, DTM and timer.
 */
using System;
using System.Net.Sockets;
using System.Timers;
using DTMUtilities;
using LORBETO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Threading;
using DTMBase.Components;
using LORBETO.CIP;

namespace DTMBase.ENIP
{
	public class ENIPComm
	{
		/// <summary>
		/// Names are compared case-insensitively, so AddChannel never adds two channels whose names
		/// differ only in case.
		/// </summary>
		private List<ENIPChannel> eNIPChannelList;
		private Target mainTarget;
		private DTM dtm;
		private System.Timers.Timer commTimer;
		/// <summary>
		/// System.Timers.Timer raises Elapsed on thread-pool threads, so a tick that arrives while
		/// an earlier poll is still running is skipped instead of overlapping it.
		/// </summary>
		private bool timerBusy;
		private object lockTimer;
		/// <summary>
		/// Set only while UnexpectedConnectionFailure tears the links down; both connect methods
		/// return false while it is set.
		/// </summary>
		private bool commShutdownBusy;
		/// <summary>
		/// Becomes true only after ConnectMain has read the identity; while it is false, timer
		/// ticks return without touching the target.
		/// </summary>
		private bool mainOnline;
		private string logClassName;
		private string logInstanceName;
		/// <summary>
		/// Holds the Environment.TickCount value, in milliseconds, taken at the last successful
		/// main connect or at the start of the last poll.
		/// </summary>
		private int previousBackgroundPoll;

        public List<ENIPChannel> ENIPChannelList { get { return eNIPChannelList; } set { eNIPChannelList = value; } }
		public Target MainTarget { get { return mainTarget; } set { mainTarget = value; } }
		public bool MainTargetConnected
		{
			get
			{
				if (mainTarget == null)
					return false;

				return mainTarget.TCPConnected;
			}
		}

		/// <summary>
		/// Returns "" both when there is no main target and when no identity has been read yet.
		/// </summary>
		public string TargetProductName
		{
			get
			{
				if (mainTarget == null)
					return "";
				
				if (mainTarget.Identity == null)
					return "";

				return mainTarget.Identity.ProductName;
			}
		}

		/// <summary>
		/// Returns 0 when there is no target or no identity.
		/// </summary>
		public float TargetFirmwareRevision
		{
			get
			{
				if (mainTarget == null)
					return 0;

				if (mainTarget.Identity == null)
					return 0;

				return mainTarget.Identity.RevisionFloat;
			}
		}

		/// <summary>
		/// The timer is created here but stays disabled until ConnectMain succeeds.
		/// </summary>
		public ENIPComm(DTM mapDTM)
		{
			logClassName = "ENIP";
			logInstanceName = "ENIPComm";
			dtm = mapDTM;
			lockTimer = new object();
			eNIPChannelList = new List<ENIPChannel>();
			string path = DTMUtilities.LogCentral.GetDebugFolder() + "TargetDebug";
			mainOnline = false;
			timerBusy = false;
			commShutdownBusy = false;
			previousBackgroundPoll = 0;

			LogInfoEvent("Creating main target, debug folder = " + path);
			mainTarget = new Target(path);
			mainTarget.ReceiveTimeOut = 1500;
			mainTarget.TcpInactivityTimeOut = 30000;		// 30 seconds
			mainTarget.LogEventThreshold = Utilities.LogEventThresholdType.Exception;

			commTimer = new System.Timers.Timer();
			// With an interval of 1000 ms, the identity is polled about once a second while the
			// main link is online.
			commTimer.Interval = 1000.0;
			commTimer.Elapsed += new System.Timers.ElapsedEventHandler(commTimerElapsed);
		}

		/// <summary>
		/// Returns false and changes nothing when the name already exists in any case; for example,
		/// after "Ch1" has been added, adding "CH1" fails. No connection is made here.
		/// </summary>
		public bool AddChannel(string channelName, int channelNumber, byte scanNodeStart, byte scanNodeEnd)
		{
			ENIPChannel ch = GetChannelFromName(channelName);
			if (ch != null)
				return false;

			ch = new ENIPChannel(dtm);
			ch.ChannelName = channelName;
			ch.ChannelNumber = channelNumber;
			ch.ScanStartNode = scanNodeStart;
			ch.ScanEndNode = scanNodeEnd;
			eNIPChannelList.Add(ch);

			return true;
		}

		/// <summary>
		/// A linear, case-insensitive search that returns null when no channel matches; a null
		/// channelName throws NullReferenceException from ToUpper.
		/// </summary>
		public ENIPChannel GetChannelFromName(string channelName)
		{
			for(int i=0; i<eNIPChannelList.Count; i++)
			{
				if(eNIPChannelList[i].ChannelName.ToUpper() == channelName.ToUpper())
					return eNIPChannelList[i];
			}

			return null;
		}

		/// <summary>
		/// Channels added later get the path only on the next connect, because both connect methods
		/// call this first.
		/// </summary>
		public void SetCIPPath(string cipPath)
		{
			mainTarget.FullPath = cipPath;
			for(int i=0; i<eNIPChannelList.Count; i++)
				eNIPChannelList[i].Target.FullPath = cipPath;
		}

		/// <summary>
		/// Only existing channel targets change; the main target keeps the receive timeout set in
		/// the constructor.
		/// </summary>
		public void SetChannelTimeout(double receiveTimout)
		{
			for(int i=0; i<eNIPChannelList.Count; i++)
				eNIPChannelList[i].Target.ReceiveTimeOut = receiveTimout;
		}

		public void SetChannelScanReportInterval(int refreshInterval)
		{
			for(int i=0; i<eNIPChannelList.Count; i++)
				eNIPChannelList[i].ScanReportInterval = refreshInterval;
		}

		/// <summary>
		/// An unknown name gives null, which the overload below logs as an invalid channel and
		/// rejects with false.
		/// </summary>
		public bool ConnectChannel(string channelName)
		{
			LogInfoEvent("Connecting channel name = " + channelName);
			ENIPChannel ch = GetChannelFromName(channelName);

			return ConnectChannel(ch);
		}

		public bool ConnectChannel(ENIPChannel eNIPChannel)
		{
			// The path is refreshed even when the checks below then reject the call.
			SetCIPPath(dtm.DTMDeviceConfig.GetParameterItemValue("IpAddress"));
			if(commShutdownBusy == true)
			{
				LogInfoEvent("Comm shutdown busy!");
				return false;
			}
			if(eNIPChannel == null)
			{
				LogErrorEvent("Invalid ENIP Channel");
				return false;
			}

			LogInfoEvent("Attempting to connect channel = " + eNIPChannel.ChannelName);
			// A channel that is already connected returns true without reconnecting or restarting
			// its timer.
			if(eNIPChannel.Connected == true)
			{
				LogInfoEvent("Channel already connected " + eNIPChannel.ChannelName);
				return true;
			}

			LogInfoEvent("Connecting channel " + eNIPChannel.ChannelName + " to path " + eNIPChannel.Target.FullPath);
			// The result of Connect is ignored; success is judged by the channel's Connected flag,
			// and only then does the channel start its own timer.
			eNIPChannel.Target.Connect();
			if(eNIPChannel.Connected == true)
			{
				eNIPChannel.StartTimer();
				LogInfoEvent("Channel connected");
				return true;
			}

			LogErrorEvent("Failed to connect channel");
			return false;
		}

		public void DisconnectChannel(ENIPChannel eNIPChannel)
		{
			if (eNIPChannel == null)
				return;

			if (eNIPChannel.Target == null)
			{
				LogInfoEvent("Channel not connected = " + eNIPChannel.ChannelName + ", no target");
				return;
			}
			
			LogInfoEvent("Disconnecting channel = " + eNIPChannel.ChannelName + 
			             ", from path = " + mainTarget.FullPath);

			eNIPChannel.Target.Disconnect();
		}

		public bool ConnectMain()
		{
			// The gateway path the user saved reaches the targets before every connect, here and
			// in ConnectChannel.
			SetCIPPath(dtm.DTMDeviceConfig.GetParameterItemValue("IpAddress"));
			LogInfoEvent("Connecting main " + mainTarget.FullPath);

			if(commShutdownBusy == true)
			{
				LogInfoEvent("Comm shutdown busy!");
				return false;
			}

			// A TCP connect alone is not enough: the identity read must also succeed before
			// mainOnline is set and the timer is enabled.
			if(mainTarget.Connect() == true)
			{
				LogInfoEvent("Connected");
				
				CIPGeneralStatusCodes status = CIPGeneralStatusCodes.Unknown;
				if(!mainTarget.GetIdentity(ref status))
				{
					LogInfoEvent("Error reading Target Identity Section, status = " + status.ToString());
					commTimer.Enabled = false;
					return false;
				}
				
				mainOnline = true;
				previousBackgroundPoll = Environment.TickCount;
				commTimer.Enabled = true;
				
				return true;
			}

			LogErrorEvent("Connection failed");
			commTimer.Enabled = false;
			return false;
		}

		public void DisconnectMain()
		{
			if(mainTarget != null)
				LogInfoEvent("Disconnecting main " + mainTarget.FullPath);
			else
				LogInfoEvent("Disconnecting main");

			mainOnline = false;
			commTimer.Enabled = false;
			
			if(mainTarget==null)
				return;

			mainTarget.Disconnect();
		}

		/// <summary>
		/// Targets, channels and the timer stay in place, so the object can connect again. Ticks
		/// that still fire return early, because mainOnline is now false.
		/// </summary>
		public bool PrepareToReleaseCommunication()
		{
			LogInfoEvent("Preparing to release communication");
			mainOnline = false;
			
			if(mainTarget!=null && mainTarget.TCPConnected==true)
				mainTarget.Disconnect();

			foreach(ENIPChannel ch in eNIPChannelList)
			{
				ch.PrepareToReleaseCommunication();
			}

			return true;
		}

		/// <summary>
		/// Teardown order is main target, then each channel before the list is cleared, then the
		/// DTM reference, then the timer, which is disabled before it is disposed.
		/// </summary>
		public bool PrepareToRelease()
		{
			mainOnline = false;
			LogInfoEvent("Preparing to release");
			if(mainTarget!=null)
				mainTarget.Disconnect();

			mainTarget = null;

			foreach(ENIPChannel ch in eNIPChannelList)
			{
				ch.PrepareToRelease();
			}
			eNIPChannelList.Clear();

			dtm = null;

			commTimer.Enabled = false;
			commTimer.Dispose();
			commTimer = null;

			return true;
		}

		/// <summary>
		/// Returns false without sending a request when there is no target or no TCP link. The CIP
		/// status is discarded, so callers see only the bool and the response bytes.
		/// </summary>
		public bool GetCIPAttributeSingle(ushort classID,ushort instanceID,ushort attributeID,ref byte[] response)
		{
			if (mainTarget == null)
				return false;

            if (this.MainTargetConnected == false)
				return false;

			CIPGeneralStatusCodes status = CIPGeneralStatusCodes.Unknown;
			return mainTarget.GetAttributeSingle(classID,instanceID,attributeID,ref response,ref status);
		}

		/// <summary>
		/// The busy flag blocks ConnectMain and ConnectChannel while the DTM is set offline and the
		/// targets disconnect; it clears again only if none of these calls throws. The DTM is left in
		/// CommunicationSet, so the next child connect reopens the main link.
		/// </summary>
		private void UnexpectedConnectionFailure()
		{
			LogInfoEvent("Unexpected connection failure");
			
			commShutdownBusy = true;
			// Stops further ticks before the teardown below; this runs on the timer thread when it
			// comes from a poll.
			commTimer.Enabled = false;

			dtm.SetOnlineFlag(false);
			DisconnectMain();
			foreach (ENIPChannel ch in eNIPChannelList)
				DisconnectChannel(ch);
			
			LogInfoEvent("Unexpected connection failure complete");
			commShutdownBusy = false;
			dtm.SetDTMState(DTMState.CommunicationSet);
		}
		
		/// <summary>
		/// Runs from the timer. It returns quietly when offline or when there is no target, and
		/// treats a dropped TCP link or a failed identity read as a lost connection.
		/// </summary>
		public void BackgroundPollIdentity()
		{
			LogInfoEvent("Background poll identity");

			if (mainOnline == false)
			{
				LogInfoEvent("Background poll identity, main not online");
				return;
			}

			if (mainTarget == null)
			{
				LogInfoEvent("Background poll identity, no main target");
				return;
			}

            if (mainTarget.TCPConnected == false)
			{
				LogInfoEvent("Background poll identity, main target not connected");
				UnexpectedConnectionFailure();
				return;
			}

			// The timestamp is taken before the request, so it marks when the poll started, not
			// when it ended.
			previousBackgroundPoll = Environment.TickCount;

			CIPGeneralStatusCodes status = CIPGeneralStatusCodes.Unknown;
			if (!mainTarget.GetIdentity(ref status))
			{
				LogInfoEvent("Background poll identity, status = " + status.ToString());
				LogInfoEvent("Background poll identity failed");
				UnexpectedConnectionFailure();
				return;
			}
		}

		/// <summary>
		/// The flag is cleared only if BackgroundPollIdentity returns normally.
		/// </summary>
		void commTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			if(timerBusy == true)
				return;

			timerBusy = true;
			BackgroundPollIdentity();
			timerBusy = false;
		}

		/// <summary>
		/// These helpers tag every log entry with the class name "ENIP" and the instance name
		/// "ENIPComm".
		/// </summary>
		void LogString(string parm, string value)
		{
			LogCentral.LogString(logClassName, logInstanceName, parm, value);
		}

		void LogXML(string heading, string xmlString)
		{
			LogCentral.LogXML(logClassName, logInstanceName, heading, xmlString);
		}
		void LogInfoEvent(string message)
		{
			LogCentral.LogInfoEvent(logClassName, logInstanceName, message);
		}

		void LogErrorEvent(string message)
		{
			LogCentral.LogErrorEvent(logClassName, logInstanceName, message);
		}

		void LogWarningEvent(string message)
		{
			LogCentral.LogWarningEvent(logClassName, logInstanceName, message);
		}

		void SaveStringToFile(string filename, string payload)
		{
		}
	}
	
	/// <summary>
	/// Describes one request: the service, class, instance and attribute, the request and response
	/// bytes, its state, and the IDs used to route the answer.
	/// </summary>
	public class ENIPTransaction
	{
		private byte service;
		private int classId;
		private int instanceId;
		private int attributeId;
		private byte[] requestData;
		private byte[] responseData;
		private int age;
		private ENIPResponseAction responseAction;
		private ENIPTransactionSubType subType;
		private ENIPTransactionState state;
		
		private string invokeID;
		private string commRef;
		private string channelName;
		private string upInvokeID;
		private string tag;
		private byte slaveAddress;
		private byte slot;
		private byte index;
		private byte command;
		
		public byte Service 			{ get { return service; } set { service = value; } }
		public int ClassId 				{ get { return classId; } set { classId = value; } }
		public int InstanceId 			{ get { return instanceId; } set { instanceId = value; } }
		public int AttributeId 			{ get { return attributeId; } set { attributeId = value; } }
		public byte[] RequestData 		{ get { return requestData; } set { requestData = value; } }
		public byte[] ResponseData 		{ get { return responseData; } set { responseData = value; } }
		public int Age 					{ get { return age; } set { age = value; } }
		public ENIPResponseAction ResponseAction { get { return responseAction; } set { responseAction = value; } }
		public ENIPTransactionSubType SubType { get { return subType; } set { subType = value; } }
		public ENIPTransactionState State 		{ get { return state; } set { state = value; } }

		public string InvokeID			{ get { return invokeID; } set { invokeID = value; } }
		public string UpInvokeID		{ get { return upInvokeID; } set { upInvokeID = value; } }
		public string CommRef			{ get { return commRef; } set { commRef = value; } }
		public string ChannelName		{ get { return channelName; } set { channelName = value; } }
		public string Tag				{ get { return tag; } set { tag = value; } }
		
		public byte SlaveAddress		{ get { return slaveAddress; } set { slaveAddress = value; } }
		public byte Slot				{ get { return slot; } set { slot = value; } }
		public byte Index				{ get { return index; } set { index = value; } }
		public byte Command				{ get { return command; } set { command = value; } }
	
		/// <summary>
		/// The byte arrays start empty rather than null, and a new transaction is a Pending
		/// Passthrough with no response action.
		/// </summary>
		public ENIPTransaction()
		{
			service = 0;
			classId = 0;
			instanceId = 0;
			attributeId = 0;
			requestData = new byte[0];
			responseData = new byte[0];
			age = 0;

			responseAction = ENIPResponseAction.Nothing;
			SubType = ENIPTransactionSubType.Passthrough;
			state = ENIPTransactionState.Pending;

			invokeID = "";
			upInvokeID = "";
			commRef = "";
			channelName = "";
			tag = "";
			slaveAddress = 0;
			slot = 0;
			index = 0;
			command = 0;
		}

		/// <summary>
		/// Service and class are shown in uppercase hex, padded to 2 and 3 digits; for example,
		/// service 14 and class 1 print as "0E" and "001". PadLeft only pads, so class 0x1234
		/// prints as "1234". Instance and attribute print in decimal.
		/// </summary>
		public string GetDebugString()
		{
			string response = "" +
				" Service = " + service.ToString("X").PadLeft(2, '0') + 
				" Class ID = " + classId.ToString("X").PadLeft(3, '0') + 
				" Instance = " + instanceId.ToString() +
				" Attribute = " + attributeId.ToString() +
				" InvokeID = " + invokeID + 
				" Upstream = " + upInvokeID +
				" Comm Ref = " + commRef +
				" Action = " + responseAction.ToString()
				;

			return response;
		}

		/// <summary>
		/// Shows the same request fields, with the upstream ID first and without the comm ref and
		/// response action.
		/// </summary>
		public string GetShortString()
		{
			string response = "" +
				" Upstream = " + upInvokeID + 
				" Invoke ID = " + invokeID + 
				" Service = " + service.ToString("X").PadLeft(2, '0') + 
				" Class ID = " + classId.ToString("X").PadLeft(3, '0') +
				" Instance = " + instanceId.ToString() +
				" Attribute = " + attributeId.ToString() 
				;

			return response;
		}
	}
}
