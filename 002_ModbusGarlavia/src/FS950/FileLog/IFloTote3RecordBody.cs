/*
 * Exposes one FloTote3 file log record body, read-only: record type and version, firmware, serial
 * and hardware versions, calibration time, point velocity, raw level, conductivity, temperature,
 * level, velocity and flow.
 */
using System;

using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.FileLog
{
  public interface IFloTote3RecordBody
  {
    #region Properties

    FileLogRecordType RecordType { get; }

    ushort BodyVersion { get; }

    float FirmwareVersion { get; }

    String SerialNumber { get; }

    ushort HardwareVersion { get; }

    DateTime CalibrationTime { get; }

    float PointVelocity { get; }

    float RawLevel { get; }

    float Conductivity { get; }

    float Temperature { get; }

    float Level { get; }

    float Velocity { get; }

    float Flow { get; }

    #endregion
  }
}
