using System;
using System.Linq;
using System.IO;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.IO9000Settings
{
    /// <summary>
    /// I/O-9000 settings interface.
    /// </summary>
    public interface IIO9000Settings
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

        #region I/O-9000 Settings

        /// <summary>
        /// Gets or sets the manufacturing time.
        /// </summary>
        DateTime ManufacturingTime { get; set; }

        /// <summary>
        /// Gets or sets the module type.
        /// </summary>
        IO9000ModelType ModelType { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets input a 4mA Adc Counts.
        /// </summary>
        ushort InputACountsAdc4mA { get; set; }

        /// <summary>
        /// Gets or sets input a 20mA Adc Counts.
        /// </summary>
        ushort InputACountsAdc20mA { get; set; }

        /// <summary>
        /// Gets or sets input b 4ma Adc Counts.
        /// </summary>
        ushort InputBCountsAdc4mA { get; set; }

        /// <summary>
        /// Gets or sets input b 20mA Adc Counts.
        /// </summary>
        ushort InputBCountsAdc20mA { get; set; }

        /// <summary>
        /// Gets or sets output a 4mA Adc Counts.
        /// </summary>
        ushort OutputACountsDac4mA { get; set; }

        /// <summary>
        /// Gets or sets output a 20mA Adc Counts.
        /// </summary>
        ushort OutputACountsDac20mA { get; set; }

        /// <summary>
        /// Gets or sets output b 4mA Adc Counts.
        /// </summary>
        ushort OutputBCountsDac4mA { get; set; }

        /// <summary>
        /// Gets or sets output b 20mA Adc Counts.
        /// </summary>
        ushort OutputBCountsDac20mA { get; set; }

        /// <summary>
        /// Gets or sets output c 4mA Adc Counts.
        /// </summary>
        ushort OutputCCountsDac4mA { get; set; }

        /// <summary>
        /// Gets or sets output c 20mA Adc Counts.
        /// </summary>
        ushort OutputCCountsDac20mA { get; set; }

        #endregion

        #endregion

        #region Protocol Methods

        /// <summary>
        /// Event for data change.
        /// </summary>
        event EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// Clear settings.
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
        /// <param name="stream">Stream to laod from.</param>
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
