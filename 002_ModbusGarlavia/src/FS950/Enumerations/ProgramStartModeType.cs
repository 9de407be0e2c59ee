namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's program starting mode.
    /// </summary>
    public enum ProgramStartModeType
    {
        /// <summary>
        /// Immediate is 0 through Schedule at 3.
        /// </summary>
        Immediate,
        Delay,
        Trigger,
        Schedule
    }
}
