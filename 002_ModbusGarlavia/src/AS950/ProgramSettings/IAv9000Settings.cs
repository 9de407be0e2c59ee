/*
 * Declares the per-channel settings of an AV9000 source. These cover level cutout, median and
 * average filter switches, site corrections, signal-processing toggles, per-scale FFT and
 * thresholding values, and Doppler velocity limits. Each member is read and written on its own,
 * and no order between setters is required here. Clear is offered for the whole group.
 */
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public interface IAv9000Settings
    {
        /// <summary>
        /// No setter, so the channel a settings object belongs to is fixed by the implementer and
        /// cannot be reassigned through this interface.
        /// </summary>
        ChannelSourceType ChannelSource { get; }

        float LowLevelCutout { get; set; }
        /// <summary>
        /// The cutout value and its enable flag are separate members, so a value can be held while
        /// the flag is off.
        /// </summary>
        bool IsLowLevelCutoutEnabled { get; set; }

        bool IsVelocityMedianFilterEnabled { get; set; }
        bool IsVelocityAverageFilterEnabled { get; set; }
        bool IsLevelMedianFilterEnabled { get; set; }
        bool IsLevelAverageFilterEnabled { get; set; }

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
        /// Scales 3, 4 and 5 each get their own FFT average count and thresholding margin, three
        /// pairs in all; no member covers any other scale.
        /// </summary>
        ushort FftAverageCountScale3 { get; set; }
        ushort FftAverageCountScale4 { get; set; }
        ushort FftAverageCountScale5 { get; set; }
        float ThresholdingMarginScale3 { get; set; }
        float ThresholdingMarginScale4 { get; set; }
        float ThresholdingMarginScale5 { get; set; }
        /// <summary>
        /// Signed byte, so headroom ranges from -128 to 127, unlike the unsigned byte and ushort
        /// members around it.
        /// </summary>
        sbyte VelocityHeadroom { get; set; }
        /// <summary>
        /// Velocity and level median filters share one size enum but are set independently of their
        /// enable flags above.
        /// </summary>
        MedianFilterSizeType VelocityMedianFilter { get; set; }
        MedianFilterSizeType LevelMedianFilter { get; set; }
        ushort LevelAverages { get; set; }
        byte RepeatCount { get; set; }
        ushort DelayTime { get; set; }
        /// <summary>
        /// Both Doppler limits are ushort, 0 to 65535, unlike the float velocity values elsewhere
        /// in this interface.
        /// </summary>
        ushort DopplerMinimumVelocity { get; set; }
        ushort DopplerMaximumVelocity { get; set; }

        void Clear();
    }
}
