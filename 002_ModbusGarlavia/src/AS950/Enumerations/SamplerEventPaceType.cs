namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum SamplerEventPaceType : byte
	{
		Setpoint = 0
	}
}
