namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's instrument's bottle quantity.
    /// </summary>
    public enum BottleQuantityType : byte
    {
        /// <summary>
        /// Each value equals the bottle count. Other counts, such as 3, have no name.
        /// </summary>
        Bottle1  = 1,
        Bottle2  = 2,
        Bottle4  = 4,
        Bottle8  = 8,
        Bottle12 = 12,
        Bottle24 = 24
    }
}
