using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of time to start the first sampling operation.
    /// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1720")]
	public enum FirstSampleStartType : byte
    {
        /// <summary>
        /// Immediate is 0 and AfterInterval is 1.
        /// </summary>
        Immediate,
        AfterInterval
    }
}
