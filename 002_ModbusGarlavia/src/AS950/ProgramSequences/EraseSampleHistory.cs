namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Erase sample history.
    /// </summary>
    public static class EraseSampleHistory
    {
        /// <summary>
        /// Erase sample history code.
        /// </summary>
        public const ushort Code = 32782;

        /// <summary>
        /// Start erase sample history.
        /// </summary>
        public const ushort ParameterStart = 0xAF23;

        /// <summary>
        /// The status of the erase, fail status, success status or erase in process.
        /// </summary>
        public const ushort ParameterStatus = 0x0000;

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
