/*
 * Declares one log channel: its source, sensor, parameter and two logging intervals.
 */
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public interface ILogChannel
    {
        ChannelSourceType LogChannelSource { get; set; }
        SensorType LogChannelSensor { get; set; }
        ChannelType LogChannelParameter { get; set; }

        /// <summary>
        /// Primary and secondary intervals share one enum type.
        /// </summary>
        LoggingIntervalType LogChannelPrimaryInterval { get; set; }
        LoggingIntervalType LogChannelSecondaryInterval { get; set; }

        void Clear();
    }
}
