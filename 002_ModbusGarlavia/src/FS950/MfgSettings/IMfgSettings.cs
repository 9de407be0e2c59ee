/*
 * Defines the contract for the manufacturing settings record: header fields, manufacture time,
 * serial number and model, ADC counts for supply voltages and the internal 4 to 20 mA input, DAC
 * counts for analog outputs A to C, power type and modem presence, with file or stream load and
 * save.
 */
using System;
using System.IO;

using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.MfgSettings
{
  public interface IMfgSettings
  {
    #region Properties

    byte CurrentVersion { get; }

    byte FileNumber { get; }

    ManufacturerIdType ManufacturerId { get; }

    InstrumentIdType InstrumentId { get; }

    byte Version { get; set; }

    ushort BodyCrc { get; }

    ushort HeaderCrc { get; }

    DateTime ManufacturingTime { get; set; }

    String SerialNumber { get; set; }

    ModelType ModelType { get; set; }

    /// <summary>
    /// Four ADC count values at two points, 8 V and 15 V, once for AC power and once for DC power.
    /// </summary>
    ushort AdcCounts8Vac { get; set; }

    ushort AdcCounts15Vac { get; set; }

    ushort AdcCounts8VdcDcPwr { get; set; }

    ushort AdcCounts15VdcDcPwr { get; set; }

    ushort Internal4mAInputAdcCounts { get; set; }

    ushort Internal20mAInputAdcCounts { get; set; }

    ushort AnalogOutChanA4mADacCounts { get; set; }

    ushort AnalogOutChanA20mADacCounts { get; set; }

    ushort AnalogOutChanB4mADacCounts { get; set; }

    ushort AnalogOutChanB20mADacCounts { get; set; }

    ushort AnalogOutChanC4mADacCounts { get; set; }

    ushort AnalogOutChanC20mADacCounts { get; set; }

    PowerModel PowerType { get; set; }

    bool WirelessModemPresent { get; set; }
    #endregion

    #region Methods

    event EventHandler<DataChangedEventArgs> OnDataChanged;

    void Clear();

    void LoadFromFile(String fileName);

    void LoadFromStream(Stream stream);

    void SaveToFile(String fileName);

    void SaveToStream(Stream stream);

    void SaveToFile(String fileName, byte version);

    void SaveToStream(Stream stream, byte version);

    #endregion

  }

  /// <summary>
  /// No explicit values and the default int backing, so DcPower is 0 and AcPower is 1.
  /// </summary>
  public enum PowerModel
  {
    DcPower,
    AcPower
  }
}
