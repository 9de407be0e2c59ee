namespace Modbus.Garlavia.AS950.ProgramSequences
{
    /// <summary>
    /// Liquid sensor calibration.
    /// </summary>
    public static class LiquidSensorCalibration
    {
        /// <summary>
        /// Liquid sensor calibration code.
        /// </summary>
        public const ushort Code = 32778;

        /// <summary>
        /// Calibrate wet tube.
        /// </summary>
        public const ushort ParameterWetTubeCalibration = 0xABAB;

        /// <summary>
        /// Calibrate dry tube.
        /// </summary>
        public const ushort ParameterDryTubeCalibration = 0xBABA;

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
        /// Anthoer program is already running.
        /// </summary>
        public const ushort ResultProgramRunning = 0x0003;
    }
}
