namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's COMM port parity.
    /// </summary>
    public enum ParityType
    {
        /// <summary>
        /// None is 0, Even is 1 and Odd is 2, the same numbering as CommParity.
        /// </summary>
        None,
        Even,
        Odd
    }
}
