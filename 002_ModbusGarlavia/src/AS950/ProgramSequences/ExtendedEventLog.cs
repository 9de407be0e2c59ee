namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Extended event log parameters.
    /// </summary>
    public static class ExtendedEventLog
    {
        /// <summary>
        /// Extended event log program code.
        /// </summary>
        public const ushort Code = 32781;

        /// <summary>
        /// Enables the extended event log.
        /// </summary>
        public const ushort ParameterEnable = 0x5050;

        /// <summary>
        /// Disables the extended event log.
        /// </summary>
        public const ushort ParameterDisable = 0x5051;

        /// <summary>
        /// The result following programming the control register indicating the sequence has failed.
        /// </summary>
        public const ushort ResultFail = 0x0000;

        /// <summary>
        /// The result following programming the control register indicating the sequence has been
        /// successfully started.
        /// </summary>
        public const ushort ResultSuccess = 0x0001;
    }
}
