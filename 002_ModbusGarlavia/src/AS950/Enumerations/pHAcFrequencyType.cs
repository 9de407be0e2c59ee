namespace Modbus.Garlavia.AS950.Enumerations
{
    /// <summary>
    /// Enumeration pHAcFrequencyType.
    /// </summary>
    public enum pHAcFrequencyType : byte
    {
        /// <summary>
        /// 60Hz
        /// </summary>
        Hz60 = 0,
        /// <summary>
        /// 50Hz
        /// </summary>
        Hz50 = 1
    }
}
