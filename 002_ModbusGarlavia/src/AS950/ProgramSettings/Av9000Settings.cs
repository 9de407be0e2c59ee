/*
 * Holds the configuration of an AV9000 on sensor port 1 or 2 and converts it to and from a fixed
 * block inside an AS950 program image. The constructor and Clear fill every field with defaults.
 * LoadFromBytes resets to those defaults, picks the layout by template version and decodes the
 * block, while SaveToBytes writes the fields back to the same offsets. Two packed values, a
 * one-byte user option field and a 32-bit sensor option field, are unpacked into booleans and
 * enums by the flag helpers and rebuilt on save. Public setters change one field and raise
 * OnDataChanged with the property name, whereas Clear and LoadFromBytes write fields directly and
 * raise one event with an empty name.
 */
using System;
using System.Linq;
using System.Text;
using Modbus.Garlavia.AS950.Enumerations;
namespace Modbus.Garlavia.AS950.ProgramSettings
{
    /// <summary>
    /// AV9000 settings
    /// This class encapsulates all the data needed to configure an AV9000 in AS950 log programs.
    /// This class is used to create an instance of IAv9000Settings.
    /// An instance of this class is part of an IChannel instance.
    /// </summary>
    public class Av9000Settings : IAv9000Settings
    {
        /// <summary>
        /// Backing fields for the public properties. Some are held in a different form than they
        /// are stored: the site multiplier is saved as hundredths, the thresholding margins as
        /// tenths, and the level average count as one less than its value.
        /// </summary>
        float                         _lowLevelCutout;
        bool                          _isLowLevelCutoutEnabled;
        bool                          _isVelocityMedianFilterEnabled;
        bool                          _isVelocityAverageFilterEnabled;
        bool                          _isLevelMedianFilterEnabled;
        bool                          _isLevelAverageFilterEnabled;
        /// <summary>
        /// _applicationPreset has no slot in the version 1 block, so only its setter or Clear
        /// changes it, and a load leaves it at the Clear default.
        /// </summary>
        Av9000ApplicationPresetType   _applicationPreset;
        float                         _siteMultiplier;
        float                         _sedimentHeight;
        float                         _substituteVelocity;
        float                         _sensorOffset;
        float                         _levelCalibration;
        bool                          _isVelocityCheckingEnabled;
        bool                          _isIsolatedBinRejectEnabled;
        bool                          _isAutoSmoothingEnabled;
        bool                          _isWideCarrierNotchEnabled;
        bool                          _isLowFrequencyRejectEnabled;
        bool                          _isHighFrequencyRejectEnabled;
        bool                          _isAlternateWindowEnabled;
        bool                          _isSingleScaleReportingEnabled;
        /// <summary>
        /// These three enums are packed into the sensor option word as bit fields two, three and
        /// two bits wide, so their numeric values must fit those widths to survive a save and
        /// reload.
        /// </summary>
        Av9000ScaleSelectType         _scaleSelect;
        Av9000DiagnosticsModeType     _diagnosticsMode;
        Av9000QualityParameterType    _qualityParameter;
        bool                          _disableDrive;
        /// <summary>
        /// Packed into a two-bit field of the sensor option word, like the enums above.
        /// </summary>
        Av9000TargetSetsType          _targetSets;
        bool                          _isRepeatAutoRangeEnabled;
        bool                          _reversedSensor;
        bool                          _setNegativeVelocityToZero;
        bool                          _isManualGainEnabled;
        bool                          _isDspClockOutEnabled;
        bool                          _isDifferentialClockEnabled;
        /// <summary>
        /// Stored as a single raw byte with no scaling.
        /// </summary>
        byte                          _salinity;
        /// <summary>
        /// FFT average counts per scale, written as 16-bit values in the host byte order that
        /// BitConverter uses.
        /// </summary>
        ushort                        _fftAverageCountScale3;
        ushort                        _fftAverageCountScale4;
        ushort                        _fftAverageCountScale5;
        /// <summary>
        /// Thresholding margins are floats here but stored as 16-bit tenths, so 9.0 is written as
        /// 90 and read back as 9.0, while any finer fraction is lost.
        /// </summary>
        float                         _thresholdingMarginScale3;
        float                         _thresholdingMarginScale4;
        float                         _thresholdingMarginScale5;
        /// <summary>
        /// Signed value stored by reinterpreting its byte: -12 becomes 0xF4 on save and reads back
        /// as -12.
        /// </summary>
        sbyte                         _velocityHeadroom;
        MedianFilterSizeType          _velocityMedianFilter;
        MedianFilterSizeType          _levelMedianFilter;
        /// <summary>
        /// Stored in the image as one less than this value, so the byte range 0 to 255 maps to 1 to
        /// 256 averages.
        /// </summary>
        ushort                        _levelAverages;
        byte                          _repeatCount;
        ushort                        _delayTime;
        ushort                        _dopplerMinimumVelocity;
        ushort                        _dopplerMaximumVelocity;
        /// <summary>
        /// Rejects any channel source other than the two sensor ports with
        /// ArgumentOutOfRangeException before any field is set.
        /// </summary>
        public Av9000Settings(ChannelSourceType channelSource)
        {
            // Ensure that channel is valid for an AV9000
            if ((channelSource != ChannelSourceType.SensorPort1) &&
                (channelSource != ChannelSourceType.SensorPort2))
                throw new ArgumentOutOfRangeException("channelSource");

            // Initialise class members
            ChannelSource = channelSource;
            // Passes false so no change event is raised while the object is still being built; no
            // handler can be attached at this point anyway.
            Clear(false);
        }
        /// <summary>
        /// Data changed event
        /// It is triggered when data in the class is changed.
        /// </summary>
        internal event EventHandler<DataChangedEventArgs> OnDataChanged;
        /// <summary>
        /// Raise DataChanged event
        /// </summary>
        /// <param name="dataName"></param>
        protected virtual void DoDataChanged(string dataName)
        {
            // Handlers receive this instance as sender; an empty data name marks a bulk change
            // from Clear or a load rather than one property.
            if (OnDataChanged != null)
                OnDataChanged(this, new DataChangedEventArgs(dataName));
        }
        /// <summary>
        /// Clear (Reset) all the data in the class and raise DataChanged event.
        /// When the class is created the data is reset, and this function need not be called.
        /// </summary>
        public void Clear()
        {
            // Public reset: restores every default and raises a single change event with an empty
            // name instead of one event per field.
            Clear(true);
        }
        /// <summary>
        /// Internal function to clear All data in the class.
        /// </summary>
        void Clear(bool callDataChangedEvent)
        {
            // These defaults are also what a load starts from, so any field the image layout does
            // not carry keeps the value set here. Numbers are in property units, not stored units:
            // _levelAverages 16 is saved as 15 and a margin of 9.0 as 90. ChannelSource is not
            // touched, so a reset never changes the port.
            _lowLevelCutout = (float)0.8;
            _isLowLevelCutoutEnabled = true;
            _isVelocityMedianFilterEnabled = false;
            _isVelocityAverageFilterEnabled = false;
            _isLevelMedianFilterEnabled = false;
            _isLevelAverageFilterEnabled = false;
            _applicationPreset = Av9000ApplicationPresetType.WasteWater;
            _siteMultiplier = (float)1;
            _sedimentHeight = (float)0;
            _substituteVelocity = (float)0;
            _sensorOffset = (float)0;
            _levelCalibration = (float)0;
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
            _salinity = 2;
            _fftAverageCountScale3 = 100;
            _fftAverageCountScale4 = 20;
            _fftAverageCountScale5 = 4;
            _thresholdingMarginScale3 = (float)9.0;
            _thresholdingMarginScale4 = (float)9.0;
            _thresholdingMarginScale5 = (float)9.0;
            _velocityHeadroom = 12;
            _velocityMedianFilter = MedianFilterSizeType.None;
            _levelMedianFilter = MedianFilterSizeType.None;
            _levelAverages = 16;
            _repeatCount = 6;
            _delayTime = 2500;
            _dopplerMinimumVelocity = 0;
            _dopplerMaximumVelocity = 13334;
            // Only the public Clear raises the event; the constructor and LoadFromBytes pass
            // false, and LoadFromBytes raises its own event once decoding has finished.
            if (callDataChangedEvent) DoDataChanged("");
        }
        /// <summary>
        /// Retrieve AV9000 settings from a program image
        /// </summary>
        /// <param name="data">Array containing program image</param>
        /// <param name="dataPos">Position in array of AV9000 settings</param>
        /// <param name="programTemplateVersion">Version of program template</param>
        internal void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            // Clear data in class
			Clear(false);

