using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible pacing modes for the MELMEDOR's program event paced sample.
    /// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1720")]
	public enum SamplerEventPaceType : byte
    {
        /// <summary>
        /// The only member, so every value of this type is either 0 or unnamed.
        /// </summary>
        Setpoint
    }
}
