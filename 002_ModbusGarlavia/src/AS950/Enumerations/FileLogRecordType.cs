/*
 * Byte codes for the sensor kind of a file log record, with 0xFF meaning Unknown.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum FileLogRecordType : byte
	{
		FloDar = 0x0,
		FloTote = 0x1,
		Av9000 = 0x2,
		Us9000 = 0x3,
		pH = 0x4,
		Unknown = 0xFF,
	}
}
