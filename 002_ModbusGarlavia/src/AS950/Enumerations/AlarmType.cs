/*
 * Byte codes that tell system alarms (0) from channel alarms (1).
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum AlarmType : byte
	{
		System = 0,
		Channel = 1
	}
}
