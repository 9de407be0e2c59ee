namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Refresh IO module.
    /// </summary>
    public static class RefreshIoModule
    {
        /// <summary>
        /// Refresh IO module code.
        /// </summary>
        public const ushort Code = 32789;

        /// <summary>
        /// Refresh parameter code.
        /// </summary>
        public const ushort ParameterKey = 0xCDBA;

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
