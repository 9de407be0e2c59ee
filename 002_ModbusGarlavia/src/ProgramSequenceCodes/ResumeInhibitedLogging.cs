/*
 * Holds code 2 and three result values, where 2 means no inhibit is in progress.
 */
namespace Modbus.Garlavia.ProgramSequenceCodes
{
   public static class ResumeInhibitedLogging
   {
       public static ushort Code = 2;

       public static ushort Result_Failed = 0;
       public static ushort Result_Successful = 1;
       public static ushort Result_InibitNotInProgress = 2;
    }
}
