/*
 * Reads and writes a binary event log file with three parts: a 14-byte header, an optional block
 * of null-terminated UTF-8 event strings, and fixed 64-byte event records. LoadFromStream reads
 * the version byte ahead of time and hands off to LoadFromStreamVersion1. That method checks the
 * header CRC and identity fields, reads the string block, then scans for records by their 0xAAAA
 * marker and keeps those whose CRC matches. SaveToStreamVersion1 writes a placeholder header and
 * the body, then seeks back to rewrite the header with the final data length and CRCs, so the
 * destination stream must be seekable. The two cached CRC fields are shared state: loading and
 * saving set them, Clear and the Version setter reset them, and the CRC getters refill them by
 * saving into a throwaway memory stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.EventLog
{
    public class EventLog : IEventLog
    {
        // file version 1 data types
        private byte _version;
        /// <summary>
        /// Null means not yet computed, and the BodyCrc and HeaderCrc getters fill it when read.
        /// The value is kept byte-reversed, in the form written at header offset 10.
        /// </summary>
        private ushort? _bodyCrc;
        /// <summary>
        /// Cached the same way as _bodyCrc, for the header CRC at offset 12.
        /// </summary>
        private ushort? _headerCrc;

        /// <summary>
        /// Header layout: byte 0 is the file number, bytes 1–2 the manufacturer, 3–4 the
        /// instrument, 5 the version, 6–9 the body data length, 10–11 the body CRC and 12–13 the
        /// header CRC, which covers bytes 0–11.
        /// </summary>
        private const int HeaderSizeVersion1 = 14;
        /// <summary>
        /// 2 marker bytes, 4 time bytes, 2 event bytes, two groups of 1 type byte, 1 count byte and
        /// 25 data bytes, then 2 CRC bytes add up to 64, matching the offsets listed in
        /// LoadFromStreamVersion1.
        /// </summary>
        private const int EventRecordSizeVersion1 = 64;
        /// <summary>
        /// Each record carries two parameter arrays of this many bytes, at record offsets 10 and
        /// 37.
        /// </summary>
        private const int ParamDataSizeVersion1 = 25;

        private readonly List<string> _eventStrings = new List<string>();
        private readonly List<IEventLogRecord> _eventRecords = new List<IEventLogRecord>();

        public EventLog()
        {
            // Passing false sets the defaults without raising OnDataChanged, since no handler can
            // be attached during construction.
            Clear(false);
        }

        public byte CurrentVersion
        {
            // Clear and the save overloads that take no version argument use this value, and
            // SaveToStream accepts only 1.
            get { return 1; }
        }

        #region IEventLog Members

        public byte FileNumber { get; private set; }

        public ManufacturerIdType ManufacturerId { get; private set; }

        public InstrumentIdType InstrumentId { get; private set; }

        public byte Version
        {
            get
            {
                return this._version;
            }

            set
            {
                this._version = value;
                // Setting the version clears the cached body CRC, so the next BodyCrc or HeaderCrc
                // read recomputes both with a trial save.
                this._bodyCrc = null;
                this.DoDataChanged("Version");
            }
        }

        public ushort BodyCrc
        {
            get
            {
                // On a cache miss, FinalizeFile serializes the whole log into memory, and that
                // sets both _bodyCrc and _headerCrc as a side effect.
                if (!this._bodyCrc.HasValue)
                {
                    // Set to 0 beforehand so that .Value below still has a value if the save fails
                    // before SaveToStreamVersion1 assigns the field.
                    this._bodyCrc = 0;
                    try
                    {
                        this.FinalizeFile();
                    }
                    catch
                    {
                        // If the trial save fails, for example because Version is not 1, both CRCs
                        // read as 0 and the getter does not throw.
                        this._bodyCrc = 0;
                        this._headerCrc = 0;
                    }
                }

                return this._bodyCrc.Value;
            }
        }

        public ushort HeaderCrc
        {
            get
            {
                // Also recomputes when only the body CRC was cleared, because the header CRC
                // covers the body CRC bytes and would be out of date.
                if (!this._headerCrc.HasValue || !this._bodyCrc.HasValue)
                {
                    this._headerCrc = 0;
                    try
                    {
                        this.FinalizeFile();
                    }
                    catch
                    {
                        this._headerCrc = 0;
                    }
                }

                return this._headerCrc.Value;
            }
        }

        public IList<string> EventStrings
        {
            // Returns the live list, so callers can add or remove strings directly. Doing so
            // neither raises OnDataChanged nor clears the cached CRCs.
            get { return this._eventStrings; }
        }

        public IList<IEventLogRecord> EventRecords
        {
            // Returns a read-only wrapper. Records are added only by loading and removed only by
            // Clear.
            get { return this._eventRecords.AsReadOnly(); }
        }

        public event EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// Handlers receive the name of the changed property, or an empty string when the whole log
        /// was reset or reloaded.
        /// </summary>
        protected virtual void DoDataChanged(string dataName)
        {
            if (this.OnDataChanged != null)
            {
                this.OnDataChanged(this, new DataChangedEventArgs(dataName));
            }
        }

        /// <summary>
        /// Clears all event log file data.
        /// </summary>
        public void Clear()
        {
            this.Clear(true);
        }

        private void Clear(bool callDataChangedEvent)
        {
            // File number 3 is one of the two numbers the loader accepts, and the manufacturer and
            // instrument are the only ones the loader accepts.
            this.FileNumber = 3;
            this.ManufacturerId = ManufacturerIdType.Garlavia;
            this.InstrumentId = InstrumentIdType.FS950;
            this._version = CurrentVersion;
            this._eventStrings.Clear();
            this._eventRecords.Clear();
            // Null CRCs make the getters recompute them on the next read.
            this._bodyCrc = null;
            this._headerCrc = null;

            if (callDataChangedEvent)
            {
                this.DoDataChanged("");
            }
        }

        /// <summary>
        /// Finalizes the file.
        /// </summary>
        private void FinalizeFile()
        {
            // The stream's contents are thrown away. The call runs only for what
            // SaveToStreamVersion1 sets along the way: FileNumber, _version and both cached CRCs.
            // It passes Version, so any value other than 1 throws.
            using (MemoryStream stream = new MemoryStream())
            {
                this.SaveToStream(stream, this.Version);
            }
        }

        /// <summary>
        /// Loads the event log file.
        /// </summary>
        /// <param name="fileName">The filename to load from.</param>
        public void LoadFromFile(string fileName)
        {
            try
            {
                // Any failure, including a missing file, is wrapped in an
                // InvalidOperationException that names the file.
                using (FileStream fStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    this.LoadFromStream(fStream);
                }
            }
            catch (Exception exc)
            {
                throw new InvalidOperationException(
                    string.Format("Error loading event log from file: '{0}'.", fileName), exc);
            }
        }

        /// <summary>
        /// Loads the event log file.
        /// </summary>
        /// <param name="stream">The source stream.</param>
        public void LoadFromStream(Stream stream)
        {
            try
            {
                // Resets to defaults first, so strings and records from an earlier load are not
                // mixed into this one.
                Clear(false);

                // read ahead to see what version we are working with
                long presPos = stream.Position;
                int version;
                try
                {
                    // Moves to header offset 5, the version byte, counted from the current
                    // position, so a log that starts mid-stream can still be read. The stream must
                    // support seeking.
                    if (stream.Seek(5, SeekOrigin.Current) != presPos + 5)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                    
                    // ReadByte returns -1 at the end of the stream, which then leads to the
                    // unsupported-version error.
                    version = stream.ReadByte();
                    
                    // Seeks back so the version reader starts at the first byte of the header.
                    if (stream.Seek(presPos, SeekOrigin.Begin) != presPos)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                }
                catch (Exception exc)
                {
                    throw new InvalidOperationException("Could not read the event log version.", exc);
                }

                // hand off to the appropriate version reader
                if (version == 1)
                {
                    this.LoadFromStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(
                        string.Format("Event log version '{0}' is not supported.", version));
                }
                
                // Raised only after a load succeeds.
                this.DoDataChanged("");
            }
            catch (Exception exc)
            {
                // An InvalidOperationException passes through with its own message, while any
                // other exception, such as an IOException from the stream, is wrapped.
                if (exc is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("Could not load data from stream.", exc);
            }
        }

        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <param name="fileName">The filename to save to.</param>
        public void SaveToFile(string fileName)
        {
            this.SaveToFile(fileName, this.CurrentVersion);
        }

        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <param name="stream">The destination stream.</param>
        public void SaveToStream(Stream stream)
        {
            this.SaveToStream(stream, this.CurrentVersion);
        }

        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <param name="fileName">The filename to save to.</param>
        /// <param name="version">The file version to save.</param>
        public void SaveToFile(string fileName, byte version)
        {
            try
            {
                // FileMode.Create truncates an existing file. ReadWrite access lets the save seek
                // back and rewrite the header.
                using (FileStream fStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                {
                    this.SaveToStream(fStream, version);
                }
            }
            catch (Exception exc)
            {
                throw new InvalidOperationException(
                    string.Format("Error saving the event log to file: '{0}'.", fileName), exc);
            }
        }

        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <param name="stream">The destination stream.</param>
        /// <param name="version">The file version to save.</param>
        public void SaveToStream(Stream stream, byte version)
        {
            try
            {
                // Only version 1 has a writer, and any other value throws before the stream is
                // touched.
                if (version == 1)
                {
                    this.SaveToStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(
                        string.Format("Event log version '{0}' not supported.", version));
                }
            }
            catch (Exception exc)
            {
                if (exc is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("Error saving the event log to stream.", exc);
            }
        }

        #endregion

        private void LoadFromStreamVersion1(Stream stream)
        {
            // read header into buffer
            long headerStart = stream.Position;
            byte[] headerBuff = new byte[HeaderSizeVersion1];
            stream.Read(headerBuff, 0, HeaderSizeVersion1);
            
            // check header crc
            this._headerCrc = BitConverter.ToUInt16(headerBuff, 12);
            // The CRC covers header bytes 0-11. The calculated CRC is byte-reversed before
            // comparing, to match how SaveToStreamVersion1 writes and caches it.
            ushort calcHeaderCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(headerBuff, 0, 12));
            if ((int?)this._headerCrc != calcHeaderCrc)
            {
                throw new InvalidOperationException("File header CRC mismatch.");
            }

            // copy header body
            this.FileNumber = headerBuff[0];
            // Multi-byte header fields are read with BitConverter, which uses the platform byte
            // order, the same order SaveToStreamVersion1 writes them in.
            this.ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(headerBuff, 1);
            this.InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(headerBuff, 3);
            this._version = headerBuff[5];
            // Counts every body byte after the header, meaning the string block (if present) plus
            // the records, but not the pad byte.
            uint dataLength = BitConverter.ToUInt32(headerBuff, 6);
            this._bodyCrc = BitConverter.ToUInt16(headerBuff, 10);

            // basic header checks
            if (this.FileNumber != 3 && this.FileNumber != 27)
            {
                throw new InvalidOperationException("File number mismatch.");
            }
            if (this.ManufacturerId != ManufacturerIdType.Garlavia)
            {
                throw new InvalidOperationException("Manufacturer mismatch.");
            }
            if (this.InstrumentId != InstrumentIdType.FS950)
            {
                throw new InvalidOperationException("Device mismatch.");
            }
            if (this._version != 1)
            {
                throw new InvalidOperationException("File version mismatch.");
            }

            // read event strings if present
            if (this.FileNumber == 3)
            {
                // copy down to start data
                byte[] dataStart = new byte[4];
                stream.Read(dataStart, 0, 4);
                // The 4-byte prefix holds the number of strings and the byte length of their UTF-8
                // text, not counting the prefix itself.
                ushort eventCount = BitConverter.ToUInt16(dataStart, 0);
                ushort eventLength = BitConverter.ToUInt16(dataStart, 2);
                // When the count or the length is zero, the block is only the prefix and the body
                // CRC is not checked. Either way, the stream is then placed 18 + eventLength bytes
                // past the header start (14 header bytes, 4 prefix bytes and the text), for
                // example at offset 38 for 20 text bytes.
                if (eventCount > 0 && eventLength > 0)
                {
                    // read in rest of data
                    byte[] fileBody = new byte[4 + eventLength];
                    // Example: 20 bytes of text make a 24-byte block. With two records, a stored
                    // data length of 152 drops to 128 after the subtraction below, which leaves
                    // only the record area.
                    Array.Copy(dataStart, 0, fileBody, 0, 4);
                    stream.Read(fileBody, 4, eventLength);

                    // check file body crc
                    calcHeaderCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(fileBody, 0, (uint)fileBody.Length));
                    if ((int?)this._bodyCrc != calcHeaderCrc)
                    {
                        throw new InvalidOperationException("File body CRC mismatch.");
                    }

                    // extract event strings
                    string text = Encoding.UTF8.GetString(fileBody, 4, eventLength);
                    // Splits the text on null terminators. RemoveEmptyEntries drops the empty
                    // piece after the last terminator, and also any empty string that was saved.
                    this._eventStrings.AddRange(text.Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries));

                    // update data length
                    dataLength -= (uint)fileBody.Length;
                }

                // seek to end of event strings
                stream.Position = headerStart + 18 + eventLength;
            }

            // locate event records start
            long recStart = stream.Position;
            // recEnd limits the scan to the body length given in the header, so a trailing pad
            // byte or data after the log is not read as a record.
            long recEnd = recStart + dataLength;

            // read file body and parse event records
            byte[] buff = new byte[EventRecordSizeVersion1];
            byte[] data1Buffer = new byte[ParamDataSizeVersion1];
            byte[] data2Buffer = new byte[ParamDataSizeVersion1];
            // Example: 130 record bytes hold two full records. After the second, only 2 bytes
            // remain, fewer than 64, so the loop stops.
            while (recStart + EventRecordSizeVersion1 <= recEnd)
            {
                stream.Read(buff, 0, EventRecordSizeVersion1);

                // The marker has two equal bytes, so platform byte order does not affect this
                // test.
                if (BitConverter.ToUInt16(buff, 0) != 0xAAAA)
                {
                    // not valid record, seek 1 byte forward and try again
                    recStart++;
                    // Without a marker, the scan moves forward one byte from the previous start
                    // and tries again, rereading bytes that overlap.
                    stream.Position = recStart;
                    continue;
                }

                // A marked record moves recStart past all 64 bytes before its CRC is checked, so a
                // record with a bad CRC is skipped whole rather than scanned again.
                recStart = stream.Position;

                // compare stored and calculated record crc
                ushort recCrcStored = Utility.ReverseBytes(BitConverter.ToUInt16(buff, 62));
                // Here the stored CRC is byte-reversed and compared with the raw CRC of bytes
                // 0–61, the opposite of how the header and body CRCs are compared. Both sides
                // still end up in the same byte order.
                ushort recCrcCalc = ModbusChecksum.CalculateCrc(buff, 0, (uint)(buff.Length - 2));
                if (recCrcStored != recCrcCalc)
                {
                    // no crc match, skip the record
                    continue;
                }

                // RAW DATA
                // offset 00 uint16_t   record marker (0xAAAA)
                // offset 02 uint32_t   time of event
                // offset 06 uint16_t   event (upper bit masked off)
                // offset 08 uint8_t    type of data in the first parameter array
                // offset 09 uint8_t    number of parameters in the first parameter array
                // offset 10 uint8_t    first parameter array[25]
                // offset 35 uint8_t    type of data in the second parameter array
                // offset 36 uint8_t    number of parameters in the second parameter array
                // offset 37 uint8_t    second parameter array[25]
                // offset 62 uint16_t   record checksum

                uint time = BitConverter.ToUInt32(buff, 2);
                // Clearing bit 15 keeps the event code, so a stored 0x8123 becomes 0x0123.
                ushort evt = (ushort)(BitConverter.ToUInt16(buff, 6) & 0x7FFF);
                EventDataType dataType1 = (EventDataType)buff[8];
                byte data1Count = buff[9];
                // data1Buffer and data2Buffer are allocated once and overwritten for each record
                // before being passed to the next EventLogRecord.
                Array.Copy(buff, 10, data1Buffer, 0, ParamDataSizeVersion1);
                EventDataType dataType2 = (EventDataType)buff[35];
                byte data2Count = buff[36];
                Array.Copy(buff, 37, data2Buffer, 0, ParamDataSizeVersion1);

                EventLogRecord record = new EventLogRecord(
                    this, time, evt, dataType1, data1Count, data1Buffer, dataType2, data2Count, data2Buffer, recCrcStored);
                this._eventRecords.Add(record);
            }
        }

        private void SaveToStreamVersion1(Stream stream)
        {
            // The header is written at the current position and later rewritten at the same place,
            // so the log need not start at offset 0 but the stream must be seekable.
            long startPosition = stream.Position;

            // build header
            this._version = 1;
            // The file number follows from the contents: 3 when there are event strings, 27 when
            // there are none. The loader reads a string block only for 3.
            this.FileNumber = this.EventStrings.Count > 0 ? (byte)3 : (byte)27;
            // 0xFFFF remains the body CRC when there is no string block; with strings it is
            // replaced below.
            this._bodyCrc = 0xFFFF;

            byte[] headerBuffer = new byte[HeaderSizeVersion1];
            headerBuffer[0] = this.FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)this.ManufacturerId), 0, headerBuffer, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)this.InstrumentId), 0, headerBuffer, 3, 2);
            headerBuffer[5] = this._version;
            // Bytes 6–9 and 12–13 are still zero here and are filled once the body length is
            // known.
            Array.Copy(BitConverter.GetBytes(this._bodyCrc.Value), 0, headerBuffer, 10, 2);

            // write header data
            stream.Write(headerBuffer, 0, HeaderSizeVersion1);

            // write the event strings if the file number is 3
            if (this.FileNumber == 3)
            {
                StringBuilder builder = new StringBuilder();
                foreach (string evtString in this.EventStrings)
                {
                    // Every string, including the last, gets a null terminator, which matches the
                    // split on load.
                    builder.AppendFormat("{0}\0", evtString);
                }

                byte[] utf8Data = Encoding.UTF8.GetBytes(builder.ToString());

                byte[] stringBuffer = new byte[4 + utf8Data.Length];
                // The count and the byte length are written as 16-bit values ahead of the text.
                Array.Copy(BitConverter.GetBytes((ushort)this.EventStrings.Count), 0, stringBuffer, 0, 2);
                Array.Copy(BitConverter.GetBytes((ushort)utf8Data.Length), 0, stringBuffer, 2, 2);
                Array.Copy(utf8Data, 0, stringBuffer, 4, utf8Data.Length);

                stream.Write(stringBuffer, 0, stringBuffer.Length);

                // The body CRC covers the whole string block and is byte-reversed, which is what
                // the loader compares against.
                this._bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(stringBuffer, 0, (uint)stringBuffer.Length));

                // update body checksum
                Array.Copy(BitConverter.GetBytes(this._bodyCrc.Value), 0, headerBuffer, 10, 2);
            }

            // write records
            foreach (byte[] recBuff in from IEventLogRecord rec in this.EventRecords select ((EventLogRecord)rec).GetBytes(this._version))
            {
                // Writes 64 bytes per record, and the records form the rest of the body after the
                // string block.
                stream.Write(recBuff, 0, EventRecordSizeVersion1);
            }

            // Example: a 14-byte header, a 25-byte string block and one 64-byte record end 103
            // bytes past the start. The data length is 89, and the odd total then gets one zero
            // pad byte, making 104, which the data length does not include.
            long endPosition = stream.Position;

            // finalize header and restore stream position
            try
            {
                // update data length
                Array.Copy(BitConverter.GetBytes((uint)(endPosition - (startPosition + HeaderSizeVersion1))), 0, headerBuffer, 6, 4);

                // pad to make file contiguous
                if ((endPosition - startPosition) % 2 != 0)
                {
                    stream.WriteByte(0);
                    endPosition++;
                }

                // update header checksum and write header
                this._headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(headerBuffer, 0, 12));
                Array.Copy(BitConverter.GetBytes(this._headerCrc.Value), 0, headerBuffer, 12, 2);
                // Overwrites the placeholder header written at the start.
                stream.Position = startPosition;
                stream.Write(headerBuffer, 0, HeaderSizeVersion1);
            }
            finally
            {
                // Leaves the stream after the log, past any pad byte, even if rewriting the header
                // fails.
                stream.Position = endPosition;
            }
        }
    }
}
