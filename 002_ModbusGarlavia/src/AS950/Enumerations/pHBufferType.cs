namespace Modbus.Garlavia.AS950.Enumerations
{
    /// <summary>
    /// Enumeration pHBufferType.
    /// </summary>
    public enum pHBufferType : byte
    {
        /// <summary>
        /// Zero picks the 4, 7 and 10 buffer set, so a default value selects it.
        /// </summary>
        Buffer4_7_10 = 0,
        BufferDIN = 1
    }
}
