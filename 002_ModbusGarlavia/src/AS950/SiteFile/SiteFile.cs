using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Modbus.Garlavia.AS950.AlarmLog;
using Modbus.Garlavia.AS950.DataLog;
using Modbus.Garlavia.AS950.Enumerations;
using Modbus.Garlavia.AS950.EventLog;
using Modbus.Garlavia.AS950.FileLog;
using Modbus.Garlavia.AS950.GeneralSettings;
using Modbus.Garlavia.AS950.InstrumentDescriptor;
using Modbus.Garlavia.AS950.MfgSettings;
using Modbus.Garlavia.AS950.ProgramSettings;
using Modbus.Garlavia.AS950.SampleLog;

namespace Modbus.Garlavia.AS950.SiteFile
{
    /// <summary>
    /// SiteFile. Represents the AS950 site file, which contains a snapshot of the instrument descriptor, the settings and the logs of the instrument at the moment the site file is collected. This snapshot can be used to view detailed information about a particular site without having to attempt real-time monitoring, or simply be saved for future reference.
    /// </summary>
    public class SiteFile : ISiteFile, IDataLogExporter
    {
        #region Private Fields

        /// <summary>
        /// The current file version
        /// </summary>
        private const int CurrentFileVersion = 1;

        /// <summary>
        /// The file identifier tag -- contains a unique string that indicates the nature of the enclosed data in the binary stream. This value can be used to identify if the correct file is being presented for loading.
        /// </summary>
        private const string FileIdTag = "Garlavia AS950 Site File";

        /// <summary>
        /// The instrument descriptor
        /// </summary>
        private InstrumentDescriptor.InstrumentDescriptor _instrumentDescriptor;

        /// <summary>
        /// The program settings
        /// </summary>
        private ProgramSettings.ProgramSettings _programSettings;

        /// <summary>
        /// The data log
        /// </summary>
        private DataLog.DataLog _dataLog;

        /// <summary>
        /// The event log
        /// </summary>
        private EventLog.EventLog _eventLog;

        /// <summary>
        /// The file log
        /// </summary>
        private FileLog.FileLog _fileLog;

        /// <summary>
        /// The general settings
        /// </summary>
        private GeneralSettings.GeneralSettings _generalSettings;

        /// <summary>
        /// The MFG settings
        /// </summary>
        private MfgSettings.MfgSettings _mfgSettings;

        /// <summary>
        /// The alarm log
        /// </summary>
        private AlarmLog.AlarmLog _alarmLog;

        /// <summary>
        /// The sample log
        /// </summary>
        private SampleLog.SampleLog _sampleLog;

        /// <summary>
        /// The file sections
        /// </summary>
        private readonly List<FileSectionInfo> _fileSections = new List<FileSectionInfo>();

        #endregion

        #region Public Members

        /// <summary>
        /// Initializes a new instance of the <see cref="SiteFile"/> class.
        /// </summary>
        public SiteFile()
        {
            // A new site file starts empty at the current file version; a section exists only once
            // it has been loaded or copied in.
            Clear();
        }

        /// <summary>
        /// Gets the file version (shouldn't be needed by higher level access -- it is intended for internal use only).
        /// </summary>
        public int FileVersion { get; private set; }

        /// <summary>
        /// Gets the instrument descriptor (read-only access; but the internal values can be changed).
        /// </summary>
        /// <value>
        /// The instrument descriptor (read-only access; but the internal values can be changed).
        /// </value>
        public IInstrumentDescriptor InstrumentDescriptor { get { return _instrumentDescriptor; } }

        /// <summary>
        /// Gets the program settings (read-only access; but the internal values can be changed).
        /// </summary>
        /// <value>
        /// The program settings (read-only access; but the internal values can be changed).
        /// </value>
        public IProgramSettings ProgramSettings { get { return _programSettings; } }

        /// <summary>
        /// Gets the general settings (read-only access; but the internal values can be changed).
        /// </summary>
        /// <value>
        /// The general settings (read-only access; but the internal values can be changed).
        /// </value>
        public IGeneralSettings GeneralSettings { get { return _generalSettings; } }

        /// <summary>
        /// Gets the MFG settings (read-only access; but the internal values can be changed).
        /// </summary>
        /// <value>
        /// The MFG settings (read-only access; but the internal values can be changed).
        /// </value>
        public IMfgSettings MfgSettings { get { return _mfgSettings; } }

