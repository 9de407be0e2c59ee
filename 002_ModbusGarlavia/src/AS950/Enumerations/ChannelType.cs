/*
 * Int codes for the parameter a channel measures, numbered 0 through 24 without gaps;
 * IChannelInformation exposes both an original and a current value of this type.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
	public enum ChannelType : int
	{
		PowerSupply = 0,
		Rain = 1,
		CabinetTemperature = 2,
		Flow = 3,
		Level = 4,
		Velocity = 5,
		Temperature = 6,
		SurfaceVelocity = 7,
		Distance = 8,
		MinimumDistance = 9,
		MaximumDistance = 10,
		DistanceReadingsCount = 11,
		SurchargeLevel = 12,
		Pmr = 13,
		Nos = 14,
		Conductivity = 15,
		SurchargeVelocity = 16,
		Gain = 17,
		MeasurementFlag = 18,
		RawLevel = 19,
		pHOrp = 20,
		BestScale = 21,
		Bins = 22,
		AnalogInputA = 23,
		AnalogInputB = 24,
	}
}
