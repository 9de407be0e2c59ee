namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's time format types.
    /// </summary>
    public enum TimeFormatType
    {
        /// <summary>
        /// Even values are 12-hour formats and odd values are 24-hour formats, with date order
        /// changing every two.
        /// </summary>
        MonthDayYear12Hour,
        MonthDayYear24Hour,
        YearMonthDay12Hour,
        YearMonthDay24Hour,
        DayMonthYear12Hour,
        DayMonthYear24Hour
    }
}
