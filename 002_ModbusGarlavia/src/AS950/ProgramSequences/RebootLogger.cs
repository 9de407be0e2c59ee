namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Reboot data logger.
    /// </summary>
    public static class RebootLogger
    {
        /// <summary>
        /// Reboot program code.
        /// </summary>
        public const ushort Code = 32784;

        /// <summary>
        /// Simple reboot.
        /// </summary>
        public const ushort ParameterRebootOnly = 0xC3D4;

        /// <summary>
        /// Restore to defaults and reboot.
        /// </summary>
        public const ushort ParameterRebootAndRestoreDefaults = 0x4D3C;

        /// <summary>
        /// The result following programming the control register indicating the sequence failed.
        /// </summary>
        public const ushort ResultFail = 0x0000;

        /// <summary>
        /// The result following programming the control register indicating the sequence was
        /// successfully started.
        /// </summary>
        public const ushort ResultSuccess = 0x0001;
    }
}
