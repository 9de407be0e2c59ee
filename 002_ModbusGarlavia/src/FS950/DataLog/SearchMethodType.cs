namespace Modbus.Garlavia.FS950.DataLog
{
	/// <summary>
	/// This enumeration type is to define all possible methods to search for a data record by time.
	/// </summary>
	public enum SearchMethodType
	{
		/// <summary>
		/// EqualOrLess takes the nearest record at or before the time. Equal takes only an exact
		/// match. EqualOrGreater takes the nearest record at or after the time.
		/// </summary>
		EqualOrLess,
		Equal,
		EqualOrGreater
	}
}
