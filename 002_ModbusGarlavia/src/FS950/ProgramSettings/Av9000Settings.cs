using System;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    /// <summary>
    /// Implementation of <see cref="IAv9000Settings"/>.
    /// </summary>
    public class Av9000Settings : IAv9000Settings
    {
        private float _lowLevelCutout;
        private bool _isLowLevelCutoutEnabled;
        private bool _isVelocityMedianFilterEnabled;
        private bool _isVelocityAverageFilterEnabled;
        private bool _isLevelMedianFilterEnabled;
        private bool _isLevelAverageFilterEnabled;
        private Av9000ApplicationPresetType _applicationPreset;
        private float _siteMultiplier;
        private float _sedimentHeight;
        private float _substituteVelocity;
        private float _sensorOffset;
        private float _levelCalibration;
        private bool _isVelocityCheckingEnabled;
        private bool _isIsolatedBinRejectEnabled;
        private bool _isAutoSmoothingEnabled;
        private bool _isWideCarrierNotchEnabled;
        private bool _isLowFrequencyRejectEnabled;
        private bool _isHighFrequencyRejectEnabled;
        private bool _isAlternateWindowEnabled;
        private bool _isSingleScaleReportingEnabled;
        private Av9000ScaleSelectType _scaleSelect;
        private Av9000DiagnosticsModeType _diagnosticsMode;
        private Av9000QualityParameterType _qualityParameter;
        private bool _disableDrive;
        private Av9000TargetSetsType _targetSets;
        private bool _isRepeatAutoRangeEnabled;
        private bool _reversedSensor;
        private bool _setNegativeVelocityToZero;
        private bool _isManualGainEnabled;
        private bool _isDspClockOutEnabled;
        private bool _isDifferentialClockEnabled;
        private byte _salinity;
        private ushort _fftAverageCountScale3;
        private ushort _fftAverageCountScale4;
        private ushort _fftAverageCountScale5;
        private float _thresholdingMarginScale3;
        private float _thresholdingMarginScale4;
        private float _thresholdingMarginScale5;
        private sbyte _velocityHeadroom;
        private MedianFilterSizeType _velocityMedianFilter;
        private MedianFilterSizeType _levelMedianFilter;
        private ushort _levelAverages;
        private byte _repeatCount;
        private ushort _delayTime;
        private ushort _dopplerMinimumVelocity;
        private ushort _dopplerMaximumVelocity;

        /// <summary>
        /// Initializes a new instance of the <see cref="Av9000Settings"/> class with default property values.
        /// </summary>
        /// <param name="channelSource">Which valid channel source is this object providing settings for.</param>
        public Av9000Settings(ChannelSourceType channelSource)
        {
            // Only the four sensor ports are accepted. Any other channel source throws before any
            // state is set.
            if (channelSource != ChannelSourceType.SensorPort1 && channelSource != ChannelSourceType.SensorPort2 &&
                channelSource != ChannelSourceType.SensorPort3 && channelSource != ChannelSourceType.SensorPort4)
                throw new ArgumentOutOfRangeException("channelSource");

            ChannelSource = channelSource;
            // Defaults are loaded without raising the change event during construction.
            Clear(false);
        }

        #region Properties

        /// <summary>
        /// Gets what valid channel source is this object providing settings for.
        /// </summary>
        public ChannelSourceType ChannelSource { get; private set; }

        /// <summary>
        /// Gets or sets the lowest level reading for the sensor to make measurements. 
        /// </summary>
        /// <value>
        /// The lowest level reading for the sensor to make measurements.
        /// </value>
        public float LowLevelCutout
        {
            get { return _lowLevelCutout; }
            set
            {
                // Setters store the value without range checks and always notify, even when the
                // new value equals the old one. The same applies to every property below.
                _lowLevelCutout = value;
                DoDataChanged("LowLevelCutout");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Low Level Cutout is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether Low Level Cutout is enabled.
        /// </value>
        public bool IsLowLevelCutoutEnabled
        {
            get { return _isLowLevelCutoutEnabled; }
            set
            {
                _isLowLevelCutoutEnabled = value;
                DoDataChanged("IsLowLevelCutoutEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Velocity Median is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether Velocity Median is enabled.
        /// </value>
        public bool IsVelocityMedianFilterEnabled
        {
            get { return _isVelocityMedianFilterEnabled; }
            set
            {
                _isVelocityMedianFilterEnabled = value;
                DoDataChanged("IsVelocityMedianFilterEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Velocity Average is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether Velocity Average is enabled.
        /// </value>
        public bool IsVelocityAverageFilterEnabled
        {
            get { return _isVelocityAverageFilterEnabled; }
            set
            {
                _isVelocityAverageFilterEnabled = value;
                DoDataChanged("IsVelocityAverageFilterEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Level Median is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether Level Median is enabled.
        /// </value>
        public bool IsLevelMedianFilterEnabled
        {
            get { return _isLevelMedianFilterEnabled; }
            set
            {
                _isLevelMedianFilterEnabled = value;
                DoDataChanged("IsLevelMedianFilterEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Level Average is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether Level Average is enabled. .
        /// </value>
        public bool IsLevelAverageFilterEnabled
        {
            get { return _isLevelAverageFilterEnabled; }
            set
            {
                _isLevelAverageFilterEnabled = value;
                DoDataChanged("IsLevelAverageFilterEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the application preset.
        /// </summary>
        /// <value>
        /// The application preset.
        /// </value>
        public Av9000ApplicationPresetType ApplicationPreset
        {
            get { return _applicationPreset; }
            set
            {
                // Setting the preset does not change the salinity. After a save and reload, the
                // preset is recomputed from salinity alone.
                _applicationPreset = value;
                DoDataChanged("ApplicationPreset");
            }
        }

        /// <summary>
        /// Gets or sets the site wide multiplier.
        /// </summary>
        /// <value>
        /// The site wide multiplier.
        /// </value>
        public float SiteMultiplier
        {
            get { return _siteMultiplier; }
            set
            {
                // Only two decimal places survive a save, because the template stores hundredths
                // in 2 bytes.
                _siteMultiplier = value;
                DoDataChanged("SiteMultiplier");
            }
        }

        /// <summary>
        /// Gets or sets the sediment height.
        /// </summary>
        /// <value>
        /// The sediment height.
        /// </value>
        public float SedimentHeight
        {
            get { return _sedimentHeight; }
            set
            {
                _sedimentHeight = value;
                DoDataChanged("SedimentHeight");
            }
        }

        /// <summary>
        /// Gets or sets the velocity to assume if there is not a valid measurement.
        /// </summary>
        /// <value>
        /// The substitute velocity.
        /// </value>
        public float SubstituteVelocity
        {
            get { return _substituteVelocity; }
            set
            {
                _substituteVelocity = value;
                DoDataChanged("SubstituteVelocity");
            }
        }

        /// <summary>
        /// Gets or sets the sensor offset from <see cref="ZeroLevel"/>.
        /// </summary>
        /// <value>
        /// The sensor offset.
        /// </value>
        /// <remarks>"SENS OFFSET" in some places.</remarks>
        public float SensorOffset
        {
            get { return _sensorOffset; }
            set
            {
                _sensorOffset = value;
                DoDataChanged("SensorOffset");
            }
        }

        /// <summary>
        /// Gets or sets the level calibration.
        /// </summary>
        /// <value>
        /// The level calibration.
        /// </value>
        /// <remarks>"LEVEL CAL" in some places.</remarks>
        public float LevelCalibration
        {
            get { return _levelCalibration; }
            set
            {
                _levelCalibration = value;
                DoDataChanged("LevelCalibration");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether velocity checking is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether velocity checking is enabled.
        /// </value>
        public bool IsVelocityCheckingEnabled
        {
            get { return _isVelocityCheckingEnabled; }
            set
            {
                _isVelocityCheckingEnabled = value;
                DoDataChanged("IsVelocityCheckingEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether isolated bin empty is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether isolated bin empty is enabled.
        /// </value>
        public bool IsIsoBinRejectEnabled
        {
            get { return _isIsolatedBinRejectEnabled; }
            set
            {
                _isIsolatedBinRejectEnabled = value;
                DoDataChanged("IsIsoBinRejectEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether auto-smoothing is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether auto-smoothing is enabled.
        /// </value>
        public bool IsAutoSmoothingEnabled
        {
            get { return _isAutoSmoothingEnabled; }
            set
            {
                _isAutoSmoothingEnabled = value;
                DoDataChanged("IsAutoSmoothingEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether broad notch (sonic carrier) is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether sonic carrier is enabled.
        /// </value>
        public bool IsWideCarrierNotchEnabled
        {
            get { return _isWideCarrierNotchEnabled; }
            set
            {
                _isWideCarrierNotchEnabled = value;
                DoDataChanged("IsWideCarrierNotchEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether low frequency is enabled.
        /// </summary>
        /// <value>
        /// The low frequency enabled.
        /// </value>
        public bool IsLowFrequencyRejectEnabled
        {
            get { return _isLowFrequencyRejectEnabled; }
            set
            {
                _isLowFrequencyRejectEnabled = value;
                DoDataChanged("IsLowFrequencyRejectEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether high frequency is enabled.
        /// </summary>
        /// <value>
        /// The high frequency enabled.
        /// </value>
        public bool IsHighFrequencyRejectEnabled
        {
            get { return _isHighFrequencyRejectEnabled; }
            set
            {
                _isHighFrequencyRejectEnabled = value;
                DoDataChanged("IsHighFrequencyRejectEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether alternate window mode is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether alternate window mode is enabled.
        /// </value>
        /// <remarks>Matlab MISC62.</remarks>
        public bool IsAlternateWindowEnabled
        {
            get { return _isAlternateWindowEnabled; }
            set
            {
                _isAlternateWindowEnabled = value;
                DoDataChanged("IsAlternateWindowEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Single Scale Reporting is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether Single Scale Reporting is enabled.
        /// </value>
        public bool IsSingleScaleReportingEnabled
        {
            get { return _isSingleScaleReportingEnabled; }
            set
            {
                _isSingleScaleReportingEnabled = value;
                DoDataChanged("IsSingleScaleReportingEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the scale select.
        /// </summary>
        /// <value>
        /// The scale select.
        /// </value>
        public Av9000ScaleSelectType ScaleSelect
        {
            get { return _scaleSelect; }
            set
            {
                // This enum is saved into a 2-bit field, so only underlying values 0..3 fit.
                _scaleSelect = value;
                DoDataChanged("ScaleSelect");
            }
        }

        /// <summary>
        /// Gets or sets the diagnostics mode.
        /// </summary>
        /// <value>
        /// The diagnostics mode.
        /// </value>
        public Av9000DiagnosticsModeType DiagnosticsMode
        {
            get { return _diagnosticsMode; }
            set
            {
                // This enum is saved into a 3-bit field, so only underlying values 0..7 fit.
                _diagnosticsMode = value;
                DoDataChanged("DiagnosticsMode");
            }
        }

        /// <summary>
        /// Gets or sets the quality parameter.
        /// </summary>
        /// <value>
        /// The quality parameter.
        /// </value>
        public Av9000QualityParameterType QualityParameter
        {
            get { return _qualityParameter; }
            set
            {
                // This enum is saved into a 2-bit field, so only underlying values 0..3 fit.
                _qualityParameter = value;
                DoDataChanged("QualityParameter");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the sd card is disabled.
        /// </summary>
        /// <value>
        /// A value indicating whether the sd card is disabled.
        /// </value>
        /// <remarks>The master reserves the right to disable the SD card.</remarks>
        public bool DisableDrive
        {
            get { return _disableDrive; }
            set
            {
                _disableDrive = value;
                DoDataChanged("DisableDrive");
            }
        }

        /// <summary>
        /// Gets or sets the target sets.
        /// </summary>
        /// <value>
        /// The target sets.
        /// </value>
        public Av9000TargetSetsType TargetSets
        {
            get { return _targetSets; }
            set
            {
                // This enum is saved into a 2-bit field, so only underlying values 0..3 fit.
                _targetSets = value;
                DoDataChanged("TargetSets");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Repeat Auto Range Enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether Repeat Auto Range is enabled.
        /// </value>
        public bool IsRepeatAutoRangeEnabled
        {
            get { return _isRepeatAutoRangeEnabled; }
            set
            {
                _isRepeatAutoRangeEnabled = value;
                DoDataChanged("IsRepeatAutoRangeEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the sensor is reversed.
        /// </summary>
        /// <value>
        /// A value indicating whether the sensor is reversed.
        /// </value>
        public bool ReversedSensor
        {
            get { return _reversedSensor; }
            set
            {
                _reversedSensor = value;
                DoDataChanged("ReversedSensor");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether negative velocity check (calculated) is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether negative velocity check (calculated) is enabled.
        /// </value>
        public bool SetNegativeVelocityToZero
        {
            get { return _setNegativeVelocityToZero; }
            set
            {
                _setNegativeVelocityToZero = value;
                DoDataChanged("SetNegativeVelocityToZero");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether manual gain checking is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether manual gain checking is enabled.
        /// </value>
        public bool IsManualGainEnabled
        {
            get { return _isManualGainEnabled; }
            set
            {
                _isManualGainEnabled = value;
                DoDataChanged("IsManualGainEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Dsp Clock Output checking is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether Dsp Clock Out is enabled.
        /// </value>
        public bool IsDspClockOutEnabled
        {
            get { return _isDspClockOutEnabled; }
            set
            {
                _isDspClockOutEnabled = value;
                DoDataChanged("IsDspClockOutEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Differential Clock is enabled.
        /// </summary>
        /// <value>
        /// A value indicating whether Differential Clock is enabled.
        /// </value>
        public bool IsDifferentialClockEnabled
        {
            get { return _isDifferentialClockEnabled; }
            set
            {
                _isDifferentialClockEnabled = value;
                DoDataChanged("IsDifferentialClockEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the salinity in ppt.
        /// </summary>
        /// <value>
        /// The salinity in ppt.
        /// </value>
        public byte Salinity
        {
            get { return _salinity; }
            set
            {
                // This value decides ApplicationPreset on the next load: 2 ppt gives WasteWater,
                // 32 ppt gives SaltWater, anything else Custom.
                _salinity = value;
                DoDataChanged("Salinity");
            }
        }

        /// <summary>
        /// Gets or sets the FTT average count for scale 3.
        /// </summary>
        /// <value>
        /// The FTT average count for scale 3.
        /// </value>
        public ushort FftAverageCountScale3
        {
            get { return _fftAverageCountScale3; }
            set
            {
                _fftAverageCountScale3 = value;
                DoDataChanged("FftAverageCountScale3");
            }
        }

        /// <summary>
        /// Gets or sets the FTT average count for scale 4.
        /// </summary>
        /// <value>
        /// The FTT average count for scale 4.
        /// </value>
        public ushort FftAverageCountScale4
        {
            get { return _fftAverageCountScale4; }
            set
            {
                _fftAverageCountScale4 = value;
                DoDataChanged("FftAverageCountScale4");
            }
        }

        /// <summary>
        /// Gets or sets the FTT average count for scale 5.
        /// </summary>
        /// <value>
        /// The FTT average count for scale 5.
        /// </value>
        public ushort FftAverageCountScale5
        {
            get { return _fftAverageCountScale5; }
            set
            {
                _fftAverageCountScale5 = value;
                DoDataChanged("FftAverageCountScale5");
            }
        }

        /// <summary>
        /// Gets or sets the thresholdingMargin for scale 3.
        /// </summary>
        /// <value>
        /// The thresholdingMargin for scale 3.
        /// </value>
        public float ThresholdingMarginScale3
        {
            get { return _thresholdingMarginScale3; }
            set
            {
                // Only one decimal place survives a save, because the template stores tenths in 2
                // bytes.
                _thresholdingMarginScale3 = value;
                DoDataChanged("ThresholdingMarginScale3");
            }
        }

        /// <summary>
        /// Gets or sets the thresholdingMargin for scale 4.
        /// </summary>
        /// <value>
        /// The thresholdingMargin for scale 4.
        /// </value>
        public float ThresholdingMarginScale4
        {
            get { return _thresholdingMarginScale4; }
            set
            {
                _thresholdingMarginScale4 = value;
                DoDataChanged("ThresholdingMarginScale4");
            }
        }

        /// <summary>
        /// Gets or sets the thresholdingMargin for scale 5.
        /// </summary>
        /// <value>
        /// The thresholdingMargin for scale 5.
        /// </value>
        public float ThresholdingMarginScale5
        {
            get { return _thresholdingMarginScale5; }
            set
            {
                _thresholdingMarginScale5 = value;
                DoDataChanged("ThresholdingMarginScale5");
            }
        }

        /// <summary>
        /// Gets or sets the velocity headroom.
        /// </summary>
        /// <value>
        /// The velocity headroom.
        /// </value>
        public sbyte VelocityHeadroom
        {
            get { return _velocityHeadroom; }
            set
            {
                // The signed value is saved as a raw byte and read back as signed, so -128..127
                // round-trips.
                _velocityHeadroom = value;
                DoDataChanged("VelocityHeadroom");
            }
        }

        /// <summary>
        /// Gets or sets how many Velocity Median Filter measurements to capture.
        /// </summary>
        /// <value>How many Velocity Median Filter measurements to capture.</value>
        public MedianFilterSizeType VelocityMedianFilter
        {
            get
            {
                return _velocityMedianFilter;
            }
            set
            {
                // This value is saved as a single byte at offset 42 of the block.
                _velocityMedianFilter = value;
                DoDataChanged("VelocityMedianFilter");
            }
        }

        /// <summary>
        /// Gets or sets how many Level Median Filter measurements to capture.
        /// </summary>
        /// <value>How many Level Median Filter measurements to capture.</value>
        public MedianFilterSizeType LevelMedianFilter
        {

            get { return _levelMedianFilter; }
            set
            {
                // This value is saved as a single byte at offset 41 of the block, ahead of the
                // velocity filter.
                _levelMedianFilter = value;
                DoDataChanged("LevelMedianFilter");
            }
        }

        /// <summary>
        /// Gets or sets the level averages.
        /// </summary>
        /// <value>How many level measurements to average before reporting.</value>
        public ushort LevelAverages
        {
            get { return _levelAverages; }
            set {
                // Only 1..256 survives a save and load unchanged, because the template stores this
                // count minus one in a single byte.
                _levelAverages = value;
                DoDataChanged("LevelAverages");
            }
        }

        /// <summary>
        /// Gets or sets how many measurements to average together, results of which are reported
        /// to the master.
        /// </summary>
        /// <value>How many measurements to average together, results of which are reported
        /// to the master.</value>
        public byte RepeatCount
        {
            get { return _repeatCount; }
            set
            {
                _repeatCount = value;
                DoDataChanged("RepeatCount");
            }
        }

        /// <summary>
        /// Gets or sets the delay time between measurements.
        /// </summary>
        /// <value>The delay time between measurements.</value>
        public ushort DelayTime
        {
            get { return _delayTime; }
            set
            {
                _delayTime = value;
                DoDataChanged("DelayTime");
            }
        }

        /// <summary>
        /// Gets or sets the doppler minimum velocity.
        /// </summary>
        /// <value>
        /// The doppler minimum velocity.
        /// </value>
        public ushort DopplerMinimumVelocity
        {
            get { return _dopplerMinimumVelocity; }
            set
            {
                _dopplerMinimumVelocity = value;
                DoDataChanged("DopplerMinimumVelocity");
            }
        }

        /// <summary>
        /// Gets or sets the doppler maximum velocity.
        /// </summary>
        /// <value>
        /// The doppler maximum velocity.
        /// </value>
        public ushort DopplerMaximumVelocity
        {
            get { return _dopplerMaximumVelocity; }
            set
            {
                _dopplerMaximumVelocity = value;
                DoDataChanged("DopplerMaximumVelocity");
            }
        }

        #endregion

        /// <summary>
        /// Internal, so only code in this assembly can subscribe. Notifications carry the property
        /// name, or "" for a bulk change.
        /// </summary>
        internal event EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// Performs the data changed operation.
        /// </summary>
        protected virtual void DoDataChanged(string dataName)
        {
            // With no subscribers the notification is a no-op. Setters and bulk operations do not
            // check for subscribers themselves.
            if (OnDataChanged != null) OnDataChanged(this, new DataChangedEventArgs(dataName));
        }

        /// <summary>
        /// Clears this instance to default values.
        /// </summary>
        public void Clear()
        {
            // Resets every setting to its default and notifies listeners once with an empty data
            // name.
            Clear(true);
        }

        /// <summary>
        /// Sets every field to its default without going through the property setters, so no
        /// per-property notifications are raised. The caller chooses whether a single ""
        /// notification follows.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            _lowLevelCutout = 0.8f;
            _isLowLevelCutoutEnabled = true;
            _isVelocityMedianFilterEnabled = false;
            _isVelocityAverageFilterEnabled = false;
            _isLevelMedianFilterEnabled = false;
            _isLevelAverageFilterEnabled = false;
            _applicationPreset = Av9000ApplicationPresetType.WasteWater;
            _siteMultiplier = 1.0f;
            _sedimentHeight = 0;
            _substituteVelocity = 0;
            _sensorOffset = 0;
            _levelCalibration = 0;
            _isVelocityCheckingEnabled = true;
            _isIsolatedBinRejectEnabled = true;
            _isAutoSmoothingEnabled = false;
            _isWideCarrierNotchEnabled = false;
            _isLowFrequencyRejectEnabled = false;
            _isHighFrequencyRejectEnabled = false;
            _isAlternateWindowEnabled = false;
            _isSingleScaleReportingEnabled = false;
            _scaleSelect = Av9000ScaleSelectType.BestScale;
            _diagnosticsMode = Av9000DiagnosticsModeType.Normal;
            _qualityParameter = Av9000QualityParameterType.Score;
            _disableDrive = false;
            _targetSets = Av9000TargetSetsType.RobustFilter;
            _isRepeatAutoRangeEnabled = false;
            _reversedSensor = false;
            _setNegativeVelocityToZero = false;
            _isManualGainEnabled = false;
            _isDspClockOutEnabled = false;
            _isDifferentialClockEnabled = false;
            // The default salinity of 2 ppt matches the WasteWater preset mapping used when
            // loading, where 2 selects WasteWater.
            _salinity = 2;
            _applicationPreset = Av9000ApplicationPresetType.WasteWater;
            _fftAverageCountScale3 = 100;
            _fftAverageCountScale4 = 20;
            _fftAverageCountScale5 = 4;
            _thresholdingMarginScale3 = 9.0f;   // Matlab_MISC50.
            _thresholdingMarginScale4 = 9.0f;   // Matlab_MISC50.
            _thresholdingMarginScale5 = 9.0f;   // Matlab_MISC50.
            _velocityHeadroom = 12;
            _velocityMedianFilter = MedianFilterSizeType.None;
            _levelMedianFilter = MedianFilterSizeType.None;
            // A default level average count of 16 is stored in the template as 15.
            _levelAverages = 16;
            _repeatCount = 6;
            // The delay time and repeat count are raw device values, with no unit conversion
            // applied here.
            _delayTime = 2500;
            _dopplerMinimumVelocity = 0;
            // Doppler limits default to the full range 0..13334 in the device's raw units.
            _dopplerMaximumVelocity = 13334;

            // The public Clear passes true, so subscribers receive one "" notification after all
            // defaults are applied.
            if (callDataChangedEvent)
                DoDataChanged("");
        }

        internal void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            // Defaults are reset first, with no event, so that every field starts from a known
            // state before the block is read. A single change notification is raised at the end
            // instead of one per field.
            Clear(false);


            // Template versions 1, 2 and 3 share the same layout for this block. A new version
            // must be added to both this switch and the one in SaveToBytes, otherwise it throws.
            switch (programTemplateVersion)
            {
                case 1:
                case 2:
                case 3:
                    LoadFromBytesVersion1(data, dataPos);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }

            // An empty data name signals that all settings may have changed.
            DoDataChanged("");
        }

        /// <summary>
        /// Saving writes only the 51 bytes of this block at dataPos. The rest of the buffer is left
        /// as it is, and no change event is raised.
        /// </summary>
        internal void SaveToBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            switch (programTemplateVersion)
            {
                case 1:
                case 2:
                case 3:
                    SaveToBytesVersion1(data, dataPos);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
        }

        /// <summary>
        /// User option byte layout: bit 0 is the low level cutout, and bits 3-6 are the velocity
        /// median, velocity average, level median and level average filters. Bits 1, 2 and 7 are
        /// ignored here.
        /// </summary>
        private void UserOptionFlagsToProperties(byte flags)
        {
            _isLowLevelCutoutEnabled = ((flags >> 0) & 0x01) != 0;
            _isVelocityMedianFilterEnabled = ((flags >> 3) & 0x01) != 0;
            _isVelocityAverageFilterEnabled = ((flags >> 4) & 0x01) != 0;
            _isLevelMedianFilterEnabled = ((flags >> 5) & 0x01) != 0;
            _isLevelAverageFilterEnabled = ((flags >> 6) & 0x01) != 0;
        }

        /// <summary>
        /// Bits 1, 2 and 7 are always written as zero, so any values they held in the loaded
        /// template are not preserved on save.
        /// </summary>
        private byte UserOptionFlagsFromProperties()
        {
            return (byte)(
                (_isLowLevelCutoutEnabled ? (byte)0x01 : (byte)0x00) |
                (_isVelocityMedianFilterEnabled ? (byte)0x01 : (byte)0x00) << 3 |
                (_isVelocityAverageFilterEnabled ? (byte)0x01 : (byte)0x00) << 4 |
                (_isLevelMedianFilterEnabled ? (byte)0x01 : (byte)0x00) << 5 |
                (_isLevelAverageFilterEnabled ? (byte)0x01 : (byte) 0x00) << 6);
        }

        /// <summary>
        /// Sensor option word layout: bits 0-7 are single flags, bits 8-9 scale select, bits 10-12
        /// diagnostics mode, bits 13-14 quality parameter, bit 15 drive disable, bits 16-17 target
        /// sets, and bits 18-23 single flags. Bits 24-31 are ignored on load.
        /// </summary>
        private void SensorOptionFlagsToProperties(uint flags)
        {
            _isVelocityCheckingEnabled = ((flags >> 0) & 0x01) != 0;
            _isIsolatedBinRejectEnabled = ((flags >> 1) & 0x01) != 0;
            _isAutoSmoothingEnabled = ((flags >> 2) & 0x01) != 0;
            _isWideCarrierNotchEnabled = ((flags >> 3) & 0x01) != 0;
            _isLowFrequencyRejectEnabled = ((flags >> 4) & 0x01) != 0;
            _isHighFrequencyRejectEnabled = ((flags >> 5) & 0x01) != 0;
            _isAlternateWindowEnabled = ((flags >> 6) & 0x01) != 0;
            _isSingleScaleReportingEnabled = ((flags >> 7) & 0x01) != 0;
            _scaleSelect = (Av9000ScaleSelectType)((flags >> 8) & 0x03);
            _diagnosticsMode = (Av9000DiagnosticsModeType)((flags >> 10) & 0x07);
            _qualityParameter = (Av9000QualityParameterType)((flags >> 13) & 0x03);
            _disableDrive = ((flags >> 15) & 0x01) != 0;
            _targetSets = (Av9000TargetSetsType)((flags >> 16) & 0x03);
            _isRepeatAutoRangeEnabled = ((flags >> 18) & 0x01) != 0;
            _reversedSensor = ((flags >> 19) & 0x01) != 0;
            _setNegativeVelocityToZero = ((flags >> 20) & 0x01) != 0;
            _isManualGainEnabled = ((flags >> 21) & 0x01) != 0;
            _isDspClockOutEnabled = ((flags >> 22) & 0x01) != 0;
            _isDifferentialClockEnabled = ((flags >> 23) & 0x01) != 0;
        }

        /// <summary>
        /// Each enum is cast to byte and shifted into its bit field. A value wider than its field
        /// would spill into the neighbouring bits. For example, a ScaleSelect of 4 would set bit
        /// 10, which is the low bit of the diagnostics mode. Bits 24 to 31 are always written as
        /// zero.
        /// </summary>
        private uint SensorOptionFlagsFromProperties()
        {
            return (uint)(
                (_isVelocityCheckingEnabled ? (byte)0x01 : (byte)0x00) |
                (_isIsolatedBinRejectEnabled ? (byte)0x01 : (byte)0x00) << 1 |
                (_isAutoSmoothingEnabled ? (byte)0x01 : (byte)0x00) << 2 |
                (_isWideCarrierNotchEnabled ? (byte)0x01 : (byte)0x00) << 3 |
                (_isLowFrequencyRejectEnabled ? (byte)0x01 : (byte)0x00) << 4 |
                (_isHighFrequencyRejectEnabled ? (byte)0x01 : (byte)0x00) << 5 |
                (_isAlternateWindowEnabled ? (byte)0x01 : (byte)0x00) << 6 |
                (_isSingleScaleReportingEnabled ? (byte)0x01 : (byte)0x00) << 7 |
                (byte)_scaleSelect << 8 |
                (byte)_diagnosticsMode << 10 |
                (byte)_qualityParameter << 13 |
                (_disableDrive ? (byte)0x01 : (byte)0x00) << 15 |
                (byte)_targetSets << 16 |
                (_isRepeatAutoRangeEnabled ? (byte)0x01 : (byte)0x00) << 18 |
                (_reversedSensor ? (byte)0x01 : (byte)0x00) << 19 |
                (_setNegativeVelocityToZero ? (byte)0x01 : (byte)0x00) << 20 |
                (_isManualGainEnabled ? (byte)0x01 : (byte)0x00) << 21 |
                (_isDspClockOutEnabled ? (byte)0x01 : (byte)0x00) << 22 |
                (_isDifferentialClockEnabled ? (byte)0x01 : (byte)0x00) << 23);
        }

        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            // Both load and save check only the length of the whole program template, which must
            // be at least 2750 bytes. This block itself occupies 51 bytes, from dataPos to dataPos
            // + 50.
            if (data.Length < 2750)
                throw new ArgumentException("Size incorrect.", "data");

            // All multi-byte values use BitConverter, so they are read in the machine's byte
            // order, which is little-endian on the usual .NET Framework hosts. Offsets must match
            // SaveToBytesVersion1 exactly.
            _lowLevelCutout = BitConverter.ToSingle(data, 0 + dataPos);
            UserOptionFlagsToProperties(data[4 + dataPos]);

            // The site multiplier is stored as a 2-byte integer in hundredths. A stored 125 loads
            // as 1.25, and the default 1.0 corresponds to 100.
            _siteMultiplier = BitConverter.ToInt16(data, 5 + dataPos) / 100f;
            _sedimentHeight = BitConverter.ToSingle(data, 7 + dataPos);
            _substituteVelocity = BitConverter.ToSingle(data, 11 + dataPos);
            _sensorOffset = BitConverter.ToSingle(data, 15 + dataPos);
            _levelCalibration = BitConverter.ToSingle(data, 19 + dataPos);
            // The sensor option flags occupy 4 bytes at offsets 23-26, and the salinity byte
            // follows at 27.
            SensorOptionFlagsToProperties(BitConverter.ToUInt32(data, 23 + dataPos));
            // Salinity is held as whole ppt in a single byte, so 0..255.
            _salinity = data[27 + dataPos];

            // The application preset is not stored in the template; it is derived from the
            // salinity byte. 2 ppt maps to WasteWater, 32 ppt to SaltWater, and any other value to
            // Custom. This assignment goes through the property, so listeners get a
            // "ApplicationPreset" notification here, before the remaining fields of the block have
            // been read.
            if (_salinity == 2)
                ApplicationPreset = Av9000ApplicationPresetType.WasteWater;
            else if (_salinity == 32)
                ApplicationPreset = Av9000ApplicationPresetType.SaltWater;
            else
                ApplicationPreset = Av9000ApplicationPresetType.Custom;

            // FFT average counts are stored as raw unsigned 16-bit values, with no scaling.
            _fftAverageCountScale3 = BitConverter.ToUInt16(data, 28 + dataPos);
            _fftAverageCountScale4 = BitConverter.ToUInt16(data, 30 + dataPos);
            _fftAverageCountScale5 = BitConverter.ToUInt16(data, 32 + dataPos);
            // Thresholding margins are stored as unsigned tenths. A stored 90 loads as the default
            // 9.0.
            _thresholdingMarginScale3 = BitConverter.ToUInt16(data, 34 + dataPos) / 10f;
            _thresholdingMarginScale4 = BitConverter.ToUInt16(data, 36 + dataPos) / 10f;
            _thresholdingMarginScale5 = BitConverter.ToUInt16(data, 38 + dataPos) / 10f;
            // The byte is reinterpreted as signed. A stored 0xF4 loads as -12, and the default 12
            // is stored as 0x0C.
            _velocityHeadroom = (sbyte)data[40 + dataPos];

            // In the template the level median filter comes before the velocity median filter,
            // which is the reverse of the property order. Keep these two offsets paired with the
            // save.
            _levelMedianFilter = (MedianFilterSizeType)data[41 + dataPos];
            _velocityMedianFilter = (MedianFilterSizeType)data[42 + dataPos];

            // The template stores the level average count minus one, so a stored 15 loads as 16.
            // The byte allows stored values 0..255, which load as counts 1..256.
            _levelAverages = (ushort)(data[43 + dataPos] + 1);

            _repeatCount = data[44 + dataPos];
            // The delay time and the doppler velocity limits are raw unsigned 16-bit values at
            // offsets 45, 47 and 49. This makes offset 50 the last byte of the block.
            _delayTime = BitConverter.ToUInt16(data, 45 + dataPos);
            _dopplerMinimumVelocity = BitConverter.ToUInt16(data, 47 + dataPos);
            _dopplerMaximumVelocity = BitConverter.ToUInt16(data, 49 + dataPos);
        }

        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2750)
                throw new ArgumentException("Size incorrect.", "data");

            // Every field in the save is copied to the same offset the load reads from. Any offset
            // changed here must also be changed in LoadFromBytesVersion1.
            Array.Copy(BitConverter.GetBytes(_lowLevelCutout), 0, data, 0 + dataPos, 4);
            data[4 + dataPos] = UserOptionFlagsFromProperties();

            // The multiplier is scaled to hundredths and the cast truncates toward zero. Precision
            // is therefore 0.01, and a float such as 1.255 may be stored as 125 rather than 126.
            Array.Copy(BitConverter.GetBytes((UInt16)(_siteMultiplier * 100f)), 0, data, 5 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_sedimentHeight), 0, data, 7 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_substituteVelocity), 0, data, 11 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_sensorOffset), 0, data, 15 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_levelCalibration), 0, data, 19 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(SensorOptionFlagsFromProperties()), 0, data, 23 + dataPos, 4);
            data[27 + dataPos] = _salinity;
            Array.Copy(BitConverter.GetBytes(_fftAverageCountScale3), 0, data, 28 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_fftAverageCountScale4), 0, data, 30 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_fftAverageCountScale5), 0, data, 32 + dataPos, 2);
            // The margin is scaled to tenths and truncated by the cast, so precision is 0.1. For
            // example, 9.0 is written as 90.
            Array.Copy(BitConverter.GetBytes((UInt16)(_thresholdingMarginScale3 * 10f)), 0, data, 34 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((UInt16)(_thresholdingMarginScale4 * 10f)), 0, data, 36 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((UInt16)(_thresholdingMarginScale5 * 10f)), 0, data, 38 + dataPos, 2);
            // This cast keeps the two's-complement bit pattern, so negative headroom round-trips
            // through the load above.
            data[40 + dataPos] = (byte)_velocityHeadroom;
            // Offset 41 is level and offset 42 is velocity, matching the load.
            data[41 + dataPos] = (byte)(_levelMedianFilter);
            data[42 + dataPos] = (byte)(_velocityMedianFilter);
            // This is the inverse of the load. A count of 16 is written as 15. The subtraction is
            // done in int and the cast keeps the low byte, so a count of 0 is written as 255
            // (which loads back as 256), and 257 is written as 0 (which loads back as 1).
            data[43 + dataPos] = (byte)(_levelAverages - 1);
            data[44 + dataPos] = _repeatCount;
            Array.Copy(BitConverter.GetBytes(_delayTime), 0, data, 45 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_dopplerMinimumVelocity), 0, data, 47 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_dopplerMaximumVelocity), 0, data, 49 + dataPos, 2); 
        }
    }
}