            // Load in data
            switch (programTemplateVersion)
            {
                // Template versions 1, 2 and 3 share one layout for this block, so all three use
                // the version 1 decoder.
                case 1:
                case 2:
                case 3:
                    LoadFromBytesVersion1(data, dataPos);
                    break;

                // Clear(false) has already run by this point, so an unknown version leaves the
                // object holding defaults with no change event raised. A size failure inside the
                // decoder ends the same way.
                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
            // Raised once after every field has been decoded, so listeners never see a half-loaded
            // state.
            DoDataChanged("");
        }
        /// <summary>
        /// Save AV9000 settings to a program image
        /// </summary>
        /// <param name="data">Array containing program image</param>
        /// <param name="dataPos">Position in array of AV9000 settings</param>
        /// <param name="programTemplateVersion">Version of program template</param>
        internal void SaveToBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            // Saving neither clears nor raises an event, and only the bytes of this block are
            // overwritten; the rest of the image is left as it was.
            switch (programTemplateVersion)
            {
                case 1:
                case 2:
                case 3:
                    SaveToBytesVersion1(data, dataPos);
                    break;

                // An unknown version throws before any byte is written, so the image is left
                // unchanged.
                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
        }
        /// <summary>
        /// Populate user option data from a byte
        /// The byte should be part of a 'user option' structure - UInt8 in bitmapped fields
        /// </summary>
        /// <param name="flags">User Option byte</param>
        void UserOptionFlagsToProperties(byte flags)
        {
            // User option bit map: bit 0 low level cutout, bits 3 to 6 the velocity median,
            // velocity average, level median and level average filters. Bits 1, 2 and 7 are not
            // read here.
            _isLowLevelCutoutEnabled = ((flags & 0x01) != 0);
            _isVelocityMedianFilterEnabled = ((flags >> 3 & 0x01) != 0);
            _isVelocityAverageFilterEnabled = ((flags >> 4 & 0x01) != 0);
            _isLevelMedianFilterEnabled = ((flags >> 5 & 0x01) != 0);
            _isLevelAverageFilterEnabled = ((flags >> 6 & 0x01) != 0);
        }
        /// <summary>
        /// Get User Option byte from user option data
        /// The result is to be used as part of a 'user option' structure - UInt8 in bitmapped fields
        /// </summary>
        /// <returns>User Option byte</returns>
        byte UserOptionFlagsFromProperties()
        {
          // Rebuilds the byte with the same bit positions as the reader above, so bits 1, 2 and 7
          // are always written as zero. With Clear defaults only the low level cutout is on,
          // giving 0x01.
          return (byte)((_isLowLevelCutoutEnabled ? 0x01 : 0) |
                        (_isVelocityMedianFilterEnabled ? 1 << 3 : 0) |
                        (_isVelocityAverageFilterEnabled ? 1 << 4 : 0) |
                        (_isLevelMedianFilterEnabled ? 1 << 5 : 0) |
                        (_isLevelAverageFilterEnabled ? 1 << 6 : 0));
        }

