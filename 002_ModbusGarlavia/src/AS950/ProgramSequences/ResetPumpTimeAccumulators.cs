namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Reset pump time accumulators.
    /// </summary>
    public static class ResetPumpTimeAccumulators
    {
        /// <summary>
        /// Reset pump time accumulators code.
        /// </summary>
        public const ushort Code = 32779;

        /// <summary>
        /// Start reset pump time accumulators.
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
    }
}
