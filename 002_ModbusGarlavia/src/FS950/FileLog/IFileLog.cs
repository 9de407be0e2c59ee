/*
 * Defines the contract for a file log held in memory, with the same header, Clear, load, save and
 * OnDataChanged members as the event log contract but a single list of IFileLogRecord entries.
 * Version is settable while CurrentVersion is read-only.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.FileLog
{
  public interface IFileLog
  {
    #region Properties

    byte CurrentVersion { get; }

    byte FileNumber { get; }

    ManufacturerIdType ManufacturerId { get; }

    InstrumentIdType InstrumentId { get; }

    byte Version { get; set; }

    ushort BodyCrc { get; }

    ushort HeaderCrc { get; }

    IList<IFileLogRecord> Records { get; }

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
