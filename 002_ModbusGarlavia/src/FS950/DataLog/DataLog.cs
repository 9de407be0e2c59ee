using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Modbus.Garlavia.FS950.Enumerations;
using DataRecord = Modbus.Garlavia.AS950.DataLog.DataRecord;

namespace Modbus.Garlavia.FS950.DataLog
{
    /// <summary>
    ///     Class that represents a Garlavia FS950 data log from bulk memory.
    /// </summary>
    public class DataLog : IDataLog
    {
        private const int HeaderSectionSize = 14;
        private const ushort AtsValue = 0xAAAA;
        private const int AtsSize = 12;
        private const ushort RtsIddMask = 0x0003;
        private const ushort RtsChanMask = 0x000F;
        private const ushort RtsTimestampMask = 0x03FF;
        private const ushort RtsTimestampMax = 1023;
        private const ushort RtsTickMultiplier = 60;
        private readonly List<IDataChannel> _dataChannels;

        /// <summary>
        ///     Initializes an empty data log.
        /// </summary>
        public DataLog()
        {
            // Exactly 16 channels, indexed 0-15, matching the 4-bit channel field in each RTS
            // header.
            _dataChannels = new List<IDataChannel>();
            for (var i = 0; i < 16; ++i)
            {
                _dataChannels.Add(new DataChannel(i));
            }
            Clear();
        }

        /// <summary>
        ///     Gets the most current file version.
        /// </summary>
        public byte CurrentFileFormatVersion
        {
            get { return 1; }
        }

        private long StreamStartPosition { get; set; }

        /// <summary>
        ///     Gets the count of the ATS data records with a bad checksum detected during load.
        /// </summary>
        public int BadAtsRecordCount { get; private set; }

        /// <summary>
        ///     Gets the count of the RTS data records with a value out of range detected during load.
        /// </summary>
        public int BadRtsRecordCount { get; private set; }
        #region IDataLog Members

        /// <summary>
        ///     Gets the data or file number.
        ///     Normally this value is 2 for a bulk memory file.
        /// </summary>
        public byte FileNumber
        {
            get { return 2; }
        }

        /// <summary>
        ///     Gets or sets the manufacturer id.
        ///     This value will be Garlavia.
        /// </summary>
        public ManufacturerIdType ManufacturerId
        {
            get { return ManufacturerIdType.Garlavia; }
        }

        /// <summary>
        ///     Gets or sets the instrument id.
        ///     This value will be FS950.
        /// </summary>
        public InstrumentIdType InstrumentId
        {
            get { return InstrumentIdType.FS950; }
        }

        /// <summary>
        ///     Gets or sets the file format version.
        /// </summary>
        public byte FileFormatVersion { get; private set; }

        /// <summary>
        ///     Gets or sets the data log file size.
        /// </summary>
        public uint FileSize { get; private set; }

        /// <summary>
        ///     Gets or sets the CRC of the bulk memory log data.
        /// </summary>
        public ushort LogInfoFullCrc { get; private set; }

        /// <summary>
        ///     Gets or sets the CRC of the bulk log file header.
        /// </summary>
        public ushort HeaderCrc { get; private set; }

        /// <summary>
        ///     Gets or sets the time of the last Bulk memory log update.
        /// </summary>
        public DateTime LastUpdateTime { get; private set; }

        /// <summary>
        ///     Gets or sets the address in the file of the beginning of good data.
        /// </summary>
        public uint StartAddress { get; private set; }

        /// <summary>
        ///     Gets or sets the previous RS232 data length.
        /// </summary>
        public uint OldLengthRs232 { get; private set; }

        /// <summary>
        ///     Gets or sets the current RS232 data length.
        /// </summary>
        public uint LengthRs232 { get; private set; }

        /// <summary>
        ///     Gets or sets the current record length of an RS232 record.
        /// </summary>
        public uint NewRecordLengthRs232 { get; private set; }

        /// <summary>
        ///     Gets or sets the USB data length.
        /// </summary>
        public uint OldLengthUsb { get; private set; }

        /// <summary>
        ///     Gets or sets the USB data length.
        /// </summary>
        public uint LengthUsb { get; private set; }

