/*
 * Maps each channel type to the units it may be shown in, to a single base unit, and to the unit
 * currently chosen in program settings. GetUnitList builds a new list on each call, in a fixed
 * order per channel group. GetBaseUnit and GetUserUnit each return a single UnitType. Channel
 * types that no switch names get an empty list from GetUnitList and UnitType.Empty from the other
 * two methods. The methods group channel types differently: for example, Conductivity, Gain and
 * the other types sharing the single-entry list in GetUnitList fall to the default in GetBaseUnit
 * and get Empty.
 */
using System.Collections.Generic;

using Modbus.Garlavia.FS950.Enumerations;
using Modbus.Garlavia.FS950.ProgramSettings;

namespace Modbus.Garlavia.FS950.ExtensionMethods
{
    public static class ChannelTypeExtensions
    {
        /// <summary>
        /// Returns a new list on every call, so a caller can change it without affecting later
        /// calls. Within each group the entries come in the fixed order written below.
        /// </summary>
        public static List<UnitType> GetUnitList(this ChannelType chanTypeId)
        {
            var list = new List<UnitType>();

            // Channel types that share a case get identical lists; for example, all six level and
            // distance types get the same five entries.
            switch (chanTypeId)
            {
                case ChannelType.DistanceReadingsCount:
                case ChannelType.Pmr:
                case ChannelType.Nos:
                case ChannelType.Conductivity:
                case ChannelType.Gain:
                case ChannelType.MeasurementFlag:
                case ChannelType.pHOrp:
                case ChannelType.BestScale:
                case ChannelType.Bins:
                    // All nine channel types above share this single entry.
                    list.Add((UnitType)114);
                    break;

                // The power supply and analog inputs offer only one unit, volts.
                case ChannelType.PowerSupply:
                case ChannelType.AnalogInputA:
                case ChannelType.AnalogInputB:
                case ChannelType.AnalogInputOnBoard:
                    list.Add((UnitType)82);
                    break;

                // Flow has the longest list, with 19 entries.
                case ChannelType.Flow:
                    // ReSharper disable RedundantCast
                    list.Add((UnitType)68);
                    list.Add((UnitType)67);
                    list.Add((UnitType)69);
                    list.Add((UnitType)94);
                    list.Add((UnitType)70);
                    list.Add((UnitType)75);
                    list.Add((UnitType)104);
                    list.Add((UnitType)105);
                    list.Add((UnitType)106);
                    list.Add((UnitType)125);
                    list.Add((UnitType)103);
                    list.Add((UnitType)71);
                    list.Add((UnitType)72);
                    list.Add((UnitType)73);
                    list.Add((UnitType)124);
                    list.Add((UnitType)74);
                    list.Add((UnitType)107);
                    list.Add((UnitType)93);
                    list.Add((UnitType)108);
                    // ReSharper restore RedundantCast
                    break;

                // Six level and distance channel types share one five-entry list.
                case ChannelType.Level:
                case ChannelType.Distance:
                case ChannelType.MinimumDistance:
                case ChannelType.MaximumDistance:
                case ChannelType.SurchargeLevel:
                case ChannelType.RawLevel:
                    list.Add((UnitType)80);
                    list.Add((UnitType)43);
                    list.Add((UnitType)12);
                    list.Add((UnitType)78);
                    list.Add((UnitType)13);
                    break;

                // Rain gets three of the five level and distance entries, in the same relative
                // order.
                case ChannelType.Rain:
                    list.Add((UnitType)80);
                    list.Add((UnitType)12);
                    list.Add((UnitType)78);
                    break;

                // The three velocity types share a two-entry list.
                case ChannelType.Velocity:
                case ChannelType.SurfaceVelocity:
                case ChannelType.SurchargeVelocity:
                    list.Add((UnitType)77);
                    list.Add((UnitType)76);
                    break;

                case ChannelType.Temperature:
                    list.Add((UnitType)25);
                    list.Add((UnitType)26);
                    break;

                // Volume has its own five entries, separate from the flow list.
                case ChannelType.Volume:
                    list.Add((UnitType)90);
                    list.Add((UnitType)91);
                    list.Add((UnitType)96);
                    list.Add((UnitType)97);
                    list.Add((UnitType)98);
                    break;
            }

            return list;
        }

