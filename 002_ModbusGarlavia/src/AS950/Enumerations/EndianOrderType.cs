/*
 * Int codes for byte order: little endian (0) or big endian (1).
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum EndianOrderType : int
	{
		Little = 0,
		Big = 1,
	};
}
