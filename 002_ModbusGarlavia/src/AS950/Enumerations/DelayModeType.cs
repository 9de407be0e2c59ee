/*
 * Int codes for how a program start is delayed, where 0 means no delay.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum DelayModeType : int
	{
		None = 0,
		DateAndTime = 1,
		TimeDuration = 2,
		FlowDuration = 3,
		SlaveSequential = 4,
		SlaveParallel = 5,
	};
}
