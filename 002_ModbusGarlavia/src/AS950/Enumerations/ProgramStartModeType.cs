/*
 * Int codes for how a sample program starts: immediately, by delay, trigger or schedule.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum ProgramStartModeType : int
	{
		Immediate = 0,
		Delay = 1,
		Trigger = 2,
		Schedule = 3,
	};
}
