/*
 * Internal byte values for custom Modbus function codes in the range 100 to 107.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	internal enum ModbusFunctionType : byte
	{
		ReadInstrumentDescriptor = 100,
		ReadVarBlockFile = 105,
		WriteVarBlockFile = 106,
		ReadCustomHoldingRegisters = 107,
	}
}
