/*
 * Provides display metadata for the NBL unit identifiers declared in the nested eNBLUnitID enum: a
 * full name, a short abbreviation and a suggested count of decimal places. GetName,
 * GetNameAbbreviation and GetDecimalPlaces are independent lookups that each switch on the enum
 * value and keep no state. GetDefinition calls all three and packs the results into a
 * TNBLUnitDefinition value. GetIDList lists the declared enum values as plain integers, for
 * example to fill a picker, and callers cast them back before using the lookups. IDs without a
 * case, such as Empty or an integer with no declared member, get empty strings and two decimal
 * places, with no exception.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Modbus.Garlavia.NBL
{
    /// <summary>
    /// Helpers for interacting with the NBL Units
    /// </summary>
    public static class TNBLUnits
    {
        /// <summary>
        /// Obtains all the eNBLUnitID values
        /// </summary>
        public static IList<int> GetIDList()
        {
            // A new list is built on every call, so a caller may sort or edit the returned list
            // without affecting other callers or later calls.
            IList<int> items = new List<int>();

            // Enum.GetValues returns one entry per declared member, ordered by underlying value: 0
            // through 78, then 80, 82 through 112, 114 through 119, 124 through 136, 143 and 144.
            // Integers with no member, such as 79, 113 or 120, are not listed. Each boxed enum
            // value unboxes to int because int is the enum's declared underlying type.
            foreach( int item in Enum.GetValues( typeof(eNBLUnitID ) ) )
            {
                // Values are stored as raw integers, not as eNBLUnitID, so the list can feed
                // numeric UI or protocol code directly.
                items.Add( item );
            }

            // The list includes Empty (114), which has no name or abbreviation, so a display built
            // from this list shows empty text for that entry unless the caller filters it out.
            return items;
        }

        /// <summary>
        /// Returns the number of decimal places most commonly used with the unit
        /// </summary>
        public static byte GetDecimalPlaces( eNBLUnitID unitID )
        {
            // Only five members get a value other than two. Every lookup goes through this switch,
            // so changing a case changes the precision reported by GetDefinition for that unit as
            // well.
            switch( unitID )
            {
                // Millimeters and Counts share the zero-decimal branch by fall-through. For Counts
                // this matches whole-number converter counts, and GetDefinition(Counts) yields
                // DecimalPlaces 0.
                case eNBLUnitID.Millimeters :
                case eNBLUnitID.Counts :
                    return 0;

                // Centimeters and Radians share one decimal place. Millimeters above gets zero, so
                // a length shown in centimetres keeps the same resolution as a length shown in
                // millimetres.
                case eNBLUnitID.Centimeters :
                case eNBLUnitID.Radians :
                    return 1;

                // Million Gallons/Day gets four decimals, the most of any unit here. For example,
                // a reading of 0.0125 shows as 0.0125, while the default two places would show
                // 0.01.
                case eNBLUnitID.MillionGallonsPerDay :
                    return 4;
                    
                // Reached for every other member, including Unknown and Empty, and for any integer
                // cast to eNBLUnitID that has no declared member, such as 79. All of these report
                // two decimal places.
                default :
                    return 2;
            }
        }

        /// <summary>
        /// Obtains a TNBLUnitDescriptor instance for the specified NBL unit type.
        /// </summary>
        /// <param name="unitID">The NBL unit to get the descriptor for</param>
        /// <returns>The descriptor for the specified unit type</returns>
        public static TNBLUnitDefinition GetDefinition( eNBLUnitID unitID )
        {
            // The three lookups do not depend on one another, so the order of the initializer does
            // not matter. For example, GetDefinition(MillionGallonsPerDay) gives Name "Million
            // Gallons/Day", NameAbbreviation "mgd" and DecimalPlaces 4. An undeclared ID gives two
            // empty strings and DecimalPlaces 2, and no error is raised.
            return new TNBLUnitDefinition
            {
                UnitID = unitID,
                Name = GetName( unitID ),
                NameAbbreviation = GetNameAbbreviation( unitID ),
                DecimalPlaces = GetDecimalPlaces( unitID )
            };
        }

        /// <summary>
        /// Returns the name of the NBL unit ( e.g. Milligrams/Liter )
        /// </summary>
        public static string GetName( eNBLUnitID unitID )
        {
            // Each case returns at once, so there is no fall-through and the order of cases does
            // not affect the result. A member added to eNBLUnitID needs its own case here, or it
            // drops through to the empty-string return at the end.
            switch( unitID )
            {
                // These names are longer display forms of the same units that GetNameAbbreviation
                // returns in short form. For example, "Milligrams/Liter" here pairs with "mg/L"
                // there.
                case eNBLUnitID.MilligramsPerLiter :
                    return "Milligrams/Liter";
                case eNBLUnitID.GramsPerLiter :
                    return "Grams/Liter";
                case eNBLUnitID.PartsPerMillion :
                    return "Parts/Million";
                // Turbidity and extinction names such as "Milli Extinction" and "Formazin Nephelon
                // Unit" are spelled out in full. The NTU, FNU, FTU and TE/F acronyms appear only
                // in the abbreviation table.
                case eNBLUnitID.MilliExtinction :
                    return "Milli Extinction";
                case eNBLUnitID.Extinction :
                    return "Extinction";
                case eNBLUnitID.PerMeter :
                    return "Per Meter";
                // Several distinct IDs name related turbidity scales (FNU, NTU, TE/F, FTU and
                // their milli forms). Each keeps its own string, so callers must compare IDs, not
                // names, to tell them apart.
                case eNBLUnitID.FormazinNephelonUnit :
                    return "Formazin Nephelon Unit";
                case eNBLUnitID.NephelometricTurbUnit :
                    return "Nephelometric Turb. Unit";
                case eNBLUnitID.GermanFormazinNephUnit :
                    return "German Formazin Neph Unit";
                case eNBLUnitID.EuropeanBreweryCongress :
                    return "European Brewery Congress";
                // "Percent" is the full name, and the symbol "%" is returned only by
                // GetNameAbbreviation.
                case eNBLUnitID.Percent :
                    return "Percent";
                case eNBLUnitID.Nanometers :
                    return "Nanometer";
                case eNBLUnitID.Millimeters :
                    return "Millimeters";
                case eNBLUnitID.Meters :
                    return "Meters";
                case eNBLUnitID.Milliseconds :
                    return "Milliseconds";
                case eNBLUnitID.Seconds :
                    return "Seconds";
                case eNBLUnitID.Minutes :
                    return "Minutes";
                case eNBLUnitID.Hours :
                    return "Hours";
                // Electrical units keep the SI prefix spelled out here, for example "Milliamps"
                // and "Millivolts". The abbreviation table uses the symbols "mA" and "mV".
                case eNBLUnitID.Milliamps :
                    return "Milliamps";
                case eNBLUnitID.Millivolts :
                    return "Millivolts";
                // The milli turbidity names use a hyphen ("Milli-NTU"), while MilliExtinction
                // above uses a space. Code that parses names back into IDs must match each string
                // exactly.
                case eNBLUnitID.MilliNTU :
                    return "Milli-NTU";
                case eNBLUnitID.MilliFTU :
                    return "Milli-FTU";
                case eNBLUnitID.MilliTEF :
                    return "Milli-TE/F";
                case eNBLUnitID.MilliPercent :
                    return "Milli-Percent";
                // Counts gets the same text, "Counts", from both name and abbreviation, and zero
                // decimal places from GetDecimalPlaces.
                case eNBLUnitID.Counts :
                    return "Counts";
                case eNBLUnitID.Celsius :
                    return "Celsius";
                case eNBLUnitID.Fahrenheit :
                    return "Fahrenheit";
                // pH also returns the same text, "pH", as its name and as its abbreviation.
                case eNBLUnitID.pH :
                    return "pH";
                case eNBLUnitID.MillivoltsPerPHUnit :
                    return "Millivolts/pH Unit";
                case eNBLUnitID.Microamperes :
                    return "Microamperes";
                // FlowRate has a generic name, but GetNameAbbreviation gives it "L/h", the same
                // symbol as LitersPerHour. The abbreviation alone therefore cannot identify which
                // of the two IDs was used.
                case eNBLUnitID.FlowRate :
                    return "Flow Rate";
                case eNBLUnitID.PartsPerThousand :
                    return "Parts/Thousand";
                case eNBLUnitID.SiemensPerCentimeter :
                    return "Siemens/Centimeter";
                case eNBLUnitID.OhmPerCentimeter :
                    return "Ohm/Centimeter";
                case eNBLUnitID.SiemensPerMeter :
                    return "Siemens/Meter";
                case eNBLUnitID.OhmPerMeter :
                    return "Ohm/Meter";
                // Kilo-Ohm and Mega-Ohm are whole resistances. The per-centimetre forms further
                // down, such as "Kilo-Ohm/Centimeter", are separate IDs with their own names.
                case eNBLUnitID.KiloOhm :
                    return "Kilo-Ohm";
                case eNBLUnitID.MegaOhm :
                    return "Mega-Ohm";
                case eNBLUnitID.PartsPerBillion :
                    return "Parts/Billion";
                case eNBLUnitID.MicrogramsPerLiter :
                    return "Micrograms/Liter";
                case eNBLUnitID.Saturation :
                    return "Saturation";
                case eNBLUnitID.MilliFNU :
                    return "Milli-FNU";
                case eNBLUnitID.FormazinTurbidityUnit :
                    return "Formazin Turbidity Unit";
                case eNBLUnitID.Feet :
                    return "Feet";
                case eNBLUnitID.DegreesAnglePhase :
                    return "Degrees Angle or Phase";
                case eNBLUnitID.MillimetersMercury :
                    return "Millimeters of Mercury";
                case eNBLUnitID.InchesMercury :
                    return "Inches of Mercury";
                case eNBLUnitID.Torr :
                    return "Torr";
                // pH_C is named as a rate per degree Celsius. Its abbreviation "pH/C" leaves out
                // the degree sign that Celsius itself uses.
                case eNBLUnitID.pH_C :
                    return "pH/Degree Celsius";
                case eNBLUnitID.Day :
                    return "Day";
                case eNBLUnitID.MicrosiemensPerCentimeter :
                    return "Microsiemens/Centimeter";
                case eNBLUnitID.MillisiemensPerCentimeter :
                    return "Millisiemens/Centimeter";
                case eNBLUnitID.Ohm :
                    return "Ohm";
                case eNBLUnitID.PercentDegreeCelsius :
                    return "Percent/Degree Celsius";
                // PPM_uS returns lower-case "ppm/uS" as its full name. It is one of the few
                // entries whose name matches its abbreviation exactly.
                case eNBLUnitID.PPM_uS :
                    return "ppm/uS";
                case eNBLUnitID.MilliMolePerLiter :
                    return "Milli-Mole/Liter";
                case eNBLUnitID.KiloOhmPerCentimeter :
                    return "Kilo-Ohm/Centimeter";
                case eNBLUnitID.MegaOhmPerCentimeter :
                    return "Mega-Ohm/Centimeter";
                case eNBLUnitID.MillisiemensPerMeter :
                    return "Milli-Siemens/Meter";
                case eNBLUnitID.MicrosiemensPerMeter :
                    return "Micro-Siemens/Meter";
                case eNBLUnitID.DegreeTurbidity :
                    return "Degree (Turbidity)";
                case eNBLUnitID.Bar :
                    return "Bar";
                case eNBLUnitID.KPA :
                    return "KPA";
                case eNBLUnitID.PA :
                    return "PA";
                // Pounds/Square Inch, PSIA and PSIG are three separate IDs. Only the first has a
                // spelled-out name; the other two return their acronym as the name.
                case eNBLUnitID.PoundsPerSquareInch :
                    return "Pounds/Square Inch";
                case eNBLUnitID.PSIA :
                    return "PSIA";
                case eNBLUnitID.PSIG :
                    return "PSIG";
                case eNBLUnitID.GallonsPerMinute :
                    return "Gallons/Minute";
                case eNBLUnitID.GallonsPerSecond :
                    return "Gallons/Second";
                case eNBLUnitID.GallonsPerHour :
                    return "Gallons/Hour";
                // This unit also has the special four-decimal precision from GetDecimalPlaces.
                case eNBLUnitID.MillionGallonsPerDay :
                    return "Million Gallons/Day";
                case eNBLUnitID.LitersPerSecond :
                    return "Liters/Second";
                case eNBLUnitID.LitersPerMinute :
                    return "Liters/Minute";
                case eNBLUnitID.LitersPerHour :
                    return "Liters/Hour";
                case eNBLUnitID.CubicMetersPerSecond :
                    return "Cubic Meters/Second";
                case eNBLUnitID.CubicFeetPerSecond :
                    return "Cubic Feet/Second";
                case eNBLUnitID.MetersPerSecond :
                    return "Meters/Second";
                case eNBLUnitID.FeetPerSecond :
                    return "Feet/Second";
                // Centimeters has value 78 and Inches has 80. No member exists for 79, so an
                // integer 79 cast to eNBLUnitID matches no case here.
                case eNBLUnitID.Centimeters :
                    return "Centimeters";
                case eNBLUnitID.Inches :
                    return "Inches";
                case eNBLUnitID.Volts :
                    return "Volts";
                // The name is returned with the same spelling as the enum member, "Absorbtion
                // Unit". The abbreviation table gives "AU".
                case eNBLUnitID.AbsorbtionUnit :
                    return "Absorbtion Unit";
                case eNBLUnitID.Nanoampere :
                    return "Nano-Ampere";
                case eNBLUnitID.NanoamperePerPPM :
                    return "Nano-Ampere/ppm";
                case eNBLUnitID.MicroamperePerPPM :
                    return "Micro-Ampere/ppm";
                case eNBLUnitID.NanoamperePerMG :
                    return "Nano-Ampere/mg";
                case eNBLUnitID.MicroamperePerMG :
                    return "Micro-Ampere/mg";
                case eNBLUnitID.Salinity :
                    return "Salinity";
                case eNBLUnitID.Gallons :
                    return "Gallons";
                case eNBLUnitID.Liters :
                    return "Liters";
                // PCT_1CM has a spelled-out name that describes percent transmission over a
                // one-centimetre path. Its abbreviation is the compact "%[1cm]".
                case eNBLUnitID.PCT_1CM :
                    return "% Transmission in 1cm";
                case eNBLUnitID.CubicMetersPerHour :
                    return "Cubic Meters/Hour";
                case eNBLUnitID.GallonsPerDay :
                    return "Gallons/Day";
                case eNBLUnitID.Milliliters :
                    return "Milliliters";
                case eNBLUnitID.AcreFeet :
                    return "Acre Feet";
                case eNBLUnitID.CubicFeet :
                    return "Cubic Feet";
                case eNBLUnitID.CubicMeters :
                    return "Cubic Meters";
                case eNBLUnitID.SquareCentimeters :
                    return "Square Centimeters";
                case eNBLUnitID.SquareFeet :
                    return "Square Feet";
                case eNBLUnitID.SquareInches :
                    return "Square Inches";
                case eNBLUnitID.SquareMeters :
                    return "Square Meters";
                case eNBLUnitID.AcreFeetPerDay :
                    return "Acre Feet/Day";
                case eNBLUnitID.CubicFeetPerMinute :
                    return "Cubic Feet/Minute";
                case eNBLUnitID.CubicFeetPerHour :
                    return "Cubic Feet/Hour";
                case eNBLUnitID.CubicFeetPerDay :
                    return "Cubic Feet/Day";
                case eNBLUnitID.CubicMetersPerMinute :
                    return "Cubic Meters/Minute";
                case eNBLUnitID.CubicMetersPerDay :
                    return "Cubic Meters/Day";
                case eNBLUnitID.GramsPerKilogram :
                    return "Grams/Kilogram";
                case eNBLUnitID.Mils :
                    return "Mils";
                // Gas-measurement percentages such as "Percent H2S" and "Percent LEL" are separate
                // IDs from the plain Percent unit, so each formats with its own suffix.
                case eNBLUnitID.PercentH2S :
                    return "Percent H2S";
                case eNBLUnitID.PercentLEL :
                    return "Percent LEL";
                case eNBLUnitID.Hertz :
                    return "Hertz";
                case eNBLUnitID.KiloHertz :
                    return "KiloHertz";
                case eNBLUnitID.MillilitersPerLiter :
                    return "Milliliters/Liter";
                case eNBLUnitID.MillilitersPerGram :
                    return "Milliliters/Gram";
                case eNBLUnitID.MegaHertz :
                    return "MegaHertz";
                case eNBLUnitID.LitersPerDay :
                    return "Liters/Day";
                case eNBLUnitID.AcreFeetPerHour :
                    return "Acre Feet/Hour";
                case eNBLUnitID.MillilitersPerDay :
                    return "Milliliters/Day";
                // This name adds the "as Nitrogen" qualifier, which separates it from
                // MilligramsPerLiter at the top of the switch even though both measure mass per
                // volume.
                case eNBLUnitID.MilligramsPerLiterAsNitrogen :
                    return "Milligrams/Liter as Nitrogen";
                case eNBLUnitID.Kelvin :
                    return "Kelvin";
                // Transmission at 660 nm is split into a percent ID and a voltage ID. They give
                // different strings here and in the abbreviation table.
                case eNBLUnitID.TransmissionPercentAt660NM :
                    return "Transmission Percent at 660 NM";
                case eNBLUnitID.TransmissionVoltageAt660NM :
                    return "Transmission Voltage at 660 NM";
                case eNBLUnitID.CellsPerMilliliter :
                    return "Cells/Milliliter";
                case eNBLUnitID.Millisiemens :
                    return "Millisiemens";
                case eNBLUnitID.Microsiemens :
                    return "Microsiemens";
                case eNBLUnitID.PercentO2 :
                    return "Percent O2";
                // UESM2 returns the compact form "uE/S/m2" as its name, and the same text as its
                // abbreviation.
                case eNBLUnitID.UESM2 :
                    return "uE/S/m2";
                case eNBLUnitID.KilogramsPerLiter :
                    return "Kilograms/Liter";
                // Unknown is a declared member with value 143 and its own name. Callers can
                // therefore tell an explicit Unknown, which gives "Unknown", from an undeclared or
                // Empty ID, which gives an empty string.
                case eNBLUnitID.Unknown :
                    return "Unknown";
                // Radians is the last declared member (144) and also one of the two units given
                // one decimal place.
                case eNBLUnitID.Radians :
                    return "Radians";                        
            }

            // Reached for Empty (114), which has no case, and for any integer without a declared
            // member. An empty string is returned rather than an exception, so GetDefinition still
            // succeeds and callers must check for empty text themselves.
            return string.Empty;
        }

        /// <summary>
        /// Gets the name or abbreviation for a specified unit.
        /// These abbreviations will eventually be UNIT Localizable,
        /// which is why I'm separating them into their own functions.
        /// </summary>
        /// <param name="unitID">The enumeration value for the unit to get the name for</param>
        /// <returns>The name as it will appear to the user</returns>
        public static string GetNameAbbreviation( eNBLUnitID unitID )
        {
            // Like GetName, each case returns at once and an ID without a case falls to
            // string.Empty. A new enum member needs a case here as well as in GetName.
            switch( unitID )
            {
                // Abbreviations follow common symbol forms ("mg/L", "g/L", "ppm"). They are not
                // guaranteed unique across IDs, so they cannot be used as keys to look up a unit.
                case eNBLUnitID.MilligramsPerLiter :
                    return "mg/L";
                case eNBLUnitID.GramsPerLiter :
                    return "g/L";
                case eNBLUnitID.PartsPerMillion :
                    return "ppm";
                case eNBLUnitID.MilliExtinction :
                    return "mE";
                case eNBLUnitID.Extinction :
                    return "E";
                case eNBLUnitID.PerMeter :
                    return "1/m";
                case eNBLUnitID.FormazinNephelonUnit :
                    return "FNU";
                case eNBLUnitID.NephelometricTurbUnit :
                    return "NTU";
                case eNBLUnitID.GermanFormazinNephUnit :
                    return "TE/F";
                case eNBLUnitID.EuropeanBreweryCongress :
                    return "EBC";
                // The bare "%" symbol belongs to Percent. MilliPercent uses "m%" and the gas
                // percentages use "%H2S", "%LEL" and "%O2".
                case eNBLUnitID.Percent :
                    return "%";
                case eNBLUnitID.Nanometers :
                    return "nm";
                case eNBLUnitID.Millimeters :
                    return "mm";
                case eNBLUnitID.Meters :
                    return "m";
                // Time abbreviations are "msec", "sec", "min" and "hrs", not the SI forms "ms",
                // "s" and "h". Text that parses these strings must expect these exact spellings.
                case eNBLUnitID.Milliseconds :
                    return "msec";
                case eNBLUnitID.Seconds :
                    return "sec";
                case eNBLUnitID.Minutes :
                    return "min";
                case eNBLUnitID.Hours :
                    return "hrs";
                case eNBLUnitID.Milliamps :
                    return "mA";
                case eNBLUnitID.Millivolts :
                    return "mV";
                case eNBLUnitID.MilliNTU :
                    return "mNTU";
                case eNBLUnitID.MilliFTU :
                    return "mFTU";
                case eNBLUnitID.MilliTEF :
                    return "mTE/F";
                // "m%" marks thousandths of a percent, following the pattern of the other milli
                // abbreviations such as "mNTU".
                case eNBLUnitID.MilliPercent :
                    return "m%";
                // Counts returns its full word, not a short symbol, and so matches its GetName
                // result.
                case eNBLUnitID.Counts :
                    return "Counts";
                // The degree sign in "°C" and "°F" is a non-ASCII character. Any file, display or
                // protocol field that receives these abbreviations must handle Unicode text for
                // them to show correctly.
                case eNBLUnitID.Celsius :
                    return "°C";
                case eNBLUnitID.Fahrenheit :
                    return "°F";
                case eNBLUnitID.pH :
                    return "pH";
                case eNBLUnitID.MillivoltsPerPHUnit :
                    return "mV/PH";
                case eNBLUnitID.Microamperes :
                    return "uA";
                // "L/h" is returned both for FlowRate and for LitersPerHour further down, so two
                // IDs render with identical unit text.
                case eNBLUnitID.FlowRate :
                    return "L/h";
                case eNBLUnitID.PartsPerThousand :
                    return "ppt";
                case eNBLUnitID.SiemensPerCentimeter :
                    return "S/cm";
                case eNBLUnitID.OhmPerCentimeter :
                    return "Ohm/cm";
                case eNBLUnitID.SiemensPerMeter :
                    return "S/m";
                case eNBLUnitID.OhmPerMeter :
                    return "Ohm/m";
                case eNBLUnitID.KiloOhm :
                    return "kOhm";
                case eNBLUnitID.MegaOhm :
                    return "MOhm";
                case eNBLUnitID.PartsPerBillion :
                    return "ppb";
                case eNBLUnitID.MicrogramsPerLiter :
                    return "ug/L";
                case eNBLUnitID.Saturation :
                    return "sat";
                case eNBLUnitID.MilliFNU :
                    return "mFNU";
                case eNBLUnitID.FormazinTurbidityUnit :
                    return "FTU";
                case eNBLUnitID.Feet :
                    return "ft";
                case eNBLUnitID.DegreesAnglePhase :
                    return "deg";
                // Mercury pressures are written with a slash, as in "mm/Hg" and "in/Hg", while
                // Torr gets the plain lower-case "torr".
                case eNBLUnitID.MillimetersMercury :
                    return "mm/Hg";
                case eNBLUnitID.InchesMercury :
                    return "in/Hg";
                case eNBLUnitID.Torr :
                    return "torr";
                // pH_C becomes "pH/C" and PercentDegreeCelsius becomes "%/C". Both omit the degree
                // sign that Celsius uses, so they stay pure ASCII.
                case eNBLUnitID.pH_C :
                    return "pH/C";
                case eNBLUnitID.Day :
                    return "day";
                case eNBLUnitID.MicrosiemensPerCentimeter :
                    return "uS/cm";
                case eNBLUnitID.MillisiemensPerCentimeter :
                    return "mS/cm";
                case eNBLUnitID.Ohm :
                    return "ohm";
                case eNBLUnitID.PercentDegreeCelsius :
                    return "%/C";
                case eNBLUnitID.PPM_uS :
                    return "ppm/uS";
                case eNBLUnitID.MilliMolePerLiter :
                    return "mMol/L";
                case eNBLUnitID.KiloOhmPerCentimeter :
                    return "kOhm/cm";
                case eNBLUnitID.MegaOhmPerCentimeter :
                    return "MOhm/cm";
                case eNBLUnitID.MillisiemensPerMeter :
                    return "mS/m";
                case eNBLUnitID.MicrosiemensPerMeter :
                    return "uS/m";
                case eNBLUnitID.DegreeTurbidity :
                    return "degree";
                case eNBLUnitID.Bar :
                    return "bar";
                // Pascal forms keep SI capitalisation ("kPa", "Pa"), although GetName returns the
                // all-capital "KPA" and "PA".
                case eNBLUnitID.KPA :
                    return "kPa";
                case eNBLUnitID.PA :
                    return "Pa";
                case eNBLUnitID.PoundsPerSquareInch :
                    return "psi";
                case eNBLUnitID.PSIA :
                    return "psia";
                case eNBLUnitID.PSIG :
                    return "psig";
                // US flow units use their trade acronyms ("gpm", "gps", "gph", "mgd"), while
                // metric flows use slash forms such as "L/s".
                case eNBLUnitID.GallonsPerMinute :
                    return "gpm";
                case eNBLUnitID.GallonsPerSecond :
                    return "gps";
                case eNBLUnitID.GallonsPerHour :
                    return "gph";
                case eNBLUnitID.MillionGallonsPerDay :
                    return "mgd";
                case eNBLUnitID.LitersPerSecond :
                    return "L/s";
                // Here the "m" after the slash stands for minute, as GetName's "Liters/Minute"
                // shows. Elsewhere, as in "m/s", "m" stands for meter, so the letter depends on
                // position.
                case eNBLUnitID.LitersPerMinute :
                    return "L/m";
                // Same text as FlowRate's abbreviation, so a reverse lookup from "L/h" cannot tell
                // the two IDs apart.
                case eNBLUnitID.LitersPerHour :
                    return "L/h";
                // The superscript "³" is non-ASCII, as are the superscripts "²" used for the area
                // units below.
                case eNBLUnitID.CubicMetersPerSecond :
                    return "m³/s";
                case eNBLUnitID.CubicFeetPerSecond :
                    return "cfs";
                case eNBLUnitID.MetersPerSecond :
                    return "m/s";
                case eNBLUnitID.FeetPerSecond :
                    return "fps";
                case eNBLUnitID.Centimeters :
                    return "cm";
                case eNBLUnitID.Inches :
                    return "in";
                case eNBLUnitID.Volts :
                    return "V";
                case eNBLUnitID.AbsorbtionUnit :
                    return "AU";
                case eNBLUnitID.Nanoampere :
                    return "nA";
                case eNBLUnitID.NanoamperePerPPM :
                    return "nA/ppm";
                case eNBLUnitID.MicroamperePerPPM :
                    return "uA/ppm";
                case eNBLUnitID.NanoamperePerMG :
                    return "nA/mg";
                case eNBLUnitID.MicroamperePerMG :
                    return "uA/mg";
                case eNBLUnitID.Salinity :
                    return "sal";
                case eNBLUnitID.Gallons :
                    return "gal";
                case eNBLUnitID.Liters :
                    return "L";
                // The bracketed "[1cm]" suffix separates this transmission percentage from the
                // plain "%" used by Percent.
                case eNBLUnitID.PCT_1CM :
                    return "%[1cm]";
                case eNBLUnitID.CubicMetersPerHour :
                    return "m³/h";
                case eNBLUnitID.GallonsPerDay :
                    return "gpd";
                case eNBLUnitID.Milliliters :
                    return "mL";
                // Acre-foot units use short acronyms ("af", "afd") and the slash form "af/h" for
                // the hourly rate.
                case eNBLUnitID.AcreFeet :
                    return "af";
                // Volume and area abbreviations here use superscripts ("ft³", "m³", "cm²", "ft²",
                // "in²", "m²"), so they need a Unicode-capable display.
                case eNBLUnitID.CubicFeet :
                    return "ft³";
                case eNBLUnitID.CubicMeters :
                    return "m³";
                case eNBLUnitID.SquareCentimeters :
                    return "cm²";
                case eNBLUnitID.SquareFeet :
                    return "ft²";
                case eNBLUnitID.SquareInches :
                    return "in²";
                case eNBLUnitID.SquareMeters :
                    return "m²";
                case eNBLUnitID.AcreFeetPerDay :
                    return "afd";
                case eNBLUnitID.CubicFeetPerMinute :
                    return "cfm";
                case eNBLUnitID.CubicFeetPerHour :
                    return "cfh";
                case eNBLUnitID.CubicFeetPerDay :
                    return "cfd";
                // "m³/m" is cubic metres per minute, with "m" for minute after the slash, as
                // GetName's "Cubic Meters/Minute" confirms.
                case eNBLUnitID.CubicMetersPerMinute :
                    return "m³/m";
                case eNBLUnitID.CubicMetersPerDay :
                    return "m³/d";
                case eNBLUnitID.GramsPerKilogram :
                    return "g/kg";
                case eNBLUnitID.Mils :
                    return "mils";
                case eNBLUnitID.PercentH2S :
                    return "%H2S";
                case eNBLUnitID.PercentLEL :
                    return "%LEL";
                case eNBLUnitID.Hertz :
                    return "Hz";
                case eNBLUnitID.KiloHertz :
                    return "kHz";
                case eNBLUnitID.MillilitersPerLiter :
                    return "mL/L";
                case eNBLUnitID.MillilitersPerGram :
                    return "mL/g";
                case eNBLUnitID.MegaHertz :
                    return "MHz";
                case eNBLUnitID.LitersPerDay :
                    return "L/day";
                case eNBLUnitID.AcreFeetPerHour :
                    return "af/h";
                case eNBLUnitID.MillilitersPerDay :
                    return "mL/day";
                case eNBLUnitID.MilligramsPerLiterAsNitrogen :
                    return "mg/L-N";
                case eNBLUnitID.Kelvin :
                    return "K";
                // The two 660 nm transmission IDs are told apart only by the leading "%" or "v" in
                // "%660nm" and "v660nm".
                case eNBLUnitID.TransmissionPercentAt660NM :
                    return "%660nm";
                case eNBLUnitID.TransmissionVoltageAt660NM :
                    return "v660nm";
                case eNBLUnitID.CellsPerMilliliter :
                    return "c/mL";
                case eNBLUnitID.Millisiemens :
                    return "mS";
                case eNBLUnitID.Microsiemens :
                    return "uS";
                case eNBLUnitID.PercentO2 :
                    return "%O2";
                // UESM2 returns the same string as its GetName result.
                case eNBLUnitID.UESM2 :
                    return "uE/S/m2";
                case eNBLUnitID.KilogramsPerLiter :
                    return "kg/L";
                // Unknown shows as "?". An undeclared ID or Empty returns an empty string instead,
                // so the two cases look different on screen.
                case eNBLUnitID.Unknown :
                    return "?";
                // Radians is the final declared member. Any higher integer falls through to the
                // empty string below.
                case eNBLUnitID.Radians :
                    return "rad";
            }

            // Same fall-through as in GetName: Empty and any undeclared integer give an empty
            // abbreviation, which GetDefinition passes into NameAbbreviation without change.
            return string.Empty;
        }
        #region Structures
        /// <summary>
        /// Contains a unit's definition in a way that can be handled as a single, self-contained entity.
        /// </summary>
        public struct TNBLUnitDefinition
        {
            /// <summary>
            /// This is a mutable value type. A default(TNBLUnitDefinition) has UnitID 0, which is
            /// MilligramsPerLiter, null strings and DecimalPlaces 0, so a default value does not
            /// describe any unit in a form GetDefinition would produce.
            /// </summary>
            public TNBLUnits.eNBLUnitID UnitID;
            /// <summary>
            /// When filled by GetDefinition this holds GetName's result, which is empty for IDs
            /// without a case. It is null only in a default or hand-built value.
            /// </summary>
            public string Name;
            /// <summary>
            /// When filled by GetDefinition this holds GetNameAbbreviation's result, which is not
            /// unique across IDs, for example "L/h".
            /// </summary>
            public string NameAbbreviation;
            /// <summary>
            /// GetDefinition sets this to 0, 1, 2 or 4 from GetDecimalPlaces. Because the field is
            /// public it can be assigned any byte value directly.
            /// </summary>
            public byte DecimalPlaces;

            /// <summary>
            /// Builds a four-line, CRLF-separated dump of the fields, suited to logs and debugging
            /// rather than to showing a measurement unit.
            /// </summary>
            public override string ToString()
            {
                System.Text.StringBuilder Buffer = new System.Text.StringBuilder();

                // The enum formats as its member name, for example "UnitID: Centimeters". An
                // undeclared value formats as its number, for example "UnitID: 79".
                Buffer.AppendFormat( "UnitID: {0}" , UnitID );
                // Quotes make an empty or null Name visible as '', because a null argument formats
                // as empty text. A full result for Centimeters reads "UnitID: Centimeters", "Name:
                // 'Centimeters'", "NameAbbreviation: 'cm'", "DecimalPlaces: 1", on four lines.
                Buffer.AppendFormat( "\r\nName: '{0}'" , Name );
                Buffer.AppendFormat( "\r\nNameAbbreviation: '{0}'" , NameAbbreviation );
                Buffer.AppendFormat( "\r\nDecimalPlaces: {0}" , DecimalPlaces );
            
                // There is no trailing line break after the DecimalPlaces line, so callers joining
                // several definitions must add their own separator.
                return Buffer.ToString();
            }
        }
        #endregion Structures

        #region Enumerations
        /// <summary>
        /// Enumerates all of the data types supported by the NBL for exporting
        /// </summary>
        public enum eNBLUnitID : int
        {
            /// <summary>
            /// Milligrams/Liter
            /// </summary>
            MilligramsPerLiter = 0,

            /// <summary>
            /// Grams/Liter
            /// </summary>
            GramsPerLiter = 1,

            /// <summary>
            /// Parts/Million
            /// </summary>
            PartsPerMillion = 2,

            /// <summary>
            /// 1/1000 of an Extinction (w.r.t. Beer's law)
            /// </summary>
            MilliExtinction = 3,

            /// <summary>
            /// 1/100 of a Per Meter
            /// </summary>
            Extinction = 4,

            /// <summary>
            /// 1/m
            /// </summary>
            PerMeter = 5,

            /// <summary>
            /// Formazin Nephelon Unit
            /// </summary>
            FormazinNephelonUnit = 6,

            /// <summary>
            /// Nephelometric Turbidity Unit
            /// </summary>
            NephelometricTurbUnit = 7,

            /// <summary>
            /// German TE/F
            /// </summary>
            GermanFormazinNephUnit = 8,

            /// <summary>
            /// European Brewery Congress
            /// </summary>
            EuropeanBreweryCongress = 9,

            /// <summary>
            /// %
            /// </summary>
            Percent = 10,

            /// <summary>
            /// Nanometers
            /// </summary>
            Nanometers = 11,

            /// <summary>
            /// Millimeters
            /// </summary>
            Millimeters = 12,

            /// <summary>
            /// Meters
            /// </summary>
            Meters = 13,
            
            /// <summary>
            /// /1000 Seconds
            /// </summary>
            Milliseconds = 14,

            /// <summary>
            /// Seconds
            /// </summary>
            Seconds = 15,

            /// <summary>
            /// Minutes
            /// </summary>
            Minutes = 16,

            /// <summary>
            /// Hours
            /// </summary>
            Hours = 17,

            /// <summary>
            /// Milliamps
            /// </summary>
            Milliamps = 18,

            /// <summary>
            /// Millivolts
            /// </summary>
            Millivolts = 19,

            /// <summary>
            /// Calculated as: Thousands of Nephelometric Turbidity Unit
            /// </summary>
            MilliNTU = 20,

            /// <summary>
            /// Calculated as: Thousands of Formazin Turbidity Unit
            /// </summary>
            MilliFTU = 21,

            /// <summary>
            /// Calculated as: Thousands of German Formazin Neph Unit
            /// </summary>
            MilliTEF = 22,

            /// <summary>
            /// Calculated as: Thousandths of a Percent
            /// </summary>
            MilliPercent = 23,

            /// <summary>
            /// Raw Analog to Digital Converter (ADC) counts
            /// </summary>
            Counts = 24,

            /// <summary>
            /// Celsius
            /// </summary>
            Celsius = 25,

            /// <summary>
            /// Fahrenheit
            /// </summary>
            Fahrenheit = 26,

            /// <summary>
            /// No Unit
            /// </summary>
            pH = 27,

            /// <summary>
            /// Millivolts/pH Unit
            /// </summary>
            MillivoltsPerPHUnit = 28,

            /// <summary>
            /// Microamperes
            /// </summary>
            Microamperes = 29,

            /// <summary>
            /// [L/h]
            /// </summary>
            FlowRate = 30,

            /// <summary>
            /// Parts/Thousand
            /// </summary>
            PartsPerThousand = 31,

            /// <summary>
            /// Siemens/Centimeter
            /// </summary>
            SiemensPerCentimeter = 32,

            /// <summary>
            /// Ohm/Centimeter
            /// </summary>
            OhmPerCentimeter = 33,

            /// <summary>
            /// Siemens/Meter
            /// </summary>
            SiemensPerMeter = 34,

            /// <summary>
            /// Ohm/Meter
            /// </summary>
            OhmPerMeter = 35,

            /// <summary>
            /// kOhms
            /// </summary>
            KiloOhm = 36,

            /// <summary>
            /// MOhms
            /// </summary>
            MegaOhm = 37,

            /// <summary>
            /// Unit: Parts/Billion
            /// </summary>
            PartsPerBillion = 38,

            /// <summary>
            /// Micrograms/Liter
            /// </summary>
            MicrogramsPerLiter = 39,

            /// <summary>
            /// Unit: Saturation
            /// </summary>
            Saturation = 40,

            /// <summary>
            /// Unit: Milli-Formazin Nephelon Unit
            /// </summary>
            MilliFNU = 41,

            /// <summary>
            /// Unit: Formazin Turbidity Unit
            /// </summary>
            FormazinTurbidityUnit = 42,

            /// <summary>
            /// Unit: Feet
            /// </summary>
            Feet = 43,

            /// <summary>
            /// Unit: Degrees Angle or Phase
            /// </summary>
            DegreesAnglePhase = 44,

            /// <summary>
            /// Unit: Millimeters of Mercury
            /// </summary>
            MillimetersMercury = 45,

            /// <summary>
            /// Unit: Inches of Mercury
            /// </summary>
            InchesMercury = 46,

            /// <summary>
            /// Unit: Torr
            /// </summary>
            Torr = 47,

            /// <summary>
            /// Unit: pH Degree C
            /// </summary>
            pH_C = 48,

            /// <summary>
            /// Unit: Day
            /// </summary>
            Day = 49,

            /// <summary>
            /// Unit: Microsiemens/Centimeter
            /// </summary>
            MicrosiemensPerCentimeter = 50,

            /// <summary>
            /// Unit: Millisiemens/Centimeter
            /// </summary>
            MillisiemensPerCentimeter = 51,

            /// <summary>
            /// Unit: Ohm
            /// </summary>
            Ohm = 52,

            /// <summary>
            /// Unit: Percent/Degree Celsius
            /// </summary>
            PercentDegreeCelsius = 53,

            /// <summary>
            /// Unit: PPM/uS
            /// </summary>
            PPM_uS = 54,

            /// <summary>
            /// Unit: Milli-Mole/Liter
            /// </summary>
            MilliMolePerLiter = 55,

            /// <summary>
            /// Unit: kOhm/cm
            /// </summary>
            KiloOhmPerCentimeter = 56,

            /// <summary>
            /// Unit: MOhm/cm
            /// </summary>
            MegaOhmPerCentimeter = 57,

            /// <summary>
            /// Unit: Millisiemens/Meter
            /// </summary>
            MillisiemensPerMeter = 58,

            /// <summary>
            /// Unit: Microsiemens/Meter
            /// </summary>
            MicrosiemensPerMeter = 59,

            /// <summary>
            /// Unit: Degree (Turbidity)
            /// </summary>
            DegreeTurbidity = 60,

            /// <summary>
            /// Unit: Bar
            /// </summary>
            Bar = 61,

            /// <summary>
            /// Unit: Kilopascals
            /// </summary>
            KPA = 62,

            /// <summary>
            /// Unit: Pascals
            /// </summary>
            PA = 63,

            /// <summary>
            /// Unit: Pounds/Square Inch
            /// </summary>
            PoundsPerSquareInch = 64,

            /// <summary>
            /// Unit: psia
            /// </summary>
            PSIA = 65,

            /// <summary>
            /// Unit: psig
            /// </summary>
            PSIG = 66,

            /// <summary>
            /// Unit: Gallons/Minute
            /// </summary>
            GallonsPerMinute = 67,

            /// <summary>
            /// Unit: gal/s
            /// </summary>
            GallonsPerSecond = 68,

            /// <summary>
            /// Unit: gal/h
            /// </summary>
            GallonsPerHour = 69,

            /// <summary>
            /// Unit: Million Gallons/day
            /// </summary>
            MillionGallonsPerDay = 70,

            /// <summary>
            /// Unit: L/s
            /// </summary>
            LitersPerSecond = 71,

            /// <summary>
            /// Unit: L/min
            /// </summary>
            LitersPerMinute = 72,

            /// <summary>
            /// Unit: L/h
            /// </summary>
            LitersPerHour = 73,

            /// <summary>
            /// Unit: m³/s
            /// </summary>
            CubicMetersPerSecond = 74,

            /// <summary>
            /// Unit: cft/s
            /// </summary>
            CubicFeetPerSecond = 75,

            /// <summary>
            /// Unit: m/s
            /// </summary>
            MetersPerSecond = 76,

            /// <summary>
            /// Unit: fps
            /// </summary>
            FeetPerSecond = 77,

            /// <summary>
            /// Unit: cm
            /// </summary>
            Centimeters = 78,

            /// <summary>
            /// Unit: in
            /// </summary>
            Inches = 80,

            /// <summary>
            /// Unit: volts
            /// </summary>
            Volts = 82,

            /// <summary>
            /// Unit: A.U. (absorbtion unit)
            /// </summary>
            AbsorbtionUnit = 83,

            /// <summary>
            /// Unit: nA
            /// </summary>
            Nanoampere = 84,

            /// <summary>
            /// Unit: nA/ppm
            /// </summary>
            NanoamperePerPPM = 85,

            /// <summary>
            /// Unit: uA/ppm
            /// </summary>
            MicroamperePerPPM = 86,

            /// <summary>
            /// Unit: nA/mg
            /// </summary>
            NanoamperePerMG = 87,

            /// <summary>
            /// Unit: uA/mg
            /// </summary>
            MicroamperePerMG = 88,

            /// <summary>
            /// Unit: sal
            /// </summary>
            Salinity = 89,

            /// <summary>
            /// Unit: gal
            /// </summary>
            Gallons = 90,

            /// <summary>
            /// Unit: Liters
            /// </summary>
            Liters = 91,

            /// <summary>
            /// Unit: %[1cm]
            /// </summary>
            PCT_1CM = 92,

            /// <summary>
            /// Unit: m³/h
            /// </summary>
            CubicMetersPerHour = 93,

            /// <summary>
            /// Unit: gpd
            /// </summary>
            GallonsPerDay = 94,

            /// <summary>
            /// Unit: mL
            /// </summary>
            Milliliters = 95,

            /// <summary>
            /// Unit: af
            /// </summary>
            AcreFeet = 96,

            /// <summary>
            /// Unit: ft³
            /// </summary>
            CubicFeet = 97,

            /// <summary>
            /// Unit: m³
            /// </summary>
            CubicMeters = 98,

            /// <summary>
            /// Unit: cm²
            /// </summary>
            SquareCentimeters = 99,

            /// <summary>
            /// Unit: ft²
            /// </summary>
            SquareFeet = 100,

            /// <summary>
            /// Unit: in²
            /// </summary>
            SquareInches = 101,

            /// <summary>
            /// Unit: m²
            /// </summary>
            SquareMeters = 102,

            /// <summary>
            /// Unit: afd
            /// </summary>
            AcreFeetPerDay = 103,

            /// <summary>
            /// Unit: cfm
            /// </summary>
            CubicFeetPerMinute = 104,

            /// <summary>
            /// Unit: cfh
            /// </summary>
            CubicFeetPerHour = 105,

            /// <summary>
            /// Unit: cfd
            /// </summary>
            CubicFeetPerDay = 106,

            /// <summary>
            /// Unit: m³/m
            /// </summary>
            CubicMetersPerMinute = 107,

            /// <summary>
            /// Unit: m³/d
            /// </summary>
            CubicMetersPerDay = 108,

            /// <summary>
            /// Unit: g/kg
            /// </summary>
            GramsPerKilogram = 109,

            /// <summary>
            /// Unit: mils
            /// </summary>
            Mils = 110,

            /// <summary>
            /// Unit: %H2S
            /// </summary>
            PercentH2S = 111,

            /// <summary>
            /// Unit: %LEL (lower explosive level)
            /// </summary>
            PercentLEL = 112,

            /// <summary>
            /// Empty unit slot
            /// </summary>
            Empty = 114,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            Hertz = 115,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            KiloHertz = 116,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            MillilitersPerLiter = 117,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            MillilitersPerGram = 118,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            MegaHertz = 119,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            LitersPerDay = 124,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            AcreFeetPerHour = 125,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            MillilitersPerDay = 126,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            MilligramsPerLiterAsNitrogen = 127,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            Kelvin = 128,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            TransmissionPercentAt660NM = 129,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            TransmissionVoltageAt660NM = 130,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            CellsPerMilliliter = 131,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            Millisiemens = 132,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            Microsiemens = 133,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            PercentO2 = 134,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            UESM2 = 135,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            KilogramsPerLiter = 136,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            Unknown = 143,

            /// <summary>
            /// Added 5/19/2015
            /// </summary>
            Radians = 144
        }
        #endregion
    }
}
