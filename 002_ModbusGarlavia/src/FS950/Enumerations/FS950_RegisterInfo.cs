/*
 * Holds two public static ushort counts; neither is readonly, so callers can reassign them.
 */
namespace Modbus.Garlavia.FS950.Enumerations {
    public static class FS950_RegisterInfo {
        public static ushort ServerVerificationCodeCount8 = 4;
        public static ushort RealtimeChannelDataCount = 16;
    }
}
