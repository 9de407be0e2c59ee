/*
 * Defines one analog input's settings: enable flag, channel type, loop scale, ADC counts at the
 * low and high calibration ends with their matching process values, and pulse width, volume and
 * unit; AnalogInputIndex is read-only.
 */
using System;

using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
  public interface IAnalogInputSettings
  {

    byte AnalogInputIndex { get; }

    Boolean IsEnabled { get; set; }

    ChannelType ParameterType { get; set; }

    LoopScaleType LoopScale { get; set; }

    ushort LowEndCalibrationAdcCounts { get; set; }

    ushort HighEndCalibrationAdcCounts { get; set; }

    Single LowProcessValue { get; set; }

    Single HighProcessValue { get; set; }

    Boolean Type { get; set; }

    Single PulseWidth { get; set; }

    Single PulseFlowVolume { get; set; }

    UnitType PulseVolumeUnit { get; set; }

    void Clear();
  }
}
