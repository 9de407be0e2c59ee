/*
 * Reads and writes one framed log record and its XML form. The binary frame is a 14-byte header
 * followed by the body bytes. LoadFromStream checks the 0xAAAA marker and the header CRC, reads
 * the whole body, checks the body CRC, and only then hands the bytes to a body class chosen by the
 * record type. SaveToStream runs the same steps in reverse and pads to an even length. Either
 * method moves the stream back to where the record started if it fails, which lets FileLog's
 * scanner resume from that point. GetRecordDate converts the stored time from UTC into a zone
 * chosen from a numeric table.
 */
namespace Modbus.Garlavia.FS950.FileLog
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using Modbus.Garlavia.FS950.Enumerations;

    /// <summary>
    /// The file log record.
    /// </summary>
    public class FileLogRecord : IFileLogRecord, IXmlSerializable
    {
        #region Constants and Fields

        /// <summary>
        /// Size of the header.
        /// </summary>
        private const int HeaderSize = 14;

        /// <summary>
        /// Start of record indicator.
        /// </summary>
        private const ushort StartOfRecordValue = 0xAAAA;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FileLogRecord"/> class.
        /// </summary>
        public FileLogRecord()
        {
            // The defaults describe an empty record: no body, zero sizes and CRCs, and a type of
            // Unknown, which neither body switch accepts.
            this.RecordTime = Y2KTime.Y2K;
            this.RecordType = FileLogRecordType.Unknown;
            this.DataSource = ChannelSourceType.Logger;
            this.BodySize = 0;
            this.BodyCrc = 0;
            this.HeaderCrc = 0;
            // RecordBody has a private setter, so only LoadFromStream or ReadXml can give it a
            // value. Until one of them does, SaveToStream rejects the record.
            this.RecordBody = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the record time.
        /// </summary>
        public DateTime RecordTime { get; private set; }

        /// <summary>
        /// Gets the type of the record.
        /// </summary>
        public FileLogRecordType RecordType { get; private set; }

        /// <summary>
        /// Gets the data source.
        /// </summary>
        public ChannelSourceType DataSource { get; private set; }

        /// <summary>
        /// Gets the size of the body.
        /// </summary>
        public ushort BodySize { get; private set; }

        /// <summary>
        /// Gets the body Cyclic Redundancy Check component
        /// </summary>
        public ushort BodyCrc { get; private set; }

        /// <summary>
        /// Gets the header Cyclic Redundancy Check component
        /// </summary>
        public ushort HeaderCrc { get; private set; }

        /// <summary>
        /// Gets the record body.
        /// </summary>
        /// <value>The record body.</value>
        public IRecordBodyBase RecordBody { get; private set; }

        #endregion


        #region Methods

        /// <summary>
        /// Loads a file log record from the specified stream.
        /// </summary>
        /// <param name="stream">The specified stream.</param>
        internal void LoadFromStream(Stream stream)
        {
            // This check sits outside the try so the ArgumentNullException reaches the caller as
            // it is, instead of being wrapped into an InvalidOperationException by the catch
            // below.
            if(stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            // The value -1 means the start position was never read, for example because reading
            // Position threw. In that case the catch does not try to seek back.
            var startPosition = -1L;

            try
            {
                startPosition = stream.Position;

                // Read the header
                var buffer = new byte[FileLogRecord.HeaderSize];
                // Header layout: bytes 0-1 marker, 2-5 time in seconds for Y2KTime, 6 record type,
                // 7 data source, 8-9 body size, 10-11 body CRC, 12-13 header CRC.
                stream.Read(buffer, 0, FileLogRecord.HeaderSize);

                // Both marker bytes are 0xAA, so this test gives the same result whatever byte
                // order BitConverter uses.
                if(BitConverter.ToUInt16(buffer, 0) != FileLogRecord.StartOfRecordValue)
                {
                    throw new InvalidOperationException("File log record not found at the current stream position.");
                }

                // Set the members
                this.RecordTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(buffer, 2));
                // The type and the source are single raw bytes cast straight to their enums. A
                // value that is not supported only fails later, in LoadRecordBodyFromBytes.
                this.RecordType = (FileLogRecordType)buffer[6];
                this.DataSource = (ChannelSourceType)buffer[7];
                this.BodySize = BitConverter.ToUInt16(buffer, 8);
                this.BodyCrc = BitConverter.ToUInt16(buffer, 10);
                this.HeaderCrc = BitConverter.ToUInt16(buffer, 12);

                // The CRC covers bytes 0-11, which is everything except the stored CRC itself. The
                // result goes through Utility.ReverseBytes, the same step SaveToStream uses, so a
                // written value compares equal when read back.
                var expectedHeaderCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, 12));

                if (expectedHeaderCrc != HeaderCrc)
                {
                    throw new InvalidOperationException("File log record header CRC mismatch.");
                }

                // Load the body itself
                var bodyBytes = new byte[this.BodySize];
                // Stream.Read may return fewer bytes than requested, so this loop keeps reading
                // until BodySize bytes have arrived. For example, with a BodySize of 10 and a
                // first read of 6, the second read asks for the remaining 4.
                int bodyRead = 0;
                while (bodyRead < this.BodySize)
                {
                    int n = stream.Read(bodyBytes, bodyRead, this.BodySize - bodyRead);
                    // A read that returns 0 means the stream ended before the body was complete.
                    if (n <= 0)
                    {
                        throw new InvalidOperationException("File log record body is truncated.");
                    }
                    bodyRead += n;
                }

                // The body CRC is checked before any body class parses the bytes, so a corrupt
                // body never reaches LoadFromBytes.
                if (Utility.ReverseBytes(ModbusChecksum.CalculateCrc(bodyBytes, 0, this.BodySize)) != this.BodyCrc)
                {
                    throw new InvalidOperationException("File log record body CRC mismatch.");
                }
                // RecordType is already set from header byte 6, and the switch inside uses it to
                // pick the body class.
                this.LoadRecordBodyFromBytes(bodyBytes);
            }
            catch(Exception ex)
            {
                // Moving back to the record start lets the caller decide where to search next.
                // FileLog's loader then seeks one byte past this start and looks for the next
                // marker.
                if(startPosition >= 0)
                {
                    stream.Position = startPosition;
                }

                // An InvalidOperationException is passed on unchanged. Any other exception, such
                // as the ArgumentOutOfRangeException for an unsupported type or an I/O error, is
                // wrapped, so callers only need to catch one exception type.
                if (ex is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("Error loading file log record from stream.", ex);
            }
        }

        /// <summary>
        /// Saves the log record to a stream.
        /// </summary>
        /// <param name="stream">
        /// The stream to write the record to.
        /// </param>
        internal void SaveToStream(Stream stream)
        {
            // The null check is outside the try for the same reason as in LoadFromStream, so the
            // ArgumentNullException is not wrapped.
            if(stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            // A record with no body cannot be serialized, because the body supplies both the
            // record type and the bytes.
            if(this.RecordBody == null)
            {
                throw new InvalidOperationException("RecordBody cannot be null.");
            }

            var startPosition = -1L;

            try
            {
                // Saving also updates RecordType, BodySize, BodyCrc and HeaderCrc on this
                // instance, so after a successful save they describe what was written.
                startPosition = stream.Position;

                // Load the record body
                this.RecordType = this.RecordBody.RecordType;
                // RecordType was copied from the body just before this call, so the cast inside
                // GetRecordBodyBytes matches the body's actual class.
                var body = this.GetRecordBodyBytes();

                // BodySize is used both for header bytes 8-9 and as the range for the body CRC and
                // the write.
                this.BodySize = (ushort)body.Length;

                // Create the header
                var header = new byte[FileLogRecord.HeaderSize];

                Array.Copy(BitConverter.GetBytes(FileLogRecord.StartOfRecordValue), 0, header, 0, 2);
                // The time is stored as a 4-byte count of seconds from Y2KTime, which is the
                // inverse of the conversion done in LoadFromStream.
                Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(this.RecordTime)), 0, header, 2, 4);
                header[6] = (byte)this.RecordType;
                header[7] = (byte)this.DataSource;
                Array.Copy(BitConverter.GetBytes(this.BodySize), 0, header, 8, 2);

                // The body CRC has to be written into bytes 10-11 before the header CRC is
                // computed, because the header CRC covers those bytes.
                this.BodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(body, 0, this.BodySize));
                Array.Copy(BitConverter.GetBytes(this.BodyCrc), 0, header, 10, 2);

                // The header CRC covers HeaderSize - 2, which is 12 bytes, matching the range
                // LoadFromStream checks.
                this.HeaderCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(header, 0, FileLogRecord.HeaderSize - 2));
                Array.Copy(BitConverter.GetBytes(this.HeaderCrc), 0, header, FileLogRecord.HeaderSize - 2, 2);

                // Write the body and header
                stream.Write(header, 0, FileLogRecord.HeaderSize);
                // The body follows the header directly, with no separator.
                stream.Write(body, 0, this.BodySize);

                // Make sure it is 16bit aligned
                if ((stream.Position - startPosition) % 2 != 0)
                {
                    // The padding byte keeps each record 16-bit aligned and is not counted in
                    // BodySize. For example, a 14-byte header plus a 7-byte body is 21 bytes, so
                    // one zero byte brings it to 22. FileLog's scanner steps over this byte while
                    // searching for the next 0xAAAA.
                    stream.WriteByte(0);
                }
            }
            catch(Exception ex)
            {
                // Moving back to the start means a retry or a later write begins where this record
                // was meant to start.
                if(startPosition >= 0)
                {
                    stream.Position = startPosition;
                }

                // As in LoadFromStream, only exceptions that are not InvalidOperationException are
                // wrapped.
                if (ex is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("Error saving file log record to stream.", ex);
            }
        }

        /// <summary>
        /// Loads the record body from bytes.
        /// </summary>
        /// <param name="bodyBytes">The body bytes.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        private void LoadRecordBodyFromBytes(byte[] bodyBytes)
        {
            // Each supported type creates its own body class and lets it parse the checked bytes.
            // Unknown, the constructor default, falls to the default case.
            switch (this.RecordType)
            {
                case FileLogRecordType.FloDar:
                    var fd = new FloDarRecordBody();
                    fd.LoadFromBytes(bodyBytes);
                    this.RecordBody = fd;
                    break;
                case FileLogRecordType.FloTote:
                    var ft = new FloTote3RecordBody();
                    ft.LoadFromBytes(bodyBytes);
                    this.RecordBody = ft;
                    break;
                case FileLogRecordType.Av9000:
                    var av = new Av9000RecordBody();
                    av.LoadFromBytes(bodyBytes);
                    this.RecordBody = av;
                    break;
                case FileLogRecordType.Us9000:
                    var us = new Us9000RecordBody();
                    us.LoadFromBytes(bodyBytes);
                    this.RecordBody = us;
                    break;
                case FileLogRecordType.pH:
                    var ph = new pHRecordBody();
                    ph.LoadFromBytes(bodyBytes);
                    this.RecordBody = ph;
                    break;
                case FileLogRecordType.Bl9000:
                    var bl = new BL9000RecordBody();
                    bl.LoadFromBytes(bodyBytes);
                    this.RecordBody = bl;
                    break;
                default:
                    // LoadFromStream wraps this exception into an InvalidOperationException and
                    // moves the stream back to the record start.
                    throw new ArgumentOutOfRangeException(string.Format("RecordType '{0}' not supported.", this.RecordType));
            }
        }

        /// <summary>
        /// Gets the record body bytes.
        /// </summary>
        /// <returns>Array of bytes.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        private byte[] GetRecordBodyBytes()
        {
            // The cast in each case assumes RecordBody matches RecordType, which SaveToStream
            // guarantees by copying the type from the body first.
            switch (this.RecordType)
            {
                case FileLogRecordType.FloDar:
                    return ((FloDarRecordBody)(this.RecordBody)).GetRecordBodyBytes();
                case FileLogRecordType.FloTote:
                    return ((FloTote3RecordBody)(this.RecordBody)).GetRecordBodyBytes();
                case FileLogRecordType.Av9000:
                    return ((Av9000RecordBody)(this.RecordBody)).GetRecordBodyBytes();
                case FileLogRecordType.Us9000:
                    return ((Us9000RecordBody)(this.RecordBody)).GetRecordBodyBytes();
                case FileLogRecordType.pH:
                    return ((pHRecordBody)(this.RecordBody)).GetRecordBodyBytes();
                case FileLogRecordType.Bl9000:
                    return ((BL9000RecordBody)(this.RecordBody)).GetRecordBodyBytes();
                default:
                    throw new ArgumentOutOfRangeException(string.Format("RecordType '{0}' not supported.", this.RecordType));
            }
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Get Schema
        /// </summary>
        /// <returns>XML Schema</returns>
        XmlSchema IXmlSerializable.GetSchema()
        {
            // Returning null from GetSchema follows the IXmlSerializable convention.
            return null;
        }

        /// <summary>
        /// Read XML for file log record
        /// </summary>
        /// <param name="reader">
        /// The reader.
        /// </param>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // A fixed culture keeps the timestamp and number formats the same on every machine, so
            // XML written on one host reads back on another.
            CultureInfo ci = CultureInfo.GetCultureInfo("en-US");

            reader.MoveToContent();
            // IsEmptyElement has to be captured before ReadStartElement moves past the element.
            // For an empty element, ReadStartElement consumes the whole thing and the record keeps
            // its constructor defaults.
            bool isEmptyElement = reader.IsEmptyElement;
            reader.ReadStartElement("FileLogRecord");
            if (isEmptyElement) return;

            // This format matches the one in WriteXml exactly. It has one-second precision, so any
            // fractional seconds are lost in a round trip.
            this.RecordTime = DateTime.ParseExact(reader.ReadElementString("Timestamp"), "MM-dd-yyyy HH:mm:ss", ci);
            // WriteXml writes these two fields as the enum's byte value in decimal, and they are
            // parsed back through int and byte.
            this.RecordType = (FileLogRecordType)(byte)int.Parse(reader.ReadElementString("RecordType"), ci);
            this.DataSource = (ChannelSourceType)(byte)int.Parse(reader.ReadElementString("DataSource"), ci);

            // Each body class reads its own XML from the current reader position. Unknown leaves
            // RecordBody null and reads nothing.
            switch (this.RecordType)
            {
                case FileLogRecordType.FloDar:
                    this.RecordBody = new FloDarRecordBody();
                    (this.RecordBody as FloDarRecordBody).ReadXml(reader);
                    break;

                case FileLogRecordType.FloTote:
                    this.RecordBody = new FloTote3RecordBody();
                    (this.RecordBody as FloTote3RecordBody).ReadXml(reader);
                    break;

                case FileLogRecordType.Av9000:
                    this.RecordBody = new Av9000RecordBody();
                    (this.RecordBody as Av9000RecordBody).ReadXml(reader);
                    break;

                case FileLogRecordType.Us9000:
                    this.RecordBody = new Us9000RecordBody();
                    (this.RecordBody as Us9000RecordBody).ReadXml(reader);
                    break;

                case FileLogRecordType.pH:
                    this.RecordBody = new pHRecordBody();
                    (this.RecordBody as pHRecordBody).ReadXml(reader);
                    break;

                case FileLogRecordType.Bl9000:
                    this.RecordBody = new BL9000RecordBody();
                    (this.RecordBody as BL9000RecordBody).ReadXml(reader);
                    break;

                case FileLogRecordType.Unknown:
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            // This closes the FileLogRecord element opened by ReadStartElement above.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Write XML for file log record.
        /// </summary>
        /// <param name="writer">
        /// The writer.
        /// </param>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // This uses the same culture and timestamp format that ReadXml expects.
            CultureInfo ci = CultureInfo.GetCultureInfo("en-US");
            writer.WriteElementString("Timestamp", this.RecordTime.ToString("MM-dd-yyyy HH:mm:ss", ci));
            writer.WriteElementString("RecordType", ((byte)this.RecordType).ToString(ci));
            writer.WriteElementString("DataSource", ((byte)this.DataSource).ToString(ci));

            switch(this.RecordType)
            {
                // Each supported type writes its body inside a wrapper element named after its
                // class.
                case FileLogRecordType.FloDar:
                    // When there is no body, the method returns after the three scalar elements
                    // and writes no body element.
                    if(this.RecordBody == null) return;
                    writer.WriteStartElement("FloDarRecordBody");
                    (this.RecordBody as FloDarRecordBody).WriteXml(writer);
                    writer.WriteEndElement();
                    break;

                case FileLogRecordType.FloTote:
                    if(this.RecordBody == null) return;
                    writer.WriteStartElement("FloTote3RecordBody");
                    (this.RecordBody as FloTote3RecordBody).WriteXml(writer);
                    writer.WriteEndElement();
                    break;

                case FileLogRecordType.Av9000:
                    if(this.RecordBody == null) return;
                    writer.WriteStartElement("Av9000RecordBody");
                    (this.RecordBody as Av9000RecordBody).WriteXml(writer);
                    writer.WriteEndElement();
                    break;

                case FileLogRecordType.Us9000:
                    if(this.RecordBody == null) return;
                    writer.WriteStartElement("Us9000RecordBody");
                    (this.RecordBody as Us9000RecordBody).WriteXml(writer);
                    writer.WriteEndElement();
                    break;

                case FileLogRecordType.pH:
                    if(this.RecordBody == null) return;
                    writer.WriteStartElement("pHRecordBody");
                    (this.RecordBody as pHRecordBody).WriteXml(writer);
                    writer.WriteEndElement();
                    break;

                case FileLogRecordType.Bl9000:
                    if(this.RecordBody == null) return;
                    writer.WriteStartElement("BL9000RecordBody");
                    (this.RecordBody as BL9000RecordBody).WriteXml(writer);
                    writer.WriteEndElement();
                    break;

                // Unknown records write only the timestamp, type and source.
                case FileLogRecordType.Unknown:
                    break;

                default:
                    // Any other type value has no body class, so writing stops with an exception.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Get the date and time a record was taken.
        /// </summary>
        /// <param name="instrumentId">
        /// The instrument id.
        /// </param>
        /// <returns>
        /// Date and time that the record was saved.
        /// </returns>
        public DateTime GetRecordDate(int? instrumentId)
        {
            // When no instrument id is given, the stored time is returned as it is, with no zone
            // conversion.
            if (!instrumentId.HasValue) {
                return this.RecordTime;
            }

            // The instrument id is used as the index into the table below. The name found there is
            // looked up among the system's time zones.
            var timezone = TimeZoneInfo.FindSystemTimeZoneById(this.GetTimeZoneStandardTime(instrumentId));
            // RecordTime is treated as UTC and shifted into the chosen zone, including that zone's
            // daylight-saving rules.
            return TimeZoneInfo.ConvertTimeFromUtc(this.RecordTime, timezone);
        }

        private string GetTimeZoneStandardTime(int? timezoneId)
        {
            // Some indexes share a zone. For example, both 4 and 5 return "Pacific Standard Time",
            // and 53 and 54 both return "Caucasus Standard Time".
            switch(timezoneId)
            {
                case 0:
                    return "Dateline Standard Time";
                case 1:
                    return "Samoa Standard Time";
                case 2:
                    return "Hawaiian Standard Time";
                case 3:
                    return "Alaskan Standard Time";
                case 4:
                    return "Pacific Standard Time";
                case 5:
                    return "Pacific Standard Time";
                case 6:
                    return "US Mountain Standard Time";
                case 7:
                    return "Mountain Standard Time";
                case 8:
                    return "Mountain Standard Time";
                case 9:
                    return "Central America Standard Time";
                case 10:
                    return "Central Standard Time";
                case 11:
                    return "Central Standard Time";
                case 12:
                    return "Canada Central Standard Time";
                case 13:
                    return "SA Pacific Standard Time";
                case 14:
                    return "Eastern Standard Time";
                case 15:
                    return "US Eastern Standard Time";
                case 16:
                    return "Venezuela Standard Time";
                case 17:
                    return "Atlantic Standard Time";
                case 18:
                    return "SA Western Standard Time";
                case 19:
                    return "SA Western Standard Time";
                case 20:
                    return "Pacific SA Standard Time";
                case 21:
                    return "Newfoundland Standard Time";
                case 22:
                    return "E. South America Standard Time";
                case 23:
                    return "SA Eastern Standard Time";
                case 24:
                    return "Greenland Standard Time";
                case 25:
                    return "Montevideo Standard Time";
                case 26:
                    return "Mid-Atlantic Standard Time";
                case 27:
                    return "Azores Standard Time";
                case 28:
                    return "Cape Verde Standard Time";
                case 29:
                    return "Greenwich Standard Time";
                case 30:
                    return "GMT Standard Time";
                case 31:
                    return "W. Europe Standard Time";
                case 32:
                    return "Central Europe Standard Time";
                case 33:
                    return "Romance Standard Time";
                case 34:
                    return "Central European Standard Time";
                case 35:
                    return "W. Central Africa Standard Time";
                case 36:
                    return "Jordan Standard Time";
                case 37:
                    return "GTB Standard Time";
                case 38:
                    return "Middle East Standard Time";
                case 39:
                    return "Egypt Standard Time";
                case 40:
                    return "South Africa Standard Time";
                case 41:
                    return "FLE Standard Time";
                case 42:
                    return "Israel Standard Time";
                case 43:
                    return "Kaliningrad Standard Time";
                case 44:
                    return "Namibia Standard Time";
                case 45:
                    return "Arabic Standard Time";
                case 46:
                    return "Arab Standard Time";
                case 47:
                    return "Russian Standard Time";
                case 48:
                    return "E. Africa Standard Time";
                case 49:
                    return "Georgian Standard Time";
                case 50:
                    return "Iran Standard Time";
                case 51:
                    return "Arabian Standard Time";
                case 52:
                    return "Azerbaijan Standard Time";
                case 53:
                    return "Caucasus Standard Time";
                case 54:
                    return "Caucasus Standard Time";
                case 55:
                    return "Afghanistan Standard Time";
                case 56:
                    return "Ekaterinburg Standard Time";
                case 57:
                    return "Pakistan Standard Time";
                case 58:
                    return "India Standard Time";
                case 59:
                    return "Sri Lanka Standard Time";
                case 60:
                    return "Nepal Standard Time";
                case 61:
                    return "N. Central Asia Standard Time";
                case 62:
                    return "Central Asia Standard Time";
                case 63:
                    return "Myanmar Standard Time";
                case 64:
                    return "SE Asia Standard Time";
                case 65:
                    return "North Asia Standard Time";
                case 66:
                    return "China Standard Time";
                case 67:
                    return "North Asia East Standard Time";
                case 68:
                    return "Singapore Standard Time";
                case 69:
                    return "W. Australia Standard Time";
                case 70:
                    return "Taipei Standard Time";
                case 71:
                    return "Tokyo Standard Time";
                case 72:
                    return "Korea Standard Time";
                case 73:
                    return "Yakutsk Standard Time";
                case 74:
                    return "Cen. Australia Standard Time";
                case 75:
                    return "AUS Central Standard Time";
                case 76:
                    return "E. Australia Standard Time";
                case 77:
                    return "AUS Eastern Standard Time";
                case 78:
                    return "West Pacific Standard Time";
                case 79:
                    return "Tasmania Standard Time";
                case 80:
                    return "Vladivostok Standard Time";
                case 81:
                    return "Central Pacific Standard Time";
                case 82:
                    return "New Zealand Standard Time";
                case 83:
                    return "Fiji Standard Time";
            }

            // Indexes without a case, meaning anything outside 0 to 83 or null, fall through to
            // String.Empty.
            return String.Empty;
        }

        #endregion
    }
}
