namespace Modbus.Garlavia.AS950.Enumerations
{
    /// <summary>
    /// Enumeration pHElectrodeStateType.
    /// </summary>
    public enum pHElectrodeStateType : byte
    {
        /// <summary>
        /// Zero is Bad, so an unset or cleared value reports a bad electrode.
        /// </summary>
        Bad = 0,
        Good = 1
    }
}
