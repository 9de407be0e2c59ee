/*
 * Maps 16-bit unit-of-measure IDs to display names and short abbreviations, covering volume,
 * length, area, flow, water-quality, temperature, velocity, gas and electrical units. The eUnitID
 * enum fixes each ID. GetUnitIDList enumerates those IDs, while GetUnitName and GetUnitAbbr are
 * two independent switches over the same IDs. Nothing is cached or shared between calls, so the
 * methods may be called in any order. An ID with no case, including Unknown, yields an empty
 * string from both lookups rather than an exception.
 */
using System;
using System.Collections.Generic;

namespace Modbus.Sigma
{
    public static class TUnitsOfMeasure
    {
        /// <summary>
        /// Every member has an explicit number, so reordering members leaves the IDs unchanged, but
        /// renumbering one changes which unit an already stored ID refers to. Adding a unit needs a
        /// new member plus a case in both GetUnitName and GetUnitAbbr; without those cases both
        /// return an empty string for it.
        /// </summary>
        public enum eUnitID
        {
            /// <summary>
            /// Zero has no case in either lookup, so it resolves to an empty name and abbreviation,
            /// yet GetUnitIDList still returns it as its first entry.
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// Volume units occupy IDs 1 through 6.
            /// </summary>
            Milliliters = 1,
            AcreFeet = 2,
            CubicFeet = 3,
            Gallons = 4,
            Liters = 5,
            CubicMeters = 6,
            /// <summary>
            /// Lengths take IDs 7 through 10; Mils, at 43, is a further length kept apart from this
            /// block.
            /// </summary>
            Inches = 7,
            Centimeters = 8,
            Feet = 9,
            Meters = 10,
            SquareCentimeters = 11,
            SquareFeet = 12,
            SquareInches = 13,
            SquareMeters = 14,
            /// <summary>
            /// Flow rates take IDs 15 through 30, grouped by base volume with time units running
            /// from second to day, with AcreFeetPerDay and MillionGallonsPerDay at the two ends of
            /// the block.
            /// </summary>
            AcreFeetPerDay = 15,
            CubicFeetPerSecond = 16,
            CubicFeetPerMinute = 17,
            CubicFeetPerHour = 18,
            CubicFeetPerDay = 19,
            CubicMetersPerSecond = 20,
            CubicMetersPerMinute = 21,
            CubicMetersPerHour = 22,
            CubicMetersPerDay = 23,
            GallonsPerSecond = 24,
            GallonsPerMinute = 25,
            GallonsPerHour = 26,
            LitersPerSecond = 27,
            LitersPerMinute = 28,
            LitersPerHour = 29,
            MillionGallonsPerDay = 30,
            /// <summary>
            /// IDs 31 to 40 hold water-quality readings such as pH, concentrations and
            /// conductivity.
            /// </summary>
            pH = 31,
            Millivolts = 32,
            PartsPerMillion = 33,
            PartsPerBillion = 34,
            MilligramsPerLiter = 35,
            PercentSaturation = 36,
            Millisiemens = 37,
            Microsiemens = 38,
            GramsPerKilogram = 39,
            PercentDegreeCelsius = 40,
            Celsius = 41,
            Fahrenheit = 42,
            Mils = 43,
            Volts = 44,
            FeetPerSecond = 45,
            MetersPerSecond = 46,
            /// <summary>
            /// Gas-level percentages take IDs 47 to 49.
            /// </summary>
            PercentO2 = 47,
            PercentH2S = 48,
            PercentLEL = 49,
            /// <summary>
            /// DCVoltage is a separate ID from Volts (44), with its own name "Voltage DC" and
            /// abbreviation "vdc".
            /// </summary>
            DCVoltage = 50,
            /// <summary>
            /// Milliamps is the highest ID, so GetUnitIDList returns 52 entries, 0 through 51.
            /// </summary>
            Milliamps = 51,
        }

        /// <summary>
        /// Builds a fresh list holding every eUnitID value as a short. Enum.GetValues sorts values
        /// by unsigned magnitude, so with these non-negative IDs the list runs 0, 1, ..., 51. It
        /// starts with Unknown, whose name and abbreviation are empty.
        /// </summary>
        public static IList<short> GetUnitIDList()
        {
            IList<Int16> list = new List<short>();
            // Each boxed enum value unboxes to int, its underlying type, before narrowing to
            // short; every current ID fits in a short.
            foreach (int unitID in Enum.GetValues(typeof(eUnitID)))
            {
                list.Add((short)unitID);
            }
            return list; 
        }

