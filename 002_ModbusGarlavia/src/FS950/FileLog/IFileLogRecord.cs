/*
 * Describes one file log record: time, record type, data source, body size and CRCs, and a body
 * typed as IRecordBodyBase; GetRecordDate takes an optional instrument id.
 */
using System;

using Modbus.Garlavia.FS950.Enumerations;


namespace Modbus.Garlavia.FS950.FileLog
{
  public interface IFileLogRecord
  {
    #region Properties

    DateTime RecordTime { get; }

    FileLogRecordType RecordType { get; }

    ChannelSourceType DataSource { get; }

    ushort BodySize { get; }

    ushort BodyCrc { get; }

    ushort HeaderCrc { get; }

    IRecordBodyBase RecordBody { get; }

    #endregion

    #region Methods

    DateTime GetRecordDate(int? instrumentId);

    #endregion
  }
}
