using System.Resources;

namespace DTMBase
{
	/// <summary>
	/// Represents the various user roles defined in the ENIP DTM Specification.
	/// </summary>
	public enum DTMUserLevel
	{
		/// <summary>
		/// User sees only device dynamic data, does not apply to devices. View-only access to configuration.
		/// </summary>
		Observer = 0,
		/// <summary>
		/// User can perform standard operations, but no semantic or structural modifications. 
		/// Cannot execute device functionality the effects or could effect the process.
		/// </summary>
		Operator = 1,
		/// <summary>
		/// User can perform most operations.
		/// </summary>
		Maintenance = 2,
		/// <summary>
		/// User can perform any operation.
		/// </summary>
		PlanningEngineer = 3
	}
}
