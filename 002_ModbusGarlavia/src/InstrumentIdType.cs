namespace Modbus.Garlavia
{
    public enum InstrumentIdType
    {
        /// <summary>
        /// The enum values are the instrument IDs, so they must not be renumbered.
        /// </summary>
        SC100 = 15, // 0x0000000F
        SC060 = 28, // 0x0000001C
        SD900 = 29, // 0x0000001D
        FL900 = 38, // 0x00000026
        AS950 = 133, // 0x00000085
        FS950 = 134, // 0x00000086
    }
}
