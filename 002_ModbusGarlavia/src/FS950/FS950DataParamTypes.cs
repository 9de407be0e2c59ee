/*
 * Maps each measurement channel (ChannelType) to what is needed to show it: a display name, a
 * short label, the unit its raw value is stored in, a calculation type, and the units it may be
 * displayed in. Each lookup is an independent switch over ChannelType. GetDefinition calls all of
 * them with the same channel to fill one FS950DataParamTypeDefinition. A channel with no case in a
 * switch falls back to UnitType.Unknown, string.Empty or an empty unit list. No state is kept
 * between calls, and every list is built new on each call.
 */
namespace Modbus.Garlavia.FS950
{
    using System.Collections.Generic;
    using System.Text;

    using Modbus.Garlavia.FS950.Enumerations;
    using Modbus.Garlavia.FS950.Units;

    public static class FS950DataParamTypes
    {
        #region Public Structs

        /// <summary>
        /// Value type bundling everything known about one channel. GetDefinition fills every field,
        /// but a default instance has null strings and a null UnitDefinitions, which ToString
        /// tolerates.
        /// </summary>
        public struct FS950DataParamTypeDefinition
        {
            #region Public Fields

            public UnitType BaseUnit;
            public DataCalcTypeId DataCalcType;
            public ChannelType DataParamID;
            public string Name;
            public string NameAbbreviation;
            /// <summary>
            /// Units the channel may be displayed in. When built by GetDefinition this is never
            /// null, and it is empty for dimensionless channels.
            /// </summary>
            public IList<UnitType> UnitDefinitions;

            #endregion

            #region Public Methods and Operators

            /// <summary>
            /// Renders a multi-line, CRLF-separated dump of the fields, with one unit full name per
            /// tab-indented line. FS950SensorTypeDefinition.ToString splits this text on CRLF to
            /// indent it further, so CRLF must stay the separator.
            /// </summary>
            public override string ToString()
            {
                var sb = new StringBuilder();

                sb.AppendFormat("DataParamID: {0}", this.DataParamID);
                sb.AppendFormat("\r\nName: '{0}'", this.Name);
                sb.AppendFormat("\r\nNameAbbreviation: '{0}'", this.NameAbbreviation);
                sb.AppendFormat("\r\nBaseUnit: {0}", this.BaseUnit);
                sb.AppendFormat("\r\nDataCalcType: {0}", this.DataCalcType);
                sb.Append("\r\nUnitDefinitions:");
                // A null list prints only the "UnitDefinitions:" heading. A non-null list, even an
                // empty one, also ends the text with CRLF.
                if (this.UnitDefinitions != null)
                {
                    foreach (UnitType unitType in this.UnitDefinitions)
                    {
                        sb.Append("\r\n\t");
                        // Each unit is printed by the FullName found under its UnitType in
                        // Unit.UnitsByType, not by the enum name.
                        sb.Append(Unit.UnitsByType[unitType].FullName);
                    }

                    sb.Append("\r\n");
                }

                return sb.ToString();
            }

            #endregion
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Same unit that GetBaseUnit returns for ChannelType.Volume, but defined separately, so
        /// changing one does not change the other.
        /// </summary>
        public static UnitType FlowVolumeBaseUnit
        {
            get
            {
                return UnitType.Gallons;
            }
        }

