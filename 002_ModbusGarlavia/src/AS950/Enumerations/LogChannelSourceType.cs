/*
 * Byte codes for one of sixteen log channels, where each value is the channel number minus one, so
 * LogChannel5 is 4; 0xFF means not assigned.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum LogChannelSourceType : byte
	{
		LogChannel1 = 0,
		LogChannel2 = 1,
		LogChannel3 = 2,
		LogChannel4 = 3,
		LogChannel5 = 4,
		LogChannel6 = 5,
		LogChannel7 = 6,
		LogChannel8 = 7,
		LogChannel9 = 8,
		LogChannel10 = 9,
		LogChannel11 = 10,
		LogChannel12 = 11,
		LogChannel13 = 12,
		LogChannel14 = 13,
		LogChannel15 = 14,
		LogChannel16 = 15,
		NotAssigned = 0xFF
	};
}
