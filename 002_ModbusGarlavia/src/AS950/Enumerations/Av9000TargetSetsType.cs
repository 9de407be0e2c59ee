/*
 * Byte codes 0 to 3 for Av9000 target set handling, from averaging all to rejection.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum Av9000TargetSetsType : byte
	{
		AverageAll = 0,
		RobustFilter = 1,
		RejectDrops = 2,
		RejectSpikes = 3,
	};
}
