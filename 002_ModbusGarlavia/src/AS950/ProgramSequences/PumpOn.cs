namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Pump on.
    /// </summary>
    public static class PumpOn
    {
        /// <summary>
        /// Pump on code.
        /// </summary>
        public const ushort Code = 32768;

        /// <summary>
        /// Pump foward condition.
        /// </summary>
        public const ushort ParameterForward = 0x0000;

        /// <summary>
        /// Pump reverse condition.
        /// </summary>
        public const ushort ParameterReverse = 0x0001;

        /// <summary>
        /// The result following programming the control register indicating the sequence has failed.
        /// </summary>
        public const ushort ResultFail = 0x0000;

        /// <summary>
        /// The result following programming the control register indicating the sequence has been
        /// successfully started.
        /// </summary>
        public const ushort ResultSuccess = 0x0001;

        /// <summary>
        /// The result following programming the control register indicating the sequence failed because
        /// a sample is running.
        /// </summary>
        public const ushort ResultSampleRunning = 0x0003;

        /// <summary>
        /// The result following programming the control register indicating the sequence failed because
        /// the pump is already running.
        /// </summary>
        public const ushort ResultPumpRunning = 0x0004;
        
        /// <summary>
        /// The result following programming the control register indicating the sequence failed because
        /// the motor is not wired properly.
        /// </summary>
        public const ushort ResultMotorFault = 0x0005;

        /// <summary>
        /// The result following programming the control register indicating the sequence failed because
        /// the settings need to be adjusted to avoid a low power condition.
        /// </summary>
        public const ushort ResultLowPower = 0x0006;
    }
}
