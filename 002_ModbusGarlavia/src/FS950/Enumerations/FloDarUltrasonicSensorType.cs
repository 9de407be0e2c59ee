using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's FloDar ultrasonic sensor's types.
    /// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1720")]
    public enum FloDarUltrasonicSensorType : byte
    {
        /// <summary>
        /// Standard is 0 and LongRange is 1.
        /// </summary>
        Standard    = 0,
        LongRange   = 1
    }
}
