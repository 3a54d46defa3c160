namespace DTMBase.ENIP
{
	/// <summary>
	/// Subtype of ENIP Network transaction, determines State machine used for a given transaction.
	/// </summary>
	public enum ENIPTransactionSubType : byte
	{
		/// <summary>
		/// [CIPDispatch]Build request command based on inputs, NewDataInd on response only if there are input changes.
		/// </summary>
		Passthrough,
		/// <summary>
		/// [CIP]Class 1 connection ,
		/// </summary>
		Class1Connect,
		/// <summary>
		/// [CIP]Class 2 connection ,
		/// </summary>
		Class2Connect,
		/// <summary>
		/// [CIP]Class 1 connection ,
		/// </summary>
		Class1ReadRequest,
		/// <summary>
		/// [CIP]Class 1 connection ,
		/// </summary>
		Class1WriteRequest,
		/// <summary>
		/// [CIP]Class 2 Transaction,
		/// </summary>
		Class2ReadRequest,
		/// <summary>
		/// [CIP]Class 2 Transaction,
		/// </summary>
		Class2WriteRequest,
		/// <summary>
		/// [Internal]Device General Status,
		/// </summary>
		GetDeviceDiagnostics,
		/// <summary>
		/// [Internal]Device General Status,
		/// </summary>
		GetDiagnosticsForSMIdentify = 10,
		/// <summary>
		/// [Interactive] FMS Initiate
		/// </summary>
		FMSInitiate,
		/// <summary>
		/// [Interactive] FMS Get OV Dictionary
		/// </summary>
		FMSGetODRequest,
		/// <summary>
		/// [Interactive] FMS Variable Read
		/// </summary>
		FMSReadRequest,
		/// <summary>
		/// [Interactive] FMS Variable Write
		/// </summary>
		FMSWriteRequest,
		/// <summary>
		/// [OfflineInternal]Device General Status,
		/// </summary>
		GeneralStatus,
		/// <summary>
		/// [Offline]
		/// </summary>
		ScanNode,
		/// <summary>
		/// [Offline]
		/// </summary>
		PCDStatus,
		/// <summary>
		/// [Offline]
		/// </summary>
		BusStatus,
		/// <summary>
		/// [Offline]
		/// </summary>
		InternalUpConnect,
		/// <summary>
		/// [Offline]
		/// </summary>
		ScanProgress
	}
}
