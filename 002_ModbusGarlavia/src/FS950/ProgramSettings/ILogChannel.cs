/*
 * Defines one log channel: its source, sensor, measured parameter, and primary and secondary
 * logging intervals.
 */
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public interface ILogChannel
    {
        ChannelSourceType LogChannelSource { get; set; }
        SensorType LogChannelSensor { get; set; }
        ChannelType LogChannelParameter { get; set; }
        LoggingIntervalType LogChannelPrimaryInterval { get; set; }
        LoggingIntervalType LogChannelSecondaryInterval { get; set; }
        void Clear();
    }
}
