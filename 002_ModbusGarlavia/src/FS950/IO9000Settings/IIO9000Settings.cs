/*
 * Defines the contract for the IO9000 module settings record: version and CRCs, manufacture time,
 * model and serial number, and calibration counts, with file or stream load and save. Unlike the
 * other settings records it has no InstrumentId.
 */
using System;
using System.IO;

using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.IO9000Settings
{
  public interface IIO9000Settings
  {
    #region Properties

    byte CurrentVersion { get; }

    byte FileNumber { get; }

    ManufacturerIdType ManufacturerId { get; }

    byte Version { get; set; }

    ushort BodyCrc { get; }

    ushort HeaderCrc { get; }

    DateTime ManufacturingTime { get; set; }

    IO9000ModelType ModelType { get; set; }

    String SerialNumber { get; set; }

    /// <summary>
    /// Each channel has a count pair, one at 4 mA and one at 20 mA; inputs A and B use ADC counts,
    /// outputs A, B and C use DAC counts.
    /// </summary>
    ushort InputACountsAdc4mA { get; set; }

    ushort InputACountsAdc20mA { get; set; }

    ushort InputBCountsAdc4mA { get; set; }

    ushort InputBCountsAdc20mA { get; set; }

    ushort OutputACountsDac4mA { get; set; }

    ushort OutputACountsDac20mA { get; set; }

    ushort OutputBCountsDac4mA { get; set; }

    ushort OutputBCountsDac20mA { get; set; }

    ushort OutputCCountsDac4mA { get; set; }

    ushort OutputCCountsDac20mA { get; set; }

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
}
