/*
 * Converts a measured value between the engineering units named by TNBLUnits.eNBLUnitID. Convert
 * is the entry point. It returns the value unchanged for equal, Empty or Unknown units, picks a
 * unit family from the source unit alone, and hands off to that family's method. Distance, flow,
 * volume and area convert with two multiplications through a pivot unit (feet, cubic feet per
 * second, cubic feet or square feet): the first factor takes the source to the pivot and the
 * second takes the pivot to the target. Velocity and temperature use direct formulas instead. No
 * state is kept, and any unit pair a family method has no case for yields 0.
 */
using System;

namespace Modbus.Garlavia.NBL {
    /// <summary>
    /// Holds only static methods and no fields. Callers use it without creating an instance, and
    /// every result depends on nothing but the three arguments. All methods share one signature:
    /// the value, the unit it is in, and the unit wanted.
    /// </summary>
    public static class TDataConverter {

        #region Distance
        /// <summary>
        /// Converts Distance
        /// </summary>
        public static double ConvertDistance(double data, TNBLUnits.eNBLUnitID curUnit, TNBLUnits.eNBLUnitID toUnit) {

            // Equal units return before the switch, so the input comes back exactly rather than
            // being multiplied to feet and back. A round trip such as Meters to Feet to Meters can
            // differ from the input in its last bits. Convert makes the same check, but this one
            // still matters when a caller uses ConvertDistance directly.
            if (curUnit == toUnit)
                return data;
            // Every source branch multiplies first by its source-to-feet factor and then by a
            // feet-to-target factor taken from the Feet branch. Each leading factor is the
            // reciprocal of the matching Feet-branch factor; for example 1/304.8 =
            // 0.0032808398950131233 for millimeters. To add a distance unit, add its feet-to-unit
            // factor as a case in every branch, add a new branch led by the reciprocal, and list
            // the unit in Convert.
            switch (curUnit) {
                // The leading 0.0032808398950131233 turns millimeters into feet, since 1 ft is
                // 304.8 mm in the Feet branch below.
                case TNBLUnits.eNBLUnitID.Millimeters:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.Meters:
                            // Worked example: 1000 mm × 0.0032808399 = 3.2808399 ft, and × 0.3048
                            // gives 1.0 m.
                            return data * .0032808398950131233d * .3048d;
                        case TNBLUnits.eNBLUnitID.Inches:
                            // 25.4 mm × 0.0032808399 = 0.0833333 ft, and × 12 gives 1.0 in.
                            return data * .0032808398950131233d * 12d;
                        case TNBLUnits.eNBLUnitID.Centimeters:
                            // 10 mm gives 0.032808399 ft, and × 30.48 gives 1.0 cm.
                            return data * .0032808398950131233d * 30.48d;
                        case TNBLUnits.eNBLUnitID.Feet:
                            // Feet is the pivot itself, so this target needs only the
                            // source-to-feet factor and no second multiplication.
                            return data * .0032808398950131233d;
                    }
                    // A target outside the distance units matches no inner case and leaves the
                    // inner switch without returning. The break then leads to the final return 0,
                    // and the same pattern ends every branch below.
                    break;
                // 3.280839895013123 is 1/0.3048, the reciprocal of the feet-to-meters factor in
                // the Feet branch.
                case TNBLUnits.eNBLUnitID.Meters:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.Millimeters:
                            // 2 m × 3.2808399 = 6.5616798 ft, and × 304.8 gives 2000 mm.
                            return data * 3.280839895013123d * 304.8d;
                        case TNBLUnits.eNBLUnitID.Inches:
                            // 1 m gives 3.2808399 ft, and × 12 gives about 39.370 in.
                            return data * 3.280839895013123d * 12d;
                        case TNBLUnits.eNBLUnitID.Centimeters:
                            // 1 m gives 3.2808399 ft, and × 30.48 gives 100.0 cm, with any
                            // difference only in the last floating-point digits.
                            return data * 3.280839895013123d * 30.48d;
                        case TNBLUnits.eNBLUnitID.Feet:
                            // Single factor, because the target is the pivot: 1 m gives 3.2808399
                            // ft.
                            return data * 3.280839895013123d;
                    }
                    break;
                // 0.08333333333333333 is 1/12, turning inches into feet before the feet-to-target
                // factor is applied.
                case TNBLUnits.eNBLUnitID.Inches:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.Millimeters:
                            // 1 in gives 0.0833333 ft, and × 304.8 gives 25.4 mm.
                            return data * .08333333333333333d * 304.8d;
                        case TNBLUnits.eNBLUnitID.Centimeters:
                            // 6 in gives 0.5 ft, and × 30.48 gives 15.24 cm.
                            return data * .08333333333333333d * 30.48d;
                        case TNBLUnits.eNBLUnitID.Feet:
                            // 12 in × 0.0833333 gives 1.0 ft. The target is the pivot, so no
                            // second factor is needed.
                            return data * .08333333333333333d;
                        case TNBLUnits.eNBLUnitID.Meters:
                            // 39.37 in gives 3.2808333 ft, and × 0.3048 gives about 0.99998 m.
                            return data * .08333333333333333d * .3048d;
                    }
                    break;
                // 0.03280839895013123 is 1/30.48, turning centimeters into feet.
                case TNBLUnits.eNBLUnitID.Centimeters:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.Millimeters:
                            // 1 cm gives 0.0328084 ft, and × 304.8 gives 10.0 mm.
                            return data * .03280839895013123d * 304.8d;
                        case TNBLUnits.eNBLUnitID.Inches:
                            // 2.54 cm gives 0.0833333 ft, and × 12 gives 1.0 in.
                            return data * .03280839895013123d * 12d;
                        case TNBLUnits.eNBLUnitID.Feet:
                            // 30.48 cm × 0.0328084 gives 1.0 ft.
                            return data * .03280839895013123d;
                        case TNBLUnits.eNBLUnitID.Meters:
                            // 100 cm gives 3.2808399 ft, and × 0.3048 gives 1.0 m.
                            return data * .03280839895013123d * .3048d;
                    }
                    break;
                // Pivot branch: one multiplication by the feet-to-target factor. The other
                // distance branches reuse these same four numbers as their second factor, so a
                // change here must be matched there.
                case TNBLUnits.eNBLUnitID.Feet:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.Millimeters:
                            // 1 ft × 304.8 gives 304.8 mm. This literal has no d suffix but is
                            // still a double, so the product is double.
                            return data * 304.8;
                        case TNBLUnits.eNBLUnitID.Inches:
                            // The int literal 12 is promoted to double by the multiplication, so
                            // 2.5 ft gives 30.0 in with no truncation.
                            return data * 12;
                        case TNBLUnits.eNBLUnitID.Centimeters:
                            // 1 ft × 30.48 gives 30.48 cm.
                            return data * 30.48;
                        case TNBLUnits.eNBLUnitID.Meters:
                            // 10 ft × 0.3048 gives 3.048 m.
                            return data * .3048;
                    }
                    break;
            }
            // Reached when curUnit is not one of the five distance units or toUnit has no case
            // under it, for example Meters to Celsius. The result is 0, not the input, so a caller
            // cannot tell it apart from a real zero distance.
            return 0;
        } //end convert
        #endregion

        #region Velocity
        /// <summary>
        /// Converts Velocity
        /// </summary>
        public static double ConvertVelocity(double data, TNBLUnits.eNBLUnitID curUnit, TNBLUnits.eNBLUnitID toUnit) {

            // Same early return as the other family methods, so a matching pair comes back
            // untouched. Unlike the other families, velocity has no pivot. Only the two units
            // tested below are handled, each converted to the other with one factor.
            if (curUnit == toUnit)
                return data;
            // A meters-per-second source with any target other than feet per second fails the
            // inner test and drops through to the final return 0.
            if (curUnit == TNBLUnits.eNBLUnitID.MetersPerSecond) {
                // 10 m/s × 3.280839895013123 gives 32.808399 ft/s. The factor is 1/0.3048, the
                // same meters-to-feet factor the distance table uses.
                if (toUnit == TNBLUnits.eNBLUnitID.FeetPerSecond)
                    return data * 3.280839895013123d;
            }
            else if (curUnit == TNBLUnits.eNBLUnitID.FeetPerSecond) {
                // 32.808399 ft/s × 0.3048 gives 10.0 m/s, so the two branches invert each other up
                // to rounding.
                if (toUnit == TNBLUnits.eNBLUnitID.MetersPerSecond)
                    return data * 0.3048d;
            }
            // Any other pair ends here with 0. That includes a velocity source with a non-velocity
            // target, or any source that is neither velocity unit when this method is called
            // directly.
            return 0;
        } //end convert
        #endregion

        #region Flow
        /// <summary>
        /// Converts Flow
        /// </summary>
        public static double ConvertFlow(double data, TNBLUnits.eNBLUnitID curUnit, TNBLUnits.eNBLUnitID toUnit) {

            // Equal flow units return the input before any factor is applied; this is also why no
            // branch below has a case for its own unit.
            if (curUnit == toUnit)
                return data;
            // The pivot is cubic feet per second. The CubicFeetPerSecond branch holds the
            // cfs-to-target factors. Every other branch multiplies first by its own source-to-cfs
            // factor, which is the reciprocal of its cfs-to-source factor, and then by the same
            // cfs-to-target factor. To add a flow unit, add its cfs-to-unit factor as a case in
            // every branch, add a branch led by the reciprocal, and list it among Convert's flow
            // cases.
            switch (curUnit) {
                // .50403225806451616 equals 1/1.984, the reverse of the cfs-to-AcreFeetPerDay
                // factor, so the first multiplication yields cubic feet per second.
                case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            // Target is the pivot, so only the leading factor applies: 1.984
                            // AF/day gives 1.0 cfs.
                            return data * .50403225806451616d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            // 1.984 AF/day gives 1.0 cfs, and × 60 gives 60.0 cfm.
                            return data * .50403225806451616d * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * .50403225806451616d * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            // (24 * 60 * 60) is evaluated in int as 86400, the seconds in a day,
                            // and widens to double in the multiplication. 1 AF/day gives 0.504 cfs
                            // and about 43548.4 cubic feet per day.
                            return data * .50403225806451616d * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            // 1 AF/day gives 0.5040323 cfs, and × 0.028316 gives about 0.014272
                            // m³/s.
                            return data * .50403225806451616d * .028316;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * .50403225806451616d * 1.699;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * .50403225806451616d * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            // 1 AF/day gives 0.5040323 cfs, and × 646316.883 gives about 325764.6
                            // gal/day.
                            return data * .50403225806451616d * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * .50403225806451616d * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * .50403225806451616d * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            // 1.984 AF/day gives 1.0 cfs, and × 448.83117 gives 448.83117 gpm.
                            return data * .50403225806451616d * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * .50403225806451616d * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            return data * .50403225806451616d * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * .50403225806451616d * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * .50403225806451616d * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            // 1.984 AF/day gives 1.0 cfs, and × 0.64632 gives 0.64632 MGD.
                            return data * .50403225806451616d * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * .50403225806451616d * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            // 1.984 AF/day gives 1.0 cfs, and × .082666 gives .082666 AF/h, about
                            // 1/24 of the day figure.
                            return data * .50403225806451616d * .082666d;

                    }
                    // Targets without a case here, meaning any non-flow unit, fall through to
                    // return 0. AcreFeetPerDay itself never gets this far because of the equality
                    // test.
                    break;
                // No leading factor, because the source is already the pivot. These factors form
                // the reference table: every other branch ends its expression with the factor for
                // the same target taken from this list.
                case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            // 1 cfs × 1.984 gives 1.984 AF/day; every other branch multiplies by
                            // this same 1.984 to reach acre-feet per day.
                            return data * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * 60d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * 3600d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            // 24d * 60 * 60 makes the product double from its first operand, while
                            // other branches compute it in int; both give 86400.
                            return data * (24d * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            // 10 cfs × 0.028316 gives 0.28316 m³/s.
                            return data * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            // 1.699 is roughly 60 × 0.028316, keeping cubic meters per minute in
                            // step with cubic meters per second.
                            return data * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            // 101.9375 is roughly 3600 × 0.028316, for cubic meters per hour.
                            return data * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            // 2446.5 is roughly 86400 × 0.028316, for cubic meters per day.
                            return data * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            // 10 cfs × 448.83117 gives 4488.3117 gpm.
                            return data * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            // 2 cfs × 28.31605 gives 56.6321 L/s.
                            return data * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            // 1 cfs × 2446506.72 gives about 2.45 million liters per day; the
                            // double holds this magnitude with room to spare.
                            return data * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            // 1 cfs × 0.082666 gives 0.082666 AF/h.
                            return data * .082666d;

                    }
                    // Unmatched targets, meaning non-flow units, break to the final return 0.
                    break;
                // .016666666666666666 is 1/60, turning cubic feet per minute into cubic feet per
                // second.
                case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * .016666666666666666d * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            // 60 cfm × 1/60 gives 1.0 cfs.
                            return data * .016666666666666666d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * .016666666666666666d * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * .016666666666666666d * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            return data * .016666666666666666d * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * .016666666666666666d * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * .016666666666666666d * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * .016666666666666666d * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * .016666666666666666d * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * .016666666666666666d * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            return data * .016666666666666666d * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * .016666666666666666d * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            // 120 cfm gives 2 cfs, and × 28.31605 gives 56.6321 L/s.
                            return data * .016666666666666666d * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * .016666666666666666d * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * .016666666666666666d * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * .016666666666666666d * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * .016666666666666666d * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * .016666666666666666d * .082666d;

                    }
                    break;
                // .0002777777777777778 is 1/3600, turning cubic feet per hour into cubic feet per
                // second.
                case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * .0002777777777777778d * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * .0002777777777777778d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            // 7200 cfh gives 2 cfs, and × 60 gives 120 cfm.
                            return data * .0002777777777777778d * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * .0002777777777777778d * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            return data * .0002777777777777778d * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * .0002777777777777778d * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * .0002777777777777778d * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * .0002777777777777778d * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * .0002777777777777778d * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * .0002777777777777778d * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            // 3600 cfh gives 1 cfs, and × 448.83117 gives 448.83117 gpm.
                            return data * .0002777777777777778d * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * .0002777777777777778d * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            return data * .0002777777777777778d * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * .0002777777777777778d * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * .0002777777777777778d * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * .0002777777777777778d * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * .0002777777777777778d * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * .0002777777777777778d * .082666d;
                    }
                    break;
                // 1.1574074074074073e-05 is 1/86400, turning cubic feet per day into cubic feet
                // per second.
                case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            // 86400 cfd gives 1 cfs, and × 1.984 gives 1.984 AF/day.
                            return data * 1.1574074074074073e-05 * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * 1.1574074074074073e-05;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * 1.1574074074074073e-05 * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * 1.1574074074074073e-05 * 3600;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            return data * 1.1574074074074073e-05 * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * 1.1574074074074073e-05 * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * 1.1574074074074073e-05 * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            // 86400 cfd gives 1 cfs, and × 646316.883 gives 646316.883 gal/day.
                            return data * 1.1574074074074073e-05 * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * 1.1574074074074073e-05 * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * 1.1574074074074073e-05 * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            return data * 1.1574074074074073e-05 * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * 1.1574074074074073e-05 * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            return data * 1.1574074074074073e-05 * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * 1.1574074074074073e-05 * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * 1.1574074074074073e-05 * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * 1.1574074074074073e-05 * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * 1.1574074074074073e-05 * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * 1.1574074074074073e-05 * .082666d;
                    }
                    break;
                // 35.31572255968357 is 1/0.028316. This branch has no CubicMetersPerSecond case
                // because the equality test has already returned for that pair.
                case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * 35.31572255968357d * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * 35.31572255968357d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * 35.31572255968357d * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * 35.31572255968357d * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * 35.31572255968357d * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            // 1 m³/s gives 35.3157 cfs, and × 1.699 gives about 60.0014 m³/min.
                            // The small excess comes from the rounded table factors meeting in the
                            // product.
                            return data * 35.31572255968357d * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * 35.31572255968357d * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * 35.31572255968357d * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * 35.31572255968357d * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * 35.31572255968357d * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            return data * 35.31572255968357d * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * 35.31572255968357d * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            // 1 m³/s gives 35.3157 cfs, and × 28.31605 gives about 1000.0 L/s.
                            return data * 35.31572255968357d * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * 35.31572255968357d * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * 35.31572255968357d * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * 35.31572255968357d * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * 35.31572255968357d * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * 35.31572255968357d * .082666d;
                    }
                    break;
                // .5885815185403178 is 1/1.699, turning cubic meters per minute into cubic feet
                // per second.
                case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * .5885815185403178d * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * .5885815185403178d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * .5885815185403178d * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * .5885815185403178d * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * .5885815185403178d * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            // 60 m³/min gives 35.31489 cfs, and × 0.028316 gives about 0.99998
                            // m³/s. A round trip through the pivot keeps the rounding of both
                            // table factors.
                            return data * .5885815185403178d * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * .5885815185403178d * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * .5885815185403178d * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * .5885815185403178d * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * .5885815185403178d * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            return data * .5885815185403178d * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * .5885815185403178d * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            return data * .5885815185403178d * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * .5885815185403178d * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * .5885815185403178d * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * .5885815185403178d * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * .5885815185403178d * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * .5885815185403178d * .082666d;
                    }
                    break;
                // .009809932556713672 is 1/101.9375, turning cubic meters per hour into cubic feet
                // per second.
                case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * .009809932556713672d * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * .009809932556713672d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * .009809932556713672d * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * .009809932556713672d * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * .009809932556713672d * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            return data * .009809932556713672d * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * .009809932556713672d * 1.699d;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * .009809932556713672d * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            // 101.9375 m³/h gives 1 cfs, and × 2446.5 gives 2446.5 m³/day, about
                            // 24 times the hourly figure.
                            return data * .009809932556713672d * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * .009809932556713672d * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            return data * .009809932556713672d * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * .009809932556713672d * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            return data * .009809932556713672d * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * .009809932556713672d * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * .009809932556713672d * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * .009809932556713672d * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * .009809932556713672d * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * .009809932556713672d * .082666d;
                    }
                    break;
                // 1.547228652543183e-06 is 1/646316.883, turning gallons per day into cubic feet
                // per second.
                case TNBLUnits.eNBLUnitID.GallonsPerDay:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * 1.547228652543183e-06 * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * 1.547228652543183e-06;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * 1.547228652543183e-06 * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * 1.547228652543183e-06 * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * 1.547228652543183e-06 * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            return data * 1.547228652543183e-06 * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * 1.547228652543183e-06 * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * 1.547228652543183e-06 * 101.9375;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * 1.547228652543183e-06 * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * 1.547228652543183e-06 * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            // 646316.883 gal/day gives 1 cfs, and × 448.83117 gives 448.83117 gpm,
                            // about 1/1440 of the daily figure.
                            return data * 1.547228652543183e-06 * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * 1.547228652543183e-06 * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            return data * 1.547228652543183e-06 * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * 1.547228652543183e-06 * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * 1.547228652543183e-06 * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            // 1,000,000 gal/day gives 1.5472 cfs, and × 0.64632 gives about
                            // 1.000005 MGD.
                            return data * 1.547228652543183e-06 * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * 1.547228652543183e-06 * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * 1.547228652543183e-06 * .082666d;
                    }
                    break;
                // .0004087471898630697 is 1/2446.5, turning cubic meters per day into cubic feet
                // per second.
                case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * .0004087471898630697d * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * .0004087471898630697d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * .0004087471898630697d * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * .0004087471898630697d * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * .0004087471898630697d * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            return data * .0004087471898630697d * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * .0004087471898630697d * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            // 2446.5 m³/day gives 1 cfs, and × 101.9375 gives 101.9375 m³/h.
                            return data * .0004087471898630697d * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * .0004087471898630697d * 646316.883;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * .0004087471898630697d * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            return data * .0004087471898630697d * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * .0004087471898630697d * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            return data * .0004087471898630697d * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * .0004087471898630697d * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * .0004087471898630697d * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * .0004087471898630697d * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * .0004087471898630697d * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * .0004087471898630697d * .082666d;
                    }
                    break;
                // .1336805552074291 is 1/7.4805195, turning gallons per second into cubic feet per
                // second.
                case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * .1336805552074291d * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * .1336805552074291d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * .1336805552074291d * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * .1336805552074291d * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * .1336805552074291d * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            return data * .1336805552074291d * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * .1336805552074291d * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * .1336805552074291d * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * .1336805552074291d * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * .1336805552074291d * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            // 7.4805195 gal/s gives 1 cfs, and × 448.83117 gives 448.83117 gpm, 60
                            // times the per-second figure.
                            return data * .1336805552074291d * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * .1336805552074291d * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            return data * .1336805552074291d * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * .1336805552074291d * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * .1336805552074291d * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * .1336805552074291d * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * .1336805552074291d * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * .1336805552074291d * .082666d;
                    }
                    break;
                // .002228009253457152 is 1/448.83117, turning gallons per minute into cubic feet
                // per second.
                case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * .002228009253457152d * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * .002228009253457152d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * .002228009253457152d * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * .002228009253457152d * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * .002228009253457152d * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            return data * .002228009253457152d * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * .002228009253457152d * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * .002228009253457152d * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * .002228009253457152d * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * .002228009253457152d * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * .002228009253457152d * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * .002228009253457152d * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            // 100 gpm gives 0.2228009 cfs, and × 28.31605 gives about 6.309 L/s.
                            return data * .002228009253457152d * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * .002228009253457152d * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * .002228009253457152d * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * .002228009253457152d * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * .002228009253457152d * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * .002228009253457152d * .082666d;
                    }
                    break;
                // 3.713348783339838e-05 is 1/26929.87, turning gallons per hour into cubic feet
                // per second.
                case TNBLUnits.eNBLUnitID.GallonsPerHour:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * 3.713348783339838e-05 * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * 3.713348783339838e-05;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * 3.713348783339838e-05 * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * 3.713348783339838e-05 * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * 3.713348783339838e-05 * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            return data * 3.713348783339838e-05 * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * 3.713348783339838e-05 * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * 3.713348783339838e-05 * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * 3.713348783339838e-05 * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * 3.713348783339838e-05 * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * 3.713348783339838e-05 * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            // 26929.87 gal/h gives 1 cfs, and × 448.83117 gives 448.83117 gpm.
                            return data * 3.713348783339838e-05 * 448.83117d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            return data * 3.713348783339838e-05 * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * 3.713348783339838e-05 * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * 3.713348783339838e-05 * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * 3.713348783339838e-05 * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * 3.713348783339838e-05 * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * 3.713348783339838e-05 * .082666d;
                    }
                    break;
                // .03531566019978069 is 1/28.31605, the reverse of the cfs-to-liters-per-second
                // factor used as a target in every other branch.
                case TNBLUnits.eNBLUnitID.LitersPerSecond:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * .03531566019978069d * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            // 28.31605 L/s gives 1.0 cfs.
                            return data * .03531566019978069d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * .03531566019978069d * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * .03531566019978069d * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * .03531566019978069d * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            return data * .03531566019978069d * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * .03531566019978069d * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * .03531566019978069d * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * .03531566019978069d * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * .03531566019978069d * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * .03531566019978069d * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            return data * .03531566019978069d * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * .03531566019978069d * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * .03531566019978069d * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * .03531566019978069d * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * .03531566019978069d * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * .03531566019978069d * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * .03531566019978069d * .082666d;
                    }
                    break;
                // .0005885943366630115 is 1/1698.963, turning liters per minute into cubic feet
                // per second.
                case TNBLUnits.eNBLUnitID.LitersPerMinute:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * .0005885943366630115d * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * .0005885943366630115d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * .0005885943366630115d * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * .0005885943366630115d * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * .0005885943366630115d * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            return data * .0005885943366630115d * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * .0005885943366630115d * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * .0005885943366630115d * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * .0005885943366630115d * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * .0005885943366630115d * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * .0005885943366630115d * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            return data * .0005885943366630115d * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * .0005885943366630115d * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            // 1698.963 L/min gives 1 cfs, and × 28.31605 gives 28.31605 L/s.
                            return data * .0005885943366630115d * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * .0005885943366630115d * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * .0005885943366630115d * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * .0005885943366630115d * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * .0005885943366630115d * .082666d;
                    }
                    break;
                // 9.809905611050191e-06 is 1/101937.78, turning liters per hour into cubic feet
                // per second.
                case TNBLUnits.eNBLUnitID.LitersPerHour:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * 9.809905611050191e-06 * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * 9.809905611050191e-06;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * 9.809905611050191e-06 * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * 9.809905611050191e-06 * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * 9.809905611050191e-06 * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            return data * 9.809905611050191e-06 * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * 9.809905611050191e-06 * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * 9.809905611050191e-06 * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * 9.809905611050191e-06 * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * 9.809905611050191e-06 * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * 9.809905611050191e-06 * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            return data * 9.809905611050191e-06 * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * 9.809905611050191e-06 * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            return data * 9.809905611050191e-06 * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            // 101937.78 L/h gives 1 cfs, and × 1698.963 gives 1698.963 L/min.
                            return data * 9.809905611050191e-06 * 1698.963d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * 9.809905611050191e-06 * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * 9.809905611050191e-06 * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * 9.809905611050191e-06 * .082666d;
                    }
                    break;
                // 1.5472211907414284 is 1/0.64632, turning million gallons per day into cubic feet
                // per second.
                case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * 1.5472211907414284d * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * 1.5472211907414284d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * 1.5472211907414284d * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * 1.5472211907414284d * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * 1.5472211907414284d * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            // .028316 has no d suffix, but an unsuffixed decimal literal is
                            // already double in C#, so the product matches the d-suffixed factors
                            // in the other branches.
                            return data * 1.5472211907414284d * .028316;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * 1.5472211907414284d * 1.699;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * 1.5472211907414284d * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            // 1 MGD gives 1.5472212 cfs, and × 646316.883 gives about 999995
                            // gal/day. The two table factors are rounded independently, so the
                            // result is not exactly one million.
                            return data * 1.5472211907414284d * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * 1.5472211907414284d * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * 1.5472211907414284d * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            return data * 1.5472211907414284d * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * 1.5472211907414284d * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            return data * 1.5472211907414284d * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * 1.5472211907414284d * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * 1.5472211907414284d * 101937.78d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * 1.5472211907414284d * 2446506.72d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * 1.5472211907414284d * .082666d;
                    }
                    break;
                // 4.087460671270913e-07 is 1/2446506.72, turning liters per day into cubic feet
                // per second.
                case TNBLUnits.eNBLUnitID.LitersPerDay:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            return data * 4.087460671270913e-07 * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * 4.087460671270913e-07;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * 4.087460671270913e-07 * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * 4.087460671270913e-07 * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            return data * 4.087460671270913e-07 * (24 * 60 * 60);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            return data * 4.087460671270913e-07 * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * 4.087460671270913e-07 * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * 4.087460671270913e-07 * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * 4.087460671270913e-07 * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * 4.087460671270913e-07 * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * 4.087460671270913e-07 * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            return data * 4.087460671270913e-07 * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * 4.087460671270913e-07 * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            return data * 4.087460671270913e-07 * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * 4.087460671270913e-07 * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            // 2446506.72 L/day gives 1 cfs, and × 101937.78 gives 101937.78 L/h.
                            return data * 4.087460671270913e-07 * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * 4.087460671270913e-07 * .64632d;
                        case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                            return data * 4.087460671270913e-07 * .082666d;
                    }
                    break;
                // 12.096871748965716 is 1/0.082666, turning acre-feet per hour into cubic feet per
                // second.
                case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                            // 1 AF/h gives 12.0969 cfs, and × 1.984 gives about 24.0002 AF/day.
                            return data * 12.096871748965716d * 1.984d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                            return data * 12.096871748965716d;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                            return data * 12.096871748965716d * 60;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                            return data * 12.096871748965716d * 3600;
                        case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                            // (60 * 60 * 24) is the same int 86400 as in the other branches, with
                            // the operands in reverse order.
                            return data * 12.096871748965716d * (60 * 60 * 24);
                        case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                            return data * 12.096871748965716d * .028316d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                            return data * 12.096871748965716d * 1.699d;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                            return data * 12.096871748965716d * 101.9375;
                        case TNBLUnits.eNBLUnitID.GallonsPerDay:
                            return data * 12.096871748965716d * 646316.883;
                        case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                            return data * 12.096871748965716d * 2446.5;
                        case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                            return data * 12.096871748965716d * 7.4805195d;
                        case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                            return data * 12.096871748965716d * 448.83117d;
                        case TNBLUnits.eNBLUnitID.GallonsPerHour:
                            return data * 12.096871748965716d * 26929.87d;
                        case TNBLUnits.eNBLUnitID.LitersPerSecond:
                            return data * 12.096871748965716d * 28.31605d;
                        case TNBLUnits.eNBLUnitID.LitersPerMinute:
                            return data * 12.096871748965716d * 1698.963d;
                        case TNBLUnits.eNBLUnitID.LitersPerHour:
                            return data * 12.096871748965716d * 101937.78d;
                        case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                            return data * 12.096871748965716d * .64632d;
                        case TNBLUnits.eNBLUnitID.LitersPerDay:
                            return data * 12.096871748965716d * 2446506.72d;
                    }
                    break;
                // Covers any source that is not a flow unit, which can only arrive when this
                // method is called directly. It shares the final return 0 with unmatched targets.
                default:
                    break;
            }

            // Result for any unmatched pair, for example GallonsPerMinute to Celsius. It is 0
            // rather than the input value, unlike the fallback in Convert, which returns data
            // unchanged.
            return 0;
        } //end convert
        #endregion

        #region Temperature
        /// <summary>
        /// Temperature uses offset formulas instead of a pivot factor, because Celsius, Fahrenheit
        /// and Kelvin differ in both scale and zero point. Each of the three source branches
        /// converts straight to the other two. Equal units return the input first, as in the other
        /// family methods.
        /// </summary>
        public static double ConvertTemperature(double data, TNBLUnits.eNBLUnitID curUnit, TNBLUnits.eNBLUnitID toUnit) {

            if (curUnit == toUnit)
                return data;
            switch (curUnit) {
                case TNBLUnits.eNBLUnitID.Celsius:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.Fahrenheit:
                            // 100 °C × 9.0 / 5.0 + 32.0 gives 212 °F. The multiply and divide run
                            // left to right in double, and -40 °C gives -40 °F.
                            return (data * 9.0 / 5.0 + 32.0);
                        case TNBLUnits.eNBLUnitID.Kelvin:
                            // Adds 273.15, so 0 °C gives 273.15 K. Inputs below -273.15 °C come
                            // back as negative values with no range check.
                            return (data + 273.15d);
                    }
                    break;
                case TNBLUnits.eNBLUnitID.Fahrenheit:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.Celsius:
                            // 5.0d / 9.0d is a double ratio of about 0.5556, whereas integer 5 / 9
                            // would be 0. 212 °F minus 32 gives 180, and × 0.5556 gives 100 °C.
                            return ((5.0d / 9.0d) * (data - 32.0));
                        case TNBLUnits.eNBLUnitID.Kelvin:
                            // Goes through Celsius inline and adds the Kelvin offset: 32 °F gives
                            // 0 °C and then 273.15 K.
                            return ((5.0d / 9.0d) * (data - 32.0) + 273.15);
                    }
                    break;
                case TNBLUnits.eNBLUnitID.Kelvin:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.Celsius:
                            // 373.15 K minus 273.15 gives 100 °C.
                            return (data - 273.15d);
                        case TNBLUnits.eNBLUnitID.Fahrenheit:
                            // 1.8 is 9/5: 373.15 K gives 100, and × 1.8 + 32 gives 212 °F.
                            return (1.8d * (data - 273.15) + 32.0);
                    }
                    break;
            }
            // Reached when a temperature source has a non-temperature target, and the method
            // returns 0. 0 is also a real Celsius or Fahrenheit reading, so this case cannot be
            // detected from the result.
            return 0;
        } //end convert
        #endregion

        #region Volume
        /// <summary>
        /// The pivot is cubic feet. The CubicFeet branch holds the cubic-foot-to-target factors,
        /// and every other branch first multiplies by the reciprocal of its own entry there. To add
        /// a volume unit, add a case in each branch, a new branch led by the reciprocal, and an
        /// entry in Convert's volume group.
        /// </summary>
        public static double ConvertVolume(double data, TNBLUnits.eNBLUnitID curUnit, TNBLUnits.eNBLUnitID toUnit) {

            if (curUnit == toUnit)
                return data;
            switch (curUnit) {
                // 3.531466621266132e-05 is 1/28316.847, turning milliliters into cubic feet.
                case TNBLUnits.eNBLUnitID.Milliliters:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.AcreFeet:
                            // Two small factors multiply: 1,000,000 mL gives 35.3147 ft³, and ×
                            // 0.00002295684 gives about 0.00081071 acre-feet.
                            return data * 3.531466621266132e-05 * .00002295684d;
                        case TNBLUnits.eNBLUnitID.CubicFeet:
                            return data * 3.531466621266132e-05;
                        case TNBLUnits.eNBLUnitID.Gallons:
                            // 28316.847 mL gives 1 ft³, and × 7.48052 gives 7.48052 gal.
                            return data * 3.531466621266132e-05 * 7.48052d;
                        case TNBLUnits.eNBLUnitID.Liters:
                            // 1000 mL gives 0.0353147 ft³, and × 28.316847 gives about 1.0 L.
                            return data * 3.531466621266132e-05 * 28.316847d;
                        case TNBLUnits.eNBLUnitID.CubicMeters:
                            return data * 3.531466621266132e-05 * .02831685d;
                    }
                    break;
                // 43560.00216057611 is 1/0.00002295684, turning acre-feet into cubic feet.
                case TNBLUnits.eNBLUnitID.AcreFeet:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.Milliliters:
                            // 1 acre-foot gives 43560.002 ft³, and × 28316.847 gives about
                            // 1.2335e9 mL.
                            return data * 43560.00216057611d * 28316.847d;
                        case TNBLUnits.eNBLUnitID.CubicFeet:
                            return data * 43560.00216057611d;
                        case TNBLUnits.eNBLUnitID.Gallons:
                            // 1 acre-foot gives 43560.002 ft³, and × 7.48052 gives about 325851.5
                            // gal.
                            return data * 43560.00216057611d * 7.48052d;
                        case TNBLUnits.eNBLUnitID.Liters:
                            return data * 43560.00216057611d * 28.316847d;
                        case TNBLUnits.eNBLUnitID.CubicMeters:
                            // 1 acre-foot gives 43560.002 ft³, and × 0.02831685 gives about
                            // 1233.48 m³.
                            return data * 43560.00216057611d * .02831685d;
                    }
                    break;
                // Pivot branch: one multiplication per target. These factors reappear as the
                // second factor in every other volume branch, so a change here must be matched
                // there.
                case TNBLUnits.eNBLUnitID.CubicFeet:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.Milliliters:
                            // 1 ft³ × 28316.847 gives 28316.847 mL, 1000 times the liter factor
                            // below.
                            return data * 28316.847d;
                        case TNBLUnits.eNBLUnitID.AcreFeet:
                            // 43560 ft³ × 0.00002295684 gives about 1.0 acre-foot.
                            return data * .00002295684d;
                        case TNBLUnits.eNBLUnitID.Gallons:
                            // 10 ft³ × 7.48052 gives 74.8052 gal.
                            return data * 7.48052d;
                        case TNBLUnits.eNBLUnitID.Liters:
                            return data * 28.316847d;
                        case TNBLUnits.eNBLUnitID.CubicMeters:
                            // 100 ft³ × 0.02831685 gives about 2.8317 m³.
                            return data * .02831685d;
                    }
                    break;
                // 0.1336805462721843 is 1/7.48052, turning gallons into cubic feet.
                case TNBLUnits.eNBLUnitID.Gallons:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.Milliliters:
                            return data * 0.1336805462721843d * 28316.847d;
                        case TNBLUnits.eNBLUnitID.AcreFeet:
                            return data * 0.1336805462721843d * .00002295684d;
                        case TNBLUnits.eNBLUnitID.CubicFeet:
                            return data * 0.1336805462721843d;
                        case TNBLUnits.eNBLUnitID.Liters:
                            // 10 gal gives 1.3368 ft³, and × 28.316847 gives about 37.854 L.
                            return data * 0.1336805462721843d * 28.316847d;
                        case TNBLUnits.eNBLUnitID.CubicMeters:
                            return data * 0.1336805462721843d * .02831685d;
                    }
                    break;
                // .03531466621266132 is 1/28.316847, turning liters into cubic feet.
                case TNBLUnits.eNBLUnitID.Liters:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.Milliliters:
                            return data * .03531466621266132d * 28316.847d;
                        case TNBLUnits.eNBLUnitID.AcreFeet:
                            return data * .03531466621266132d * .00002295684d;
                        case TNBLUnits.eNBLUnitID.CubicFeet:
                            return data * .03531466621266132d;
                        case TNBLUnits.eNBLUnitID.Gallons:
                            return data * .03531466621266132d * 7.48052d;
                        case TNBLUnits.eNBLUnitID.CubicMeters:
                            // 1000 L gives 35.3147 ft³, and × 0.02831685 gives about 1.0 m³.
                            return data * .03531466621266132d * .02831685d;
                    }
                    break;
                // 35.31466247128476 is 1/0.02831685, turning cubic meters into cubic feet.
                case TNBLUnits.eNBLUnitID.CubicMeters:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.Milliliters:
                            return data * 35.31466247128476d * 28316.847d;
                        case TNBLUnits.eNBLUnitID.AcreFeet:
                            return data * 35.31466247128476d * .00002295684d;
                        case TNBLUnits.eNBLUnitID.CubicFeet:
                            return data * 35.31466247128476d;
                        case TNBLUnits.eNBLUnitID.Gallons:
                            return data * 35.31466247128476d * 7.48052d;
                        case TNBLUnits.eNBLUnitID.Liters:
                            // 1 m³ gives 35.3147 ft³, and × 28.316847 gives about 1000.0 L.
                            return data * 35.31466247128476d * 28.316847d;
                    }
                    break;
            }
            // A volume source with a non-volume target breaks out of its branch and gets 0, as in
            // the other family methods.
            return 0;
        } //end convert
        #endregion

        #region Area
        /// <summary>
        /// The pivot is square feet, with the same two-factor pattern as distance and volume. The
        /// SquareFeet branch holds the target factors, and the other branches lead with their
        /// reciprocals. Equal units return the input unchanged.
        /// </summary>
        public static double ConvertArea(double data, TNBLUnits.eNBLUnitID curUnit, TNBLUnits.eNBLUnitID toUnit) {

            if (curUnit == toUnit)
                return data;
            switch (curUnit) {
                // .0010763910400489074 is 1/929.0304014, turning square centimeters into square
                // feet.
                case TNBLUnits.eNBLUnitID.SquareCentimeters:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.SquareFeet:
                            return data * .0010763910400489074;
                        case TNBLUnits.eNBLUnitID.SquareInches:
                            // 144 is an int literal promoted to double by the multiplication:
                            // 929.03 cm² gives 1 ft², and × 144 gives 144 in².
                            return data * .0010763910400489074 * 144;
                        case TNBLUnits.eNBLUnitID.SquareMeters:
                            // 10000 cm² gives 10.7639 ft², and × 0.09290304 gives about 1.0 m².
                            return data * .0010763910400489074 * .09290304d;
                    }
                    break;
                case TNBLUnits.eNBLUnitID.SquareFeet:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.SquareCentimeters:
                            // 1 ft² × 929.0304014 gives about 929.03 cm², the reciprocal of the
                            // leading factor in the SquareCentimeters branch.
                            return data * 929.0304014d;
                        case TNBLUnits.eNBLUnitID.SquareInches:
                            return data * 144d;
                        case TNBLUnits.eNBLUnitID.SquareMeters:
                            // 10 ft² × 0.09290304 gives 0.9290304 m².
                            return data * .09290304d;
                    }
                    break;
                // .006944444444444444 is 1/144, turning square inches into square feet.
                case TNBLUnits.eNBLUnitID.SquareInches:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.SquareCentimeters:
                            // 144 in² gives 1 ft², and × 929.0304014 gives about 929.03 cm².
                            return data * .006944444444444444 * 929.0304014;
                        case TNBLUnits.eNBLUnitID.SquareFeet:
                            return data * .006944444444444444;
                        case TNBLUnits.eNBLUnitID.SquareMeters:
                            return data * .006944444444444444 * .09290304;
                    }
                    break;
                // 10.763910416709722 is 1/0.09290304, turning square meters into square feet.
                case TNBLUnits.eNBLUnitID.SquareMeters:
                    switch (toUnit) {
                        case TNBLUnits.eNBLUnitID.SquareCentimeters:
                            return data * 10.763910416709722 * 929.0304014;
                        case TNBLUnits.eNBLUnitID.SquareFeet:
                            return data * 10.763910416709722;
                        case TNBLUnits.eNBLUnitID.SquareInches:
                            // 1 m² gives 10.7639 ft², and × 144 gives about 1550.0 in².
                            return data * 10.763910416709722 * 144;
                    }
                    break;
            }
            // An area source with a non-area target breaks out and gets 0.
            return 0;
        } //end convert
        #endregion

        #region Main Convert
        /// <summary>
        /// The public entry. It routes by the source unit only and never checks that the target
        /// belongs to the same family. A cross-family pair such as Meters to Gallons is passed to
        /// ConvertDistance and comes back as 0, not as the input.
        /// </summary>
        public static double Convert(double data, TNBLUnits.eNBLUnitID curUnit, TNBLUnits.eNBLUnitID toUnit) {

            // The equality test comes first, so a value tagged with matching units passes through
            // even when that unit belongs to no family.
            if (curUnit == toUnit)
                return data;
            // Empty or Unknown on either side means no factor can be chosen, so the raw value is
            // returned rather than 0. These four checks run before the switch, so the family
            // methods never receive these ids through this path.
            if (curUnit == TNBLUnits.eNBLUnitID.Empty)
                return data;
            if (toUnit == TNBLUnits.eNBLUnitID.Empty)
                return data;
            if (curUnit == TNBLUnits.eNBLUnitID.Unknown)
                return data;
            if (toUnit == TNBLUnits.eNBLUnitID.Unknown)
                return data;

            // Each group of case labels lists the sources that the matching family method has a
            // branch for, which keeps the routing in step with the family switches. A unit added
            // to a family method but not listed here falls to default and returns the input
            // unconverted.
            switch (curUnit) {
                case TNBLUnits.eNBLUnitID.Millimeters:
                case TNBLUnits.eNBLUnitID.Meters:
                case TNBLUnits.eNBLUnitID.Feet:
                case TNBLUnits.eNBLUnitID.Centimeters:
                case TNBLUnits.eNBLUnitID.Inches:
                    // Example: Convert(1000, Millimeters, Meters) reaches ConvertDistance and
                    // returns 1.0.
                    return TDataConverter.ConvertDistance(data, curUnit, toUnit);
                case TNBLUnits.eNBLUnitID.MetersPerSecond:
                case TNBLUnits.eNBLUnitID.FeetPerSecond:
                    // Example: Convert(10, MetersPerSecond, FeetPerSecond) returns 32.808399. Any
                    // other velocity target returns 0.
                    return TDataConverter.ConvertVelocity(data, curUnit, toUnit);
                case TNBLUnits.eNBLUnitID.GallonsPerMinute:
                case TNBLUnits.eNBLUnitID.GallonsPerSecond:
                case TNBLUnits.eNBLUnitID.GallonsPerHour:
                case TNBLUnits.eNBLUnitID.MillionGallonsPerDay:
                case TNBLUnits.eNBLUnitID.LitersPerSecond:
                case TNBLUnits.eNBLUnitID.LitersPerMinute:
                case TNBLUnits.eNBLUnitID.LitersPerHour:
                case TNBLUnits.eNBLUnitID.CubicMetersPerSecond:
                case TNBLUnits.eNBLUnitID.CubicFeetPerSecond:
                case TNBLUnits.eNBLUnitID.CubicMetersPerHour:
                case TNBLUnits.eNBLUnitID.GallonsPerDay:
                case TNBLUnits.eNBLUnitID.AcreFeetPerDay:
                case TNBLUnits.eNBLUnitID.CubicFeetPerMinute:
                case TNBLUnits.eNBLUnitID.CubicFeetPerHour:
                case TNBLUnits.eNBLUnitID.CubicFeetPerDay:
                case TNBLUnits.eNBLUnitID.CubicMetersPerMinute:
                case TNBLUnits.eNBLUnitID.CubicMetersPerDay:
                case TNBLUnits.eNBLUnitID.LitersPerDay:
                case TNBLUnits.eNBLUnitID.AcreFeetPerHour:
                    // Example: Convert(10, CubicFeetPerSecond, GallonsPerMinute) reaches
                    // ConvertFlow and returns 4488.3117.
                    return TDataConverter.ConvertFlow(data, curUnit, toUnit);
                case TNBLUnits.eNBLUnitID.Celsius:
                case TNBLUnits.eNBLUnitID.Fahrenheit:
                case TNBLUnits.eNBLUnitID.Kelvin:
                    // Example: Convert(100, Celsius, Fahrenheit) reaches ConvertTemperature and
                    // returns 212.
                    return TDataConverter.ConvertTemperature(data, curUnit, toUnit);
                case TNBLUnits.eNBLUnitID.Gallons:
                case TNBLUnits.eNBLUnitID.Liters:
                case TNBLUnits.eNBLUnitID.Milliliters:
                case TNBLUnits.eNBLUnitID.AcreFeet:
                case TNBLUnits.eNBLUnitID.CubicFeet:
                case TNBLUnits.eNBLUnitID.CubicMeters:
                    // Example: Convert(10, Gallons, Liters) reaches ConvertVolume and returns
                    // about 37.854.
                    return TDataConverter.ConvertVolume(data, curUnit, toUnit);
                case TNBLUnits.eNBLUnitID.SquareCentimeters:
                case TNBLUnits.eNBLUnitID.SquareFeet:
                case TNBLUnits.eNBLUnitID.SquareInches:
                case TNBLUnits.eNBLUnitID.SquareMeters:
                    // Example: Convert(1, SquareMeters, SquareInches) reaches ConvertArea and
                    // returns about 1550.0.
                    return TDataConverter.ConvertArea(data, curUnit, toUnit);
                // Source ids that appear in no group above come back unchanged, matching the Empty
                // and Unknown handling and unlike the 0 that the family methods return for
                // unmatched targets.
                default: {
                        return data;
                    }
            }//switch

        } //end convert


        #endregion
    }//class TDataConverter
}//namespace Modbus.Garlavia.NBL
