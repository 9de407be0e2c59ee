namespace Modbus.Garlavia.AS950.Enumerations
{
    /// <summary>
    /// Enumeration pHPowerModeType.
    /// </summary>
    public enum pHPowerModeType : byte
    {
        /// <summary>
        /// Zero is power cycled, so a default value does not keep the sensor always on.
        /// </summary>
        PowerCycled = 0,
        AlwaysOn = 1
    }
}
