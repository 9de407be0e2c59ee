/*
 * Exposes one AV9000 file log record body, read-only: record type and body version, firmware and
 * serial number, raw and compensated readings, level, velocity and flow, and a diagnostic file
 * object.
 */
using System;

using Modbus.Garlavia.FS950.Enumerations;
using Modbus.Garlavia.AV9000.Diagnostics;

namespace Modbus.Garlavia.FS950.FileLog
{
  public interface IAv9000RecordBody
  {
    #region Properties

    FileLogRecordType RecordType { get; }

    ushort BodyVersion { get; }

    float FirmwareVersion { get; }

    String SerialNumber { get; }

    float CompensatedLevel { get; }

    float RawVelocity { get; }

    float RawTemperature { get; }

    float RawGain { get; }

    uint MeasurementFlag { get; }

    float RawLevel { get; }

    ushort BestScale { get; }

    ushort Bins { get; }

    float Level { get; }

    float Velocity { get; }

    float Flow { get; }

    AV9000DiagnosticFile DiagFile { get; }

    #endregion
  }
}
