namespace Modbus.Garlavia.AS950.Enumerations
{
    /// <summary>
    /// Enumeration pHImpedanceStatusType.
    /// </summary>
    public enum pHImpedanceStatusType : byte
    {
        /// <summary>
        /// Zero means off, so a default value leaves impedance checking off.
        /// </summary>
        Off = 0,
        On = 1
    }
}
