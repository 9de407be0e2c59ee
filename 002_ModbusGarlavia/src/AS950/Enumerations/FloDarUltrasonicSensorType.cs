/*
 * Byte codes for the FloDar ultrasonic sensor: standard (0) or long range (1).
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum FloDarUltrasonicSensorType : byte
	{
		Standard = 0,
		LongRange = 1
	}
}
