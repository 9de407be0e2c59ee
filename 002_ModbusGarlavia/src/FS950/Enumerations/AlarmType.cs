namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible alarm types.
    /// </summary>
    public enum AlarmType : byte
    {
        /// <summary>
        /// System is 0, so a default value reads as a system alarm.
        /// </summary>
        System,
        Channel
    }
}
