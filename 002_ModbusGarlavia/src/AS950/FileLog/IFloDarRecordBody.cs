using System;
using System.Collections.Generic;

namespace Modbus.Garlavia.AS950.FileLog
{
    /// <summary>
    /// FloDar level and velocity record body interface.
    /// </summary>
    public interface IFloDarRecordBody : IRecordBodyBase
    {
        #region Properties

        #region Constant Properties

        #endregion

        #region Record Properties

        /// <summary>
        /// Gets the boot firmware version.
        /// </summary>
        float BootFirmwareVersion { get; }

        /// <summary>
        /// Gets the application firmware version.
        /// </summary>
        float ApplicationFirmwareVersion { get; }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Gets the calibration time.
        /// </summary>
        DateTime CalibrationTime { get; }

        /// <summary>
        /// Gets the surface velocity.
        /// </summary>
        float SurfaceVelocity { get; }

        /// <summary>
        /// Gets the distance.
        /// </summary>
        float Distance { get; }

        /// <summary>
        /// Gets the minimum distance.
        /// </summary>
        float MinimumDistance { get; }

        /// <summary>
        /// Gets the maximum distance.
        /// </summary>
        float MaximumDistance { get; }

        /// <summary>
        /// Gets the number of distance readings.
        /// </summary>
        ushort NumberOfDistanceReadings { get; }

        /// <summary>
        /// Gets the temperature.
        /// </summary>
        float Temperature { get; }

        /// <summary>
        /// Gets the surcharge level.
        /// </summary>
        float SurchargeLevel { get; }

        /// <summary>
        /// Gets the pulse to main ratio.
        /// </summary>
        float Pmr { get; }

        /// <summary>
        /// Gets the no surface level.
        /// </summary>
        float Nos { get; }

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

        /// <summary>
        /// Gets the fft data.
        /// </summary>
        IList<ushort> FftData { get; }

        /// <summary>
        /// Gets the fft low index.
        /// </summary>
        ushort FFTLowIndex { get; }

        /// <summary>
        /// Gets the fft high index.
        /// </summary>
        ushort FFTHighIndex { get; }

        #endregion

        #endregion
    }
}
