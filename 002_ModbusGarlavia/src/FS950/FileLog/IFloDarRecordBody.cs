using System;
using System.Collections.Generic;

using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.FileLog
{
  /// <summary>
  /// The IFloDar Record Body interface exposes the properties and methods defined
  /// for a FloDar File Log record body.
  /// </summary>
  public interface IFloDarRecordBody : IRecordBodyBase
  {
    float BootFirmwareVersion { get; }

    float ApplicationFirmwareVersion { get; }

    String SerialNumber { get; }

    DateTime CalibrationTime { get; }

    float SurfaceVelocity { get; }

    /// <summary>
    /// Distance, its minimum and maximum, and Velocity are settable, unlike the other measured
    /// values.
    /// </summary>
    float Distance { get; set; }

    float MinimumDistance { get; set; }

    float MaximumDistance { get; set; }

    ushort NumberOfDistanceReadings { get; }

    float Temperature { get; }

    float SurchargeLevel { get; }

    float Pmr { get; }

    float Nos { get; }

    float Level { get; }

    float Velocity { get; set; }

    float Flow { get; }

    /// <summary>
    /// FFT samples; FFTLowIndex and FFTHighIndex bound the span of interest within this list.
    /// </summary>
    IList<ushort> FftData { get; }

    ushort FFTLowIndex { get; }

    ushort FFTHighIndex { get; }
  }
}
