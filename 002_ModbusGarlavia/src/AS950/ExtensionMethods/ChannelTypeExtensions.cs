/*
 * Maps an AS950 channel type to two units: the fixed unit the instrument reports for it, and the
 * unit held for that type in an IProgramSettings object. Both methods are stateless switches over
 * ChannelType, so they can be called in any order.
 */
using Modbus.Garlavia.AS950.Enumerations;
using Modbus.Garlavia.AS950.ProgramSettings;

namespace Modbus.Garlavia.AS950.ExtensionMethods
{
    /// <summary>
    /// Maps each channel type to its base unit and the unit chosen in program settings.
    /// </summary>
    public static class ChannelTypeExtensions
    {
        /// <summary>
        /// Gives the unit the instrument reports natively for a channel. Types with no case return
        /// UnitType.Empty.
        /// </summary>
        public static UnitType GetBaseUnit(this ChannelType chanTypeId)
        {
            // Channel types are grouped by physical quantity, so a new type of an existing
            // quantity needs only one more case label in its group. A type left out falls to Empty
            // instead of throwing.
            switch (chanTypeId)
            {
                case ChannelType.Velocity:
                case ChannelType.SurfaceVelocity:
                case ChannelType.SurchargeVelocity:
                    return UnitType.FeetPerSecond;

                case ChannelType.Rain:
                case ChannelType.Level:
                case ChannelType.Distance:
                case ChannelType.MinimumDistance:
                case ChannelType.MaximumDistance:
                case ChannelType.SurchargeLevel:
                case ChannelType.RawLevel:
                    return UnitType.Inches;

                case ChannelType.Flow:
                    return UnitType.GallonsPerMinute;

                // The two analog inputs share the power supply's base unit of volts, though each
                // has its own setting in GetUserUnit.
                case ChannelType.PowerSupply:
                case ChannelType.AnalogInputA:
                case ChannelType.AnalogInputB:
                    return UnitType.Volts;

                case ChannelType.Temperature:
                case ChannelType.CabinetTemperature:
                    return UnitType.Celsius;

                // Count and ratio types such as Pmr, Nos, Gain, Bins and DistanceReadingsCount
                // land here, so their base unit is Empty even though GetUserUnit has a setting for
                // each.
                default:
                    return UnitType.Empty;
            }
        }

        /// <summary>
        /// Reads the user-selected unit for a channel from the settings.
        /// </summary>
        public static UnitType GetUserUnit(this ChannelType chanTypeId, IProgramSettings programSettings)
        {
            // Each matched case reads one settings property, so programSettings must not be null
            // for those types. The default branch never touches it, so a null settings object with
            // an unmatched type still returns Empty.
            switch (chanTypeId)
            {
                case ChannelType.PowerSupply: return programSettings.PowerSupplyUnit;
                case ChannelType.Rain: return programSettings.RainUnit;
                case ChannelType.CabinetTemperature: return programSettings.CabinetTemperatureUnit;
                case ChannelType.Flow: return programSettings.FlowUnit;
                case ChannelType.Level: return programSettings.LevelUnit;
                case ChannelType.Velocity: return programSettings.VelocityUnit;
                case ChannelType.Temperature: return programSettings.TemperatureUnit;
                case ChannelType.SurfaceVelocity: return programSettings.SurfaceVelocityUnit;
                case ChannelType.Distance: return programSettings.DistanceUnit;
                case ChannelType.MinimumDistance: return programSettings.MinimumDistanceUnit;
                case ChannelType.MaximumDistance: return programSettings.MaximumDistanceUnit;
                case ChannelType.DistanceReadingsCount: return programSettings.DistanceCountsUnit;
                case ChannelType.SurchargeLevel: return programSettings.SurchargeLevelUnit;
                case ChannelType.Pmr: return programSettings.PmrUnit;
                case ChannelType.Nos: return programSettings.NosUnit;
                case ChannelType.Conductivity: return programSettings.ConductivityUnit;
                case ChannelType.SurchargeVelocity: return programSettings.SurchargeVelocityUnit;
                case ChannelType.Gain: return programSettings.GainUnit;
                case ChannelType.MeasurementFlag: return programSettings.MeasurementFlagUnit;
                case ChannelType.RawLevel: return programSettings.RawLevelUnit;
                case ChannelType.pHOrp: return programSettings.pHUnit;
                case ChannelType.BestScale: return programSettings.BestScaleUnit;
                case ChannelType.Bins: return programSettings.BinsUnit;
                case ChannelType.AnalogInputA: return programSettings.AnalogInputAUnit;
                case ChannelType.AnalogInputB: return programSettings.AnalogInputBUnit;
                // Every type that GetBaseUnit maps to a real unit also has a case above, so for
                // those types an Empty result can come only from the stored setting itself.
                default: return UnitType.Empty;
            }
        }
    }
}