        /// <summary>
        /// Returns the spelled-out name for a unit ID. For example, 25 gives "Gallons/Minute" and
        /// 16 gives "Cubic Feet/Second". The short argument is compared against each enum member
        /// cast to short.
        /// </summary>
        public static string GetUnitName(Int16 unitID)
        {
            switch(unitID)
            {
                case (short)eUnitID.Milliliters:    return "Milliliters"; 
                case (short)eUnitID.AcreFeet:   return "Acre Feet"; 
                case (short)eUnitID.CubicFeet:  return "Cubic Feet";  
                case (short)eUnitID.Gallons:   return "Gallons";  
                case (short)eUnitID.Liters:    return "Liters";
                case (short)eUnitID.CubicMeters:    return "Cubic Meters";
                case (short)eUnitID.Inches:    return "Inches";
                case (short)eUnitID.Centimeters:    return "Centimeters";
                case (short)eUnitID.Feet:    return "Feet";
                case (short)eUnitID.Meters:    return "Meters";
                case (short)eUnitID.SquareCentimeters:    return "Square Centimeters";
                case (short)eUnitID.SquareFeet:    return "Square Feet";
                case (short)eUnitID.SquareInches:    return "Square Inches";
                case (short)eUnitID.SquareMeters:    return "Square Meters";
                case (short)eUnitID.AcreFeetPerDay:    return "Acre Feet/Day";
                case (short)eUnitID.CubicFeetPerSecond:    return "Cubic Feet/Second";
                case (short)eUnitID.CubicFeetPerMinute:    return "Cubic Feet/Minute";
                case (short)eUnitID.CubicFeetPerHour:    return "Cubic Feet/Hour";
                case (short)eUnitID.CubicFeetPerDay:    return "Cubic Feet/Day";
                case (short)eUnitID.CubicMetersPerSecond:    return "Cubic Meters/Second";
                case (short)eUnitID.CubicMetersPerMinute:    return "Cubic Meters/Minute";
                case (short)eUnitID.CubicMetersPerHour:    return "Cubic Meters/Hour";
                case (short)eUnitID.CubicMetersPerDay:    return "Cubic Meters/Day";
                case (short)eUnitID.GallonsPerSecond:    return "Gallons/Second";
                case (short)eUnitID.GallonsPerMinute:    return "Gallons/Minute";
                case (short)eUnitID.GallonsPerHour:    return "Gallons/Hour";
                case (short)eUnitID.LitersPerSecond:    return "Liters/Second";
                case (short)eUnitID.LitersPerMinute:    return "Liters/Minute";
                case (short)eUnitID.LitersPerHour:    return "Liters/Hour";
                case (short)eUnitID.MillionGallonsPerDay:    return "Million Gallons/Day";
                case (short)eUnitID.pH:    return "pH";
                case (short)eUnitID.Millivolts:    return "Millivolts";
                case (short)eUnitID.PartsPerMillion:    return "Parts/Million";
                case (short)eUnitID.PartsPerBillion:    return "Parts/Billion";
                case (short)eUnitID.MilligramsPerLiter:    return "Milligrams/Liter";
                // Percent units show "%" in the name, while the abbreviation for PercentSaturation
                // (36) is "sat" without it.
                case (short)eUnitID.PercentSaturation:    return "% Saturation";
                case (short)eUnitID.Millisiemens:    return "Millisiemens";
                case (short)eUnitID.Microsiemens:    return "Microsiemens";
                case (short)eUnitID.GramsPerKilogram:    return "Grams/Kilogram";
                case (short)eUnitID.PercentDegreeCelsius:    return "% Degrees Celsius";
                case (short)eUnitID.Celsius:    return "Celsius";
                case (short)eUnitID.Fahrenheit:    return "Fahrenheit";
                case (short)eUnitID.Mils:    return "Mils (1000th of Inch)";
                case (short)eUnitID.Volts:    return "Volts";
                case (short)eUnitID.FeetPerSecond:    return "Feet/Second";
                case (short)eUnitID.MetersPerSecond:    return "Meters/Second";
                case (short)eUnitID.PercentO2:    return "% O2";
                case (short)eUnitID.PercentH2S:    return "% H2S";
                case (short)eUnitID.PercentLEL:    return "% LEL";
                case (short)eUnitID.DCVoltage:    return "Voltage DC";
                case (short)eUnitID.Milliamps:    return "Milliamps";
                // Zero (Unknown), negative IDs and anything above 51 all land here, giving an
                // empty string instead of an exception.
                default:    return string.Empty;
            }
        }

