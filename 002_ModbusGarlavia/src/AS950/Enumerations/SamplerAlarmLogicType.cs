namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum SamplerAlarmLogicType : int
	{
		AllAlarms = 0,
		AnyAlarms = 1,
	}
}
