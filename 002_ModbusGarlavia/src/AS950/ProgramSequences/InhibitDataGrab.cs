namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Inhibit data grab.
    /// </summary>
    public static class InhibitDataGrab
    {
        /// <summary>
        /// Inhibit data grab code.
        /// </summary>
        public const ushort Code = 32776;

        /// <summary>
        /// Minimum parameter value.
        /// </summary>
        public const ushort ParameterSecondsMinimum = 0x0001;

        /// <summary>
        /// Maximum parameter value.
        /// </summary>
        public const ushort ParameterSecondsMaximum = 0x0E10;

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
        /// The result following a parameter less than min or greater than max.
        /// </summary>
        public const ushort ResultParameterOutOfRange = 0x00003;
    }
}