        /// <summary>
        /// Returns the short symbol for a unit ID from a switch parallel to GetUnitName. For
        /// example, 25 gives "gpm" and 35 gives "mg/L". The two switches share no table, so each
        /// must be kept in step with the enum by hand.
        /// </summary>
        public static string GetUnitAbbr(Int16 unitID)
        {
            
            switch (unitID)
            {
                case (short)eUnitID.Milliliters:    return "ml"; 
                case (short)eUnitID.AcreFeet:   return "af"; 
                case (short)eUnitID.CubicFeet:  return "cf";  
                case (short)eUnitID.Gallons:   return "gal";  
                case (short)eUnitID.Liters:    return "ltr"; 
                // Squared and cubed units append the digit to the base symbol, as "m3" here and
                // "cm2" or "ft2" below.
                case (short)eUnitID.CubicMeters:    return "m3" ;
                case (short)eUnitID.Inches:    return "in" ;
                case (short)eUnitID.Centimeters:    return "cm" ;
                case (short)eUnitID.Feet:    return "ft" ;
                case (short)eUnitID.Meters:    return "m" ;
                case (short)eUnitID.SquareCentimeters:    return "cm2" ;
                case (short)eUnitID.SquareFeet:    return "ft2" ;
                case (short)eUnitID.SquareInches:    return "in2" ;
                case (short)eUnitID.SquareMeters:    return "m2" ;
                case (short)eUnitID.AcreFeetPerDay:    return "afd" ;
                case (short)eUnitID.CubicFeetPerSecond:    return "cfs" ;
                case (short)eUnitID.CubicFeetPerMinute:    return "cfm" ;
                case (short)eUnitID.CubicFeetPerHour:    return "cfh" ;
                case (short)eUnitID.CubicFeetPerDay:    return "cfd" ;
                // Cubic-meter flows use a "cm" prefix, so "cms" means cubic meters per second, not
                // centimeters.
                case (short)eUnitID.CubicMetersPerSecond:    return "cms" ;
                case (short)eUnitID.CubicMetersPerMinute:    return "cmm" ;
                case (short)eUnitID.CubicMetersPerHour:    return "cmh" ;
                case (short)eUnitID.CubicMetersPerDay:    return "cmd" ;
                case (short)eUnitID.GallonsPerSecond:    return "gps" ;
                case (short)eUnitID.GallonsPerMinute:    return "gpm" ;
                case (short)eUnitID.GallonsPerHour:    return "gph" ;
                case (short)eUnitID.LitersPerSecond:    return "lps" ;
                case (short)eUnitID.LitersPerMinute:    return "lpm" ;
                case (short)eUnitID.LitersPerHour:    return "lph" ;
                case (short)eUnitID.MillionGallonsPerDay:    return "mgd" ;
                case (short)eUnitID.pH:    return "pH" ;
                case (short)eUnitID.Millivolts:    return "mV" ;
                case (short)eUnitID.PartsPerMillion:    return "ppm" ;
                case (short)eUnitID.PartsPerBillion:    return "ppb" ;
                case (short)eUnitID.MilligramsPerLiter:    return "mg/L" ;
                case (short)eUnitID.PercentSaturation:    return "sat" ;
                case (short)eUnitID.Millisiemens:    return "mS" ;
                case (short)eUnitID.Microsiemens:    return "uS" ;
                case (short)eUnitID.GramsPerKilogram:    return "g/kg" ;
                // PercentDegreeCelsius (40) abbreviates to "%C", distinct from Celsius (41), which
                // is "C".
                case (short)eUnitID.PercentDegreeCelsius:    return "%C" ;
                case (short)eUnitID.Celsius:    return "C" ;
                case (short)eUnitID.Fahrenheit:    return "F" ;
                case (short)eUnitID.Mils:    return "mils" ;
                case (short)eUnitID.Volts:    return "V" ;
                case (short)eUnitID.FeetPerSecond:    return "fps" ;
                case (short)eUnitID.MetersPerSecond:    return "mps" ;
                case (short)eUnitID.PercentO2:    return "%O2" ;
                case (short)eUnitID.PercentH2S:    return "%H2S" ;
                case (short)eUnitID.PercentLEL:    return "%LEL" ;
                case (short)eUnitID.DCVoltage:    return "vdc" ;
                case (short)eUnitID.Milliamps:    return "mA" ;

            // As in GetUnitName, unlisted IDs, including 0, give an empty string.
            default:
                return string.Empty;
            }
        }
    }
}
