/*
 * Gives a data record's value type; the implicit values run from Int16 (0) to Int32 (3).
 */
using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.DataLog
{
	[SuppressMessage("Microsoft.Naming", "CA1712:DoNotPrefixEnumValuesWithTypeName")]
	public enum DataType
	{
		Int16,
		Float32,
		Invalid,
		Int32,
	}
}
