/*
 * Byte codes for the current loop scale: 0 to 20 mA or 4 to 20 mA.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum LoopScaleType : byte
	{
		mA0to20 = 0,
		mA4to20 = 1
	};
}
