using Modbus.Garlavia.AS950.Enumerations;
using Modbus.Garlavia.AV9000.Diagnostics;

namespace Modbus.Garlavia.AS950.FileLog
{
    /// <summary>
    /// AV9000 level and velocity record body interface.
    /// </summary>
    public interface IAv9000RecordBody
    {
        #region Properties

        #region Constant Properties

        /// <summary>
        /// Gets the record type.
        /// </summary>
        FileLogRecordType RecordType { get; }

        #endregion

        #region Record Properties

        /// <summary>
        /// Gets the body version.
        /// </summary>
        ushort BodyVersion { get; }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        float FirmwareVersion { get; }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Gets the compensated level.
        /// </summary>
        float CompensatedLevel { get; }

        /// <summary>
        ///  Gets the raw velocity.
        /// </summary>
        float RawVelocity { get; }

        /// <summary>
        /// Gets the raw temperature.
        /// </summary>
        float RawTemperature { get; }

        /// <summary>
        /// Gets the raw gain.
        /// </summary>
        float RawGain { get; }

        /// <summary>
        /// Gets the measurement flag.
        /// </summary>
        uint MeasurementFlag { get; }

        /// <summary>
        /// Gets the raw level.
        /// </summary>
        float RawLevel { get; }

        /// <summary>
        /// Gets the best scale.
        /// </summary>
        ushort BestScale { get; }

        /// <summary>
        /// Gets the bins.
        /// </summary>
        ushort Bins { get; }

        /// <summary>
        /// Gets the level.
        /// </summary>
        float Level { get; }

        /// <summary>
        ///  Gets the veocity.
        /// </summary>
        float Velocity { get; }

        /// <summary>
        /// Gets the flow.
        /// </summary>
        float Flow { get; }

        /// <summary>
        /// Gets the diag file.
        /// </summary>
        AV9000DiagnosticFile DiagFile { get; }

        #endregion

        #endregion
    }
}
