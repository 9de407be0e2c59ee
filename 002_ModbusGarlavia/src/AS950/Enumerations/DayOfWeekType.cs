/*
 * Byte codes for weekdays, from Sunday at 0 to Saturday at 6.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum DayOfWeekType : byte
	{
		Sunday = 0,
		Monday = 1,
		Tuesday = 2,
		Wednesday = 3,
		Thursday = 4,
		Friday = 5,
		Saturday = 6,
	}
}
