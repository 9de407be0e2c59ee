namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's logging interval types.
    /// </summary>
    public enum LoggingIntervalType
    {
        /// <summary>
        /// Each value equals the interval in minutes. Only divisors of 60 are listed, so every
        /// interval fits evenly into an hour.
        /// </summary>
        Minutes1    = 1,
        Minutes2    = 2,
        Minutes3    = 3,
        Minutes4    = 4,
        Minutes5    = 5,
        Minutes6    = 6,
        Minutes10   = 10,
        Minutes12   = 12,
        Minutes15   = 15,
        Minutes20   = 20,
        Minutes30   = 30,
        Minutes60   = 60
    }
}