        /// <summary>
        /// Builds a new list on every read, with the same five units in the same order as
        /// GetUnitList(ChannelType.Volume). A caller may modify its copy without affecting later
        /// reads.
        /// </summary>
        public static IList<UnitType> FlowVolumeUnitList
        {
            get
            {
                List<UnitType> flowVolumeList = new List<UnitType>();
                flowVolumeList.Add(UnitType.LitersVolume);
                flowVolumeList.Add(UnitType.CubicMeters);
                flowVolumeList.Add(UnitType.Gallons);
                flowVolumeList.Add(UnitType.MillionGallons);
                flowVolumeList.Add(UnitType.CubicFeet);
                return flowVolumeList;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Returns the numeric value of every ChannelType member, in the order Enum.GetValues
        /// yields them.
        /// </summary>
        public static IList<int> GetIDList()
        {
            IList<int> ids = new List<int>();
            // Each boxed enum value is unboxed directly to int. This requires ChannelType's
            // underlying type to be int; any other underlying type would throw
            // InvalidCastException here.
            foreach (int val in System.Enum.GetValues(typeof(ChannelType)))
            {
                ids.Add(val);
            }

            return ids;
        }

        /// <summary>
        /// Assembles one definition by calling each per-field lookup with the same channel. For
        /// example, ChannelType.Temperature yields Name "Temperature", abbreviation "Temp", base
        /// unit Celsius, calc type Average, and units Celsius then Fahrenheit.
        /// </summary>
        public static FS950DataParamTypes.FS950DataParamTypeDefinition GetDefinition(ChannelType dataParamID)
        {
            var melmedorDataParamType = new FS950DataParamTypeDefinition
            {
                DataParamID = dataParamID,
                Name = GetName(dataParamID),
                NameAbbreviation = GetNameAbbreviation(dataParamID),
                BaseUnit = GetBaseUnit(dataParamID),
                DataCalcType = GetDataCalcType(dataParamID),
                UnitDefinitions = new List<UnitType>()
            };

            // The definition receives the fresh list from GetUnitList, so each definition owns a
            // separate list.
            melmedorDataParamType.UnitDefinitions = GetUnitList(dataParamID);
            return melmedorDataParamType;
        }

        /// <summary>
        /// Gives the unit in which a channel's raw value is expressed. For every channel that maps
        /// to a real unit, that unit also appears in GetUnitList for the same channel: Volts for
        /// PowerSupply, GallonsPerMinute for Flow, Inches for the Level group and Rain, and so on.
        /// </summary>
        public static UnitType GetBaseUnit(ChannelType dataParamID)
        {
            switch (dataParamID)
            {
                case ChannelType.PowerSupply:
                    return UnitType.Volts;
                case ChannelType.Flow:
                    return UnitType.GallonsPerMinute;
                case ChannelType.Rain:
                case ChannelType.Level:
                case ChannelType.Distance:
                case ChannelType.MinimumDistance:
                case ChannelType.MaximumDistance:
                case ChannelType.SurchargeLevel:
                case ChannelType.RawLevel:
                    return UnitType.Inches;
                case ChannelType.Velocity:
                case ChannelType.SurfaceVelocity:
                case ChannelType.SurchargeVelocity:
                    return UnitType.FeetPerSecond;
                case ChannelType.Temperature:
                    return UnitType.Celsius;
                case ChannelType.DistanceReadingsCount:
                    return UnitType.Counts;
                case ChannelType.Volume:
                    return UnitType.Gallons;
                case ChannelType.Pmr:
                case ChannelType.Nos:
                case ChannelType.Conductivity:
                case ChannelType.Gain:
                case ChannelType.MeasurementFlag:
                case ChannelType.pHOrp:
                case ChannelType.BestScale:
                case ChannelType.Bins:
                case ChannelType.ModemSignalStrength:
                case ChannelType.ModemSignalQuality:
                    // Dimensionless channels get UnitType.Empty, and GetUnitList gives them no
                    // unit choices.
                    return UnitType.Empty;
                // Channels with no case, such as AnalogInputA, AnalogInputB and
                // AnalogInputOnBoard, get UnitType.Unknown, which callers can tell apart from
                // Empty.
                default:
                    return UnitType.Unknown;
            }
        }

        /// <summary>
        /// Returns Average for every channel; the argument is never read.
        /// </summary>
        public static DataCalcTypeId GetDataCalcType(ChannelType dataParamId)
        {
            var dataCalcType = DataCalcTypeId.Average;

            return dataCalcType;
        }

        /// <summary>
        /// Full display name. The text does not always echo the enum name: Bins is shown as
        /// "Quality" and Volume as "Flow Volume".
        /// </summary>
        public static string GetName(ChannelType dataParamId)
        {
            switch (dataParamId)
            {
                case ChannelType.PowerSupply:
                    return "Power Supply";
                case ChannelType.ModemSignalStrength:
                    return "Modem Signal Strength";
                case ChannelType.Flow:
                    return "Flow";
                case ChannelType.Level:
                    return "Level";
                case ChannelType.Velocity:
                    return "Velocity";
                case ChannelType.Temperature:
                    return "Temperature";
                case ChannelType.SurfaceVelocity:
                    return "Surface Velocity";
                case ChannelType.Distance:
                    return "Distance";
                case ChannelType.MinimumDistance:
                    return "Min Distance";
                case ChannelType.MaximumDistance:
                    return "Max Distance";
                case ChannelType.DistanceReadingsCount:
                    return "Distance Reading Count";
                case ChannelType.SurchargeLevel:
                    return "Surcharge Level";
                case ChannelType.Pmr:
                    return "PMR";
                case ChannelType.Nos:
                    return "NOS";
                case ChannelType.Conductivity:
                    return "Conductivity";
                case ChannelType.SurchargeVelocity:
                    return "Surcharge Velocity";
                case ChannelType.Gain:
                    return "Gain";
                case ChannelType.MeasurementFlag:
                    return "Measurement Flag";
                case ChannelType.Rain:
                    return "Rain";
                case ChannelType.RawLevel:
                    return "Raw Level";
                case ChannelType.pHOrp:
                    return "PH_ORP";
                case ChannelType.BestScale:
                    return "Best Scale";
                case ChannelType.Bins:
                    return "Quality";
                case ChannelType.Volume:
                    return "Flow Volume";
                // Channels without a case, including ModemSignalQuality and the three analog
                // inputs, get string.Empty rather than null.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Short label with the same set of cases as GetName, so the same channels fall through to
        /// string.Empty here.
        /// </summary>
        public static string GetNameAbbreviation(ChannelType dataParamID)
        {
            switch (dataParamID)
            {
                case ChannelType.PowerSupply:
                    return "Pwr";
                case ChannelType.ModemSignalStrength:
                    return "Signal Str.";
                case ChannelType.Flow:
                    return "Flow";
                case ChannelType.Level:
                    return "Lev";
                case ChannelType.Velocity:
                    return "Vel";
                case ChannelType.Temperature:
                    return "Temp";
                case ChannelType.SurfaceVelocity:
                    return "Surf Vel";
                case ChannelType.Distance:
                    return "Dst";
                case ChannelType.MinimumDistance:
                    return "Min Dst";
                case ChannelType.MaximumDistance:
                    return "Max Dst";
                case ChannelType.DistanceReadingsCount:
                    return "Dst Rds";
                case ChannelType.SurchargeLevel:
                    return "Surc Lev";
                case ChannelType.Pmr:
                    return "PMR";
                case ChannelType.Nos:
                    return "NOS";
                case ChannelType.Conductivity:
                    return "Cond";
                case ChannelType.SurchargeVelocity:
                    return "Surch Vel";
                case ChannelType.Gain:
                    return "Gain";
                case ChannelType.MeasurementFlag:
                    return "Meas Flag";
                case ChannelType.Rain:
                    return "Rain";
                case ChannelType.RawLevel:
                    return "Raw Lvl";
                case ChannelType.pHOrp:
                    return "PH_ORP";
                case ChannelType.BestScale:
                    return "Best Scl";
                case ChannelType.Bins:
                    return "Quality";
                case ChannelType.Volume:
                    return "Flow Vol";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Lists the units a channel's value may be displayed in, returned as a new list on each
        /// call. Channels grouped under one case get lists with the same contents in the same
        /// order.
        /// </summary>
        public static IList<UnitType> GetUnitList(ChannelType dataParamID)
        {
            IList<UnitType> unitTypeList = new List<UnitType>();
            switch (dataParamID)
            {
                case ChannelType.PowerSupply:
                    unitTypeList.Add(UnitType.Volts);
                    break;
                // Flow offers nineteen rate units. The base unit GallonsPerMinute is among them,
                // second to last.
                case ChannelType.Flow:
                    unitTypeList.Add(UnitType.CubicFeetPerMinute);
                    unitTypeList.Add(UnitType.CubicFeetPerSecond);
                    unitTypeList.Add(UnitType.CubicFeetPerDay);
                    unitTypeList.Add(UnitType.CubicFeetPerHour);
                    unitTypeList.Add(UnitType.ImperialGallonsPerDay);
                    unitTypeList.Add(UnitType.ImperialGallonsPerMinute);
                    unitTypeList.Add(UnitType.LitersPerDay);
                    unitTypeList.Add(UnitType.LitersPerSecond);
                    unitTypeList.Add(UnitType.LitersPerMinute);
                    unitTypeList.Add(UnitType.LitersPerHour);
                    unitTypeList.Add(UnitType.MillionGallonsPerDay);
                    unitTypeList.Add(UnitType.CubedMetersPerDay);
                    unitTypeList.Add(UnitType.CubedMetersPerHour);
                    unitTypeList.Add(UnitType.CubedMetersPerSecond);
                    unitTypeList.Add(UnitType.CubedMetersPerMinute);
                    unitTypeList.Add(UnitType.GallonsPerSecond);
                    unitTypeList.Add(UnitType.GallonsPerDay);
                    unitTypeList.Add(UnitType.GallonsPerMinute);
                    unitTypeList.Add(UnitType.GallonsPerHour);
                    break;
                // The level and distance channels share five length units, Inches (their base
                // unit) included.
                case ChannelType.Level:
                case ChannelType.Distance:
                case ChannelType.MinimumDistance:
                case ChannelType.MaximumDistance:
                case ChannelType.SurchargeLevel:
                case ChannelType.RawLevel:
                    unitTypeList.Add(UnitType.Centimeters);
                    unitTypeList.Add(UnitType.Feet);
                    unitTypeList.Add(UnitType.Inches);
                    unitTypeList.Add(UnitType.Meters);
                    unitTypeList.Add(UnitType.Millimeters);
                    break;
                // Rain gets a shorter length list than the Level group, with no Feet or
                // Millimeters.
                case ChannelType.Rain:
                    unitTypeList.Add(UnitType.Centimeters);
                    unitTypeList.Add(UnitType.Inches);
                    unitTypeList.Add(UnitType.Meters);
                    break;
                case ChannelType.Velocity:
                case ChannelType.SurfaceVelocity:
                case ChannelType.SurchargeVelocity:
                    unitTypeList.Add(UnitType.FeetPerSecond);
                    unitTypeList.Add(UnitType.MetersPerSecond);
                    break;
                case ChannelType.Temperature:
                    unitTypeList.Add(UnitType.Celsius);
                    unitTypeList.Add(UnitType.Fahrenheit);
                    break;
                case ChannelType.DistanceReadingsCount:
                    unitTypeList.Add(UnitType.Counts);
                    break;
                case ChannelType.Volume:
                    unitTypeList.Add(UnitType.LitersVolume);
                    unitTypeList.Add(UnitType.CubicMeters);
                    unitTypeList.Add(UnitType.Gallons);
                    unitTypeList.Add(UnitType.MillionGallons);
                    unitTypeList.Add(UnitType.CubicFeet);
                    break;
                // These channels, and any value with no case at all, return the list still empty,
                // never null.
                case ChannelType.Pmr:
                case ChannelType.Nos:
                case ChannelType.Conductivity:
                case ChannelType.Gain:
                case ChannelType.MeasurementFlag:
                case ChannelType.pHOrp:
                case ChannelType.BestScale:
                case ChannelType.Bins:
                case ChannelType.AnalogInputA:
                case ChannelType.AnalogInputB:
                case ChannelType.AnalogInputOnBoard:
                case ChannelType.ModemSignalStrength:
                case ChannelType.ModemSignalQuality:
                    break;
            }

            return unitTypeList;
        }

        #endregion
    }
}
