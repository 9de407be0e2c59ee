/*
 * Bottle counts whose byte value equals the count, so Bottle12 is 12.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum BottleQuantityType : byte
	{
		Bottle1 = 1,
		Bottle2 = 2,
		Bottle4 = 4,
		Bottle8 = 8,
		Bottle12 = 12,
		Bottle24 = 24,
	}
}
