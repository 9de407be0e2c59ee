namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's distribution mode type.
    /// </summary>
    public enum DistributionModeType : byte
    {
        /// <summary>
        /// SampleBased is 0 and TimeBased is 1.
        /// </summary>
        SampleBased,
        TimeBased
    }
}
