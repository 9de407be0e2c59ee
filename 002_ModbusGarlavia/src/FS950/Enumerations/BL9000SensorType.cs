using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's BL9000's sensor type.
    /// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1720")]
	public enum BL9000SensorType
    {
        /// <summary>
        /// Downlooking is 0 and InPipe is 1. Reordering them changes stored values.
        /// </summary>
        Downlooking,
		InPipe
    }
}