        /// <summary>
        ///     Gets or sets the current record length for USB.
        /// </summary>
        public uint NewRecordLengthUsb { get; private set; }

        /// <summary>
        ///     Gets or sets the flag indicating that RS-232 is being copied.
        /// </summary>
        public ushort CopyFlag { get; private set; }

        /// <summary>
        ///     Gets or sets the flag indicating that background erase is active.
        /// </summary>
        public byte BackgroundEraseFlag { get; private set; }

        /// <summary>
        ///     Gets or sets the CRC checksum of the bulk memory log data.
        /// </summary>
        public ushort LogInfoCrc { get; private set; }

        /// <summary>
        ///     Gets a read-only list of the data channels and the associated data records.
        /// </summary>
        public IList<IDataChannel> DataChannels
        {
            get { return _dataChannels.AsReadOnly(); }
        }

        /// <summary>
        ///     Clears all members of the channel and data records.
        /// </summary>
        public void Clear()
        {
            StreamStartPosition = 0;
            BadAtsRecordCount = 0;
            BadRtsRecordCount = 0;
            FileFormatVersion = 0;
            FileSize = 0;
            LogInfoFullCrc = 0;
            HeaderCrc = 0;
            LastUpdateTime = DateTime.MinValue;
            StartAddress = 0;
            OldLengthRs232 = 0;
            LengthRs232 = 0;
            NewRecordLengthRs232 = 0;
            OldLengthUsb = 0;
            LengthUsb = 0;
            NewRecordLengthUsb = 0;
            CopyFlag = 0;
            BackgroundEraseFlag = 0;
            LogInfoCrc = 0;
            foreach (var channel in _dataChannels)
            {
                channel.Clear();
            }
        }

        /// <summary>
        ///     Gets the total count of all the data records in this log.
        /// </summary>
        /// <returns></returns>
        public int GetDataRecordCount()
        {
            return _dataChannels.Sum(chan => chan.DataRecords.Count);
        }

        /// <summary>
        ///     Gets the start time of the first record in this log.
        /// </summary>
        /// <returns></returns>
        public DateTime GetDataStartTime()
        {
            // Channels without records are skipped. If every channel is empty, the result is Y2K
            // rather than a sentinel such as MinValue.
            var time = Y2KTime.Y2K;
            DateTime? currentTime = null;
            foreach (var channel in _dataChannels)
            {
                if (channel.DataRecords.Count < 1)
                {
                    continue;
                }
                var chanTime = channel.StartTime;
                if (currentTime != null && chanTime >= currentTime.GetValueOrDefault())
                {
                    continue;
                }
                currentTime = chanTime;
            }
            if (currentTime != null)
            {
                time = (DateTime) currentTime;
            }
            return time;
        }

        /// <summary>
        ///     Gets the end time of the last record in this log.
        /// </summary>
        /// <returns></returns>
        public DateTime GetDataEndTime()
        {
            // Same as the start time, but keeps the latest channel end time. It also returns Y2K
            // when the log is empty.
            var time = Y2KTime.Y2K;
            DateTime? currentTime = null;
            foreach (var channel in _dataChannels)
            {
                if (channel.DataRecords.Count < 1)
                {
                    continue;
                }
                var chanTime = channel.EndTime;
                if (currentTime != null && chanTime <= currentTime.GetValueOrDefault())
                {
                    continue;
                }
                currentTime = chanTime;
            }
            if (currentTime != null)
            {
                time = (DateTime)currentTime;
            }
            return time;
        }

        /// <summary>
        ///     Gets a list of all the records across all channels.
        /// </summary>
        /// <returns>List or records.</returns>
        public IList<IDataRecord> GetData()
        {
            var recordsList = new List<IDataRecord>();
            var records = _dataChannels.Select(chan => chan.DataRecords).Where(recs => recs.Count > 0);
            foreach (var logRecords in records)
            {
                recordsList.AddRange(logRecords);
            }
            // The records are combined from the separate channels, so the list is re-sorted with
            // the records' own ordering.
            recordsList.Sort();
            return recordsList;
        }

