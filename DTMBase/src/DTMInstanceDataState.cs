namespace DTMBase
{
	/// <summary>
	/// Indicator for the state of the device data held in the memory
	/// </summary>
	public enum DTMInstanceDataState
	{
		/// <summary>
		/// Default state value of this enumeration. The state indicated by this value should never be used.
		/// </summary>
		Default,
		/// <summary>
		/// This value indicates that the data held in the memory are valid and have
		/// been modified since the last write to the persistent device data store (snapshot).
		/// The state indicated by this value is most commonly used to indicate, that a snapshot should be
		/// done to permanently store the new device parameter data.
		/// </summary>
		validModified,
		/// <summary>
		/// This value indicates that all parameter data are valid and consistent with the data in the persistent data store (snapshot)
		/// for this device instance. The state can be achived by restore of a valid device data snapshot
		/// or by a process acquisition.
		/// </summary>
		allDataLoaded,
		/// <summary>
		/// This value indicates, that the data in the memory are not released for usage.
		/// This state can be achived by a failed process acquisition
		/// or by a restore operation which found data inconsistency.
		/// </summary>
		invalidModified,
		/// <summary>
		/// This value indicates that the device is destroyed. The data are considered as trash and can be deleted at next cleanup operation.
		/// </summary>
		zombie
	}
}
