namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's Av9000's diagnostics mode type.
    /// </summary>
    public enum Av9000DiagnosticsModeType : byte
    {
        /// <summary>
        /// Stored as a byte, with values 0 to 5 in the order listed. Normal is 0, the default.
        /// </summary>
        Normal,
        AsymmetricSpectra,
        ExtendedSpectra,
        ExtendAll,
        TimeSeries,
        Combination
    }
}