        /// <summary>
        /// Populate sensor option data from an unsigned integer
        /// The integer should be part of a 'sensor option' structure - UInt32 with a linear index order of bits as viewed using the Universal Graph Controller
        /// </summary>
        /// <param name="flags">Sensor option unsigned integer</param>
        void SensorOptionFlagsToProperties(UInt32 flags)
        {
            // Sensor option word layout: bits 0 to 7 and bits 15 and 18 to 23 are single flags,
            // bits 8 to 9 scale select, bits 10 to 12 diagnostics mode, bits 13 to 14 quality
            // parameter and bits 16 to 17 target sets. Bits 24 to 31 are not read.
            _isVelocityCheckingEnabled = ((flags & 0x00000001) != 0);
            _isIsolatedBinRejectEnabled = ((flags >> 1 & 0x01) != 0);
            _isAutoSmoothingEnabled = ((flags >> 2 & 0x01) != 0);
            _isWideCarrierNotchEnabled = ((flags >> 3 & 0x01) != 0);
            _isLowFrequencyRejectEnabled = ((flags >> 4 & 0x01) != 0);
            _isHighFrequencyRejectEnabled = ((flags >> 5 & 0x01) != 0);
            _isAlternateWindowEnabled = ((flags >> 6 & 0x01) != 0);
            _isSingleScaleReportingEnabled = ((flags >> 7 & 0x01) != 0);
            // Each field is masked to its width and cast straight to the enum, so a stored value
            // with no named member still loads as that raw number.
            _scaleSelect = (Av9000ScaleSelectType)(flags >> 8 & 0x03);
            _diagnosticsMode = (Av9000DiagnosticsModeType)(flags >> 10 & 0x07);
            _qualityParameter = (Av9000QualityParameterType)(flags >> 13 & 0x03);
            _disableDrive = ((flags >> 15 & 0x01) != 0);
            _targetSets = (Av9000TargetSetsType)(flags >> 16 & 0x03);
            _isRepeatAutoRangeEnabled = ((flags >> 18 & 0x01) != 0);
            _reversedSensor = ((flags >> 19 & 0x01) != 0);
            _setNegativeVelocityToZero = ((flags >> 20 & 0x01) != 0);
            _isManualGainEnabled = ((flags >> 21 & 0x01) != 0);
            _isDspClockOutEnabled = ((flags >> 22 & 0x01) != 0);
            _isDifferentialClockEnabled = ((flags >> 23 & 0x01) != 0);
        }

