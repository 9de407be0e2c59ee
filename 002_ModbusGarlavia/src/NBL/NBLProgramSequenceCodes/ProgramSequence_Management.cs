using System;

namespace Modbus.Garlavia.NBL.NBLProgramSequenceCodes
{
    /**
     * Socket Disconnect Notification (32,784/0x8010) - Step 3 notifies the unit that the socket (or connection) has disconnected. 
     * It is recommended that the step is wrapped in a loop or another step that catches failure, where it waits while continue to retry until the timeout has reached.
     * Recommendation: wrap in a loop and wait to receive timeout by waiting 5s when result code is failed.
     */
    public static class SocketDisconnectNotification
    {
        /// <summary>
        /// Code and parameter are public static fields rather than constants, so anything that
        /// assigns to them changes the value for every caller.
        /// </summary>
        public static UInt16 Code = 32784; // (0x8010)
        public static UInt16 Parameter = 0xa5a5;
        /// <summary>
        /// Milliseconds; 5000 means a 5 second wait between retries while the result is
        /// Result_Failed.
        /// </summary>
        public static UInt64 WaitTimeout = 5000; // 5s between attempts

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;
    }

    /**
     * Reboot (32,780/0x800C) - A command that reboots the unit. Will do a non-blocking reboot 
     * (command will return but it sets a flag to indicated that a reboot should be started in the main thread).
     * 
     * Warning: Rebooting the device will kill the network socket, need to start a new connection 
     * and verify device is online before moving on in the state machine.
     * 
     * Warning 2: If parameter = 0x4D3C (19772), all settings will restore to their defaults*.
     */
    public static class Reboot
    {
        public static UInt16 Code = 32780; // (0x800C)

        /// <summary>
        /// The parameter picks the behaviour: 0xC3D4 only reboots, and 0x4D3C also restores default
        /// settings.
        /// </summary>
        public static UInt16 RebootOnly = 0xC3D4;
        public static UInt16 RebootAndRestoreDefaults = 0x4D3C;
    }

    /** 
     * Enable ServerConnectString Write
     * 
     * This command will enable the server connect string from being written and used.
     * This is as soon as the unit is set up and connected to the server.
     */
    public static class EnableServerVerificationCodeWrites
    {
        public static UInt16 Code = 32785; // (0x8011)

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        /// <summary>
        /// Result 2 means the unit refused the write, which is not the same as a failure.
        /// </summary>
        public static UInt16 Result_WritesNotAllowed = 2;
    }

    /** 
     * Disable  ServerConnectString Write
     * 
     * This command will disable the server connect from being written and used.
     * This should be done before software update.
     */
    public static class DisableServerVerificationCodeWrites
    {
        public static UInt16 Code = 32786; // (0x8012)

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        public static UInt16 Result_WritesNotAllowed = 2;
    }

    /** 
     * Enable MDM Debugging Mode
     * 
     * This command will start the MDM into diagnostic mode.
     * 
     * @deprecated
     */
    public static class EnableMdmDignosticMode
    {
        public static UInt16 Code = 32787; // (0x8013)
        public static UInt16 Parameter = 0x0000;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        /** Result is always successful, regardless of the state of firmware. */
    }

    /**
     * Disable MDM Debugging Mode
     * 
     * This command will end MDM diagnostic mode.
     * 
     * @deprecated
     */
    public static class DisableMdmDignosticMode
    {
        public static UInt16 Code = 32788; // (0x8014)
        public static UInt16 Parameter = 0x0000;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        /** Result is always successful, regardless of the state of firmware. */
    }

    /**
     * Set Tamper Calibration Unit
     * 
     * This command will make the unit running the program to a temporary 
     * tamper service unit for 30 minutes.
     * 
     * @deprecated Due to the timeout issue, this is no longer used.  Any setting of a register 
     * causes the target register to be "locked" for that period of time and not be changed.
     */
    public static class TamperCallProgSeq
    {
        public static UInt16 Code = 32789; // (0x8015)
        public static UInt16 Parameter = 0x0000;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;
    }

    /**
     * Stop/End Modem Diagnostic Mode
     * 
     * This command will end the MDM diagnostic mode even if unit is not in diagnostic mode.
     * 
     * @deprecated
     */
    public static class EndMdmCallProgSeq
    {
        public static UInt16 Code = 32790; // (0x8016)
        public static UInt16 Parameter = 0x0000;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;
        public static UInt16 Result_InProgress = 2;
    }

    /**
     * Erase Data Log
     * 
     * This command will erase the data log.
     */
    public static class EraseDataLog
    {
        public static UInt16 Code = 32791; // (0x8017)
        /// <summary>
        /// Sending Param_Start starts the erase; then poll with Param_GetStatus until the result is
        /// no longer Result_InProgress.
        /// </summary>
        public static UInt16 Param_Start = 0xaf23;
        public static UInt16 Param_GetStatus = 0x0000;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        public static UInt16 Result_InProgress = 2;
    }

    /**
     * Erase Event Log
     * 
     * This command will erase the event log.
     */
    public static class EraseEventLog
    {
        /// <summary>
        /// Unlike its neighbours, this code is given only in decimal; 32802 is 0x8022.
        /// </summary>
        public static UInt16 Code = 32802;
        public static UInt16 Param_Start = 0xB123;
        public static UInt16 Param_GetStatus = 0x0000;

        public static UInt16 Result_Failed = 0;

        public static UInt16 Result_Successful = 1;

        public static UInt16 Result_InProgress = 2;
    }
}
