namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible alarm status types.
    /// </summary>
    public enum AlarmStatusType : byte
    {
        /// <summary>
        /// Cleared is 0, so a default value reads as Cleared.
        /// </summary>
        Cleared,
        Set
    }
}
