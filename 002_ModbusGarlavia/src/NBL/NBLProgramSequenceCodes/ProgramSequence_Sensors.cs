using System;

namespace Modbus.Garlavia.NBL.NBLProgramSequenceCodes
{
    /**
     * Force Sensor Query
     * 
     * This command will force the program to re-poll the sensors if it is in the polling state.
     * 
     * @note This is a more powerful code to the Sensor Diagnostic Mode below. 
     */
    public static class ForceSensorQuery
    {
        public static UInt16 Code = 32803; // (0x8023)

        public static UInt16 Param_GetStatus = 0x0000;
        public static UInt16 Param_Port1 = 0x0001;
        public static UInt16 Param_Port2 = 0x0002;
        public static UInt16 Param_Port3 = 0x0003;
        public static UInt16 Param_Port4 = 0x0004;
        /// <summary>
        /// These values are in the high byte while the port numbers are in the low byte.
        /// </summary>
        public static UInt16 Param_WithCalibrations = 0x0100;
        public static UInt16 Param_WithoutCalibrations = 0x0200;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        public static UInt16 Result_InProgress = 2;
    }

    /**
     * Sensor Diagnostic Mode 
     * 
     * This command indicates to the program to go into sensor diagnostic mode.
     */
    public static class SensorDiagnosticMode
    {
        public static UInt16 Code = 32804; // (0x8024)
        public static UInt16 Param_GetStatus = 0x0000;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        /// <summary>
        /// Result_Complete and Result_Successful share the value 1, so a result of 1 can't tell
        /// them apart.
        /// </summary>
        public static UInt16 Result_Complete = 1;

        public static UInt16 Result_InProgress = 2;
    }
}
