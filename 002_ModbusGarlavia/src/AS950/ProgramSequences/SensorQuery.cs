namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Sensor query.
    /// </summary>
    public static class SensorQuery
    {
        /// <summary>
        /// Sensor query code.
        /// </summary>
        public const ushort Code = 32786;

        /// <summary>
        /// Port 1 with calibration parameter.
        /// </summary>
        public const ushort ParameterPort1WithCalibrations = 0x0101;

        /// <summary>
        /// Port 1 without calibration parameter.
        /// </summary>
        public const ushort ParameterPort1WithoutCalibrations = 0x0201;

        /// <summary>
        /// Port 2 with calibration parameter.
        /// </summary>
        public const ushort ParameterPort2WithCalibrations = 0x0102;

        /// <summary>
        /// Port 2 without calibration parameter.
        /// </summary>
        public const ushort ParameterPort2WithoutCalibrations = 0x0202;

        /// <summary>
        /// Query status parameter.
        /// </summary>
        public const ushort ParameterStatus = 0x0000;

        /// <summary>
        /// Query all parameter.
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

        /// <summary>
        /// The result following programming the control register indicating the sequence is running.
        /// </summary>
        public const ushort ResultInProgress = 0x0002;
    }
}
