using System;

namespace Modbus.Garlavia.NBL.NBLProgramSequenceCodes
{
    /**
     * Restore Factory Settings
     * 
     * This command will erase all customized settings and return them back to factory defaults.
     */
    public static class RestoreFactorySettings
    {
        public static UInt16 Code = 32820; //(0x8034)

        /// <summary>
        /// The reset runs only when this key is the parameter; 0x0000 asks for status instead.
        /// </summary>
        public static UInt16 Param_Key = 0xCDEF;
        public static UInt16 Param_GetStatus = 0x0000;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        public static UInt16 Result_InProgress = 2;
    }

    /**
     * Test Selected Alarm Notification
     * 
     * This command will send the user a notification of an alarm
     * via the MDM modem going to the selected notification channels.  The use case scenario
     * for this is when the user has set up the the notifications and they want to test an alarm
     * sending.
     */
    public static class TestAlarmNotification
    {
        /// <summary>
        /// Given only in decimal; 32822 is 0x8036.
        /// </summary>
        public static UInt16 Code = 32822;
        public static UInt16 Parameter = 0x0000;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        public static UInt16 Result_InProgress = 2;
    }

    /**
     * Extended Event Log / Debug Mode ON/OFF
     * 
     * This command will enable or disable extended event log mode.  It will do a incremental save
     * to the Flash NVRAM section of Slate.
     */
    public static class ExtendedEventLog
    {
        /// <summary>
        /// Given only in decimal; 32824 is 0x8038. The two parameter values below pick between
        /// enabling and disabling.
        /// </summary>
        public static UInt16 Code = 32824;

        public static UInt16 Param_EnableExtendedEventLog = 0x5050;
        public static UInt16 Param_DisableExtendedEventLog = 0x5051;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        public static UInt16 Result_InProgress = 2;
    }
}
