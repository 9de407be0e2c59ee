/*
 * Int codes that choose flow pulse (0) or analog flow (1) pacing.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum AuxFlowPacingModeType : int
	{
		FlowPulse = 0,
		AnalogFlow = 1,
	};
}
