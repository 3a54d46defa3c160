namespace DTMBase
{
	/// <summary>
	/// The primary application communication state machine.
	/// </summary>
	public enum StackStatus
	{
		/// <summary>
		/// On entry: initielize communication instances and sockets
		/// Stay until negotiation with supervisor host and detection of needed interfaces completes.
		/// Monitor network connection during Connecting state
		/// </summary>
		WaitConnect,
		/// <summary>
		/// Handle transaction requests: scan progress, onoff listening, RC/PD read/write, cyclic I/O
		/// </summary>
		WaitTransact,
	}
}
