/*
 * Declares the per-channel settings of a FloTote3 source: sample count, site coefficient, cutouts,
 * velocity bounds, filters and level corrections.
 */
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public interface IFloTote3Settings
    {
        ChannelSourceType ChannelSource { get; }

        /// <summary>
        /// Byte, so at most 255 samples.
        /// </summary>
        byte NumberOfSamples { get; set; }
        float SiteCoefficient { get; set; }
        float LowLevelCutout { get; set; }
        float BadVelocityMinimum { get; set; }
        float BadVelocityMaximum { get; set; }
        float SubstituteVelocity { get; set; }
        MedianFilterSizeType VelocityMedianFilter { get; set; }
        MedianFilterSizeType LevelMedianFilter { get; set; }
        float LevelCalibration { get; set; }
        float SensorOffset { get; set; }
        float SedimentHeight { get; set; }

        void Clear();
    }
}
