namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Run distributor diag test.
    /// </summary>
    public static class RunDistributorDiagTest
    {
        /// <summary>
        /// Run distributor diag test code.
        /// </summary>
        public const ushort Code = 32774;

        /// <summary>
        /// Start pressurize distributor event.
        /// </summary>
        public const ushort ParameterStart = 0x1234;

        /// <summary>
        /// For reading only, reports the most recent pressurization attempt.
        /// </summary>
        public const ushort ParameterStatus = 0x2345;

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

        /// <summary>
        /// A standard sampler is already running.
        /// </summary>
        public const ushort ResultSampleProgramRunning = 0x0003;

        /// <summary>
        /// The result following programming the control register indicating the sequence has failed 
        /// because the distributor arm is jammed.
        /// </summary>
        public const ushort ResultDistributorJam = 0x0004;
    }
}
