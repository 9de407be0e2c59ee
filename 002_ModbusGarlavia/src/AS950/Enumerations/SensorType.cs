namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum SensorType
	{
		DetectInProgress,
		NotDetected,
		UnknownSensor,
		Logger,
		FloDar,
		FloTote,
		Svs,
		Av9000,
		Us9000,
        pH,
        Io9000,
	}
}
