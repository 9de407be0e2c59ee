namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum SamplePacingModeType : byte
	{
		FixedTime = 0,
		FixedFlow = 1,
		VariableTime = 2,
		VariableFlow = 3,
		Event = 4
	};
}
