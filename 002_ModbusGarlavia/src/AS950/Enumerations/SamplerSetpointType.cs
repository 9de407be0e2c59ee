namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum SamplerSetpointType : byte
	{
		ExternalAux = 0,
		Setpoint = 1
	};
}
