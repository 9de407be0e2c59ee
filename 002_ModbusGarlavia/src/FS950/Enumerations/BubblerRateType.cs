namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all pre-defined bubbler data collection rate.
    /// </summary>
    public enum BubblerRateType : byte
    {
        /// <summary>
        /// Numbering starts at 1, so zero is not a valid rate. Larger values mean faster
        /// collection.
        /// </summary>
        Slowest     = 1,
        Slow        = 2,
        Standard    = 3,
        Fast        = 4,
        Fastest     = 5
    }
}
