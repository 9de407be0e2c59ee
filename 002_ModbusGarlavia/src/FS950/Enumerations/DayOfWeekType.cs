namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's day of week types.
    /// </summary>
    public enum DayOfWeekType : byte
    {
        /// <summary>
        /// Sunday is 0 through Saturday at 6, the same numbering as System.DayOfWeek, so a cast
        /// between the two keeps the day.
        /// </summary>
        Sunday      = 0,
        Monday      = 1,
        Tuesday     = 2,
        Wednesday   = 3,
        Thursday    = 4,
        Friday      = 5,
        Saturday    = 6
    }
}
