namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum SamplerProgramEndModeType : byte
	{
		None = 0,
		AfterSamples = 1,
		DateAndTime = 2
	}
}
