namespace Modbus.Garlavia.FH950.Sensor.ProgramSequenceCodes
{
    /// <summary>
    /// Codes for the program-sequence command that restores calibration defaults; Param must be
    /// sent as the key or the restore is not carried out.
    /// </summary>
    public static class RestoreCalibrationDefaults
    {
	    static public ushort     Code                = 0x8030;    // (32,816) - Restore calibration default coefficients
	        static public ushort   Param               = 0xE848;    // (59,464) - Key value to continue the restore
	        static public ushort   Result_Failed       = 0x0000;    // ( 0    ) - Failed to restore calibration, as commanded
	        static public ushort   Result_Successful   = 0x0001;    // ( 1    ) - Successfully restored calibration defaults
    }

    /// <summary>
    /// Codes for the reboot command; the parameter chooses between a plain reboot and a reboot
    /// after restoring default settings.
    /// </summary>
    public static class Reboot
    {
        static public ushort Code = 0x800C;   // (32,780) - Reboot command
              static public ushort RebootOnly = 0xC3D4;   // (50,132) - Key value to reboot only
              static public ushort RebootAndRestoreDefaults = 0x4D3C;   // (19,772) - Key value to restore default settings and reboot
    }
}
