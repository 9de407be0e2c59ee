/*
 * Declares the sample-log file: read-only header identity and CRCs, a settable version, result
 * strings, sample records, change notification, and file or stream load and save with an optional
 * version byte.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Modbus.Garlavia.AS950.SampleLog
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
        /// Both lists are getter-only, so the list references stay fixed while their contents can
        /// change.
        /// </summary>
        IList<string> ResultStrings { get; }
        IList<ISampleLogRecord> SampleRecords { get; }

        event EventHandler<DataChangedEventArgs> OnDataChanged;

        void Clear();

        void LoadFromFile(string fileName);
        void LoadFromStream(Stream stream);

        void SaveToFile(string fileName);
        void SaveToStream(Stream stream);

        void SaveToFile(string fileName, byte version);
        void SaveToStream(Stream stream, byte version);
    }
}
