using System.Collections.Generic;
using System.IO;
using Modbus.Garlavia.FS950.DataLog;
using Modbus.Garlavia.FS950.InstrumentDescriptor;
using Modbus.Garlavia.FS950.ProgramSettings;
using Modbus.Garlavia.FS950.GeneralSettings;
using Modbus.Garlavia.FS950.MfgSettings;
using Modbus.Garlavia.FS950.EventLog;
using Modbus.Garlavia.FS950.FileLog;
using Modbus.Garlavia.FS950.SampleLog;
using Modbus.Garlavia.FS950.AlarmLog;

namespace Modbus.Garlavia.FS950.SiteFile
{
    /// <summary>
    /// A whole site file that bundles the descriptor, settings and all logs of one instrument, and
    /// can export its data log.
    /// </summary>
    public interface ISiteFile : IDataLogExporter
    {
        /// <summary>
        /// The container format version, which is separate from the versions of its sections.
        /// </summary>
        int FileVersion { get; }
        IInstrumentDescriptor InstrumentDescriptor { get; }
        IProgramSettings ProgramSettings { get; }
        IGeneralSettings GeneralSettings { get; }
        IMfgSettings MfgSettings { get; }
        IDataLog DataLog { get; }
        IEventLog EventLog { get; }
        IFileLog FileLog { get; }
        ISampleLog SampleLog { get; }
        IAlarmLog AlarmLog { get; }

        /// <summary>
        /// Clears every section.
        /// </summary>
        void Clear();
        /// <summary>
        /// Returns one entry for each channel that has logged data.
        /// </summary>
        IList<ILoggedChannelInformation> GetLoggedChannelInformation();

        /// <summary>
        /// Loads every section from the file. The Load methods for single sections replace only
        /// that section.
        /// </summary>
        void LoadFile(string fileName);
        void LoadFile(Stream stream);
        /// <summary>
        /// Writes every section in one container.
        /// </summary>
        void SaveFile(string fileName);
        void SaveFile(Stream stream);

        /// <summary>
        /// Loads the instrument descriptor from the input stream and
        /// assigns it to this site file
        /// </summary>
        /// <param name="stream">The input stream containing the instrument descriptor bin data</param>
        void LoadInstrumentDescriptor(Stream stream);

        /// <summary>
        /// Creates a copy of the instrument descriptor and assigns it to this site file
        /// </summary>
        /// <param name="instrumentDescriptor">The instrument descriptor to be copied</param>
        void CopyFrom(InstrumentDescriptor.InstrumentDescriptor instrumentDescriptor);

        /// <summary>
        /// Creates a copy of the instrument descriptor in this site file
        /// and copies it into the supplied instrument descriptor instance
        /// </summary>
        /// <param name="instrumentDescriptor">The instrument descriptor to receive the copy</param>
        /// <returns>True if the copy was successful, false otherwise</returns>
        bool CopyTo(InstrumentDescriptor.InstrumentDescriptor instrumentDescriptor);

        /// <summary>
        /// Loads the program settings from the input stream and
        /// assigns it to this site file
        /// </summary>
        /// <param name="stream">The input stream containing the program settings bin data</param>
        void LoadProgramSettings(Stream stream);

        /// <summary>
        /// Creates a copy of the program settings and assigns it to this site file
        /// </summary>
        /// <param name="programSettings">The program settings to be copied</param>
        void CopyFrom(ProgramSettings.ProgramSettings programSettings);

        /// <summary>
        /// Creates a copy of the program settings in this site file
        /// and copies it into the supplied program settings instance
        /// </summary>
        /// <param name="programSettings">The program settings to receive the copy</param>
        /// <returns>True if the copy was successful, false otherwise</returns>
        bool CopyTo(ProgramSettings.ProgramSettings programSettings);

        /// <summary>
        /// Loads the data log from the input stream and
        /// assigns it to this site file
        /// </summary>
        /// <param name="stream">The input stream containing the data log bin data</param>
        void LoadDataLog(Stream stream);

        /// <summary>
        /// Creates a copy of the data log and assigns it to this site file
        /// </summary>
        /// <param name="dataLog">The data log to be copied</param>
        void CopyFrom(DataLog.DataLog dataLog);

        /// <summary>
        /// Creates a copy of the data log in this site file
        /// and copies it into the supplied data log instance
        /// </summary>
        /// <param name="dataLog">The data log to receive the copy</param>
        /// <returns>True if the copy was successful, false otherwise</returns>
        bool CopyTo(DataLog.DataLog dataLog);

        /// <summary>
        /// Loads the event log from the input stream and
        /// assigns it to this site file
        /// </summary>
        /// <param name="stream">The input stream containing the event log bin data</param>
        void LoadEventLog(Stream stream);

