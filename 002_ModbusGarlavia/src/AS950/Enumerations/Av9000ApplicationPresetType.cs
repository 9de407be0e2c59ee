/*
 * Byte codes for the Av9000 application preset, with Custom at 2.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum Av9000ApplicationPresetType : byte
	{
		WasteWater = 0,
		SaltWater = 1,
		Custom = 2,
	};
}
