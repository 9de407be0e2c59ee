namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's Av9000's scale select type.
    /// </summary>
    public enum Av9000ScaleSelectType : byte
    {
        /// <summary>
        /// BestScale is 0. Scale3 to Scale5 are 1 to 3, so the number does not equal the scale.
        /// </summary>
        BestScale,
        Scale3,
        Scale4,
        Scale5
    }
}
