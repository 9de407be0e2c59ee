namespace Modbus.Garlavia.AS950.Enumerations
{
    /// <summary>
    /// Enumeration Us9000GainProfileType.
    /// </summary>
    public enum Us9000GainProfileType
    {
        /// <summary>
        /// FreeAirFlow
        /// </summary>
        FreeAirFlow = 0,
        /// <summary>
        /// FreeAirMid
        /// </summary>
        FreeAirMid = 1,
        /// <summary>
        /// FreeAirHigh
        /// </summary>
        FreeAirHigh = 2,
        /// <summary>
        /// StillingTubeLow
        /// </summary>
        StillingTubeLow = 3,
        /// <summary>
        /// StillingTubeMid
        /// </summary>
        StillingTubeMid = 4,
        /// <summary>
        /// StillingTubeHigh
        /// </summary>
        StillingTubeHigh = 5
    }
}
