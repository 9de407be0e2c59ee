/*
 * Register addresses for the SD900: supply voltage, missed samples and nine SDI channels, 0
 * through 8.
 */
namespace Modbus.Garlavia.SD900
{
    public static class SD900Registers
    {
        public static ushort SupplyVoltage = 40067;
        public static ushort MissedSamples = 40145;
        /// <summary>
        /// Channel addresses rise by two each, from 40195 for channel 0 to 40211 for channel 8.
        /// </summary>
        public static ushort SdiChan0 = 40195;
        public static ushort SdiChan1 = 40197;
        public static ushort SdiChan2 = 40199;
        public static ushort SdiChan3 = 40201;
        public static ushort SdiChan4 = 40203;
        public static ushort SdiChan5 = 40205;
        public static ushort SdiChan6 = 40207;
        public static ushort SdiChan7 = 40209;
        public static ushort SdiChan8 = 40211;
    }
}
