namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's file section types.
    /// </summary>
    public enum FileSectionType : ushort
    {
        /// <summary>
        /// A ushort code for each file section. Invalid is zero, so an unset section reads as
        /// Invalid.
        /// </summary>
        Invalid				= 0x0000,
        InstrumentDescriptor= 0x0001,
        ProgramSettings		= 0x0002,
        GeneralSettings		= 0x0003,
        MfgSettings			= 0x0004,
        DataLog				= 0x0005,
        EventLog			= 0x0006,
        FileLog				= 0x0007,
        AlarmLog			= 0x0008,
        SampleLog			= 0x0009,
    }
}
