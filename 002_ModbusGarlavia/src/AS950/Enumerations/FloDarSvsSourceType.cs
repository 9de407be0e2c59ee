/*
 * Byte codes for the sensor port that feeds Svs; 0xFF means not assigned.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum FloDarSvsSourceType : byte
	{
		Unknown = 0,
		SensorPort1 = 1,
		SensorPort2 = 2,
		NotAssigned = 0xFF
	}
}
