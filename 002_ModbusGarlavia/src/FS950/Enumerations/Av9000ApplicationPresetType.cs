using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
	/// <summary>
	/// This enumeration type is to define all possible types of MELMEDOR's Av9000's application preset type.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1720")]
	public enum Av9000ApplicationPresetType : byte
	{
		/// <summary>
		/// Stored as a byte: WasteWater is 0, SaltWater is 1 and Custom is 2.
		/// </summary>
		WasteWater,
		SaltWater,
		Custom
	}
}
