using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.FileLog
{
    /// <summary>
    /// One log record: a 14-byte header (marker, timestamp, type, source, body length, two CRCs), a
    /// type-specific body, and a pad byte to make the length even.
    /// </summary>
    public class FileLogRecord : IFileLogRecord, IXmlSerializable
    {
        #region · Fields ·

        /// <summary>
        /// 14 byte header size
        /// 2 bytes - (WORD): Start of Record Indicator = 0xAAAA
        /// 4 bytes - (DWORD): Timestamp in seconds since January 1, 2000
        /// 1 byte - (BYTE): Record Type (see definition below)
        /// 1 byte - (BYTE): Data Source (see definition below)
        /// 2 bytes - (WORD): Length of the data field (in bytes)
        /// 2 bytes - (WORD): CRC-16 of the data field (computed starting from the Timestamp)
        /// 2 bytes - (WORD): CRC-16 of the record header (first 12 bytes of the header is computed starting from the Start of Record Header)
        /// </summary>
        private const int HeaderSize = 14;
        private const ushort StartOfRecordValue = 0xAAAA;

        #endregion · Fields ·

        #region · Constructors ·

        public FileLogRecord()
        {
            RecordTime = Y2KTime.Y2K;
            RecordType = FileLogRecordType.Unknown;
            DataSource = ChannelSourceType.Logger;
            BodySize = 0;
            BodyCrc = 0;
            HeaderCrc = 0;
            RecordBody = null;
        }

        #endregion · Constructors ·

        #region · Properties ·

        public DateTime RecordTime { get; private set; }
        public FileLogRecordType RecordType { get; private set; }
        public ChannelSourceType DataSource { get; private set; }
        public ushort BodySize { get; private set; }
        public ushort BodyCrc { get; private set; }
        public ushort HeaderCrc { get; private set; }
        public IRecordBodyBase RecordBody { get; private set; }

        #endregion · Properties ·

        #region · Methods ·

        /// <summary>
        /// On any failure the stream goes back to the record start; FileLog depends on this to
        /// resync one byte further on.
        /// </summary>
        internal void LoadFromStream(Stream stream)
        {
            // validate parameter(s)
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            // local vars
            // location we started
            long startPosition = -1;

            try
            {
                // at the start of the record?
                startPosition = stream.Position;

                // read record into local header buffer
                var headerBuffer = new byte[HeaderSize];
                // Short reads are not checked; a truncated record shows up as a marker or CRC
                // mismatch.
                stream.Read(headerBuffer, 0, HeaderSize);

                // examine header to determine whether stream contains file log
                // 2 bytes - (WORD): Start of Record Indicator = 0xAAAA
                if (BitConverter.ToUInt16(headerBuffer, 0) != StartOfRecordValue)
                {
                    throw new InvalidOperationException("File log record not found at the current stream position.");
                }

                // 4 bytes - (DWORD): Timestamp in seconds since January 1, 2000
                RecordTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(headerBuffer, 2));

                // 1 byte - (BYTE): Record Type (see definition below)
                RecordType = (FileLogRecordType) headerBuffer[6];

                // 1 byte - (BYTE): Data Source (see definition below)
                DataSource = (ChannelSourceType) headerBuffer[7];

                // 2 bytes - (WORD): Length of the data field (in bytes)
                BodySize = BitConverter.ToUInt16(headerBuffer, 8);

                // 2 bytes - (WORD): CRC-16 of the data field (computed starting from the Timestamp)
                BodyCrc = BitConverter.ToUInt16(headerBuffer, 10);

                // 2 bytes - (WORD): CRC-16 of the record header (first 12 bytes of the header is computed starting from the Start of Record Header)
                HeaderCrc = BitConverter.ToUInt16(headerBuffer, 12);

                // validate record header crc
                ushort crc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(headerBuffer, 0, 12));
                // The header CRC is checked here; BodyCrc is checked against the body bytes once
                // they are read.
                if (crc != HeaderCrc)
                {
                    throw new InvalidOperationException("File log record header CRC mismatch.");
                }

                // create the record body buffer and read it
                var bodyBuffer = new byte[BodySize];
                // The pad byte after an odd-length body is not read here; the scan loop in FileLog
                // skips it while looking for the next 0xAAAA marker.
                int bodyRead = 0;
                while (bodyRead < BodySize)
                {
                    int n = stream.Read(bodyBuffer, bodyRead, BodySize - bodyRead);
                    if (n <= 0)
                    {
                        throw new InvalidOperationException("File log record body is truncated.");
                    }
                    bodyRead += n;
                }

                // validate record body crc
                ushort bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(bodyBuffer, 0, BodySize));
                if (bodyCrc != BodyCrc)
                {
                    throw new InvalidOperationException("File log record body CRC mismatch.");
                }

                // load the record body
                LoadRecordBodyFromBytes(bodyBuffer);
            }
            catch (Exception e)
            {
                // restore stream to original position
                if (startPosition >= 0)
                {
                    stream.Position = startPosition;
                }

                if (e is InvalidOperationException)
                {
                    throw;
                }
                throw new InvalidOperationException("Error loading file log record from stream.", e);
            }
        }

        internal void SaveToStream(Stream stream)
        {
            // validate parameter(s)
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            // This check is outside the try block, so the stream is not touched and the exception
            // is not wrapped.
            if (RecordBody == null)
            {
                throw new InvalidOperationException("RecordBody cannot be null.");
            }

            // local vars
            // location we started
            long startPosition = -1;

            try
            {
                // at the start of the record?
                startPosition = stream.Position;

                // make sure RecordType is correct
                RecordType = RecordBody.RecordType;

                // body data
                byte[] bodyBuffer = GetRecordBodyBytes();
                // The body length is cut down to 16 bits; the 2104-byte AV9000 body fits easily.
                BodySize = (ushort)bodyBuffer.Length;

                // local header buffer
                var headerBuffer = new byte[HeaderSize];
                // 2 bytes - (WORD): Start of Record Indicator = 0xAAAA
                Array.Copy(BitConverter.GetBytes(StartOfRecordValue), 0, headerBuffer, 0, 2);
                // 4 bytes - (DWORD): Timestamp in seconds
                Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(RecordTime)), 0, headerBuffer, 2, 4);
                // 1 byte - (BYTE): Record Type (see definition below)
                headerBuffer[6] = (byte) RecordType;
                // 1 byte - (BYTE): Data Source (see definition below)
                headerBuffer[7] = (byte) DataSource;
                // 2 bytes - (WORD): Length of the data field (in bytes)
                Array.Copy(BitConverter.GetBytes(BodySize), 0, headerBuffer, 8, 2);
                // 2 bytes - (WORD): CRC-16 of the data field (computed starting from the Timestamp)
                BodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(bodyBuffer, 0, BodySize));
                // The body CRC is byte-swapped like the header CRC, to keep the same byte order
                // that the loader compares against.
                Array.Copy(BitConverter.GetBytes(BodyCrc), 0, headerBuffer, 10, 2);
                // 2 bytes - (WORD): CRC-16 of the record header (first 12 bytes of the header is computed starting from the Start of Record Header)
                // i.e., 0xAAAA to data length, so 12 bytes
                HeaderCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(headerBuffer, 0, 12));
                Array.Copy(BitConverter.GetBytes(HeaderCrc), 0, headerBuffer, 12, 2);

                // write the header
                stream.Write(headerBuffer, 0, HeaderSize);

                // write the record body
                stream.Write(bodyBuffer, 0, BodySize);

                // pad the record to an even length
                if ((stream.Position - startPosition) % 2 != 0)
                {
                    // Records are padded to an even length; a 14-byte header with a 2104-byte body
                    // is already even and gets no pad.
                    stream.WriteByte(0);
                }
            }
            catch (Exception e)
            {
                // restore stream to original position
                if (startPosition >= 0)
                {
                    stream.Position = startPosition;
                }

                if (e is InvalidOperationException)
                {
                    throw;
                }
                throw new InvalidOperationException("Error saving file log record to stream.", e);
            }
        }

        private void LoadRecordBodyFromBytes(byte[] bodyBytes)
        {
            switch (RecordType)
            {
                case FileLogRecordType.FloDar:
                    var fd = new FloDarRecordBody();
                    fd.LoadFromBytes(bodyBytes);
                    RecordBody = fd;
                    break;

                case FileLogRecordType.FloTote:
                    var ft = new FloTote3RecordBody();
                    ft.LoadFromBytes(bodyBytes);
                    RecordBody = ft;
                    break;

                case FileLogRecordType.Av9000:
                    var av = new Av9000RecordBody();
                    av.LoadFromBytes(bodyBytes);
                    RecordBody = av;
                    break;

                case FileLogRecordType.Us9000:
                    var us = new Us9000RecordBody();
                    us.LoadFromBytes(bodyBytes);
                    RecordBody = us;
                    break;

                case FileLogRecordType.pH:
			        var ph = new pHRecordBody();
			        ph.LoadFromBytes(bodyBytes);
			        RecordBody = ph;
			        break;

                default:
                    // An unknown type throws ArgumentOutOfRangeException, which LoadFromStream
                    // wraps, so the scan in FileLog skips this record.
                    throw new ArgumentOutOfRangeException(string.Format("RecordType '{0}' not supported.", RecordType));
            }
        }

        private byte[] GetRecordBodyBytes()
        {
            switch (RecordType)
            {
                case FileLogRecordType.FloDar:
                    return ((FloDarRecordBody) RecordBody).GetRecordBodyBytes();

                case FileLogRecordType.FloTote:
                    return ((FloTote3RecordBody) RecordBody).GetRecordBodyBytes();

                case FileLogRecordType.Av9000:
                    return ((Av9000RecordBody) RecordBody).GetRecordBodyBytes();

                case FileLogRecordType.Us9000:
                    return ((Us9000RecordBody) RecordBody).GetRecordBodyBytes();

                case FileLogRecordType.pH:
                    return ((pHRecordBody)RecordBody).GetRecordBodyBytes();

                default:
                    throw new ArgumentOutOfRangeException(string.Format("RecordType '{0}' not supported.", RecordType));
            }
        }

        #endregion · Methods ·

        #region · IXmlSerializable ·

        XmlSchema IXmlSerializable.GetSchema()
        {
            return (null);
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            CultureInfo ci = CultureInfo.GetCultureInfo("en-US");

            reader.MoveToContent();

            // IsEmptyElement has to be read before ReadStartElement moves the reader off the
            // element.
            bool isEmpty = reader.IsEmptyElement;

            reader.ReadStartElement("FileLogRecord");

            // An empty element leaves the record with its constructor defaults, including a null
            // body.
            if (isEmpty)
            {
                return;
            }

            // The timestamp has whole-second precision in a fixed month-first format; WriteXml
            // must use the same pattern.
            RecordTime = DateTime.ParseExact(reader.ReadElementString("Timestamp"), "MM-dd-yyyy HH:mm:ss", ci);
            // The type is parsed as an int and then cut down to a byte, the same as the header
            // byte, so values above 255 wrap.
            RecordType = (FileLogRecordType) (byte) int.Parse(reader.ReadElementString("RecordType"), ci);
            DataSource = (ChannelSourceType) (byte) int.Parse(reader.ReadElementString("DataSource"), ci);

            switch (RecordType)
            {
                case FileLogRecordType.FloDar:
                    RecordBody = new FloDarRecordBody();
                    (RecordBody as FloDarRecordBody).ReadXml(reader);
                    break;

                case FileLogRecordType.FloTote:
                    RecordBody = new FloTote3RecordBody();
                    (RecordBody as FloTote3RecordBody).ReadXml(reader);
                    break;

                case FileLogRecordType.Av9000:
                    RecordBody = new Av9000RecordBody();
                    (RecordBody as Av9000RecordBody).ReadXml(reader);
                    break;

                case FileLogRecordType.Us9000:
                    RecordBody = new Us9000RecordBody();
                    (RecordBody as Us9000RecordBody).ReadXml(reader);
                    break;

		        case FileLogRecordType.pH:
			        RecordBody = new pHRecordBody();
			        (RecordBody as pHRecordBody).ReadXml(reader);
			        break;

                // Unknown records carry no body element, which matches what WriteXml writes for
                // them.
                case FileLogRecordType.Unknown:
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            CultureInfo ci = CultureInfo.GetCultureInfo("en-US");

            // No FileLogRecord start element is written here; the serializer that calls this
            // supplies the wrapper element that ReadXml expects.
            writer.WriteElementString("Timestamp", RecordTime.ToString("MM-dd-yyyy HH:mm:ss", ci));
            writer.WriteElementString("RecordType", ((byte) RecordType).ToString(ci));
            writer.WriteElementString("DataSource", ((byte) DataSource).ToString(ci));

            switch (RecordType)
            {
                case FileLogRecordType.FloDar:
                    // With a null body only the three header elements are written, and ReadXml
                    // will then fail to find the body elements it expects.
                    if (RecordBody == null)
                    {
                        return;
                    }
                    (RecordBody as FloDarRecordBody).WriteXml(writer);
                    break;

                case FileLogRecordType.FloTote:
                    if (RecordBody == null)
                    {
                        return;
                    }
                    (RecordBody as FloTote3RecordBody).WriteXml(writer);
                    break;

                case FileLogRecordType.Av9000:
                    if (RecordBody == null)
                    {
                        return;
                    }
                    (RecordBody as Av9000RecordBody).WriteXml(writer);
                    break;

                case FileLogRecordType.Us9000:
                    if (RecordBody == null)
                    {
                        return;
                    }
                    (RecordBody as Us9000RecordBody).WriteXml(writer);
                    break;

		        case FileLogRecordType.pH:
			        if (RecordBody == null) return;
			        (RecordBody as pHRecordBody).WriteXml(writer);
			        break;

                case FileLogRecordType.Unknown:
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion · IXmlSerializable ·
    }
}
