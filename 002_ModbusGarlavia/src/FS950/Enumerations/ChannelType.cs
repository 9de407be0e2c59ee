using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
	/// <summary>
	/// This enumeration type is to define all possible MELMEDOR's channel types.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
	public enum ChannelType
	{
		/// <summary>
		/// Values are positional from 0, PowerSupply through ModemSignalQuality. Inserting or
		/// reordering members shifts every later value.
		/// </summary>
		PowerSupply,
		Rain,
		Flow,
		Volume,
		Level,
		Velocity,
		Temperature,
		SurfaceVelocity,
		Distance,
		MinimumDistance,
		MaximumDistance,
		DistanceReadingsCount,
		SurchargeLevel,
		Pmr,
		Nos,
		Conductivity,
		SurchargeVelocity,
		Gain,
		MeasurementFlag,
		RawLevel,
		pHOrp,
		BestScale,
		Bins,
		AnalogInputA,
		AnalogInputB,
		AnalogInputOnBoard,
		ModemSignalStrength,
		ModemSignalQuality
	}
}
