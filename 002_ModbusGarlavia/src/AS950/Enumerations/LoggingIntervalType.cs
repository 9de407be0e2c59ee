/*
 * Allowed logging intervals whose int value is the length in minutes, so Minutes15 is 15.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum LoggingIntervalType : int
	{
		Minutes1 = 1,
		Minutes2 = 2,
		Minutes3 = 3,
		Minutes4 = 4,
		Minutes5 = 5,
		Minutes6 = 6,
		Minutes10 = 10,
		Minutes12 = 12,
		Minutes15 = 15,
		Minutes20 = 20,
		Minutes30 = 30,
		Minutes60 = 60
	}
}
