using System;
using System.Linq;
using System.Text;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.EventLog
{
    /// <summary>
    /// Represents an event log record at the Modbus-application layer.
    /// </summary>
    public class EventLogRecord : IEventLogRecord, IComparable, IComparable<EventLogRecord>
    {
        /// <summary>
        /// Version 1 event log record size.
        /// </summary>
        private const int Version1RecordSize = 64;

        /// <summary>
        /// Version 1 event log parameter data blocks size.
        /// </summary>
        private const int Version1DataSize = 25;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventLogRecord"/> class.
        /// </summary>
        /// <param name="owner">
        /// The event log to which this record belongs.
        /// </param>
        /// <param name="secondsSinceY2K">
        /// The seconds since the GARLAVIA Year 2000, when the event occurred.
        /// </param>
        /// <param name="eventId">
        /// The event identifier.
        /// </param>
        /// <param name="param1DataType">
        /// The data type of the first parameter.
        /// </param>
        /// <param name="param1Precision">
        /// The precision of the first parameter.
        /// </param>
        /// <param name="param1Data">
        /// The first parameter data.
        /// </param>
        /// <param name="param2DataType">
        /// The data type of the second parameter.
        /// </param>
        /// <param name="param2Precision">
        /// The precision of the second parameter.
        /// </param>
        /// <param name="param2Data">
        /// The second parameter data.
        /// </param>
        /// <param name="crc">
        /// The event log record CRC.
        /// </param>
        internal EventLogRecord(
            EventLog owner,
            uint secondsSinceY2K,
            ushort eventId,
            EventDataType param1DataType,
            byte param1Precision,
            byte[] param1Data,
            EventDataType param2DataType,
            byte param2Precision,
            byte[] param2Data,
            ushort crc)
        {
            this.Owner = owner;

            this.SecondsSinceY2K = secondsSinceY2K;
            // The DateTime is derived once, here. Both forms are kept because the seconds value is
            // what gets written and compared.
            this.RecordTime = Y2KTime.TimeFromSeconds(secondsSinceY2K);

            this.EventId = eventId;

            this.Param1DataType = param1DataType;
            this.Param1Precision = param1Precision;
            // An unknown data type throws ArgumentOutOfRangeException. Data shorter than the type
            // needs, such as under 8 bytes for Float64, also throws, so a malformed record fails
            // here at construction.
            this.Parmeter1Data = ParameterDataToObject(param1DataType, param1Data);

            this.Param2DataType = param2DataType;
            this.Param2Precision = param2Precision;
            this.Parmeter2Data = ParameterDataToObject(param2DataType, param2Data);

            this.Crc = crc;

            // ParameterDataToObject returns null only for EventDataType.None, so this forces the
            // precision of an empty parameter to 0, whatever the caller passed. GetBytesVersion1
            // then writes a zero precision byte for it.
            if (this.Parmeter1Data == null)
            {
                this.Param1DataType = EventDataType.None;
                this.Param1Precision = 0;
            }

            if (this.Parmeter2Data == null)
            {
                this.Param2DataType = EventDataType.None;
                this.Param2Precision = 0;
            }
        }

        /// <summary>
        /// Gets the event log to which this record belongs.
        /// </summary>
        internal EventLog Owner { get; private set; }

        /// <summary>
        /// Gets the record time as seconds that have elapsed since the start of the GARLAVIA Year 2000.
        /// </summary>
        public uint SecondsSinceY2K { get; private set; }

        /// <summary>
        /// Gets the record time as <see cref="DateTime"/> value.
        /// </summary>
        public DateTime RecordTime { get; private set; }

        /// <summary>
        /// Gets the event identifier.
        /// </summary>
        public ushort EventId { get; private set; }

        /// <summary>
        /// Gets the data type of the first parameter.
        /// </summary>
        public EventDataType Param1DataType { get; private set; }

        /// <summary>
        /// Gets the (minimum) precision of the first parameter.
        /// </summary>
        public byte Param1Precision { get; private set; }

        /// <summary>
        /// Gets the first parameter.
        /// </summary>
        /// <remarks>
        /// Use <see cref="Param1DataType"/> to determine what type of object this returns.
        /// </remarks>
        public object Parmeter1Data { get; private set; }

        /// <summary>
        /// Gets the data type of the second parameter.
        /// </summary>
        public EventDataType Param2DataType { get; private set; }

        /// <summary>
        /// Gets the (minimum) precision of the second parameter.
        /// </summary>
        public byte Param2Precision { get; private set; }

        /// <summary>
        /// Gets the second parameter.
        /// </summary>
        /// <remarks>
        /// Use <see cref="Param2DataType"/> to determine what type of object this returns.
        /// </remarks>
        public object Parmeter2Data { get; private set; }

        /// <summary>
        /// Gets the event log record CRC.
        /// </summary>
        public ushort Crc { get; private set; }

        /// <summary>
        /// Gets the formatted, textual event identifier.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents the event identifier.
        /// </returns>
        /// <remarks>
        /// This uses the event identifer and the <see cref="EventLog"/> the record belongs to, to get a textual
        /// event identifier. This is similar to the string displayed when pressing the Description button after
        /// downloading the .elg file in a GARLAVIA Modbus application.
        /// </remarks>
        public string GetEventIdText()
        {
            try
            {
                // With no owner, or an ID beyond the owner's string table, the ID is shown as a
                // plain decimal number. For example, 17 gives "17".
                return Owner == null ? EventId.ToString("D") :
                    (EventId >= Owner.EventStrings.Count ? EventId.ToString("D") : Owner.EventStrings[EventId]);
            }
            catch (Exception ex)
            {
                // Any failure in the lookup is wrapped, so callers see only
                // InvalidOperationException.
                throw new InvalidOperationException("EventLogRecord.GetEventIdText() failed.", ex);
            }
        }

        /// <summary>
        /// Gets textual representations of the event parameters, if any.
        /// </summary>
        /// <param name="parameter1">
        /// A textual representation of <see cref="Parmeter1Data"/> using <see cref="Param1DataType"/> and
        /// <see cref="Param1Precision"/>.
        /// </param>
        /// <param name="parameter2">
        /// A textual representation of <see cref="Parmeter2Data"/> using <see cref="Param2DataType"/> and
        /// <see cref="Param2Precision"/>.
        /// </param>
        public void GetFormattedParameterDataStrings(out string parameter1, out string parameter2)
        {
            try
            {
                // A cast or type mismatch in either parameter yields an empty string for that
                // parameter only. The other parameter is still formatted.
                parameter1 = GetFormattedParameterDataString(Param1DataType, Param1Precision, Parmeter1Data);
            }
            catch
            {
                parameter1 = String.Empty;
            }

            try
            {
                parameter2 = GetFormattedParameterDataString(Param2DataType, Param2Precision, Parmeter2Data);
            }
            catch
            {
                parameter2 = String.Empty;
            }
        }

        /// <summary>
        /// Gets a textual representation of the an event parameter.
        /// </summary>
        /// <param name="dataType">
        /// The data type that <paramref name="data"/> should be converted to and how it should be formatted.
        /// </param>
        /// <param name="precision">
        /// The desired precision of the <paramref name="data"/>.
        /// </param>
        /// <param name="data">
        /// The data to convert/format.
        /// </param>
        /// <returns>
        /// A <see cref="string"/> representing <paramref name="data"/>.
        /// </returns>
        private static string GetFormattedParameterDataString(
            EventDataType dataType,
            byte precision,
            object data)
        {
            switch (dataType)
            {
                case EventDataType.None:
                    return String.Empty;

                case EventDataType.UInt32Decimal:
                    // Precision is the minimum number of digits, padded with leading zeros. For
                    // example, 42 with precision 5 gives "00042".
                    return ((uint) data).ToString(String.Format("D{0}", precision));

                case EventDataType.Int32Decimal:
                    return ((int) data).ToString(String.Format("D{0}", precision));

                case EventDataType.UInt32Hexidecimal:
                    return "0x" + ((uint) data).ToString(String.Format("X{0}", precision));

                case EventDataType.Int32Hexidecimal:
                    // For a negative int, the X format writes the two's-complement bits. For
                    // example, -1 gives "0xFFFFFFFF" whatever the precision is.
                    return "0x" + ((int) data).ToString(String.Format("X{0}", precision));

                case EventDataType.Float32:
                    // For floats, precision is the number of decimal places, so 3.14159 with
                    // precision 2 gives "3.14". The decimal separator follows the current culture.
                    return ((float) data).ToString(String.Format("F{0}", precision));

                case EventDataType.Float64:
                    return ((double) data).ToString(String.Format("F{0}", precision));

                case EventDataType.Text:
                    // Text ignores the precision byte.
                    return (string) data;

                default:
                    throw new ArgumentOutOfRangeException("dataType");
            }
        }

        /// <summary>
        /// Converts the parameter data from an event log record to a native .NET object representation.
        /// </summary>
        /// <param name="parameterDataType">
        /// The data type of the parameter to convert.
        /// </param>
        /// <param name="parameterData">
        /// The parameter data, if any, to convert.
        /// </param>
        /// <returns>
        /// A .NET object representation of the event parameter data.
        /// </returns>
        private static object ParameterDataToObject(EventDataType parameterDataType, byte[] parameterData)
        {
            if (parameterDataType == EventDataType.None)
                return null;

            switch (parameterDataType)
            {
                case EventDataType.UInt32Decimal:
                case EventDataType.UInt32Hexidecimal:
                    return BitConverter.ToUInt32(parameterData, 0);

                case EventDataType.Int32Decimal:
                case EventDataType.Int32Hexidecimal:
                    return BitConverter.ToInt32(parameterData, 0);

                case EventDataType.Float32:
                    return BitConverter.ToSingle(parameterData, 0);

                case EventDataType.Float64:
                    return BitConverter.ToDouble(parameterData, 0);

                // The field is padded to a fixed length with NUL bytes, and TrimEnd drops that
                // padding. A null array throws here.
                case EventDataType.Text:
                    // Technically, the strings from the device should be ASCII, but GARLAVIA and other
                    // devices have a habit of sending UTF8 strings, for example when they contain
                    // µ. So, this uses UTF8.
                    return Encoding.UTF8.GetString(parameterData, 0, parameterData.Length).TrimEnd('\0');

                default:
                    throw new ArgumentOutOfRangeException("parameterDataType");
            }
        }

        /// <summary>
        /// Converts event parameter data to its binary representation.
        /// </summary>
        /// <param name="dataType">
        /// The type of data to convert.
        /// </param>
        /// <param name="data">
        /// The data to convert, if any.
        /// </param>
        /// <returns>
        /// A binary representation of the parameter data.
        /// </returns>
        private static byte[] GetEventData(EventDataType dataType, object data)
        {
            if (dataType == EventDataType.None)
                return null;

            switch (dataType)
            {
                case EventDataType.UInt32Decimal:
                case EventDataType.UInt32Hexidecimal:
                    // BitConverter uses the host byte order, so the parameter bytes are written in
                    // the same order that ParameterDataToObject reads them.
                    return BitConverter.GetBytes((uint) data);

                case EventDataType.Int32Decimal:
                case EventDataType.Int32Hexidecimal:
                    return BitConverter.GetBytes((int) data);

                case EventDataType.Float32:
                    return BitConverter.GetBytes((float) data);

                case EventDataType.Float64:
                    return BitConverter.GetBytes((double) data);

                case EventDataType.Text:
                    // Technically, the strings from the device should be ASCII, but GARLAVIA and other
                    // devices have a habit of sending UTF8 strings, for example when they contain
                    // µ. So, this uses UTF8.
                    return Encoding.UTF8.GetBytes((string) data);

                default:
                    throw new ArgumentOutOfRangeException("dataType");
            }
        }

        /// <summary>
        /// Gets the binary representation of the event log record.
        /// </summary>
        /// <param name="version">
        /// The version number the binary representation should use.
        /// </param>
        /// <returns>
        /// The binary representation of the event log record.
        /// </returns>
        /// <remarks>
        /// This is primarily for dealing with reading/writing event log files.
        /// </remarks>
        internal byte[] GetBytes(byte version)
        {
            // Version 1 is the only layout written. Any other version throws.
            if (version == 1)
            {
                return this.GetBytesVersion1();
            }

            throw new InvalidOperationException(
                String.Format("Event log version '{0}' is not supported.", version));
        }

        private byte[] GetBytesVersion1()
        {
            // Version 1 layout, 64 bytes in all: 0-1 a fixed 0xAAAA marker, 2-5 seconds since Y2K,
            // 6-7 event ID, 8 and 9 parameter 1 type and precision, 10-34 parameter 1 data, 35 and
            // 36 parameter 2 type and precision, 37-61 parameter 2 data, and 62-63 the CRC. For
            // example, 10 + 25 = 35 and 37 + 25 = 62. The CRC is computed over bytes 0 through 61
            // of this buffer, so it always reflects the current fields, never the stored Crc
            // property.
            byte[] recordData = new byte[Version1RecordSize];
            byte[] eventData = new byte[Version1DataSize];
            byte[] parameterBytes;

            // Unk, swapped
            Array.Copy(BitConverter.GetBytes((ushort) 0xaaaa), 0, recordData, 0, 2);

            // Record date/time, swapped
            Array.Copy(BitConverter.GetBytes(this.SecondsSinceY2K), 0, recordData, 2, 4);

            // Event ID, swapped
            Array.Copy(BitConverter.GetBytes(this.EventId), 0, recordData, 6, 2);

            // Parameter 1 data type
            recordData[8] = (byte) this.Param1DataType;

            // Parameter 1 precision
            recordData[9] = this.Param1Precision;

            // Parameter 1, swapped
            parameterBytes = GetEventData(this.Param1DataType, this.Parmeter1Data);
            Array.Clear(eventData, 0, Version1DataSize);
            if (parameterBytes != null)
            {
                // Data longer than the 25-byte field makes Array.Copy throw. Text must therefore
                // encode to at most 25 UTF-8 bytes, and a character such as µ takes 2 of them.
                Array.Copy(parameterBytes, 0, eventData, 0, parameterBytes.Length);
            }

            Array.Copy(eventData, 0, recordData, 10, Version1DataSize);

            // Parameter 2 data type
            recordData[35] = (byte) this.Param2DataType;

            // Parameter 2 precision
            recordData[36] = this.Param2Precision;

            // Parameter 2, swapped
            parameterBytes = GetEventData(this.Param2DataType, this.Parmeter2Data);
            // The eventData buffer is shared by both parameters, so it must be zeroed here.
            // Otherwise a shorter parameter 2, such as a 4-byte integer after a long text, would
            // keep the tail of parameter 1 in bytes 4 to 24.
            Array.Clear(eventData, 0, Version1DataSize);
            if (parameterBytes != null)
            {
                Array.Copy(parameterBytes, 0, eventData, 0, parameterBytes.Length);
            }

            Array.Copy(eventData, 0, recordData, 37, Version1DataSize);

            // Record CRC
            Array.Copy(
                BitConverter.GetBytes(Utility.ReverseBytes(ModbusChecksum.CalculateCrc(recordData, 0, 62))),
                0,
                recordData,
                62,
                2);

            return recordData;
        }

        #region IComparable and IComparable<EventLogRecord> Members

        public int CompareTo(object obj)
        {
            // A non-null record sorts after null.
            if (obj == null)
                return 1;

            EventLogRecord eventLogRecord = obj as EventLogRecord;
            // Comparing against an object of any other type throws ArgumentException instead of
            // returning an order.
            if (eventLogRecord == null)
                throw new ArgumentException("An EventLogRecord object is required for comparison.", "obj");

            return this.CompareTo(eventLogRecord);
        }

        public int CompareTo(EventLogRecord other)
        {
            if (other == null)
                return 1;

            // Records are ordered only by their time in whole seconds. Two different events logged
            // in the same second compare as 0.
            if (this.SecondsSinceY2K > other.SecondsSinceY2K)
                return 1;

            if (this.SecondsSinceY2K < other.SecondsSinceY2K)
                return -1;

            return 0;
        }

        public static int Compare(EventLogRecord first, EventLogRecord second)
        {
            // The same reference, including two nulls, compares as equal before any null check.
            if (ReferenceEquals(first, second))
                return 0;

            if (ReferenceEquals(first, null))
                return 1;

            return first.CompareTo(second);
        }

        #endregion

        public override bool Equals(object obj)
        {
            EventLogRecord eventLogRecord = obj as EventLogRecord;
            if (ReferenceEquals(eventLogRecord, null))
                return false;

            // Equality follows CompareTo, so two records with the same SecondsSinceY2K are equal
            // even when their event IDs or parameters differ.
            return 0 == this.CompareTo(eventLogRecord);
        }

        public override int GetHashCode()
        {
            // The hash uses only the time, which keeps it consistent with Equals. Values above
            // int.MaxValue wrap to negative numbers under the default unchecked cast.
            return (int) this.SecondsSinceY2K;
        }

        public static bool operator ==(EventLogRecord first, EventLogRecord second)
        {
            // Two nulls are equal, and null never equals a record. Otherwise the result follows
            // Equals, meaning the same second.
            if (ReferenceEquals(first, null))
                return ReferenceEquals(second, null);
            else
                return first.Equals(second);
        }

        public static bool operator !=(EventLogRecord first, EventLogRecord second)
        {
            return !(first == second);
        }

        public static bool operator <(EventLogRecord first, EventLogRecord second)
        {
            return Compare(first, second) < 0;
        }

        public static bool operator >(EventLogRecord first, EventLogRecord second)
        {
            return Compare(first, second) > 0;
        }
    }
}
