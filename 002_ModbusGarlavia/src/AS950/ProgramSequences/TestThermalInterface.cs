namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Test thermal interface.
    /// </summary>
    public static class TestThermalInterface
    {
        /// <summary>
        /// Test thermal interface code.
        /// </summary>
        public const ushort Code = 32785;

        /// <summary>
        /// Enable thermal interface parameter.
        /// </summary>
        public const ushort ParameterEnableThermalInterface = 0x3311;

        /// <summary>
        /// Enable compressor parameter.
        /// </summary>
        public const ushort ParameterEnableCompressor = 0x3322;

        /// <summary>
        /// Disable compressor parameter.
        /// </summary>
        public const ushort ParameterDisableCompressor = 0x3333;

        /// <summary>
        /// Enable evaporator parameter.
        /// </summary>
        public const ushort ParameterEnableEvaporator = 0x3344;

        /// <summary>
        /// Disable evaporator parameter.
        /// </summary>
        public const ushort ParameterDisableEvaporator = 0x3355;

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
