/*
 * Channel alarm triggers: four level thresholds, LowLow to HighHigh, then Rate at 4.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum ChannelAlarmTriggerType
	{
		LowLow = 0,
		Low = 1,
		High = 2,
		HighHigh = 3,
		Rate = 4
	}
}
