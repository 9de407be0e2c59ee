namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible loop power types.
    /// </summary>
    public enum LoopPowerType : byte
    {
        /// <summary>
        /// External is 0 and Internal is 1.
        /// </summary>
        External,
        Internal
    }
}
