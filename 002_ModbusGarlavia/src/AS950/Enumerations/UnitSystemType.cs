namespace Modbus.Garlavia.AS950.Enumerations
{
    /// <summary>
    /// Enumeration UnitSystemType
    /// </summary>
    public enum UnitSystemType
    {
        /// <summary>
        /// Zero is US customary, so a cleared or defaulted value reads as US units, not metric.
        /// </summary>
        UsCustomary = 0,
        Metric = 1
    }
}
