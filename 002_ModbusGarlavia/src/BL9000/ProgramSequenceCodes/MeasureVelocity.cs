namespace Modbus.Garlavia.BL9000.ProgramSequenceCodes
{
    /// <summary>
    /// Program Sequence codes for custom Garlavia commands.
    /// </summary>
    public static class MeasureVelocity
    {
        /// <summary>
        /// Initiate a velocity measurement. 
        /// Async command: Can be sent multiple times with different parameters for different functions: 
        /// 0 – Start command
        /// 1 – Query status.
        /// </summary>
        public static ushort Code = 0x8000;

        /// <summary>
        /// Result code indicating the measurement failed: 0
        /// </summary>
        public static ushort Result_Failed = 0;

        /// <summary>
        /// Result code indicating the measurement successfully completed: 1
        /// </summary>
        public static ushort Result_Successful = 1;

        /// <summary>
        /// Result code indicating a measurement is currently in progress: 2
        /// </summary>
        public static ushort Result_InProgress = 2;

        /// <summary>
        /// Parameter value to submit to the command code to indicate that 
        /// the measurement should be started: 0
        /// </summary>
        public static ushort Param_Start = 0;

        /// <summary>
        /// Parameter value to submit to the command code to query 
        /// the current status of the asynchronous command: 1
        /// </summary>
        public static ushort Param_QueryStatus = 1;
    }

    /// <summary>
    /// Program Sequence codes for custom Garlavia commands.
    /// </summary>
    public static class MeasureTemperature
    {
        /// <summary>
        /// Initiate a temperature measurement. 
        /// Async command: Can be sent multiple times with different parameters for different functions: 
        /// 0 – Start command
        /// 1 – Query status.
        /// </summary>
        public static ushort Code = 0x8001;

        /// <summary>
        /// Result code indicating the measurement failed: 0
        /// </summary>
        public static ushort Result_Failed = 0;

        /// <summary>
        /// Result code indicating the measurement successfully completed: 1
        /// </summary>
        public static ushort Result_Successful = 1;

        /// <summary>
        /// Result code indicating a measurement is currently in progress: 2
        /// </summary>
        public static ushort Result_InProgress = 2;

        /// <summary>
        /// Parameter value to submit to the command code to indicate that 
        /// the measurement should be started: 0
        /// </summary>
        public static ushort Param_Start = 0;

        /// <summary>
        /// Parameter value to submit to the command code to query 
        /// the current status of the asynchronous command: 1
        /// </summary>
        public static ushort Param_QueryStatus = 1;
    }

    /// <summary>
    /// Program Sequence codes for custom Garlavia commands.
    /// </summary>
    public static class MeasureLevel
    {
        /// <summary>
        /// Initiate a level measurement. 
        /// Async command: Can be sent multiple times with different parameters for different functions: 
        /// 0 – Start command
        /// 1 – Query status.
        /// </summary>
        public static ushort Code = 0x8002;

        /// <summary>
        /// Result code indicating the measurement failed: 0
        /// </summary>
        public static ushort Result_Failed = 0;

        /// <summary>
        /// Result code indicating the measurement successfully completed: 1
        /// </summary>
        public static ushort Result_Successful = 1;

        /// <summary>
        /// Result code indicating a measurement is currently in progress: 2
        /// </summary>
        public static ushort Result_InProgress = 2;

        /// <summary>
        /// Parameter value to submit to the command code to indicate that 
        /// the measurement should be started: 0
        /// </summary>
        public static ushort Param_Start = 0;

        /// <summary>
        /// Parameter value to submit to the command code to query 
        /// the current status of the asynchronous command: 1
        /// </summary>
        public static ushort Param_QueryStatus = 1;
    }

    /// <summary>
    /// Program Sequence codes for custom Garlavia commands.
    /// </summary>
    public static class MeasureFlow
    {
        /// <summary>
        /// Initiate a flow measurement. 
        /// Async command: Can be sent multiple times with different parameters for different functions: 
        /// 0 – Start command
        /// 1 – Query status.
        /// </summary>
        public static ushort Code = 0x8003;

        /// <summary>
        /// Result code indicating the measurement failed: 0
        /// </summary>
        public static ushort Result_Failed = 0;

        /// <summary>
        /// Result code indicating the measurement successfully completed: 1
        /// </summary>
        public static ushort Result_Successful = 1;

        /// <summary>
        /// Result code indicating a measurement is currently in progress: 2
        /// </summary>
        public static ushort Result_InProgress = 2;

        /// <summary>
        /// Parameter value to submit to the command code to indicate that 
        /// the measurement should be started: 0
        /// </summary>
        public static ushort Param_Start = 0;

        /// <summary>
        /// Parameter value to submit to the command code to query 
        /// the current status of the asynchronous command: 1
        /// </summary>
        public static ushort Param_QueryStatus = 1;
    }
}
