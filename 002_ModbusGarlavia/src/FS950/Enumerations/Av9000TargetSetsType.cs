namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's Av9000's target sets type.
    /// </summary>
    public enum Av9000TargetSetsType : byte
    {
        /// <summary>
        /// Stored as a byte, with values 0 to 3 in the order listed. AverageAll is the default.
        /// </summary>
        AverageAll,
        RobustFilter,
        RejectDrops,
        RejectSpikes
    }
}
