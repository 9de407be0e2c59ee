namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of Data Calculation Type Identification.
    /// </summary>
    public enum DataCalcTypeId
    {
        /// <summary>
        /// Average is 0, the default, through Maximum at 3.
        /// </summary>
        Average,
        Cummulative,
        Minimum,
        Maximum
    }
}
