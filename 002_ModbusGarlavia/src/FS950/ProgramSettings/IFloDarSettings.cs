/*
 * Defines the settings for one FloDar channel. These include PMR and NOS minimum/maximum pairs for
 * two sets, median filter sizes, velocity method, FFT and velocity cutout limits, and substitute
 * velocity. Level has ultrasonic sensor choice, sensor and sediment height, and calibration.
 * Surcharge covers calibration, auto-calibration limits, and SVS switchover distances. All bounds
 * are separate floats, and no ordering between a minimum and its maximum is stated here.
 */
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public interface IFloDarSettings
    {
        /// <summary>
        /// The source can only be read, so a settings object keeps the channel source set by its
        /// implementer.
        /// </summary>
        ChannelSourceType ChannelSource { get; }
        /// <summary>
        /// PMR and NOS each have two min/max pairs, numbered 1 and 2, that follow the same pattern.
        /// </summary>
        float Pmr1Minimum { get; set; }
        float Pmr1Maximum { get; set; }
        float Nos1Minimum { get; set; }
        float Nos1Maximum { get; set; }
        float Pmr2Minimum { get; set; }
        float Pmr2Maximum { get; set; }
        float Nos2Minimum { get; set; }
        float Nos2Maximum { get; set; }
        ushort Noh { get; set; }
        byte Nol { get; set; }
        MedianFilterSizeType VelocityMedianFilter { get; set; }
        MedianFilterSizeType LevelMedianFilter { get; set; }
        FloDarVelocityMethodType VelocityMethod { get; set; }
        float SiteMultiplier { get; set; }
        float MinimumFftLimit { get; set; }
        float MaximumFftLimit { get; set; }
        float MinimumVelocityCutout { get; set; }
        float MaximumVelocityCutout { get; set; }
        float LowLevelCutout { get; set; }
        float SubstituteVelocity { get; set; }
        FloDarSvsSourceType SvsSource { get; set; }
        FloDarUltrasonicSensorType UltrasonicSensor { get; set; }
        float SensorHeight { get; set; }
        float SedimentHeight { get; set; }
        float LevelCalibration { get; set; }
        /// <summary>
        /// When this flag is enabled, the auto-calibration minimum and maximum below bound it,
        /// along with the stability variance and the trigger count.
        /// </summary>
        bool IsSurchargeLevelAutoCalibrationEnabled { get; set; }
        float SurchargeLevelCalibration { get; set; }
        float SurchargeLevelStabilityVariance { get; set; }
        byte SurchargeLevelTriggerCount { get; set; }
        float SurchargeLevelAutoCalMinimum { get; set; }
        float SurchargeLevelAutoCalMaximum { get; set; }
        /// <summary>
        /// These SVS values work together with SvsSource above: a reversed flag, a conductivity
        /// trigger, and turn-on and switchover distances.
        /// </summary>
        bool IsSvsSensorReversed { get; set; }
        float SvsConductivityTrigger { get; set; }
        float SvsTurnOnDistance { get; set; }
        float SvsSwitchoverDistance { get; set; }
        float SurchargeLevelTrigger { get; set; }
        float SurchargeVelocityMultiplier { get; set; }

        void Clear();
    }
}
