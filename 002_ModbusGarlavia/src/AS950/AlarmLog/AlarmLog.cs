/*
 * Reads and writes an instrument alarm log in a binary layout: a 14-byte header, an optional table
 * of NUL-terminated UTF-8 alarm strings, and fixed 16-byte alarm records. LoadFromStream peeks at
 * the version byte and hands off to the version-1 reader, which checks the header and string-table
 * CRCs and scans records by their marker word. SaveToStream writes the version-1 layout, then
 * seeks back to patch the header once the sizes and CRCs are known. The two CRC properties are
 * cached and filled lazily by serializing into a throwaway memory stream; the Version setter and
 * Clear discard that cache. Clear runs from the constructor and at the start of each load, so a
 * load starts from an empty log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.AlarmLog
{
    public class AlarmLog : IAlarmLog
    {
        /// <summary>
        /// Read from the header on load, and set to 1 by every save that succeeds in reaching the
        /// version-1 writer.
        /// </summary>
        private byte _version;
        /// <summary>
        /// Cached CRCs in the byte-swapped form that is stored in the file; null means not yet
        /// computed for the current contents, and the getters then rebuild them.
        /// </summary>
        private ushort? _bodyCrc;
        private ushort? _headerCrc;

        public AlarmLog()
        {
            // Resets to an empty version-1 log without raising OnDataChanged, since no handler can
            // be attached while the constructor runs.
            Clear(false);
        }

        /// <summary>
        /// The only layout version that SaveToStream and LoadFromStream accept.
        /// </summary>
        public byte CurrentVersion { get { return 1; } }

        /// <summary>
        /// Clear resets this to null, and every load calls Clear, so it must be assigned again
        /// after a load.
        /// </summary>
        internal Garlavia.AS950.ProgramSettings.ProgramSettings ProgramSettings { get; set; }

        #region IAlarmLog
        /// <summary>
        /// Clear sets the alarm-log file type; a save switches it to the with- or
        /// without-string-table type depending on whether AlarmStrings is empty.
        /// </summary>
        public byte FileNumber { get; private set; }

        public ManufacturerIdType ManufacturerId { get; private set; }
        public InstrumentIdType InstrumentId { get; private set; }

        public byte Version
        {
            get { return _version; }
            set
            {
                _version = value;
                // Only the body CRC is reset; HeaderCrc covers it, so it is recomputed as well.
                _bodyCrc = null;
                DoDataChanged("Version");
            }
        }

        /// <summary>
        /// Computed by serializing the log with the current Version; any failure there, such as an
        /// unsupported Version, leaves both cached CRCs at 0. When there is no string table the
        /// value is the 0xFFFF placeholder that a save leaves in place.
        /// </summary>
        public ushort BodyCrc
        {
            get
            {
                if (!_bodyCrc.HasValue)
                {//if(!_bodyCrc.HasValue)
                    _bodyCrc = 0;
                    try
                    {
                        FinalizeFile();
                    }
                    catch
                    {
                        _bodyCrc = 0;
                        _headerCrc = 0;
                    }
                }//if(!_bodyCrc.HasValue)
                return _bodyCrc.Value;
            }
        }

        public ushort HeaderCrc
        {
            get
            {
                // Rebuilt when either cache is empty, because the header CRC covers bytes 0-11,
                // which include the body size and the body CRC.
                if (!_headerCrc.HasValue || !_bodyCrc.HasValue)
                {//if(!_headerCrc.HasValue)
                    _headerCrc = 0;
                    try
                    {
                        FinalizeFile();
                    }
                    catch
                    {
                        _headerCrc = 0;
                    }
                }//if(!_headerCrc.HasValue)
                return _headerCrc.Value;
            }
        }

        private readonly List<string> _alarmStrings = new List<string>();

        /// <summary>
        /// Exposes the backing list itself, so edits go straight into what the next save writes.
        /// </summary>
        public IList<string> AlarmStrings { get { return _alarmStrings; } }

        private readonly List<IAlarmLogRecord> _alarmRecords = new List<IAlarmLogRecord>();

        /// <summary>
        /// A read-only wrapper over the backing list; within this class, records are added only by
        /// LoadFromStreamVersion1.
        /// </summary>
        public IList<IAlarmLogRecord> AlarmRecords { get { return _alarmRecords.AsReadOnly(); } }

        public event EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// Raises OnDataChanged with the changed property name, or with an empty name after Clear()
        /// or a successful load.
        /// </summary>
        protected virtual void DoDataChanged(string dataName)
        {
            if (OnDataChanged != null)
            {//if(OnDataChanged != null)
                OnDataChanged(this, new DataChangedEventArgs(dataName));
            }//if(OnDataChanged != null)
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// callDataChangedEvent is false in the constructor and at the start of a load, so
        /// listeners get one notification when loading finishes.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            FileNumber = (byte)FileType.AlarmLog;

            ManufacturerId = ManufacturerIdType.Garlavia;
            InstrumentId = InstrumentIdType.AS950;

            _version = CurrentVersion;

            _alarmStrings.Clear();
            _alarmRecords.Clear();

            ProgramSettings = null;

            _bodyCrc = null;
            _headerCrc = null;

            if (callDataChangedEvent)
            {
                DoDataChanged("");
            }//if(callDataChangedEvent)
        }

        /// <summary>
        /// Serializes into a discarded memory stream. It runs only for the side effect of
        /// SaveToStreamVersion1, which sets _bodyCrc, _headerCrc, _version and FileNumber.
        /// </summary>
        private void FinalizeFile()
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                SaveToStream(stream, Version);
            }
        }


        /// <summary>
        /// Any failure, including an InvalidOperationException from LoadFromStream, is wrapped
        /// again with the file name.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            try
            {
                using (System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    LoadFromStream(stream);
                }//using(System.IO.FileStream stream...
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(string.Format("Error loading alarm log from file: '{0}'.", fileName), ex);
            }
        }

        public void LoadFromStream(System.IO.Stream stream)
        {
            try
            {
                // State is cleared before reading, so a load that fails partway leaves a partly
                // filled log rather than the previous contents.
                Clear(false);

                long streamStart = stream.Position;
                int version;
                try
                {
                    // Peeks at header byte 5, the version, then seeks back so the version-specific
                    // reader starts at the header; the stream must therefore support seeking.
                    if (stream.Seek(sizeof(byte) * 5, System.IO.SeekOrigin.Current) != (streamStart + sizeof(byte) * 5)) { throw new InvalidOperationException("Error moving stream position."); }
                    // ReadByte returns -1 at end of stream, and that value falls through to the
                    // unsupported-version error.
                    version = stream.ReadByte();
                    if (stream.Seek(streamStart, System.IO.SeekOrigin.Begin) != streamStart) { throw new InvalidOperationException("Error moving stream position."); }
                }
                catch (Exception ex) { throw new InvalidOperationException("Could not read the event log version.", ex); }


                if (1 == version)
                {//if(version == 1)
                    LoadFromStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(string.Format("Alarm log version '{0}' is not supported.", version));
                }//else clause for if(version==1)

                DoDataChanged("");
            }
            catch (Exception ex)
            {
                // InvalidOperationExceptions already carry a specific message and pass through
                // unchanged; anything else is wrapped.
                if (ex is InvalidOperationException)
                {//if(ex is InvalidOperationException)
                    throw;
                }
                else
                {
                    throw new InvalidOperationException("Could not load data from stream.", ex);
                }
            }
        }

        public void SaveToFile(string fileName)
        {
            SaveToFile(fileName, CurrentVersion);
        }

        public void SaveToStream(System.IO.Stream stream)
        {
            SaveToStream(stream, CurrentVersion);
        }

        /// <summary>
        /// FileMode.Create truncates an existing file before the log is written.
        /// </summary>
        public void SaveToFile(string fileName, byte version)
        {
            try
            {
                using (System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
                {
                    SaveToStream(stream, version);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(string.Format("Error saving the alarm log to file: '{0}'.", fileName), ex);
            }
        }

        public void SaveToStream(System.IO.Stream stream, byte version)
        {
            try
            {
                if (version == (byte)1)
                {//if(version == (byte)1)
                    SaveToStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(string.Format("Alarm log version '{0}' not supported.", version));
                }
            }
            catch (Exception ex)
            {
                if (ex is InvalidOperationException)
                {//if(ex is InvalidOperationException)
                    throw;
                }
                else
                {
                    throw new InvalidOperationException("Error saving the alarm log to stream.", ex);
                }
            }
        }
        #endregion

        /// <summary>
        /// Version-1 header layout: file number (byte 0), manufacturer (1-2), instrument (3-4),
        /// version (5), body size (6-9), body CRC (10-11), header CRC (12-13).
        /// </summary>
        private const int HeaderSizeVersion1 = 14;
        /// <summary>
        /// Version-1 record layout: marker 0xAAAA (0-1), seconds since Y2K (2-5), type (6), index
        /// (7), status (8), float value (9-12), string index (13), CRC over bytes 0-13 (14-15).
        /// </summary>
        private const int AlarmRecordSizeVersion1 = 16;


        private void LoadFromStreamVersion1(System.IO.Stream stream)
        {
            long streamStart = stream.Position;
            byte[] data = new byte[HeaderSizeVersion1];
            // Header fields are decoded only after the CRC over bytes 0-11 matches the value
            // stored in bytes 12-13.
            stream.Read(data, 0, HeaderSizeVersion1);

            // The stored CRCs are byte-swapped relative to BitConverter's order; the calculated
            // CRCs are swapped to match before comparing, as a save caches them.
            _headerCrc = BitConverter.ToUInt16(data, 12);
            ushort calcCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(data, 0u, 12u));
            if (_headerCrc != calcCrc) { throw new InvalidOperationException("File header CRC mismatch."); }

            FileNumber = data[0];
            ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(data, 1);
            InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(data, 3);
            _version = data[5];
            uint bodySize = BitConverter.ToUInt32(data, 6);
            _bodyCrc = BitConverter.ToUInt16(data, 10);

            // Both file types are accepted; only the AlarmLog type has a string table after the
            // header.
            if (FileNumber != (byte)FileType.AlarmLog && FileNumber != (byte)FileType.AlarmLogWithoutStringTable) { throw new InvalidOperationException("File number mismatch."); }
            if (ManufacturerId != ManufacturerIdType.Garlavia) { throw new InvalidOperationException("Manufacturer mismatch."); }
            if (InstrumentId != InstrumentIdType.AS950) { throw new InvalidOperationException("Device mismatch."); }
            if (_version != 1) { throw new InvalidOperationException("File version mismatch."); }

            if (FileNumber == (byte)FileType.AlarmLog)
            {//if(FileNumber == FileType.AlarmLog)
                byte[] stringsHeader = new byte[4 * sizeof(byte)];
                stream.Read(stringsHeader, 0, 4);
                UInt16 stringCount = BitConverter.ToUInt16(stringsHeader, 0);
                UInt16 stringsSize = BitConverter.ToUInt16(stringsHeader, 2);
                // A table with zero count or zero size skips the body CRC check.
                if (stringCount > 0 && stringsSize > 0)
                {//if(stringCount > 0 && stringsSize > 0)
                    byte[] strings = new byte[4 + stringsSize];
                    Array.Copy(stringsHeader, 0, strings, 0, 4);
                    stream.Read(strings, 4, stringsSize);
                    // The body CRC covers the 4-byte table header plus the string bytes, which is
                    // exactly what SaveToStreamVersion1 hashes.
                    calcCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(strings, 0u, (uint)strings.Length));
                    if (_bodyCrc != calcCrc) { throw new InvalidOperationException("File body CRC mismatch."); }

                    string stringsItem = Encoding.UTF8.GetString(strings, 4, stringsSize);
                    // Entries are NUL-terminated; RemoveEmptyEntries drops empty strings, so an
                    // empty entry that was saved is not restored.
                    _alarmStrings.AddRange(stringsItem.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries));
                    // bodySize counts the string table plus the records, so subtracting the table
                    // leaves only record bytes. For example, a 43-byte body with an 11-byte table
                    // leaves 32 bytes, which is two records.
                    bodySize -= (uint)strings.Length;
                }//if(stringCount > 0 && stringsSize > 0)
                // Moves to just past the table using the declared stringsSize, whether or not the
                // table was read.
                stream.Position = streamStart + 4 + HeaderSizeVersion1 + stringsSize;
            }//if(FileNumber == FileType.AlarmLog)

            long recordPosition = stream.Position;
            long fileLength = recordPosition + bodySize;
            byte[] alarmData = new byte[AlarmRecordSizeVersion1];
            // Scans the record area. A position without the 0xAAAA marker advances one byte to
            // find the next record, a record with a bad CRC is skipped whole, and a short read
            // ends the scan.
            while (recordPosition + AlarmRecordSizeVersion1 <= fileLength)
            {//while(recordPosition + AlarmRecordSizeVersion1 <= fileLength...
                if (stream.Read(alarmData, 0, AlarmRecordSizeVersion1) != AlarmRecordSizeVersion1) { break; }
                if (BitConverter.ToUInt16(alarmData, 0) != 0xAAAA)
                {//if(BitConverter.ToUInt16(alarmData, 0) != 0xAAAA...
                    recordPosition += 1;
                    stream.Position = recordPosition;
                    continue;
                }//if(BitConverter.ToUInt16(alarmData, 0) != 0xAAAA...
                recordPosition = stream.Position;

                // The stored CRC is swapped before it is compared with the raw calculation, and
                // the record keeps this swapped value.
                ushort recordCrc = Utility.ReverseBytes(BitConverter.ToUInt16(alarmData, 14));
                calcCrc = ModbusChecksum.CalculateCrc(alarmData, 0u, (uint)(alarmData.Length - 2));
                if (recordCrc != calcCrc) { continue; }


                uint secondsSinceY2K = BitConverter.ToUInt32(alarmData, 2);
                Enumerations.AlarmType alarmType = (Enumerations.AlarmType)alarmData[6];
                byte alarmIndex = alarmData[7];
                Enumerations.AlarmStatusType alarmStatus = (Enumerations.AlarmStatusType)alarmData[8];
                float alarmValue = BitConverter.ToSingle(alarmData, 9);
                byte alarmStringIndex = alarmData[13];
                // Each record holds a reference back to this log.
                AlarmLogRecord record = new AlarmLogRecord(this, secondsSinceY2K, alarmType, alarmIndex, alarmStatus, alarmValue, alarmStringIndex, recordCrc);
                _alarmRecords.Add(record);
            }//while(recordPosition + AlarmRecordSizeVersion1 <= fileLength)
        }

        /// <summary>
        /// Writes the header with placeholder size and CRC fields, then the string table if there
        /// is one, then every record, and finally seeks back to rewrite the completed header; the
        /// stream must support seeking.
        /// </summary>
        private void SaveToStreamVersion1(System.IO.Stream stream)
        {
            long streamStart = stream.Position;

            this._version = 1;
            this.FileNumber = AlarmStrings.Count > 0 ? (byte)FileType.AlarmLog : (byte)FileType.AlarmLogWithoutStringTable;
            // 0xFFFF remains the body CRC when no string table is written.
            this._bodyCrc = 0xFFFF;
            byte[] headerBytes = new byte[HeaderSizeVersion1];
            headerBytes[0] = FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, headerBytes, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentId), 0, headerBytes, 3, 2);
            headerBytes[5] = _version;
            Array.Copy(BitConverter.GetBytes(_bodyCrc.Value), 0, headerBytes, 10, 2);
            stream.Write(headerBytes, 0, HeaderSizeVersion1);

            if (FileNumber == (byte)FileType.AlarmLog)
            {//if(FileNumber == FileType.AlarmLog)
                StringBuilder sb = new StringBuilder();
                foreach (string alarmString in AlarmStrings)
                {//foreach(string alarmString in AlarmStrings)
                    // Each string gets a trailing NUL, so "Hi" and "Low" become the 7 bytes
                    // "Hi\0Low\0" and a table of 4 + 7 = 11 bytes.
                    sb.AppendFormat("{0}\0", alarmString);
                }//foreach(string alarmString in AlarmStrings)

                byte[] stringsItem = Encoding.UTF8.GetBytes(sb.ToString());

                byte[] stringsHeaderAndItem = new byte[4 + stringsItem.Length];

                // The string count and the byte length are stored as 16-bit values in the table's
                // first 4 bytes.
                Array.Copy(BitConverter.GetBytes((ushort)AlarmStrings.Count), 0, stringsHeaderAndItem, 0, 2);
                Array.Copy(BitConverter.GetBytes((ushort)stringsItem.Length), 0, stringsHeaderAndItem, 2, 2);
                Array.Copy(stringsItem, 0, stringsHeaderAndItem, 4, stringsItem.Length);
                stream.Write(stringsHeaderAndItem, 0, stringsHeaderAndItem.Length);

                _bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(stringsHeaderAndItem, 0u, (uint)stringsHeaderAndItem.Length));
                Array.Copy(BitConverter.GetBytes(_bodyCrc.Value), 0, headerBytes, 10, 2);
            }//if(FileNumber == FileType.AlarmLog)

            // Each record serializes itself for the current Version; only the first 16 bytes of
            // each array are written.
            IEnumerable<byte[]> recordBytesSet = AlarmRecords.Select(rec => ((AlarmLogRecord)rec).GetBytes(Version));
            foreach (byte[] recordBytes in recordBytesSet)
            {//foreach(byte[] recordBytes in recordBytesSet)
                stream.Write(recordBytes, 0, AlarmRecordSizeVersion1);
            }//foreach(byte[] recordBytes in recordBytesSet)

            long streamEnd = stream.Position;
            try
            {//try...finally
                // The body size excludes the header and the padding byte added below; with that
                // 11-byte table and two records it is 11 + 32 = 43.
                Array.Copy(BitConverter.GetBytes((uint)(streamEnd - (streamStart + HeaderSizeVersion1))), 0, headerBytes, 6, 4);

                // Pads the whole file to an even length: 14 + 43 = 57 bytes gets one zero byte,
                // giving 58.
                if ((streamEnd - streamStart) % 2 != 0)
                {//if((streamEnd - streamStart) % 2 != 0)
                    stream.WriteByte(0);
                    streamEnd += 1;
                }//if((streamEnd - streamStart) % 2 != 0)

                // Computed last because bytes 6-11, the size and the body CRC, only become final
                // at this point.
                _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(headerBytes, 0u, 12u));
                Array.Copy(BitConverter.GetBytes(_headerCrc.Value), 0, headerBytes, 12, 2);

                // The finally block returns the position to the end of the padded data even if
                // rewriting the header fails.
                stream.Position = streamStart;
                stream.Write(headerBytes, 0, HeaderSizeVersion1);

            }//try...finally
            finally { stream.Position = streamEnd; }
        }





    }
}
