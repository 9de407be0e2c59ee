/*
 * Holds code 1 and four result values, 0 to 3, where 3 reports a bad parameter.
 */
namespace Modbus.Garlavia.ProgramSequenceCodes
{
    public static class InhibitLoggingWithHoldOutputs
    {
        public static ushort Code = 1;

        public static ushort Result_Failed = 0;
        public static ushort Result_Successful = 1;
        public static ushort Result_InhibitInProgress = 2;
        public static ushort Result_BadParameterValue = 3;
    }
}
