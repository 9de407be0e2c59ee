/*
 * Holds one program configuration as unit selections, I/O enable flags and fixed-size lists of
 * child settings objects, and caches a body CRC and a header CRC for it. The constructor builds
 * each child, subscribes it to OnChildDataChanged, and then calls Clear(false). Every explicit
 * property setter, and every change a child reports, sets the cached body CRC back to null and
 * raises OnDataChanged. BodyCrc and HeaderCrc are computed only when read while stale, by calling
 * FinalizeFile, and keep that value until the next change. The plain auto-properties take no part
 * in this cache and event path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
	public partial class ProgramSettings : IProgramSettings
	{
		/// <summary>
		/// There are four sensor ports. The port loops in the constructor start at SensorPort1 and
		/// use this constant as their inclusive upper bound.
		/// </summary>
		private const byte PortCount = 4;
		/// <summary>
		/// These counts set how many children the constructor creates for each list, for example 16
		/// log channels and 4 flow settings. The list properties return arrays of exactly these
		/// lengths, because the lists are filled only in the constructor.
		/// </summary>
		public const byte LogChannelCount = 16;
		public const byte FlowSettingCount = 4;
		/// <summary>
		/// Channel alarms and system alarms are two separate lists of 32 each. A channel alarm and
		/// a system alarm at the same index are unrelated objects.
		/// </summary>
		public const byte ChannelAlarmCount = 32;
		public const byte SystemAlarmCount = 32;
		/// <summary>
		/// The expansion and internal I/O groups are sized separately. Each has 3 analog outputs,
		/// but the expansion group has 4 digital inputs and the internal group has 2.
		/// </summary>
		public const byte AnalogOutputIo9000Count = 3;
		public const byte DigitalInputIo9000Count = 4;
		public const byte AnalogOutputInternalCount = 3;
		public const byte DigitalInputInternalCount = 2;

		/// <summary>
		/// Only Version2 is exposed, through CurrentVersion. The Version property can hold any byte
		/// and is not checked against these values here.
		/// </summary>
		private const byte Version1 = 1;
		private const byte Version2 = 2;
		/// <summary>
		/// The Version2 body is 336 larger than the Version1 body (3072 − 2736). A header size
		/// constant is defined only for version 1.
		/// </summary>
		public const int Version1HeaderSize = 14;
		public const int Version1BodySize = 2736;
		public const int Version2BodySize = 3072;

		private CultureInfo _enUS;
		/// <summary>
		/// The en-US culture is created on the first read and reused after that. The ?? assignment
		/// means every later read returns the same cached instance.
		/// </summary>
		private CultureInfo enUS { get { return _enUS ?? (_enUS = new CultureInfo("en-US")); } }

		/// <summary>
		/// A null value means the cached CRC is stale. HeaderCrc recomputes when either field is
		/// null, so nulling _bodyCrc alone is enough to make both CRCs recompute on their next
		/// read.
		/// </summary>
		private ushort? _bodyCrc;
		private ushort? _headerCrc;
		/// <summary>
		/// Each of these unit fields backs a property whose setter stores the value, nulls _bodyCrc
		/// and raises OnDataChanged with the property name.
		/// </summary>
		private UnitSystemType _unitSystem;
		private UnitType _powerSupplyUnit;
		private UnitType _rainUnit;
		private UnitType _flowUnit;
		private UnitType _flowVolumeUnit;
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
		private UnitType _analogInputOnBoardUnit;

		/// <summary>
		/// These list references are readonly and are filled once in the constructor. Code in this
		/// class adds children only there, which keeps the list lengths equal to the count
		/// constants.
		/// </summary>
		private readonly List<ILogChannel> _logChannels;
		private readonly List<IChannelAlarm> _channelAlarms;
		private readonly List<ISystemAlarm> _systemAlarms;
		private readonly List<IFloDarSettings> _floDarSettings;
		private readonly List<IFloTote3Settings> _floTote3Settings;
		private readonly List<IAv9000Settings> _av9000Settings;
		/// <summary>
		/// The totalizer is a single object rather than one per port. It is still subscribed to
		/// OnChildDataChanged like the list entries.
		/// </summary>
		private readonly ITotalizerSettings _totalizerSettings;
		private readonly List<IUs9000Settings> _us9000Settings;
		private readonly List<IBl9000Settings> _bl9000Settings;
		private readonly List<IpHSensorSettings> _pHSensorSettings;
		private readonly List<IFlowSettings> _flowSettings;
		private readonly List<IAnalogInputSettings> _io9000AnalogInputSettings;
		private readonly List<IAnalogOutputSettings> _io9000AnalogOutputSettings;
		private readonly List<IDigitalInputSettings> _io9000DigitalInputSettings;
		/// <summary>
		/// The expansion and internal I/O groups each keep their own power source and output and
		/// relay flags, so changing one group does not affect the other.
		/// </summary>
		private DigitalInputPowerSourceType _io9000DigitalInputPowerSourceType;
		private bool _isIo9000DigitalOutput1Enabled;
		private bool _isIo9000DigitalOutput2Enabled;
		private bool _isIo9000DigitalOutput3Enabled;
		private bool _isIo9000DigitalOutput4Enabled;
		private bool _isIo9000AcRelay1Enabled;
		private bool _isIo9000AcRelay2Enabled;
		private bool _isIo9000AcRelay3Enabled;
		private bool _isIo9000AcRelay4Enabled;
		private readonly IAnalogInputSettings _internalAnalogInputSettings;
		private readonly List<IAnalogOutputSettings> _internalAnalogOutputSettings;
		private readonly List<IDigitalInputSettings> _internalDigitalInputSettings;
		private DigitalInputPowerSourceType _internalDigitalInputPowerSourceType;
		private bool _isInternalDigitalOutput1Enabled;
		private bool _isInternalDigitalOutput2Enabled;
		private bool _isInternalAcRelay1Enabled;
		private bool _isInternalAcRelay2Enabled;

		private readonly char[] NullTrimParam = new[] { '\0' };

		/// <summary>
		/// While this is false, OnChildDataChanged returns at once. Child changes then neither
		/// stale the body CRC nor reach OnDataChanged subscribers. It starts as true.
		/// </summary>
		private bool _handleChildDataChangedEvents = true;

		/// <summary>
		/// Both recipient objects are created by field initializers, before the constructor body
		/// runs. They are not wired to OnChildDataChanged, so their changes do not stale the CRC
		/// through that path.
		/// </summary>
		private readonly AlarmRecipients _alarmRecipients = new AlarmRecipients();
		private readonly AlarmRecipients _systemAlarmRecipients = new AlarmRecipients();

		
		/// <summary>
		/// Builds every child list in a fixed order and subscribes each child before adding it. The
		/// last step, Clear(false), therefore runs only after all lists and children exist. The
		/// public Clear() passes true instead.
		/// </summary>
		public ProgramSettings()
		{
			// Initialize lists
			_logChannels = new List<ILogChannel>();
			for (var i = 0; i < LogChannelCount; i++)
			{
				var logChannel = new LogChannel();
				// The subscription happens at creation, so a child raising OnDataChanged at any
				// later time stales the body CRC and is forwarded. The child is passed as the
				// sender.
				logChannel.OnDataChanged += OnChildDataChanged;
				_logChannels.Add(logChannel);
			}

			_channelAlarms = new List<IChannelAlarm>();
			for (var i = 0; i < ChannelAlarmCount; i++)
			{
				var channelAlarm = new ChannelAlarm();
				channelAlarm.OnDataChanged += OnChildDataChanged;
				_channelAlarms.Add(channelAlarm);
			}

			_systemAlarms = new List<ISystemAlarm>();
			for (var i = 0; i < SystemAlarmCount; i++)
			{
				var systemAlarm = new SystemAlarm();
				systemAlarm.OnDataChanged += OnChildDataChanged;
				_systemAlarms.Add(systemAlarm);
			}

			// one for each port
			_floDarSettings = new List<IFloDarSettings>();
			// Each port loop runs from SensorPort1's byte value up to PortCount inclusive. It
			// therefore adds PortCount − SensorPort1 + 1 entries, and each entry is constructed
			// with its own port value.
			for (var port = (byte)ChannelSourceType.SensorPort1; port <= PortCount; port++)
			{
				// The loop counter is cast back to ChannelSourceType, so each entry gets its own
				// port value and entries appear in ascending port order.
				var floDarSetting = new FloDarSettings((ChannelSourceType)port);
				floDarSetting.OnDataChanged += OnChildDataChanged;
				_floDarSettings.Add(floDarSetting);
			}

			_floTote3Settings = new List<IFloTote3Settings>();
			for (var port = (byte)ChannelSourceType.SensorPort1; port <= PortCount; port++)
			{
				var floTote3Setting = new FloTote3Settings((ChannelSourceType)port);
				floTote3Setting.OnDataChanged += OnChildDataChanged;
				_floTote3Settings.Add(floTote3Setting);
			}

			_av9000Settings = new List<IAv9000Settings>();
			for (var port = (byte)ChannelSourceType.SensorPort1; port <= PortCount; port++)
			{
				var av9000Setting = new Av9000Settings((ChannelSourceType)port);
				av9000Setting.OnDataChanged += OnChildDataChanged;
				_av9000Settings.Add(av9000Setting);
			}

			_totalizerSettings = new TotalizerSettings();
			_totalizerSettings.OnDataChanged += OnChildDataChanged;

			_us9000Settings = new List<IUs9000Settings>();
			for (var port = (byte)ChannelSourceType.SensorPort1; port <= PortCount; port++)
			{
				var us9000Setting = new Us9000Settings((ChannelSourceType)port);
				us9000Setting.OnDataChanged += OnChildDataChanged;
				_us9000Settings.Add(us9000Setting);
			}

			_bl9000Settings = new List<IBl9000Settings>();
			for (var port = (byte)ChannelSourceType.SensorPort1; port <= PortCount; port++)
			{
				var bl9000Setting = new Bl9000Settings((ChannelSourceType)port);
				bl9000Setting.OnDataChanged += OnChildDataChanged;
				_bl9000Settings.Add(bl9000Setting);
			}

			_pHSensorSettings = new List<IpHSensorSettings>();
			for (var port = (byte)ChannelSourceType.SensorPort1; port <= PortCount; port++)
			{
				var pHSensorSetting = new pHSensorSettings((ChannelSourceType)port);
				pHSensorSetting.OnDataChanged += OnChildDataChanged;
				_pHSensorSettings.Add(pHSensorSetting);
			}

			_flowSettings = new List<IFlowSettings>();
			for (var port = (byte)ChannelSourceType.SensorPort1; port <= PortCount; port++)
			{
				var flowSetting = new FlowSettings((ChannelSourceType)port);
				flowSetting.OnDataChanged += OnChildDataChanged;
				_flowSettings.Add(flowSetting);
			}

			_io9000AnalogInputSettings = new List<IAnalogInputSettings>();
			// Two expansion analog inputs are created, with indexes 0 and 1. The second constructor
			// argument is false here and true for the single internal input below.
			for (var i = 0; i < AnalogInputSettings.AnalogInputCountIo9000; i++)
			{
				// The loop index becomes the input's byte index. The false argument tells these
				// entries apart from the single internal input created below.
				var analogInputSetting = new AnalogInputSettings((byte)i, false);
				analogInputSetting.OnDataChanged += OnChildDataChanged;
				_io9000AnalogInputSettings.Add(analogInputSetting);
			}

			_io9000AnalogOutputSettings = new List<IAnalogOutputSettings>();
			for (var i = 0; i < AnalogOutputIo9000Count; i++)
			{
				// The expansion and internal analog output lists both number their entries 0 to 2,
				// so the index alone does not tell which group an output belongs to.
				var analogOutputSetting = new AnalogOutputSettings((byte)i);
				analogOutputSetting.OnDataChanged += OnChildDataChanged;
				_io9000AnalogOutputSettings.Add(analogOutputSetting);
			}

			_io9000DigitalInputSettings = new List<IDigitalInputSettings>();
			for (var i = 0; i < DigitalInputIo9000Count; i++)
			{
				// Digital inputs take no index argument, so the only thing that sets their order
				// is their position in the list.
				var digitalInputSetting = new DigitalInputSettings();
				digitalInputSetting.OnDataChanged += OnChildDataChanged;
				_io9000DigitalInputSettings.Add(digitalInputSetting);
			}

			// The internal analog input is one object with index 0 and flag true. It is exposed
			// directly rather than as an array.
			var internalAnalogInputSetting = new AnalogInputSettings(0, true);
			internalAnalogInputSetting.OnDataChanged += OnChildDataChanged;
			_internalAnalogInputSettings = internalAnalogInputSetting;

			_internalAnalogOutputSettings = new List<IAnalogOutputSettings>();
			for (var i = 0; i < AnalogOutputInternalCount; i++)
			{
				var analogOutputSetting = new AnalogOutputSettings((byte)i);
				analogOutputSetting.OnDataChanged += OnChildDataChanged;
				_internalAnalogOutputSettings.Add(analogOutputSetting);
			}

			_internalDigitalInputSettings = new List<IDigitalInputSettings>();
			for (var i = 0; i < DigitalInputInternalCount; i++)
			{
				var digitalInputSetting = new DigitalInputSettings();
				digitalInputSetting.OnDataChanged += OnChildDataChanged;
				_internalDigitalInputSettings.Add(digitalInputSetting);
			}

			// Set defaults
			Clear(false);
		}

		/// <summary>
		/// Always reports Version2, whatever value the Version property currently holds.
		/// </summary>
		public byte CurrentVersion { get { return Version2; } }

		/// <summary>
		/// These three values have private setters and are assigned only from within
		/// ProgramSettings. Unlike Version, they do not stale the CRC or raise OnDataChanged.
		/// </summary>
		public byte FileNumber { get; private set; }
		public ManufacturerIdType ManufacturerId { get; private set; }
		public InstrumentIdType InstrumentId { get; private set; }
		/// <summary>
		/// Changing Version stales the body CRC, so the next CRC read calls FinalizeFile again with
		/// the new version.
		/// </summary>
		public byte Version
		{
			get
			{
				return _version;
			}
			set
			{
				_version = value;
				_bodyCrc = null;
				DoDataChanged("Version");
			}
		}
		private byte _version;
		/// <summary>
		/// Computes the value lazily. When the cache is null it calls FinalizeFile and returns
		/// whatever _bodyCrc holds afterwards, which is 0 if nothing else assigned it.
		/// </summary>
		public ushort BodyCrc
		{
			get
			{
				if (!_bodyCrc.HasValue)
				{
					// Setting 0 before the call means any read of BodyCrc during FinalizeFile
					// finds a value and returns it, instead of calling FinalizeFile again.
					_bodyCrc = 0;
					try
					{
						this.FinalizeFile();
					}
					catch
					{
						// On any exception, both CRCs are cached as 0. They stay 0 until a later
						// change nulls _bodyCrc.
						_bodyCrc = 0;
						_headerCrc = 0;
					}
				}
				return _bodyCrc.Value;
			}
		}
		public ushort HeaderCrc
		{
			get
			{
				// Recomputes when either CRC is stale. After a body change, _headerCrc still holds
				// an old value but _bodyCrc is null, so this branch runs.
				if (!_headerCrc.HasValue || !_bodyCrc.HasValue)
				{
					// Whatever value FinalizeFile leaves here is cached until something sets
					// _headerCrc or _bodyCrc back to null, since the header covers the body CRC.
					_headerCrc = 0;
					try
					{
						this.FinalizeFile();
					}
					catch
					{
						// Only the header is reset here. If _bodyCrc was null and FinalizeFile
						// threw before assigning it, the body CRC stays stale and the next read of
						// either getter calls FinalizeFile again.
						_headerCrc = 0;
					}
				}
				return _headerCrc.Value;
			}
		}
		/// <summary>
		/// These auto-properties do not touch _bodyCrc and do not raise OnDataChanged. Assigning
		/// them leaves any cached CRC in place.
		/// </summary>
		public CallInterval PrimaryServerCallInterval { get; set; }
		public CallInterval SecondaryServerCallInterval { get; set; }
		public CallInterval SMSCallInterval { get; set; }
		public MemoryMode MemoryMode { get; set; }
		public bool ModemDisabled { get; set; }

		/// <summary>
		/// Example: setting UnitSystem stores the value, nulls _bodyCrc, and raises OnDataChanged
		/// with sender this and name "UnitSystem". A later BodyCrc read then calls FinalizeFile.
		/// </summary>
		public UnitSystemType UnitSystem
		{
			get
			{
				return _unitSystem;
			}
			set
			{
				_unitSystem = value;
				// Only _bodyCrc is nulled. The HeaderCrc getter also checks _bodyCrc, so the
				// header is recomputed as well.
				_bodyCrc = null;
				DoDataChanged("UnitSystem");
			}
		}
		public UnitType PowerSupplyUnit
		{
			get
			{
				return _powerSupplyUnit;
			}
			set
			{
				_powerSupplyUnit = value;
				_bodyCrc = null;
				DoDataChanged("PowerSupplyUnit");
			}
		}
		public UnitType RainUnit
		{
			get
			{
				return _rainUnit;
			}
			set
			{
				_rainUnit = value;
				_bodyCrc = null;
				DoDataChanged("RainUnit");
			}
		}
		public UnitType FlowUnit
		{
			get
			{
				return _flowUnit;
			}
			set
			{
				_flowUnit = value;
				_bodyCrc = null;
				DoDataChanged("FlowUnit");
			}
		}
		public UnitType FlowVolumeUnit
		{
			get
			{
				return _flowVolumeUnit;
			}
			set
			{
				_flowVolumeUnit = value;
				_bodyCrc = null;
				DoDataChanged("FlowVolumeUnit");
			}
		}
		public UnitType LevelUnit
		{
			get
			{
				return _levelUnit;
			}
			set
			{
				_levelUnit = value;
				_bodyCrc = null;
				DoDataChanged("LevelUnit");
			}
		}
		public UnitType VelocityUnit
		{
			get
			{
				return _velocityUnit;
			}
			set
			{
				_velocityUnit = value;
				_bodyCrc = null;
				DoDataChanged("VelocityUnit");
			}
		}
		public UnitType TemperatureUnit
		{
			get
			{
				return _temperatureUnit;
			}
			set
			{
				_temperatureUnit = value;
				_bodyCrc = null;
				DoDataChanged("TemperatureUnit");
			}
		}
		public UnitType SurfaceVelocityUnit
		{
			get
			{
				return _surfaceVelocityUnit;
			}
			set
			{
				_surfaceVelocityUnit = value;
				_bodyCrc = null;
				DoDataChanged("SurfaceVelocityUnit");
			}
		}
		public UnitType DistanceUnit
		{
			get
			{
				return _distanceUnit;
			}
			set
			{
				_distanceUnit = value;
				_bodyCrc = null;
				DoDataChanged("DistanceUnit");
			}
		}
		public UnitType MinimumDistanceUnit
		{
			get
			{
				return _minDistanceUnit;
			}
			set
			{
				_minDistanceUnit = value;
				_bodyCrc = null;
				DoDataChanged("MinimumDistanceUnit");
			}
		}
		public UnitType MaximumDistanceUnit
		{
			get
			{
				return _maxDistanceUnit;
			}
			set
			{
				_maxDistanceUnit = value;
				_bodyCrc = null;
				DoDataChanged("MaximumDistanceUnit");
			}
		}
		public UnitType DistanceCountsUnit
		{
			get
			{
				return _distanceCountsUnit;
			}
			set
			{
				_distanceCountsUnit = value;
				_bodyCrc = null;
				DoDataChanged("DistanceCountsUnit");
			}
		}
		public UnitType SurchargeLevelUnit
		{
			get
			{
				return _surchargeLevelUnit;
			}
			set
			{
				_surchargeLevelUnit = value;
				_bodyCrc = null;
				DoDataChanged("SurchargeLevelUnit");
			}
		}
		public UnitType PmrUnit
		{
			get
			{
				return _pmrUnit;
			}
			set
			{
				_pmrUnit = value;
				_bodyCrc = null;
				DoDataChanged("PmrUnit");
			}
		}
		public UnitType NosUnit
		{
			get
			{
				return _nosUnit;
			}
			set
			{
				_nosUnit = value;
				_bodyCrc = null;
				DoDataChanged("NosUnit");
			}
		}
		public UnitType ConductivityUnit
		{
			get
			{
				return _conductivityUnit;
			}
			set
			{
				_conductivityUnit = value;
				_bodyCrc = null;
				DoDataChanged("ConductivityUnit");
			}
		}
		public UnitType SurchargeVelocityUnit
		{
			get
			{
				return _surchargeVelocityUnit;
			}
			set
			{
				_surchargeVelocityUnit = value;
				_bodyCrc = null;
				DoDataChanged("SurchargeVelocityUnit");
			}
		}
		public UnitType GainUnit
		{
			get
			{
				return _gainUnit;
			}
			set
			{
				_gainUnit = value;
				_bodyCrc = null;
				DoDataChanged("GainUnit");
			}
		}
		public UnitType MeasurementFlagUnit
		{
			get
			{
				return _measurementFlagUnit;
			}
			set
			{
				_measurementFlagUnit = value;
				_bodyCrc = null;
				DoDataChanged("MeasurementFlagUnit");
			}
		}
		public UnitType RawLevelUnit
		{
			get
			{
				return _rawLevelUnit;
			}
			set
			{
				_rawLevelUnit = value;
				_bodyCrc = null;
				DoDataChanged("RawLevelUnit");
			}
		}
		public UnitType pHUnit
		{
			get
			{
				return _pHUnit;
			}
			set
			{
				_pHUnit = value;
				_bodyCrc = null;
				DoDataChanged("pHUnit");
			}
		}
		public UnitType BestScaleUnit
		{
			get
			{
				return _bestScaleUnit;
			}
			set
			{
				_bestScaleUnit = value;
				_bodyCrc = null;
				DoDataChanged("BestScaleUnit");
			}
		}
		public UnitType BinsUnit
		{
			get
			{
				return _binsUnit;
			}
			set
			{
				_binsUnit = value;
				_bodyCrc = null;
				DoDataChanged("BinsUnit");
			}
		}
		public UnitType AnalogInputAUnit
		{
			get
			{
				return _analogInputAUnit;
			}
			set
			{
				_analogInputAUnit = value;
				_bodyCrc = null;
				DoDataChanged("AnalogInputAUnit");
			}
		}
		public UnitType AnalogInputBUnit
		{
			get
			{
				return _analogInputBUnit;
			}
			set
			{
				_analogInputBUnit = value;
				_bodyCrc = null;
				DoDataChanged("AnalogInputBUnit");
			}
		}
		public UnitType AnalogInputOnBoardUnit
		{
			get
			{
				return _analogInputOnBoardUnit;
			}
			set
			{
				_analogInputOnBoardUnit = value;
				_bodyCrc = null;
				DoDataChanged("AnalogInputOnBoardUnit");
			}
		}
		/// <summary>
		/// ToArray builds a new array on each read. Replacing an element of that array does not
		/// change the list, but the elements are the live child objects, so changing them raises
		/// events and stales the CRC.
		/// </summary>
		public ILogChannel[] LogChannels { get { return _logChannels.ToArray(); } }
		public IChannelAlarm[] ChannelAlarms { get { return _channelAlarms.ToArray(); } }
		public ISystemAlarm[] SystemAlarms { get { return _systemAlarms.ToArray(); } }
		/// <summary>
		/// Both properties return the same instance on every read, so callers change the stored
		/// recipients directly.
		/// </summary>
		public AlarmRecipients AlarmRecipients { get { return _alarmRecipients; } }
		public AlarmRecipients SystemAlarmRecipients { get { return _systemAlarmRecipients; } }

		public IFloDarSettings[] FloDarSettings { get { return _floDarSettings.ToArray(); } }
		public IFloTote3Settings[] FloTote3Settings { get { return _floTote3Settings.ToArray(); } }
		public IAv9000Settings[] Av9000Settings { get { return _av9000Settings.ToArray(); } }
		/// <summary>
		/// Returns the single live totalizer object rather than a copy, so its changes go through
		/// OnChildDataChanged.
		/// </summary>
		public ITotalizerSettings TotalizerSettings { get { return _totalizerSettings; } }
		public IUs9000Settings[] Us9000Settings { get { return _us9000Settings.ToArray(); } }
		public IBl9000Settings[] Bl9000Settings { get { return _bl9000Settings.ToArray(); } }
		public IpHSensorSettings[] pHSensorSettings { get { return _pHSensorSettings.ToArray(); } }

		public IFlowSettings[] FlowSettings { get { return _flowSettings.ToArray(); } }

		/// <summary>
		/// Like the other list properties, each read returns a fresh array of the same child
		/// objects. For this list the length is AnalogInputSettings.AnalogInputCountIo9000.
		/// </summary>
		public IAnalogInputSettings[] Io9000AnalogInputSettings { get { return _io9000AnalogInputSettings.ToArray(); } }
		public IAnalogOutputSettings[] Io9000AnalogOutputSettings { get { return _io9000AnalogOutputSettings.ToArray(); } }
		public IDigitalInputSettings[] Io9000DigitalInputSettings { get { return _io9000DigitalInputSettings.ToArray(); } }
		/// <summary>
		/// The expansion power source follows the same store, stale and notify pattern as the unit
		/// properties.
		/// </summary>
		public DigitalInputPowerSourceType Io9000DigitalInputPowerSourceType
		{
			get
			{
				return _io9000DigitalInputPowerSourceType;
			}
			set
			{
				_io9000DigitalInputPowerSourceType = value;
				_bodyCrc = null;
				DoDataChanged("Io9000DigitalInputPowerSourceType");
			}
		}
		/// <summary>
		/// The four digital output flags and four AC relay flags of the expansion group each stale
		/// the body CRC when set, even if the new value equals the old one.
		/// </summary>
		public bool IsIo9000DigitalOutput1Enabled
		{
			get
			{
				return _isIo9000DigitalOutput1Enabled;
			}
			set
			{
				_isIo9000DigitalOutput1Enabled = value;
				_bodyCrc = null;
				DoDataChanged("IsIo9000DigitalOutput1Enabled");
			}
		}
		public bool IsIo9000DigitalOutput2Enabled
		{
			get
			{
				return _isIo9000DigitalOutput2Enabled;
			}
			set
			{
				_isIo9000DigitalOutput2Enabled = value;
				_bodyCrc = null;
				DoDataChanged("IsIo9000DigitalOutput2Enabled");
			}
		}
		public bool IsIo9000DigitalOutput3Enabled
		{
			get
			{
				return _isIo9000DigitalOutput3Enabled;
			}
			set
			{
				_isIo9000DigitalOutput3Enabled = value;
				_bodyCrc = null;
				DoDataChanged("IsIo9000DigitalOutput3Enabled");
			}
		}
		public bool IsIo9000DigitalOutput4Enabled
		{
			get
			{
				return _isIo9000DigitalOutput4Enabled;
			}
			set
			{
				_isIo9000DigitalOutput4Enabled = value;
				_bodyCrc = null;
				DoDataChanged("IsIo9000DigitalOutput4Enabled");
			}
		}
		public bool IsIo9000AcRelay1Enabled
		{
			get
			{
				return _isIo9000AcRelay1Enabled;
			}
			set
			{
				_isIo9000AcRelay1Enabled = value;
				_bodyCrc = null;
				DoDataChanged("IsIo9000AcRelay1Enabled");
			}
		}
		public bool IsIo9000AcRelay2Enabled
		{
			get
			{
				return _isIo9000AcRelay2Enabled;
			}
			set
			{
				_isIo9000AcRelay2Enabled = value;
				_bodyCrc = null;
				DoDataChanged("IsIo9000AcRelay2Enabled");
			}
		}
		public bool IsIo9000AcRelay3Enabled
		{
			get
			{
				return _isIo9000AcRelay3Enabled;
			}
			set
			{
				_isIo9000AcRelay3Enabled = value;
				_bodyCrc = null;
				DoDataChanged("IsIo9000AcRelay3Enabled");
			}
		}
		public bool IsIo9000AcRelay4Enabled
		{
			get
			{
				return _isIo9000AcRelay4Enabled;
			}
			set
			{
				_isIo9000AcRelay4Enabled = value;
				_bodyCrc = null;
				DoDataChanged("IsIo9000AcRelay4Enabled");
			}
		}

		/// <summary>
		/// Returns the single internal analog input built in the constructor with index 0.
		/// </summary>
		public IAnalogInputSettings InternalAnalogInputSettings { get { return _internalAnalogInputSettings; } }
		public IAnalogOutputSettings[] InternalAnalogOutputSettings { get { return _internalAnalogOutputSettings.ToArray(); } }
		public IDigitalInputSettings[] InternalDigitalInputSettings { get { return _internalDigitalInputSettings.ToArray(); } }
		public DigitalInputPowerSourceType InternalDigitalInputPowerSourceType
		{
			get
			{
				return _internalDigitalInputPowerSourceType;
			}
			set
			{
				_internalDigitalInputPowerSourceType = value;
				_bodyCrc = null;
				DoDataChanged("InternalDigitalInputPowerSourceType");
			}
		}
		/// <summary>
		/// The internal group has two digital outputs and two AC relays. Each setter stales the
		/// body CRC and raises OnDataChanged with its own property name.
		/// </summary>
		public bool IsInternalDigitalOutput1Enabled
		{
			get
			{
				return _isInternalDigitalOutput1Enabled;
			}
			set
			{
				_isInternalDigitalOutput1Enabled = value;
				_bodyCrc = null;
				DoDataChanged("IsInternalDigitalOutput1Enabled");
			}
		}
		public bool IsInternalDigitalOutput2Enabled
		{
			get
			{
				return _isInternalDigitalOutput2Enabled;
			}
			set
			{
				_isInternalDigitalOutput2Enabled = value;
				_bodyCrc = null;
				DoDataChanged("IsInternalDigitalOutput2Enabled");
			}
		}
		public bool IsInternalAcRelay1Enabled
		{
			get
			{
				return _isInternalAcRelay1Enabled;
			}
			set
			{
				_isInternalAcRelay1Enabled = value;
				_bodyCrc = null;
				DoDataChanged("IsInternalAcRelay1Enabled");
			}
		}
		public bool IsInternalAcRelay2Enabled
		{
			get
			{
				return _isInternalAcRelay2Enabled;
			}
			set
			{
				_isInternalAcRelay2Enabled = value;
				_bodyCrc = null;
				DoDataChanged("IsInternalAcRelay2Enabled");
			}
		}

		/// <summary>
		/// Like the server and memory settings above, these are plain auto-properties outside the
		/// CRC and OnDataChanged path.
		/// </summary>
		public UnitType FlowPaceUnit { get; set; }
		public FlowSourceType FlowPaceSource { get; set; }
		public float FlowPaceInterval { get; set; }
		public UnitType RainTotalizerUnit { get; set; }

		/// <summary>
		/// Subscribers see two kinds of sender. For direct property changes it is this
		/// ProgramSettings with the property name. For forwarded child changes it is the child
		/// itself with the child's own event args.
		/// </summary>
		public event EventHandler<DataChangedEventArgs> OnDataChanged;
		/// <summary>
		/// The handler shared by every child created in the constructor and by the totalizer.
		/// </summary>
		private void OnChildDataChanged(object sender, DataChangedEventArgs eventArgs)
		{
			if (!_handleChildDataChangedEvents) return;

			// The CRC is staled before subscribers are notified. A handler that reads BodyCrc
			// therefore triggers a new FinalizeFile rather than getting the old value.
			_bodyCrc = null;
			if (OnDataChanged != null)
				OnDataChanged(sender, eventArgs);
		}
		/// <summary>
		/// Only raises the event; the setters null _bodyCrc themselves before calling it. It is
		/// virtual, so a subclass that overrides it changes how every setter notifies.
		/// </summary>
		protected virtual void DoDataChanged(string dataName)
		{
			if (OnDataChanged != null)
				OnDataChanged(this, new DataChangedEventArgs(dataName));
		}

		/// <summary>
		/// The public reset calls Clear(true). The constructor instead calls Clear(false) once all
		/// children exist.
		/// </summary>
		public void Clear()
		{
			this.Clear(true);
		}

	}
}
