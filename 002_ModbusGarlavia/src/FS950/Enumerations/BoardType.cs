using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's IO board.
    /// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1720")]
	public enum BoardType : byte
    {
        /// <summary>
        /// Stored as a byte: Basic is 0 and Full is 1.
        /// </summary>
        Basic,
        Full
    }
}
