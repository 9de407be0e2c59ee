namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum SystemAlarmSourceType : byte
	{
		/// <summary>
		/// Values run from 0 to 11 with 0xFF for an unassigned source.
		/// </summary>
		SampleProgramStart = 0,
		SampleProgramEnd = 1,
		BottleChange = 2,
		PumpForward = 3,
		PumpReverse = 4,
		SampleComplete = 5,
		EntireSample = 6,
		MissedSample = 7,
		PurgeError = 8,
		DistributorError = 9,
		PumpFault = 10,
		FullBottle = 11,
		NotAssigned = 0xFF
	}
}