        /// <summary>
        /// Get Sensor Option unsigned integer from sensor option data
        /// The result is to be used as part of a 'sensor option' structure - UInt32 with a linear index order of bits as viewed using the Universal Graph Controller
        /// </summary>
        /// <returns>Sensor Option unsigned integer</returns>
        UInt32 SensorOptionFlagsFromProperties()
        {
            // Enum fields are cast and shifted without a mask, so a value wider than its field
            // spills into the next one: a scale select of 4 shifted by 8 gives 0x400, which is bit
            // 10 and lands in the diagnostics mode field. Bits 24 to 31 are always zero.
            return (UInt32)((_isVelocityCheckingEnabled ? 0x00000001 : 0) |
                        (_isIsolatedBinRejectEnabled ? 1 << 1 : 0) |
                        (_isAutoSmoothingEnabled ? 1 << 2 : 0) |
                        (_isWideCarrierNotchEnabled ? 1 << 3 : 0) |
                        (_isLowFrequencyRejectEnabled ? 1 << 4 : 0) |
                        (_isHighFrequencyRejectEnabled ? 1 << 5 : 0) |
                        (_isAlternateWindowEnabled ? 1 << 6 : 0) |
                        (_isSingleScaleReportingEnabled ? 1 << 7 : 0) |
                        ((byte)_scaleSelect << 8) |
                        ((byte)_diagnosticsMode << 10) |
                        ((byte)_qualityParameter << 13) |
                        (_disableDrive ? 1 << 15 : 0) |
                        ((byte)_targetSets << 16) |
                        (_isRepeatAutoRangeEnabled ? 1 << 18 : 0) |
                        (_reversedSensor ? 1 << 19 : 0) |
                        (_setNegativeVelocityToZero ? 1 << 20 : 0) |
                        (_isManualGainEnabled ? 1 << 21 : 0) |
                        (_isDspClockOutEnabled ? 1 << 22 : 0) |
                        (_isDifferentialClockEnabled ? 1 << 23 : 0));
        }

