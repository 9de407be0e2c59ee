/*
 * The shared minimum of a record body: record type and body version.
 */
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.FileLog
{
  public interface IRecordBodyBase
  {
    #region Properties

    FileLogRecordType RecordType { get; }

    ushort BodyVersion { get; }

    #endregion
  }
}
