using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all Senix types.
    /// </summary>
    
    [SuppressMessage("Microsoft.Performance", "CA1815")]
	[SuppressMessage("Microsoft.Naming", "CA1714")]
	[SuppressMessage("Microsoft.Naming", "CA1720")]
	[SuppressMessage("Microsoft.Naming", "CA1707")]
	public enum SenixModelNumberType : ushort // aka SensorType
    {
        /// <summary>
        /// The thousands digit groups the TSPC models. Each LVL model sits one above a TSPC value,
        /// e.g. LVL_300 is 3001 and TSPC_15S is 3000.
        /// </summary>
        TSPC_30S1 = 1000,
        TSPC_30S2 = 2000,
        TSPC_15S =  3000,
        TSPC_21S =  4000,

        LVL_100 =   1001,
        LVL_300 =   3001,
        LVL_500 =   4001
    }
}
