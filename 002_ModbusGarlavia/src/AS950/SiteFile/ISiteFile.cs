/*
 * Declares a site file bundling nine parts: descriptor, program, general and manufacturing
 * settings, and data, event, file, sample and alarm logs. It also exports data logs through
 * IDataLogExporter. The whole file loads from or saves to a path or stream. Each part can also be
 * loaded alone from a stream, or copied to and from a concrete instance of its class.
 * GetLoggedChannelInformation lists logged channels with their data.
 */
using System.Collections.Generic;
using System.IO;
using Modbus.Garlavia.AS950.DataLog;
using Modbus.Garlavia.AS950.EventLog;
using Modbus.Garlavia.AS950.FileLog;
using Modbus.Garlavia.AS950.GeneralSettings;
using Modbus.Garlavia.AS950.InstrumentDescriptor;
using Modbus.Garlavia.AS950.MfgSettings;
using Modbus.Garlavia.AS950.ProgramSettings;
using Modbus.Garlavia.AS950.SampleLog;
using Modbus.Garlavia.AS950.AlarmLog;
namespace Modbus.Garlavia.AS950.SiteFile
{
    public interface ISiteFile : IDataLogExporter
    {
        /// <summary>
        /// An int, unlike the byte Version members on the individual parts.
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

        void Clear();

        // Individual Getters
        IList<ILoggedChannelInformation> GetLoggedChannelInformation();

        // File Load/Save Functions
        void LoadFile(string fileName);
        /// <summary>
        /// Path and Stream overloads for whole-file load and save.
        /// </summary>
        void LoadFile(Stream stream);

        void SaveFile(string fileName);
        void SaveFile(Stream stream);

        // Individual File Load/Save Functions
        void LoadInstrumentDescriptor(Stream stream);
        /// <summary>
        /// Each part has a Stream load plus CopyFrom and CopyTo taking the concrete class rather
        /// than the interface the getter returns; CopyTo reports a bool.
        /// </summary>
        void CopyFrom(InstrumentDescriptor.InstrumentDescriptor instrumentDescriptor);
        bool CopyTo(InstrumentDescriptor.InstrumentDescriptor instrumentDescriptor);

        void LoadProgramSettings(Stream stream);
        void CopyFrom(ProgramSettings.ProgramSettings programSettings);
        bool CopyTo(ProgramSettings.ProgramSettings programSettings);

        void LoadDataLog(Stream stream);
        void CopyFrom(DataLog.DataLog dataLog);
        bool CopyTo(DataLog.DataLog dataLog);

        void LoadEventLog(Stream stream);
        void CopyFrom(EventLog.EventLog eventLog);
        bool CopyTo(EventLog.EventLog eventLog);

        void LoadFileLog(Stream stream);
        void CopyFrom(FileLog.FileLog fileLog);
        bool CopyTo(FileLog.FileLog fileLog);

        void LoadGeneralSettings(Stream stream);
        void CopyFrom(GeneralSettings.GeneralSettings generalSettings);
        bool CopyTo(GeneralSettings.GeneralSettings generalSettings);

        void LoadMfgSettings(Stream stream);
        void CopyFrom(MfgSettings.MfgSettings mfgSettings);
        bool CopyTo(MfgSettings.MfgSettings mfgSettings);

        void LoadAlarmLog(Stream stream);
        void CopyFrom(AlarmLog.AlarmLog alarmLog);
        bool CopyTo(AlarmLog.AlarmLog alarmLog);

        void LoadSampleLog(Stream stream);
        void CopyFrom(SampleLog.SampleLog sampleLog);
        bool CopyTo(SampleLog.SampleLog sampleLog);
    }
}