        /// <summary>
        /// Gets the data log (read-only access; but the internal values can be changed).
        /// </summary>
        /// <value>
        /// The data log (read-only access; but the internal values can be changed).
        /// </value>
        public IDataLog DataLog { get { return _dataLog; } }

        /// <summary>
        /// Gets the event log (read-only access; but the internal values can be changed).
        /// </summary>
        /// <value>
        /// The event log (read-only access; but the internal values can be changed).
        /// </value>
        public IEventLog EventLog { get { return _eventLog; } }

        /// <summary>
        /// Gets the file log (read-only access; but the internal values can be changed).
        /// </summary>
        /// <value>
        /// The file log (read-only access; but the internal values can be changed).
        /// </value>
        public IFileLog FileLog { get { return _fileLog; } }

        /// <summary>
        /// Gets the sample log (read-only access; but the internal values can be changed).
        /// </summary>
        /// <value>
        /// The sample log (read-only access; but the internal values can be changed).
        /// </value>
        public ISampleLog SampleLog { get { return _sampleLog; } }

        /// <summary>
        /// Gets the alarm log (read-only access; but the internal values can be changed).
        /// </summary>
        /// <value>
        /// The alarm log (read-only access; but the internal values can be changed).
        /// </value>
        public IAlarmLog AlarmLog { get { return _alarmLog; } }

        /// <summary>
        /// Clears this sitefile for re-use.
        /// </summary>
        public void Clear()
        {
            // The version returns to CurrentFileVersion so that a cleared object reports the
            // version SaveFile writes, not the one last loaded.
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
        /// Gets the logged channel information.
        /// </summary>
        /// <returns></returns>
        public IList<ILoggedChannelInformation> GetLoggedChannelInformation()
        {
            // The caller always gets a list and never null. It is empty when either the program
            // settings or the data log is missing, because each entry needs both.
            var logChannelInfoList = new List<ILoggedChannelInformation>();

            if ((_programSettings == null) || (_dataLog == null))
            {
                return logChannelInfoList;
            }

            // Only channels flagged as logged are listed, and in the data log's channel order.
            logChannelInfoList
                .AddRange(
                    _dataLog.DataChannels.Where(dc => dc.IsLogged).Select(
                        dc => new LoggedChannelInformation(dc, _programSettings)));

            return logChannelInfoList;
        }

        /// <summary>
        /// Loads the specified file into a SiteFile object.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void LoadFile(string fileName)
        {
            try
            {
                using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    LoadFile(stream);
                }
            }
            catch (Exception err)
            {
                throw new InvalidOperationException(string.Format("Error loading site file: '{0}'.",
                                                                  fileName),
                                                    err);
            }
        }

        /// <summary>
        /// Loads the file from the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <exception cref="System.InvalidOperationException">Invalid file format</exception>
        public void LoadFile(Stream stream)
        {
            try
            {
                // Clear comes first, so a failed load never leaves sections from an earlier file
                // behind. It can, however, leave the sections that were read before the failure.
                Clear();

                // Read the input stream and hope for the best
                var reader = new BinaryReader(stream);

                // Get the file type ID tag
                // Get the number of bytes in the tag
                var dataLen = reader.ReadInt32();

                // Get the tag bytes
                var dataBytes = reader.ReadBytes(dataLen);

                // Verify that we have the right stream
                if (Encoding.UTF8.GetString(dataBytes) != FileIdTag)
                {
                    throw new InvalidOperationException("Invalid file format");
                }

                // The version is stored but does not change how the rest of the file is read.
                FileVersion = reader.ReadInt32();

                // Load the sections info list
                LoadSectionInfoList(reader);

                // Load the individual sections
                LoadSectionData(stream);
            }
            catch (Exception err)
            {
                // InvalidOperationException passes through unchanged, so "Invalid file format" and
                // the per-section messages reach the caller as they are. Anything else is wrapped.
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("Could not load site file from stream.", err);
            }
        }

        /// <summary>
        /// Loads the section information list.
        /// </summary>
        /// <param name="reader">The reader.</param>
        private void LoadSectionInfoList(BinaryReader reader)
        {
            _fileSections.Clear();

            // The count is taken as written. A corrupt count makes the reads run past the end of
            // the stream, and the resulting exception is wrapped by LoadFile.
            var count = reader.ReadInt32();

            for (var i = 0; i < count; i++)
            {
                // Each entry is 18 bytes: a 2-byte type, then an 8-byte position and an 8-byte
                // size. This must stay in step with WriteSectionInfoList.
                var info = new FileSectionInfo
                               {
                                   SectionType = (FileSectionType) reader.ReadUInt16(),
                                   FilePosition = reader.ReadInt64(),
                                   SectionSize = reader.ReadInt64()
                               };

                _fileSections.Add(info);
            }
        }

