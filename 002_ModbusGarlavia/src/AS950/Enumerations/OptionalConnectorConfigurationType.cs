/*
 * Byte codes for the optional connector: rain (0) or RS-485 (1).
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum OptionalConnectorConfigurationType : byte
	{
		Rain = 0,
		Rs485 = 1,
	}
}
