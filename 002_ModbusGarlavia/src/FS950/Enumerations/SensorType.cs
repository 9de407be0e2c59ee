namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible detected sensor types.
    /// </summary>
    public enum SensorType
    {
        /// <summary>
        /// The first three are detection states, DetectInProgress through UnknownSensor at 0 to 2.
        /// Device types start at Logger, which is 3.
        /// </summary>
        DetectInProgress,
        NotDetected,
        UnknownSensor,
        Logger,
        FloDar,
        FloTote,
        Svs,
        Av9000,
        Us9000,
        pH,
        Io9000,
        Bl9000
    }
}