        /// <summary>
        ///     Gets a list of data records that occur on or after the startTime
        ///     until on or before the startTime + timeSpan.
        /// </summary>
        /// <param name="startTime">The start time of the desired records.</param>
        /// <param name="timeSpan">The amount of time from the start time.</param>
        /// <returns>List or records.</returns>
        public IList<IDataRecord> GetData(DateTime startTime, TimeSpan timeSpan)
        {
            var recordList = new List<IDataRecord>();
            var records = from chan in _dataChannels
                          let recs = chan.GetDataWithinTimespan(startTime, timeSpan)
                          where recs.Count > 0
                          select recs;
            foreach (var logRecords in records)
            {
                recordList.AddRange(logRecords);
            }
            recordList.Sort();
            return recordList;
        }

        /// <summary>
        /// Euclid's algorithm. When the result is not a defined LoggingIntervalType value, it falls
        /// back to 1.
        /// </summary>
        private static int GreatestCommonDivisor(int first, int second)
        {
            if (second == 0)
            {
                return Enum.IsDefined(typeof(LoggingIntervalType), first) ? first : 1;
            }
            return GreatestCommonDivisor(second, first % second);
        }

        /// <summary>
        ///     Gets the common logging interval across all channels.
        /// </summary>
        /// <returns></returns>
        public LoggingIntervalType GetCommonLoggingInterval()
        {
            // An empty log reports a 1-minute interval.
            if (GetDataRecordCount() < 1)
            {
                return LoggingIntervalType.Minutes1;
            }
            // The starting value is 60, so the result always divides 60 or is 1. For example,
            // channels with intervals 15 and 10 give gcd(60, 15) = 15, then gcd(10, 15) = 5,
            // provided 5 is a defined interval.
            var commonIntervalMinutes = 60;
            foreach (var channel in _dataChannels)
            {
                commonIntervalMinutes = GreatestCommonDivisor((Int32)channel.SmallestInterval, commonIntervalMinutes);
                // 1 divides everything, so no later channel can change the result.
                if (commonIntervalMinutes == 1)
                {
                    break;
                }
            }
            return (LoggingIntervalType) commonIntervalMinutes;
        }

        /// <summary>
        ///     Gets the time of the next data record after searchTime
        ///     across all the channels in the DataLogger.
        /// </summary>
        /// <param name="searchTime">The minimum time for the next data record.</param>
        /// <param name="foundTime">Output parameter for the next data record time.</param>
        /// <returns></returns>
        public bool GetTimeOfNextDataRecord(DateTime searchTime, out DateTime foundTime)
        {
            foundTime = Y2KTime.Y2K;
            DateTime? bestTime = null;
            // Takes the earliest record at or after searchTime across all channels. It returns
            // false and Y2K when no channel has one.
            for (var i = 0; i < _dataChannels.Count; ++i)
            {
                DateTime foundTempTime;
                if (!GetTimeOfNextDataRecord(i, searchTime, out foundTempTime))
                {
                    continue;
                }               
                if (bestTime.HasValue && foundTempTime >= bestTime.Value)
                {
                    continue;
                }
                bestTime = foundTempTime;
            }
            if (bestTime.HasValue)
            {
                foundTime = bestTime.Value;
                return true;
            }
            return false;
        }

        /// <summary>
        ///     Gets the time of the next data record after searchTime
        ///     for a given channel in the DataLogger.
        /// </summary>
        /// <param name="channelIndex">The channel for which to get the next data record.</param>
        /// <param name="searchTime">The minimum time for the next data record.</param>
        /// <param name="foundTime">Output parameter for the next data record time.</param>
        /// <returns></returns>
        public bool GetTimeOfNextDataRecord(int channelIndex, DateTime searchTime, out DateTime foundTime)
        {
            foundTime = Y2KTime.Y2K;
            // An out-of-range channel returns false rather than throwing.
            if (channelIndex < 0 || channelIndex > _dataChannels.Count - 1)
            {
                return false;
            }
            var index = _dataChannels[channelIndex].GetIndexOfClosestDataRecord(searchTime,
                                                                                SearchMethodType.EqualOrGreater);
            if (index >= 0)
            {
                foundTime = _dataChannels[channelIndex].DataRecords[index].RecordTime;
                return true;
            }
            return false;
        }

