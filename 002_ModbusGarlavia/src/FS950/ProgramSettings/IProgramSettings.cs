/*
 * Defines the full program settings of the instrument. It has a header (version, file number,
 * manufacturer and instrument ids, and header and body CRCs), call intervals and modem options, a
 * unit for each loggable quantity, and fixed arrays of per-channel and per-sensor settings
 * objects. It also covers IO9000 and internal I/O, flow pacing, and four sensor ports with display
 * timing. Data is loaded from and saved to a file or stream, optionally at a chosen version, and a
 * change event reports edits. Clear resets everything.
 */
using System;
using System.IO;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public interface IProgramSettings
    {
        /// <summary>
        /// Gives the settings as an XML string, alongside the binary Save methods.
        /// </summary>
        string GetXMLString();

        /// <summary>
        /// CurrentVersion can only be read and Version can be set. The SaveToFile and SaveToStream
        /// overloads that take a version let a caller write a version other than the current one.
        /// </summary>
        byte CurrentVersion { get; }
        byte FileNumber { get; }
        ManufacturerIdType ManufacturerId { get; }
        InstrumentIdType InstrumentId { get; }
        byte Version { get; set; }
        /// <summary>
        /// Both CRCs can only be read, so callers cannot set them directly.
        /// </summary>
        ushort BodyCrc { get; }
        ushort HeaderCrc { get; }

        // common
        CallInterval PrimaryServerCallInterval { get; set; }
        CallInterval SecondaryServerCallInterval { get; set; }
        CallInterval SMSCallInterval { get; set; }
        MemoryMode MemoryMode { get; set; }
        bool ModemDisabled { get; set; }
        UnitSystemType UnitSystem { get; set; }

        #region Loggable Channels
        // loggable channels
        UnitType PowerSupplyUnit { get; set; }
        UnitType RainUnit { get; set; }
        UnitType FlowUnit { get; set; }
        UnitType FlowVolumeUnit { get; set; }
        UnitType LevelUnit { get; set; }
        UnitType VelocityUnit { get; set; }
        UnitType TemperatureUnit { get; set; }
        UnitType SurfaceVelocityUnit { get; set; }
        UnitType DistanceUnit { get; set; }
        UnitType MinimumDistanceUnit { get; set; }
        UnitType MaximumDistanceUnit { get; set; }
        UnitType DistanceCountsUnit { get; set; }
        UnitType SurchargeLevelUnit { get; set; }
        UnitType PmrUnit { get; set; }
        UnitType NosUnit { get; set; }
        UnitType ConductivityUnit { get; set; }
        UnitType SurchargeVelocityUnit { get; set; }
        UnitType GainUnit { get; set; }
        UnitType MeasurementFlagUnit { get; set; }
        UnitType RawLevelUnit { get; set; }
        UnitType pHUnit { get; set; }
        UnitType BestScaleUnit { get; set; }
        UnitType BinsUnit { get; set; }
        UnitType AnalogInputAUnit { get; set; }
        UnitType AnalogInputBUnit { get; set; }
        UnitType AnalogInputOnBoardUnit { get; set; }
        #endregion
        #region Channels
        /// <summary>
        /// The array properties have only getters, so callers cannot swap an array, but they can
        /// still replace its elements.
        /// </summary>
        ILogChannel[] LogChannels { get; }
        IChannelAlarm[] ChannelAlarms { get; }
        ISystemAlarm[] SystemAlarms { get; }
        /// <summary>
        /// Alarm recipients are a concrete type, not an interface, and channel alarms and system
        /// alarms each have their own list.
        /// </summary>
        AlarmRecipients AlarmRecipients { get; }
        AlarmRecipients SystemAlarmRecipients { get; }
        IFloDarSettings[] FloDarSettings { get; }
        IFloTote3Settings[] FloTote3Settings { get; }
        IAv9000Settings[] Av9000Settings { get; }
        ITotalizerSettings TotalizerSettings { get; }
        IUs9000Settings[] Us9000Settings { get; }
        IBl9000Settings[] Bl9000Settings { get; }
        IpHSensorSettings[] pHSensorSettings { get; }
        IFlowSettings[] FlowSettings { get; }
        #endregion
        /// <summary>
        /// IO9000 analog inputs, analog outputs and digital inputs are arrays. Below them, the
        /// internal analog input is a single object.
        /// </summary>
        IAnalogInputSettings[] Io9000AnalogInputSettings { get; }
        IAnalogOutputSettings[] Io9000AnalogOutputSettings { get; }
        IDigitalInputSettings[] Io9000DigitalInputSettings { get; }
        DigitalInputPowerSourceType Io9000DigitalInputPowerSourceType { get; set; }
        /// <summary>
        /// IO9000 exposes four digital outputs and four AC relays as separate flags, while the
        /// internal I/O below has two of each.
        /// </summary>
        bool IsIo9000DigitalOutput1Enabled { get; set; }
        bool IsIo9000DigitalOutput2Enabled { get; set; }
        bool IsIo9000DigitalOutput3Enabled { get; set; }
        bool IsIo9000DigitalOutput4Enabled { get; set; }
        bool IsIo9000AcRelay1Enabled { get; set; }
        bool IsIo9000AcRelay2Enabled { get; set; }
        bool IsIo9000AcRelay3Enabled { get; set; }
        bool IsIo9000AcRelay4Enabled { get; set; }
        IAnalogInputSettings InternalAnalogInputSettings { get; }
        IAnalogOutputSettings[] InternalAnalogOutputSettings { get; }
        IDigitalInputSettings[] InternalDigitalInputSettings { get; }
        DigitalInputPowerSourceType InternalDigitalInputPowerSourceType { get; set; }
        bool IsInternalDigitalOutput1Enabled { get; set; }
        bool IsInternalDigitalOutput2Enabled { get; set; }
        bool IsInternalAcRelay1Enabled { get; set; }
        bool IsInternalAcRelay2Enabled { get; set; }
        UnitType FlowPaceUnit { get; set; }
        /// <summary>
        /// Pacing is set by a source, an interval given as a float, and a unit.
        /// </summary>
        FlowSourceType FlowPaceSource { get; set; }
        float FlowPaceInterval { get; set; }
        // misc
        UnitType RainTotalizerUnit { get; set; }

        /// <summary>
        /// The same event type appears on ITotalizerSettings, so both raise DataChangedEventArgs.
        /// </summary>
        event EventHandler<DataChangedEventArgs> OnDataChanged;

        void Clear();
        /// <summary>
        /// Each load has a file overload and a stream overload, and the save methods mirror them.
        /// </summary>
        void LoadFromFile(String fileName);
        void LoadFromStream(Stream stream);
        void SaveToFile(String fileName);
        void SaveToStream(Stream stream);
        /// <summary>
        /// These overloads take an explicit version byte for the output format. The two above take
        /// none.
        /// </summary>
        void SaveToFile(String fileName, byte version);
        void SaveToStream(Stream stream, byte version);

        /// <summary>
        /// Each of the four ports pairs an Int32 with a sensor type, following the same pattern
        /// numbered 1 to 4.
        /// </summary>
        Int32 Port1 { get; set; }
        SensorType Port1SensorType { get; set; }
        Int32 Port2 { get; set; }
        SensorType Port2SensorType { get; set; }
        Int32 Port3 { get; set; }
        SensorType Port3SensorType { get; set; }
        Int32 Port4 { get; set; }
        SensorType Port4SensorType { get; set; }

        /// <summary>
        /// Each port pairs an Int32 display time with a DateTime end time.
        /// </summary>
        Int32 Port1DisplayTime { get; set; }
        DateTime Port1DisplayEndTime { get; set; }
        Int32 Port2DisplayTime { get; set; }
        DateTime Port2DisplayEndTime { get; set; }
        Int32 Port3DisplayTime { get; set; }
        DateTime Port3DisplayEndTime { get; set; }
        Int32 Port4DisplayTime { get; set; }
        DateTime Port4DisplayEndTime { get; set; }
    }
}
