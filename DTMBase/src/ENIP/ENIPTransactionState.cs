namespace DTMBase.ENIP
{
	/// <summary>
	/// Transaction state machine states.
	/// </summary>
	public enum ENIPTransactionState : byte
	{
		/// <summary>
		/// Initial state
		/// </summary>
		Pending,
		/// <summary>
		/// Basic transaction initialization complete
		/// </summary>
		Started,
		/// <summary>
		/// Request sent
		/// </summary>
		Sent,
		/// <summary>
		/// Timeout reached without receiving a response
		/// </summary>
		TimeOut,
		/// <summary>
		/// Success!
		/// </summary>
		Success,
		/// <summary>
		/// Failed for any other reason.
		/// </summary>
		Failed
	}
}