        /// <summary>
        /// Loads the section data.
        /// </summary>
        /// <param name="stream">The stream.</param>
        private void LoadSectionData(Stream stream)
        {
            // Sections are loaded in table order, which is enum order when the file came from
            // SaveFile. Because of this the alarm log may load before the program settings, and
            // the link is therefore also set after the loop.
            foreach (var section in _fileSections)
            {
                // A position of 0 is not a real section offset, because the header always comes
                // first. In that case reading simply continues from the current position, which
                // follows the previous section or the table.
                if (section.FilePosition > 0)
                {
                    // Seek to the indicated position
                    stream.Seek(section.FilePosition, SeekOrigin.Begin);
                }

                // Unknown section types, including Invalid, are skipped without reading. The next
                // section still loads correctly if it has a position, because it seeks.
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

            // Finish initializing the AlarmLog
            if (_alarmLog != null)
            {
                // The alarm log needs the program settings whatever order the sections loaded in.
                // If no program settings section was present, this sets null.
                _alarmLog.ProgramSettings = _programSettings;
            }
        }

        /// <summary>
        /// Saves the sitefile object to the specified file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void SaveFile(string fileName)
        {
            try
            {
                using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                {
                    SaveFile(stream);
                }
            }
            catch (Exception err)
            {
                throw new InvalidOperationException(string.Format("Error saving site file: '{0}'.",
                                                                  fileName),
                                                    err);
            }
        }

        /// <summary>
        /// Saves this sitefile object to a binary stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public void SaveFile(Stream stream)
        {
            try
            {
                // Write the file identifier tag
                var idTagBytes = Encoding.UTF8.GetBytes(FileIdTag);
                var i = idTagBytes.Length;
                // The length prefix matches the ReadInt32 in LoadFile, so the tag must stay
                // length-prefixed UTF-8. With the current tag this writes 24, and the table then
                // starts at offset 32 (4 + 24 + 4).
                stream.Write(BitConverter.GetBytes(i), 0, 4);
                stream.Write(idTagBytes, 0, i);

                // Write the file version
                stream.Write(BitConverter.GetBytes(CurrentFileVersion), 0, 4);

                // Save any place holder
                var position0 = stream.Position;

                // Build the section info list
                var sections = BuildSectionInfoList();

                // Write out a first copy of the section info list
                WriteSectionInfoList(stream, sections);

                // Write out the sections
                WriteSectionData(stream, sections);

                // Rewind the stream
                var position = stream.Seek(position0, SeekOrigin.Begin);

                // A stream that cannot return to the table position would leave placeholder
                // entries in the file, so saving is stopped here.
                if (position != position0)
                {
                    throw new InvalidOperationException("Could not write file sections.");
                }

                // Write out the section ino list
                WriteSectionInfoList(stream, sections);
            }
            catch (Exception err)
            {
                // The rethrow keeps the stream overload's own messages. Other exceptions become
                // InvalidOperationException, so callers only need to catch that one type.
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("Could not save site file to stream.", err);
            }
        }

        /// <summary>
        /// Builds the section information list.
        /// </summary>
        /// <returns></returns>
        private List<FileSectionInfo> BuildSectionInfoList()
        {
            var sectionInfoList = new List<FileSectionInfo>();

            // The sections are written in enum declaration order, and only the ones that are
            // present are included. Reordering the enum changes the file layout of new saves, but
            // the table still locates each section.
            foreach (FileSectionType v in Enum.GetValues(typeof (FileSectionType)))
            {
                switch (v)
                {
                    case FileSectionType.InstrumentDescriptor:
                        if (_instrumentDescriptor == null)
                        {
                            continue;
                        }
                        break;

                    case FileSectionType.ProgramSettings:
                        if (_programSettings == null)
                        {
                            continue;
                        }
                        break;

                    case FileSectionType.GeneralSettings:
                        if (_generalSettings == null)
                        {
                            continue;
                        }
                        break;

                    case FileSectionType.MfgSettings:
                        if (_mfgSettings == null)
                        {
                            continue;
                        }
                        break;

                    case FileSectionType.DataLog:
                        if (_dataLog == null)
                        {
                            continue;
                        }
                        break;

                    case FileSectionType.EventLog:
                        if (_eventLog == null)
                        {
                            continue;
                        }
                        break;

                    case FileSectionType.FileLog:
                        if (_fileLog == null)
                        {
                            continue;
                        }
                        break;

                    case FileSectionType.AlarmLog:
                        if (_alarmLog == null)
                        {
                            continue;
                        }
                        break;

                    case FileSectionType.SampleLog:
                        if (_sampleLog == null)
                        {
                            continue;
                        }
                        break;
                    // Invalid is never written. Loading skips such entries anyway.
                    case FileSectionType.Invalid:
                        continue;
                        

                    // Any enum value added later must get a case both here and in the write and
                    // load switches, or saving throws.
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // This entry has no position or size yet; both are set by WriteSectionData.
                sectionInfoList.Add(new FileSectionInfo(v));
            }

            return sectionInfoList;
        }

        /// <summary>
        /// Writes the section information list.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="sections">The sections.</param>
        private void WriteSectionInfoList(Stream stream, ICollection<FileSectionInfo> sections)
        {
            var count = sections.Count;

            stream.Write(BitConverter.GetBytes(count), 0, 4);

            foreach (var info in sections)
            {
                // The field widths (2, 8 and 8 bytes after a 4-byte count) must match ReadUInt16,
                // ReadInt64 and ReadInt64 in LoadSectionInfoList.
                stream.Write(BitConverter.GetBytes((ushort) info.SectionType), 0, 2);
                stream.Write(BitConverter.GetBytes(info.FilePosition), 0, 8);
                stream.Write(BitConverter.GetBytes(info.SectionSize), 0, 8);
            }
        }

        /// <summary>
        /// Writes the section data.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="sections">The sections.</param>
        private void WriteSectionData(Stream stream, IEnumerable<FileSectionInfo> sections)
        {
            foreach (var section in sections)
            {
                var position0 = stream.Position;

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

                // The positions are absolute offsets from the start of the stream, which
                // LoadSectionData relies on when it seeks with SeekOrigin.Begin. Saving into a
                // stream that does not start at position 0 would therefore give offsets that are
                // wrong on reload.
                section.FilePosition = position0;
                // The size is written to the table but not used when loading; each section reader
                // finds its own end.
                section.SectionSize = stream.Position - position0;
            }
        }

        /// <summary>
        /// Loads the instrument descriptor from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void LoadInstrumentDescriptor(Stream stream)
        {
            try
            {
                // The existing object is reused after Clear rather than replaced, so references
                // handed out earlier through InstrumentDescriptor see the new contents.
                if (_instrumentDescriptor == null)
                {
                    _instrumentDescriptor = new InstrumentDescriptor.InstrumentDescriptor();
                }
                else
                {
                    _instrumentDescriptor.Clear();
                }

                _instrumentDescriptor.LoadFromStream(stream);
            }
            catch (Exception err)
            {
                // Errors from the section reader that are already InvalidOperationException keep
                // their own message. Other errors are wrapped with the section name.
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("LoadInstrumentDescriptor exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of an already created IntrumentDescriptor to this one.
        /// </summary>
        /// <param name="instrumentDescriptor">The instrument descriptor.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public void CopyFrom(InstrumentDescriptor.InstrumentDescriptor instrumentDescriptor)
        {
            try
            {
                // Passing null removes the section, and it is then left out of the next save.
                if (instrumentDescriptor == null)
                {
                    _instrumentDescriptor = null;
                }
                else
                {
                    // A save-then-load round trip through memory means this site file keeps no
                    // reference to the source object; later changes to the source do not show up
                    // here.
                    using (var stream = new MemoryStream())
                    {
                        instrumentDescriptor.SaveToStream(stream);

                        stream.Seek(0, SeekOrigin.Begin);

                        LoadInstrumentDescriptor(stream);
                    }
                }
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyFrom exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of this IntrumentDescriptor to an already created one.
        /// </summary>
        /// <param name="instrumentDescriptor">The instrument descriptor.</param>
        /// <returns>True if successful</returns>
        /// <exception cref="System.ArgumentNullException">instrumentDescriptor</exception>
        /// <exception cref="System.InvalidOperationException"></exception>
        public bool CopyTo(InstrumentDescriptor.InstrumentDescriptor instrumentDescriptor)
        {
            if (instrumentDescriptor == null)
            {
                throw new ArgumentNullException("instrumentDescriptor");
            }

            // A false result means this site file has no such section; the target is left
            // untouched.
            if (_instrumentDescriptor == null)
            {
                return false;
            }

            try
            {
                // The same round trip in the other direction. The target loads without being
                // cleared here first.
                using (var stream = new MemoryStream())
                {
                    _instrumentDescriptor.SaveToStream(stream);

                    stream.Seek(0L, SeekOrigin.Begin);

                    instrumentDescriptor.LoadFromStream(stream);
                }

                return true;
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyTo exception.", err);
            }
        }

        /// <summary>
        /// Loads the program setting from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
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

                _programSettings.LoadFromStream(stream);

                // Reloading the settings keeps an existing alarm log linked to them. This is the
                // same object, because the settings are reused after Clear.
                if (_alarmLog != null)
                {
                    _alarmLog.ProgramSettings = _programSettings;
                }
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("LoadProgramSettings exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of an already created ProgramSettings to this one.
        /// </summary>
        /// <param name="programSettings">The program settings.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public void CopyFrom(ProgramSettings.ProgramSettings programSettings)
        {
            try
            {
                // Setting the program settings to null does not unlink an existing alarm log,
                // which keeps its previous settings object.
                if (programSettings == null)
                {
                    _programSettings = null;
                }
                else
                {
                    using (var stream = new MemoryStream())
                    {
                        programSettings.SaveToStream(stream);

                        stream.Seek(0, SeekOrigin.Begin);

                        LoadProgramSettings(stream);
                    }

                    // This repeats the link LoadProgramSettings already sets. The alarm log ends
                    // up pointing at this file's own settings, never at the source object.
                    if (_alarmLog != null)
                    {
                        _alarmLog.ProgramSettings = _programSettings;
                    }
                }
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyFrom exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of this ProgramSettings to an already created one.
        /// </summary>
        /// <param name="programSettings">The program settings.</param>
        /// <returns>True if successful</returns>
        /// <exception cref="System.ArgumentNullException">programSettings</exception>
        /// <exception cref="System.InvalidOperationException"></exception>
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

                    stream.Seek(0L, SeekOrigin.Begin);

                    programSettings.LoadFromStream(stream);
                }

                return true;
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyTo exception.", err);
            }
        }

        /// <summary>
        /// Loads the data log  from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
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

                _dataLog.LoadFromStream(stream);
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("LoadDataLog exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of an already created DataLog to this one.
        /// </summary>
        /// <param name="dataLog">The data log.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public void CopyFrom(DataLog.DataLog dataLog)
        {
            try
            {
                if (dataLog == null)
                {
                    _dataLog = null;
                }
                else
                {
                    using (var stream = new MemoryStream())
                    {
                        dataLog.SaveToStream(stream);

                        stream.Seek(0, SeekOrigin.Begin);

                        LoadDataLog(stream);
                    }
                }
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyFrom exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of this DataLog to an already created one.
        /// </summary>
        /// <param name="dataLog">The date log.</param>
        /// <returns>True if successful</returns>
        /// <exception cref="System.ArgumentNullException">dataLog</exception>
        /// <exception cref="System.InvalidOperationException"></exception>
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

                    stream.Seek(0L, SeekOrigin.Begin);

                    dataLog.LoadFromStream(stream);
                }

                return true;
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyTo exception.", err);
            }
        }

        /// <summary>
        /// Loads the event log from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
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

                _eventLog.LoadFromStream(stream);
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("LoadEventLog exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of an already created EventLog to this one.
        /// </summary>
        /// <param name="eventLog">The event log.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public void CopyFrom(EventLog.EventLog eventLog)
        {
            try
            {
                if (eventLog == null)
                {
                    _eventLog = null;
                }
                else
                {
                    using (var stream = new MemoryStream())
                    {
                        eventLog.SaveToStream(stream);

                        stream.Seek(0, SeekOrigin.Begin);

                        LoadEventLog(stream);
                    }
                }
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyFrom exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of this EventLog to an already created one.
        /// </summary>
        /// <param name="eventLog">The event log.</param>
        /// <returns>True if successful</returns>
        /// <exception cref="System.ArgumentNullException">eventLog</exception>
        /// <exception cref="System.InvalidOperationException"></exception>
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

                    stream.Seek(0L, SeekOrigin.Begin);

                    eventLog.LoadFromStream(stream);
                }

                return true;
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyTo exception.", err);
            }
        }

        /// <summary>
        /// Loads the file log from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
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

                _fileLog.LoadFromStream(stream);
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("LoadFileLog exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of an already created FileLog to this one.
        /// </summary>
        /// <param name="fileLog">The file log.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public void CopyFrom(FileLog.FileLog fileLog)
        {
            try
            {
                if (fileLog == null)
                {
                    _fileLog = null;
                }
                else
                {
                    using (var stream = new MemoryStream())
                    {
                        fileLog.SaveToStream(stream);

                        stream.Seek(0, SeekOrigin.Begin);

                        LoadFileLog(stream);
                    }
                }
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyFrom exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of this FileLog to an already created one.
        /// </summary>
        /// <param name="fileLog">The file log.</param>
        /// <returns>True if successful</returns>
        /// <exception cref="System.ArgumentNullException">fileLog</exception>
        /// <exception cref="System.InvalidOperationException"></exception>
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

                    stream.Seek(0L, SeekOrigin.Begin);

                    fileLog.LoadFromStream(stream);
                }

                return true;
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyTo exception.", err);
            }
        }

        /// <summary>
        /// Loads the general settings from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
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

                _generalSettings.LoadFromStream(stream);
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("LoadGeneralSettings exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of an already created GeneralSettings to this one.
        /// </summary>
        /// <param name="generalSettings">The general settings.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public void CopyFrom(GeneralSettings.GeneralSettings generalSettings)
        {
            try
            {
                if (generalSettings == null)
                {
                    _generalSettings = null;
                }
                else
                {
                    using (var stream = new MemoryStream())
                    {
                        generalSettings.SaveToStream(stream);

                        stream.Seek(0, SeekOrigin.Begin);

                        LoadGeneralSettings(stream);
                    }
                }
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyFrom exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of this GeneralSettings to an already created one.
        /// </summary>
        /// <param name="generalSettings">The general settings.</param>
        /// <returns>True if successful</returns>
        /// <exception cref="System.ArgumentNullException">generalSettings</exception>
        /// <exception cref="System.InvalidOperationException"></exception>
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

                    stream.Seek(0L, SeekOrigin.Begin);

                    generalSettings.LoadFromStream(stream);
                }

                return true;
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyTo exception.", err);
            }
        }

        /// <summary>
        /// Loads the MFG settings from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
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

                _mfgSettings.LoadFromStream(stream);
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("LoadMfgSettings exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of an already created MfgSettings to this one.
        /// </summary>
        /// <param name="mfgSettings">The MFG settings.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public void CopyFrom(MfgSettings.MfgSettings mfgSettings)
        {
            try
            {
                if (mfgSettings == null)
                {
                    _mfgSettings = null;
                }
                else
                {
                    using (var stream = new MemoryStream())
                    {
                        mfgSettings.SaveToStream(stream);

                        stream.Seek(0, SeekOrigin.Begin);

                        LoadMfgSettings(stream);
                    }
                }
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyFrom exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of this MfgSettings to an already created one.
        /// </summary>
        /// <param name="mfgSettings">The MFG settings.</param>
        /// <returns>True if successful</returns>
        /// <exception cref="System.ArgumentNullException">mfgSettings</exception>
        /// <exception cref="System.InvalidOperationException"></exception>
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

                    stream.Seek(0L, SeekOrigin.Begin);

                    mfgSettings.LoadFromStream(stream);
                }

                return true;
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyTo exception.", err);
            }
        }

        /// <summary>
        /// Loads the alarm log from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void LoadAlarmLog(Stream stream)
        {
            try
            {
                if (_alarmLog == null)
                {
                    _alarmLog = new AlarmLog.AlarmLog();
                }
                else
                {
                    _alarmLog.Clear();
                }

                _alarmLog.LoadFromStream(stream);

                // The alarm log is linked to whatever program settings are loaded at this moment,
                // possibly null. LoadSectionData and LoadProgramSettings set the link again later.
                _alarmLog.ProgramSettings = _programSettings;
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("LoadAlarmLog exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of an already created Alarm log to this one.
        /// </summary>
        /// <param name="alarmLog">The alarm log.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public void CopyFrom(AlarmLog.AlarmLog alarmLog)
        {
            try
            {
                if (alarmLog == null)
                {
                    _alarmLog = null;
                }
                else
                {
                    using (var stream = new MemoryStream())
                    {
                        alarmLog.SaveToStream(stream);

                        stream.Seek(0, SeekOrigin.Begin);

                        LoadAlarmLog(stream);
                    }

                    // This links the copy to this file's settings rather than the source's.
                    // LoadAlarmLog has already done the same.
                    _alarmLog.ProgramSettings = _programSettings;
                }
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyFrom exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of this AlarmLog to an already created one.
        /// </summary>
        /// <param name="alarmLog">The alarm log.</param>
        /// <returns>True if successful</returns>
        /// <exception cref="System.ArgumentNullException">alarmLog</exception>
        /// <exception cref="System.InvalidOperationException"></exception>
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

                    stream.Seek(0L, SeekOrigin.Begin);

                    alarmLog.LoadFromStream(stream);
                }

                return true;
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyTo exception.", err);
            }
        }

        /// <summary>
        /// Loads the sample log from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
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

                _sampleLog.LoadFromStream(stream);
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("LoadSampleLog exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of an already created SampleLog to this one.
        /// </summary>
        /// <param name="sampleLog">The sample log.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        public void CopyFrom(SampleLog.SampleLog sampleLog)
        {
            try
            {
                if (sampleLog == null)
                {
                    _sampleLog = null;
                }
                else
                {
                    using (var stream = new MemoryStream())
                    {
                        sampleLog.SaveToStream(stream);

                        stream.Seek(0, SeekOrigin.Begin);

                        LoadSampleLog(stream);
                    }
                }
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyFrom exception.", err);
            }
        }

        /// <summary>
        /// Copies the values of this SampleLog to an already created one.
        /// </summary>
        /// <param name="sampleLog">The sample log.</param>
        /// <returns>True if successful</returns>
        /// <exception cref="System.ArgumentNullException">sampleLog</exception>
        /// <exception cref="System.InvalidOperationException"></exception>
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

                    stream.Seek(0L, SeekOrigin.Begin);

                    sampleLog.LoadFromStream(stream);
                }

                return true;
            }
            catch (Exception err)
            {
                if (err is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("CopyTo exception.", err);
            }
        }

        /// <summary>
        /// Exports the AS950 data log into a flat delimited file to be read and consumed by external parties.
        /// </summary>
        /// <param name="filename">Name of the file.</param>
        /// <param name="columnSeparator">The column separator.</param>
        /// <param name="rowSeparator">The row separator.</param>
        /// <param name="loggedChannelParameters">The logged channel parameters.</param>
        /// <param name="unitType">Type of the unit.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="dateTimeFormat">The date time format.</param>
        public void ExportData(string filename, string columnSeparator, string rowSeparator,
            IList<Tuple<ChannelSourceType, ChannelType>> loggedChannelParameters,
            DataUnitType unitType, CultureInfo culture, string dateTimeFormat = null)
        {
            // The exporter is built from the current data log and program settings, either of
            // which can be null if those sections were never loaded.
            IDataLogExporter exporter = new DataLogExporter(DataLog, ProgramSettings);

            exporter.ExportData(filename, columnSeparator, rowSeparator, loggedChannelParameters, unitType, culture,
                dateTimeFormat);
        }

        /// <summary>
        /// Exports the data.
        /// </summary>
        /// <param name="streamWriter">The stream writer.</param>
        /// <param name="columnSeparator">The column separator.</param>
        /// <param name="rowSeparator">The row separator.</param>
        /// <param name="loggedChannelParameters">The logged channel parameters.</param>
        /// <param name="unitType">Type of the unit.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="dateTimeFormat">The date time format.</param>
        /// <param name="includeHeader">if set to <c>true</c> [include header].</param>
        public void ExportData(StreamWriter streamWriter, string columnSeparator, string rowSeparator,
            IList<Tuple<ChannelSourceType, ChannelType>> loggedChannelParameters,
            DataUnitType unitType, CultureInfo culture, string dateTimeFormat = null, bool includeHeader = true)
        {
            // Same as the file overload, but the caller owns the writer and chooses whether a
            // header row is written.
            IDataLogExporter exporter = new DataLogExporter(DataLog, ProgramSettings);

            exporter.ExportData(streamWriter, columnSeparator, rowSeparator, loggedChannelParameters, unitType, culture,
                dateTimeFormat, includeHeader);
        }
        #endregion
    }
}
