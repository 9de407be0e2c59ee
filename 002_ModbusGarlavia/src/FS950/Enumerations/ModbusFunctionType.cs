namespace Modbus.Garlavia.FS950.Enumerations
{
	/// <summary>
	/// Internal byte codes for Modbus function numbers 100 and 105 to 107, which lie in Modbus's
	/// user-defined function range.
	/// </summary>
	internal enum ModbusFunctionType : byte
	{
		// ReSharper disable InconsistentNaming
		ReadInstrumentDescriptor		= 0x64, // 100
		ReadVarBlockFile				= 0x69, // 105
		WriteVarBlockFile				= 0x6A, // 106
		ReadCustomHoldingRegisters		= 0x6B, // 107
		// ReSharper restore InconsistentNaming
	}
}
