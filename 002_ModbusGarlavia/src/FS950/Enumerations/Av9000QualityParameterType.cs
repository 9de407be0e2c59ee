namespace Modbus.Garlavia.FS950.Enumerations
{
	/// <summary>
	/// This enumeration type is to define all possible types of MELMEDOR's Av9000's quality parameter type.
	/// </summary>
	public enum Av9000QualityParameterType : byte
	{
		/// <summary>
		/// Stored as a byte, with values 0 to 3 in the order listed.
		/// </summary>
		Bins,
		Score,
		Scr_dB,
		Snr_dB
	}
}