        /// <summary>
        /// Retrieve AV9000 settings from program image version 1
        /// </summary>
        /// <param name="data">Array containing program image</param>
        /// <param name="dataPos">Position in array of AV9000 settings</param>
        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            // Check size of image
            if (data.Length < 2505)
                throw new ArgumentException("Size incorrect.", "data");

            // Load data
            _lowLevelCutout                               = BitConverter.ToSingle(data, 0 + dataPos);
            // Offset 4 holds the one-byte user option field, decoded into the five filter and
            // cutout flags.
            UserOptionFlagsToProperties(data[4 + dataPos]); 
            // The site multiplier is stored as a 16-bit count of hundredths: a stored 100 gives
            // 1.0 and 150 gives 1.5.
            _siteMultiplier                                = (float)BitConverter.ToInt16(data, 5 + dataPos) / 100;
            _sedimentHeight                                = BitConverter.ToSingle(data, 7 + dataPos);
            _substituteVelocity                            = BitConverter.ToSingle(data, 11 + dataPos);
            _sensorOffset                                  = BitConverter.ToSingle(data, 15 + dataPos);
            _levelCalibration                              = BitConverter.ToSingle(data, 19 + dataPos);
            // Offsets 23 to 26 hold the 32-bit sensor option word, decoded into flags and enums.
            SensorOptionFlagsToProperties(BitConverter.ToUInt32(data, 23 + dataPos));
            _salinity                                      = data[27 + dataPos];
            _fftAverageCountScale3                         = BitConverter.ToUInt16(data, 28 + dataPos);
            _fftAverageCountScale4                         = BitConverter.ToUInt16(data, 30 + dataPos);
            _fftAverageCountScale5                         = BitConverter.ToUInt16(data, 32 + dataPos);
            // Margins are stored in tenths and divided by 10 on load, so a stored 90 gives 9.0.
            _thresholdingMarginScale3                      = (float)BitConverter.ToUInt16(data, 34 + dataPos) / 10;
            _thresholdingMarginScale4                      = (float)BitConverter.ToUInt16(data, 36 + dataPos) / 10;
            _thresholdingMarginScale5                      = (float)BitConverter.ToUInt16(data, 38 + dataPos) / 10;
            // The raw byte is reinterpreted as signed, so 0xF4 loads as -12.
            _velocityHeadroom                              = (sbyte)data[40 + dataPos];
            // The level filter size comes before the velocity filter size in the image, the
            // reverse of their declaration order; the save path keeps the same order.
            _levelMedianFilter                             = (MedianFilterSizeType)data[41 + dataPos];
            _velocityMedianFilter                          = (MedianFilterSizeType)data[42 + dataPos];
            // Adds one to the stored byte: a stored 15 gives 16 averages and 255 gives 256, which
            // is why the field is a ushort.
            _levelAverages                                 = (ushort)(data[43 + dataPos] + 1);
            _repeatCount                                   = data[44 + dataPos];
            // Delay time and both Doppler limits are raw 16-bit values with no scaling.
            _delayTime                                     = BitConverter.ToUInt16(data, 45 + dataPos);
            _dopplerMinimumVelocity                        = BitConverter.ToUInt16(data, 47 + dataPos);
            _dopplerMaximumVelocity                        = BitConverter.ToUInt16(data, 49 + dataPos);
        }

        /// <summary>
        /// Save AV9000 settings to program image version 1
        /// </summary>
        /// <param name="data">Array containing program image</param>
        /// <param name="dataPos">Position in array of AV9000 settings</param>
        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            // Check size of image
            if (data.Length < 2505)
                throw new ArgumentException("Size incorrect.", "data");

