using System;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.FileLog
{
    /// <summary>
    /// FloTote3 level and velocity record body interface.
    /// </summary>
    public interface IFloTote3RecordBody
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
        /// Gets the hardware version.
        /// </summary>
        ushort HardwareVersion { get; }

        /// <summary>
        /// Gets the calibration time.
        /// </summary>
        DateTime CalibrationTime { get; }

        /// <summary>
        /// Gets the point velocity.
        /// </summary>
        float PointVelocity { get; }

        /// <summary>
        /// Gets the raw level.
        /// </summary>
        float RawLevel { get; }

        /// <summary>
        /// Gets the conductivity.
        /// </summary>
        float Conductivity { get; }

        /// <summary>
        ///  Gets the temperature.
        /// </summary>
        float Temperature { get; }

        /// <summary>
        /// Gets the level.
        /// </summary>
        float Level { get; }

        /// <summary>
        /// Gets the velocity.
        /// </summary>
        float Velocity { get; }

        /// <summary>
        /// Gets the flow.
        /// </summary>
        float Flow { get; }

        #endregion

        #endregion
    }
}
