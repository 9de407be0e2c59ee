namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's delay mode types.
    /// </summary>
    public enum DelayModeType
    {
        /// <summary>
        /// None is 0, so a default value means no delay.
        /// </summary>
        None,
        DateAndTime,
        TimeDuration,
        FlowDuration,
        SlaveSequential,
        SlaveParallel
    }
}
