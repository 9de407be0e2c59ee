/*
 * Int codes for the aux connector setup: aux port or I/O module.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum AuxConnectorConfigurationType : int
	{
		AuxPort = 0,
		IoModule = 1,
	};
}
