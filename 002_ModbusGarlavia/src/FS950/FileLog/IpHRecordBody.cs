/*
 * Exposes one pH file log record body, read-only: measured values, calibration slope and offset,
 * electrode resistances, raw ADC counts, five enum states and sub-measurements.
 */
using System;
using System.Collections.Generic;

using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.FileLog
{
  public interface IpHRecordBody
  {
    #region Properties

    FileLogRecordType RecordType { get; }

    ushort BodyVersion { get; }

    float ApplicationFirmwareVersion { get; }

    String SerialNumber { get; }

    float MeasuredpHValue { get; }

    float MeasuredTemperature { get; }

    float MeasuredpHVoltage { get; }

    ushort FilterSize { get; }

    float pHSlope { get; }

    float pHOffset { get; }

    float ActElectrodeResistance { get; }

    float StdElectrodeResistance { get; }

    uint RawSensorAdcCounts { get; }

    uint RawTemperatureAdcCounts { get; }

    /// <summary>
    /// Each enum here is a byte with two values, so 0 means pH, the 4/7/10 buffer, a bad electrode,
    /// 60 Hz and impedance off, in that order.
    /// </summary>
    pHMeasurementType MeasurementType { get; }

    pHBufferType BufferType { get; }

    pHElectrodeStateType ElectrodeState { get; }

    pHAcFrequencyType AcFrequency { get; }

    pHImpedanceStatusType ImpedanceStatus { get; }
    DateTime LastCalibrationDate { get; }

    IList<float> PHSubMeasurements { get; }

    #endregion
  }
}
