/*
 * Declares the per-channel settings of a FloDar source. These cover two sets of Pmr and Nos
 * limits, median filters, velocity method, FFT and velocity cutouts, level corrections, and
 * surcharge level and velocity handling with its own auto-calibration options. Every member except
 * ChannelSource can be written.
 */
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public interface IFloDarSettings
    {
        ChannelSourceType ChannelSource { get; }

        /// <summary>
        /// Minimum and maximum for Pmr and Nos come in two numbered sets, 1 and 2, giving eight
        /// limit members.
        /// </summary>
        float Pmr1Minimum { get; set; }
        float Pmr1Maximum { get; set; }
        float Nos1Minimum { get; set; }
        float Nos1Maximum { get; set; }

        float Pmr2Minimum { get; set; }
        float Pmr2Maximum { get; set; }
        float Nos2Minimum { get; set; }
        float Nos2Maximum { get; set; }

        /// <summary>
        /// Noh is a ushort (0 to 65535) while Nol is a byte (0 to 255).
        /// </summary>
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
        /// The auto-calibration flag sits beside its calibration value, stability variance, trigger
        /// count and min/max bounds, each settable alone.
        /// </summary>
        bool IsSurchargeLevelAutoCalibrationEnabled { get; set; }
        float SurchargeLevelCalibration { get; set; }
        float SurchargeLevelStabilityVariance { get; set; }
        byte SurchargeLevelTriggerCount { get; set; }
        float SurchargeLevelAutoCalMinimum { get; set; }
        float SurchargeLevelAutoCalMaximum { get; set; }

        bool IsSvsSensorReversed { get; set; }
        float SvsConductivityTrigger { get; set; }
        float SvsTurnOnDistance { get; set; }
        float SvsSwitchoverDistance { get; set; }
        float SurchargeLevelTrigger { get; set; }
        float SurchargeVelocityMultiplier { get; set; }

        void Clear();
    }
}