        /// <summary>
        ///     Loads a log from a file.
        /// </summary>
        /// <param name="fileName">File to loag.</param>
        /// <exception cref="System.InvalidOperationException">
        ///     Thrown on all errors that occur while loading.
        ///     Inner exception has the exception from the error.
        /// </exception>
        public void LoadFromFile(string fileName)
        {
            try
            {
                using (var file = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    LoadFromStream(file);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(
                    String.Format("Error loading data log from file: '{0}'.", fileName), ex);
            }
        }

        /// <summary>
        ///     Loads the log object from a stream.
        /// </summary>
        /// <param name="stream">Stream to load.</param>
        /// <exception cref="System.InvalidOperationException">
        ///     Thrown on all errors that occur while loading.
        ///     Inner exception has the exception from the error.
        /// </exception>
        public void LoadFromStream(Stream stream)
        {
            try
            {
                // Clear runs first, so a load that fails partway leaves whatever was decoded
                // before the error.
                Clear();
                // Positions are taken relative to where the stream starts, so a log embedded in a
                // larger stream can be read.
                StreamStartPosition = stream.Position;
                LoadHeaderSection(stream);
                LoadLogInfoSection(stream);
                LoadDataRecords(stream);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error loading data log from stream.", ex);
            }
        }

        /// <summary>
        ///     Saves the data log to a file.
        /// </summary>
        /// <param name="fileName">The file name to save to.</param>
        /// <exception cref="System.InvalidOperationException">
        ///     Thrown for all errors encountered while saving.
        ///     The inner exception has the error details.
        /// </exception>
        public void SaveToFile(string fileName)
        {
            SaveToFile(fileName, CurrentFileFormatVersion);
        }

        /// <summary>
        ///     Saves a data log to a stream.
        /// </summary>
        /// <param name="stream">Stream that will have the log saved to it.</param>
        public void SaveToStream(Stream stream)
        {
            SaveToStream(stream, CurrentFileFormatVersion);
        }

        /// <summary>
        ///     Saves the log to a file with a given format version.
        /// </summary>
        /// <param name="fileName">The file name to save to.</param>
        /// <param name="fileFormatVersion">The file format version to use when saving.</param>
        /// <exception cref="System.InvalidOperationException">
        ///     Thrown for all errors during saving.
        ///     The inner exception has the error description.
        /// </exception>
        public void SaveToFile(string fileName, byte fileFormatVersion)
        {
            try
            {
                using (var file = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                {
                    SaveToStream(file, fileFormatVersion);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(String.Format("Error saving data log to file: '{0}'.", fileName), ex);
            }
        }

        /// <summary>
        ///     Saves the log object to a stream.
        /// </summary>
        /// <param name="stream">Stream to save.</param>
        /// <param name="fileFormatVersion"></param>
        /// <exception cref="System.InvalidOperationException">
        ///     Thrown for any error during saving.
        ///     The inner exception has the error description.
        /// </exception>
        public void SaveToStream(Stream stream, byte fileFormatVersion)
        {
            // The save writes the header and log info first, with the header CRC fields still
            // zero. After the records are written, it seeks back to the start and rewrites the
            // header with the final size and CRCs. The stream must therefore be seekable.
            try
            {
                BadAtsRecordCount = 0;
                BadRtsRecordCount = 0;
                StreamStartPosition = stream.Position;
                var headerSection = CreateHeaderSection(fileFormatVersion);
                var logInfoSection = CreateLogInfoSection(fileFormatVersion);
                stream.Write(headerSection, 0, headerSection.Length);
                stream.Write(logInfoSection, 0, logInfoSection.Length);
                SaveDataRecords(stream, fileFormatVersion);
                // Pads the output to an even length with one zero byte.
                if (stream.Position % 2 != 0)
                {
                    stream.WriteByte(0);
                }
                Array.Copy(BitConverter.GetBytes(
                    Utility.ReverseBytes(
                        ModbusChecksum.CalculateCrc(logInfoSection, 0, (uint) logInfoSection.Length))),
                           0, headerSection, 10, 2);
                // FileSize is measured from the stream position, minus the 14 header bytes. It is
                // only correct when saving starts at position 0.
                FileSize = (uint)(stream.Position - HeaderSectionSize); //size of file not counting header section
                Array.Copy(BitConverter.GetBytes(FileSize), 0, headerSection, 6, 4);
                if (stream.Seek(StreamStartPosition, SeekOrigin.Begin) != StreamStartPosition)
                {
                    throw new InvalidOperationException("Could move position to start of header section.");
                }
                // The header CRC must be computed last, because it covers bytes 6-11, which were
                // just filled in.
                Array.Copy(BitConverter.GetBytes(
                    Utility.ReverseBytes(
                        ModbusChecksum.CalculateCrc(headerSection, 0, 12))), 0, headerSection, AtsSize, 2);
                stream.Write(headerSection, 0, headerSection.Length);
                // Leaves the stream positioned at the end of the written data.
                stream.Seek(0, SeekOrigin.End);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error saving data log to stream.", ex);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Header layout, 14 bytes: byte 0 file number, 1-2 manufacturer id, 3-4 instrument id, 5
        /// format version, 6-9 size of everything after the header, 10-11 CRC of the log info
        /// section, 12-13 CRC of bytes 0-11. Every field must match or the whole load fails.
        /// </summary>
        private void LoadHeaderSection(Stream stream)
        {
            var header = new byte[HeaderSectionSize];
            if (stream.Read(header, 0, HeaderSectionSize) != HeaderSectionSize)
            {
                throw new InvalidOperationException("Could not read file header section.");
            }
            var fileId = header[0];
            if (fileId != FileNumber)
            {
                throw new InvalidOperationException(String.Format("'{0}' is not the correct file number.", fileId));
            }
            var manufacturer = BitConverter.ToUInt16(header, 1);
            if (manufacturer != (ushort) ManufacturerId)
            {
                throw new InvalidOperationException(String.Format("'{0}' is not the correct manufacturer id.",
                                                                   manufacturer));
            }
            var instrument = BitConverter.ToUInt16(header, 3);
            if (instrument != (ushort) InstrumentId)
            {
                throw new InvalidOperationException(String.Format("'{0}' is not the correct instrument id.",
                                                                   instrument));
            }
            FileFormatVersion = header[5];
            FileSize = BitConverter.ToUInt32(header, 6);
            LogInfoFullCrc = BitConverter.ToUInt16(header, 10);
            HeaderCrc = BitConverter.ToUInt16(header, 12);
            // The CRC covers only the first 12 bytes, so it never includes itself. The computed
            // value is passed through ReverseBytes before comparing so that it matches the byte
            // order in which the CRC is stored.
            if (Utility.ReverseBytes(ModbusChecksum.CalculateCrc(header, 0, 12)) != HeaderCrc)
            {
                throw new InvalidOperationException("Header section CRC mismatch.");
            }
        }

        private static byte[] CreateHeaderSection(byte fileFormatVersion)
        {
            var header = new byte[HeaderSectionSize];
            Array.Clear(header, 0, HeaderSectionSize);
            header[0] = 2;
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerIdType.Garlavia), 0, header, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentIdType.FS950), 0, header, 3, 2);
            header[5] = fileFormatVersion;
            return header;
        }

        private void LoadLogInfoSection(Stream stream)
        {
            switch (FileFormatVersion)
            {
                case 1:
                    LoadLogInfoSectionVersion1(stream);
                    break;
                default:
                    throw new InvalidOperationException(
                        string.Format("File format version '{0}' of the log info section not supported.",
                                      FileFormatVersion));
            }
        }

        private byte[] CreateLogInfoSection(byte fileFormatVersion)
        {
            switch (fileFormatVersion)
            {
                case 1:
                    return CreateLogInfoSectionVersion1();
                default:
                    throw new InvalidOperationException(
                        string.Format("File format version '{0}' of the log info section not supported.",
                                      fileFormatVersion));
            }
        }

        private void LoadDataRecords(Stream stream)
        {
            switch (FileFormatVersion)
            {
                case 1:
                    LoadDataRecordsVersion1(stream);
                    break;
                default:
                    throw new InvalidOperationException(
                        string.Format("File format version '{0}' of the data records not supported.",
                                      FileFormatVersion));
            }
        }

        private void SaveDataRecords(Stream stream, byte fileFormatVersion)
        {
            switch (fileFormatVersion)
            {
                case 1:
                    SaveDataRecordsVersion1(stream);
                    break;
                default:
                    throw new InvalidOperationException(
                        string.Format("File format version '{0}' of the data records not supported.",
                                      fileFormatVersion));
            }
        }

        /// <summary>
        /// Bits 0-9 of the RTS header hold the tick count. The shifts truncate to ushort, so
        /// shifting left by 6 then right by 6 clears the upper six bits.
        /// </summary>
        private static ushort ExtractRtsTicks(ushort rtsHeader)
        {
            rtsHeader <<= 6;
            rtsHeader >>= 6;
            return (ushort) (rtsHeader & RtsTimestampMask);
        }
        /// <summary>
        /// Bits 10-13 hold the channel index. Shifting left by 2 (truncated to ushort) drops bits
        /// 14-15, and shifting right by 12 then brings bits 10-13 down to 0-3.
        /// </summary>
        private static sbyte ExtractRtsChannelIndex(ushort rtsHeader)
        {
            rtsHeader <<= 2;
            rtsHeader >>= AtsSize;
            return (sbyte) (rtsHeader & RtsChanMask);
        }

        /// <summary>
        /// Bits 14-15 hold the data type. The shift of 14 happens to equal HeaderSectionSize.
        /// </summary>
        private static DataType ExtractRtsDataType(ushort rtsHeader)
        {
            return (DataType) ((rtsHeader >> HeaderSectionSize) & RtsIddMask);
        }

        /// <summary>
        /// Packs the inverse of the three extractors: type into bits 14-15, channel into bits
        /// 10-13, ticks into bits 0-9. Values wider than their field are masked, not rejected.
        /// </summary>
        private static ushort CreateRtsHeader(ushort rtsTicks, sbyte logChannelIndex, DataType recordDataType)
        {
            return (ushort)(((ushort)recordDataType & RtsIddMask) << HeaderSectionSize 
                | (logChannelIndex & RtsChanMask) << 10 | rtsTicks & RtsTimestampMask);
        }

        /// <summary>
        /// Fills in the three placeholder words of the 12-byte ATS buffer before writing it. The
        /// byte count and the RTS CRC must be set first, because the ATS CRC at bytes 10-11 covers
        /// bytes 0-9, which include them.
        /// </summary>
        private static void WriteAtsRecord(Stream stream, byte[] atsBuffer, byte[] rtsBuffer)
        {
            Array.Copy(BitConverter.GetBytes((ushort)rtsBuffer.Length), 0, atsBuffer, 6, 2);
            Array.Copy(BitConverter.GetBytes(
                    Utility.ReverseBytes(
                        ModbusChecksum.CalculateCrc(rtsBuffer, 0, (uint)(ushort)rtsBuffer.Length))),
                   0, atsBuffer, 8, 2);
            Array.Copy(BitConverter.GetBytes(
                    Utility.ReverseBytes(
                        ModbusChecksum.CalculateCrc(atsBuffer, 0, (uint)(ushort)(atsBuffer.Length - 2)))),
                      0, atsBuffer, 10, 2);
            stream.Write(atsBuffer, 0, atsBuffer.Length);
            stream.Write(rtsBuffer, 0, rtsBuffer.Length);
        }

        private void LoadLogInfoSectionVersion1(Stream stream)
        {
            const int logInfoSectionSize = 64;
            var infoSection = new byte[logInfoSectionSize];
            if (stream.Read(infoSection, 0, logInfoSectionSize) != logInfoSectionSize)
            {
                throw new InvalidOperationException("Could not read log info section.");
            }
            // Two checks run on the same 64 bytes. The first compares the CRC of the whole section
            // with the value taken from header bytes 10-11. The second, below, compares the CRC of
            // bytes 0-61 with the word stored in bytes 62-63. Either mismatch aborts the load.
            if (Utility.ReverseBytes(ModbusChecksum.CalculateCrc(infoSection, 0, logInfoSectionSize)) != LogInfoFullCrc)
            {
                throw new InvalidOperationException("Log info section CRC mismatch 1.");
            }
            LastUpdateTime = Y2KTime.TimeFromSeconds(
                BitConverter.ToUInt32(infoSection, 0));
            StartAddress = BitConverter.ToUInt32(infoSection, 4);
            OldLengthRs232 = BitConverter.ToUInt32(infoSection, 8);
            LengthRs232 = BitConverter.ToUInt32(infoSection, 12);
            NewRecordLengthRs232 = BitConverter.ToUInt32(infoSection, 16);
            OldLengthUsb =
                BitConverter.ToUInt32(infoSection, 20);
            LengthUsb =
                BitConverter.ToUInt32
                    (
                        infoSection,
                        24
                    );
            NewRecordLengthUsb = BitConverter.ToUInt32(infoSection, 28);
            CopyFlag = BitConverter.ToUInt16(infoSection, 32);
            BackgroundEraseFlag = infoSection[48];
            LogInfoCrc = BitConverter.ToUInt16(infoSection, 62);
            if (Utility.ReverseBytes(ModbusChecksum.CalculateCrc(infoSection, 0, 62)) != LogInfoCrc)
            {
                throw new InvalidOperationException("Log info section CRC mismatch 1.");
            }
        }

        /// <summary>
        /// Each ATS record is a 12-byte block: 0-1 marker 0xAAAA, 2-5 base time in seconds since
        /// Y2K, 6-7 RTS byte count, 8-9 RTS CRC, 10-11 CRC of bytes 0-9. The RTS bytes follow
        /// immediately after it. A bad ATS or RTS CRC increments BadAtsRecordCount and skips that
        /// record, so a single corrupt block does not fail the load.
        /// </summary>
        private void LoadDataRecordsVersion1(Stream stream)
        {
            var ats = new byte[AtsSize];
            var rtsBuffer = new byte[1];
            // Reading stops at FileSize bytes past the start position, or at a short read.
            while (stream.Position < FileSize + StreamStartPosition)
            {
                if (stream.Read(ats, 0, AtsSize) != AtsSize)
                {
                    return;
                }
                if (BitConverter.ToUInt16(ats, 0) != AtsValue)
                {
                    stream.Seek(AtsSize - 1, SeekOrigin.Current);
                    continue;
                }
                var rtsTimestamp = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(ats, 2));
                var rtsByteCount = BitConverter.ToUInt16(ats, 6);
                var dataCrc = BitConverter.ToUInt16(ats, 8);
                var atsCrc = BitConverter.ToUInt16(ats, 10);
                var fCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(ats, 0, AtsSize - sizeof (ushort)));
                if (atsCrc != fCrc)
                {
                    ++BadAtsRecordCount;
                    // The ATS CRC failed, so the RTS payload is skipped by the byte count read
                    // from this same header.
                    stream.Seek(rtsByteCount, SeekOrigin.Current);
                    continue;
                }
                Array.Resize(ref rtsBuffer, rtsByteCount);
                stream.Read(rtsBuffer, 0, rtsByteCount);
                fCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(rtsBuffer, 0, rtsByteCount));
                if (dataCrc != fCrc)
                {
                    ++BadAtsRecordCount;
                    continue;
                }
                var lastTime = rtsTimestamp;
                var index = (ushort) 0;
                // Each RTS entry is 6 bytes: a 2-byte header followed by a 4-byte float. Trailing
                // bytes shorter than a full entry are ignored.
                while (index + sizeof (ushort) + sizeof (float) <= rtsByteCount)
                {
                    var header = BitConverter.ToUInt16(rtsBuffer, index);
                    index += sizeof(ushort);
                    var dataValue = BitConverter.ToSingle(rtsBuffer, index);
                    index += sizeof(float);
                    var ticks = ExtractRtsTicks(header);
                    if (ticks > RtsTimestampMax)
                    {
                        ++BadRtsRecordCount;
                        break;
                    }
                    // Times are cumulative. Each entry adds ticks × 60 seconds to the previous
                    // entry's time, not to the ATS base. For example, with base T and tick values
                    // 0, 5 and 2, the records fall at T, T+300 s and T+420 s.
                    lastTime = lastTime.AddSeconds(ticks * RtsTickMultiplier);
                    var chanIndex = ExtractRtsChannelIndex(header);
                    var recordType = ExtractRtsDataType(header);
                    // The channel index is a 4-bit field (0-15), which matches the 16 channels
                    // created in the constructor.
                    _dataChannels[chanIndex].AddDataRecord(new DataRecord(lastTime, chanIndex, recordType, dataValue));
                }
            }
        }

