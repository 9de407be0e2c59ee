/*
 * Byte codes for a channel's data source; 0xFF marks a channel that is not logged.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum ChannelSourceType : byte
	{
		Logger = 0,
		SensorPort1 = 1,
		SensorPort2 = 2,
		IoPort = 3,
		NotLogged = 0xFF
	}
}
