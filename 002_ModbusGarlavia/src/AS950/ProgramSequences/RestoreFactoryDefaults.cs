namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Restore factory defaults.
    /// </summary>
    public static class RestoreFactoryDefaults
    {
        /// <summary>
        /// Restore factory defaults code.
        /// </summary>
        public const ushort Code = 32773;

        /// <summary>
        /// Start restore factory defaults.
        /// </summary>
        public const ushort ParameterStart = 0xAF23;

        /// <summary>
        /// The result following programing the control register indicating the sequence has failed.
        /// </summary>
        public const ushort ResultFail = 0x0000;

        /// <summary>
        /// The result following programming the control register indicating the sequence has been
        /// successfully started.
        /// </summary>
        public const ushort ResultSuccess = 0x0001;

        /// <summary>
        /// The result following programming the control register indicating the sequence is running.
        /// </summary>
        public const ushort ResultInProgress = 0x0002;
    }
}
