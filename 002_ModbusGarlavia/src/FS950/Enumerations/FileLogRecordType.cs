using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
	/// <summary>
	/// This enumeration type is to define all possible MELMEDOR's file log record types.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1720")]
	public enum FileLogRecordType : byte
	{
		/// <summary>
		/// Known record types are 0 to 5. Unknown is 255, so values from 6 to 254 have no name.
		/// </summary>
		FloDar,
		FloTote,
		Av9000,
		Us9000,
		pH,
		Bl9000,
		Unknown = 255
	}
}
