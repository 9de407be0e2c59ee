using System.Collections.Generic;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.FileLog
{
    /// <summary>
    /// US-9000 level and velocity record body interface.
    /// </summary>
    public interface IUs9000RecordBody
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
        /// Gets the SenixModelNumberType.
        /// </summary>
        SenixModelNumberType SenixModelNumber { get; }

        /// <summary>
        /// Gets the sensor type.
        /// </summary>
        Us9000SensorType SensorType { get; }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        byte FirmwareVersion { get; }

        /// <summary>
        /// Gets the temperature.
        /// </summary>
        float Temperature { get; }

        /// <summary>
        /// Gets the distance filtered.
        /// </summary>
        float DistanceFiltered { get; }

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
        /// Gets the zero level distance.
        /// </summary>
        float ZeroLevelDistance { get; }

        /// <summary>
        /// Gets the distance sub measurements.
        /// </summary>
        IList<float> DistanceSubMeasurements { get; }

        /// <summary>
        /// Gets the number of echo losses.
        /// </summary>
        byte NumberOfEchoLoss { get; }

        /// <summary>
        /// Gets the number of spikes.
        /// </summary>
        byte NumberOfSpikes { get; }

        #endregion

        #endregion
    }
}
