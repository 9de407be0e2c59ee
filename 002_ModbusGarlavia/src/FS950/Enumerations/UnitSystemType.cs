namespace Modbus.Garlavia.FS950.Enumerations
{
	/// <summary>
	/// This enumeration type is to define all possible types of MELMEDOR's unit system type.
	/// </summary>
	public enum UnitSystemType
	{
		/// <summary>
		/// UsCustomary is 0 and Metric is 1.
		/// </summary>
		UsCustomary,
		Metric
	}
}
