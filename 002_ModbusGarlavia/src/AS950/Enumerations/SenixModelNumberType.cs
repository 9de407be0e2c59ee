namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum SenixModelNumberType : ushort
	{
		TSPC_30S1 = 1000,
		TSPC_30S2 = 2000,

		/// <summary>
		/// The values are not in order, so lookups go by value rather than by position.
		/// </summary>
		TSPC_15S = 3000,

		TSPC_21S = 4000,

		LVL_100 = 1001,
		LVL_300 = 3001,
		LVL_500 = 4001
	};
}
