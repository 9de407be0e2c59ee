namespace Modbus.Garlavia.NBL.SiteFile
{
    /// <summary>
    /// Defines the file id sectors stored in the site file.
    /// </summary>
    public enum eFileSectorID
    {
        /// <summary>
        /// The invalid responsse
        /// </summary>
        Invalid,

        /// <summary>
        /// The template of the Program.
        /// </summary>
        ProgramTemplate,

        /// <summary>
        /// The stored logs.
        /// </summary>
        DataLog,

        /// <summary>
        /// The event log.
        /// </summary>
        EventLog,

        /// <summary>
        /// The Instrument Descriptor.
        /// </summary>
        InstrumentDescriptor,

        /// <summary>
        /// The File log.
        /// </summary>
        FileLog,

        /// <summary>
        /// The Alarm log.
        /// </summary>
        AlarmLog,

        /// <summary>
        /// The Sample log.
        /// </summary>
        SampleLog
    }
}
