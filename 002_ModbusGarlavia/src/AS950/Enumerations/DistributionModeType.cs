/*
 * Byte codes for sample distribution: sample based (0) or time based (1).
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum DistributionModeType : byte
	{
		SampleBased = 0,
		TimeBased = 1,
	};
}
