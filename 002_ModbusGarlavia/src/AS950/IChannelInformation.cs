/*
 * Declares a read-only view of a channel's source, sensor, original and current parameter, two
 * logging intervals and base and user units, plus a buffer-resize delegate.
 */
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950
{
    /// <summary>
    /// Handlers receive the master that raised the change, along with the old and new buffer sizes.
    /// </summary>
    public delegate void BufferResizedHandler(ModbusGarlaviaAS950Master sender, ushort oldBufferSize, ushort newBufferSize);

    public interface IChannelInformation
    {
        ChannelSourceType ChannelSource { get; }
        SensorType ChannelSensor { get; }
        ChannelType ChannelParameterOriginal { get; }
        ChannelType ChannelParameter { get; }
        LoggingIntervalType ChannelPrimaryInterval { get; }
        LoggingIntervalType ChannelSecondaryInterval { get; }
        UnitType BaseUnit { get; }
        UnitType UserUnit { get; }
    } //end interface
} //end namespace
