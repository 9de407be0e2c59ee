using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's external digital input power source types.
    /// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1720")]
	public enum DigitalInputPowerSourceType : byte
    {
        /// <summary>
        /// Stored as a byte: OnBoard is 0 and CustomerSupplied is 1.
        /// </summary>
        OnBoard,
        CustomerSupplied
    }
}
