/*
 * Defines a sample log. It has the same header fields as the program settings (version, file
 * number, ids and CRCs), a list of result strings, and a list of sample records. It loads from and
 * saves to a file or stream, optionally at a chosen version, and raises a change event.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Modbus.Garlavia.FS950.SampleLog
{
    public interface ISampleLog
    {
        byte CurrentVersion { get; }
        byte FileNumber { get; }
        ManufacturerIdType ManufacturerId { get; }
        InstrumentIdType InstrumentId { get; }
        byte Version { get; set; }
        ushort BodyCrc { get; }
        ushort HeaderCrc { get; }

        /// <summary>
        /// Both lists have only getters, so callers cannot swap a list through these properties but
        /// may change its contents if the implementation allows it.
        /// </summary>
        IList<string> ResultStrings { get; }
        IList<ISampleLogRecord> SampleRecords { get; }
        event EventHandler<DataChangedEventArgs> OnDataChanged;

        void Clear();
        void LoadFromFile(string fileName);
        void LoadFromStream(Stream stream);
        void SaveToFile(string fileName);
        void SaveToStream(Stream stream);
        /// <summary>
        /// These overloads take an explicit version byte. The two above take none.
        /// </summary>
        void SaveToFile(string fileName, byte version);
        void SaveToStream(Stream stream, byte version);
    }
}
