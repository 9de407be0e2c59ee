namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Perform key press.
    /// </summary>
    public static class PerformKeyPress
    {
        /// <summary>
        /// Perform key press code.
        /// </summary>
        public const ushort Code = 32772;

        /// <summary>
        /// Soft left key.
        /// </summary>
        public const ushort ParameterSoftLeftKey = 0x6700;

        /// <summary>
        /// Run-Halt key.
        /// </summary>
        public const ushort ParameterRunHaltKey = 0x6701;

        /// <summary>
        /// Status key.
        /// </summary>
        public const ushort ParameterStatusKey = 0x6702;

        /// <summary>
        /// Left key.
        /// </summary>
        public const ushort ParameterLeftKey = 0x6703;

        /// <summary>
        /// Manual key.
        /// </summary>
        public const ushort ParameterManualKey = 0x6704;

        /// <summary>
        /// Calibration key.
        /// </summary>
        public const ushort ParameterCalibrationKey = 0x6705;

        /// <summary>
        /// Up key.
        /// </summary>
        public const ushort ParameterUpKey = 0x6706;

        /// <summary>
        /// Down key.
        /// </summary>
        public const ushort ParameterDownKey = 0x6707;

        /// <summary>
        /// Soft right key.
        /// </summary>
        public const ushort ParameterSoftRightKey = 0x6708;

        /// <summary>
        /// Stop key.
        /// </summary>
        public const ushort ParameterStopKey = 0x6709;

        /// <summary>
        /// Menu key.
        /// </summary>
        public const ushort ParameterMenuKey = 0x670A;

        /// <summary>
        /// Right key.
        /// </summary>
        public const ushort ParameterRightKey = 0x670B;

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