        /// <summary>
        /// Records from all channels are merged and sorted so that tick deltas are never negative.
        /// A new ATS block starts on the first record, when a delta exceeds 1023 ticks, or once the
        /// RTS buffer has grown past 4096 bytes.
        /// </summary>
        private void SaveDataRecordsVersion1(Stream stream)
        {
            var dataRecords = new List<IDataRecord>();
            foreach (var channel in _dataChannels)
            {
                dataRecords.AddRange(channel.DataRecords);
            }
            dataRecords.Sort();
            var lastTimeSeconds = (uint) 0;
            uint? atsTimestamp = null;
            var atsBuffer = new List<byte>();
            var rtsBuffer = new List<byte>();
            foreach (var record in dataRecords)
            {
                var ticks = (uint) 0;
                if (atsTimestamp != null)
                {
                    // The delta is in whole minutes, so any leftover seconds are dropped and the
                    // reloaded time can be earlier than the saved one. For example, a gap of 150 s
                    // gives 2 ticks, which reloads as 120 s.
                    ticks = (record.SecondsSinceY2K - lastTimeSeconds) / (uint) RtsTickMultiplier;
                    // This is updated before the overflow check, but a new block resets it to the
                    // record's own time anyway.
                    lastTimeSeconds = record.SecondsSinceY2K;
                    //start a new ATS record when the tick counter overflows
                    //or the record length exceeds 4k
                    if (ticks > RtsTimestampMax || rtsBuffer.Count > 0x1000)
                    {
                        if (rtsBuffer.Count > 0)
                        {
                            WriteAtsRecord(stream, atsBuffer.ToArray(), rtsBuffer.ToArray());
                            rtsBuffer.Clear();
                        }
                        atsTimestamp = null;
                    }
                }
                if (atsTimestamp == null)
                {
                    //time alignment required, set alignment for both the RTS and the ATS buffer
                    atsBuffer.Clear();
                    // A new block stores this record's exact seconds as the ATS base, so its first
                    // entry carries 0 ticks.
                    lastTimeSeconds = Y2KTime.SecondsFromTime(record.RecordTime);
                    atsTimestamp = lastTimeSeconds;
                    ticks = 0;
                    atsBuffer.AddRange(BitConverter.GetBytes(AtsValue));
                    atsBuffer.AddRange(BitConverter.GetBytes(atsTimestamp.Value));
                    atsBuffer.AddRange(BitConverter.GetBytes((ushort) 0)); //byte count not known yet
                    atsBuffer.AddRange(BitConverter.GetBytes((ushort) 0)); //data CRC not known yet
                    atsBuffer.AddRange(BitConverter.GetBytes((ushort) 0)); //header CRC not known yet
                }
                var rtsHeader = CreateRtsHeader((ushort) ticks, record.LogChannelIndex, record.RecordDataType);
                rtsBuffer.AddRange(BitConverter.GetBytes(rtsHeader));
                rtsBuffer.AddRange(BitConverter.GetBytes(record.DataValue));
                //byte count, datacrc, and header crc are set when the record is saved
            }
            // Flushes the last partly filled block. With no records at all, no ATS block is
            // written.
            if (rtsBuffer.Count > 0)
            {
                WriteAtsRecord(stream, atsBuffer.ToArray(), rtsBuffer.ToArray());
            }
        }

        /// <summary>
        /// The version 1 log info section is written as 64 zero bytes plus its own CRC in bytes
        /// 62-63. None of the loaded log info properties appear in it.
        /// </summary>
        private static byte[] CreateLogInfoSectionVersion1()
        {
             var infoSection = new byte[64];
             Array.Clear(infoSection, 0, 64);
             Array.Copy(BitConverter.GetBytes(
                    Utility.ReverseBytes(
                        ModbusChecksum.CalculateCrc(infoSection, 0, 62))),
                    0, infoSection, 62, 2);
             return infoSection;       
        }
        #endregion
    }
}
