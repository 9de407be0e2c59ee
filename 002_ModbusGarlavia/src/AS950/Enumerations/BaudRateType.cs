/*
 * Supported baud rates; each member's value is the rate itself, so a cast yields it.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum BaudRateType
	{
		Baud9600 = 9600,
		Baud19200 = 19200,
		Baud38400 = 38400,
		Baud57600 = 57600,
		Baud115200 = 115200,
	};
}