        /// <summary>
        /// Creates a copy of the event log and assigns it to this site file
        /// </summary>
        /// <param name="eventLog">The event log to be copied</param>
        void CopyFrom(EventLog.EventLog eventLog);

        /// <summary>
        /// Creates a copy of the event log in this site file
        /// and copies it into the supplied event log instance
        /// </summary>
        /// <param name="eventLog">The event log to receive the copy</param>
        /// <returns>True if the copy was successful, false otherwise</returns>
        bool CopyTo(EventLog.EventLog eventLog);

        /// <summary>
        /// Loads the file log from the input stream and
        /// assigns it to this site file
        /// </summary>
        /// <param name="stream">The input stream containing the file log bin data</param>
        void LoadFileLog(Stream stream);

        /// <summary>
        /// Creates a copy of the file log and assigns it to this site file
        /// </summary>
        /// <param name="fileLog">The file log to be copied</param>
        void CopyFrom(FileLog.FileLog fileLog);

        /// <summary>
        /// Creates a copy of the file log in this site file
        /// and copies it into the supplied file log instance
        /// </summary>
        /// <param name="fileLog">The file log to receive the copy</param>
        /// <returns>True if the copy was successful, false otherwise</returns>
        bool CopyTo(FileLog.FileLog fileLog);

        /// <summary>
        /// Loads the general settings from the input stream and
        /// assigns it to this site file
        /// </summary>
        /// <param name="stream">The input stream containing the general settings bin data</param>
        void LoadGeneralSettings(Stream stream);

        /// <summary>
        /// Creates a copy of the general settings and assigns it to this site file
        /// </summary>
        /// <param name="generalSettings">The general settings to be copied</param>
        void CopyFrom(GeneralSettings.GeneralSettings generalSettings);

        /// <summary>
        /// Creates a copy of the general settings in this site file
        /// and copies it into the supplied general settings instance
        /// </summary>
        /// <param name="generalSettings">The general settings to receive the copy</param>
        /// <returns>True if the copy was successful, false otherwise</returns>
        bool CopyTo(GeneralSettings.GeneralSettings generalSettings);

        /// <summary>
        /// Loads the Mfg settings from the input stream and
        /// assigns it to this site file
        /// </summary>
        /// <param name="stream">The input stream containing the Mfg settings bin data</param>
        void LoadMfgSettings(Stream stream);

        /// <summary>
        /// Creates a copy of the Mfg settings and assigns it to this site file
        /// </summary>
        /// <param name="mfgSettings">The Mfg settings to be copied</param>
        void CopyFrom(MfgSettings.MfgSettings mfgSettings);

        /// <summary>
        /// Creates a copy of the Mfg settings in this site file
        /// and copies it into the supplied Mfg settings instance
        /// </summary>
        /// <param name="mfgSettings">The Mfg settings to receive the copy</param>
        /// <returns>True if the copy was successful, false otherwise</returns>
        bool CopyTo(MfgSettings.MfgSettings mfgSettings);

        /// <summary>
        /// Loads the alarm log from the input stream and
        /// assigns it to this site file
        /// </summary>
        /// <param name="stream">The input stream containing the alarm log bin data</param>
        void LoadAlarmLog(Stream stream);

        /// <summary>
        /// Creates a copy of the alarm log and assigns it to this site file
        /// </summary>
        /// <param name="alarmLog">The alarm log to be copied</param>
        void CopyFrom(AlarmLog.AlarmLog alarmLog);

        /// <summary>
        /// Creates a copy of the alarm log in this site file
        /// and copies it into the supplied alarm log instance
        /// </summary>
        /// <param name="alarmLog">The alarm log to receive the copy</param>
        /// <returns>True if the copy was successful, false otherwise</returns>
        bool CopyTo(AlarmLog.AlarmLog alarmLog);

        /// <summary>
        /// Loads the sample log from the input stream and
        /// assigns it to this site file
        /// </summary>
        /// <param name="stream">The input stream containing the sample log bin data</param>
        void LoadSampleLog(Stream stream);

        /// <summary>
        /// Creates a copy of the sample log and assigns it to this site file
        /// </summary>
        /// <param name="sampleLog">The sample log to be copied</param>
        void CopyFrom(SampleLog.SampleLog sampleLog);

        /// <summary>
        /// Creates a copy of the sample log in this site file
        /// and copies it into the supplied sample log instance
        /// </summary>
        /// <param name="sampleLog">The sample log to receive the copy</param>
        /// <returns>True if the copy was successful, false otherwise</returns>
        bool CopyTo(SampleLog.SampleLog sampleLog);
    }
}
