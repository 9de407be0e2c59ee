/*
 * Defines the settings for one FloTote3 channel: the sample count, site coefficient, low level
 * cutout, the bad velocity window with its substitute velocity, median filter sizes, and level
 * calibration, offset and sediment height.
 */
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public interface IFloTote3Settings
    {
        ChannelSourceType ChannelSource { get; }
        byte NumberOfSamples { get; set; }
        float SiteCoefficient { get; set; }
        float LowLevelCutout { get; set; }
        /// <summary>
        /// These two values bound the bad velocity range that SubstituteVelocity is paired with.
        /// </summary>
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
