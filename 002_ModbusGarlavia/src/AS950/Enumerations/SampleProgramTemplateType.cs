namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum SampleProgramTemplateType : byte
	{
		CustomSingle = 0,
		CustomDual = 1,
		Ctvv = 2,
		Storm = 3,
		Setpoint = 4,
	};
}