            // Save data
            Array.Copy(BitConverter.GetBytes(_lowLevelCutout), 0, data, 0 + dataPos, 4);
            // Packs the five user option flags back into the byte at offset 4.
            data[4 + dataPos] = UserOptionFlagsFromProperties();
            // Multiplied by 100 and cast, which truncates toward zero: 1.5 is written as 150,
            // while 1.234 is written as 123 and reloads as 1.23.
            Array.Copy(BitConverter.GetBytes((UInt16)(_siteMultiplier * 100)), 0, data, 5 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_sedimentHeight), 0, data, 7 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_substituteVelocity), 0, data, 11 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_sensorOffset), 0, data, 15 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_levelCalibration), 0, data, 19 + dataPos, 4);
            // Rebuilds the sensor option word from its flags and enums and writes all four bytes
            // at offset 23.
            Array.Copy(BitConverter.GetBytes(SensorOptionFlagsFromProperties()), 0, data, 23 + dataPos, 4);
            data[27 + dataPos] = _salinity;
            Array.Copy(BitConverter.GetBytes(_fftAverageCountScale3), 0, data, 28 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_fftAverageCountScale4), 0, data, 30 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_fftAverageCountScale5), 0, data, 32 + dataPos, 2);
            // Margins are scaled to tenths and truncated by the cast, so 9.0 is written as 90.
            Array.Copy(BitConverter.GetBytes((UInt16)(_thresholdingMarginScale3 * 10)), 0, data, 34 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((UInt16)(_thresholdingMarginScale4 * 10)), 0, data, 36 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((UInt16)(_thresholdingMarginScale5 * 10)), 0, data, 38 + dataPos, 2);
            // Writes the signed headroom's bit pattern, so -12 is stored as 0xF4.
            data[40 + dataPos] = (byte)_velocityHeadroom;
            data[41 + dataPos] = (byte)_levelMedianFilter;
            data[42 + dataPos] = (byte)_velocityMedianFilter;
            // Stores one less than the count: 16 is written as 15. A count of 0 would wrap to 255
            // in the default unchecked context and reload as 256.
            data[43 + dataPos] = (byte)(_levelAverages - 1);
            data[44 + dataPos] = _repeatCount;
            Array.Copy(BitConverter.GetBytes(_delayTime), 0, data, 45 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_dopplerMinimumVelocity), 0, data, 47 + dataPos, 2);
            // The last field ends at offset 50, so the version 1 block spans 51 bytes starting at
            // dataPos.
            Array.Copy(BitConverter.GetBytes(_dopplerMaximumVelocity), 0, data, 49 + dataPos, 2);
        }

        //==========================================================================
        // Public properties
        //==========================================================================
        public ChannelSourceType ChannelSource
        {
            // Set only by the constructor; Clear and loads leave it alone, so an instance stays
            // tied to one sensor port.
            get;
            private set;
        }
        /// <summary>
        /// Like every setter below, this stores the value without range checks and raises
        /// OnDataChanged with the property name, even when the new value equals the old one.
        /// </summary>
        public float LowLevelCutout
        {
            get { return _lowLevelCutout; }
            set 
            {
                _lowLevelCutout = value;
                DoDataChanged("LowLevelCutout");
            }
        }
        public bool IsLowLevelCutoutEnabled
        {
            get { return _isLowLevelCutoutEnabled; }
            set
            {
                _isLowLevelCutoutEnabled = value;
                DoDataChanged("IsLowLevelCutoutEnabled");
            }
        }
        public bool IsVelocityMedianFilterEnabled
        {
            get { return _isVelocityMedianFilterEnabled; }
            set
            {
                _isVelocityMedianFilterEnabled = value;
                DoDataChanged("IsVelocityMedianFilterEnabled");
            }
        }
        public bool IsVelocityAverageFilterEnabled
        {
            get { return _isVelocityAverageFilterEnabled; }
            set
            {
                _isVelocityAverageFilterEnabled = value;
                DoDataChanged("IsVelocityAverageFilterEnabled");
            }
        }
        public bool IsLevelMedianFilterEnabled
        {
            get { return _isLevelMedianFilterEnabled; }
            set
            {
                _isLevelMedianFilterEnabled = value;
                DoDataChanged("IsLevelMedianFilterEnabled");
            }
        }
        public bool IsLevelAverageFilterEnabled
        {
            get { return _isLevelAverageFilterEnabled; }
            set
            {
                _isLevelAverageFilterEnabled = value;
                DoDataChanged("IsLevelAverageFilterEnabled");
            }
        }
        public Av9000ApplicationPresetType ApplicationPreset
        {
            get { return _applicationPreset; }
            set
            {
                _applicationPreset = value;
                DoDataChanged("ApplicationPreset");
            }
        }
        /// <summary>
        /// Saved as hundredths, so precision beyond two decimal places does not survive a save and
        /// reload.
        /// </summary>
        public float SiteMultiplier
        {
            get { return _siteMultiplier; }
            set
            {
                _siteMultiplier = value;
                DoDataChanged("SiteMultiplier");
            }
        }
        public float SedimentHeight
        {
            get { return _sedimentHeight; }
            set
            {
                _sedimentHeight = value;
                DoDataChanged("SedimentHeight");
            }
        }
        public float SubstituteVelocity
        {
            get { return _substituteVelocity; }
            set
            {
                _substituteVelocity = value;
                DoDataChanged("SubstituteVelocity");
            }
        }
        public float SensorOffset
        {
            get { return _sensorOffset; }
            set
            {
                _sensorOffset = value;
                DoDataChanged("SensorOffset");
            }
        }
        public float LevelCalibration
        {
            get { return _levelCalibration; }
            set
            {
                _levelCalibration = value;
                DoDataChanged("LevelCalibration");
            }
        }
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
        /// The event name matches this property name, not the backing field name.
        /// </summary>
        public bool IsIsoBinRejectEnabled
        {
            get { return _isIsolatedBinRejectEnabled; }
            set
            {
                _isIsolatedBinRejectEnabled = value;
                DoDataChanged("IsIsoBinRejectEnabled");
            }
        }
        public bool IsAutoSmoothingEnabled
        {
            get { return _isAutoSmoothingEnabled; }
            set
            {
                _isAutoSmoothingEnabled = value;
                DoDataChanged("IsAutoSmoothingEnabled");
            }
        }
        public bool IsWideCarrierNotchEnabled
        {
            get { return _isWideCarrierNotchEnabled; }
            set
            {
                _isWideCarrierNotchEnabled = value;
                DoDataChanged("IsWideCarrierNotchEnabled");
            }
        }
        public bool IsLowFrequencyRejectEnabled
        {
            get { return _isLowFrequencyRejectEnabled; }
            set
            {
                _isLowFrequencyRejectEnabled = value;
                DoDataChanged("IsLowFrequencyRejectEnabled");
            }
        }
        public bool IsHighFrequencyRejectEnabled
        {
            get { return _isHighFrequencyRejectEnabled; }
            set
            {
                _isHighFrequencyRejectEnabled = value;
                DoDataChanged("IsHighFrequencyRejectEnabled");
            }
        }
        public bool IsAlternateWindowEnabled
        {
            get { return _isAlternateWindowEnabled; }
            set
            {
                _isAlternateWindowEnabled = value;
                DoDataChanged("IsAlternateWindowEnabled");
            }
        }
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
        /// Saved in a two-bit field, so only values 0 to 3 round-trip.
        /// </summary>
        public Av9000ScaleSelectType ScaleSelect
        {
            get { return _scaleSelect; }
            set
            {
                _scaleSelect = value;
                DoDataChanged("ScaleSelect");
            }
        }
        /// <summary>
        /// Saved in a three-bit field, so only values 0 to 7 round-trip.
        /// </summary>
        public Av9000DiagnosticsModeType DiagnosticsMode
        {
            get { return _diagnosticsMode; }
            set
            {
                _diagnosticsMode = value;
                DoDataChanged("DiagnosticsMode");
            }
        }
        /// <summary>
        /// Saved in a two-bit field, so only values 0 to 3 round-trip.
        /// </summary>
        public Av9000QualityParameterType QualityParameter
        {
            get { return _qualityParameter; }
            set
            {
                _qualityParameter = value;
                DoDataChanged("QualityParameter");
            }
        }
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
        /// Saved in a two-bit field, so only values 0 to 3 round-trip.
        /// </summary>
        public Av9000TargetSetsType TargetSets
        {
            get { return _targetSets; }
            set
            {
                _targetSets = value;
                DoDataChanged("TargetSets");
            }
        }
        public bool IsRepeatAutoRangeEnabled
        {
            get { return _isRepeatAutoRangeEnabled; }
            set
            {
                _isRepeatAutoRangeEnabled = value;
                DoDataChanged("IsRepeatAutoRangeEnabled");
            }
        }
        public bool ReversedSensor
        {
            get { return _reversedSensor; }
            set
            {
                _reversedSensor = value;
                DoDataChanged("ReversedSensor");
            }
        }
        public bool SetNegativeVelocityToZero
        {
            get { return _setNegativeVelocityToZero; }
            set
            {
                _setNegativeVelocityToZero = value;
                DoDataChanged("SetNegativeVelocityToZero");
            }
        }
        public bool IsManualGainEnabled
        {
            get { return _isManualGainEnabled; }
            set
            {
                _isManualGainEnabled = value;
                DoDataChanged("IsManualGainEnabled");
            }
        }
        public bool IsDspClockOutEnabled
        {
            get { return _isDspClockOutEnabled; }
            set
            {
                _isDspClockOutEnabled = value;
                DoDataChanged("IsDspClockOutEnabled");
            }
        }
        public bool IsDifferentialClockEnabled
        {
            get { return _isDifferentialClockEnabled; }
            set
            {
                _isDifferentialClockEnabled = value;
                DoDataChanged("IsDifferentialClockEnabled");
            }
        }
        public byte Salinity
        {
            get { return _salinity; }
            set
            {
                _salinity = value;
                DoDataChanged("Salinity");
            }
        }
        public ushort FftAverageCountScale3
        {
            get { return _fftAverageCountScale3; }
            set
            {
                _fftAverageCountScale3 = value;
                DoDataChanged("FftAverageCountScale3");
            }
        }
        public ushort FftAverageCountScale4
        {
            get { return _fftAverageCountScale4; }
            set
            {
                _fftAverageCountScale4 = value;
                DoDataChanged("FftAverageCountScale4");
            }
        }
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
        /// Saved as tenths, like the other two margins, so only one decimal place survives a save
        /// and reload.
        /// </summary>
        public float ThresholdingMarginScale3
        {
            get { return _thresholdingMarginScale3; }
            set
            {
                _thresholdingMarginScale3 = value;
                DoDataChanged("ThresholdingMarginScale3");
            }
        }
        public float ThresholdingMarginScale4
        {
            get { return _thresholdingMarginScale4; }
            set
            {
                _thresholdingMarginScale4 = value;
                DoDataChanged("ThresholdingMarginScale4");
            }
        }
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
        /// Stored as the byte pattern of this signed value.
        /// </summary>
        public sbyte VelocityHeadroom
        {
            get { return _velocityHeadroom; }
            set
            {
                _velocityHeadroom = value;
                DoDataChanged("VelocityHeadroom");
            }
        }
        public MedianFilterSizeType VelocityMedianFilter
        {
            get { return _velocityMedianFilter; }
            set
            {
                _velocityMedianFilter = value;
                DoDataChanged("VelocityMedianFilter");
            }
        }
        public MedianFilterSizeType LevelMedianFilter
        {
            get { return _levelMedianFilter; }
            set
            {
                _levelMedianFilter = value;
                DoDataChanged("LevelMedianFilter");
            }
        }
        /// <summary>
        /// Only 1 to 256 round-trip through the stored byte, which holds the count minus one.
        /// </summary>
        public ushort LevelAverages
        {
            get { return _levelAverages; }
            set
            {
                _levelAverages = value;
                DoDataChanged("LevelAverages");
            }
        }
        public byte RepeatCount
        {
            get { return _repeatCount; }
            set
            {
                _repeatCount = value;
                DoDataChanged("RepeatCount");
            }
        }
        public ushort DelayTime
        {
            get { return _delayTime; }
            set
            {
                _delayTime = value;
                DoDataChanged("DelayTime");
            }
        }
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
        /// Written as a raw 16-bit value with no scaling, as is the minimum velocity.
        /// </summary>
        public ushort DopplerMaximumVelocity
        {
            get { return _dopplerMaximumVelocity; }
            set
            {
                _dopplerMaximumVelocity = value;
                DoDataChanged("DopplerMaximumVelocity");
            }
        }
    }
}
