namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum SamplerSetpointControlType : byte
	{
        StartOnly = 0,
		StartAndStop = 1
	};
}
