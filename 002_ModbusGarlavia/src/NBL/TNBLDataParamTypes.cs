/*
 * Describes each data parameter a device can report: its display name, short label, base unit,
 * calculation type and the units it may be shown in. GetDefinition builds one
 * TNBLDataParamTypeDefinition from these per-field lookups, pulling a full unit record from
 * TNBLUnits for each entry of GetUnitList. GetIDList lets callers walk every parameter id.
 * ToString renders a definition with its unit records indented beneath it. Flow volume units have
 * no parameter id of their own and are exposed through a separate pair of properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Garlavia.Melmedor.PrimaryDevice;

namespace Modbus.Garlavia.NBL
{
    public static class TNBLDataParamTypes
    {
        /// <summary>
        /// Values run contiguously from 0 to 30, so GetIDList yields 31 ids in that order. The
        /// switch lookups below key on these names, so a new value needs a case in each of them or
        /// it falls to their defaults.
        /// </summary>
        public enum eDataParamID
        {
            PowerSupply = 0,
            ModemSignalStrength = 1,
            ModemSignalQuality = 2,
            Flow = 3,
            Level = 4,
            Velocity = 5,
            Temperature = 6,
            SurfaceVelocity = 7,
            Distance = 8,
            MinDistance = 9,
            MaxDistance = 10,
            DistanceReadingCount = 11,
            SurchargeLevel = 12,
            PMR = 13,
            NOS = 14,
            Conductivity = 15,
            SurchargeVelocity = 16,
            Gain = 17,
            MeasurementFlag = 18,
            Rain = 19,
            RawLevel = 20,

            //8.0+ Fields:
            PH_ORP = 21,

            InputChanA = 22,
            InputChanB = 23,
            InputChanC = 24,
            InputChanD = 25,
            InputChanE = 26,
            InputChanF = 27,
            InputChanG = 28,

            BestScale = 29,
            Quality = 30,
        }

        /// <summary>
        /// Value-type snapshot filled by GetDefinition. Copying it copies the UnitDefinitions
        /// reference, so the copies share one list. A default-constructed instance has a null
        /// UnitDefinitions, which ToString tolerates.
        /// </summary>
        public struct TNBLDataParamTypeDefinition
        {
            public eDataParamID DataParamID;
            public string Name;
            public string NameAbbreviation;
            public TNBLUnits.eNBLUnitID BaseUnit;
            public TDataCalcTypes.eDataCalcTypeID DataCalcType;
            public IList<TNBLUnits.TNBLUnitDefinition> UnitDefinitions;

            public override string ToString()
            {
                // Separator for the Split(string[], StringSplitOptions) overload, used to break
                // each nested unit record's text into lines.
                string[] newLine = { "\r\n" };
                StringBuilder builder = new StringBuilder();

                builder.AppendFormat("DataParamID: {0}", DataParamID);
                builder.AppendFormat("\r\nName: '{0}'", Name);
                builder.AppendFormat("\r\nNameAbbreviation: '{0}'", NameAbbreviation);
                builder.AppendFormat("\r\nBaseUnit: {0}", BaseUnit);
                builder.AppendFormat("\r\nDataCalcType: {0}", DataCalcType);

                // Each unit record's text is split into lines, and every line is prefixed with a
                // newline and a tab; a newline then closes the record. For example, a record whose
                // text is the two lines A and B is written as newline-tab-A, newline-tab-B,
                // newline. When the list is null, only this header is written.
                builder.Append("\r\nUnitDefinitions:");
                if (UnitDefinitions != null)
                {
                    foreach (var item in UnitDefinitions)
                    {
                        string[] temp = item.ToString().Split(newLine, StringSplitOptions.None);
                        for (int i = 0; i < temp.Length; i++)
                        {
                            builder.Append("\r\n\t");
                            builder.Append(temp[i]);
                        }
                        builder.Append("\r\n");
                    }
                }

                return builder.ToString();
            }
        }

        /// <summary>
        /// Enum.GetValues returns the members sorted by value, and each boxed member is unboxed to
        /// int. A new list is built on each call, so a caller's changes never reach other callers.
        /// </summary>
        public static IList<int> GetIDList()
        {
            IList<int> list = new List<int>();

            foreach (int item in Enum.GetValues(typeof(eDataParamID)))
            {
                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// Every field is filled through the lookup methods below. An id without a case there gets
        /// an empty name, and its UnitDefinitions is an empty list rather than null. Unit records
        /// come from TNBLUnits.GetDefinition, one per entry of GetUnitList and in the same order.
        /// For example, Temperature yields two records, Celsius then Fahrenheit, and Level yields
        /// five.
        /// </summary>
        public static TNBLDataParamTypeDefinition GetDefinition(eDataParamID dataParamID)
        {
            TNBLDataParamTypeDefinition definition = new TNBLDataParamTypeDefinition();
            definition.DataParamID = dataParamID;
            definition.Name = GetName(dataParamID);
            definition.NameAbbreviation = GetNameAbbreviation(dataParamID);
            definition.BaseUnit = GetBaseUnit(dataParamID);
            definition.DataCalcType = GetDataCalcType(dataParamID);

            definition.UnitDefinitions = new List<TNBLUnits.TNBLUnitDefinition>();
            foreach (TNBLUnits.eNBLUnitID item in GetUnitList(dataParamID))
            {
                definition.UnitDefinitions.Add(TNBLUnits.GetDefinition(item));
            }

            return definition;
        }

        /// <summary>
        /// Every enum member has a case, so Unknown is returned only for an integer cast to
        /// eDataParamID outside 0 to 30. For each id whose base unit is a real unit, that unit also
        /// appears in GetUnitList's result. For example, Flow's GallonsPerMinute is the second of
        /// its nineteen entries, and Level's Inches is the first of five.
        /// </summary>
        public static TNBLUnits.eNBLUnitID GetBaseUnit(eDataParamID dataParamID)
        {
            switch (dataParamID)
            {
                case eDataParamID.ModemSignalStrength: return TNBLUnits.eNBLUnitID.Empty;
                case eDataParamID.ModemSignalQuality: return TNBLUnits.eNBLUnitID.Empty;

                case eDataParamID.PowerSupply: return TNBLUnits.eNBLUnitID.Volts;

                case eDataParamID.Flow: return TNBLUnits.eNBLUnitID.GallonsPerMinute;

                case eDataParamID.Level: return TNBLUnits.eNBLUnitID.Inches;
                case eDataParamID.Distance: return TNBLUnits.eNBLUnitID.Inches;
                case eDataParamID.MinDistance: return TNBLUnits.eNBLUnitID.Inches;
                case eDataParamID.MaxDistance: return TNBLUnits.eNBLUnitID.Inches;
                case eDataParamID.SurchargeLevel: return TNBLUnits.eNBLUnitID.Inches;
                case eDataParamID.Rain: return TNBLUnits.eNBLUnitID.Inches;
                case eDataParamID.RawLevel: return TNBLUnits.eNBLUnitID.Inches;

                case eDataParamID.Velocity: return TNBLUnits.eNBLUnitID.FeetPerSecond;
                case eDataParamID.SurfaceVelocity: return TNBLUnits.eNBLUnitID.FeetPerSecond;
                case eDataParamID.SurchargeVelocity: return TNBLUnits.eNBLUnitID.FeetPerSecond;

                case eDataParamID.Temperature: return TNBLUnits.eNBLUnitID.Celsius;

                case eDataParamID.DistanceReadingCount: return TNBLUnits.eNBLUnitID.Counts;

                case eDataParamID.PMR: return TNBLUnits.eNBLUnitID.Empty;
                case eDataParamID.NOS: return TNBLUnits.eNBLUnitID.Empty;
                case eDataParamID.Conductivity: return TNBLUnits.eNBLUnitID.Empty;
                case eDataParamID.Gain: return TNBLUnits.eNBLUnitID.Empty;
                case eDataParamID.MeasurementFlag: return TNBLUnits.eNBLUnitID.Empty;

                //8.0+ Fields:
                case eDataParamID.PH_ORP: return TNBLUnits.eNBLUnitID.Empty;

                case eDataParamID.InputChanA: return TNBLUnits.eNBLUnitID.Empty;
                case eDataParamID.InputChanB: return TNBLUnits.eNBLUnitID.Empty;
                case eDataParamID.InputChanC: return TNBLUnits.eNBLUnitID.Empty;
                case eDataParamID.InputChanD: return TNBLUnits.eNBLUnitID.Empty;
                case eDataParamID.InputChanE: return TNBLUnits.eNBLUnitID.Empty;
                case eDataParamID.InputChanF: return TNBLUnits.eNBLUnitID.Empty;
                case eDataParamID.InputChanG: return TNBLUnits.eNBLUnitID.Empty;

                case eDataParamID.BestScale: return TNBLUnits.eNBLUnitID.Empty;
                case eDataParamID.Quality: return TNBLUnits.eNBLUnitID.Empty;

                default: return TNBLUnits.eNBLUnitID.Unknown;
            }
        }

        /// <summary>
        /// The argument is not consulted, so every parameter, including out-of-range values,
        /// reports Average.
        /// </summary>
        public static TDataCalcTypes.eDataCalcTypeID GetDataCalcType(eDataParamID dataParamID)
        {
            return TDataCalcTypes.eDataCalcTypeID.Average;
        }

        /// <summary>
        /// ModemSignalQuality has no case here. Like any out-of-range value, it falls to the
        /// default and gets an empty string.
        /// </summary>
        public static string GetName(eDataParamID dataParamID)
        {
            switch (dataParamID)
            {
                case eDataParamID.PowerSupply: return "Power Supply";
                case eDataParamID.ModemSignalStrength: return "Modem Signal Strength";
                case eDataParamID.Flow: return "Flow";
                case eDataParamID.Level: return "Level";
                case eDataParamID.Velocity: return "Velocity";
                case eDataParamID.Temperature: return "Temperature";
                case eDataParamID.SurfaceVelocity: return "Surface Velocity";
                case eDataParamID.Distance: return "Distance";
                case eDataParamID.MinDistance: return "Min Distance";
                case eDataParamID.MaxDistance: return "Max Distance";
                case eDataParamID.DistanceReadingCount: return "Distance Reading Count";
                case eDataParamID.SurchargeLevel: return "Surcharge Level";
                case eDataParamID.PMR: return "PMR";
                case eDataParamID.NOS: return "NOS";
                case eDataParamID.Conductivity: return "Conductivity";
                case eDataParamID.SurchargeVelocity: return "Surcharge Velocity";
                case eDataParamID.Gain: return "Gain";
                case eDataParamID.MeasurementFlag: return "Measurement Flag";
                case eDataParamID.Rain: return "Rain";
                case eDataParamID.RawLevel: return "Raw Level";

                //8.0+ Fields:
                case eDataParamID.PH_ORP: return "PH_ORP";

                case eDataParamID.InputChanA: return "InputChanA";
                case eDataParamID.InputChanB: return "InputChanB";
                case eDataParamID.InputChanC: return "InputChanC";
                case eDataParamID.InputChanD: return "InputChanD";
                case eDataParamID.InputChanE: return "InputChanE";
                case eDataParamID.InputChanF: return "InputChanF";
                case eDataParamID.InputChanG: return "InputChanG";

                case eDataParamID.BestScale: return "Best Scale";
                case eDataParamID.Quality: return "Quality";

                default: return string.Empty;
            }
        }

        /// <summary>
        /// Short labels parallel to GetName. Most members are shortened, while PMR, NOS, Flow,
        /// Rain, Gain, PH_ORP and Quality keep their full text. ModemSignalQuality and any
        /// out-of-range value again yield string.Empty.
        /// </summary>
        public static string GetNameAbbreviation(eDataParamID dataParamID)
        {
            switch (dataParamID)
            {
                case eDataParamID.PowerSupply: return "Pwr";
                case eDataParamID.ModemSignalStrength: return "Signal Str.";
                case eDataParamID.Flow: return "Flow";
                case eDataParamID.Level: return "Lev";
                case eDataParamID.Velocity: return "Vel";
                case eDataParamID.Temperature: return "Temp";
                case eDataParamID.SurfaceVelocity: return "Surf Vel";
                case eDataParamID.Distance: return "Dst";
                case eDataParamID.MinDistance: return "Min Dst";
                case eDataParamID.MaxDistance: return "Max Dst";
                case eDataParamID.DistanceReadingCount: return "Dst Rds";
                case eDataParamID.SurchargeLevel: return "Surc Lev";
                case eDataParamID.PMR: return "PMR";
                case eDataParamID.NOS: return "NOS";
                case eDataParamID.Conductivity: return "Cond";
                case eDataParamID.SurchargeVelocity: return "Surch Vel";
                case eDataParamID.Gain: return "Gain";
                case eDataParamID.MeasurementFlag: return "Meas Flag";
                case eDataParamID.Rain: return "Rain";
                case eDataParamID.RawLevel: return "Raw Lvl";

                //8.0+ Fields:
                case eDataParamID.PH_ORP: return "PH_ORP";

                case eDataParamID.InputChanA: return "InputA";
                case eDataParamID.InputChanB: return "InputB";
                case eDataParamID.InputChanC: return "InputC";
                case eDataParamID.InputChanD: return "InputD";
                case eDataParamID.InputChanE: return "InputE";
                case eDataParamID.InputChanF: return "InputF";
                case eDataParamID.InputChanG: return "InputG";

                case eDataParamID.BestScale: return "Best Scl";
                case eDataParamID.Quality: return "Quality";

                default: return string.Empty;
            }
        }

        /// <summary>
        /// Returns a fresh list whose order is the order the units are added; GetDefinition and its
        /// ToString keep that order. Ids with no case here, such as the modem readings, PMR, NOS,
        /// Conductivity, Gain and MeasurementFlag, give an empty list, as do the cases further down
        /// that only break.
        /// </summary>
        public static IList<TNBLUnits.eNBLUnitID> GetUnitList(eDataParamID dataParamID)
        {
            IList<TNBLUnits.eNBLUnitID> list = new List<TNBLUnits.eNBLUnitID>();

            switch (dataParamID)
            {
                case eDataParamID.PowerSupply:
                    list.Add(TNBLUnits.eNBLUnitID.Volts);
                    break;

                // Nineteen flow-rate units, grouped by volume: gallons, then cubic feet and acre
                // feet, then liters, then cubic meters.
                case eDataParamID.Flow:
                    list.Add(TNBLUnits.eNBLUnitID.GallonsPerSecond);
                    list.Add(TNBLUnits.eNBLUnitID.GallonsPerMinute);
                    list.Add(TNBLUnits.eNBLUnitID.GallonsPerHour);
                    list.Add(TNBLUnits.eNBLUnitID.GallonsPerDay);
                    list.Add(TNBLUnits.eNBLUnitID.MillionGallonsPerDay);

                    list.Add(TNBLUnits.eNBLUnitID.CubicFeetPerSecond);
                    list.Add(TNBLUnits.eNBLUnitID.CubicFeetPerMinute);
                    list.Add(TNBLUnits.eNBLUnitID.CubicFeetPerHour);
                    list.Add(TNBLUnits.eNBLUnitID.CubicFeetPerDay);
                    list.Add(TNBLUnits.eNBLUnitID.AcreFeetPerHour);
                    list.Add(TNBLUnits.eNBLUnitID.AcreFeetPerDay);

                    list.Add(TNBLUnits.eNBLUnitID.LitersPerSecond);
                    list.Add(TNBLUnits.eNBLUnitID.LitersPerMinute);
                    list.Add(TNBLUnits.eNBLUnitID.LitersPerHour);
                    list.Add(TNBLUnits.eNBLUnitID.LitersPerDay);

                    list.Add(TNBLUnits.eNBLUnitID.CubicMetersPerSecond);
                    list.Add(TNBLUnits.eNBLUnitID.CubicMetersPerMinute);
                    list.Add(TNBLUnits.eNBLUnitID.CubicMetersPerHour);
                    list.Add(TNBLUnits.eNBLUnitID.CubicMetersPerDay);
                    break;

                case eDataParamID.Level:
                case eDataParamID.Distance:
                case eDataParamID.MinDistance:
                case eDataParamID.MaxDistance:
                case eDataParamID.SurchargeLevel:
                case eDataParamID.RawLevel:
                    list.Add(TNBLUnits.eNBLUnitID.Inches);
                    list.Add(TNBLUnits.eNBLUnitID.Feet);
                    list.Add(TNBLUnits.eNBLUnitID.Millimeters);
                    list.Add(TNBLUnits.eNBLUnitID.Centimeters);
                    list.Add(TNBLUnits.eNBLUnitID.Meters);
                    break;

                // Rain offers three length units, while the level and distance group above offers
                // five; Feet and Meters are not included here.
                case eDataParamID.Rain:
                    list.Add(TNBLUnits.eNBLUnitID.Inches);
                    list.Add(TNBLUnits.eNBLUnitID.Millimeters);
                    list.Add(TNBLUnits.eNBLUnitID.Centimeters);
                    break;

                case eDataParamID.Velocity:
                case eDataParamID.SurfaceVelocity:
                case eDataParamID.SurchargeVelocity:
                    list.Add(TNBLUnits.eNBLUnitID.FeetPerSecond);
                    list.Add(TNBLUnits.eNBLUnitID.MetersPerSecond);
                    break;

                case eDataParamID.Temperature:
                    list.Add(TNBLUnits.eNBLUnitID.Celsius);
                    list.Add(TNBLUnits.eNBLUnitID.Fahrenheit);
                    break;

                case eDataParamID.DistanceReadingCount:
                    list.Add(TNBLUnits.eNBLUnitID.Counts);
                    break;

                // These cases add nothing, so the result matches that of an id with no case at
                // all: an empty list.
                case eDataParamID.PH_ORP:
                    break;

                case eDataParamID.InputChanA:
                    break;
                case eDataParamID.InputChanB:
                    break;
                case eDataParamID.InputChanC:
                    break;
                case eDataParamID.InputChanD:
                    break;
                case eDataParamID.InputChanE:
                    break;
                case eDataParamID.InputChanF:
                    break;
                case eDataParamID.InputChanG:
                    break;

                case eDataParamID.BestScale:
                    break;
                case eDataParamID.Quality:
                    break;
            }

            return list;
        }


        #region Flow Volume Stuff
        /// <summary>
        /// Totals of flowed volume have no eDataParamID, so their base unit and unit choices are
        /// exposed here. Gallons is both the base unit and the first entry of FlowVolumeUnitList.
        /// </summary>
        public static TNBLUnits.eNBLUnitID FlowVolumeBaseUnit
        {
            get
            {
                return TNBLUnits.eNBLUnitID.Gallons;
            }
        }

        /// <summary>
        /// Each get builds a new five-entry list, so a change made by one caller is not seen by the
        /// next.
        /// </summary>
        public static IList<TNBLUnits.eNBLUnitID> FlowVolumeUnitList
        {
            get
            {
                IList<TNBLUnits.eNBLUnitID> list = new List<TNBLUnits.eNBLUnitID>();

                list.Add(TNBLUnits.eNBLUnitID.Gallons);
                list.Add(TNBLUnits.eNBLUnitID.Liters);
                list.Add(TNBLUnits.eNBLUnitID.AcreFeet);
                list.Add(TNBLUnits.eNBLUnitID.CubicFeet);
                list.Add(TNBLUnits.eNBLUnitID.CubicMeters);

                return list;
            }
        }
        #endregion
    }
}
