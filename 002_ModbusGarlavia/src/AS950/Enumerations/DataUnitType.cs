/*
 * Chooses base units (0) or user units (1), as taken by the exporter's unitType.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum DataUnitType : int
	{
		BaseUnit = 0,
		UserUnit,
	};
}
