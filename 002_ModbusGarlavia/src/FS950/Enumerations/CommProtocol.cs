using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's COMM Port Protocal.
    /// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1720")]
	public enum CommProtocol
    {
        /// <summary>
        /// Unknown is 0, so a default value is neither Modbus mode.
        /// </summary>
        Unknown,
        ModbusRTU,
        ModbusASCII
    }
}
