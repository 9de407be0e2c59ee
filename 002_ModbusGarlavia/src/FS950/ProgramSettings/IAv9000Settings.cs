/*
 * Defines the settings for one AV9000 channel. They cover level cutout, the median and average
 * filters for velocity and level, site corrections such as multiplier, sediment, offset and
 * calibration, and a set of signal processing switches. Some values repeat once per scale (3, 4
 * and 5), and the doppler limits form a velocity range. Clear is the one operation.
 */
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public interface IAv9000Settings
    {
        /// <summary>
        /// The source can only be read, so each settings object stays tied to one channel source
        /// for its lifetime, as far as this interface allows.
        /// </summary>
        ChannelSourceType ChannelSource { get; }
        float LowLevelCutout { get; set; }
        bool IsLowLevelCutoutEnabled { get; set; }
        bool IsVelocityMedianFilterEnabled { get; set; }
        bool IsVelocityAverageFilterEnabled { get; set; }
        bool IsLevelMedianFilterEnabled { get; set; }
        bool IsLevelAverageFilterEnabled { get; set; }
        /// <summary>
        /// The preset is its own enumerated value. The interface does not tie it to the separate
        /// filter and rejection flags below, so callers must keep them consistent themselves.
        /// </summary>
        Av9000ApplicationPresetType ApplicationPreset { get; set; }
        float SiteMultiplier { get; set; }
        float SedimentHeight { get; set; }
        float SubstituteVelocity { get; set; }
        float SensorOffset { get; set; }
        float LevelCalibration { get; set; }
        bool IsVelocityCheckingEnabled { get; set; }
        bool IsIsoBinRejectEnabled { get; set; }
        bool IsAutoSmoothingEnabled { get; set; }
        bool IsWideCarrierNotchEnabled { get; set; }
        bool IsLowFrequencyRejectEnabled { get; set; }
        bool IsHighFrequencyRejectEnabled { get; set; }
        bool IsAlternateWindowEnabled { get; set; }
        bool IsSingleScaleReportingEnabled { get; set; }
        Av9000ScaleSelectType ScaleSelect { get; set; }
        Av9000DiagnosticsModeType DiagnosticsMode { get; set; }
        Av9000QualityParameterType QualityParameter { get; set; }
        bool DisableDrive { get; set; }
        Av9000TargetSetsType TargetSets { get; set; }
        bool IsRepeatAutoRangeEnabled { get; set; }
        bool ReversedSensor { get; set; }
        bool SetNegativeVelocityToZero { get; set; }
        bool IsManualGainEnabled { get; set; }
        bool IsDspClockOutEnabled { get; set; }
        bool IsDifferentialClockEnabled { get; set; }
        byte Salinity { get; set; }
        /// <summary>
        /// Scales 3, 4 and 5 each get one FFT average count here and one thresholding margin below.
        /// Adding a scale means adding a matching property in both groups.
        /// </summary>
        ushort FftAverageCountScale3 { get; set; }
        ushort FftAverageCountScale4 { get; set; }
        ushort FftAverageCountScale5 { get; set; }
        float ThresholdingMarginScale3 { get; set; }
        float ThresholdingMarginScale4 { get; set; }
        float ThresholdingMarginScale5 { get; set; }
        /// <summary>
        /// This is signed, unlike the other integer settings, so negative headroom can be stored.
        /// </summary>
        sbyte VelocityHeadroom { get; set; }
        MedianFilterSizeType VelocityMedianFilter { get; set; }
        MedianFilterSizeType LevelMedianFilter { get; set; }
        ushort LevelAverages { get; set; }
        byte RepeatCount { get; set; }
        ushort DelayTime { get; set; }
        /// <summary>
        /// These two ushort values are meant to be a minimum and maximum velocity, but their
        /// ordering is not enforced here.
        /// </summary>
        ushort DopplerMinimumVelocity { get; set; }
        ushort DopplerMaximumVelocity { get; set; }

        void Clear();
    }
}
