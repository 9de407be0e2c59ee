namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Resume data logging.
    /// </summary>
    public static class ResumeDataLogging
    {
        /// <summary>
        /// Resume data logging code.
        /// </summary>
        public const ushort Code = 0x0002;

        /// <summary>
        /// Dummy parameter.
        /// </summary>
        public const ushort ParameterDummy = 0x0000;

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
