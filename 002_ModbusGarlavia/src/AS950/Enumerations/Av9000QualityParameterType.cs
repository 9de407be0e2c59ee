/*
 * Byte codes 0 to 3 that name an Av9000 quality parameter.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum Av9000QualityParameterType : byte
	{
		Bins = 0,
		Score = 1,
		Scr_dB = 2,
		Snr_dB = 3
	};
}
