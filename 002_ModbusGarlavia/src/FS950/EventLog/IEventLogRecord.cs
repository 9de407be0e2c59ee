/*
 * Describes one event log record: a time as seconds since Y2K and as a DateTime, an event id, two
 * typed parameters each with a precision, a CRC, and text helpers.
 */
using System;

using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.EventLog
{
  public interface IEventLogRecord
  {
    uint SecondsSinceY2K { get; }
    DateTime RecordTime { get; }
    ushort EventId { get; }
    EventDataType Param1DataType { get; }
    byte Param1Precision { get; }
    Object Parmeter1Data { get; }
    EventDataType Param2DataType { get; }
    byte Param2Precision { get; }
    Object Parmeter2Data { get; }
    ushort Crc { get; }

    String GetEventIdText();
    void GetFormattedParameterDataStrings(out String parameter1, out String parameter2);
  }
}
