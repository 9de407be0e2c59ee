/*
 * Gives the mechanical totalizer's flow source zero-based codes; INVALID takes 7.
 */
namespace Modbus.Garlavia.FS950.Enumerations
{
	public enum MechanicalTotalizerFlowSourceType : byte
	{
		Port1 = 0,
		Port2 = 1,
		Port3 = 2,
		Port4 = 3,
		InternalAI = 4,
		IO9004AI1 = 5,
		IO9004AI2 = 6,
		INVALID = 7
	}
}
