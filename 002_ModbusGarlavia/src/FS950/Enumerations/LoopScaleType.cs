using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible loop scale source types.
    /// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1720")]
	public enum LoopScaleType : byte
    {
		/// <summary>
		/// mA0to20 is 0 and mA4to20 is 1.
		/// </summary>
		mA0to20,
		mA4to20
    }
}
