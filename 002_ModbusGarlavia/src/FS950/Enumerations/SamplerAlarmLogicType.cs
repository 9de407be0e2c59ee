namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible logical operations when any alarm is set.
    /// </summary>
    public enum SamplerAlarmLogicType : int
    {
        /// <summary>
        /// AllAlarms is 0, an AND over the alarms; AnyAlarms is 1, an OR.
        /// </summary>
        AllAlarms,
        AnyAlarms
    }
}
