namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's channel alarm trigger types.
    /// </summary>
    public enum ChannelAlarmTriggerType
    {
        /// <summary>
        /// LowLow is 0 through Rate is 4. The four level triggers come before the rate trigger.
        /// </summary>
        LowLow,
        Low,
        High,
        HighHigh,
        Rate
    }
}
