using System.ComponentModel;

namespace DTMBase.HARTObjects
{
	/// <summary>
	/// Source Protocols for a Process variable (AI, etc)
	/// </summary>
	public enum HartPointSource : byte
	{
		/// <summary>
		/// EtherNet/IP
		/// </summary>
		[Description("EtherNet/IP")]
		EtherNetIP = 0,
		/// <summary>
		/// Modbus TCP
		/// </summary>
		[Description("Modbus TCP")]
		ModbusTCP = 1,
		/// <summary>
		/// DNP3 TCP
		/// </summary>
		[Description("DNP3 TCP")]
		DNP3TCP = 2,
		/// <summary>
		/// DNP3 UDP
		/// </summary>
		[Description("DNP3 UDP")]
		DNP3UDP = 3,
	}
}
