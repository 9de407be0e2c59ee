namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's COMM Port Parity.
    /// </summary>
    public enum CommParity
    {
        /// <summary>
        /// None is 0, Even is 1 and Odd is 2, the same numbering as ParityType.
        /// </summary>
        None,
        Even,
        Odd,
    }
}
