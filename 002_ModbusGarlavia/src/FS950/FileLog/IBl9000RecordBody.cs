/*
 * Exposes one BL9000 file log record body, read-only: record type and version, firmware,
 * instrument id and serial number, level and flow, raw ADC counts, gain and offset held as double,
 * last calibration time and several ushort status fields.
 */
using System;

using Modbus.Garlavia.FS950.Enumerations;
using Modbus.Garlavia.AV9000.Diagnostics;

namespace Modbus.Garlavia.FS950.FileLog
{
  public interface IBl9000RecordBody
  {
    #region Properties

    FileLogRecordType RecordType { get; }

    ushort BodyVersion { get; }

    byte ApplicationFirmwareVersion { get; }

    byte InstrumentID { get; }

    String SerialNumber { get; }

    float Level { get; }

    ushort LowPressure { get; }

    ushort PluggedBubbler { get; }

    ushort SensorType { get; }

    float BubblerVelocity { get; }

    ushort BubblerUseVelocity { get; }

    uint LevelADCCount { get; }

    double BubblerLevelGain { get; }

    double BubblerLevelOffset { get; }

    float UncalibratedLevel { get; }

    uint TankPressureADCCount { get; }

    DateTime LastCalibrationTime { get; }

    float Flow { get; }

    #endregion
  }
}
