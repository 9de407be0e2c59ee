/*
 * Fixed file identifiers and Modbus holding-register addresses for NBL devices, written in the
 * five-digit 4xxxx reference style. Where a value spans several registers, a matching Count field
 * gives its length. The _6 and _8 pairs describe the same field under the 6.0+ and 8.0+
 * definitions noted above them.
 */
namespace Modbus.Garlavia.NBL
{
    public static class NBLFileID
    {
        public static ushort ProgramTemplate = 0x0018;
        public static ushort ModemInfoFile = 0x001E;
        public static ushort ModemCaptureFile = 0x001F;
        public static ushort SensorInfoPort1 = 0x0020;
        public static ushort SensorInfoPort2 = 0x0021;
        public static ushort SensorInfoPort3 = 0x0022;
        public static ushort SensorInfoPort4 = 0x0023;
        public static ushort AlarmLog = 0x0027;
    }

    public static class NBLRegisters
    {
        //6.0+ Register Definitions:
        public static ushort ServerVerificationCode_6 = 40005;
        /// <summary>
        /// Three registers starting at 40005 cover 40005 through 40007, which ends just before
        /// SectorReadNum at 40008.
        /// </summary>
        public static ushort ServerVerificationCodeCount_6 = 3;

        //8.0+ Register Definitions:
        public static ushort ServerVerificationCode_8 = 40180;
        public static ushort ServerVerificationCodeCount_8 = 4;

        public static ushort SectorReadNum = 40008;
        public static ushort ModemType = 40009;
        public static ushort ModemCallStatus = 40010;
        public static ushort TransactionField = 40011;
        public static ushort RealtimeChannelData = 40013;
        /// <summary>
        /// Sixteen registers starting at 40013 span 40013 through 40028.
        /// </summary>
        public static ushort RealtimeChannelDataCount = 16;
        public static ushort InstrumentDescriptorSize = 40105;
        public static ushort EventLogRequestField = 40106;
        public static ushort SampleLogRequestField = 40123;
        public static ushort AlarmLogRequestField = 40128;
        public static ushort ModelType = 40178;
        public static ushort CallResultCode = 40191;
        public static ushort ModemActivationStatus = 40193;
        public static ushort DataLogReadSuccessfully = 40283;
    }
}
