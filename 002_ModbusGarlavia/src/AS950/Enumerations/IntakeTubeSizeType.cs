/*
 * Int codes for intake tube size: quarter inch (0) or three eighths (1).
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum IntakeTubeSizeType : int
	{
		QuarterInch = 0,
		ThreeEighthsInch = 1
	}
}
