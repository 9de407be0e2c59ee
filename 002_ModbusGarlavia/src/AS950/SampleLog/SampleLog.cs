/*
 * Reads and writes an AS950 sample log in binary version 1, the only version accepted. A log is a
 * 14-byte header, an optional block of null-terminated result strings, and then 16-byte sample
 * records. LoadFromStream reads the version byte, empties the object and hands off to
 * LoadFromStreamVersion1. That method checks the header and strings CRCs and skips forward byte by
 * byte past records that fail their marker or CRC. SaveToStreamVersion1 writes the header as a
 * placeholder, appends strings and records, then seeks back to rewrite the header, so the stream
 * must be seekable. BodyCrc and HeaderCrc are cached and rebuilt by saving to a throwaway memory
 * stream.
 */
using Microsoft.Win32;
using Modbus.Garlavia.AS950.Enumerations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Modbus.Garlavia.AS950.SampleLog
{
    public class SampleLog : ISampleLog
    {
        /// <summary>
        /// CRC caches: null means stale, and the CRC getters then rebuild both through
        /// FinalizeFile; loading fills them from the header and saving sets them to the values
        /// written.
        /// </summary>
        private byte _version;
        private ushort? _bodyCrc;
        private ushort? _headerCrc;
        /// <summary>
        /// Header layout: byte 0 file number, 1–2 manufacturer, 3–4 instrument, 5 version, 6–9 data
        /// size, 10–11 body CRC, 12–13 header CRC, which covers bytes 0–11.
        /// </summary>
        private const int Version1HeaderSize = 14;

        private readonly List<string> _sampleStrings = new List<string>();
        private readonly List<ISampleLogRecord> _sampleRecords = new List<ISampleLogRecord>();

        public event EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// Clear and a successful load pass an empty name, meaning everything may have changed.
        /// </summary>
        protected virtual void DoDataChanged(string dataName)
        {
            if (OnDataChanged != null)
                OnDataChanged(this, new DataChangedEventArgs(dataName));
        }

        public SampleLog()
        {
            // Resets fields without raising OnDataChanged.
            this.Clear(false);
        }

        /// <summary>
        /// Fixed at 1; it is the default version for saves and the value Clear restores.
        /// </summary>
        public byte CurrentVersion
        {
            get { return 1; }
        }

        public byte FileNumber { get; private set; }

        public ManufacturerIdType ManufacturerId { get; private set; }

        public InstrumentIdType InstrumentId { get; private set; }

        public byte Version
        {
            get { return _version; }
            set
            {
                // Clearing _bodyCrc makes the next BodyCrc or HeaderCrc read re-save with this
                // version; any value other than 1 makes that save throw, and the getters then
                // return zero.
                _version = value;
                _bodyCrc = null;
                DoDataChanged("Version");
            }
        }

        public ushort BodyCrc
        {
            // On success FinalizeFile overwrites the provisional 0. Any exception leaves both
            // caches at 0, and they stay cached until Version is set, the log is cleared, or a
            // load or save assigns them again.
            get
            {
                if (!_bodyCrc.HasValue)
                {
                    _bodyCrc = 0;
                    try
                    {
                        this.FinalizeFile();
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
                // Also rebuilds when only the body cache is empty, because the header CRC covers
                // the body CRC and data size; a failure zeroes only the header cache.
                if (!_headerCrc.HasValue || !_bodyCrc.HasValue)
                {
                    _headerCrc = 0;
                    try
                    {
                        this.FinalizeFile();
                    }
                    catch
                    {
                        _headerCrc = 0;
                    }
                }
                return _headerCrc.Value;
            }
        }

        /// <summary>
        /// Returns the live list, so callers can edit it directly without an event; a later save
        /// writes the strings and picks file number 0x21 if any exist.
        /// </summary>
        public IList<string> ResultStrings { get { return _sampleStrings; } }

        /// <summary>
        /// Read-only wrapper; within this class records are added only by loading.
        /// </summary>
        public IList<ISampleLogRecord> SampleRecords { get { return _sampleRecords.AsReadOnly(); } }

        public void Clear()
        {
            this.Clear(true);
        }

        private void Clear(bool callDataChangedEvent)
        {
            // 0x22 is the file number written when there are no result strings, 0x21 when a
            // strings block follows the header.
            FileNumber = 0x22;
            ManufacturerId = ManufacturerIdType.Garlavia;
            InstrumentId = InstrumentIdType.AS950;
            _version = CurrentVersion;
            _sampleStrings.Clear();
            _sampleRecords.Clear();
            _bodyCrc = null;
            _headerCrc = null;
            if (callDataChangedEvent)
                this.DoDataChanged("");
        }

        /// <summary>
        /// The memory stream is discarded; the save runs only so SaveToStreamVersion1 assigns
        /// _bodyCrc and _headerCrc, and it also sets FileNumber from ResultStrings.
        /// </summary>
        private void FinalizeFile()
        {
            using (MemoryStream tempStream = new MemoryStream())
            {
                this.SaveToStream(tempStream, this.Version);
            }
        }

        /// <summary>
        /// Every failure, including the InvalidOperationException from LoadFromStream, is wrapped
        /// again in one that names the file.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            try
            {
                using (FileStream fStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    this.LoadFromStream(fStream);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(String.Format("Error loading event log from file: '{0}'.", fileName), ex);
            }
        }

        public void LoadFromStream(Stream stream)
        {
            try
            {
                Clear(false); //Empty the class first so we don't get partial loads included
                long startPos = stream.Position;

                int version;

                try
                {
                    // The version is header byte 5, so the stream is moved forward, read and moved
                    // back to startPos for the version loader; at end of stream ReadByte gives -1,
                    // which falls into the unsupported-version error.
                    if (stream.Seek(5, SeekOrigin.Current) != startPos + 5) throw new InvalidOperationException("Error moving stream position.");
                    version = stream.ReadByte();
                    if (stream.Seek(startPos, SeekOrigin.Begin) != startPos) throw new InvalidOperationException("Error moving stream position.");
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Could not read the sample log version.", ex);
                }

                if (version == 1)
                {
                    this.LoadFromStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(String.Format("Sample log version '{0}' is not supported.", version));
                }

                // Raised only after a successful load; a failed load raises no event and keeps
                // whatever was read before the error.
                this.DoDataChanged("");
            }
            catch (Exception ex)
            {
                // InvalidOperationException passes through unchanged; anything else is wrapped.
                if (ex is InvalidOperationException) throw;
                throw new InvalidOperationException("Could not load data from stream.", ex);
            }
        }

        public void SaveToFile(string fileName)
        {
            this.SaveToFile(fileName, this.CurrentVersion);
        }

        public void SaveToStream(Stream stream)
        {
            this.SaveToStream(stream, this.CurrentVersion);
        }

        public void SaveToFile(string fileName, byte version)
        {
            try
            {
                // FileMode.Create truncates an existing file before writing.
                using (FileStream fStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                {
                    this.SaveToStream(fStream, version);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(String.Format("Error saving the event log to file: '{0}'.", fileName), ex);
            }
        }

        /// <summary>
        /// Saving changes state as well: Version becomes 1, FileNumber follows ResultStrings, and
        /// both CRC caches take the written values.
        /// </summary>
        public void SaveToStream(Stream stream, byte version)
        {
            try
            {
                if (version == 1)
                {
                    this.SaveToStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(String.Format("Sample log version '{0}' not supported.", version));
                }
            }
            catch (Exception ex)
            {
                if (ex is InvalidOperationException) throw;
                throw new InvalidOperationException("Error saving the sample log to stream.", ex);
            }
        }

        private void LoadFromStreamVersion1(Stream stream)
        {
#region FILE HEADER

            // Offsets are relative to startPos, so a log can start anywhere in a larger stream.
            long startPos = stream.Position;
            long sampleRecordsSize = 0;

            byte[] headerBytes = new byte[Version1HeaderSize];
            stream.Read(headerBytes, 0, Version1HeaderSize);

            // The stored CRCs are byte-swapped relative to the little-endian read, so the
            // calculated ones are reversed to match before comparing, as a save caches them.
            _headerCrc = BitConverter.ToUInt16(headerBytes, 12);
            ushort calculatedCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(headerBytes, 0, 12));
            if (_headerCrc != calculatedCrc) throw new InvalidOperationException("File header CRC mismatch.");

            // Fields are parsed only after the header CRC passes; BitConverter reads them in host
            // byte order.
            FileNumber = headerBytes[0];
            ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(headerBytes, 1);
            InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(headerBytes, 3);
            _version = headerBytes[5];
            uint dataSize = BitConverter.ToUInt32(headerBytes, 6);
            _bodyCrc = BitConverter.ToUInt16(headerBytes, 10);
            // Without a strings block, the whole data size counts as record bytes.
            sampleRecordsSize = dataSize;

            // Only file numbers 0x21 and 0x22 are accepted.
            if (FileNumber != 0x21 && FileNumber != 0x22) throw new InvalidOperationException("File number mismatch.");
            if (ManufacturerId != ManufacturerIdType.Garlavia) throw new InvalidOperationException("Manufacturer mismatch.");
            if (InstrumentId != InstrumentIdType.AS950) throw new InvalidOperationException("Device mismatch.");
            if (_version != 1) throw new InvalidOperationException("File version mismatch.");

            // Strings block: 2-byte string count, 2-byte text length in bytes, then UTF-8 strings
            // each ending in '\0'; the body CRC covers the whole block, prefix included.
            if (FileNumber == 0x21)  //With results query strings
            {
                byte[] stringsPrefix = new byte[4];
                stream.Read(stringsPrefix, 0, 4);
                UInt16 resultStringCount = BitConverter.ToUInt16(stringsPrefix, 0);
                UInt16 queryDataLength = BitConverter.ToUInt16(stringsPrefix, 2);

                // If the count or the length is zero, the block is not CRC-checked and
                // sampleRecordsSize keeps the full dataSize.
                if (resultStringCount > 0 && queryDataLength > 0)
                {
                    byte[] stringsBlock = new byte[4 + queryDataLength];
                    Array.Copy(stringsPrefix, 0, stringsBlock, 0, 4);
                    stream.Read(stringsBlock, 4, queryDataLength);

                    calculatedCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(stringsBlock, 0, (uint)stringsBlock.Length));
                    if (_bodyCrc != calculatedCrc) throw new InvalidOperationException("File body CRC mismatch.");

                    string tempString = Encoding.UTF8.GetString(stringsBlock, 4, queryDataLength);
                    // For example "ab\0cd\0" yields "ab" and "cd"; RemoveEmptyEntries drops the
                    // empty piece after the last terminator.
                    _sampleStrings.AddRange(tempString.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries));

                    //dataSize should account for the above space.
                    sampleRecordsSize = dataSize - stringsBlock.Length;
                }

                //Reposition the stream to the correct position
                stream.Position = startPos + Version1HeaderSize + 4 + queryDataLength;
            }

#endregion


#region SAMPLE RECORDS

            // sampleStart is both the scan cursor and the next stream position; sampleLimit is
            // absolute, so the loop never reads past the declared data.
            long sampleStart = stream.Position;
            long sampleLimit = sampleStart + sampleRecordsSize;
            byte[] recordBytes = new byte[16];
            // Stops once fewer than 16 bytes remain: with 40 record bytes, aligned records at 0
            // and 16 are read and 32 + 16 > 40 ends the scan.
            while (sampleStart + 16 <= sampleLimit)
            {
                // A short read, from the stream ending before the limit, ends the scan without an
                // error.
                if (stream.Read(recordBytes, 0, 16) != 16) break;
                // Any value other than the 0xAAAA marker moves the window one byte forward, so
                // bytes between records are skipped instead of failing the load.
                if (BitConverter.ToUInt16(recordBytes, 0) != 0xAAAA)
                {
                    ++sampleStart;
                    stream.Position = sampleStart;
                    continue;
                }
                // Unlike the header, the stored CRC is swapped back and compared with the raw CRC
                // of bytes 0–13; a mismatch also moves the window one byte forward.
                ushort recordCrc = Utility.ReverseBytes(BitConverter.ToUInt16(recordBytes, 14));
                calculatedCrc = ModbusChecksum.CalculateCrc(recordBytes, 0, (uint)(recordBytes.Length - 2));
                if (recordCrc != calculatedCrc)
                {
                    ++sampleStart;
                    stream.Position = sampleStart;
                    continue;
                }

                // Record layout: 2–5 secondsSinceY2K, 6 custom program, 7–8 sample number, 9
                // status, 10 result text id, 11 bottle number, 12–13 volume in ml, 14–15 CRC.
                uint secondsSinceY2K = BitConverter.ToUInt32(recordBytes, 2);

                byte customProgram = recordBytes[6];
                ushort sampleNumber = BitConverter.ToUInt16(recordBytes, 7);
                byte sampleStatus = recordBytes[9];
                byte resultTextId = recordBytes[10];
                byte bottleNumber = recordBytes[11];
                ushort volumeMl = BitConverter.ToUInt16(recordBytes, 12);

                // The record receives this log and its stored CRC along with the parsed fields.
                SampleLogRecord rec = new SampleLogRecord(this, secondsSinceY2K, sampleNumber, sampleStatus, bottleNumber, volumeMl, customProgram, recordCrc, resultTextId);
                _sampleRecords.Add(rec);

                // After a valid record the stream is already 16 bytes on, matching the cursor.
                sampleStart += 16;
            }
#endregion
        }

        private void SaveToStreamVersion1(Stream stream)
        {
            #region FILE HEADER

            // The header is written here first and rewritten at the end.
            long startPos = stream.Position;

            _version = 1;
            FileNumber = ResultStrings.Count > 0 ? (byte)0x21 : (byte)0x22;
            // 0xFFFF stays as the body CRC when there are no result strings.
            _bodyCrc = 0xFFFF;

            byte[] headerBytes = new byte[Version1HeaderSize];
            headerBytes[0] = FileNumber;
            Array.Copy(BitConverter.GetBytes((UInt16)ManufacturerId), 0, headerBytes, 1, 2);
            Array.Copy(BitConverter.GetBytes((UInt16)InstrumentId), 0, headerBytes, 3, 2);
            headerBytes[5] = _version;
            // Data size (bytes 6–9) and header CRC (12–13) are still zero in this first write; it
            // only reserves the space.
            Array.Copy(BitConverter.GetBytes(_bodyCrc.Value), 0, headerBytes, 10, 2);

            stream.Write(headerBytes, 0, Version1HeaderSize);

            if (FileNumber == 0x21)
            {
                StringBuilder stringsText = new StringBuilder();
                foreach (string result in ResultStrings)
                    stringsText.AppendFormat("{0}\0", result);

                byte[] stringBytes = Encoding.UTF8.GetBytes(stringsText.ToString());
                byte[] stringsBlock = new byte[4 + stringBytes.Length];

                Array.Copy(BitConverter.GetBytes((UInt16)ResultStrings.Count), 0, stringsBlock, 0, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)stringBytes.Length), 0, stringsBlock, 2, 2);
                Array.Copy(stringBytes, 0, stringsBlock, 4, stringBytes.Length);

                stream.Write(stringsBlock, 0, stringsBlock.Length);

                // Placed in headerBytes only; it reaches the stream when the header is rewritten.
                _bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(stringsBlock, 0, (uint)stringsBlock.Length));  //Only calculate over this data.
                Array.Copy(BitConverter.GetBytes(_bodyCrc.Value), 0, headerBytes, 10, 2);
            }

            #endregion

            #region SAMPLE RECORDS

            //Get all the bytes first to minimize .NET code overhead.
            var rvSampleBytes =
                from rec in this.SampleRecords
                select ((SampleLogRecord)rec).GetBytes(this._version);

            foreach (var item in rvSampleBytes)
            {
                // Only the first 16 bytes of each GetBytes result are written.
                stream.Write(item, 0, 16);
            }

            #endregion

            long endPos = stream.Position;

            try
            {
                // Data size counts everything after the header, taken before padding: strings
                // "ab\0" (3 bytes) plus one record gives 14 + 7 + 16 = 37, so the data size is 23
                // and a zero byte is appended for an even 38.
                Array.Copy(BitConverter.GetBytes((UInt32)(endPos - (startPos + Version1HeaderSize))), 0, headerBytes, 6, 4);
                if ((endPos - startPos) % 2 != 0)
                {
                    stream.WriteByte(0);
                    ++endPos;
                }

                // Computed last because bytes 0–11 now hold the final data size and body CRC.
                _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(headerBytes, 0, 12));
                Array.Copy(BitConverter.GetBytes(_headerCrc.Value), 0, headerBytes, 12, 2);
                // Seeks back over the placeholder header, which needs a seekable stream.
                stream.Position = startPos;
                stream.Write(headerBytes, 0, Version1HeaderSize);
            }
            finally
            {
                // Leaves the stream after the written data even if the header rewrite throws.
                stream.Position = endPos;
            }
        }
    }
}
