using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Modbus.Garlavia.AS950.EventLog
{
    /// <summary>
    /// Event log interface.
    /// </summary>
    public interface IEventLog
    {
        #region Properties

        #region Constant Properties

        /// <summary>
        /// Gets the current version.
        /// </summary>
        byte CurrentVersion { get; }

        /// <summary>
        /// Gets the file number.
        /// </summary>
        byte FileNumber { get; }

        /// <summary>
        /// Gets the manufacturer id.
        /// </summary>
        ManufacturerIdType ManufacturerId { get; }

        /// <summary>
        /// Gets the instrument id.
        /// </summary>
        InstrumentIdType InstrumentId { get; }

        #endregion

        #region File Properties

        /// <summary>
        /// Gets or sets the file version.
        /// </summary>
        byte Version { get; set; }

        /// <summary>
        /// Gets the body crc.
        /// </summary>
        ushort BodyCrc { get; }

        /// <summary>
        /// Gets the header crc.
        /// </summary>
        ushort HeaderCrc { get; }

        #endregion

        #region Record Properties

        /// <summary>
        /// Gets the event strings.
        /// </summary>
        IList<string> EventStrings { get; }

        /// <summary>
        /// Gets the event records.
        /// </summary>
        IList<IEventLogRecord> EventRecords { get; }

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Data changed event.
        /// </summary>
        event EventHandler<DataChangedEventArgs> OnDataChanged;

        #endregion

        #region Protocol Methods

        /// <summary>
        /// Clears the file data.
        /// </summary>
        void Clear();

        #region Load Methods

        /// <summary>
        /// Load from file.
        /// </summary>
        /// <param name="fileName">File to load from.</param>
        void LoadFromFile(string fileName);

        /// <summary>
        /// Load from stream.
        /// </summary>
        /// <param name="stream">Stream to load from.</param>
        void LoadFromStream(Stream stream);

        #endregion

        #region Save Methods

        /// <summary>
        /// Save to current version file.
        /// </summary>
        /// <param name="fileName">File to save to.</param>
        void SaveToFile(string fileName);

        /// <summary>
        /// Save to current version stream.
        /// </summary>
        /// <param name="stream">Stream to save to.</param>
        void SaveToStream(Stream stream);

        /// <summary>
        /// Save to specific version file.
        /// </summary>
        /// <param name="fileName">File to save to.</param>
        /// <param name="version">Version to save to.</param>
        void SaveToFile(string fileName, byte version);

        /// <summary>
        /// Save to current version stream.
        /// </summary>
        /// <param name="stream">Stream to save to.</param>
        /// <param name="version">Version to save to.</param>
        void SaveToStream(Stream stream, byte version);

        #endregion

        #endregion
    }
}
