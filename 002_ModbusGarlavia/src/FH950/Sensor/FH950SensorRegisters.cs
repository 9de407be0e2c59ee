/*
 * Names FH950 sensor register addresses as ushort constants in the 4xxxx range used for Modbus
 * holding registers, and defines the line frequency choice. The addresses run from 40026 to 40080.
 * Each name fixes one starting address, and gaps between neighbours show where one entry ends and
 * the next begins. Callers use these constants instead of raw numbers.
 */
namespace Modbus.Garlavia.FH950.Sensor
{
    public static class FH950SensorRegisters
    {
        /// <summary>
        /// ModelNumber through StatusField are consecutive, 40026 to 40029.
        /// </summary>
        public const ushort ModelNumber                = 40026;
        public const ushort LineFrequency              = 40027;
        public const ushort MedianFilterSize           = 40028;
        public const ushort StatusField                = 40029;
        /// <summary>
        /// From here most entries step by two: 40030, 40032, 40034, 40036, 40038, 40040, then
        /// 40042.
        /// </summary>
        public const ushort CalibratedLevel            = 40030;
        public const ushort CalibratedVelocity         = 40032;
        public const ushort Conductivity               = 40034;
        public const ushort ConductivityVal            = 40036;
        public const ushort Temperature                = 40038;
        public const ushort LevelADC                   = 40040;
        public const ushort VelocityPlusADC            = 40042;
        public const ushort VelocityMinusADC           = 40043;
        public const ushort VelocitySumADC             = 40044;
        public const ushort TemperatureADC             = 40046;
        /// <summary>
        /// Steps shrink to one here, 40046 to 40050, so MagnetCheckADC through MeasurementIndex
        /// each hold a single address.
        /// </summary>
        public const ushort MagnetCheckADC             = 40047;
        public const ushort LevelCheckADC              = 40048;
        public const ushort ReversedCoil               = 40049;
        public const ushort MeasurementIndex           = 40050;
        /// <summary>
        /// VelocitySumN sits at 40052 + 2N; for N = 14 that gives 40080, the last address in this
        /// class.
        /// </summary>
        public const ushort VelocitySum0               = 40052;
        public const ushort VelocitySum1               = 40054;
        public const ushort VelocitySum2               = 40056;
        public const ushort VelocitySum3               = 40058;
        public const ushort VelocitySum4               = 40060;
        public const ushort VelocitySum5               = 40062;
        public const ushort VelocitySum6               = 40064;
        public const ushort VelocitySum7               = 40066;
        public const ushort VelocitySum8               = 40068;
        public const ushort VelocitySum9               = 40070;
        public const ushort VelocitySum10              = 40072;
        public const ushort VelocitySum11              = 40074;
        public const ushort VelocitySum12              = 40076;
        public const ushort VelocitySum13              = 40078;
        public const ushort VelocitySum14              = 40080;
    }

    /// <summary>
    /// No explicit values, so Frequency_60Hz is 0 and Frequency_50Hz is 1.
    /// </summary>
    public enum eLineFrequency
    {
        Frequency_60Hz,
        Frequency_50Hz
    }
}
