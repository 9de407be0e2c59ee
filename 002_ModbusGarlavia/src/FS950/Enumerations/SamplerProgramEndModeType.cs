namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's sample program endng mode.
    /// </summary>
    public enum SamplerProgramEndModeType : byte
    {
        /// <summary>
        /// None is 0, so a default program has no end condition.
        /// </summary>
        None,
        AfterSamples,
        DateAndTime
    }
}
