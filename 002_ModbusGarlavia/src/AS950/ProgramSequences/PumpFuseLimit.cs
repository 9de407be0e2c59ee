namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Two values representing the fuse ampacity (decimal range 112-131) representing 1.12 amps to 1.31 amps.
    /// </summary>
    public static class PumpFuseLimit
    {
        /// <summary>
        /// Pump fuse limit code.
        /// </summary>
        public const ushort Code = 32770;

        /// <summary>
        /// Minimum setting = 1.12 amps.
        /// </summary>
        public const ushort ParameterMinimum = 0xAF00;

        /// <summary>
        /// Maximum setting = 1.31 amps.
        /// </summary>
        public const ushort ParameterMaximum = 0xAF1E;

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
