/*
 * Byte codes for the FloDar velocity method: direct mean or velocity multiplier.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum FloDarVelocityMethodType : byte
	{
		DirectMean = 0,
		VelocityMultiplier = 1,
	}
}
