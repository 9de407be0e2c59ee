/*
 * Reads and writes a site file laid out as a length-prefixed identity tag, a format version, a
 * table of section entries (type, offset, length), then one serialized block per section produced
 * by that section object's own stream methods. Loading reads the header and table, then seeks to
 * each recorded offset and dispatches to the matching Load method. Saving writes a table with
 * unset offsets, writes each non-null section while recording where it landed, then seeks back and
 * rewrites the table. A null section field means the section is absent. The alarm log is
 * re-pointed at the current program settings after loads and copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Globalization;
using Modbus.Garlavia.FS950.Enumerations;
using Modbus.Garlavia.FS950.InstrumentDescriptor;
using Modbus.Garlavia.FS950.ProgramSettings;
using Modbus.Garlavia.FS950.GeneralSettings;
using Modbus.Garlavia.FS950.MfgSettings;
using Modbus.Garlavia.FS950.DataLog;
using Modbus.Garlavia.FS950.EventLog;
using Modbus.Garlavia.FS950.FileLog;
using Modbus.Garlavia.FS950.AlarmLog;
using Modbus.Garlavia.FS950.SampleLog;

namespace Modbus.Garlavia.FS950.SiteFile
{
        /// <summary>
        /// Holds one optional object per section type and implements data export by delegating to
        /// an exporter built over its data log and program settings.
        /// </summary>
        public class SiteFile : ISiteFile, IDataLogExporter
        {
            /// <summary>
            /// Written into every saved file regardless of the FileVersion property, so a file
            /// loaded with another version number is saved back with this one.
            /// </summary>
            private const int CurrentFileVersion = 1;
            /// <summary>
            /// Saved as UTF-8 bytes behind a 4-byte length; on load the decoded text must equal
            /// this exactly or loading stops with "Invalid file format".
            /// </summary>
            private const string FileIdTag = "Garlavia FL1500 Site File";
            /// <summary>
            /// Section table as read by the most recent load; saving builds its own list and never
            /// reads or updates this one.
            /// </summary>
            private readonly List<FileSectionInfo> _fileSections = new List<FileSectionInfo>();

            /// <summary>
            /// Each section field stays null until its Load or CopyFrom method runs, and
            /// BuildSectionInfoList leaves out every section whose field is null.
            /// </summary>
            private InstrumentDescriptor.InstrumentDescriptor _instrumentDescriptor;
            private ProgramSettings.ProgramSettings _programSettings;
            private DataLog.DataLog _dataLog;
            private EventLog.EventLog _eventLog;
            private FileLog.FileLog _fileLog;
            private GeneralSettings.GeneralSettings _generalSettings;
            private MfgSettings.MfgSettings _mfgSettings;
            private AlarmLog.AlarmLog _alarmLog;
            private SampleLog.SampleLog _sampleLog;

            /// <summary>
            /// Clear gives a new instance the current format version and no sections, so saving it
            /// right away writes a header and an empty table.
            /// </summary>
            public SiteFile()
            {
                Clear();
            }

            #region ISiteFile Members

            /// <summary>
            /// Set to CurrentFileVersion by Clear and overwritten by the version number read from a
            /// file; the value is not checked against any supported range.
            /// </summary>
            public int FileVersion { get; private set; }

            public IInstrumentDescriptor InstrumentDescriptor
            {
                get { return _instrumentDescriptor; }
            }

            public IProgramSettings ProgramSettings
            {
                get { return _programSettings; }
            }

            public IGeneralSettings GeneralSettings
            {
                get { return _generalSettings; }
            }

            public IMfgSettings MfgSettings
            {
                get { return _mfgSettings; }
            }

            public IDataLog DataLog
            {
                get { return _dataLog; }
            }

            public IEventLog EventLog
            {
                get { return _eventLog; }
            }

            public IFileLog FileLog
            {
                get { return _fileLog; }
            }

            public ISampleLog SampleLog
            {
                get { return _sampleLog; }
            }

            public IAlarmLog AlarmLog
            {
                get { return _alarmLog; }
            }

            /// <summary>
            /// Drops every section and the loaded table; LoadFile(Stream) calls this first, so a
            /// file lacking some section never keeps that section from a previous load.
            /// </summary>
            public void Clear()
            {
                FileVersion = CurrentFileVersion;
                _fileSections.Clear();
                _instrumentDescriptor = null;
                _programSettings = null;
                _dataLog = null;
                _eventLog = null;
                _fileLog = null;
                _generalSettings = null;
                _mfgSettings = null;
                _sampleLog = null;
                _alarmLog = null;
            }

            /// <summary>
            /// Gets the currently logged channel information
            /// </summary>
            /// <returns>The currently logged channels</returns>
            public IList<ILoggedChannelInformation> GetLoggedChannelInformation()
            {
                // Always returns a new list, never null, so callers can enumerate it without a
                // null check.
                var loggedChannelInfo = new List<ILoggedChannelInformation>();
                // Both objects are needed because each LoggedChannelInformation is built from a
                // channel plus the program settings; if either is missing the result is empty.
                if (_programSettings == null || _dataLog == null)
                {
                    return loggedChannelInfo;
                }

                // Only channels whose IsLogged flag is set are included, in the data log's own
                // channel order.
                loggedChannelInfo.AddRange(
                    _dataLog.DataChannels.Where(dc => dc.IsLogged).Select(
                        dc => new LoggedChannelInformation(dc, _programSettings)));
                return loggedChannelInfo;
            }

            /// <summary>
            /// Wraps every failure, including the InvalidOperationException thrown by the stream
            /// overload, so the message names the file that failed.
            /// </summary>
            public void LoadFile(string fileName)
            {
                try
                {
                    // The using block closes the file even when parsing throws partway through.
                    using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        LoadFile(fileStream);
                    }
                }
                catch (Exception exception)
                {
                    // The original exception is kept as the inner exception, so the specific
                    // cause, such as a bad tag, stays available.
                    throw new InvalidOperationException(String.Format("Error loading site file: '{0}'.", fileName),
                                                        exception);
                }
            }

            /// <summary>
            /// Expects a readable, seekable stream positioned at the start of a site file, because
            /// section offsets are absolute positions from the stream's start.
            /// </summary>
            public void LoadFile(Stream stream)
            {
                try
                {
                    // Clearing before parsing means that if a later step throws, only the sections
                    // read before the failure remain set and the rest stay null.
                    Clear();

                    // The reader is not disposed, so the caller's stream is left open after
                    // loading.
                    var reader = new BinaryReader(stream);

                    // file type ID
                    var typeIdLength = reader.ReadInt32();
                    // The tag length comes from the file itself; a tag of 25 bytes, for example,
                    // is stored as the integer 25 followed by those 25 bytes.
                    var typeIdBytes = reader.ReadBytes(typeIdLength);
                    var typeIdString = Encoding.UTF8.GetString(typeIdBytes);
                    if (typeIdString != FileIdTag)
                    {
                        // Thrown before the version or table is read, and passed through unchanged
                        // by the catch below because of its exception type.
                        throw new InvalidOperationException("Invalid file format");
                    }

                    // file format version
                    FileVersion = reader.ReadInt32();

                    // table of file sections
                    LoadSectionInfoList(reader);

                    // section payload
                    LoadSectionData(stream);
                }
                catch (Exception ex)
                {
                    // InvalidOperationExceptions from the tag check or from any Load method pass
                    // through unchanged; any other exception, such as a read past the end of the
                    // stream, is wrapped once.
                    if (ex is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("Could not load site file from stream.", ex);
                }
            }

            /// <summary>
            /// Reads a 4-byte count and then count entries of 18 bytes each (2-byte type, 8-byte
            /// offset, 8-byte size), the same layout WriteSectionInfoList produces.
            /// </summary>
            private void LoadSectionInfoList(BinaryReader reader)
            {
                _fileSections.Clear();
                // A count of zero leaves the table empty, so no section is loaded.
                var sectionCount = reader.ReadInt32();
                for (var i = 0; i < sectionCount; i++)
                {
                    // The type value is cast without validation; a value that is not a known
                    // section type is still stored and later skipped by LoadSectionData's switch.
                    var info = new FileSectionInfo
                                   {
                                       SectionType = (FileSectionType) reader.ReadUInt16(),
                                       FilePosition = reader.ReadInt64(),
                                       SectionSize = reader.ReadInt64()
                                   };

                    // Entries keep file order, which is the order LoadSectionData visits them in.
                    _fileSections.Add(info);
                }
            }

            /// <summary>
            /// Visits sections in table order; a type listed twice is loaded twice, and the second
            /// load clears and replaces the first.
            /// </summary>
            private void LoadSectionData(Stream stream)
            {
                foreach (var section in _fileSections)
                {
                    // An offset of zero or less means "read from the current position", so a
                    // section with no recorded offset is read straight after the previous
                    // section's data.
                    if (section.FilePosition > 0)
                    {
                        // Offsets are absolute from the stream's start; SaveFile records them from
                        // stream.Position, so both sides assume the file begins at position zero.
                        stream.Seek(section.FilePosition, SeekOrigin.Begin);
                    }

                    // Types with no case here, including Invalid, are skipped without reading
                    // anything.
                    switch (section.SectionType)
                    {
                        case FileSectionType.InstrumentDescriptor:
                            LoadInstrumentDescriptor(stream);
                            break;

                        case FileSectionType.ProgramSettings:
                            LoadProgramSettings(stream);
                            break;

                        case FileSectionType.GeneralSettings:
                            LoadGeneralSettings(stream);
                            break;

                        case FileSectionType.MfgSettings:
                            LoadMfgSettings(stream);
                            break;

                        case FileSectionType.DataLog:
                            LoadDataLog(stream);
                            break;

                        case FileSectionType.EventLog:
                            LoadEventLog(stream);
                            break;

                        case FileSectionType.FileLog:
                            LoadFileLog(stream);
                            break;

                        case FileSectionType.AlarmLog:
                            LoadAlarmLog(stream);
                            break;
                        case FileSectionType.SampleLog:
                            LoadSampleLog(stream);
                            break;
                    }
                }

                // Need programSettings before processing alarm log
                if (_alarmLog != null)
                {
                    // Sections load in table order, so the alarm log may have been loaded, and
                    // linked to null settings, before the program settings section was read; this
                    // final assignment links it to whatever settings ended up loaded.
                    _alarmLog.ProgramSettings = _programSettings;
                }
            }

            /// <summary>
            /// Any existing file is truncated by FileMode.Create; every failure is rethrown as an
            /// InvalidOperationException that names the file.
            /// </summary>
            public void SaveFile(string fileName)
            {
                try
                {
                    // The stream overload seeks back to rewrite the table, which a FileStream on a
                    // disk file allows.
                    using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        SaveFile(fileStream);
                    }
                }
                catch (Exception exception)
                {
                    throw new InvalidOperationException(String.Format("Error saving site file: '{0}'.", fileName),
                                                        exception);
                }
            }

            /// <summary>
            /// The stream must support Position and Seek; the file is written from the stream's
            /// current position, which should be zero because section offsets are recorded as
            /// absolute positions.
            /// </summary>
            public void SaveFile(Stream stream)
            {
                try
                {
                    // file type id
                    var typeIdBytes = Encoding.UTF8.GetBytes(FileIdTag);
                    // For example, a 25-byte tag writes 4 length bytes then 25 tag bytes, and the
                    // version follows at byte 29 from the start.
                    var typeIdLength = typeIdBytes.Length;
                    // BitConverter gives the int as 4 bytes in the machine's byte order, which
                    // BinaryReader.ReadInt32 reads back as little-endian on little-endian
                    // machines.
                    stream.Write(BitConverter.GetBytes(typeIdLength), 0, 4);
                    stream.Write(typeIdBytes, 0, typeIdLength);

                    // file format version
                    stream.Write(BitConverter.GetBytes(CurrentFileVersion), 0, 4);

                    // get a snap-shot of what we think should go into the file
                    var sectionInfoEntries = BuildSectionInfoList();

                    // We're going to write the entire section info list first, then update
                    // it once the file sections are written. Save the seek position of the
                    // section info list so we can keep coming back.
                    long sectionListPosition = stream.Position;

                    // This first pass writes the table with entries whose offset and size are not
                    // yet known, reserving its space; since the entry count does not change, the
                    // second pass overwrites exactly the same bytes (4 + 18 per entry, e.g. 58
                    // bytes for three sections).
                    WriteSectionInfoList(stream, sectionInfoEntries);

                    // Fills in each entry's offset and size while writing, so the entries in
                    // sectionInfoEntries hold the real values afterwards.
                    WriteSectionData(stream, sectionInfoEntries);

                    // Seek returns the new position; any other value means the table cannot be
                    // rewritten in place, so saving stops rather than leaving a table with unset
                    // offsets.
                    if (stream.Seek(sectionListPosition, SeekOrigin.Begin) != sectionListPosition)
                    {
                        throw new InvalidOperationException("Could not write file sections.");
                    }

                    // And this time around, write out the updated section info
                    WriteSectionInfoList(stream, sectionInfoEntries);
                }
                catch (Exception ex)
                {
                    // As with loading, InvalidOperationExceptions pass through unchanged and all
                    // others, including the ArgumentOutOfRangeException from BuildSectionInfoList,
                    // are wrapped once.
                    if (ex is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("Could not save site file to stream.", ex);
                }
            }

            /// <summary>
            /// Using the file sections, build an initial table of FileSectionInfo.
            /// This allows the loading function to understand the file structure.
            /// We write this out, then write out the file sections, then overwrite the
            /// FileSectionInfo with the actual file position information.
            /// </summary>
            /// <returns>A list of all file entries, with empty filepositions.</returns>
            private List<FileSectionInfo> BuildSectionInfoList()
            {
                // Enum.GetValues returns values sorted by their numeric value, so sections are
                // always written in enum order, not in the order they were loaded.
                var sectionInfoList = new List<FileSectionInfo>();

                // Each enum value is checked once, so no section type can appear twice in a saved
                // table.
                foreach (var fileSectionType in Enum.GetValues(typeof(FileSectionType)))
                {
                    // A null section field means the section is left out via continue; a present
                    // one falls through to the Add below.
                    switch ((FileSectionType)fileSectionType)
                    {
                        case FileSectionType.InstrumentDescriptor:
                            if (_instrumentDescriptor == null)
                                continue;
                            break;

                        case FileSectionType.ProgramSettings:
                            if (_programSettings == null)
                                continue;
                            break;

                        case FileSectionType.GeneralSettings:
                            if (_generalSettings == null)
                                continue;
                            break;

                        case FileSectionType.MfgSettings:
                            if (_mfgSettings == null)
                                continue;
                            break;

                        case FileSectionType.DataLog:
                            if (_dataLog == null)
                                continue;
                            break;

                        case FileSectionType.EventLog:
                            if (_eventLog == null)
                                continue;
                            break;

                        case FileSectionType.FileLog:
                            if (_fileLog == null)
                                continue;
                            break;

                        case FileSectionType.AlarmLog:
                            if (_alarmLog == null)
                                continue;
                            break;
                        case FileSectionType.SampleLog:
                            if (_sampleLog == null)
                                continue;
                            break;

                        // Any enum value without its own case here stops the save, so adding a new
                        // section type requires a case in this switch as well as in
                        // WriteSectionData and LoadSectionData.
                        default:
                            throw new ArgumentOutOfRangeException();

                        // Invalid is never written to a file.
                        case FileSectionType.Invalid:
                            continue;
                    }

                    // Built with the type only; WriteSectionData later fills in the offset and
                    // size.
                    sectionInfoList.Add(new FileSectionInfo((FileSectionType)fileSectionType));
                }

                return sectionInfoList;
            }

            /// <summary>
            /// Layout: a 4-byte count, then per entry a 2-byte type, 8-byte offset and 8-byte size,
            /// each converted by BitConverter; LoadSectionInfoList reads the same layout.
            /// </summary>
            private void WriteSectionInfoList(Stream stream, ICollection<FileSectionInfo> sections)
            {
                // The count is taken from the collection each call, so the first and second passes
                // in SaveFile write the same number of bytes as long as the list is unchanged.
                var sectionCount = sections.Count;

                stream.Write(BitConverter.GetBytes(sectionCount), 0, 4);
                foreach (var entry in sections)
                {
                    // The type is narrowed to ushort, matching the ReadUInt16 used on load.
                    stream.Write(BitConverter.GetBytes((ushort)entry.SectionType), 0, 2);
                    stream.Write(BitConverter.GetBytes(entry.FilePosition), 0, 8);
                    stream.Write(BitConverter.GetBytes(entry.SectionSize), 0, 8);
                }
            }

            /// <summary>
            /// Sections are written back to back from the current position, right after the table;
            /// each entry's offset and size are read off the stream position around its write.
            /// </summary>
            private void WriteSectionData(Stream stream, IEnumerable<FileSectionInfo> sections)
            {
                foreach (var section in sections)
                {
                    // Captured before the write so it becomes the absolute start offset
                    // LoadSectionData seeks to.
                    var pos = stream.Position;
                    switch (section.SectionType)
                    {
                        case FileSectionType.InstrumentDescriptor:
                            _instrumentDescriptor.SaveToStream(stream);
                            break;

                        case FileSectionType.ProgramSettings:
                            _programSettings.SaveToStream(stream);
                            break;

                        case FileSectionType.GeneralSettings:
                            _generalSettings.SaveToStream(stream);
                            break;

                        case FileSectionType.MfgSettings:
                            _mfgSettings.SaveToStream(stream);
                            break;

                        case FileSectionType.DataLog:
                            _dataLog.SaveToStream(stream);
                            break;

                        case FileSectionType.EventLog:
                            _eventLog.SaveToStream(stream);
                            break;

                        case FileSectionType.FileLog:
                            _fileLog.SaveToStream(stream);
                            break;

                        case FileSectionType.AlarmLog:
                            _alarmLog.SaveToStream(stream);
                            break;
                        case FileSectionType.SampleLog:
                            _sampleLog.SaveToStream(stream);
                            break;
                    }

                    // update our internal records with the file position
                    section.FilePosition = pos;
                    // The size is the number of bytes the section object wrote, e.g. a write from
                    // position 200 to 350 records offset 200 and size 150; loading seeks to the
                    // offset but does not itself use the size.
                    section.SectionSize = stream.Position - pos;
                }
            }

            /// <summary>
            /// Reuses the existing descriptor by clearing it rather than replacing it, so
            /// references others hold to it see the newly loaded values.
            /// </summary>
            public void LoadInstrumentDescriptor(Stream stream)
            {
                try
                {
                    // The first load of this section creates the object; later loads clear and
                    // refill the same instance.
                    if (_instrumentDescriptor == null)
                    {
                        _instrumentDescriptor = new InstrumentDescriptor.InstrumentDescriptor();
                    }
                    else
                    {
                        // Clearing first keeps values from an earlier load from surviving when the
                        // stream leaves some fields unset.
                        _instrumentDescriptor.Clear();
                    }

                    // Load stream into data structure
                    _instrumentDescriptor.LoadFromStream(stream);
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("LoadInstrumentDescriptor exception.", exception);
                }
            }


            /// <summary>
            /// Copies by serializing the argument into memory and loading that into this file's own
            /// descriptor, so later changes to the argument do not reach it; a null argument
            /// removes the section, and the next save leaves it out.
            /// </summary>
            public void CopyFrom(InstrumentDescriptor.InstrumentDescriptor instrumentDescriptor)
            {
                try
                {
                    if (instrumentDescriptor == null)
                    {
                        _instrumentDescriptor = null;
                        return;
                    }

                    // Seeking to zero after the save is needed because SaveToStream leaves the
                    // position at the end of the data.
                    using (var stream = new MemoryStream())
                    {
                        instrumentDescriptor.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        // Goes through LoadInstrumentDescriptor so the same create-or-clear rule
                        // and exception wrapping apply as for a file load.
                        LoadInstrumentDescriptor(stream);
                    }
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyFrom exception.", exception);
                }
            }

            /// <summary>
            /// Returns false without touching the target when this file has no descriptor, and true
            /// after a successful round trip.
            /// </summary>
            public bool CopyTo(InstrumentDescriptor.InstrumentDescriptor instrumentDescriptor)
            {
                if (instrumentDescriptor == null)
                {
                    // Thrown outside the try block, so callers get an ArgumentNullException rather
                    // than a wrapped InvalidOperationException.
                    throw new ArgumentNullException("instrumentDescriptor");
                }

                // The target is loaded directly with LoadFromStream and is not cleared first,
                // unlike the SiteFile's own Load methods.
                if (_instrumentDescriptor == null)
                {
                    return false;
                }

                try
                {
                    // The memory stream exists only for the copy and is disposed once the target
                    // has read it.
                    using (var stream = new MemoryStream())
                    {
                        _instrumentDescriptor.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        instrumentDescriptor.LoadFromStream(stream);
                    }
                    return true;
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyTo exception.", exception);
                }
            }

            /// <summary>
            /// Follows the same create-or-clear-then-load pattern as the other Load methods, and
            /// then re-links the alarm log to these settings.
            /// </summary>
            public void LoadProgramSettings(Stream stream)
            {
                try
                {
                    if (_programSettings == null)
                    {
                        _programSettings = new ProgramSettings.ProgramSettings();
                    }
                    else
                    {
                        _programSettings.Clear();
                    }

                    // Load stream into data structure
                    _programSettings.LoadFromStream(stream);

                    // Alarm log needs access to alarm configuration
                    if (_alarmLog != null)
                    {
                        // When the alarm log was loaded before the settings, this keeps it from
                        // holding the null or stale settings it was given at load time.
                        _alarmLog.ProgramSettings = _programSettings;
                    }
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("LoadProgramSettings exception.", exception);
                }
            }

            /// <summary>
            /// A null argument removes this file's program settings; the alarm log's link is not
            /// changed in that case because the method returns first.
            /// </summary>
            public void CopyFrom(ProgramSettings.ProgramSettings programSettings)
            {
                try
                {
                    // Setting the field to null means BuildSectionInfoList skips the section on
                    // the next save.
                    if (programSettings == null)
                    {
                        _programSettings = null;
                        return;
                    }

                    using (var stream = new MemoryStream())
                    {
                        programSettings.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        LoadProgramSettings(stream);
                    }

                    // Alarm log needs access to alarm configuration
                    if (_alarmLog != null)
                    {
                        // LoadProgramSettings has already done this link; repeating it leaves the
                        // same reference in place.
                        _alarmLog.ProgramSettings = _programSettings;
                    }

                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyFrom exception.", exception);
                }
            }

            /// <summary>
            /// Same contract as the other CopyTo overloads: null target throws, missing section
            /// returns false, success returns true.
            /// </summary>
            public bool CopyTo(ProgramSettings.ProgramSettings programSettings)
            {
                if (programSettings == null)
                {
                    throw new ArgumentNullException("programSettings");
                }

                if (_programSettings == null)
                {
                    return false;
                }

                try
                {
                    using (var stream = new MemoryStream())
                    {
                        _programSettings.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        programSettings.LoadFromStream(stream);
                    }
                    return true;
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyTo exception.", exception);
                }
            }

            /// <summary>
            /// Creates the data log on first load and clears and refills the same instance
            /// afterwards, so earlier records do not mix with the loaded ones.
            /// </summary>
            public void LoadDataLog(Stream stream)
            {
                try
                {
                    if (_dataLog == null)
                    {
                        _dataLog = new DataLog.DataLog();
                    }
                    else
                    {
                        _dataLog.Clear();
                    }

                    // Load stream into data structure
                    _dataLog.LoadFromStream(stream);
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("LoadDataLog exception.", exception);
                }
            }

            /// <summary>
            /// Round-trips the argument through a memory stream into this file's own data log; a
            /// null argument drops the section from later saves and makes
            /// GetLoggedChannelInformation return an empty list.
            /// </summary>
            public void CopyFrom(DataLog.DataLog dataLog)
            {
                try
                {
                    if (dataLog == null)
                    {
                        _dataLog = null;
                        return;
                    }

                    using (var stream = new MemoryStream())
                    {
                        dataLog.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        LoadDataLog(stream);
                    }
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyFrom exception.", exception);
                }
            }

            /// <summary>
            /// Serializes this file's data log into the target; returns false without changes when
            /// no data log is present.
            /// </summary>
            public bool CopyTo(DataLog.DataLog dataLog)
            {
                if (dataLog == null)
                {
                    throw new ArgumentNullException("dataLog");
                }

                if (_dataLog == null)
                {
                    return false;
                }

                try
                {
                    using (var stream = new MemoryStream())
                    {
                        _dataLog.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        dataLog.LoadFromStream(stream);
                    }
                    return true;
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyTo exception.", exception);
                }
            }

            /// <summary>
            /// Same create-or-clear-then-load pattern as the other sections; the catch wraps only
            /// non-InvalidOperationException failures so the message names this section.
            /// </summary>
            public void LoadEventLog(Stream stream)
            {
                try
                {
                    if (_eventLog == null)
                    {
                        _eventLog = new EventLog.EventLog();
                    }
                    else
                    {
                        _eventLog.Clear();
                    }

                    // Load stream into data structure
                    _eventLog.LoadFromStream(stream);
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("LoadEventLog exception.", exception);
                }
            }

            /// <summary>
            /// A null argument removes the event log section; otherwise the copy is made through
            /// SaveToStream and LoadEventLog, not by sharing the argument.
            /// </summary>
            public void CopyFrom(EventLog.EventLog eventLog)
            {
                try
                {
                    if (eventLog == null)
                    {
                        _eventLog = null;
                        return;
                    }

                    using (var stream = new MemoryStream())
                    {
                        eventLog.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        LoadEventLog(stream);
                    }
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyFrom exception.", exception);
                }
            }

            /// <summary>
            /// The target's LoadFromStream reads exactly what this file's event log writes, so both
            /// must use the same serialized layout.
            /// </summary>
            public bool CopyTo(EventLog.EventLog eventLog)
            {
                if (eventLog == null)
                {
                    throw new ArgumentNullException("eventLog");
                }

                if (_eventLog == null)
                {
                    return false;
                }

                try
                {
                    using (var stream = new MemoryStream())
                    {
                        _eventLog.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        eventLog.LoadFromStream(stream);
                    }
                    return true;
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyTo exception.", exception);
                }
            }

            /// <summary>
            /// Creates the file log on first use, otherwise clears it, then fills it from the
            /// stream at its current position.
            /// </summary>
            public void LoadFileLog(Stream stream)
            {
                try
                {
                    if (_fileLog == null)
                    {
                        _fileLog = new FileLog.FileLog();
                    }
                    else
                    {
                        _fileLog.Clear();
                    }

                    // Load stream into data structure
                    _fileLog.LoadFromStream(stream);
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("LoadFileLog exception.", exception);
                }
            }

            /// <summary>
            /// Copies by serialization into this file's own file log instance; a null argument
            /// clears the field so the section is no longer saved.
            /// </summary>
            public void CopyFrom(FileLog.FileLog fileLog)
            {
                try
                {
                    if (fileLog == null)
                    {
                        _fileLog = null;
                        return;
                    }

                    using (var stream = new MemoryStream())
                    {
                        fileLog.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        LoadFileLog(stream);
                    }
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyFrom exception.", exception);
                }
            }

            /// <summary>
            /// Returns false when this file has no file log; argument validation happens before the
            /// try, so its exception is not wrapped.
            /// </summary>
            public bool CopyTo(FileLog.FileLog fileLog)
            {
                if (fileLog == null)
                {
                    throw new ArgumentNullException("fileLog");
                }

                if (_fileLog == null)
                {
                    return false;
                }

                try
                {
                    using (var stream = new MemoryStream())
                    {
                        _fileLog.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        fileLog.LoadFromStream(stream);
                    }
                    return true;
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyTo exception.", exception);
                }
            }

            /// <summary>
            /// Reuses the existing general settings instance after clearing it, so only values
            /// present in the stream are set after loading.
            /// </summary>
            public void LoadGeneralSettings(Stream stream)
            {
                try
                {
                    if (_generalSettings == null)
                    {
                        _generalSettings = new GeneralSettings.GeneralSettings();
                    }
                    else
                    {
                        _generalSettings.Clear();
                    }

                    // Load stream into data structure
                    _generalSettings.LoadFromStream(stream);
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("LoadGeneralSettings exception.", exception);
                }
            }

            /// <summary>
            /// Removes the section on a null argument; otherwise reloads this file's instance from
            /// a serialized copy of the argument.
            /// </summary>
            public void CopyFrom(GeneralSettings.GeneralSettings generalSettings)
            {
                try
                {
                    if (generalSettings == null)
                    {
                        _generalSettings = null;
                        return;
                    }

                    using (var stream = new MemoryStream())
                    {
                        generalSettings.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        LoadGeneralSettings(stream);
                    }
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyFrom exception.", exception);
                }
            }

            /// <summary>
            /// Writes this file's general settings into a memory stream and loads the target from
            /// it, returning true once the target has read it.
            /// </summary>
            public bool CopyTo(GeneralSettings.GeneralSettings generalSettings)
            {
                if (generalSettings == null)
                {
                    throw new ArgumentNullException("generalSettings");
                }

                if (_generalSettings == null)
                {
                    return false;
                }

                try
                {
                    using (var stream = new MemoryStream())
                    {
                        _generalSettings.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        generalSettings.LoadFromStream(stream);
                    }
                    return true;
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyTo exception.", exception);
                }
            }

            /// <summary>
            /// Same create-or-clear-then-load rule as the other sections, applied to the
            /// manufacturing settings.
            /// </summary>
            public void LoadMfgSettings(Stream stream)
            {
                try
                {
                    if (_mfgSettings == null)
                    {
                        _mfgSettings = new MfgSettings.MfgSettings();
                    }
                    else
                    {
                        _mfgSettings.Clear();
                    }

                    // Load stream into data structure
                    _mfgSettings.LoadFromStream(stream);
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("LoadMfgSettings exception.", exception);
                }
            }

            /// <summary>
            /// A null argument sets the field to null and returns; any other argument is copied
            /// through SaveToStream and LoadMfgSettings.
            /// </summary>
            public void CopyFrom(MfgSettings.MfgSettings mfgSettings)
            {
                try
                {
                    if (mfgSettings == null)
                    {
                        _mfgSettings = null;
                        return;
                    }

                    using (var stream = new MemoryStream())
                    {
                        mfgSettings.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        LoadMfgSettings(stream);
                    }
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyFrom exception.", exception);
                }
            }

            /// <summary>
            /// The target must be non-null; a missing source section gives false rather than an
            /// exception.
            /// </summary>
            public bool CopyTo(MfgSettings.MfgSettings mfgSettings)
            {
                if (mfgSettings == null)
                {
                    throw new ArgumentNullException("mfgSettings");
                }

                if (_mfgSettings == null)
                {
                    return false;
                }

                try
                {
                    using (var stream = new MemoryStream())
                    {
                        _mfgSettings.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        mfgSettings.LoadFromStream(stream);
                    }
                    return true;
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyTo exception.", exception);
                }
            }

            /// <summary>
            /// After loading, the alarm log is always linked to the current program settings field,
            /// which is null if that section has not been loaded yet; LoadSectionData and
            /// LoadProgramSettings repair the link later.
            /// </summary>
            public void LoadAlarmLog(Stream stream)
            {
                try
                {
                    if (_alarmLog == null)
                    {
                        // A new alarm log starts without settings until the assignment below runs.
                        _alarmLog = new AlarmLog.AlarmLog();
                    }
                    else
                    {
                        _alarmLog.Clear();
                    }

                    // Load stream into data structure
                    _alarmLog.LoadFromStream(stream);

                    // Alarm log needs access to alarm configuration
                    _alarmLog.ProgramSettings = _programSettings;
                }
                catch (Exception exception)
                {
                    // Failures from loading are wrapped with this section's name; the
                    // ProgramSettings assignment runs only if loading succeeded.
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("LoadAlarmLog exception.", exception);
                }
            }

            /// <summary>
            /// Copies the alarm records by serialization; the link to program settings is not part
            /// of the copy and is set from this file's own settings instead.
            /// </summary>
            public void CopyFrom(AlarmLog.AlarmLog alarmLog)
            {
                try
                {
                    if (alarmLog == null)
                    {
                        _alarmLog = null;
                        return;
                    }

                    using (var stream = new MemoryStream())
                    {
                        alarmLog.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        LoadAlarmLog(stream);
                    }

                    // Alarm log needs access to alarm configuration
                    _alarmLog.ProgramSettings = _programSettings;

                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyFrom exception.", exception);
                }
            }

            /// <summary>
            /// Only the serialized alarm data goes to the target; its ProgramSettings link is not
            /// set here.
            /// </summary>
            public bool CopyTo(AlarmLog.AlarmLog alarmLog)
            {
                if (alarmLog == null)
                {
                    throw new ArgumentNullException("alarmLog");
                }

                if (_alarmLog == null)
                {
                    return false;
                }

                try
                {
                    using (var stream = new MemoryStream())
                    {
                        _alarmLog.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        alarmLog.LoadFromStream(stream);
                    }
                    return true;
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyTo exception.", exception);
                }
            }

            /// <summary>
            /// Creates the sample log on first load and otherwise clears it before refilling it
            /// from the stream.
            /// </summary>
            public void LoadSampleLog(Stream stream)
            {
                try
                {
                    if (_sampleLog == null)
                    {
                        _sampleLog = new SampleLog.SampleLog();
                    }
                    else
                    {
                        _sampleLog.Clear();
                    }

                    // Load stream into data structure
                    _sampleLog.LoadFromStream(stream);
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("LoadSampleLog exception.", exception);
                }
            }

            /// <summary>
            /// A null argument removes the sample log; otherwise the section is rebuilt from a
            /// serialized copy of the argument through LoadSampleLog.
            /// </summary>
            public void CopyFrom(SampleLog.SampleLog sampleLog)
            {
                try
                {
                    if (sampleLog == null)
                    {
                        _sampleLog = null;
                        return;
                    }

                    using (var stream = new MemoryStream())
                    {
                        sampleLog.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        LoadSampleLog(stream);
                    }
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyFrom exception.", exception);
                }
            }

            /// <summary>
            /// Returns false when no sample log is loaded; a null target throws before any work is
            /// done.
            /// </summary>
            public bool CopyTo(SampleLog.SampleLog sampleLog)
            {
                if (sampleLog == null)
                {
                    throw new ArgumentNullException("sampleLog");
                }

                if (_sampleLog == null)
                {
                    return false;
                }

                try
                {
                    using (var stream = new MemoryStream())
                    {
                        _sampleLog.SaveToStream(stream);
                        stream.Seek(0, SeekOrigin.Begin);
                        sampleLog.LoadFromStream(stream);
                    }
                    return true;
                }
                catch (Exception exception)
                {
                    if (exception is InvalidOperationException)
                    {
                        throw;
                    }

                    throw new InvalidOperationException("CopyTo exception.", exception);
                }
            }
         
            #endregion

            #region IDataLogExporter Members

            /// <summary>
            /// A new exporter is created on each call from the current DataLog and ProgramSettings,
            /// so it sees whichever sections are loaded at call time.
            /// </summary>
            public void ExportData(string filename, string columnSeparator, string rowSeparator, IList<Tuple<ChannelSourceType, ChannelType>> loggedChannelParameters, DataUnitType unitType, CultureInfo culture, string dateTimeFormat = null)
            {
                // Both properties may be null when their sections are absent; the exporter
                // receives them as they are.
                IDataLogExporter dataLogExporter = new DataLog.DataLogExporter(this.DataLog, this.ProgramSettings);
                dataLogExporter.ExportData(filename, columnSeparator, rowSeparator, loggedChannelParameters, unitType, culture, dateTimeFormat);
            }

            /// <summary>
            /// The stream-writer overload passes its header and download flags through unchanged,
            /// so output formatting is decided entirely by DataLogExporter.
            /// </summary>
            public void ExportData(StreamWriter streamWriter, string columnSeparator, string rowSeparator, IList<Tuple<ChannelSourceType, ChannelType>>  loggedChannelParameters, DataUnitType unitType, CultureInfo culture, string dateTimeFormat = null, bool includeHeader = true, bool isFromDownloadOption = false)
            {
                // As in the file-name overload, the exporter is built fresh and not kept, so no
                // export state carries over between calls.
                IDataLogExporter dataLogExporter = new DataLog.DataLogExporter(this.DataLog, this.ProgramSettings);
                dataLogExporter.ExportData(streamWriter, columnSeparator, rowSeparator, loggedChannelParameters, unitType, culture, dateTimeFormat, includeHeader, isFromDownloadOption);
            }

            #endregion
        }
}
