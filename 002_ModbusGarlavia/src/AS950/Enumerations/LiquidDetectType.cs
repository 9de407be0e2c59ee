/*
 * Int codes for liquid detection: contact (0) or non-contact (1).
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum LiquidDetectType : int
	{
		Contact = 0,
		NonContact = 1
	}
}
