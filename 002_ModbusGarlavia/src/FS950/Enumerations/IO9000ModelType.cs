using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's IO9000 types.
    /// </summary>

	[SuppressMessage("Microsoft.Naming", "CA1720")]
	public enum IO9000ModelType
	{
		/// <summary>
		/// IO9001 is 0 and IO9004 is 1.
		/// </summary>
		IO9001,
		IO9004
	}
}
