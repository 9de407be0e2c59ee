/*
 * Reads and writes the instrument's sample log file, which has a 14-byte header with its own CRC,
 * an optional block of NUL-terminated result strings, and a run of 16-byte sample records that
 * each carry a CRC. Loading first peeks at the version byte, then checks the header CRC and the
 * identity fields. It verifies the string block against the body CRC stored in the header. It then
 * scans the remaining bytes for records, stepping forward one byte at a time past anything that
 * fails the marker or CRC test. Saving writes a placeholder header and the body, then seeks back
 * to write the final header with the size and CRCs, so the stream must be seekable. The BodyCrc
 * and HeaderCrc getters compute their values lazily by saving to a discarded memory stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Modbus.Garlavia.FS950.SampleLog
{
    public class SampleLog : ISampleLog
    {
        #region internal

        private byte _version;
        /// <summary>
        /// Null means not yet computed. The CRC getters fill it in by running a save, and a load
        /// sets both CRCs from the file header.
        /// </summary>
        private ushort? _bodyCrc;
        private ushort? _headerCrc;

        private readonly List<string> _sampleStrings = new List<string>();
        private readonly List<ISampleLogRecord> _sampleRecords = new List<ISampleLogRecord>();

        /// <summary>
        /// Header layout: 0 file number, 1–2 manufacturer, 3–4 instrument, 5 version, 6–9 body
        /// size, 10–11 body CRC, 12–13 CRC over bytes 0–11.
        /// </summary>
        private const int Version1HeaderSize = 14;

        #endregion

        #region construction

        public SampleLog()
        {
            Clear(false);
        }

        #endregion

        #region ISampleLog

        public byte CurrentVersion { get { return 1; } }

        public byte FileNumber { get; private set; }

        public ManufacturerIdType ManufacturerId { get; private set; }

        public InstrumentIdType InstrumentId { get; private set; }

        public byte Version
        {
            get { return _version; }
            set
            {
                _version = value;
                // Only the body CRC is reset, but HeaderCrc also recomputes whenever _bodyCrc is
                // null.
                _bodyCrc = null;
                DoDataChanged("Version");
            }
        }

        public ushort BodyCrc
        {
            get
            {
                if (_bodyCrc == null)
                {
                    // Set before saving so that a failure still leaves a value; a successful save
                    // overwrites both CRCs with the computed ones. If Version is not 1, the save
                    // throws and both CRCs end up as 0.
                    _bodyCrc = 0;

                    try
                    {
                        // we need to write the file to get the checksum.
                        FinalizeFile();
                    }
                    catch
                    {
                        _bodyCrc = 0;
                        _headerCrc = 0;
                    }
                }
                return _bodyCrc.Value;
            }
        }

        public ushort HeaderCrc
        {
            get
            {
                // Recomputes if either CRC is unknown, because the header CRC covers the bytes
                // that hold the body CRC.
                if (_headerCrc == null || _bodyCrc == null)
                {
                    _headerCrc = 0;

                    try
                    {
                        // we need to write the file to get the checksum.
                        FinalizeFile();
                    }
                    catch
                    {
                        _headerCrc = 0;
                    }
                }
                return _headerCrc.Value;
            }
        }

        public IList<string> ResultStrings { get { return _sampleStrings; } }

        /// <summary>
        /// Wrapped as read-only, and records are added only by loading; ResultStrings, by contrast,
        /// returns the backing list itself.
        /// </summary>
        public IList<ISampleLogRecord> SampleRecords { get { return _sampleRecords.AsReadOnly(); } }

        public event EventHandler<DataChangedEventArgs> OnDataChanged;

        protected virtual void DoDataChanged(string dataName)
        {
            var handler = OnDataChanged;
            if (handler != null) handler(this, new DataChangedEventArgs(dataName));
        }

        public void Clear()
        {
            Clear(true);
        }

        private void Clear(bool callDataChangedEvent)
        {
            // 41 is the file number for a log without a string block; 40 marks a log that has one.
            FileNumber = 41;
            ManufacturerId = ManufacturerIdType.Garlavia;
            InstrumentId = InstrumentIdType.FS950;
            _version = CurrentVersion;
            _sampleStrings.Clear();
            _sampleRecords.Clear();
            _bodyCrc = null;
            _headerCrc = null;

            if (callDataChangedEvent) DoDataChanged("");
        }

        /// <summary>
        /// The save writes into a memory stream that is then thrown away, so it runs only for its
        /// side effect of setting _bodyCrc, _headerCrc and FileNumber.
        /// </summary>
        private void FinalizeFile()
        {
            using (var ms = new MemoryStream())
            {
                SaveToStream(ms, Version);
            }
        }

        /// <summary>
        /// Any failure, including an unsupported version, is rethrown as an
        /// InvalidOperationException that names the file.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            try
            {
                using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    LoadFromStream(fs);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(
                    string.Format("Error loading event log from file: '{0}'.", fileName), ex);
            }
        }

        public void LoadFromStream(Stream stream)
        {
            try
            {
                Clear(false);

                // read the version out.
                long startPosition = stream.Position;
                int version;
                try
                {
                    // The version byte sits at offset 5 of the header. The stream is moved there
                    // and back so that the version-specific loader starts at the header. ReadByte
                    // returns -1 at the end of the stream, which then fails as an unsupported
                    // version.
                    if (stream.Seek(5, SeekOrigin.Current) != startPosition + 5)
                        throw new InvalidOperationException("Error moving stream position.");
                    version = stream.ReadByte();
                    if (stream.Seek(startPosition, SeekOrigin.Begin) != startPosition)
                        throw new InvalidOperationException("Error moving stream position.");
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Could not read the sample log version.", ex);
                }

                if (version == 1) LoadFromStreamVersion1(stream);
                else throw new InvalidOperationException(
                    string.Format("Sample log version '{0}' is not supported.", version));

                DoDataChanged("");
            }
            catch (Exception ex)
            {
                // InvalidOperationExceptions, including those raised by the header checks, pass
                // through unchanged; any other exception is wrapped.
                if (ex is InvalidOperationException) throw;
                throw new InvalidOperationException("Could not load data from stream.", ex);
            }
        }

        public void SaveToFile(string fileName)
        {
            SaveToFile(fileName, CurrentVersion);
        }

        public void SaveToStream(Stream stream)
        {
            SaveToStream(stream, CurrentVersion);
        }

        public void SaveToFile(string fileName, byte version)
        {
            try
            {
                // FileMode.Create truncates an existing file.
                using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                {
                    SaveToStream(fs, version);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(
                    string.Format("Error saving the event log to file: '{0}'.", fileName), ex);
            }
        }

        public void SaveToStream(Stream stream, byte version)
        {
            try
            {
                if (version == 1) SaveToStreamVersion1(stream);
                else throw new InvalidOperationException(
                    string.Format("Sample log version '{0}' not supported.", version));
            }
            catch (Exception ex)
            {
                if (ex is InvalidOperationException) throw;
                throw new InvalidOperationException("Error saving the sample log to stream.", ex);
            }
        }

        #endregion

        #region protected

        private void LoadFromStreamVersion1(Stream stream)
        {
            // read header.
            long headerStartPosition = stream.Position;
            // Starts as the whole body size from the header, and is reduced only when a string
            // block is read.
            long sampleRecordsSize = 0;
            var headerData = new byte[Version1HeaderSize];
            stream.Read(headerData, 0, Version1HeaderSize);

            // CRCs are stored byte-swapped relative to BitConverter's order, so the calculated
            // CRC is reversed to match before comparing, as a save caches it.
            _headerCrc = BitConverter.ToUInt16(headerData, 12);

            // calculate CRC of header data.
            var crc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(headerData, 0, 12));

            // compare provided CRC with calculated value, throw if they don't agree.
            if (_headerCrc != crc)
                throw new InvalidOperationException("File header CRC mismatch.");

            FileNumber = headerData[0];
            ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(headerData, 1);
            InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(headerData, 3);
            _version = headerData[5];
            var fileSize = BitConverter.ToUInt32(headerData, 6);
            sampleRecordsSize = fileSize;
            _bodyCrc = BitConverter.ToUInt16(headerData, 10);

            // Only file numbers 40 and 41 are accepted; any other value throws.
            if (FileNumber != 40 && FileNumber != 41)
                throw new InvalidOperationException("File number mismatch.");

            // The manufacturer field must be zero.
            if (ManufacturerId != 0)
                throw new InvalidOperationException("Manufacturer mismatch.");

            if (InstrumentId != InstrumentIdType.FS950)
                throw new InvalidOperationException("Device mismatch.");

            if (_version != 1)
                throw new InvalidOperationException("File version mismatch.");

            // header is OK, read rest of file depending on body file number value (41 = no string records).

            if (FileNumber == 40)
            {
                // read string records.
                var sampleStringHeader = new byte[4];
                stream.Read(sampleStringHeader, 0, 4);
                var numRecords = BitConverter.ToUInt16(sampleStringHeader, 0);
                var numBytes = BitConverter.ToUInt16(sampleStringHeader, 2);
                // When either count is zero, the strings are skipped and the body CRC is not
                // checked.
                if (numRecords > 0 && numBytes > 0)
                {
                    // The body CRC covers the 4-byte count and length prefix plus the string
                    // bytes, the same block that SaveToStreamVersion1 hashes.
                    var resultsData = new byte[4 + numBytes];
                    Array.Copy(sampleStringHeader, 0, resultsData, 0, 4);
                    stream.Read(resultsData, 4, numBytes);

                    // calculate CRC of body data.
                    crc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(resultsData, 0, (uint)resultsData.Length));

                    // compare provided CRC with calculated value, throw if they don't agree.
                    if (_bodyCrc != crc)
                        throw new InvalidOperationException("File body CRC mismatch.");

                    // load strings.
                    var resultStrings = System.Text.Encoding.UTF8.GetString(resultsData, 4, numBytes);
                    // The split removes empty entries, so each string's terminating NUL adds no
                    // extra item; empty strings that were in the saved list do not come back on
                    // reload.
                    _sampleStrings.AddRange(resultStrings.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries));
                    // For example, a size field of 100 with a 36-byte string block (a 4-byte
                    // prefix plus 32 bytes) leaves 64 bytes, room for four records.
                    sampleRecordsSize = fileSize - resultsData.Length;
                }
                // always make sure we start at the beginning of the sample records data.
                stream.Position = headerStartPosition + Version1HeaderSize + 4 + numBytes;
            }

            // read sample records until file size is met.
            var position = stream.Position;
            var endOfFile = position + sampleRecordsSize;
            var recordData = new byte[16];
            // A record is tried only while at least 16 bytes remain before endOfFile, so a
            // trailing pad byte is never taken as part of a record.
            while (position + 16 <= endOfFile)
            {
                stream.Read(recordData, 0, 16);
                // Every record starts with 0xAAAA. On a mismatch the scan moves forward one byte
                // and retries, so it can resynchronise after corrupt or shifted data.
                if (BitConverter.ToUInt16(recordData, 0) != 0xAAAA)
                {
                    position++;
                    stream.Position = position;
                    continue;
                }

                // The stored record CRC is byte-reversed and compared with the raw CRC calculated
                // over bytes 0–13, which is the opposite of how the header CRC is compared.
                var recordCrc = Utility.ReverseBytes(BitConverter.ToUInt16(recordData, 14));

                // calculate CRC of record data.
                crc = ModbusChecksum.CalculateCrc(recordData, 0, (uint)(recordData.Length - 2));

                if (recordCrc != crc)
                {
                    position++;
                    stream.Position = position;
                    continue;
                }

                // Record layout: 0–1 marker, 2–5 seconds count, 6–9 sample number, 10 status, 11
                // result text id, 12 bottle number, 13 not read here, 14–15 CRC.
                var secondsSinceY2K = BitConverter.ToUInt32(recordData, 2);
                var sampleNumber = BitConverter.ToUInt32(recordData, 6);
                var sampleStatus = recordData[10];
                var resultTextId = recordData[11];
                var bottleNumber = recordData[12];

                var record = new SampleLogRecord(this, secondsSinceY2K, sampleNumber, sampleStatus, bottleNumber,
                    recordCrc, resultTextId);
                _sampleRecords.Add(record);

                // Only a valid record advances the scan by its full 16 bytes.
                position += 16;
            }
        }

        private void SaveToStreamVersion1(Stream stream)
        {
            var startPosition = stream.Position;

            // headers and crcs must be filled in last.
            _version = 1;

            // The file number is chosen by whether any result strings exist, overriding the value
            // that was loaded or set by Clear.
            FileNumber = ResultStrings.Count > 0 ? (byte)40 : (byte)41;

            // 0xFFFF remains the body CRC when there is no string block; it is replaced below when
            // strings are written.
            _bodyCrc = 0xFFFF;

            // Bytes 6–9 (the size) and 12–13 (the header CRC) stay zero in this first write and
            // are filled in once the body is known.
            var headerData = new byte[Version1HeaderSize];
            headerData[0] = FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, headerData, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentId), 0, headerData, 3, 2);
            headerData[5] = _version;
            // will write later [6..10]
            Array.Copy(BitConverter.GetBytes(_bodyCrc.Value), 0, headerData, 10, 2);

            stream.Write(headerData, 0, Version1HeaderSize);

            if (FileNumber == 40)
            {
                // ResultStrings.
                var sb = new System.Text.StringBuilder();
                // Each string is followed by a NUL terminator; for example, "A" and "BC" become
                // the 5 bytes A\0BC\0.
                foreach (var s in ResultStrings) sb.AppendFormat("{0}\0", s);

                var resultStringsData = System.Text.Encoding.UTF8.GetBytes(sb.ToString());

                var stringsData = new byte[4 + resultStringsData.Length];

                // The string count and the byte length are each stored as a 2-byte ushort.
                Array.Copy(BitConverter.GetBytes((ushort)ResultStrings.Count), 0, stringsData, 0, 2);
                Array.Copy(BitConverter.GetBytes((ushort)resultStringsData.Length), 0, stringsData, 2, 2);
                Array.Copy(resultStringsData, 0, stringsData, 4, resultStringsData.Length);

                stream.Write(stringsData, 0, stringsData.Length);

                // calculate body crc.
                _bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(stringsData, 0, (uint)stringsData.Length));

                // write body crc into header data.
                Array.Copy(BitConverter.GetBytes(_bodyCrc.Value), 0, headerData, 10, 2);
            }

            // save all sample records. only records from version 1 are available now.
            foreach (var record in SampleRecords.Select(rec => ((SampleLogRecord)rec).GetBytes(_version)))
                stream.Write(record, 0, 16);

            // finish off.

            // iterate over all data written and calculate crc.
            var endPosition = stream.Position;

            // The size field counts every byte after the header, both the string block and the
            // records, and is taken before any pad byte is added; for example, a 36-byte string
            // block and two records give 68.
            try
            {
                // file size.
                Array.Copy(BitConverter.GetBytes((uint)(endPosition - (startPosition + Version1HeaderSize))), 0, headerData, 6, 4);

                // i think we want to always have a 0 at the end.
                if ((endPosition - startPosition) % 2 != 0)
                {
                    // Makes the total written length even: for example, 14 + 36 + 32 = 82 needs no
                    // padding, while 14 + 35 + 32 = 81 gets one zero byte.
                    stream.WriteByte(0);
                    endPosition++;
                }

                // The header CRC covers bytes 0–11, which now hold the final size and body CRC, so
                // it has to be computed last.
                _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(headerData, 0, 12));

                Array.Copy(BitConverter.GetBytes(_headerCrc.Value), 0, headerData, 12, 2);

                // head back and write headerData.
                stream.Position = startPosition;
                // Overwrites the placeholder header written at startPosition; the finally block
                // then moves the stream back to the end, so writing can continue after the log.
                stream.Write(headerData, 0, Version1HeaderSize);
            }
            finally
            {
                // restore position.
                stream.Position = endPosition;
            }
        }

        #endregion
    }
}
