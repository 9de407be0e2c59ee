/*
 * Byte codes for an alarm's action: log only, switch interval, or set a relay or output.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum AlarmActionType : byte
	{
		LogOnly = 0,
		SwitchLoggingInterval = 1,
		SetRelay1 = 2,
		SetRelay2 = 3,
		SetRelay3 = 4,
		SetRelay4 = 5,
		SetOutput1 = 6,
		SetOutput2 = 7,
		SetOutput3 = 8,
		SetOutput4 = 9,
	}
}
