/*
 * Byte codes for whether the first sample is taken immediately or after an interval.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum FirstSampleStartType : byte
	{
		Immediate = 0,
		AfterInterval = 1,
	}
}
