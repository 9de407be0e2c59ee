using System;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.Units
{
    /// <summary>
    /// Converts a reading between two units of the same kind. Each kind routes through one base
    /// unit: feet for length, cubic feet for volume, cubic feet per second for flow, square feet
    /// for area. Results are plain double products, so rounding in the stored factors shows up in
    /// the last digits and a round trip need not return the exact input.
    /// </summary>
    public static class UnitConverter
    {
        /// <summary>
        /// Returns data unchanged when the units match or either unit is Empty or Unknown, and also
        /// when curUnit belongs to no listed kind. Returns 0 when curUnit is known but toUnit is of
        /// another kind, for example Meters to Gallons. NaN and infinities pass through the
        /// multiplications as doubles do.
        /// </summary>
        public static double Convert(double data, UnitType curUnit, UnitType toUnit)
        {
            // These checks must run before the switch. Otherwise an Empty or Unknown target would
            // reach a kind converter, find no inner case and return 0 instead of the reading.
            if (curUnit == toUnit 
                || curUnit == UnitType.Empty 
                || toUnit == UnitType.Empty 
                || curUnit == UnitType.Unknown 
                || toUnit == UnitType.Unknown) return data;

            // Dispatch is on the source unit only. The target is checked inside each converter, so
            // a target of another kind is not caught here.
            switch (curUnit)
            {
                case UnitType.Millimeters:
                case UnitType.Meters:
                case UnitType.Feet:
                case UnitType.Centimeters:
                case UnitType.Inches:
                    return ConvertDistance(data, curUnit, toUnit);

                case UnitType.Celsius:
                case UnitType.Fahrenheit:
                    return ConvertTemperature(data, curUnit, toUnit);
                
                case UnitType.MetersPerSecond:
                case UnitType.FeetPerSecond:
                    return ConvertVelocity(data, curUnit, toUnit);

                case UnitType.Gallons:
                case UnitType.Liters:
                case UnitType.Milliliters:
                case UnitType.AcreFeet:
                case UnitType.CubicFeet:
                case UnitType.CubicMeters:
                    return ConvertVolume(data, curUnit, toUnit);

                case UnitType.GallonsPerMinute:
                case UnitType.GallonsPerSecond:
                case UnitType.GallonsPerHour:
                case UnitType.MillionGallonsPerDay:
                case UnitType.LitersPerSecond:
                case UnitType.LitersPerMinute:
                case UnitType.LitersPerHour:
                case UnitType.CubicMetersPerSecond:
                case UnitType.CubicFeetPerSecond:
                case UnitType.CubicMetersPerHour:
                case UnitType.GallonsPerDay:
                case UnitType.AcreFeetPerDay:
                case UnitType.CubicFeetPerMinute:       
                case UnitType.CubicFeetPerHour:
                case UnitType.CubicFeetPerDay:
                case UnitType.CubicMetersPerMinute:
                case UnitType.CubicMetersPerDay:
                case UnitType.LitersPerDay:
                case UnitType.AcreFeetPerHour:
                    return ConvertFlow(data, curUnit, toUnit);

                case UnitType.SquareCentimeters:
                case UnitType.SquareFeet:
                case UnitType.SquareInches:
                case UnitType.SquareMeters:
                    return ConvertArea(data, curUnit, toUnit);
            }

            // A source unit that is in no case above, and not Empty or Unknown, returns the
            // reading as is. A new enum value therefore needs a case here, or it will silently
            // pass through unconverted.
            return data;
        }

        /// <summary>
        /// Length conversions go through feet. Each source first turns into feet (1/304.8,
        /// 1/0.3048, 1/12 or 1/30.48) and then into the target (304.8, 0.3048, 12 or 30.48).
        /// Example: 25.4 mm * (1/304.8) * 12 = 1 in.
        /// </summary>
        private static double ConvertDistance(double data, UnitType curUnit, UnitType toUnit)
        {
            if (curUnit == toUnit) { return data; }

            // Only these five length units are handled. Any other target for them returns 0.
            switch (curUnit)
            {
                case UnitType.Millimeters:
                    switch (toUnit)
                    {
                        // mm to m, *(1 ft/304.8 mm)(0.3048 m/1 ft) = 0.001
                        case UnitType.Meters: return data * (1/304.8) * (0.3048/1);

                        // mm to in, *(1 ft/304.8 mm)(12 in/1 ft) = 0.0393700787401575
                        case UnitType.Inches: return data * (1 / 304.8) * (12D / 1D);

                        // mm to cm, *(1 ft/304.8 mm)(30.48 cm/1 ft) = 0.1
                        case UnitType.Centimeters: return data * (1 / 304.8) * (30.48 / 1);

                        // mm to ft, *(1 ft/304.8 mm) = 0.0032808398950131
                        case UnitType.Feet: return data * (1 / 304.8);
                    }                   
                    break;

                case UnitType.Meters:
                    switch (toUnit)
                    {
                        // m to mm, *(1 ft / 0.3048 m)(304.8 mm/1 ft) = 1,000
                        case UnitType.Millimeters: return data * (1 / 0.3048) * (304.8 / 1);

                        // m to in, *(1 ft / 0.3048 m) * (12 in/1 ft) = 39.3700787401575
                        case UnitType.Inches: return data * (1 / 0.3048) * (12D / 1D);

                        // m to cm, *(1 ft / 0.3048 m)(30.48 cm/1 ft) = 100
                        case UnitType.Centimeters: return data * (1 / 0.3048) * (30.48 / 1);

                        // m to ft, *(1 / 0.3048) = 3.28083989501312
                        case UnitType.Feet: return data * (1 / 0.3048);
                    }
                    break;

                case UnitType.Inches:
                    switch (toUnit)
                    {
                        // in to mm, * (1 ft / 12 in) * (304.8 mm/1 ft) = 25.4
                        case UnitType.Millimeters: return data * (1 / 12D) * (304.8 / 1);

                        // in to cm, * (1 ft / 12 in) * (30.48 cm/1 ft) = 2.54
                        case UnitType.Centimeters: return data * (1 / 12D) * (30.48 / 1);

                        // in to ft, * (1 ft / 12 in) = 0.0833333333333333
                        case UnitType.Feet: return data * (1 / 12D);

                        // in to m, * (1 ft / 12 in) * (0.3048 m / 1 ft) = 0.0254
                        case UnitType.Meters: return data * (1 / 12D) * (0.3048 / 1);
                    }
                    break;

                case UnitType.Centimeters:
                    switch (toUnit)
                    {
                        // cm to mm, * (1 ft / 30.48 cm) * (304.8 mm/1 ft) = 10
                        case UnitType.Millimeters: return data * (1 / 30.48) * (304.8 / 1);

                        // cm to in, * (1 ft / 30.48 cm) * (12 in / 1 ft) = 0.393700787401575
                        case UnitType.Inches: return data * (1 / 30.48) * (12D / 1D);

                        // cm to ft, * (1 ft / 30.48 cm) = 0.0328083989501312
                        case UnitType.Feet: return data * (1 / 30.48);

                        // cm to m, * (1 ft / 30.48 cm) * (0.3048 m / 1 ft) = 0.01
                        case UnitType.Meters: return data * (1 / 30.48) * (0.3048 / 1);
                    }
                    break;

                // Feet is the base unit, so each case here is a single factor.
                case UnitType.Feet:
                    switch (toUnit)
                    {
                        // ft to mm, * (304.8 mm/1 ft) = 304.8
                        case UnitType.Millimeters: return data * (304.8 / 1);

                        // ft to in, * (12 in / 1 ft) = 12
                        case UnitType.Inches: return data * (12D / 1D);

                        // ft to cm, * (30.48 cm / 1 ft) = 30.48
                        case UnitType.Centimeters: return data * (30.48 / 1);

                        // ft to m, * (0.3048 m / 1 ft) = 0.3048
                        case UnitType.Meters: return data * (0.3048 / 1);
                    }
                    break;
            }
            // Reached when toUnit is not a length unit; the result is 0, not the input.
            return 0;
        }

        /// <summary>
        /// Only the two velocity units are handled. Example: 1 m/s * (1/0.3048) = 3.28084 ft/s, and
        /// 3.28084 ft/s * 0.3048 = 1 m/s.
        /// </summary>
        private static double ConvertVelocity(double data, UnitType curUnit, UnitType toUnit)
        {
            if (curUnit == toUnit) { return data; }

            if (curUnit == UnitType.MetersPerSecond)
            {
                if (toUnit == UnitType.FeetPerSecond)
                {
                    // m/s to ft/s, *(1 ft/0.3048 m)
                    return data * (1 / 0.3048);
                }
            }

            else if (curUnit == UnitType.FeetPerSecond)
            {
                if (toUnit == UnitType.MetersPerSecond)
                {
                    // ft/s to m/s, *(0.3048 m/1 ft)
                    return data * (0.3048 / 1);
                }
            }

            // Reached when the target is not the other velocity unit; the result is 0.
            return 0;
        }

        /// <summary>
        /// Every flow rate is converted in two factors: the first takes the source unit to cubic
        /// feet per second, the second takes cubic feet per second to the target. Keep that shape
        /// when adding a unit: give the new source one factor to ft3/s and add one ft3/s factor for
        /// it as a target in every block.
        /// </summary>
        private static double ConvertFlow(double data, UnitType curUnit, UnitType toUnit)
        {
            // Convert already returns equal units unchanged, so this only keeps the method correct
            // when called with the same unit on both sides.
            if (curUnit == toUnit) { return data; }

            // Each outer case fixes the first factor for its source unit. Each inner case
            // multiplies by that target's factor per ft3/s, and the same target factor appears in
            // every block. Example: 10 gal/min * 0.002228009253457152 = 0.02228 ft3/s, then *
            // 28.31605 = 0.6309 l/s.
            switch (curUnit)
            {
                // First factor 0.5040322580645161 ft3/s per acre-ft/d. Example: 1 acre-ft/d gives
                // 0.504 ft3/s, then * 60 = 30.24 ft3/min.
                case UnitType.AcreFeetPerDay:
                    switch (toUnit)
                    {
                        // acre-ft/d to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 0.5040322580645161;

                        // acre-ft/d to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 0.5040322580645161 * 60;

                        // acre-ft/d to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 0.5040322580645161 * 3600;

                        // acre-ft/d to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 0.5040322580645161 * 86400;

                        // acre-ft/d to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 0.5040322580645161 * 0.028316;

                        // acre-ft/d to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 0.5040322580645161 * 1.699;

                        // acre-ft/d to m3/h
                        case UnitType.CubicMetersPerHour: return data * 0.5040322580645161 * 101.9375;

                        // acre-ft/d to gal/d
                        case UnitType.GallonsPerDay: return data * 0.5040322580645161 * 646316.883;

                        // acre-ft/d to m3/d
                        case UnitType.CubicMetersPerDay: return data * 0.5040322580645161 * 2446.5;

                        // acre-ft/d to gal/s
                        case UnitType.GallonsPerSecond: return data * 0.5040322580645161 * 7.4805195;

                        // acre-ft/d to gal/min
                        case UnitType.GallonsPerMinute: return data * 0.5040322580645161 * 448.83117;

                        // acre-ft/d to gal/h
                        case UnitType.GallonsPerHour: return data * 0.5040322580645161 * 26929.87;

                        // acre-ft/d to l/s
                        case UnitType.LitersPerSecond: return data * 0.5040322580645161 * 28.31605;

                        // acre-ft/d to l/min
                        case UnitType.LitersPerMinute: return data * 0.5040322580645161 * 1698.963;

                        // acre-ft/d to l/h
                        case UnitType.LitersPerHour: return data * 0.5040322580645161 * 101937.78;

                        // acre-ft/d to MGD
                        case UnitType.MillionGallonsPerDay: return data * 0.5040322580645161 * 0.64632;

                        // acre-ft/d to l/d
                        case UnitType.LitersPerDay: return data * 0.5040322580645161 * 2.44650672E+06;

                        // acre-ft/d to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 0.5040322580645161 * 0.082666;
                    }
                    // A target with no inner case falls through the break to the final return 0.
                    break;


                // This is the hub block, so its first factor is 1 and is left out. Its target
                // factors are the ones every other block reuses, so changing one here without
                // changing the matching factor in the other blocks makes two paths to the same
                // target disagree.
                case UnitType.CubicFeetPerSecond:
                    switch (toUnit)
                    {
                        // ft3/s to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 1.984;

                        // ft3/s to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 60;

                        // ft3/s to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 3600;

                        // ft3/s to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 86400;

                        // ft3/s to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 0.028316;

                        // ft3/s to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 1.699;

                        // ft3/s to m3/h
                        case UnitType.CubicMetersPerHour: return data * 101.9375;

                        // ft3/s to gal/d
                        case UnitType.GallonsPerDay: return data * 646316.883;

                        // ft3/s to m3/d
                        case UnitType.CubicMetersPerDay: return data * 2446.5;

                        // ft3/s to gal/s
                        case UnitType.GallonsPerSecond: return data * 7.4805195;

                        // ft3/s to gal/min
                        case UnitType.GallonsPerMinute: return data * 448.83117;

                        // ft3/s to gal/h
                        case UnitType.GallonsPerHour: return data * 26929.87;

                        // ft3/s to l/s
                        case UnitType.LitersPerSecond: return data * 28.31605;

                        // ft3/s to l/min
                        case UnitType.LitersPerMinute: return data * 1698.963;

                        // ft3/s to l/h
                        case UnitType.LitersPerHour: return data * 101937.78;

                        // ft3/s to MGD
                        case UnitType.MillionGallonsPerDay: return data * 0.64632;

                        // ft3/s to l/d
                        case UnitType.LitersPerDay: return data * 2.44650672E+06;

                        // ft3/s to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 0.082666;
                    }
                    break;

                // First factor 0.016666666666666666 is 1/60, from per minute to per second.
                // Example: 120 ft3/min * (1/60) = 2 ft3/s.
                case UnitType.CubicFeetPerMinute:
                    switch (toUnit)
                    {
                        // ft3/min to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 0.016666666666666666 * 1.984;

                        // ft3/min to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 0.016666666666666666;

                        // ft3/min to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 0.016666666666666666 * 3600;

                        // ft3/min to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 0.016666666666666666 * 86400;

                        // ft3/min to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 0.016666666666666666 * 0.028316;

                        // ft3/min to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 0.016666666666666666 * 1.699;

                        // ft3/min to m3/h
                        case UnitType.CubicMetersPerHour: return data * 0.016666666666666666 * 101.9375;

                        // ft3/min to gal/d
                        case UnitType.GallonsPerDay: return data * 0.016666666666666666 * 646316.883;

                        // ft3/min to m3/d
                        case UnitType.CubicMetersPerDay: return data * 0.016666666666666666 * 2446.5;

                        // ft3/min to gal/s
                        case UnitType.GallonsPerSecond: return data * 0.016666666666666666 * 7.4805195;

                        // ft3/min to gal/min
                        case UnitType.GallonsPerMinute: return data * 0.016666666666666666 * 448.83117;

                        // ft3/min to gal/h
                        case UnitType.GallonsPerHour: return data * 0.016666666666666666 * 26929.87;

                        // ft3/min to l/s
                        case UnitType.LitersPerSecond: return data * 0.016666666666666666 * 28.31605;

                        // ft3/min to l/min
                        case UnitType.LitersPerMinute: return data * 0.016666666666666666 * 1698.963;

                        // ft3/min to l/h
                        case UnitType.LitersPerHour: return data * 0.016666666666666666 * 101937.78;

                        // ft3/min to MGD
                        case UnitType.MillionGallonsPerDay: return data * 0.016666666666666666 * 0.64632;

                        // ft3/min to l/d
                        case UnitType.LitersPerDay: return data * 0.016666666666666666 * 2.44650672E+06;

                        // ft3/min to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 0.016666666666666666 * 0.082666;
                    }
                    break;

                // First factor 0.0002777777777777778 is 1/3600, from per hour to per second.
                // Example: 3600 ft3/h gives 1 ft3/s.
                case UnitType.CubicFeetPerHour:
                    switch (toUnit)
                    {
                        // ft3/h to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 0.0002777777777777778 * 1.984;

                        // ft3/h to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 0.0002777777777777778;

                        // ft3/h to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 0.0002777777777777778 * 60;

                        // ft3/h to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 0.0002777777777777778 * 86400;

                        // ft3/h to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 0.0002777777777777778 * 0.028316;

                        // ft3/h to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 0.0002777777777777778 * 1.699;

                        // ft3/h to m3/h
                        case UnitType.CubicMetersPerHour: return data * 0.0002777777777777778 * 101.9375;

                        // ft3/h to gal/d
                        case UnitType.GallonsPerDay: return data * 0.0002777777777777778 * 646316.883;

                        // ft3/h to m3/d
                        case UnitType.CubicMetersPerDay: return data * 0.0002777777777777778 * 2446.5;

                        // ft3/h to gal/s
                        case UnitType.GallonsPerSecond: return data * 0.0002777777777777778 * 7.4805195;

                        // ft3/h to gal/min
                        case UnitType.GallonsPerMinute: return data * 0.0002777777777777778 * 448.83117;

                        // ft3/h to gal/h
                        case UnitType.GallonsPerHour: return data * 0.0002777777777777778 * 26929.87;

                        // ft3/h to l/s
                        case UnitType.LitersPerSecond: return data * 0.0002777777777777778 * 28.31605;

                        // ft3/h to l/min
                        case UnitType.LitersPerMinute: return data * 0.0002777777777777778 * 1698.963;

                        // ft3/h to l/h
                        case UnitType.LitersPerHour: return data * 0.0002777777777777778 * 101937.78;

                        // ft3/h to MGD
                        case UnitType.MillionGallonsPerDay: return data * 0.0002777777777777778 * 0.64632;

                        // ft3/h to l/d
                        case UnitType.LitersPerDay: return data * 0.0002777777777777778 * 2.44650672E+06;

                        // ft3/h to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 0.0002777777777777778 * 0.082666;
                    }
                    break;

                // First factor 1.1574074074074073E-05 is 1/86400, from per day to per second.
                // Example: 86400 ft3/d gives 1 ft3/s.
                case UnitType.CubicFeetPerDay:
                    switch (toUnit)
                    {
                        // ft3/d to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 1.1574074074074073E-05 * 1.984;

                        // ft3/d to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 1.1574074074074073E-05;

                        // ft3/d to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 1.1574074074074073E-05 * 60;

                        // ft3/d to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 1.1574074074074073E-05 * 3600;

                        // ft3/d to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 1.1574074074074073E-05 * 0.028316;

                        // ft3/d to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 1.1574074074074073E-05 * 1.699;

                        // ft3/d to m3/h
                        case UnitType.CubicMetersPerHour: return data * 1.1574074074074073E-05 * 101.9375;

                        // ft3/d to gal/d
                        case UnitType.GallonsPerDay: return data * 1.1574074074074073E-05 * 646316.883;

                        // ft3/d to m3/d
                        case UnitType.CubicMetersPerDay: return data * 1.1574074074074073E-05 * 2446.5;

                        // ft3/d to gal/s
                        case UnitType.GallonsPerSecond: return data * 1.1574074074074073E-05 * 7.4805195;

                        // ft3/d to gal/min
                        case UnitType.GallonsPerMinute: return data * 1.1574074074074073E-05 * 448.83117;

                        // ft3/d to gal/h
                        case UnitType.GallonsPerHour: return data * 1.1574074074074073E-05 * 26929.87;

                        // ft3/d to l/s
                        case UnitType.LitersPerSecond: return data * 1.1574074074074073E-05 * 28.31605;

                        // ft3/d to l/min
                        case UnitType.LitersPerMinute: return data * 1.1574074074074073E-05 * 1698.963;

                        // ft3/d to l/h
                        case UnitType.LitersPerHour: return data * 1.1574074074074073E-05 * 101937.78;

                        // ft3/d to MGD
                        case UnitType.MillionGallonsPerDay: return data * 1.1574074074074073E-05 * 0.64632;

                        // ft3/d to l/d
                        case UnitType.LitersPerDay: return data * 1.1574074074074073E-05 * 2.44650672E+06;

                        // ft3/d to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 1.1574074074074073E-05 * 0.082666;
                    }
                    break;

                // First factor 35.31572255968357 ft3/s per m3/s. Example: 1 m3/s gives 35.316
                // ft3/s, then * 448.83117 = 15850.9 gal/min.
                case UnitType.CubicMetersPerSecond:
                    switch (toUnit)
                    {
                        // m3/s to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 35.31572255968357 * 1.984;

                        // m3/s to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 35.31572255968357;

                        // m3/s to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 35.31572255968357 * 60;

                        // m3/s to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 35.31572255968357 * 3600;

                        // m3/s to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 35.31572255968357 * 86400;

                        // m3/s to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 35.31572255968357 * 1.699;

                        // m3/s to m3/h
                        case UnitType.CubicMetersPerHour: return data * 35.31572255968357 * 101.9375;

                        // m3/s to gal/d
                        case UnitType.GallonsPerDay: return data * 35.31572255968357 * 646316.883;

                        // m3/s to m3/d
                        case UnitType.CubicMetersPerDay: return data * 35.31572255968357 * 2446.5;

                        // m3/s to gal/s
                        case UnitType.GallonsPerSecond: return data * 35.31572255968357 * 7.4805195;

                        // m3/s to gal/min
                        case UnitType.GallonsPerMinute: return data * 35.31572255968357 * 448.83117;

                        // m3/s to gal/h
                        case UnitType.GallonsPerHour: return data * 35.31572255968357 * 26929.87;

                        // m3/s to l/s
                        case UnitType.LitersPerSecond: return data * 35.31572255968357 * 28.31605;

                        // m3/s to l/min
                        case UnitType.LitersPerMinute: return data * 35.31572255968357 * 1698.963;

                        // m3/s to l/h
                        case UnitType.LitersPerHour: return data * 35.31572255968357 * 101937.78;

                        // m3/s to MGD
                        case UnitType.MillionGallonsPerDay: return data * 35.31572255968357 * 0.64632;

                        // m3/s to l/d
                        case UnitType.LitersPerDay: return data * 35.31572255968357 * 2.44650672E+006;

                        // m3/s to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 35.31572255968357 * 0.082666;
                    }
                    break;

                // First factor 0.5885815185403178 ft3/s per m3/min. Example: 1 m3/min *
                // 0.5885815185403178 * 35.3 gives about 20.8 ft3/s... to m3/s it gives 0.5886 *
                // 0.028316 = 0.01667.
                case UnitType.CubicMetersPerMinute:
                    switch (toUnit)
                    {
                        // m3/min to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 0.5885815185403178 * 1.984;

                        // m3/min to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 0.5885815185403178;

                        // m3/min to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 0.5885815185403178 * 60;

                        // m3/min to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 0.5885815185403178 * 3600;

                        // m3/min to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 0.5885815185403178 * 86400;

                        // m3/min to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 0.5885815185403178 * 0.028316;

                        // m3/min to m3/h
                        case UnitType.CubicMetersPerHour: return data * 0.5885815185403178 * 101.9375;

                        // m3/min to gal/d
                        case UnitType.GallonsPerDay: return data * 0.5885815185403178 * 646316.883;

                        // m3/min to m3/d
                        case UnitType.CubicMetersPerDay: return data * 0.5885815185403178 * 2446.5;

                        // m3/min to gal/s
                        case UnitType.GallonsPerSecond: return data * 0.5885815185403178 * 7.4805195;

                        // m3/min to gal/min
                        case UnitType.GallonsPerMinute: return data * 0.5885815185403178 * 448.83117;

                        // m3/min to gal/h
                        case UnitType.GallonsPerHour: return data * 0.5885815185403178 * 26929.87;

                        // m3/min to l/s
                        case UnitType.LitersPerSecond: return data * 0.5885815185403178 * 28.31605;

                        // m3/min to l/min
                        case UnitType.LitersPerMinute: return data * 0.5885815185403178 * 1698.963;

                        // m3/min to l/h
                        case UnitType.LitersPerHour: return data * 0.5885815185403178 * 101937.78;

                        // m3/min to MGD
                        case UnitType.MillionGallonsPerDay: return data * 0.5885815185403178 * 0.64632;

                        // m3/min to l/d
                        case UnitType.LitersPerDay: return data * 0.5885815185403178 * 2.44650672E+06;

                        // m3/min to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 0.5885815185403178 * 0.082666;
                    }
                    break;

                // First factor 0.009809932556713672 ft3/s per m3/h. Example: 100 m3/h gives 0.981
                // ft3/s, then * 448.83117 = 440.3 gal/min.
                case UnitType.CubicMetersPerHour:
                    switch (toUnit)
                    {
                        // m3/hr to acre-ft/d,
                        case UnitType.AcreFeetPerDay: return data * 0.009809932556713672 * 1.984;

                        // m3/hr to ft3/s, 
                        case UnitType.CubicFeetPerSecond: return data * 0.009809932556713672;

                        // m3/hr to ft3/min, 
                        case UnitType.CubicFeetPerMinute: return data * 0.009809932556713672 * 60;

                        // m3/hr to ft3/hr, 
                        case UnitType.CubicFeetPerHour: return data * 0.009809932556713672 * 3600;

                        // m3/hr to ft3/d, 
                        case UnitType.CubicFeetPerDay: return data * 0.009809932556713672 * 86400;

                        // m3/hr to m3/s,
                        case UnitType.CubicMetersPerSecond: return data * 0.009809932556713672 * 0.028316;

                        // m3/hr to m3/min, 
                        case UnitType.CubicMetersPerMinute: return data * 0.009809932556713672 * 1.699;

                        // m3/hr to gal/d, 
                        case UnitType.GallonsPerDay: return data * 0.009809932556713672 * 646316.883;

                        // m3/hr to m3/d, 
                        case UnitType.CubicMetersPerDay: return data * 0.009809932556713672 * 2446.5;

                        // m3/hr to gal/s, 
                        case UnitType.GallonsPerSecond: return data * 0.009809932556713672 * 7.4805195;

                        // m3/hr to gal/min, 
                        case UnitType.GallonsPerMinute: return data * 0.009809932556713672 * 448.83117;

                        // m3/hr to gal/h, 
                        case UnitType.GallonsPerHour: return data * 0.009809932556713672 * 26929.87;

                        // m3/hr to l/s, 
                        case UnitType.LitersPerSecond: return data * 0.009809932556713672 * 28.31605;

                        // m3/hr to l/min, 
                        case UnitType.LitersPerMinute: return data * 0.009809932556713672 * 1698.963;

                        // m3/hr to l/h, 
                        case UnitType.LitersPerHour: return data * 0.009809932556713672 * 101937.78;

                        // m3/hr to MGD, 
                        case UnitType.MillionGallonsPerDay: return data * 0.009809932556713672 * 0.64632;

                        // m3/hr to l/d, 
                        case UnitType.LitersPerDay: return data * 0.009809932556713672 * 2.44650672E+06;

                        // m3/hr to AF/h, 
                        case UnitType.AcreFeetPerHour: return data * 0.009809932556713672 * 0.082666;
                    }
                    break;

                // First factor 1.547228652543183E-06 ft3/s per gal/d. Example: 1,000,000 gal/d
                // gives 1.547 ft3/s.
                case UnitType.GallonsPerDay:
                    switch (toUnit)
                    {
                        // gal/d to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 1.547228652543183E-06 * 1.984;

                        // gal/d to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 1.547228652543183E-06;

                        // gal/d to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 1.547228652543183E-06 * 60;

                        // gal/d to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 1.547228652543183E-06 * 3600;

                        // gal/d to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 1.547228652543183E-06 * 86400;

                        // gal/d to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 1.547228652543183E-06 * 0.028316;

                        // gal/d to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 1.547228652543183E-06 * 1.699;

                        // gal/d to m3/h
                        case UnitType.CubicMetersPerHour: return data * 1.547228652543183E-06 * 101.9375;

                        // gal/d to m3/d
                        case UnitType.CubicMetersPerDay: return data * 1.547228652543183E-06 * 2446.5;

                        // gal/d to gal/s
                        case UnitType.GallonsPerSecond: return data * 1.547228652543183E-06 * 7.4805195;

                        // gal/d to gal/min
                        case UnitType.GallonsPerMinute: return data * 1.547228652543183E-06 * 448.83117;

                        // gal/d to gal/h
                        case UnitType.GallonsPerHour: return data * 1.547228652543183E-06 * 26929.87;

                        // gal/d to l/s
                        case UnitType.LitersPerSecond: return data * 1.547228652543183E-06 * 28.31605;

                        // gal/d to l/min
                        case UnitType.LitersPerMinute: return data * 1.547228652543183E-06 * 1698.963;

                        // gal/d to l/h
                        case UnitType.LitersPerHour: return data * 1.547228652543183E-06 * 101937.78;

                        // gal/d to MGD
                        case UnitType.MillionGallonsPerDay: return data * 1.547228652543183E-06 * 0.64632;

                        // gal/d to l/d
                        case UnitType.LitersPerDay: return data * 1.547228652543183E-06 * 2.44650672E+06;

                        // gal/d to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 1.547228652543183E-06 * 0.082666;
                    }
                    break;

                // First factor 0.0004087471898630697 ft3/s per m3/d. Example: 1000 m3/d gives
                // 0.4087 ft3/s.
                case UnitType.CubicMetersPerDay:
                    switch (toUnit)
                    {
                        // m3/d to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 0.0004087471898630697 * 1.984;

                        // m3/d to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 0.0004087471898630697;

                        // m3/d to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 0.0004087471898630697 * 60;

                        // m3/d to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 0.0004087471898630697 * 3600;

                        // m3/d to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 0.0004087471898630697 * 86400;

                        // m3/d to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 0.0004087471898630697 * 0.028316;

                        // m3/d to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 0.0004087471898630697 * 1.699;

                        // m3/d to m3/h
                        case UnitType.CubicMetersPerHour: return data * 0.0004087471898630697 * 101.9375;

                        // m3/d to gal/d
                        case UnitType.GallonsPerDay: return data * 0.0004087471898630697 * 646316.883;

                        // m3/d to gal/s
                        case UnitType.GallonsPerSecond: return data * 0.0004087471898630697 * 7.4805195;

                        // m3/d to gal/min
                        case UnitType.GallonsPerMinute: return data * 0.0004087471898630697 * 448.83117;

                        // m3/d to gal/h
                        case UnitType.GallonsPerHour: return data * 0.0004087471898630697 * 26929.87;

                        // m3/d to l/s
                        case UnitType.LitersPerSecond: return data * 0.0004087471898630697 * 28.31605;

                        // m3/d to l/min
                        case UnitType.LitersPerMinute: return data * 0.0004087471898630697 * 1698.963;

                        // m3/d to l/h
                        case UnitType.LitersPerHour: return data * 0.0004087471898630697 * 101937.78;

                        // m3/d to MGD
                        case UnitType.MillionGallonsPerDay: return data * 0.0004087471898630697 * 0.64632;

                        // m3/d to l/d
                        case UnitType.LitersPerDay: return data * 0.0004087471898630697 * 2.44650672E+06;

                        // m3/d to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 0.0004087471898630697 * 0.082666;
                    }
                    break;

                // First factor 0.1336805552074291 ft3/s per gal/s. Example: 1 gal/s *
                // 0.1336805552074291 * 448.83117 gives 60.0 gal/min.
                case UnitType.GallonsPerSecond:
                    switch (toUnit)
                    {
                        // gal/s to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 0.1336805552074291 * 1.984;

                        // gal/s to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 0.1336805552074291;

                        // gal/s to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 0.1336805552074291 * 60;

                        // gal/s to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 0.1336805552074291 * 3600;

                        // gal/s to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 0.1336805552074291 * 86400;

                        // gal/s to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 0.1336805552074291 * 0.028316;

                        // gal/s to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 0.1336805552074291 * 1.699;

                        // gal/s to m3/h
                        case UnitType.CubicMetersPerHour: return data * 0.1336805552074291 * 101.9375;

                        // gal/s to gal/d
                        case UnitType.GallonsPerDay: return data * 0.1336805552074291 * 646316.883;

                        // gal/s to m3/d
                        case UnitType.CubicMetersPerDay: return data * 0.1336805552074291 * 2446.5;

                        // gal/s to gal/min
                        case UnitType.GallonsPerMinute: return data * 0.1336805552074291 * 448.83117;

                        // gal/s to gal/h
                        case UnitType.GallonsPerHour: return data * 0.1336805552074291 * 26929.87;

                        // gal/s to l/s
                        case UnitType.LitersPerSecond: return data * 0.1336805552074291 * 28.31605;

                        // gal/s to l/min
                        case UnitType.LitersPerMinute: return data * 0.1336805552074291 * 1698.963;

                        // gal/s to l/h
                        case UnitType.LitersPerHour: return data * 0.1336805552074291 * 101937.78;

                        // gal/s to MGD
                        case UnitType.MillionGallonsPerDay: return data * 0.1336805552074291 * 0.64632;

                        // gal/s to l/d
                        case UnitType.LitersPerDay: return data * 0.1336805552074291 * 2.44650672E+06;

                        // gal/s to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 0.1336805552074291 * 0.082666;
                    }
                    break;

                // First factor 0.002228009253457152 ft3/s per gal/min. Example: 448.83117 gal/min
                // gives 1 ft3/s.
                case UnitType.GallonsPerMinute:
                    switch (toUnit)
                    {
                        // gal/min to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 0.002228009253457152 * 1.984;

                        // gal/min to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 0.002228009253457152;

                        // gal/min to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 0.002228009253457152 * 60;

                        // gal/min to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 0.002228009253457152 * 3600;

                        // gal/min to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 0.002228009253457152 * 86400;

                        // gal/min to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 0.002228009253457152 * 0.028316;

                        // gal/min to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 0.002228009253457152 * 1.699;

                        // gal/min to m3/h
                        case UnitType.CubicMetersPerHour: return data * 0.002228009253457152 * 101.9375;

                        // gal/min to gal/d
                        case UnitType.GallonsPerDay: return data * 0.002228009253457152 * 646316.883;

                        // gal/min to m3/d
                        case UnitType.CubicMetersPerDay: return data * 0.002228009253457152 * 2446.5;

                        // gal/min to gal/s
                        case UnitType.GallonsPerSecond: return data * 0.002228009253457152 * 7.4805195;

                        // gal/min to gal/h
                        case UnitType.GallonsPerHour: return data * 0.002228009253457152 * 26929.87;

                        // gal/min to l/s
                        case UnitType.LitersPerSecond: return data * 0.002228009253457152 * 28.31605;

                        // gal/min to l/min
                        case UnitType.LitersPerMinute: return data * 0.002228009253457152 * 1698.963;

                        // gal/min to l/h
                        case UnitType.LitersPerHour: return data * 0.002228009253457152 * 101937.78;

                        // gal/min to MGD
                        case UnitType.MillionGallonsPerDay: return data * 0.002228009253457152 * 0.64632;

                        // gal/min to l/d
                        case UnitType.LitersPerDay: return data * 0.002228009253457152 * 2.44650672E+06;

                        // gal/min to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 0.002228009253457152 * 0.082666;
                    }
                    break;

                // First factor 3.713348783339838E-05 ft3/s per gal/h. Example: 26929.87 gal/h
                // gives 1 ft3/s.
                case UnitType.GallonsPerHour:
                    switch (toUnit)
                    {
                        // gal/h to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 3.713348783339838E-05 * 1.984;

                        // gal/h to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 3.713348783339838E-05;

                        // gal/h to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 3.713348783339838E-05 * 60;

                        // gal/h to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 3.713348783339838E-05 * 3600;

                        // gal/h to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 3.713348783339838E-05 * 86400;

                        // gal/h to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 3.713348783339838E-05 * 0.028316;

                        // gal/h to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 3.713348783339838E-05 * 1.699;

                        // gal/h to m3/h
                        case UnitType.CubicMetersPerHour: return data * 3.713348783339838E-05 * 101.9375;

                        // gal/h to gal/d
                        case UnitType.GallonsPerDay: return data * 3.713348783339838E-05 * 646316.883;

                        // gal/h to m3/d
                        case UnitType.CubicMetersPerDay: return data * 3.713348783339838E-05 * 2446.5;

                        // gal/h to gal/s
                        case UnitType.GallonsPerSecond: return data * 3.713348783339838E-05 * 7.4805195;

                        // gal/h to gal/min
                        case UnitType.GallonsPerMinute: return data * 3.713348783339838E-05 * 448.83117;

                        // gal/h to l/s
                        case UnitType.LitersPerSecond: return data * 3.713348783339838E-05 * 28.31605;

                        // gal/h to l/min
                        case UnitType.LitersPerMinute: return data * 3.713348783339838E-05 * 1698.963;

                        // gal/h to l/h
                        case UnitType.LitersPerHour: return data * 3.713348783339838E-05 * 101937.78;

                        // gal/h to MGD
                        case UnitType.MillionGallonsPerDay: return data * 3.713348783339838E-05 * 0.64632;

                        // gal/h to l/d
                        case UnitType.LitersPerDay: return data * 3.713348783339838E-05 * 2.44650672E+06;

                        // gal/h to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 3.713348783339838E-05 * 0.082666;
                    }
                    break;

                // First factor 0.03531566019978069 ft3/s per l/s. Example: 28.31605 l/s gives 1
                // ft3/s.
                case UnitType.LitersPerSecond:
                    switch (toUnit)
                    {
                        // l/s to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 0.03531566019978069 * 1.984;

                        // l/s to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 0.03531566019978069;

                        // l/s to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 0.03531566019978069 * 60;

                        // l/s to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 0.03531566019978069 * 3600;

                        // l/s to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 0.03531566019978069 * 86400;

                        // l/s to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 0.03531566019978069 * 0.028316;

                        // l/s to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 0.03531566019978069 * 1.699;

                        // l/s to m3/h
                        case UnitType.CubicMetersPerHour: return data * 0.03531566019978069 * 101.9375;

                        // l/s to gal/d
                        case UnitType.GallonsPerDay: return data * 0.03531566019978069 * 646316.883;

                        // l/s to m3/d
                        case UnitType.CubicMetersPerDay: return data * 0.03531566019978069 * 2446.5;

                        // l/s to gal/s
                        case UnitType.GallonsPerSecond: return data * 0.03531566019978069 * 7.4805195;

                        // l/s to gal/min
                        case UnitType.GallonsPerMinute: return data * 0.03531566019978069 * 448.83117;

                        // l/s to gal/h
                        case UnitType.GallonsPerHour: return data * 0.03531566019978069 * 26929.87;

                        // l/s to l/min
                        case UnitType.LitersPerMinute: return data * 0.03531566019978069 * 1698.963;

                        // l/s to l/h
                        case UnitType.LitersPerHour: return data * 0.03531566019978069 * 101937.78;

                        // l/s to MGD
                        case UnitType.MillionGallonsPerDay: return data * 0.03531566019978069 * 0.64632;

                        // l/s to l/d
                        case UnitType.LitersPerDay: return data * 0.03531566019978069 * 2.44650672E+06;

                        // l/s to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 0.03531566019978069 * 0.082666;
                    }
                    break;

                // First factor 0.0005885943366630115 ft3/s per l/min. Example: 1698.963 l/min
                // gives 1 ft3/s.
                case UnitType.LitersPerMinute:
                    switch (toUnit)
                    {
                        // l/min to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 0.0005885943366630115 * 1.984;

                        // l/min to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 0.0005885943366630115;

                        // l/min to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 0.0005885943366630115 * 60;

                        // l/min to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 0.0005885943366630115 * 3600;

                        // l/min to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 0.0005885943366630115 * 86400;

                        // l/min to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 0.0005885943366630115 * 0.028316;

                        // l/min to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 0.0005885943366630115 * 1.699;

                        // l/min to m3/h
                        case UnitType.CubicMetersPerHour: return data * 0.0005885943366630115 * 101.9375;

                        // l/min to gal/d
                        case UnitType.GallonsPerDay: return data * 0.0005885943366630115 * 646316.883;

                        // l/min to m3/d
                        case UnitType.CubicMetersPerDay: return data * 0.0005885943366630115 * 2446.5;

                        // l/min to gal/s
                        case UnitType.GallonsPerSecond: return data * 0.0005885943366630115 * 7.4805195;

                        // l/min to gal/min
                        case UnitType.GallonsPerMinute: return data * 0.0005885943366630115 * 448.83117;

                        // l/min to gal/h
                        case UnitType.GallonsPerHour: return data * 0.0005885943366630115 * 26929.87;

                        // l/min to l/s
                        case UnitType.LitersPerSecond: return data * 0.0005885943366630115 * 28.31605;

                        // l/min to l/h
                        case UnitType.LitersPerHour: return data * 0.0005885943366630115 * 101937.78;

                        // l/min to MGD
                        case UnitType.MillionGallonsPerDay: return data * 0.0005885943366630115 * 0.64632;

                        // l/min to l/d
                        case UnitType.LitersPerDay: return data * 0.0005885943366630115 * 2.44650672E+06;

                        // l/min to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 0.0005885943366630115 * 0.082666;
                    }
                    break;

                // First factor 9.809905611050191E-06 ft3/s per l/h. Example: 101937.78 l/h gives 1
                // ft3/s.
                case UnitType.LitersPerHour:
                    switch (toUnit)
                    {
                        // l/h to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 9.809905611050191E-06 * 1.984;

                        // l/h to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 9.809905611050191E-06;

                        // l/h to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 9.809905611050191E-06 * 60;

                        // l/h to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 9.809905611050191E-06 * 3600;

                        // l/h to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 9.809905611050191E-06 * 86400;

                        // l/h to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 9.809905611050191E-06 * 0.028316;

                        // l/h to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 9.809905611050191E-06 * 1.699;

                        // l/h to m3/h
                        case UnitType.CubicMetersPerHour: return data * 9.809905611050191E-06 * 101.9375;

                        // l/h to gal/d
                        case UnitType.GallonsPerDay: return data * 9.809905611050191E-06 * 646316.883;

                        // l/h to m3/d
                        case UnitType.CubicMetersPerDay: return data * 9.809905611050191E-06 * 2446.5;

                        // l/h to gal/s
                        case UnitType.GallonsPerSecond: return data * 9.809905611050191E-06 * 7.4805195;

                        // l/h to gal/min
                        case UnitType.GallonsPerMinute: return data * 9.809905611050191E-06 * 448.83117;

                        // l/h to gal/h
                        case UnitType.GallonsPerHour: return data * 9.809905611050191E-06 * 26929.87;

                        // l/h to l/s
                        case UnitType.LitersPerSecond: return data * 9.809905611050191E-06 * 28.31605;

                        // l/h to l/min
                        case UnitType.LitersPerMinute: return data * 9.809905611050191E-06 * 1698.963;

                        // l/h to MGD
                        case UnitType.MillionGallonsPerDay: return data * 9.809905611050191E-06 * 0.64632;

                        // l/h to l/d
                        case UnitType.LitersPerDay: return data * 9.809905611050191E-06 * 2.44650672E+06;

                        // l/h to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 9.809905611050191E-06 * 0.082666;
                    }
                    break;

                // First factor 1.5472211907414284 ft3/s per MGD. Example: 1 MGD *
                // 1.5472211907414284 * 646316.883 gives about 1,000,000 gal/d.
                case UnitType.MillionGallonsPerDay:
                    switch (toUnit)
                    {
                        // MGD to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 1.5472211907414284 * 1.984;

                        // MGD to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 1.5472211907414284;

                        // MGD to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 1.5472211907414284 * 60;

                        // MGD to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 1.5472211907414284 * 3600;

                        // MGD to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 1.5472211907414284 * 86400;

                        // MGD to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 1.5472211907414284 * 0.028316;

                        // MGD to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 1.5472211907414284 * 1.699;

                        // MGD to m3/h
                        case UnitType.CubicMetersPerHour: return data * 1.5472211907414284 * 101.9375;

                        // MGD to gal/d
                        case UnitType.GallonsPerDay: return data * 1.5472211907414284 * 646316.883;

                        // MGD to m3/d
                        case UnitType.CubicMetersPerDay: return data * 1.5472211907414284 * 2446.5;

                        // MGD to gal/s
                        case UnitType.GallonsPerSecond: return data * 1.5472211907414284 * 7.4805195;

                        // MGD to gal/min
                        case UnitType.GallonsPerMinute: return data * 1.5472211907414284 * 448.83117;

                        // MGD to gal/h
                        case UnitType.GallonsPerHour: return data * 1.5472211907414284 * 26929.87;

                        // MGD to l/s
                        case UnitType.LitersPerSecond: return data * 1.5472211907414284 * 28.31605;

                        // MGD to l/min
                        case UnitType.LitersPerMinute: return data * 1.5472211907414284 * 1698.963;

                        // MGD to l/h
                        case UnitType.LitersPerHour: return data * 1.5472211907414284 * 101937.78;

                        // MGD to l/d
                        case UnitType.LitersPerDay: return data * 1.5472211907414284 * 2.44650672E+06;

                        // MGD to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 1.5472211907414284 * 0.082666;
                    }
                    break;

                // First factor 4.087460671270913E-07 ft3/s per l/d. Example: 2.44650672E+06 l/d
                // gives 1 ft3/s.
                case UnitType.LitersPerDay:
                    switch (toUnit)
                    {
                        // l/d to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 4.087460671270913E-07 * 1.984;

                        // l/d to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 4.087460671270913E-07;

                        // l/d to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 4.087460671270913E-07 * 60;

                        // l/d to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 4.087460671270913E-07 * 3600;

                        // l/d to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 4.087460671270913E-07 * 86400;

                        // l/d to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 4.087460671270913E-07 * 0.028316;

                        // l/d to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 4.087460671270913E-07 * 1.699;

                        // l/d to m3/h
                        case UnitType.CubicMetersPerHour: return data * 4.087460671270913E-07 * 101.9375;

                        // l/d to gal/d
                        case UnitType.GallonsPerDay: return data * 4.087460671270913E-07 * 646316.883;

                        // l/d to m3/d
                        case UnitType.CubicMetersPerDay: return data * 4.087460671270913E-07 * 2446.5;

                        // l/d to gal/s
                        case UnitType.GallonsPerSecond: return data * 4.087460671270913E-07 * 7.4805195;

                        // l/d to gal/min
                        case UnitType.GallonsPerMinute: return data * 4.087460671270913E-07 * 448.83117;

                        // l/d to gal/h
                        case UnitType.GallonsPerHour: return data * 4.087460671270913E-07 * 26929.87;

                        // l/d to l/s
                        case UnitType.LitersPerSecond: return data * 4.087460671270913E-07 * 28.31605;

                        // l/d to l/min
                        case UnitType.LitersPerMinute: return data * 4.087460671270913E-07 * 1698.963;

                        // l/d to l/h
                        case UnitType.LitersPerHour: return data * 4.087460671270913E-07 * 101937.78;

                        // l/d to MGD
                        case UnitType.MillionGallonsPerDay: return data * 4.087460671270913E-07 * 0.64632;

                        // l/d to acre-ft/h
                        case UnitType.AcreFeetPerHour: return data * 4.087460671270913E-07 * 0.082666;
                    }
                    break;

                // First factor 12.096871748965716 ft3/s per acre-ft/h. Example: 1 acre-ft/h gives
                // 12.097 ft3/s, then * 60 = 725.8 ft3/min.
                case UnitType.AcreFeetPerHour:
                    switch (toUnit)
                    {
                        // acre-ft/h to acre-ft/d
                        case UnitType.AcreFeetPerDay: return data * 12.096871748965716 * 1.984;

                        // acre-ft/h to ft3/s
                        case UnitType.CubicFeetPerSecond: return data * 12.096871748965716;

                        // acre-ft/h to ft3/min
                        case UnitType.CubicFeetPerMinute: return data * 12.096871748965716 * 60;

                        // acre-ft/h to ft3/h
                        case UnitType.CubicFeetPerHour: return data * 12.096871748965716 * 3600;

                        // acre-ft/h to ft3/d
                        case UnitType.CubicFeetPerDay: return data * 12.096871748965716 * 86400;

                        // acre-ft/h to m3/s
                        case UnitType.CubicMetersPerSecond: return data * 12.096871748965716 * 0.028316;

                        // acre-ft/h to m3/min
                        case UnitType.CubicMetersPerMinute: return data * 12.096871748965716 * 1.699;

                        // acre-ft/h to m3/h
                        case UnitType.CubicMetersPerHour: return data * 12.096871748965716 * 101.9375;

                        // acre-ft/h to gal/d
                        case UnitType.GallonsPerDay: return data * 12.096871748965716 * 646316.883;

                        // acre-ft/h to m3/d
                        case UnitType.CubicMetersPerDay: return data * 12.096871748965716 * 2446.5;

                        // acre-ft/h to gal/s
                        case UnitType.GallonsPerSecond: return data * 12.096871748965716 * 7.4805195;

                        // acre-ft/h to gal/min
                        case UnitType.GallonsPerMinute: return data * 12.096871748965716 * 448.83117;

                        // acre-ft/h to gal/h
                        case UnitType.GallonsPerHour: return data * 12.096871748965716 * 26929.87;

                        // acre-ft/h to l/s
                        case UnitType.LitersPerSecond: return data * 12.096871748965716 * 28.31605;

                        // acre-ft/h to l/min
                        case UnitType.LitersPerMinute: return data * 12.096871748965716 * 1698.963;

                        // acre-ft/h to l/h
                        case UnitType.LitersPerHour: return data * 12.096871748965716 * 101937.78;

                        // acre-ft/h to MGD
                        case UnitType.MillionGallonsPerDay: return data * 12.096871748965716 * 0.64632;

                        // acre-ft/h to l/d
                        case UnitType.LitersPerDay: return data * 12.096871748965716 * 2.44650672E+06;
                    }
                    break;
            }
            // Reached when the target is not a flow unit, for example GallonsPerMinute to Gallons;
            // the caller then gets 0, not the input.
            return 0;
        }

        /// <summary>
        /// Uses the affine formulas, so unlike the other kinds this is not a plain scale factor and
        /// 0 does not map to 0. Example: 100 C gives 212 F, and 212 F gives 100 C; -40 maps to -40
        /// both ways.
        /// </summary>
        private static double ConvertTemperature(double data, UnitType curUnit, UnitType toUnit)
        {
            if (curUnit == toUnit) { return data; }

            switch (curUnit)
            {
                case UnitType.Celsius:
                    if (toUnit == UnitType.Fahrenheit)
                        return data * 9 / 5 + 32;
                    break;

                case UnitType.Fahrenheit:
                    if (toUnit == UnitType.Celsius)
                        return (5D / 9D) * (data - 32);
                    break;
            }
            // Reached when the target is not the other temperature unit; the result is 0, not the
            // input.
            return 0;
        }

        /// <summary>
        /// Volume conversions go through cubic feet. Each source uses a factor into cubic feet and
        /// then the target's factor per cubic foot: 28316.847 mL, 2.295684E-05 acre-ft, 7.48052
        /// gal, 28.316847 l, 0.02831685 m3. Example: 1 acre-ft * 43560.00216057611 * 7.48052 =
        /// 325851.5 gal.
        /// </summary>
        private static double ConvertVolume(double data, UnitType curUnit, UnitType toUnit)
        {
            if (curUnit == toUnit) { return data; }

            switch (curUnit)
            {
                // 3.531466621266132E-05 cf per mL. Example: 1000 mL gives 0.0353 cf, then *
                // 7.48052 = 0.264 gal.
                case UnitType.Milliliters:
                    switch (toUnit)
                    {
                        // mL to acre-ft, * (3.531466621266132E-05 cf/mL) * (2.295684E-05 acre-ft/cf)
                        case UnitType.AcreFeet: return data * 3.531466621266132E-05 * 2.295684E-05;

                        // mL to cu ft, * (3.531466621266132E-05 cf/mL)
                        case UnitType.CubicFeet: return data * 3.531466621266132E-05;

                        // mL to gal, * (3.531466621266132E-05 cf/mL) * (7.48052 gal/cf)
                        case UnitType.Gallons: return data * 3.531466621266132E-05 * 7.48052;

                        // mL to liters, * (3.531466621266132E-05 cf/mL) * (28.316847 Liters/cf)
                        case UnitType.Liters: return data * 3.531466621266132E-05 * 28.316847;

                        // mL to cu m, * (3.531466621266132E-05 cf/mL) * (0.02831685 m3/cf)
                        case UnitType.CubicMeters: return data * 3.531466621266132E-05 * 2.831685E-02;
                    }
                    break;

                case UnitType.AcreFeet:
                    switch (toUnit)
                    {
                        // acre ft to mL, = 43560.00216057611 * 28316.847
                        case UnitType.Milliliters: return data * 43560.00216057611 * 28316.847;

                        // acre ft to cf, = 43560.00216057611
                        case UnitType.CubicFeet: return data * 43560.00216057611;

                        // acre ft to gal, * (43560.00216057611 cf/acre-ft) * (7.48052 gal/cf) = 43560.00216057611 * 7.48052
                        case UnitType.Gallons: return data * 43560.00216057611 * 7.48052;

                        // acre ft to liters, * (43560.00216057611 cf/acre-ft) * (28.316847 Liters/cf) = 43560.00216057611 * 28.316847
                        case UnitType.Liters: return data * 43560.00216057611 * 28.316847;

                        // acre ft to cm, * (43560.00216057611 cf/acre-ft) * (0.02831685 m3/cf) = 43560.00216057611 * 0.02831685
                        case UnitType.CubicMeters: return data * 43560.00216057611 * 0.02831685;
                    }
                    break;

                // Cubic feet is the base unit, so each case here is a single factor, and these
                // same factors are reused as the second step by the other source units.
                case UnitType.CubicFeet:
                    switch (toUnit)
                    {
                        // cf to mL, = 28316.847
                        case UnitType.Milliliters: return data * 28316.847;

                        // cf to acre ft, * (1 acre-ft/43560 ft3) = 0.00002295684
                        case UnitType.AcreFeet: return data * 2.295684E-05;

                        // cf to gal, * (7.48052 gal/cf) = 7.48052
                        case UnitType.Gallons: return data * 7.48052;

                        // cf to liters, * (28.316847 No. of Liters/cf) = 28.316847
                        case UnitType.Liters: return data * 28.316847;

                        // cf to cm, * (0.02831685 m3/cf) = 0.02831685
                        case UnitType.CubicMeters: return data * 0.02831685;
                    }
                    break;

                // 0.1336805462721843 is 1/7.48052 cf per gallon. Example: 7.48052 gal gives 1 cf,
                // then * 28.316847 = 28.32 l.
                case UnitType.Gallons:
                    switch (toUnit)
                    {
                        // gal to mL, * (1 cf/7.48052 gal) * (28316.847 mL/cf) = 0.1336805462721843 * 28316.847
                        case UnitType.Milliliters: return data * 0.1336805462721843 * 28316.847;

                        // gal to acre ft, * (1 cf/7.48052 gal) * (1 acre-ft/43560 cf) = 0.1336805462721843 * 2.295684E-05
                        case UnitType.AcreFeet: return data * 0.1336805462721843 * 2.295684E-05;

                        // gal to cf, * (1 cf/7.48052 gal) = 0.1336805462721843
                        case UnitType.CubicFeet: return data * 0.1336805462721843;

                        // gal to liters, * (28.316847 Liters/cf) * (1cf/7.48052 gal) = 0.1336805462721843 * 28.316847;
                        case UnitType.Liters: return data * 0.1336805462721843 * 28.316847;

                        // gal to cm, * (1 cf/7.48052 gal) * (0.02831685 m3/cf) = 0.1336805462721843 * 0.02831685;
                        case UnitType.CubicMeters: return data * 0.1336805462721843 * 0.02831685;
                    }
                    break;

                // 0.03531466621266132 cf per liter. Example: 1 l * 0.03531466621266132 * 28316.847
                // gives 1000 mL.
                case UnitType.Liters:
                    switch (toUnit)
                    {
                        // liters to mL, = 0.03531466621266132 * 28316.847
                        case UnitType.Milliliters: return data * 0.03531466621266132 * 28316.847;

                        // liters to acre ft, = 0.03531466621266132 * 2.295684E-05
                        case UnitType.AcreFeet: return data * 0.03531466621266132 * 2.295684E-05;

                        // liters to cf, = 0.03531466621266132
                        case UnitType.CubicFeet: return data * 0.03531466621266132;

                        // liters to gal, * (0.03531466621266132 cf/l) * (7.48052 gal/cf) = 0.03531466621266132 * 7.48052
                        case UnitType.Gallons: return data * 0.03531466621266132 * 7.48052;

                        // liters to cm, * (0.03531466621266132 cf/l) * (0.02831685 m3/cf) = 0.03531466621266132 * 0.02831685
                        case UnitType.CubicMeters: return data * 0.03531466621266132 * 0.02831685;
                    }
                    break;

                // 35.31466247128476 cf per cubic meter. Example: 1 m3 * 35.31466247128476 *
                // 28.316847 gives 1000 l.
                case UnitType.CubicMeters:
                    switch (toUnit)
                    {
                        // cu m to mL, * (35.31466247128476 cf/m3) * (28316.847) = 35.31466247128476 * 28316.847
                        case UnitType.Milliliters: return data * 35.31466247128476 * 28316.847;

                        // cu m to acre ft, = 35.31466247128476 * 2.295684E-05
                        case UnitType.AcreFeet: return data * 35.31466247128476 * 2.295684E-05;

                        // cu m to cf, = 35.31466247128476
                        case UnitType.CubicFeet: return data * 35.31466247128476;

                        // cu m to gal, * (35.31466247128476 cf/m3) * (7.48052 gal/1cf) = 35.31466247128476 * 7.48052
                        case UnitType.Gallons: return data * 35.31466247128476 * 7.48052;

                        // cu m to liters, * (35.31466247128476 cf/m3) * (28.316847 Liters/cf) = 35.31466247128476 * 28.316847
                        case UnitType.Liters: return data * 35.31466247128476 * 28.316847;
                    }
                    break;
            }
            // Reached when the target is not a volume unit; the result is 0, not the input.
            return 0;
        }

        /// <summary>
        /// Area conversions go through square feet. Each source uses a factor into square feet and
        /// then the target's factor per square foot: 929.0304014 sq cm, 144 sq in, 0.09290304 sq m.
        /// Example: 1 sq m * 10.763910416709722 * 144 = 1550 sq in.
        /// </summary>
        private static double ConvertArea(double data, UnitType curUnit, UnitType toUnit)
        {
            if (curUnit == toUnit) { return data; }

            switch (curUnit)
            {
                // 0.0010763910400489074 sq ft per sq cm. Example: 929.0304014 sq cm gives 1 sq ft.
                case UnitType.SquareCentimeters:
                    switch (toUnit)
                    {
                        // sq cm to sq ft, = 0.0010763910400489074
                        case UnitType.SquareFeet: return data * 0.0010763910400489074;

                        // sq cm to sq in, * (144 sq in/1 sq ft) = 0.0010763910400489074 * 144
                        case UnitType.SquareInches: return data * 0.0010763910400489074 * 144;

                        // sq cm to sq m, * (0.09290304 sq m/1 sq ft) = 0.0010763910400489074 * 0.09290304
                        case UnitType.SquareMeters: return data * 0.0010763910400489074 * 0.09290304;
                    }
                    break;

                // Square feet is the base unit, so each case here is a single factor reused as the
                // second step by the other sources.
                case UnitType.SquareFeet:
                    switch (toUnit)
                    {
                        // sq ft to sq cm, = 929.0304014
                        case UnitType.SquareCentimeters: return data * 929.0304014;
                        
                        // sq ft to sq in, * (144 in/1 ft ^ 2) = 144
                        case UnitType.SquareInches: return data * 144;

                        // sq ft to sq m, * (0.3048 m/1 ft) ^ 2 = 0.09290304
                        case UnitType.SquareMeters: return data * 0.09290304;
                    }
                    break;

                // 0.006944444444444444 is 1/144, from square inches to square feet. Example: 144
                // sq in gives 1 sq ft, then * 929.0304014 = 929.03 sq cm.
                case UnitType.SquareInches:
                    switch (toUnit)
                    {
                        // sq in to sq cm, * (1 ft/12 in) ^ 2 * (929.0304014 sq cm/1 sq ft) = 0.006944444444444444 * 929.0304014
                        case UnitType.SquareCentimeters: return data * 0.006944444444444444 * 929.0304014;

                        // sq in to sq ft, * (1 ft/12 in) ^ 2 = 0.006944444444444444
                        case UnitType.SquareFeet: return data * 0.006944444444444444;

                        // sq in to sq m, * (1 ft/12 in) ^ 2 * (0.09290304 sq m/1 sq ft) = 0.006944444444444444 * 0.09290304
                        case UnitType.SquareMeters: return data * 0.006944444444444444 * 0.09290304;
                    }
                    break;

                case UnitType.SquareMeters:
                    switch (toUnit)
                    {
                        // sq m to sq cm, = 10.763910416709722 * 929.0304014
                        case UnitType.SquareCentimeters: return data * 10.763910416709722 * 929.0304014;

                        // sq m to sq ft, * (10.763910416709722/1ft) = 1 * 10.763910416709722
                        case UnitType.SquareFeet: return data * 10.763910416709722;

                        // sq m to sq in, * (1550/1m2) = 1 * 10.763910416709722 * 144
                        case UnitType.SquareInches: return data * 10.763910416709722 * 144;
                    }
                    break;
            }

            // Reached when the target is not an area unit; the result is 0, not the input.
            return 0;
        }
    }
}
