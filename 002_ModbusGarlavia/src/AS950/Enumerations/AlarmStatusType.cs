/*
 * Byte codes for whether an alarm is cleared (0) or set (1).
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum AlarmStatusType : byte
	{
		Cleared = 0,
		Set = 1,
	}
}
