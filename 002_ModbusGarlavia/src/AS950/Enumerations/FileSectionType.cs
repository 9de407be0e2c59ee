/*
 * Ushort codes for file sections: 0 is invalid, and 1 through 9 cover the instrument descriptor,
 * the settings blocks and the five logs.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum FileSectionType : ushort
	{
		Invalid						= 0x0,
		InstrumentDescriptor		= 0x1,
		ProgramSettings				= 0x2,
		GeneralSettings				= 0x3,
		MfgSettings					= 0x4,
		DataLog						= 0x5,
		EventLog					= 0x6,
		FileLog						= 0x7,
        AlarmLog                    = 0x8,
        SampleLog                   = 0x9
	};
}
