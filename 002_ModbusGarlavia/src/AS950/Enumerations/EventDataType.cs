/*
 * Byte codes for an event value's type or display; implicit values run from None at 0 to Text at
 * 7.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum EventDataType : byte
	{
		None,
		UInt32Decimal,
		UInt32Hexidecimal,
		Int32Decimal,
		Int32Hexidecimal,
		Float32,
		Float64,
		Text,
	}
}
