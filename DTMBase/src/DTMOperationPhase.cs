using System.Resources;

namespace DTMBase
{
	/// <summary>
	/// Determines the phase in which the device is currently operating
	/// </summary>
	public enum DTMOperationPhase
	{
		/// <summary>
		/// Device does not support this feature
		/// </summary>
		NotSupported = 0,

		/// <summary>
		/// Device-DTM is in Engineering Mode, i.e. the phase in which the device is parameterized.
		/// </summary>
		Engineering = 1,

		/// <summary>
		/// Device-DTM is in commissioning mode (the Process Acquisition has started),i.e. the phase in
		/// which the device is connected to the process in order to determine the "as operated" state 
		/// of the device.
		/// </summary>
		Commissioning = 2,

		/// <summary>
		/// Device-DTM is in Runtime Mode.
		/// </summary>
		Runtime = 3,

		/// <summary>
		/// Device-DTM is in Service Mode. A Frame can be transferred to the device in this operating phase - 
		/// perhaps with values that violate the current engineering based on device parameterization.
		/// </summary>
		Service = 4
	}
}
