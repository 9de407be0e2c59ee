using Modbus.Garlavia.FS950.Enumerations;

// ReSharper disable CheckNamespace
namespace Modbus.Garlavia.FS950
{
	/// <summary>
	/// Read-only description of one channel: its source, its sensor, two parameter values, two
	/// logging intervals and two units. IAlarmLogRecord.GetChannelInfo returns it.
	/// </summary>
	public interface IChannelInformation
	{
		ChannelSourceType				ChannelSource			{ get; }
		SensorType						ChannelSensor			{ get; }
		ChannelType						ChannelParameterOriginal{ get; }
		ChannelType						ChannelParameter		{ get; }
		LoggingIntervalType				ChannelPrimaryInterval	{ get; }
		LoggingIntervalType				ChannelSecondaryInterval{ get; }
		UnitType						BaseUnit				{ get; }
		UnitType						UserUnit				{ get; }
	}
}
