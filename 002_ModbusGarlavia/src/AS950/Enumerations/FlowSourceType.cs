/*
 * Byte codes for the flow source; log channel indices 0 to 15 map to their index plus 3, so
 * LogChannelIndex7 is 7 + 3 = 10.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum FlowSourceType : byte
	{
		None = 0,
		AuxCounts = 1,
		AuxAnalog = 2,
		LogChannelIndex0 = 3,
		LogChannelIndex1 = 4,
		LogChannelIndex2 = 5,
		LogChannelIndex3 = 6,
		LogChannelIndex4 = 7,
		LogChannelIndex5 = 8,
		LogChannelIndex6 = 9,
		LogChannelIndex7 = 10,
		LogChannelIndex8 = 11,
		LogChannelIndex9 = 12,
		LogChannelIndex10 = 13,
		LogChannelIndex11 = 14,
		LogChannelIndex12 = 15,
		LogChannelIndex13 = 16,
		LogChannelIndex14 = 17,
		LogChannelIndex15 = 18
	};
}
