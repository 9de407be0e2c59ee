/*
 * Gives MELMEDOR file types sparse byte codes that are not contiguous. Each log with a string
 * table has a paired code without one: EventLog 3 and 27, AlarmLog 32 and 33, SampleLog 40 and 41.
 */
namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's file types.
    /// </summary>
    public enum FileType : byte
    {
        DataLog                     = 2,
        EventLog                    = 3,
        AppFlash                    = 4,
        LcdScreenCopy               = 22,
        ProgramTemplate             = 23,
        MfgSettings                 = 24,
        GeneralSettings             = 25,
        EventLogWithoutStringTable  = 27,
        FileLog                     = 28,
        AlarmLog                    = 32,
        AlarmLogWithoutStringTable  = 33,
        /// <summary>
        /// The sensor info codes are consecutive, so port n is 33 + n, for example port 3 is 36.
        /// </summary>
        SensorInfoPort1             = 34,
        SensorInfoPort2             = 35,
        SensorInfoPort3             = 36,
        SensorInfoPort4             = 37,
        IntIoCalFile                = 38,
        SampleLog					= 40,
        SampleLogWithoutStringTable = 41
    }
}
