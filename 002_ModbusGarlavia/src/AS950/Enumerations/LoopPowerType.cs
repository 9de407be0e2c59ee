/*
 * Byte codes for loop power: external (0) or internal (1).
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum LoopPowerType : byte
	{
		External= 0,
		Internal = 1,
	}
}
