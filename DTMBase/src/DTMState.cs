using System.Resources;

namespace DTMBase
{
	/// <summary>
	/// The DTM lifecycle states.
	/// </summary>
	public enum DTMState
	{
		/// <summary>
		/// DTM not open or created.
		/// </summary>
		Up = 0,

		/// <summary>
		/// State of me: After an instance has been created and UpCommunication() was called,
		/// but before Load (initialization / deserialization and stack connection) is called. At this step
		/// we don't know whether the configuration will be deserialized, or whether we need a
		/// New device.
		/// </summary>
		NewCreated = 1,

		/// <summary>
		/// State of me: After deserialization.
		/// </summary>
		ExistingCreated = 2,

		/// <summary>
		/// Enabled, pre running thread startup
		/// </summary>
		NewEnabled,

		/// <summary>
		/// Running thread has started. State not relevant for device DTMs that do not have a DAQThread.
		/// </summary>
		Running = 4,

		/// <summary>
		/// DTM has configuration.
		/// </summary>
		Configured = 5,

		/// <summary>
		/// Communication set (after UpCommunication)
		/// </summary>
		CommunicationSet = 6, 

		/// <summary>
		/// DTM is transitioning Offline- >Online.
		/// </summary>
		GoingOnline = 7,

		/// <summary>
		/// Device has been commissioned, transitioning to not-ready, or to one of Shaping/Runtime/Stopped
		/// </summary>
		Online = 8,

		/// <summary>
		/// DTM is transitioning Online->Configured.
		/// </summary>
		GoingOffline = 9,

		/// <summary>
		/// DTM instance has been released, but not destroyed,
		/// </summary>
		Destroyed = 10,

		/// <summary>
		/// Zombie. DOD for Destroyed DTMs. See http://msdn.microsoft.com/en-us/library/ms229018.aspx
		/// </summary>
		Zombie = 11
	}
}
