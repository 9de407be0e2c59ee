namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of call interval.
    /// </summary>
    public enum CallInterval
    {
        /// <summary>
        /// Each value equals the interval in minutes, e.g. Minutes_1440 is one day. Only the listed
        /// intervals are defined.
        /// </summary>
        Minutes_5       = 5,
        Minutes_6       = 6,
        Minutes_10      = 10,
        Minutes_12      = 12,
        Minutes_15      = 15,
        Minutes_30      = 30,
        Minutes_60      = 60,
        Minutes_120     = 120,
        Minutes_180     = 180,
        Minutes_240     = 240,
        Minutes_360     = 360,
        Minutes_720     = 720,
        Minutes_1440    = 1440
    }
}
