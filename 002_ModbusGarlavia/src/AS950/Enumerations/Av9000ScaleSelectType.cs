/*
 * Byte codes for Av9000 scale: 0 picks the best scale, 1 to 3 pick scales 3 to 5.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum Av9000ScaleSelectType : byte
	{
		BestScale = 0,
		Scale3 = 1,
		Scale4 = 2,
		Scale5 = 3,
	};
}
