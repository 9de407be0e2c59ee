/*
 * Power supply states: AC at 0, then battery levels falling to critical at 5.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum PowerSupplyStatusType
	{
		ACPower = 0,
		Battery100Percent = 1,
		Battery75Percent = 2,
		Battery50Percent = 3,
		Battery25Percent = 4,
		BatteryCriticalLow = 5,
	}
}
