namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum TimeFormatType : int
	{
		MonthDayYear12Hour		= 0,
		MonthDayYear24Hour		= 1,
		YearMonthDay12Hour		= 2,
		YearMonthDay24Hour		= 3,
		DayMonthYear12Hour		= 4,
		DayMonthYear24Hour		= 5
	}
}
