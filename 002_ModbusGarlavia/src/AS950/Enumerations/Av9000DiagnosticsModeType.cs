/*
 * Byte codes 0 through 5 for the Av9000 diagnostics mode, Normal being 0.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum Av9000DiagnosticsModeType : byte
	{
		Normal = 0,
		AsymmetricSpectra = 1,
		ExtendedSpectra = 2,
		ExtendAll = 3,
		TimeSeries = 4,
		Combination = 5
	}
}
