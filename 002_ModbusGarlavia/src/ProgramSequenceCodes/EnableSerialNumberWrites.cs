/*
 * Holds code 31281, one below the disable code, with the same three result values.
 */
namespace Modbus.Garlavia.ProgramSequenceCodes
{
    public static class EnableSerialNumberWrites
    {
        public static ushort Code = 31281;

        public static ushort Result_Failed = 0;
        public static ushort Result_Successful = 1;
        public static ushort Result_SerialNumberWritesNotAllowed = 2;
    }
}
