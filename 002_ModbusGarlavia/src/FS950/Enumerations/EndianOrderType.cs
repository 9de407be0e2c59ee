namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of Endian Order.
    /// </summary>
    public enum EndianOrderType
    {
        /// <summary>
        /// Little is 0 and Big is 1, the same order as RegisterOrder.
        /// </summary>
        Little,
        Big
    }
}
