/*
 * Byte codes for the model: implicit 0 to 2, with Invalid at 0xFF.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum ModelType : byte
	{
		Awrs,
		Refrigerated,
		Portable,
        Invalid = 0xFF,
	};
}
