/*
 * Exposes one US9000 file log record body: model number, firmware byte, temperature, filtered
 * distance and its sub-measurement list, level, velocity, flow, and echo-loss and spike counts.
 * SensorType is its only settable member.
 */
using System.Collections.Generic;

using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.FileLog
{
  public interface IUs9000RecordBody
  {
    #region Properties

    FileLogRecordType RecordType { get; }

    ushort BodyVersion { get; }

    SenixModelNumberType SenixModelNumber { get; }

    Us9000SensorType SensorType { get; set; }

    byte FirmwareVersion { get; }

    float Temperature { get; }

    float DistanceFiltered { get; }

    float Level { get; }

    float Velocity { get; }

    float Flow { get; }

    float ZeroLevelDistance { get; }

    IList<float> DistanceSubMeasurements { get; }

    byte NumberOfEchoLoss { get; }

    byte NumberOfSpikes { get; }

    bool EchoLoss { get; }

    #endregion
  }
}
