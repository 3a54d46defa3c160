namespace DTMBase.ENIP
{
	/// <summary>
	/// Result action of ENIP response message.
	/// </summary>
	public enum ENIPResponseAction : byte
	{
		/// <summary>
		/// No Host-side action needs to deal with the message.
		/// </summary>
		Nothing,
		/// <summary>
		/// The Message is the response to a transaction object.
		/// </summary>
		TransactionResponse,
		/// <summary>
		/// The Message is the response to a UCMM connection request.
		/// </summary>
		ConnectionResponse,
		/// <summary>
		/// The Message is the response to a CIP Scan request.
		/// </summary>
		ScanResponse,
		/// <summary>
		/// The Message is intended for this DTM Host's internal objects (administrative functions).
		/// </summary>
		InternalObjects
	}
}
