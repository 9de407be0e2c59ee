/*
 * Int codes for serial parity: none (0), even (1) or odd (2).
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum ParityType : int
	{
		None = 0,
		Even = 1,
		Odd = 2,
	};
}
