/*
 * Declares the whole program-settings file. Read-only header identity and CRC values sit beside a
 * settable version. It also holds unit choices for each measured quantity and arrays of
 * per-channel, per-alarm, per-program and per-I/O settings objects. Sampler bottle and tube
 * options, relay flags and auxiliary analog calibration follow. Content can be cleared, loaded
 * from a file or stream, and saved with or without an explicit version byte. Changes are announced
 * through OnDataChanged.
 */
using System;
using System.IO;
using Modbus.Garlavia.AS950.Enumerations;
using Modbus.Garlavia.AS950.GeneralSettings;
using Modbus.Garlavia.AS950.MfgSettings;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public interface IProgramSettings
    {
        /// <summary>
        /// CurrentVersion has no setter while Version does, and the save overloads below take an
        /// explicit version byte.
        /// </summary>
        byte CurrentVersion { get; }
        byte FileNumber { get; }
        ManufacturerIdType ManufacturerId { get; }
        InstrumentIdType InstrumentId { get; }

        byte Version { get; set; }
        /// <summary>
        /// Both CRCs are getters only, so callers read them but cannot assign them.
        /// </summary>
        ushort BodyCrc { get; }
        ushort HeaderCrc { get; }

        /// <summary>
        /// Every quantity has its own UnitType member, so changing UnitSystem here does not itself
        /// set any of them.
        /// </summary>
        UnitSystemType UnitSystem { get; set; }
        UnitType PowerSupplyUnit { get; set; }
        UnitType RainUnit { get; set; }
        UnitType CabinetTemperatureUnit { get; set; }

        UnitType FlowUnit { get; set; }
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

        /// <summary>
        /// Getter-only arrays: the array references cannot be replaced through this interface,
        /// though each element's own setters stay reachable.
        /// </summary>
        ILogChannel[] LogChannels { get; }
        IChannelAlarm[] ChannelAlarms { get; }
        ISystemAlarm[] SystemAlarms { get; }

        IFloDarSettings[] FloDarSettings { get; }
        IFloTote3Settings[] FloTote3Settings { get; }
        IAv9000Settings[] Av9000Settings { get; }
        IUs9000Settings[] Us9000Settings { get; }
        IpHSensorSettings[] pHSensorSettings { get; }
        IFlowSettings[] FlowSettings { get; }

        SampleProgramTemplateType SampleProgramTemplate { get; set; }
        BottleQuantityType TotalBottleQuantity { get; set; }
        float TotalBottleVolume { get; set; }
        UnitType BottleVolumeUnit { get; set; }
        float IntakeTubeLength { get; set; }
        UnitType IntakeTubeLengthUnit { get; set; }
        IntakeTubeSizeType IntakeTubeSize { get; set; }

        ISampleProgramSettings[] SampleProgramSettings { get; }
        IAnalogInputSettings[] AnalogInputSettings { get; }
        IAnalogOutputSettings[] AnalogOutputSettings { get; }

        /// <summary>
        /// Four AC relays are separate bool members rather than an array.
        /// </summary>
        bool IsAcRelay1Enabled { get; set; }
        bool IsAcRelay2Enabled { get; set; }
        bool IsAcRelay3Enabled { get; set; }
        bool IsAcRelay4Enabled { get; set; }

        float AuxLowProcessValue { get; set; }
        float AuxHighProcessValue { get; set; }
        UnitType AuxAnalogFlowInputUnit { get; set; }
        /// <summary>
        /// Low and high calibration counts are ushort ADC values, 0 to 65535, paired with the float
        /// process values above.
        /// </summary>
        ushort AuxLowCalibrationAdcCounts { get; set; }
        ushort AuxHighCalibrationAdcCounts { get; set; }

        event EventHandler<DataChangedEventArgs> OnDataChanged;

        void Clear();

        /// <summary>
        /// Loading and saving come in file-name and Stream forms.
        /// </summary>
        void LoadFromFile(string fileName);
        void LoadFromStream(Stream stream);

        void SaveToFile(string fileName);
        void SaveToStream(Stream stream);

        /// <summary>
        /// Same as the plain saves, plus one version byte parameter.
        /// </summary>
        void SaveToFile(string fileName, byte version);
        void SaveToStream(Stream stream, byte version);
    }
}
