/*
 * Byte codes for instrument file types; the numbers have gaps, and the alarm and sample logs each
 * have a companion code one higher without a string table (AlarmLog 41, 42).
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum FileType : byte
	{
		DataLog = 2,
		EventLog = 3,
		AppFlash = 4,
		LcdScreenCopy = 22,
		Io9000Settings = 23,
		ProgramTemplate = 24,
		MfgSettings = 26,
		GeneralSettings = 27,
		LiquidSensorSettings = 29,
		EventLogWithoutStringTable = 31,
        SampleLog = 33,
        SampleLogWithoutStringTable = 34,
		FileLog = 35,
		AlarmLog = 41,
		AlarmLogWithoutStringTable = 42,
	};
}