        /// <summary>
        /// Channels with a physical quantity get one fixed unit each. Counting and status channels
        /// such as Pmr, Gain or Bins fall to the default and get UnitType.Empty.
        /// </summary>
        public static UnitType GetBaseUnit(this ChannelType chanTypeId)
        {
            switch (chanTypeId)
            {
                case ChannelType.Velocity:
                case ChannelType.SurfaceVelocity:
                case ChannelType.SurchargeVelocity:
                    return UnitType.FeetPerSecond;

                // Rain shares Inches with the level and distance types, just as it shares part of
                // their unit list.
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

                case ChannelType.PowerSupply:
                case ChannelType.AnalogInputA:
                case ChannelType.AnalogInputB:
                case ChannelType.AnalogInputOnBoard:
                    return UnitType.Volts;

                case ChannelType.Temperature:
                    return UnitType.Celsius;

                case ChannelType.Volume:
                    return UnitType.Gallons;

                // Also covers values that no case names, including casts of undefined numbers.
                default:
                    return UnitType.Empty;
            }
        }

        /// <summary>
        /// Each channel type reads its own setting, even when types share a unit list; Level reads
        /// LevelUnit while Distance reads DistanceUnit. programSettings is dereferenced only for
        /// listed types, so a null argument with an unlisted type returns UnitType.Empty rather
        /// than throwing.
        /// </summary>
        public static UnitType GetUserUnit(this ChannelType chanTypeId, IProgramSettings programSettings)
        {
            // Stays Empty for channel types that have no case, such as the analog inputs.
            UnitType unit = UnitType.Empty;

            switch (chanTypeId)
            {
                case ChannelType.PowerSupply:
                    unit = programSettings.PowerSupplyUnit;
                    break;

                case ChannelType.Rain:
                    unit = programSettings.RainUnit;
                    break;

                case ChannelType.Flow:
                    unit = programSettings.FlowUnit;
                    break;

                case ChannelType.Level:
                    unit = programSettings.LevelUnit;
                    break;

                case ChannelType.Velocity:
                    unit = programSettings.VelocityUnit;
                    break;

                case ChannelType.Temperature:
                    unit = programSettings.TemperatureUnit;
                    break;

                case ChannelType.SurfaceVelocity:
                    unit = programSettings.SurfaceVelocityUnit;
                    break;

                case ChannelType.Distance:
                    unit = programSettings.DistanceUnit;
                    break;

                case ChannelType.MinimumDistance:
                    unit = programSettings.MinimumDistanceUnit;
                    break;

                case ChannelType.MaximumDistance:
                    unit = programSettings.MaximumDistanceUnit;
                    break;

                case ChannelType.DistanceReadingsCount:
                    unit = programSettings.DistanceCountsUnit;
                    break;

                case ChannelType.SurchargeLevel:
                    unit = programSettings.SurchargeLevelUnit;
                    break;

                case ChannelType.Pmr:
                    unit = programSettings.PmrUnit;
                    break;

                case ChannelType.Nos:
                    unit = programSettings.NosUnit;
                    break;

                case ChannelType.Conductivity:
                    unit = programSettings.ConductivityUnit;
                    break;

                case ChannelType.SurchargeVelocity:
                    unit = programSettings.SurchargeVelocityUnit;
                    break;

                case ChannelType.Gain:
                    unit = programSettings.GainUnit;
                    break;

                case ChannelType.MeasurementFlag:
                    unit = programSettings.MeasurementFlagUnit;
                    break;

                case ChannelType.RawLevel:
                    unit = programSettings.RawLevelUnit;
                    break;

                case ChannelType.pHOrp:
                    unit = programSettings.pHUnit;
                    break;

                case ChannelType.BestScale:
                    unit = programSettings.BestScaleUnit;
                    break;

                case ChannelType.Bins:
                    unit = programSettings.BinsUnit;
                    break;

                case ChannelType.Volume:
                    // Volume reads FlowVolumeUnit rather than a setting of its own name.
                    unit = programSettings.FlowVolumeUnit;
                    break;
            }

            return unit;
        }
    }
}
