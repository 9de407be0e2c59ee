/*
 * Holds code 3 with the same four result values as the hold-outputs variant of this code.
 */
namespace Modbus.Garlavia.ProgramSequenceCodes
{
    public static class InhibitLoggingWithTransferOutputs
    {
        public static ushort Code = 3;

        public static ushort Result_Failed = 0;
        public static ushort Result_Successful = 1;
        public static ushort Result_InhibitInProgress = 2;
        public static ushort Result_BadParameterValue = 3;
    }
}
