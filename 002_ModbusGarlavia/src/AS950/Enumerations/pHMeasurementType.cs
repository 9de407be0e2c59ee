namespace Modbus.Garlavia.AS950.Enumerations
{
    /// <summary>
    /// Enumeration pHMeasurementType.
    /// </summary>
    public enum pHMeasurementType : byte
    {
        /// <summary>
        /// pH
        /// </summary>
        pH = 0,

        /// <summary>
        /// ORP
        /// </summary>
        Orp = 1
    }
}
