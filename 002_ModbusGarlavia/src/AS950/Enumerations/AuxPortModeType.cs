/*
 * Int codes for what the aux port signals: sample event or program complete.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum AuxPortModeType : int
	{
		SampleEvent = 0,
		ProgramComplete = 1,
	};
}
