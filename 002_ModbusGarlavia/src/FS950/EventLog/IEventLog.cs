/*
 * Defines the contract for an event log file held in memory: header fields (file number, ids,
 * version and CRCs), the event text list and record list, Clear, load from file or stream, save
 * with or without a version byte, and an OnDataChanged event.
 */
using System;

using Modbus.Garlavia.FS950.Enumerations;
using System.IO;
using System.Collections.Generic;

namespace Modbus.Garlavia.FS950.EventLog
{
  public interface IEventLog
  {
    #region Properties

    byte CurrentVersion { get; }

    byte FileNumber { get; }

    ManufacturerIdType ManufacturerId { get; }

    InstrumentIdType InstrumentId { get; }

    byte Version { get; set; }

    ushort BodyCrc { get; }

    ushort HeaderCrc { get; }

    IList<String> EventStrings { get; }

    IList<IEventLogRecord> EventRecords { get; }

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
