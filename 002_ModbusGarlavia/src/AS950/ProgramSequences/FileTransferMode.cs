namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// File transfer mode.
    /// </summary>
    public static class FileTransferMode
    {
        /// <summary>
        /// File transfer mode code.
        /// </summary>
        public const ushort Code = 32779;

        /// <summary>
        /// Transfer files since last read.
        /// </summary>
        public const ushort ParameterSinceLast = 0x0000;

        /// <summary>
        /// Transfer all events after read.
        /// </summary>
        public const ushort ParameterAll = 0x0001;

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
