using System;
using System.Collections.Generic;
using System.IO;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    /// <summary>
    ///     A representation of an AS950's Program Settings file. The file is a binary
    ///     file that holds the configuration of the instrument. You can load this
    ///     object with the contents of a Program Settings file, or you can clear it
    ///     back to the defaults.
    ///     The Program Settings file format has gone through three versions. In
    ///     addition to the original layout, later versions expand some substructures.
    ///     The file is mostly tightly packed with no omissions. To support debugging of
    ///     the file as well as forward compatibility, the file has a number that
    ///     represents the manufacturer (Garlavia is 0) and a number that represents the
    ///     instrument. Since data has been added to the original file
    ///     format, it's necessary to version it. Finally, the original file contains
    ///     a CRC-16 just for the body. Since the instrument has a checksum for the
    ///     effective body size, it's necessary to also include a CRC-16 on the
    ///     complete header.
    ///     The class is not a singleton, so that it's
    ///     easy to stand up test scenarios where there are two of these objects back
    ///     to back for comparison purposes.
    /// </summary>
    public class ProgramSettings : IProgramSettings
    {
        /// <summary>
        ///     A file header consists of common data between different file versions. The common fields
        ///     including version are first followed by all the unique version data afterwards.
        ///     The ModbusChecksum is used for both the bodyCrc and headerCrc.
        /// </summary>
        public const int Version1HeaderSize = 1 + // uint8_t fileNumber
                                              2 + // uint16_t manufacturerID
                                              2 + // uint16_t instrumentID
                                              1 + // uint8_t version
                                              4 + // uint32_t bodySize
                                              2 + // uint16_t bodyCrc: ModbusChecksum((uint8_t *) this + PROGRAM_SETTINGS_HEADER_SIZE, PROGRAM_SETTINGS_BODY_SIZE)
                                              2; // uint16_t headerCrc: ModbusChecksum(this, PROGRAM_SETTINGS_HEADER_SIZE - sizeof(headerCrc))

        /// <summary>
        /// The V1 body size is the sum of the general setup units, the sensor,
        /// alarm, flow, sample program and analog structures, and the AC relay
        /// and auxiliary settings.
        /// </summary>
        public const int Version1BodySize = 26 + // uint8_t unitSystem, ..., uint8_t analogInputBUnit
                                            5 * 16 + // Log Channel Structure logChannelStruct[16]
                                            13 * 16 + // Channel Alarm Structure channelAlarmStruct[16]
                                            2 * 16 + // System Alarm Structure systemAlarmStruct[16]
                                            97 * 2 + // FloDar Structure floDarStruct[2]
                                            33 * 2 + // FloTote3 Structure floTote3Struct[2]
                                            51 * 2 + // Av9000 Structure av9000Struct[2]
                                            29 * 2 + // Us9000 Structure us9000Struct[2]
                                            2 * 2 + // Ph Sensor Structure pHSensorStruct[2]
                                            264 * 2 + // Flow Structure flowStruct[2]
                                            13 + // uint8_t sampleProgramTemplate, ..., uint8_t intakeTubeSize
                                            531 * 2 + // SampleProgram Structure sampleProgramStruct[2]
                                            15 * 2 + //  Analog Input Structure analogInputStruct[2]
                                            24 * 3 + // Analog Output Structure analogOutputStruct[3]
                                            1 + // uint8_t acRelays
                                            4 + // Single Data auxLowProcessValue
                                            4 + // Single Data auxHighProcessValue
                                            1 + // uint8_t auxFlowInputUnitType
                                            2 + // uint16_t auxLowCalibrationADCCounts
                                            2 + // uint16_t auxHighCalibrationADCCounts
                                            2; // uint16_t auxReserved[1]
        
        /// <summary>
        /// The V2 header size remains the same as the V1 header size.
        /// </summary>
        public const int Version2HeaderSize = Version1HeaderSize;
        
        /// <summary>
        /// The V2 body size accounts for the one additional byte
        /// in each of the two sample program structures.
        /// </summary>
        public const int Version2BodySize = Version1BodySize + 2;
        
        /// <summary>
        /// The V3 file header and body sizes remain the same as the V2 file format.
        /// </summary>
        public const int Version3HeaderSize = Version2HeaderSize;
        public const int Version3BodySize = Version2BodySize;

        /// <summary>
        ///     version is used to cache this value between the time it's set
        ///     and we actually calculate the up-to-date value.
        /// </summary>
        private byte _version;

        /// <summary>
        ///     The CRC only gets calculated once per version at a time. If the values change for any
        ///     of the members, _bodyCrc gets set to null. The BodyCrc property is a calculated value and it
        ///     will set the value back to something if it's null.
        /// </summary>
        private ushort? _bodyCrc;

        private ushort? _headerCrc;

        #region General Setup
        private UnitSystemType _unitSystem;
        private UnitType _powerSupplyUnit;
        private UnitType _rainUnit;
        private UnitType _cabinetTemperatureUnit;
        private UnitType _flowUnit;
        private UnitType _levelUnit;
        private UnitType _velocityUnit;
        private UnitType _temperatureUnit;
        private UnitType _surfaceVelocityUnit;
        private UnitType _distanceUnit;
        private UnitType _minDistanceUnit;
        private UnitType _maxDistanceUnit;
        private UnitType _distanceCountsUnit;
        private UnitType _surchargeLevelUnit;
        private UnitType _pmrUnit;
        private UnitType _nosUnit;
        private UnitType _conductivityUnit;
        private UnitType _surchargeVelocityUnit;
        private UnitType _gainUnit;
        private UnitType _measurementFlagUnit;
        private UnitType _rawLevelUnit;
        private UnitType _pHUnit;
        private UnitType _bestScaleUnit;
        private UnitType _binsUnit;
        private UnitType _analogInputAUnit;
        private UnitType _analogInputBUnit;
        #endregion
        #region Logging Channels
        private readonly List<ILogChannel> _logChannels;
        #endregion
        #region Channel Alarms
        private readonly List<IChannelAlarm> _channelAlarms;
        #endregion

        #region System Alarm
        private readonly List<ISystemAlarm> _systemAlarms;
        #endregion

        #region FloDar Settings
        private readonly List<IFloDarSettings> _floDarSettings;
        #endregion
        #region FloTote 3 Settings
        private readonly List<IFloTote3Settings> _floTote3Settings;
        #endregion
        #region AV9000 Settings
        private readonly List<IAv9000Settings> _av9000Settings;
        #endregion
        #region US9000 Settings
        private readonly List<IUs9000Settings> _us9000Settings;
        #endregion
        #region PH Sensor Settings
        private readonly List<IpHSensorSettings> _pHSensorSettings;
        #endregion
        #region Flow Settings
        private readonly List<IFlowSettings> _flowSettings;
        #endregion
        #region Sample Program Settings
        private SampleProgramTemplateType _sampleProgramTemplate;
        private BottleQuantityType _totalBottleQuantity;
        private float _totalBottleVolume;
        private UnitType _bottleVolumeUnit;
        private float _intakeTubeLength;
        private UnitType _intakeTubeLengthUnit;
        private IntakeTubeSizeType _intakeTubeSize;
        private readonly List<ISampleProgramSettings> _sampleProgramSettings;
        #endregion
        #region Analog Input (mA Input) Settings
        private readonly List<IAnalogInputSettings> _analogInputSettings;
        #endregion
        #region Analog Output Settings
        private readonly List<IAnalogOutputSettings> _analogOutputSettings;
        #endregion
        #region AC Relay Settings and 5V5 Auxiliary Settings
        private bool _isAcRelay1Enabled;
        private bool _isAcRelay2Enabled;
        private bool _isAcRelay3Enabled;
        private bool _isAcRelay4Enabled;
        private float _auxLowProcessValue;
        private float _auxHighProcessValue;
        private UnitType _auxAnalogFlowInputUnit;
        private ushort _auxLowCalibrationAdcCounts;
        private ushort _auxHighCalibrationAdcCounts;
        #endregion

        /// <summary>
        /// Tracks the state of child data changed
        /// events so that the event is only invoked
        /// when child events are subscribed
        /// via <see cref="OnChildDataChanged"/>.
        /// </summary>
        private bool _handleChildDataChangedEvents = true;

        /// <summary>
        /// Initializes the Program Settings collections and subscribes
        /// to the data changed events of all child settings.
        /// The instance is cleared via <see cref="Clear()"/>.
        /// </summary>
        public ProgramSettings()
        {
            #region Initialize Log Channels
            _logChannels = new List<ILogChannel>();
            for (var i = 0; i < 16; i++)
            {
                var channel = new LogChannel();
                channel.OnDataChanged += OnChildDataChanged;
                _logChannels.Add(channel);
            }
            #endregion
            #region Initialize Channel Alarms
            _channelAlarms = new List<IChannelAlarm>();
            for (var i = 0; i < 16; i++)
            {
                var channel = new ChannelAlarm();
                channel.OnDataChanged += OnChildDataChanged;
                _channelAlarms.Add(channel);
            }
            #endregion
            #region Initialize System Alarms
            _systemAlarms = new List<ISystemAlarm>();
            for (var i = 0; i < 16; i++)
            {
                var channel = new SystemAlarm();
                channel.OnDataChanged += OnChildDataChanged;
                _systemAlarms.Add(channel);
            }
            #endregion

            #region Initialize FloDar Settings
            _floDarSettings = new List<IFloDarSettings>();
            // The loop runs while the enum's numeric value is at most 2. The save and load loops
            // index entries 0 and 1, so this must yield at least two items.
            for (var source = ChannelSourceType.SensorPort1;
                 ( byte )source <= 2; source++)
            {
                var channel = new FloDarSettings(source);
                channel.OnDataChanged += OnChildDataChanged;
                _floDarSettings.Add(channel);
            }
            #endregion
            #region Initialize FloTote3 Settings
            _floTote3Settings = new List<IFloTote3Settings>();
            for (var source = ChannelSourceType.SensorPort1;
                 ( byte )source <= 2; source++)
            {
                var channel = new FloTote3Settings(source);
                channel.OnDataChanged += OnChildDataChanged;
                _floTote3Settings.Add(channel);
            }
            #endregion
            #region Initialize AV9000 Settings
            _av9000Settings = new List<IAv9000Settings>();
            for (var source = ChannelSourceType.SensorPort1;
                 ( byte )source <= 2; source++)
            {
                var channel = new Av9000Settings(source);
                channel.OnDataChanged += OnChildDataChanged;
                _av9000Settings.Add(channel);
            }
            #endregion
            #region Initialize US9000 Settings
            _us9000Settings = new List<IUs9000Settings>();
            for (var source = ChannelSourceType.SensorPort1;
                 ( byte )source <= 2; source++)
            {
                var channel = new Us9000Settings(source);
                channel.OnDataChanged += OnChildDataChanged;
                _us9000Settings.Add(channel);
            }
            #endregion
            #region Initialize pH Sensor Settings
            _pHSensorSettings = new List<IpHSensorSettings>();
            for (var source = ChannelSourceType.SensorPort1;
                 ( byte )source <= 2; source++)
            {
                var channel = new pHSensorSettings(source);
                channel.OnDataChanged += OnChildDataChanged;
                _pHSensorSettings.Add(channel);
            }
            #endregion
            #region Initialize Flow Settings
            _flowSettings = new List<IFlowSettings>();
            for (var source = ChannelSourceType.SensorPort1;
                 ( byte )source <= 2; source++)
            {
                var channel = new FlowSettings(source);
                channel.OnDataChanged += OnChildDataChanged;
                _flowSettings.Add(channel);
            }
            #endregion
            #region Initialize Sample Program Settings
            _sampleProgramSettings = new List<ISampleProgramSettings>();
            // Programs are numbered 0 and 1, matching the two 531/532-byte slots in the file.
            for (byte program = 0; program <= 1; program++)
            {
                var ps = new SampleProgramSettings(program);
                ps.OnDataChanged += OnChildDataChanged;
                _sampleProgramSettings.Add(ps);
            }
            #endregion
            #region Initialize Analog Input (mA Input) Settings
            _analogInputSettings = new List<IAnalogInputSettings>();
            for (byte input = 0; input <= 1; input++)
            {
                var ais = new AnalogInputSettings(input);
                ais.OnDataChanged += OnChildDataChanged;
                _analogInputSettings.Add(ais);
            }
            #endregion
            #region Initialize Analog Output (mA Output) Settings
            _analogOutputSettings = new List<IAnalogOutputSettings>();
            // There are three outputs, numbered 0..2, matching the 3*24-byte block.
            for (byte output = 0; output <= 2; output++)
            {
                var aos = new AnalogOutputSettings(output);
                aos.OnDataChanged += OnChildDataChanged;
                _analogOutputSettings.Add(aos);
            }
            #endregion

            // Runs after every list exists, because Clear iterates all of them. Moving it earlier
            // would throw on a null list.
            Clear(false);
        }

        #region Header Properties
        /// <summary>
        /// This is the version used by the parameterless SaveToFile and SaveToStream, and the one
        /// Clear restores.
        /// </summary>
        public byte CurrentVersion => 3;

        public byte FileNumber { get; private set; }

        public ManufacturerIdType ManufacturerId { get; private set; }

        public InstrumentIdType InstrumentId { get; private set; }

        public byte Version
        {
            get => _version;
            // Setting Version only changes the format that the next BodyCrc recalculation saves
            // with. Values other than 1..3 make that save throw, and BodyCrc then returns 0.
            set
            {
                _version = value;
                _bodyCrc = null;
                DoDataChanged(nameof(Version));
            }
        }

        /// <summary>
        ///     The CRC is read-only property that gets calculated on-demand. This is
        ///     really the CRC of the body of file, not the header.
        /// </summary>
        public ushort BodyCrc
        {
            // The first read after any change runs a full save into a throwaway MemoryStream. That
            // save stores the CRCs as a side effect. If the save throws, for example for an
            // unsupported Version, the cached value is 0.
            get
            {
                if (!_bodyCrc.HasValue)
                {
                    // 0 is cached before FinalizeFile, so the getter returns a value even if the
                    // save fails partway.
                    _bodyCrc = 0x0000;
                    try
                    {
                        // FinalizeFile saves using Version. It therefore also refreshes _headerCrc
                        // and resets _version to the same number.
                        FinalizeFile();
                    }
                    catch
                    {
                        // A failed save leaves 0 cached. It stays cached until a setter, child
                        // change or Clear nulls it again.
                        _bodyCrc = 0x0000;
                    }
                }
                return _bodyCrc.Value;
            }
        }

        /// <summary>
        /// The header CRC is only recalculated while _headerCrc is null. Property setters null only
        /// _bodyCrc; Clear nulls both.
        /// </summary>
        public ushort HeaderCrc
        {
            get
            {
                // Each save path stores _headerCrc directly, so any BodyCrc recalculation also
                // refreshes this value.
                if (!_headerCrc.HasValue || !_bodyCrc.HasValue)
                {
                    _headerCrc = 0x0000;
                    try
                    {
                        FinalizeFile();
                    }
                    catch
                    {
                        _headerCrc = 0x0000;
                    }
                }
                return _headerCrc.Value;
            }
        }
        #endregion

        #region General Setup
        /// <summary>
        ///     If the unit system changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitSystemType UnitSystem
        {
            get => _unitSystem;
            set
            {
                _unitSystem = value;
                _bodyCrc = null;
                DoDataChanged(nameof(UnitSystem));
            }
        }

        /// <summary>
        ///     If the Power Supply Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType PowerSupplyUnit
        {
            get => _powerSupplyUnit;
            set
            {
                _powerSupplyUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(PowerSupplyUnit));
            }
        }

        /// <summary>
        ///     If the Rain Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType RainUnit
        {
            get => _rainUnit;
            set
            {
                _rainUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(RainUnit));
            }
        }

        /// <summary>
        ///     If the Cabinet Temperature Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType CabinetTemperatureUnit
        {
            get => _cabinetTemperatureUnit;
            set
            {
                _cabinetTemperatureUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(CabinetTemperatureUnit));
            }
        }

        /// <summary>
        ///     If the Flow Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType FlowUnit
        {
            get => _flowUnit;
            set
            {
                _flowUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(FlowUnit));
            }
        }

        /// <summary>
        ///     If the Level Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType LevelUnit
        {
            get => _levelUnit;
            set
            {
                _levelUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(LevelUnit));
            }
        }

        /// <summary>
        ///     If the Velocity Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType VelocityUnit
        {
            get => _velocityUnit;
            set
            {
                _velocityUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(VelocityUnit));
            }
        }

        /// <summary>
        ///     If the Temperature Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType TemperatureUnit
        {
            get => _temperatureUnit;
            set
            {
                _temperatureUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(TemperatureUnit));
            }
        }

        /// <summary>
        ///     If the Surface Velocity Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType SurfaceVelocityUnit
        {
            get => _surfaceVelocityUnit;
            set
            {
                _surfaceVelocityUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(SurfaceVelocityUnit));
            }
        }

        /// <summary>
        ///     If the Distance Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType DistanceUnit
        {
            get => _distanceUnit;
            set
            {
                _distanceUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(DistanceUnit));
            }
        }

        /// <summary>
        ///     If the Minimum Distance Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType MinimumDistanceUnit
        {
            get => _minDistanceUnit;
            set
            {
                _minDistanceUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(MinimumDistanceUnit));
            }
        }

        /// <summary>
        ///     If the Maximum Distance Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType MaximumDistanceUnit
        {
            get => _maxDistanceUnit;
            set
            {
                _maxDistanceUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(MaximumDistanceUnit));
            }
        }

        /// <summary>
        ///     If the Distance Counts Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType DistanceCountsUnit
        {
            get => _distanceCountsUnit;
            set
            {
                _distanceCountsUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(DistanceCountsUnit));
            }
        }

        /// <summary>
        ///     If the Surcharge Level Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType SurchargeLevelUnit
        {
            get => _surchargeLevelUnit;
            set
            {
                _surchargeLevelUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(SurchargeLevelUnit));
            }
        }

        /// <summary>
        ///     If the Pmr Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType PmrUnit
        {
            get => _pmrUnit;
            set
            {
                _pmrUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(PmrUnit));
            }
        }

        /// <summary>
        ///     If the Nos Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType NosUnit
        {
            get => _nosUnit;
            set
            {
                _nosUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(NosUnit));
            }
        }

        /// <summary>
        ///     If the Conductivity Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType ConductivityUnit
        {
            get => _conductivityUnit;
            set
            {
                _conductivityUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(ConductivityUnit));
            }
        }

        /// <summary>
        ///     If the Surcharge Velocity Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType SurchargeVelocityUnit
        {
            get => _surchargeVelocityUnit;
            set
            {
                _surchargeVelocityUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(SurchargeVelocityUnit));
            }
        }

        /// <summary>
        ///     If the Gain Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType GainUnit
        {
            get => _gainUnit;
            set
            {
                _gainUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(GainUnit));
            }
        }

        /// <summary>
        ///     If the Measurement Flag Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType MeasurementFlagUnit
        {
            get => _measurementFlagUnit;
            set
            {
                _measurementFlagUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(MeasurementFlagUnit));
            }
        }

        /// <summary>
        ///     If the Raw Level Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType RawLevelUnit
        {
            get => _rawLevelUnit;
            set
            {
                _rawLevelUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(RawLevelUnit));
            }
        }

        /// <summary>
        ///     If the PH Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType pHUnit
        {
            get => _pHUnit;
            set
            {
                _pHUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(pHUnit));
            }
        }

        /// <summary>
        ///     If the Best Scale Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType BestScaleUnit
        {
            get => _bestScaleUnit;
            set
            {
                _bestScaleUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(BestScaleUnit));
            }
        }

        /// <summary>
        ///     If the Bins Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType BinsUnit
        {
            get => _binsUnit;
            set
            {
                _binsUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(BinsUnit));
            }
        }

        /// <summary>
        ///     If the Analog Input A Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType AnalogInputAUnit
        {
            get => _analogInputAUnit;
            set
            {
                _analogInputAUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(AnalogInputAUnit));
            }
        }

        /// <summary>
        ///     If the Analog Input B Unit changes, _bodyCrc gets set to null.
        /// </summary>
        public UnitType AnalogInputBUnit
        {
            get => _analogInputBUnit;
            set
            {
                _analogInputBUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(AnalogInputBUnit));
            }
        }
        #endregion

        #region Log Channels
        /// <summary>
        /// ToArray returns a new array on each read. Replacing an array element does not touch the
        /// stored list, but the elements are the same objects, so editing one marks the body CRC
        /// stale.
        /// </summary>
        public ILogChannel[] LogChannels => _logChannels.ToArray();
        #endregion
        #region Channel Alarms
        public IChannelAlarm[] ChannelAlarms => _channelAlarms.ToArray();
        #endregion
        #region System Alarms
        public ISystemAlarm[] SystemAlarms => _systemAlarms.ToArray();
        #endregion

        #region FloDar Settings
        public IFloDarSettings[] FloDarSettings => _floDarSettings.ToArray();
        #endregion
        #region FloTote3 Settings
        public IFloTote3Settings[] FloTote3Settings => _floTote3Settings.ToArray();
        #endregion
        #region AV9000 Settings
        public IAv9000Settings[] Av9000Settings => _av9000Settings.ToArray();
        #endregion
        #region US9000 Settings
        public IUs9000Settings[] Us9000Settings => _us9000Settings.ToArray();
        #endregion
        #region pH Sensor Settings
        public IpHSensorSettings[] pHSensorSettings => _pHSensorSettings.ToArray();
        #endregion
        #region Flow Settings
        public IFlowSettings[] FlowSettings => _flowSettings.ToArray();
        #endregion
        #region Sample Program Settings
        public SampleProgramTemplateType SampleProgramTemplate
        {
            get => _sampleProgramTemplate;
            set
            {
                _sampleProgramTemplate = value;
                _bodyCrc = null;
                DoDataChanged(nameof(SampleProgramTemplate));
            }
        }
        public BottleQuantityType TotalBottleQuantity
        {
            get => _totalBottleQuantity;
            set
            {
                _totalBottleQuantity = value;
                _bodyCrc = null;
                DoDataChanged(nameof(TotalBottleQuantity));
            }
        }
        public float TotalBottleVolume
        {
            get => _totalBottleVolume;
            set
            {
                _totalBottleVolume = value;
                _bodyCrc = null;
                DoDataChanged(nameof(TotalBottleVolume));
            }
        }
        public UnitType BottleVolumeUnit
        {
            get => _bottleVolumeUnit;
            set
            {
                _bottleVolumeUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(BottleVolumeUnit));
            }
        }
        public float IntakeTubeLength
        {
            get => _intakeTubeLength;
            set
            {
                _intakeTubeLength = value;
                _bodyCrc = null;
                DoDataChanged(nameof(IntakeTubeLength));
            }
        }
        public UnitType IntakeTubeLengthUnit
        {
            get => _intakeTubeLengthUnit;
            set
            {
                _intakeTubeLengthUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(IntakeTubeLengthUnit));
            }
        }

        public IntakeTubeSizeType IntakeTubeSize
        {
            get => _intakeTubeSize;
            set
            {
                _intakeTubeSize = value;
                _bodyCrc = null;
                DoDataChanged(nameof(IntakeTubeSize));
            }
        }

        public ISampleProgramSettings[] SampleProgramSettings => _sampleProgramSettings.ToArray();
        #endregion
        #region Analog Input (mA Input) Settings
        public IAnalogInputSettings[] AnalogInputSettings => _analogInputSettings.ToArray();

        #endregion
        #region Analog Output Settings
        public IAnalogOutputSettings[] AnalogOutputSettings => _analogOutputSettings.ToArray();
        #endregion
        #region AC Relay and 5V5 Auxiliary Settings
        public bool IsAcRelay1Enabled
        {
            get => _isAcRelay1Enabled;
            set
            {
                _isAcRelay1Enabled = value;
                _bodyCrc = null;
                DoDataChanged(nameof(IsAcRelay1Enabled));
            }
        }

        public bool IsAcRelay2Enabled
        {
            get => _isAcRelay2Enabled;
            set
            {
                _isAcRelay2Enabled = value;
                _bodyCrc = null;
                DoDataChanged(nameof(IsAcRelay2Enabled));
            }
        }

        public bool IsAcRelay3Enabled
        {
            get => _isAcRelay3Enabled;
            set
            {
                _isAcRelay3Enabled = value;
                _bodyCrc = null;
                DoDataChanged(nameof(IsAcRelay3Enabled));
            }
        }

        public bool IsAcRelay4Enabled
        {
            get => _isAcRelay4Enabled;
            set
            {
                _isAcRelay4Enabled = value;
                _bodyCrc = null;
                DoDataChanged(nameof(IsAcRelay4Enabled));
            }
        }

        public float AuxLowProcessValue
        {
            get => _auxLowProcessValue;
            set
            {
                _auxLowProcessValue = value;
                _bodyCrc = null;
                DoDataChanged(nameof(AuxLowProcessValue));
            }
        }

        public float AuxHighProcessValue
        {
            get => _auxHighProcessValue;
            set
            {
                _auxHighProcessValue = value;
                _bodyCrc = null;
                DoDataChanged(nameof(AuxHighProcessValue));
            }
        }

        public UnitType AuxAnalogFlowInputUnit
        {
            get => _auxAnalogFlowInputUnit;
            set
            {
                _auxAnalogFlowInputUnit = value;
                _bodyCrc = null;
                DoDataChanged(nameof(AuxAnalogFlowInputUnit));
            }
        }
        public ushort AuxLowCalibrationAdcCounts
        {
            get => _auxLowCalibrationAdcCounts;
            set
            {
                _auxLowCalibrationAdcCounts = value;
                _bodyCrc = null;
                DoDataChanged(nameof(AuxLowCalibrationAdcCounts));
            }
        }

        public ushort AuxHighCalibrationAdcCounts
        {
            get => _auxHighCalibrationAdcCounts;
            set
            {
                _auxHighCalibrationAdcCounts = value;
                _bodyCrc = null;
                DoDataChanged(nameof(AuxHighCalibrationAdcCounts));
            }
        }
        #endregion

        /// <summary>
        /// A child data changed event from one of the
        /// collection members bubbles up unless child
        /// events are currently suppressed.
        /// </summary>
        /// <param name="sender">Child sending the notification.</param>
        /// <param name="eventArgs">Event arguments</param>
        private void OnChildDataChanged( object sender, DataChangedEventArgs eventArgs )
        {
            // While loading, saving or clearing, child notifications are dropped. Neither the CRC
            // cache nor listeners see them.
            if ( !_handleChildDataChangedEvents )
            {
                return;
            }
            // Any child change invalidates the body CRC, because every child lives inside the body
            // bytes.
            _bodyCrc = null;
            // The child is passed on as sender, so listeners can tell which substructure changed.
            OnDataChanged?.Invoke( sender, eventArgs );
        }

        /// <summary>
        /// Executes the OnDataChanged event if it has subscribers.
        /// </summary>
        /// <param name="dataName">Name of data that changed.</param>
        protected virtual void DoDataChanged( string dataName )
        {
            // Properties report their own name. Bulk operations report string.Empty to mean that
            // everything may have changed.
            OnDataChanged?.Invoke( this, new DataChangedEventArgs( dataName ) );
        }

        public event EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// Clears the instance back to the defaults.
        /// </summary>
        public void Clear()
        {
            Clear( true );
        }

        /// <summary>
        ///     Clears all values within the object to an initialized state
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            // Children raise events while they clear. Suppressing them avoids a flood of
            // notifications and repeated CRC invalidation.
            _handleChildDataChangedEvents = false;
            try
            {
                #region Header
                // The header identity set here is the one every loader requires: file number 0x18,
                // Garlavia, AS950.
                FileNumber = 0x18;
                ManufacturerId = ManufacturerIdType.Garlavia;
                InstrumentId = InstrumentIdType.AS950;
                // Assigns the field directly, so Clear does not raise a Version event separately
                // from its single final event.
                _version = CurrentVersion;
                #endregion

                #region General Setup
                _unitSystem = UnitSystemType.UsCustomary;
                _powerSupplyUnit = UnitType.Volts;
                _rainUnit = UnitType.Inches;
                _cabinetTemperatureUnit = UnitType.Fahrenheit;
                _flowUnit = UnitType.GallonsPerMinute;
                _levelUnit = UnitType.Inches;
                _velocityUnit = UnitType.FeetPerSecond;
                _temperatureUnit = UnitType.Celsius;
                _surfaceVelocityUnit = UnitType.FeetPerSecond;
                _distanceUnit = UnitType.Inches;
                _minDistanceUnit = UnitType.Inches;
                _maxDistanceUnit = UnitType.Inches;
                _distanceCountsUnit = UnitType.Empty;
                _surchargeLevelUnit = UnitType.Inches;
                _pmrUnit = UnitType.Empty;
                _nosUnit = UnitType.Empty;
                _conductivityUnit = UnitType.Empty;
                _surchargeVelocityUnit = UnitType.FeetPerSecond;
                _gainUnit = UnitType.Empty;
                _measurementFlagUnit = UnitType.Empty;
                _rawLevelUnit = UnitType.Inches;
                _pHUnit = UnitType.Empty;
                _bestScaleUnit = UnitType.Empty;
                _binsUnit = UnitType.Empty;
                _analogInputAUnit = UnitType.Empty;
                _analogInputBUnit = UnitType.Empty;
                #endregion

                #region Sample Program Settings
                _sampleProgramTemplate = SampleProgramTemplateType.CustomSingle;
                _totalBottleQuantity = BottleQuantityType.Bottle1;
                _totalBottleVolume = 5.0f;
                _bottleVolumeUnit = UnitType.Gallons;
                _intakeTubeLength = 72.0f;
                _intakeTubeLengthUnit = UnitType.Feet;
                _intakeTubeSize = IntakeTubeSizeType.ThreeEighthsInch;
                #endregion

                #region AC Relay and 5V5 Auxiliary Settings
                _isAcRelay1Enabled = false;
                _isAcRelay2Enabled = false;
                _isAcRelay3Enabled = false;
                _isAcRelay4Enabled = false;
                _auxLowProcessValue = 0.0f;
                _auxHighProcessValue = 100.0f;
                _auxAnalogFlowInputUnit = UnitType.GallonsPerMinute;
                // The calibration counts default to 0xFFFF, the largest ushort value.
                _auxLowCalibrationAdcCounts = 0xFFFF;
                _auxHighCalibrationAdcCounts = 0xFFFF;
                #endregion

                foreach (var channel in _logChannels)
                {
                    channel.Clear();
                }

                foreach (var channel in _channelAlarms)
                {
                    channel.Clear();
                }

                foreach (var alarm in _systemAlarms)
                {
                    alarm.Clear();
                }

                foreach (var config in _floDarSettings)
                {
                    config.Clear();
                }

                foreach (var config in _floTote3Settings)
                {
                    config.Clear();
                }

                foreach (var config in _av9000Settings)
                {
                    config.Clear();
                }

                foreach (var config in _us9000Settings)
                {
                    config.Clear();
                }

                foreach (var config in _pHSensorSettings)
                {
                    config.Clear();
                }

                foreach (var config in _flowSettings)
                {
                    config.Clear();
                }

                foreach (var program in _sampleProgramSettings)
                {
                    program.Clear();
                }

                foreach (var input in _analogInputSettings)
                {
                    input.Clear();
                }

                foreach (var output in _analogOutputSettings)
                {
                    output.Clear();
                }
            }
            finally
            {
                // The finally block restores event handling and drops both cached CRCs, even if a
                // child Clear throws.
                _handleChildDataChangedEvents = true;
                _bodyCrc = null;
                _headerCrc = null;
                if (callDataChangedEvent)
                {
                    // The constructor passes false, so no event fires while the object is still
                    // being built.
                    DoDataChanged(string.Empty);
                }
            }
        }

        /// <summary>
        ///     The instance is saved to a memory stream to calculate the checksum.
        /// </summary>
        private void FinalizeFile()
        {
            using (var ms = new MemoryStream())
            {
                // The stream is discarded. This call runs only for the CRC side effects of the
                // save.
                SaveToStream(ms, Version);
            }
        }
        #region File Operations
        /// <summary>
        /// Loads the instance from a Program Settings file.
        /// </summary>
        /// <param name="fileName">Path to file to load from.</param>
        /// <exception cref="InvalidOperationException" />
        public void LoadFromFile(string fileName)
        {
            try
            {
                // Any failure, including a missing file or a bad CRC, is rethrown as
                // InvalidOperationException with the path in the message.
                using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    LoadFromStream(fs);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(
                    $"Error loading program settings from file: '{fileName}'.", ex);
            }
        }

        /// <summary>
        /// Loads the instance from a Program Settings stream.
        /// After loading, <see cref="DoDataChanged" /> is executed.
        /// </summary>
        /// <param name="stream">Stream to load from.</param>
        /// <exception cref="InvalidOperationException" />
        public void LoadFromStream(Stream stream)
        {
            // Child events are muted while many fields are overwritten. A single
            // DoDataChanged(string.Empty) is raised in the finally block instead, even when
            // loading fails.
            _handleChildDataChangedEvents = false;
            try
            {
                var position = stream.Position;
                int version;
                try
                {
                    // Peeks at the version byte without consuming the header: byte 5 sits after
                    // fileNumber (1), manufacturerID (2) and instrumentID (2). Seek is relative to
                    // the current position, so the file may start anywhere in the stream.
                    if (stream.Seek(5, SeekOrigin.Current) != position + 5)
                    {
                        throw new InvalidOperationException( "Error moving stream position." );
                    }
                    // ReadByte returns -1 at end of stream. That falls through to the default case
                    // below and is reported as an unsupported version.
                    version = stream.ReadByte();
                    // Seeks back to the absolute start position so the version-specific loader
                    // reads the header from byte 0 of its buffer.
                    if ( stream.Seek( position, SeekOrigin.Begin ) != position )
                    {
                        throw new InvalidOperationException( "Error moving stream position." );
                    }
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Could not read the program settings version.", ex);
                }

                switch (version)
                {
                    case 1:
                        LoadFromStreamVersion1(stream);
                        break;
                    case 2:
                        LoadFromStreamVersion2( stream );
                        break;
                    case 3:
                        LoadFromStreamVersion3( stream );
                        break;
                    default:
                        throw new InvalidOperationException(
                            $"Program settings version '{version}' is not supported.");
                }
            }
            catch ( Exception ex )
            {
                // InvalidOperationExceptions from the header and CRC checks pass through
                // unchanged. Any other failure, such as a short buffer, is wrapped so callers only
                // have to catch InvalidOperationException.
                switch (ex)
                {
                    case InvalidOperationException exception:
                        throw;
                    default:
                        throw new InvalidOperationException( "Could not load data from stream.", ex );
                }
            }
            finally
            {
                _handleChildDataChangedEvents = true;
                DoDataChanged( string.Empty );
            }
        }

        /// <summary>
        /// Saves to a Programa Settings file.
        /// </summary>
        /// <param name="fileName">Path to file to save to.</param>
        /// <exception cref="InvalidOperationException" />
        public void SaveToFile(string fileName)
        {
            SaveToFile(fileName, CurrentVersion);
        }

        /// <summary>
        /// Saves to a stream containing the contents of a Programa Settings file.
        /// </summary>
        /// <param name="stream">Stream to save to.</param>
        /// <exception cref="InvalidOperationException" />
        public void SaveToStream(Stream stream)
        {
            SaveToStream(stream, CurrentVersion);
        }

        /// <summary>
        /// Saves the instance to a Program Settings file.
        /// </summary>
        /// <param name="fileName">Path to file to save to.</param>
        /// <param name="version">Version to save with.</param>
        /// <exception cref="InvalidOperationException" />
        public void SaveToFile(string fileName, byte version)
        {
            try
            {
                // FileMode.Create truncates an existing file. A save that fails partway can leave
                // a short or empty file.
                using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                {
                    SaveToStream(fs, version);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(
                    $"Error saving the program settings to file: '{fileName}'.", ex);
            }
        }

        /// <summary>
        /// Saves to a stream containing the contents of a Program Settings file.
        /// </summary>
        /// <param name="stream">Stream to save to.</param>
        /// <param name="version">Version to save with.</param>
        /// <exception cref="InvalidOperationException" />
        public void SaveToStream(Stream stream, byte version)
        {
            // Saving must not bubble child events. Some child SaveToBytes implementations may
            // touch state that would otherwise report changes.
            _handleChildDataChangedEvents = false;
            try
            {
                switch (version)
                {
                    case 1:
                        SaveToStreamVersion1(stream);
                        break;
                    case 2:
                        SaveToStreamVersion2( stream );
                        break;
                    case 3:
                        SaveToStreamVersion3( stream );
                        break;
                    default:
                        throw new InvalidOperationException(
                            $"Program settings version '{version}' not supported.");
                }
            }
            catch (Exception ex)
            {
                switch (ex)
                {
                    // An unsupported version is reported as-is. Other errors, such as stream write
                    // failures, are wrapped.
                    case InvalidOperationException exception:
                        throw;
                    default:
                        throw new InvalidOperationException( "Error saving the program settings to stream.", ex );
                }
            }
            finally
            {
                _handleChildDataChangedEvents = true;
            }
        }
        #endregion

        /// <summary>
        ///     Fills this instance with data stored in the provided stream.
        /// </summary>
        /// <param name="stream"></param>
        private void LoadFromStreamVersion1(Stream stream)
        {
            // The buffer holds exactly one record, 14 + 2491 = 2505 bytes. The trailing zero
            // terminator written by the save methods is not read.
            var bytes = new byte[Version1HeaderSize + Version1BodySize];
            // The return value of Read is not checked. If the stream is short, the rest of the
            // buffer stays zero and the CRC check decides the outcome.
            stream.Read(bytes, 0, Version1HeaderSize + Version1BodySize);

            #region File Header
            // The header CRC at bytes 12..13 covers bytes 0..11, which is everything before it. It
            // is stored with its bytes reversed relative to BitConverter order, so the calculated
            // value is swapped to match before comparing.
            _headerCrc = BitConverter.ToUInt16( bytes, 12 );
            // The header is checked first, so that the body size and version fields are known to
            // be intact before the body CRC is trusted.
            var calcHeaderCrc = Utility.ReverseBytes( ModbusChecksum.CalculateCrc( bytes, 0, 12 ) );
            if ( _headerCrc != calcHeaderCrc )
            {
                throw new InvalidOperationException("File header CRC mismatch.");
            }

            // Assigning both CRC fields from the file means a successful load leaves them cached.
            // BodyCrc and HeaderCrc then return the file's values until something changes.
            _bodyCrc = BitConverter.ToUInt16( bytes, 10 );
            // The body CRC covers 2489 bytes from offset 14, which is bytes 14..2502. The two-byte
            // reserved word at 2503..2504 is outside the checked range.
            var calcBodyCrc = Utility.ReverseBytes( ModbusChecksum.CalculateCrc(bytes, 14, 2489) );
            if (_bodyCrc != calcBodyCrc)
            {
                throw new InvalidOperationException("File body CRC mismatch.");
            }

            // FileNumber, ManufacturerId and InstrumentId are assigned before their checks. After
            // a mismatch they keep the file's values.
            FileNumber = bytes[0];
            if (FileNumber != 0x18)
            {
                throw new InvalidOperationException("File number mismatch.");
            }

            ManufacturerId = ( ManufacturerIdType )BitConverter.ToUInt16( bytes, 1 );
            if (ManufacturerId != ManufacturerIdType.Garlavia)
            {
                throw new InvalidOperationException("Manufacturer mismatch.");
            }

            InstrumentId = ( InstrumentIdType )BitConverter.ToUInt16( bytes, 3 );
            if (InstrumentId != InstrumentIdType.AS950)
            {
                throw new InvalidOperationException("Device mismatch.");
            }

            // The version byte is checked again here, even though LoadFromStream already chose
            // this loader by it.
            _version = bytes[5];
            if (_version != 1)
            {
                throw new InvalidOperationException("File version mismatch.");
            }

            // The V1 body size is 2491: 26 unit bytes + 16*5 + 16*13 + 16*2 + 2*97 + 2*33 + 2*51 +
            // 2*29 + 2*2 + 2*264 + 13 + 2*531 + 2*15 + 3*24 + 1 + 4 + 4 + 1 + 2 + 2 + 2. Added to
            // the 14-byte header, the whole record is 2505 bytes.
            if (BitConverter.ToUInt32(bytes, 6) != Version1BodySize)
            {
                throw new InvalidOperationException("File body size mismatch.");
            }
            #endregion
            #region General Setup
            // General setup is 26 single bytes at offsets 14..39, in the same order as the
            // constant's comment. Each byte is cast directly to its enum without range checks.
            _unitSystem = ( UnitSystemType )bytes[14];
            _powerSupplyUnit = ( UnitType )bytes[15];
            _rainUnit = ( UnitType )bytes[16];
            _cabinetTemperatureUnit = ( UnitType )bytes[17];
            _flowUnit = ( UnitType )bytes[18];
            _levelUnit = ( UnitType )bytes[19];
            _velocityUnit = ( UnitType )bytes[20];
            _temperatureUnit = ( UnitType )bytes[21];
            _surfaceVelocityUnit = ( UnitType )bytes[22];
            _distanceUnit = ( UnitType )bytes[23];
            _minDistanceUnit = ( UnitType )bytes[24];
            _maxDistanceUnit = ( UnitType )bytes[25];
            _distanceCountsUnit = ( UnitType )bytes[26];
            _surchargeLevelUnit = ( UnitType )bytes[27];
            _pmrUnit = ( UnitType )bytes[28];
            _nosUnit = ( UnitType )bytes[29];
            _conductivityUnit = ( UnitType )bytes[30];
            _surchargeVelocityUnit = ( UnitType )bytes[31];
            _gainUnit = ( UnitType )bytes[32];
            _measurementFlagUnit = ( UnitType )bytes[33];
            _rawLevelUnit = ( UnitType )bytes[34];
            _pHUnit = ( UnitType )bytes[35];
            _bestScaleUnit = ( UnitType )bytes[36];
            _binsUnit = ( UnitType )bytes[37];
            _analogInputAUnit = ( UnitType )bytes[38];
            _analogInputBUnit = ( UnitType )bytes[39];
            #endregion
            #region Logging Channels
            for (var i = 0; i < 16; i++)
            {
                // Offsets chain from the end of the previous block. For example, log channels
                // start at 40 and take 16*5 = 80 bytes, so channel alarms start at 120. Channel
                // alarms take 16*13 = 208 bytes, so system alarms start at 328.
                var offset = 40 + (i * 5);
                (_logChannels[i] as LogChannel)?.LoadFromBytes(bytes, offset, 1);
            }
            #endregion
            #region Channel Alarms
            for (var i = 0; i < 16; i++)
            {
                var offset = 120 + (i * 13);
                (_channelAlarms[i] as ChannelAlarm)?.LoadFromBytes(bytes, offset, 1);
            }
            #endregion

            #region System Alarm
            for (var i = 0; i < 16; i++)
            {
                var offset = 328 + (i * 2);
                (_systemAlarms[i] as SystemAlarm)?.LoadFromBytes(bytes, offset, 1);
            }
            #endregion
            #region FloDar Settings
            for (var i = 0; i < 2; i++)
            {
                // FloDar starts at 360 because system alarms take 16*2 = 32 bytes. Each of the two
                // structures is 97 bytes, so FloTote3 follows at 360 + 194 = 554.
                var offset = 360 + i * 97;
                (_floDarSettings[i] as FloDarSettings)?.LoadFromBytes(bytes, offset, 1);
            }
            #endregion
            #region FloTote3 Settings
            for (var i = 0; i < 2; i++)
            {
                // FloTote3 is 2*33 = 66 bytes, so AV9000 starts at 620.
                var offset = 554 + i * 33;
                (_floTote3Settings[i] as FloTote3Settings)?.LoadFromBytes(bytes, offset, 1);
            }
            #endregion
            #region AV9000 Settings
            for (var i = 0; i < 2; i++)
            {
                // AV9000 is 2*51 = 102 bytes, so US9000 starts at 722.
                var offset = 620 + i * 51;
                (_av9000Settings[i] as Av9000Settings)?.LoadFromBytes(bytes, offset, 1);
            }
            #endregion
            #region US9000 Settings
            for (var i = 0; i < 2; i++)
            {
                // US9000 is 2*29 = 58 bytes, so the pH block starts at 780.
                var offset = 722 + i * 29;
                (_us9000Settings[i] as Us9000Settings)?.LoadFromBytes(bytes, offset, 1);
            }
            #endregion
            #region PH Sensor Settings
            for (var i = 0; i < 2; i++)
            {
                // The pH block is 2*2 = 4 bytes, so flow settings start at 784.
                var offset = 780 + i * 2;
                (_pHSensorSettings[i] as pHSensorSettings)?.LoadFromBytes(bytes, offset, 1);
            }
            #endregion

            #region AS950 Flow Settings
            for (var i = 0; i < 2; i++)
            {
                // Flow is 2*264 = 528 bytes, which ends at 1311. The 13-byte sample header
                // therefore begins at 1312.
                var offset = 784 + i * 264;
                (_flowSettings[i] as FlowSettings)?.LoadFromBytes(bytes, offset, 1);
            }
            #endregion
            #region Sample Program Settings
            // The sample header layout is: template (1), bottle quantity (1), bottle volume float
            // (4), volume unit (1), tube length float (4), length unit (1), tube size (1). That
            // gives 1312..1324.
            _sampleProgramTemplate = ( SampleProgramTemplateType )bytes[1312];
            _totalBottleQuantity = ( BottleQuantityType )bytes[1313];
            _totalBottleVolume = BitConverter.ToSingle( bytes, 1314 );
            _bottleVolumeUnit = ( UnitType )bytes[1318];
            _intakeTubeLength = BitConverter.ToSingle( bytes, 1319 );
            _intakeTubeLengthUnit = ( UnitType )bytes[1323];
            _intakeTubeSize = ( IntakeTubeSizeType )bytes[1324];
            for (var i = 0; i < 2; i++)
            {
                // In V1 each sample program is 531 bytes. 1325 + 2*531 = 2387 is where the analog
                // inputs start.
                var offset = 1325 + i * 531;
                ( _sampleProgramSettings[i] as SampleProgramSettings )?.LoadFromBytes(bytes ,offset, 1);
            }
            #endregion
            #region Analog Input (mA Input) Setup
            for (var i = 0; i < 2; i++)
            {
                // The analog inputs are 2*15 = 30 bytes, so the analog outputs start at 2417.
                var offset = 2387 + i * 15;
                (_analogInputSettings[i] as AnalogInputSettings)?.LoadFromBytes(bytes, offset, 1);
            }
            #endregion
            #region Analog Output Settings
            for (var i = 0; i < 3; i++)
            {
                // The analog outputs are 3*24 = 72 bytes, so the relay byte is at 2489.
                var offset = 2417 + i * 24;
                (_analogOutputSettings[i] as AnalogOutputSettings)?.LoadFromBytes(bytes, offset, 1);
            }
            #endregion
            #region AC Relay and 5V5 Auxiliary Settings
            // One byte packs the four AC relay flags into bits 0..3. Higher bits are ignored on
            // load.
            var ac = bytes[2489];
            _isAcRelay1Enabled = (ac & 0x01) != 0;
            _isAcRelay2Enabled = (ac & 0x02) != 0;
            _isAcRelay3Enabled = (ac & 0x04) != 0;
            _isAcRelay4Enabled = (ac & 0x08) != 0;
            // The aux block is: low float at 2490..2493, high float at 2494..2497, unit byte at
            // 2498, low ADC counts at 2499..2500, high ADC counts at 2501..2502. The reserved word
            // at 2503 is not read.
            _auxLowProcessValue = BitConverter.ToSingle(bytes, 2490);
            _auxHighProcessValue = BitConverter.ToSingle(bytes, 2494);
            _auxAnalogFlowInputUnit = (UnitType)bytes[2498];
            _auxLowCalibrationAdcCounts = BitConverter.ToUInt16(bytes, 2499);
            _auxHighCalibrationAdcCounts = BitConverter.ToUInt16(bytes, 2501);
            #endregion
        }

        /// <summary>
        ///     Saves data in this instance to the provided stream.
        /// </summary>
        /// <param name="stream"></param>
        private void SaveToStreamVersion1(Stream stream)
        {
            var bytes = new byte[Version1HeaderSize + Version1BodySize];

            #region File Header
            // Saving as version 1 rewrites the cached version. After this call, Version and the
            // BodyCrc recalculation follow the last saved format.
            _version = 1;
            // FileNumber, ManufacturerId and InstrumentId are written from the current properties.
            // A load only succeeds when they equal 0x18, Garlavia and AS950.
            bytes[0] = FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, bytes, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentId), 0, bytes, 3, 2);
            bytes[5] = _version;
            // Bytes 10..13 are left zero here and filled with the CRCs last, because each CRC
            // depends on bytes written before it.
            Array.Copy(BitConverter.GetBytes(Version1BodySize), 0, bytes, 6, 4);
            #endregion
            #region General Setup
            bytes[14] = (byte)_unitSystem;
            bytes[15] = (byte)_powerSupplyUnit;
            bytes[16] = (byte)_rainUnit;
            bytes[17] = (byte)_cabinetTemperatureUnit;
            bytes[18] = (byte)_flowUnit;
            bytes[19] = (byte)_levelUnit;
            bytes[20] = (byte)_velocityUnit;
            bytes[21] = (byte)_temperatureUnit;
            bytes[22] = (byte)_surfaceVelocityUnit;
            bytes[23] = (byte)_distanceUnit;
            bytes[24] = (byte)_minDistanceUnit;
            bytes[25] = (byte)_maxDistanceUnit;
            bytes[26] = (byte)_distanceCountsUnit;
            bytes[27] = (byte)_surchargeLevelUnit;
            bytes[28] = (byte)_pmrUnit;
            bytes[29] = (byte)_nosUnit;
            bytes[30] = (byte)_conductivityUnit;
            bytes[31] = (byte)_surchargeVelocityUnit;
            bytes[32] = (byte)_gainUnit;
            bytes[33] = (byte)_measurementFlagUnit;
            bytes[34] = (byte)_rawLevelUnit;
            bytes[35] = (byte)_pHUnit;
            bytes[36] = (byte)_bestScaleUnit;
            bytes[37] = (byte)_binsUnit;
            bytes[38] = (byte)_analogInputAUnit;
            bytes[39] = (byte)_analogInputBUnit;
            #endregion
            #region Logging Channels
            for (var i = 0; i < 16; i++)
            {
                var offset = 40 + (i * 5);
                (_logChannels[i] as LogChannel)?.SaveToBytes(bytes, offset, 1);
            }
            #endregion
            #region Channel Alarms
            for ( var i = 0; i < 16; i++ )
            {
                var offset = 120 + ( i * 13 );
                ( _channelAlarms[ i ] as ChannelAlarm )?.SaveToBytes( bytes, offset, 1 );
            }
            #endregion
            #region System Alarm
            for (var i = 0; i < 16; i++)
            {
                var offset = 328 + (i * 2);
                (_systemAlarms[i] as SystemAlarm)?.SaveToBytes(bytes, offset, 1);
            }
            #endregion
            #region FloDar Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 360 + ( i * 97 );
                (_floDarSettings[i] as FloDarSettings)?.SaveToBytes(bytes, offset, 1);
            }
            #endregion
            #region FloTote3 Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 554 + ( i * 33 );
                (_floTote3Settings[i] as FloTote3Settings)?.SaveToBytes(bytes, offset, 1);
            }
            #endregion
            #region AV9000 Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 620 + ( i * 51 );
                (_av9000Settings[i] as Av9000Settings)?.SaveToBytes(bytes, offset, 1);
            }
            #endregion
            #region US9000 Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 722 + ( i * 29 );
                (_us9000Settings[i] as Us9000Settings)?.SaveToBytes(bytes, offset, 1);
            }
            #endregion
            #region PH Sensor Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 780 + i * 2;
                (_pHSensorSettings[i] as pHSensorSettings)?.SaveToBytes(bytes, offset, 1);
            }

            #endregion
            
            #region AS950 Flow Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 784 + ( i * 264 );
                (_flowSettings[i] as FlowSettings)?.SaveToBytes(bytes, offset, 1);
            }
            #endregion
            #region Sample Program Settings
            Array.Copy(BitConverter.GetBytes((short)(byte)_sampleProgramTemplate),       0, bytes, 1312,  1);
            Array.Copy(BitConverter.GetBytes((short)(byte)_totalBottleQuantity),         0, bytes, 1313,  1);
            Array.Copy(BitConverter.GetBytes(_totalBottleVolume),                 0, bytes, 1314,  4);
            Array.Copy(BitConverter.GetBytes((short)(byte)_bottleVolumeUnit),            0, bytes, 1318,  1);
            Array.Copy(BitConverter.GetBytes(_intakeTubeLength),                  0, bytes, 1319,  4);
            Array.Copy(BitConverter.GetBytes((short)(byte)_intakeTubeLengthUnit),        0, bytes, 1323,  1);
            Array.Copy(BitConverter.GetBytes((short)(byte)_intakeTubeSize),              0, bytes, 1324,  1);
            for (var i = 0; i < 2; i++)
            {
                var offset = 1325 + i * 531;
                (_sampleProgramSettings[i] as SampleProgramSettings)?.SaveToBytes(bytes, offset, 1);
            }
            #endregion
            #region Analog Input (mA Input) Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 2387 + i * 15;
                (_analogInputSettings[i] as AnalogInputSettings)?.SaveToBytes(bytes, offset, 1);
            }
            #endregion
            #region Analog Output Settings
            for (var i = 0; i < 3; i++)
            {
                var offset = 2417 + i * 24;
                (_analogOutputSettings[i] as AnalogOutputSettings)?.SaveToBytes(bytes, offset, 1);
            }
            #endregion
            #region AC Relay Settings and 5V5 Auxiliary Settings
            // Relay n is stored as bit n-1. For example, relays 1 and 3 enabled gives 0x01 | 0x04
            // = 0x05.
            var acRelays = (byte)(( _isAcRelay1Enabled ? 0x01 : 0x00 ) |
                                  ( _isAcRelay2Enabled ? 0x02 : 0x00 ) |
                                  ( _isAcRelay3Enabled ? 0x04 : 0x00 ) |
                                  ( _isAcRelay4Enabled ? 0x08 : 0x00 ));
            Array.Copy(BitConverter.GetBytes((short)acRelays), 0, bytes, 2489, 1);
            Array.Copy(BitConverter.GetBytes(_auxLowProcessValue), 0, bytes, 2490, 4);
            Array.Copy(BitConverter.GetBytes(_auxHighProcessValue), 0, bytes, 2494, 4);
            Array.Copy(BitConverter.GetBytes((short)(byte)_auxAnalogFlowInputUnit), 0, bytes, 2498, 1);
            Array.Copy(BitConverter.GetBytes(_auxLowCalibrationAdcCounts), 0, bytes, 2499, 2);
            Array.Copy(BitConverter.GetBytes(_auxHighCalibrationAdcCounts), 0, bytes, 2501, 2);
            // The reserved word at 2503..2504 is written as 200. It lies outside the body CRC
            // range, so its value does not affect the checksum.
            Array.Copy( BitConverter.GetBytes( ( ushort )200 ), 0, bytes, 2503, 2 );
            #endregion

            #region File Header - Body Crc
            // The body CRC must be computed before the header CRC. Bytes 10..11 hold the body CRC
            // and are part of the header CRC's range 0..11.
            _bodyCrc = Utility.ReverseBytes( ModbusChecksum.CalculateCrc( bytes, 14, 2489 ) );
            Array.Copy( BitConverter.GetBytes( _bodyCrc.Value ), 0, bytes, 10, 2 );
            #endregion
            #region File Header - Header Crc
            // The header CRC covers bytes 0..11, which includes the body CRC just written.
            // Changing the order of these two steps would produce a header CRC that no load
            // accepts.
            _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(bytes, 0, 12));
            Array.Copy(BitConverter.GetBytes(_headerCrc.Value), 0, bytes, 12, 2);

            #endregion

            // Writes the 2505-byte record, followed by one extra zero byte. The stream therefore
            // grows by 2506 bytes.
            stream.Write(bytes, 0, Version1HeaderSize + Version1BodySize);
            stream.WriteByte((byte)0x00); // Terminator is the last byte
        }
        
        /// <summary>
        ///     Fills this instance with data stored in the provided stream.
        /// </summary>
        /// <param name="stream"></param>
        private void LoadFromStreamVersion2( Stream stream )
        {
            // The V2 record is 14 + 2493 = 2507 bytes. It is the V1 layout with one extra byte in
            // each of the two sample programs.
            var bytes = new byte[Version2HeaderSize + Version2BodySize];
            stream.Read( bytes, 0, Version2HeaderSize + Version2BodySize );

            #region File Header
            _headerCrc = BitConverter.ToUInt16( bytes, 12 );
            var calcHeaderCrc = Utility.ReverseBytes( ModbusChecksum.CalculateCrc( bytes, 0, 12 ) );
            if ( _headerCrc != calcHeaderCrc )
            {
                throw new InvalidOperationException( "File header CRC mismatch." );
            }

            _bodyCrc = BitConverter.ToUInt16( bytes, 10 );
            // The body CRC covers 2491 bytes from 14, which is bytes 14..2504. The reserved word
            // at 2505..2506 is excluded.
            var calcBodyCrc = Utility.ReverseBytes( ModbusChecksum.CalculateCrc(bytes, 14, 2491) );
            if (_bodyCrc != calcBodyCrc)
            {
                throw new InvalidOperationException("File body CRC mismatch.");
            }

            // The header identity checks are the same as in V1. Only the expected version and body
            // size differ.
            FileNumber = bytes[0];
            if (FileNumber != 0x18)
            {
                throw new InvalidOperationException("File number mismatch.");
            }

            ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(bytes, 1);
            if (ManufacturerId != ManufacturerIdType.Garlavia)
            {
                throw new InvalidOperationException("Manufacturer mismatch.");
            }

            InstrumentId = ( InstrumentIdType )BitConverter.ToUInt16( bytes, 3 );
            if ( InstrumentId != InstrumentIdType.AS950 )
            {
                throw new InvalidOperationException( "Device mismatch." );
            }

            _version = bytes[5];
            if (_version != 2)
            {
                throw new InvalidOperationException("File version mismatch.");
            }

            // The expected body size is 2493, that is Version1BodySize + 2.
            if (BitConverter.ToUInt32(bytes, 6) != Version2BodySize)
            {
                throw new InvalidOperationException("File body size mismatch.");
            }
            #endregion
            #region General Setup
            _unitSystem = ( UnitSystemType )bytes[14];
            _powerSupplyUnit = ( UnitType )bytes[15];
            _rainUnit = ( UnitType )bytes[16];
            _cabinetTemperatureUnit = ( UnitType )bytes[17];
            _flowUnit = ( UnitType )bytes[18];
            _levelUnit = ( UnitType )bytes[19];
            _velocityUnit = ( UnitType )bytes[20];
            _temperatureUnit = ( UnitType )bytes[21];
            _surfaceVelocityUnit = ( UnitType )bytes[22];
            _distanceUnit = ( UnitType )bytes[23];
            _minDistanceUnit = ( UnitType )bytes[24];
            _maxDistanceUnit = ( UnitType )bytes[25];
            _distanceCountsUnit = ( UnitType )bytes[26];
            _surchargeLevelUnit = ( UnitType )bytes[27];
            _pmrUnit = ( UnitType )bytes[28];
            _nosUnit = ( UnitType )bytes[29];
            _conductivityUnit = ( UnitType )bytes[30];
            _surchargeVelocityUnit = ( UnitType )bytes[31];
            _gainUnit = ( UnitType )bytes[32];
            _measurementFlagUnit = ( UnitType )bytes[33];
            _rawLevelUnit = ( UnitType )bytes[34];
            _pHUnit = ( UnitType )bytes[35];
            _bestScaleUnit = ( UnitType )bytes[36];
            _binsUnit = ( UnitType )bytes[37];
            _analogInputAUnit = ( UnitType )bytes[38];
            _analogInputBUnit = ( UnitType )bytes[39];
            #endregion
            #region Logging Channels
            for ( var i = 0; i < 16; i++ )
            {
                var offset = 40 + ( i * 5 );
                ( _logChannels[ i ] as LogChannel )?.LoadFromBytes( bytes, offset, 2 );
            }
            #endregion
            #region Channel Alarms
            for ( var i = 0; i < 16; i++ )
            {
                var offset = 120 + ( i * 13 );
                ( _channelAlarms[ i ] as ChannelAlarm )?.LoadFromBytes( bytes, offset, 2 );
            }
            #endregion

            #region System Alarm
            for ( var i = 0; i < 16; i++ )
            {
                var offset = 328 + (i * 2);
                ( _systemAlarms[ i ] as SystemAlarm )?.LoadFromBytes( bytes, offset, 2 );
            }
            #endregion
            #region FloDar Settings
            for ( var i = 0; i < 2; i++ )
            {
                var offset = 360 + i * 97;
                ( _floDarSettings[ i ] as FloDarSettings )?.LoadFromBytes( bytes, offset, 2 );
            }
            #endregion
            #region FloTote3 Settings
            for ( var i = 0; i < 2; i++ )
            {
                var offset = 554 + i * 33;
                ( _floTote3Settings[ i ] as FloTote3Settings )?.LoadFromBytes( bytes, offset, 2 );
            }
            #endregion
            #region AV9000 Settings
            for ( var i = 0; i < 2; i++ )
            {
                var offset = 620 + i * 51;
                ( _av9000Settings[ i ] as Av9000Settings )?.LoadFromBytes( bytes, offset, 2 );
            }
            #endregion
            #region US9000 Settings
            for ( var i = 0; i < 2; i++ )
            {
                var offset = 722 + i * 29;
                ( _us9000Settings[ i ] as Us9000Settings )?.LoadFromBytes( bytes, offset, 2 );
            }
            #endregion
            #region PH Sensor Settings
            for ( var i = 0; i < 2; i++ )
            {
                var offset = 780 + i * 2;
                ( _pHSensorSettings[ i ] as pHSensorSettings )?.LoadFromBytes( bytes, offset, 2 );
            }
            #endregion

            #region AS950 Flow Settings
            for ( var i = 0; i < 2; i++ )
            {
                var offset = 784 + i * 264;
                ( _flowSettings[ i ] as FlowSettings )?.LoadFromBytes( bytes, offset, 2 );
            }
            #endregion
            #region Sample Program Settings
            _sampleProgramTemplate = ( SampleProgramTemplateType )bytes[1312];
            _totalBottleQuantity = ( BottleQuantityType )bytes[1313];
            _totalBottleVolume = BitConverter.ToSingle( bytes, 1314 );
            _bottleVolumeUnit = ( UnitType )bytes[1318];
            _intakeTubeLength = BitConverter.ToSingle( bytes, 1319 );
            _intakeTubeLengthUnit = ( UnitType )bytes[1323];
            _intakeTubeSize = ( IntakeTubeSizeType )bytes[1324];
            for ( var i = 0; i < 2; i++ )
            {
                // V2 sample programs are 532 bytes each, one more than V1. Everything after them
                // shifts by 2: the analog inputs move from 2387 to 2389.
                var offset = 1325 + i * 532;
                ( _sampleProgramSettings[ i ] as SampleProgramSettings ).LoadFromBytes( bytes, offset, 2 );
            }
            #endregion
            #region Analog Input (mA Input) Setup
            for ( var i = 0; i < 2; i++ )
            {
                // The analog inputs take 30 bytes, so the outputs start at 2419. The outputs take
                // 72 bytes, so the relay byte lands at 2491.
                var offset = 2389 + i * 15;
                ( _analogInputSettings[i] as AnalogInputSettings )?.LoadFromBytes( bytes, offset, 2 );
            }
            #endregion
            #region Analog Output Settings
            for ( var i = 0; i < 3; i++ )
            {
                var offset = 2419 + i * 24;
                ( _analogOutputSettings[ i ] as AnalogOutputSettings )?.LoadFromBytes( bytes, offset, 2 );
            }
            #endregion
            #region AC Relay and 5V5 Auxiliary Settings
            // The V2/V3 relay offset is 2491: the V1 offset 2489 plus the 2 shifted bytes.
            var acRelay = bytes[2491];
            _isAcRelay1Enabled = ( acRelay & 0x01 ) != 0;
            _isAcRelay2Enabled = ( acRelay & 0x02 ) != 0;
            _isAcRelay3Enabled = ( acRelay & 0x04 ) != 0;
            _isAcRelay4Enabled = ( acRelay & 0x08 ) != 0;
            // The aux fields are the V1 offsets plus 2: 2492, 2496, 2500, 2501, 2503.
            _auxLowProcessValue = BitConverter.ToSingle(bytes, 2492);
            _auxHighProcessValue = BitConverter.ToSingle(bytes, 2496);
            _auxAnalogFlowInputUnit = (UnitType)bytes[2500];
            _auxLowCalibrationAdcCounts = BitConverter.ToUInt16(bytes, 2501);
            _auxHighCalibrationAdcCounts = BitConverter.ToUInt16(bytes, 2503);
            #endregion
        }

        /// <summary>
        ///     Saves data in this instance to the provided stream.
        /// </summary>
        /// <param name="stream"></param>
        private void SaveToStreamVersion2( Stream stream )
        {
            var bytes = new byte[Version2HeaderSize + Version2BodySize];

            #region File Header
            // Saving as version 2 sets the cached version to 2.
            _version = 2;
            bytes[0] = FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, bytes, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentId), 0, bytes, 3, 2);
            bytes[5] = _version;
            Array.Copy(BitConverter.GetBytes(Version2BodySize), 0, bytes, 6, 4);
            #endregion
            #region General Setup
            bytes[14] = (byte)_unitSystem;
            bytes[15] = (byte)_powerSupplyUnit;
            bytes[16] = (byte)_rainUnit;
            bytes[17] = (byte)_cabinetTemperatureUnit;
            bytes[18] = (byte)_flowUnit;
            bytes[19] = (byte)_levelUnit;
            bytes[20] = (byte)_velocityUnit;
            // The 26 unit bytes sit at 14..39 in every version.
            bytes[21] = (byte)_temperatureUnit;
            bytes[22] = (byte)_surfaceVelocityUnit;
            bytes[23] = (byte)_distanceUnit;
            bytes[24] = (byte)_minDistanceUnit;
            bytes[25] = (byte)_maxDistanceUnit;
            bytes[26] = (byte)_distanceCountsUnit;
            bytes[27] = (byte)_surchargeLevelUnit;
            bytes[28] = (byte)_pmrUnit;
            bytes[29] = (byte)_nosUnit;
            bytes[30] = (byte)_conductivityUnit;
            bytes[31] = (byte)_surchargeVelocityUnit;
            bytes[32] = (byte)_gainUnit;
            bytes[33] = (byte)_measurementFlagUnit;
            bytes[34] = (byte)_rawLevelUnit;
            bytes[35] = (byte)_pHUnit;
            bytes[36] = (byte)_bestScaleUnit;
            bytes[37] = (byte)_binsUnit;
            bytes[38] = (byte)_analogInputAUnit;
            bytes[39] = (byte)_analogInputBUnit;
            #endregion
            #region Logging Channels
            for (var i = 0; i < 16; i++)
            {
                var offset = 40 + (i * 5);
                (_logChannels[i] as LogChannel)?.SaveToBytes(bytes, offset, 2);
            }
            #endregion
            #region Channel Alarms
            for ( var i = 0; i < 16; i++ )
            {
                var offset = 120 + ( i * 13 );
                ( _channelAlarms[ i ] as ChannelAlarm )?.SaveToBytes( bytes, offset, 2 );
            }
            #endregion
            #region System Alarm
            for (var i = 0; i < 16; i++)
            {
                var offset = 328 + (i * 2);
                (_systemAlarms[i] as SystemAlarm)?.SaveToBytes(bytes, offset, 2);
            }
            #endregion
            #region FloDar Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 360 + ( i * 97 );
                (_floDarSettings[i] as FloDarSettings)?.SaveToBytes(bytes, offset, 2);
            }
            #endregion
            #region FloTote3 Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 554 + ( i * 33 );
                (_floTote3Settings[i] as FloTote3Settings)?.SaveToBytes(bytes, offset, 2);
            }
            #endregion
            #region AV9000 Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 620 + ( i * 51 );
                (_av9000Settings[i] as Av9000Settings)?.SaveToBytes(bytes, offset, 2);
            }
            #endregion
            #region US9000 Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 722 + ( i * 29 );
                (_us9000Settings[i] as Us9000Settings)?.SaveToBytes(bytes, offset, 2);
            }
            #endregion
            #region PH Sensor Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 780 + i * 2;
                (_pHSensorSettings[i] as pHSensorSettings)?.SaveToBytes(bytes, offset, 2);
            }

            #endregion
            
            #region AS950 Flow Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 784 + ( i * 264 );
                (_flowSettings[i] as FlowSettings)?.SaveToBytes(bytes, offset, 2);
            }
            #endregion
            #region Sample Program Settings
            Array.Copy(BitConverter.GetBytes((short)(byte)_sampleProgramTemplate),       0, bytes, 1312,  1);
            Array.Copy(BitConverter.GetBytes((short)(byte)_totalBottleQuantity),         0, bytes, 1313,  1);
            Array.Copy(BitConverter.GetBytes(_totalBottleVolume),                 0, bytes, 1314,  4);
            Array.Copy(BitConverter.GetBytes((short)(byte)_bottleVolumeUnit),            0, bytes, 1318,  1);
            Array.Copy(BitConverter.GetBytes(_intakeTubeLength),                  0, bytes, 1319,  4);
            Array.Copy(BitConverter.GetBytes((short)(byte)_intakeTubeLengthUnit),        0, bytes, 1323,  1);
            Array.Copy(BitConverter.GetBytes((short)(byte)_intakeTubeSize),              0, bytes, 1324,  1);
            for (var i = 0; i < 2; i++)
            {
                var offset = 1325 + i * 532;
                (_sampleProgramSettings[i] as SampleProgramSettings)?.SaveToBytes(bytes, offset, 2);
            }
            #endregion
            #region Analog Input (mA Input) Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 2389 + i * 15;
                (_analogInputSettings[i] as AnalogInputSettings)?.SaveToBytes(bytes, offset, 2);
            }
            #endregion
            #region Analog Output Settings
            for (var i = 0; i < 3; i++)
            {
                var offset = 2419 + i * 24;
                (_analogOutputSettings[i] as AnalogOutputSettings)?.SaveToBytes(bytes, offset, 2);
            }
            #endregion
            #region AC Relay and 5V5 Auxiliary Settings
            var acRelays = ( byte )( ( _isAcRelay1Enabled ? 0x01 : 0x00 ) |
                                  ( _isAcRelay2Enabled ? 0x02 : 0x00 ) |
                                  ( _isAcRelay3Enabled ? 0x04 : 0x00 ) |
                                  ( _isAcRelay4Enabled ? 0x08 : 0x00 ) );
            // The relay byte goes to offset 2491, where the V2 and V3 loaders read it.
            Array.Copy(BitConverter.GetBytes((short)acRelays), 0, bytes, 2491, 1);
            Array.Copy(BitConverter.GetBytes(_auxLowProcessValue), 0, bytes, 2492, 4);
            Array.Copy(BitConverter.GetBytes(_auxHighProcessValue), 0, bytes, 2496, 4);
            Array.Copy(BitConverter.GetBytes((short)(byte)_auxAnalogFlowInputUnit), 0, bytes, 2500, 1);
            Array.Copy(BitConverter.GetBytes(_auxLowCalibrationAdcCounts), 0, bytes, 2501, 2);
            Array.Copy(BitConverter.GetBytes(_auxHighCalibrationAdcCounts), 0, bytes, 2503, 2);
            // The reserved word at 2505..2506 is written as 200 and lies outside the CRC range.
            Array.Copy( BitConverter.GetBytes( ( ushort )200 ), 0, bytes, 2505, 2 );
            #endregion

            #region File Header - Body Crc
            // The body CRC covers bytes 14..2504. It must be stored before the header CRC is
            // computed over bytes 0..11.
            _bodyCrc = Utility.ReverseBytes( ModbusChecksum.CalculateCrc( bytes, 14, 2491 ) );
            Array.Copy( BitConverter.GetBytes( _bodyCrc.Value ), 0, bytes, 10, 2 );
            #endregion
            #region File Header - Header Crc
            _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(bytes, 0, 12));
            Array.Copy(BitConverter.GetBytes(_headerCrc.Value), 0, bytes, 12, 2);

            #endregion

            // Writes 2507 bytes, then a single zero terminator.
            stream.Write(bytes, 0, Version2HeaderSize + Version2BodySize);
            stream.WriteByte((byte)0x00); // Terminator is the last byte
        }
        
        /// <summary>
        /// Loads the instance from a Program Settings file
        /// that has a file format version of three.
        /// </summary>
        /// <param name="stream">Stream to load from.</param>
        private void LoadFromStreamVersion3( Stream stream )
        {
            // V3 uses the same 2507-byte layout as V2. Only the version byte and the version
            // number passed to each child differ.
            var bytes = new byte[Version3HeaderSize + Version3BodySize];
            stream.Read( bytes, 0, Version3HeaderSize + Version3BodySize );

            #region File Header
            _headerCrc = BitConverter.ToUInt16( bytes, 12 );
            var calcHeaderCrc = Utility.ReverseBytes( ModbusChecksum.CalculateCrc( bytes, 0, 12 ) );
            if ( _headerCrc != calcHeaderCrc )
            {
                throw new InvalidOperationException( "File header CRC mismatch." );
            }

            _bodyCrc = BitConverter.ToUInt16( bytes, 10 );
            var calcBodyCrc = Utility.ReverseBytes( ModbusChecksum.CalculateCrc(bytes, 14, 2491) );
            if (_bodyCrc != calcBodyCrc)
            {
                throw new InvalidOperationException("File body CRC mismatch.");
            }

            FileNumber = bytes[0];
            if (FileNumber != 0x18)
            {
                throw new InvalidOperationException("File number mismatch.");
            }

            ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(bytes, 1);
            if (ManufacturerId != ManufacturerIdType.Garlavia)
            {
                throw new InvalidOperationException("Manufacturer mismatch.");
            }

            InstrumentId = ( InstrumentIdType )BitConverter.ToUInt16( bytes, 3 );
            if ( InstrumentId != InstrumentIdType.AS950 )
            {
                throw new InvalidOperationException( "Device mismatch." );
            }

            _version = bytes[5];
            if (_version != 3)
            {
                throw new InvalidOperationException("File version mismatch.");
            }

            // The V3 body size equals V2's 2493.
            if (BitConverter.ToUInt32(bytes, 6) != Version3BodySize)
            {
                throw new InvalidOperationException("File body size mismatch.");
            }
            #endregion
            #region General Setup
            _unitSystem = ( UnitSystemType )bytes[14];
            _powerSupplyUnit = ( UnitType )bytes[15];
            _rainUnit = ( UnitType )bytes[16];
            _cabinetTemperatureUnit = ( UnitType )bytes[17];
            _flowUnit = ( UnitType )bytes[18];
            _levelUnit = ( UnitType )bytes[19];
            _velocityUnit = ( UnitType )bytes[20];
            _temperatureUnit = ( UnitType )bytes[21];
            _surfaceVelocityUnit = ( UnitType )bytes[22];
            _distanceUnit = ( UnitType )bytes[23];
            _minDistanceUnit = ( UnitType )bytes[24];
            _maxDistanceUnit = ( UnitType )bytes[25];
            _distanceCountsUnit = ( UnitType )bytes[26];
            _surchargeLevelUnit = ( UnitType )bytes[27];
            _pmrUnit = ( UnitType )bytes[28];
            _nosUnit = ( UnitType )bytes[29];
            _conductivityUnit = ( UnitType )bytes[30];
            _surchargeVelocityUnit = ( UnitType )bytes[31];
            _gainUnit = ( UnitType )bytes[32];
            _measurementFlagUnit = ( UnitType )bytes[33];
            _rawLevelUnit = ( UnitType )bytes[34];
            _pHUnit = ( UnitType )bytes[35];
            _bestScaleUnit = ( UnitType )bytes[36];
            _binsUnit = ( UnitType )bytes[37];
            _analogInputAUnit = ( UnitType )bytes[38];
            _analogInputBUnit = ( UnitType )bytes[39];
            #endregion
            #region Logging Channels
            for ( var i = 0; i < 16; i++ )
            {
                var offset = 40 + ( i * 5 );
                ( _logChannels[ i ] as LogChannel )?.LoadFromBytes( bytes, offset, 3 );
            }
            #endregion
            #region Channel Alarms
            for ( var i = 0; i < 16; i++ )
            {
                var offset = 120 + ( i * 13 );
                ( _channelAlarms[ i ] as ChannelAlarm )?.LoadFromBytes( bytes, offset, 3 );
            }
            #endregion

            #region System Alarm
            for ( var i = 0; i < 16; i++ )
            {
                var offset = 328 + (i * 2);
                ( _systemAlarms[ i ] as SystemAlarm )?.LoadFromBytes( bytes, offset, 3 );
            }
            #endregion
            #region FloDar Settings
            for ( var i = 0; i < 2; i++ )
            {
                var offset = 360 + i * 97;
                ( _floDarSettings[ i ] as FloDarSettings )?.LoadFromBytes( bytes, offset, 3 );
            }
            #endregion
            #region FloTote3 Settings
            for ( var i = 0; i < 2; i++ )
            {
                var offset = 554 + i * 33;
                ( _floTote3Settings[ i ] as FloTote3Settings )?.LoadFromBytes( bytes, offset, 3 );
            }
            #endregion
            #region AV9000 Settings
            for ( var i = 0; i < 2; i++ )
            {
                var offset = 620 + i * 51;
                ( _av9000Settings[ i ] as Av9000Settings )?.LoadFromBytes( bytes, offset, 3 );
            }
            #endregion
            #region US9000 Settings
            for ( var i = 0; i < 2; i++ )
            {
                var offset = 722 + i * 29;
                ( _us9000Settings[ i ] as Us9000Settings )?.LoadFromBytes( bytes, offset, 3 );
            }
            #endregion
            #region PH Sensor Settings
            for ( var i = 0; i < 2; i++ )
            {
                var offset = 780 + i * 2;
                ( _pHSensorSettings[ i ] as pHSensorSettings )?.LoadFromBytes( bytes, offset, 3 );
            }
            #endregion

            #region AS950 Flow Settings
            for ( var i = 0; i < 2; i++ )
            {
                var offset = 784 + i * 264;
                ( _flowSettings[ i ] as FlowSettings )?.LoadFromBytes( bytes, offset, 3 );
            }
            #endregion
            #region Sample Program Settings
            _sampleProgramTemplate = ( SampleProgramTemplateType )bytes[1312];
            _totalBottleQuantity = ( BottleQuantityType )bytes[1313];
            _totalBottleVolume = BitConverter.ToSingle( bytes, 1314 );
            _bottleVolumeUnit = ( UnitType )bytes[1318];
            _intakeTubeLength = BitConverter.ToSingle( bytes, 1319 );
            _intakeTubeLengthUnit = ( UnitType )bytes[1323];
            _intakeTubeSize = ( IntakeTubeSizeType )bytes[1324];
            for ( var i = 0; i < 2; i++ )
            {
                // No '?.' here either. A sample program entry of another type throws instead of
                // being skipped.
                var offset = 1325 + i * 532;
                ( _sampleProgramSettings[ i ] as SampleProgramSettings ).LoadFromBytes( bytes, offset, 3 );
            }
            #endregion
            #region Analog Input (mA Input) Setup
            for ( var i = 0; i < 2; i++ )
            {
                var offset = 2389 + i * 15;
                ( _analogInputSettings[i] as AnalogInputSettings )?.LoadFromBytes( bytes, offset, 3 );
            }
            #endregion
            #region Analog Output Settings
            for ( var i = 0; i < 3; i++ )
            {
                var offset = 2419 + i * 24;
                ( _analogOutputSettings[ i ] as AnalogOutputSettings )?.LoadFromBytes( bytes, offset, 3 );
            }
            #endregion
            #region AC Relay and 5V5 Auxiliary Settings
            // The relay byte is at 2491, the same position as in V2.
            var acRelay = bytes[2491];
            _isAcRelay1Enabled = ( acRelay & 0x01 ) != 0;
            _isAcRelay2Enabled = ( acRelay & 0x02 ) != 0;
            _isAcRelay3Enabled = ( acRelay & 0x04 ) != 0;
            _isAcRelay4Enabled = ( acRelay & 0x08 ) != 0;
            _auxLowProcessValue = BitConverter.ToSingle(bytes, 2492);
            _auxHighProcessValue = BitConverter.ToSingle(bytes, 2496);
            _auxAnalogFlowInputUnit = (UnitType)bytes[2500];
            _auxLowCalibrationAdcCounts = BitConverter.ToUInt16(bytes, 2501);
            _auxHighCalibrationAdcCounts = BitConverter.ToUInt16(bytes, 2503);
            #endregion
        }

        /// <summary>
        /// Saves the instance to a Program Settings file
        /// that has a file format version of three.
        /// </summary>
        /// <param name="stream">Stream to save to.</param>
        private void SaveToStreamVersion3( Stream stream )
        {
            var bytes = new byte[Version3HeaderSize + Version3BodySize];

            #region File Header
            // Saving as version 3 sets the cached version to 3.
            _version = 3;
            bytes[0] = FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, bytes, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentId), 0, bytes, 3, 2);
            bytes[5] = _version;
            Array.Copy(BitConverter.GetBytes(Version3BodySize), 0, bytes, 6, 4);
            #endregion
            #region General Setup
            bytes[14] = (byte)_unitSystem;
            bytes[15] = (byte)_powerSupplyUnit;
            bytes[16] = (byte)_rainUnit;
            bytes[17] = (byte)_cabinetTemperatureUnit;
            bytes[18] = (byte)_flowUnit;
            bytes[19] = (byte)_levelUnit;
            bytes[20] = (byte)_velocityUnit;
            bytes[21] = (byte)_temperatureUnit;
            bytes[22] = (byte)_surfaceVelocityUnit;
            bytes[23] = (byte)_distanceUnit;
            bytes[24] = (byte)_minDistanceUnit;
            bytes[25] = (byte)_maxDistanceUnit;
            bytes[26] = (byte)_distanceCountsUnit;
            bytes[27] = (byte)_surchargeLevelUnit;
            bytes[28] = (byte)_pmrUnit;
            bytes[29] = (byte)_nosUnit;
            bytes[30] = (byte)_conductivityUnit;
            bytes[31] = (byte)_surchargeVelocityUnit;
            bytes[32] = (byte)_gainUnit;
            bytes[33] = (byte)_measurementFlagUnit;
            bytes[34] = (byte)_rawLevelUnit;
            bytes[35] = (byte)_pHUnit;
            bytes[36] = (byte)_bestScaleUnit;
            bytes[37] = (byte)_binsUnit;
            bytes[38] = (byte)_analogInputAUnit;
            bytes[39] = (byte)_analogInputBUnit;
            #endregion
            #region Logging Channels
            for (var i = 0; i < 16; i++)
            {
                var offset = 40 + (i * 5);
                (_logChannels[i] as LogChannel)?.SaveToBytes(bytes, offset, 3);
            }
            #endregion
            #region Channel Alarms
            for ( var i = 0; i < 16; i++ )
            {
                var offset = 120 + ( i * 13 );
                ( _channelAlarms[ i ] as ChannelAlarm )?.SaveToBytes( bytes, offset, 3 );
            }
            #endregion
            #region System Alarm
            for (var i = 0; i < 16; i++)
            {
                var offset = 328 + (i * 2);
                (_systemAlarms[i] as SystemAlarm)?.SaveToBytes(bytes, offset, 3);
            }
            #endregion
            #region FloDar Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 360 + ( i * 97 );
                (_floDarSettings[i] as FloDarSettings)?.SaveToBytes(bytes, offset, 3);
            }
            #endregion
            #region FloTote3 Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 554 + ( i * 33 );
                (_floTote3Settings[i] as FloTote3Settings)?.SaveToBytes(bytes, offset, 3);
            }
            #endregion
            #region AV9000 Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 620 + ( i * 51 );
                (_av9000Settings[i] as Av9000Settings)?.SaveToBytes(bytes, offset, 3);
            }
            #endregion
            #region US9000 Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 722 + ( i * 29 );
                (_us9000Settings[i] as Us9000Settings)?.SaveToBytes(bytes, offset, 3);
            }
            #endregion
            #region PH Sensor Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 780 + i * 2;
                (_pHSensorSettings[i] as pHSensorSettings)?.SaveToBytes(bytes, offset, 3);
            }

            #endregion
            
            #region AS950 Flow Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 784 + ( i * 264 );
                (_flowSettings[i] as FlowSettings)?.SaveToBytes(bytes, offset, 3);
            }
            #endregion
            #region Sample Program Settings
            Array.Copy(BitConverter.GetBytes((short)(byte)_sampleProgramTemplate),       0, bytes, 1312,  1);
            Array.Copy(BitConverter.GetBytes((short)(byte)_totalBottleQuantity),         0, bytes, 1313,  1);
            Array.Copy(BitConverter.GetBytes(_totalBottleVolume),                 0, bytes, 1314,  4);
            Array.Copy(BitConverter.GetBytes((short)(byte)_bottleVolumeUnit),            0, bytes, 1318,  1);
            Array.Copy(BitConverter.GetBytes(_intakeTubeLength),                  0, bytes, 1319,  4);
            Array.Copy(BitConverter.GetBytes((short)(byte)_intakeTubeLengthUnit),        0, bytes, 1323,  1);
            Array.Copy(BitConverter.GetBytes((short)(byte)_intakeTubeSize),              0, bytes, 1324,  1);
            for (var i = 0; i < 2; i++)
            {
                var offset = 1325 + i * 532;
                (_sampleProgramSettings[i] as SampleProgramSettings)?.SaveToBytes(bytes, offset, 3);
            }
            #endregion
            #region Analog Input (mA Input) Settings
            for (var i = 0; i < 2; i++)
            {
                var offset = 2389 + i * 15;
                (_analogInputSettings[i] as AnalogInputSettings)?.SaveToBytes(bytes, offset, 3);
            }
            #endregion
            #region Analog Output Settings
            for (var i = 0; i < 3; i++)
            {
                var offset = 2419 + i * 24;
                (_analogOutputSettings[i] as AnalogOutputSettings)?.SaveToBytes(bytes, offset, 3);
            }
            #endregion
            #region AC Relay and 5V5 Auxiliary Settings
            var acRelays = ( byte )( ( _isAcRelay1Enabled ? 0x01 : 0x00 ) |
                                  ( _isAcRelay2Enabled ? 0x02 : 0x00 ) |
                                  ( _isAcRelay3Enabled ? 0x04 : 0x00 ) |
                                  ( _isAcRelay4Enabled ? 0x08 : 0x00 ) );
            Array.Copy(BitConverter.GetBytes((short)acRelays), 0, bytes, 2491, 1);
            Array.Copy(BitConverter.GetBytes(_auxLowProcessValue), 0, bytes, 2492, 4);
            Array.Copy(BitConverter.GetBytes(_auxHighProcessValue), 0, bytes, 2496, 4);
            Array.Copy(BitConverter.GetBytes((short)(byte)_auxAnalogFlowInputUnit), 0, bytes, 2500, 1);
            Array.Copy(BitConverter.GetBytes(_auxLowCalibrationAdcCounts), 0, bytes, 2501, 2);
            Array.Copy(BitConverter.GetBytes(_auxHighCalibrationAdcCounts), 0, bytes, 2503, 2);
            // The reserved word is written as 200 at 2505..2506, outside the body CRC.
            Array.Copy( BitConverter.GetBytes( ( ushort )200 ), 0, bytes, 2505, 2 );
            #endregion

            #region File Header - Body Crc
            // The body CRC is stored first, then the header CRC covers it.
            _bodyCrc = Utility.ReverseBytes( ModbusChecksum.CalculateCrc( bytes, 14, 2491 ) );
            Array.Copy( BitConverter.GetBytes( _bodyCrc.Value ), 0, bytes, 10, 2 );
            #endregion
            #region File Header - Header Crc
            _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(bytes, 0, 12));
            Array.Copy(BitConverter.GetBytes(_headerCrc.Value), 0, bytes, 12, 2);

            #endregion

            // Writes the 2507-byte record followed by a zero terminator.
            stream.Write(bytes, 0, Version3HeaderSize + Version3BodySize);
            stream.WriteByte((byte)0x00); // Terminator is the last byte
        }
    }
}
