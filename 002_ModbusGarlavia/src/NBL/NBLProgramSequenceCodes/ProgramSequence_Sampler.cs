using System;

namespace Modbus.Garlavia.NBL.NBLProgramSequenceCodes
{
    /**
     * Erase Sample Log
     * 
     * This command will erase the sample log and slate memory.
     * Require confirmation of "ok" in parameter #1
     */
    public static class EraseSampleLog
    {
        public static UInt16 Code = 32805; // (0x8025)

        /// <summary>
        /// Erasing starts only with this exact parameter value; poll with Param_GetStatus
        /// afterwards.
        /// </summary>
        public static UInt16 Param_Start = 0xCBDE;
        public static UInt16 Param_GetStatus = 0x0000;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        public static UInt16 Result_InProgress = 2;
    }

    /**
     * Erase Alarm Log
     * 
     * This command will erase the alarm log.
     * Require confirmation of "ok" in the paramter #1
     */
    public static class EraseAlarmLog
    {
        public static UInt16 Code = 32806; // (0X8026)
        /// <summary>
        /// Erasing starts only with this exact parameter value; poll with Param_GetStatus
        /// afterwards.
        /// </summary>
        public static UInt16 Param_Start = 0x7123;
        public static UInt16 Param_GetStatus = 0x0000;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        public static UInt16 Result_InProgress = 2;
    }

    /**
     * Sampling - Generate Flow Pulse. 
     * 
     * This command generates a flow pulses in order to drive the sampler based on the sampling setup.
     */
    public static class SamplerGenerateFlowPulse
    {
        public static UInt16 Code = 32807; // (0x8027)

        /// <summary>
        /// The parameter is always zero; the pulse follows the sampling setup that is already
        /// stored on the unit.
        /// </summary>
        public static UInt16 Parameter = 0x0000;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        public static UInt16 Result_InProgress = 2;
    }

    /**
     * Stop Sample Program
     * 
     * This command will force a stop to the sample program going inactive (inhibit sampler)
     * or, if already inactive, end current sample transactions or any current recovery.
     */
    public static class SamplerStopPgm
    {
        public static UInt16 Code = 32808; // (0x8028)
        /// <summary>
        /// One code handles both cases: a running program is stopped, and an inactive one has its
        /// sample transactions or recovery ended.
        /// </summary>
        public static UInt16 Parameter = 0x0000;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        public static UInt16 Result_InProgress = 2;
    }

    /**
     * Start Sample Program
     * 
     * This command will force a full start to the sample program by forcing the sample program to
     * go through the complete flow of normal priming and normal valve opening in order to achieve a
     * sample
     */
    public static class SamplerStartPgm
    {
        public static UInt16 Code = 32809; // (0x8029)

        public static UInt16 Parameter = 0x0000;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        public static UInt16 Result_InProgress = 2;
    }
}
