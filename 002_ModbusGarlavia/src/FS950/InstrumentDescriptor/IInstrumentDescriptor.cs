/*
 * Defines the contract for the instrument descriptor: identity and firmware versions, Modbus
 * addressing, alarm state arrays, per-port sensor types and last measurement times, power, storage
 * and network status, a single Crc, and load or save via file or stream. Unlike the settings
 * records it has no FileNumber or separate header and body CRCs.
 */
using System;
using System.IO;

using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.InstrumentDescriptor
{
  public interface IInstrumentDescriptor
  {

    int RealtimeDataTimeCount { get; }

    byte CurrentVersion { get; }

    byte ModbusAddress { get; set; }

    byte FunctionCode { get; }

    byte Version { get; set; }

    ManufacturerIdType ManufacturerId { get; }

    InstrumentIdType InstrumentId { get; }

    float ApplicationFirmwareVersion { get; set; }

    float BootFirmwareVersion { get; set; }

    byte ProgramTemplateVersion { get; set; }

    byte GeneralSettingsVersion { get; set; }

    ushort DeviceBufferSize { get; set; }

    ushort MaximumResponseTime { get; set; }

    String SerialNumber { get; set; }

    String SiteId { get; set; }

    byte SlaveAddress { get; set; }

    // InstrumentAlarmsAndStatuses
    Boolean[] ChannelAlarmState { get; }

    Boolean[] SystemAlarmState { get; }

    TimeZoneType TimeZoneId { get; set; }

    // InstrumentTimingInformation
    DateTime[] LastMeasurementTimestamps { get; }

    // InstrumentConfigurationInformation
    SensorType[] PortSensors { get; }

    Boolean SensorConfigurationError { get; set; }

    ushort StatusField { get; set; }

    PowerSupplyStatusType PowerSupplyStatus { get; set; }

    bool IsIoModuleDetected { get; set; }

    bool IsRainConnectorDetected { get; set; }

    float DataLogPercentFull { get; set; }

    float PowerSupplyVoltage { get; set; }

    uint TransactionField { get; set; }

    ushort InternalIoHealthField { get; set; }

    ushort SecurityFlag { get; set; }

    ushort Crc { get; }

    /// <summary>
    /// A settable byte array; the interface fixes no length for it.
    /// </summary>
    Byte[] ServerVerificationCode { get; set; }

    UInt32 AlarmSetStatusRegister { get; }

    /// <summary>
    /// Signal strength is signed (SByte, -128 to 127) while quality below is an unsigned byte.
    /// </summary>
    SByte NetworkSignalStrength { get; }

    byte NetworkSignalQuality { get; }

    ModemType ModemType { get; set; }

    event EventHandler<DataChangedEventArgs> OnDataChanged;

    void SetSensorType(byte portNumber, SensorType sensorType);

    /// <summary>
    /// Takes a concrete InstrumentDescriptor by ref, so an implementation may replace the caller's
    /// variable itself, not only change the object it points to.
    /// </summary>
    void CopyTo(ref InstrumentDescriptor destInstrumentDescriptor);

    void Clear();

    void LoadFromFile(String fileName);

    void LoadFromStream(Stream stream);

    void SaveToFile(String fileName);

    void SaveToStream(Stream stream);

    void SaveToFile(String fileName, byte version);

    void SaveToStream(Stream stream, byte version);
  }
}
