/*
 * Int codes for the IO9000 model; its only member, Reserved, is 1.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum IO9000ModelType : int
	{
		Reserved = 1,
	};
}
