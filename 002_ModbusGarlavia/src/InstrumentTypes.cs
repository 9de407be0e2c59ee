using System.Collections.Generic;

namespace Modbus.Garlavia
{
	/// <summary>
	/// List of Device IDs for instruments
	/// </summary>
	public static class InstrumentTypes
	{
		/// <summary>
		/// SC100 / SC200
		/// </summary>
		public const ushort SC100 = 15;

		/// <summary>
		/// SC060
		/// </summary>
		public const ushort SC060 = 28;

		/// <summary>
		/// SD-900
		/// </summary>
		public const ushort SD900 = 29;

		/// <summary>
		/// FL901 and FL950
		/// </summary>
		public const ushort FL9xx = 38;
	}
}
