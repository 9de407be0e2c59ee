namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Clear analog output hold value.
    /// </summary>
    public static class ClearAnalogOutputHoldValue
    {
        /// <summary>
        /// Clear analog output hold code.
        /// </summary>
        public const ushort Code = 32788;

        /// <summary>
        /// Clear analog output hold value, channel a.
        /// </summary>
        public const ushort ParameterChannelA = 0x0000;

        /// <summary>
        /// Clear analog output hold value, channel b.
        /// </summary>
        public const ushort ParameterChannelB = 0x0001;

        /// <summary>
        /// Clear analog output hold value, channel c.
        /// </summary>
        public const ushort ParameterChannelC = 0x0002;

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
