namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible intake tube size types.
    /// </summary>
    public enum IntakeTubeSizeType
    {
        /// <summary>
        /// QuarterInch is 0 and ThreeEighthsInch is 1.
        /// </summary>
        QuarterInch,
        ThreeEighthsInch
    }
}
