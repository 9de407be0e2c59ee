/*
 * Holds code 31282 and its three result values, 0 to 2, for disabling serial number writes.
 */
namespace Modbus.Garlavia.ProgramSequenceCodes
{
    public static class DisableSerialNumberWrites
    {
        public static ushort Code = 31282;

        public static ushort Result_Failed = 0;
        public static ushort Result_Successful = 1;
        public static ushort Result_SerialNumberWritesNotAllowed = 2;
    }
}
