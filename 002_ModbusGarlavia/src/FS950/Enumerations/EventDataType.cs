namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible event data types.
    /// </summary>
    public enum EventDataType : byte
    {
        /// <summary>
        /// None is 0. The rest give how an event value is to be read and shown, as decimal, hex,
        /// float or text.
        /// </summary>
        None,
        UInt32Decimal,
        UInt32Hexidecimal,
        Int32Decimal,
        Int32Hexidecimal,
        Float32,
        Float64,
        Text
    }
}
