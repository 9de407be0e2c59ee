/*
 * Converts a numeric reading from one unit of measure to another within the same family of
 * quantities. Convert is the single entry point. It returns the value unchanged when the two units
 * match or either side is UM_EMPTY or UM_UNKNOWN; otherwise it picks a private helper by the
 * source unit alone. The distance, flow, volume and area helpers each go through one pivot unit:
 * they divide by the source unit's count per pivot and multiply by the target's count, while
 * temperature, velocity and angular use direct formulas. Any pair the code does not list,
 * including a target from another family, yields the input value unchanged, so no call throws or
 * reports failure. The class holds no state, so calls are independent of each other and of their
 * order.
 */
using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Units of measure and the conversions between them
    /// </summary>
    internal static class Unit
    {
        /// <summary>
        /// Member values are implicit and count from zero in declaration order, so inserting a
        /// member anywhere but the end shifts the numeric value of every member after it. The group
        /// comments are not enforced, and several categories appear in more than one place. Whether
        /// a member actually converts is decided only by the case lists in Convert and the matching
        /// helper tables; every other member passes through unchanged.
        /// </summary>
        public enum UnitType
        {
            //Concentration
            UM_MGPL, UM_GPL, UM_PPM, UM_ME, UM_E, UM_PM, UM_FNU, UM_NTU, UM_TEF, UM_EBC, UM_PERCENT, 
            //Distance
            UM_NM, UM_MM, UM_METER, 
            //Time
            UM_MSEC, UM_SEC, UM_MIN, UM_HRS,             
            //Measurement
            UM_MA, UM_MV, UM_MNTU, UM_MFTU, UM_MTEF, UM_MPCT, UM_COUNT, UM_DEGREE_C, UM_DEGREE_F, UM_PH, UM_MVPH, UM_UA, UM_FLOWRT,
            //Conductivity
            UM_PPT, UM_SPCM, UM_OPCM, UM_SPM, UM_OPM, 
            //Resistivity
            UM_KOHM, UM_MOHM,
            //Concentration
            UM_PPB, UM_UGPL, UM_PCT_SAT, UM_MFNU, UM_FTU, UM_FT, UM_DEG, UM_MMHG, UM_INHG, UM_TORR, UM_PH_C, UM_DAY, 
            // Conductivity
            UM_USPCM, UM_MSPCM, UM_OHM, UM_PCT_C, UM_PPMUS, UM_MMOLPL, UM_KOHMPCM, 
            // Resistivity
            UM_MOHMPCM,
            //Conductivity
            UM_MSPM, UM_USPM,
            //Polarization
            UM_DEGREE,
            //Pressure
            UM_BAR, UM_KPA, UM_PA, UM_PSI, UM_PSIA, UM_PSIG,            
            //Flow
            UM_GPM, UM_GPS, UM_GPH, UM_MGD, UM_LPS, UM_LPM, UM_LPH, UM_M3PS, UM_FT3PS, UM_MPS, UM_FPS,
            //Distance
            UM_CM, UM_FEET, UM_IN, UM_M,
            //Voltge
            UM_VOLTS,
            //Concentration
            UM_AU, UM_NA, UM_NAPPM, UM_UAPPM, UM_NAMG, UM_UAMG, UM_SAL,
            //Volume
            UM_GAL, UM_LTR,
            //Dust
            UM_PCT_1CM,
            //Flow
            UM_M3PH, UM_GPD,
            //Volume,
            UM_ML, UM_AF, UM_CF, UM_M3,
            //Area
            UM_CM2, UM_FT2, UM_IN2, UM_M2,
            //Flow
            UM_AFD, UM_CFM, UM_CFH, UM_CFD, UM_CMM, UM_CMD,

            /// <summary>
            /// UM_EMPTY is one of the two members that Convert treats as carrying no unit. A
            /// conversion to or from it returns the value as given. UM_UNKNOWN below is the other.
            /// </summary>
            UM_GPKG, UM_MILS, UM_PCT_H2S, UM_PCT_LEL, UM_VDC, UM_EMPTY, 
            //Frequency
            UM_HZ, UM_KHZ,
            //Concentration
            UM_MLPL, UM_MLPG, 
            //Frequency
            UM_MHZ,
            //Flow
            UM_FT3PMIN, UM_FT3PHR, UM_M3PMIN, UM_M3PDAY, UM_LPDAY, UM_AFPHR, UM_MLPDAY, 
            //Concentration
            UM_MGPLN, 
            //Temperature
            UM_DEGREE_K,
            //Dust
            UM_PCT660NM, 
            //Voltge
            UM_V660NM,
            //Concentration
            UM_CPERML, 
            //Time
            UM_MS, UM_US, 
            //Concentration
            UM_PCT_O2, 
            //Intensity
            UM_UESM2,
            //Concentration
            UM_KGPL, 
            //Flow
            UM_FT3PD, 
            //Volume
            UM_FT3, 
            //Concentration
            UM_MG, 
            //Flow
            UM_CFS, UM_CMS, UM_CMH,
            //Unknown
            UM_UNKNOWN,
            /// <summary>
            /// UM_RAD comes after UM_UNKNOWN and is converted only to and from UM_DEG, in
            /// ConvertAngular.
            /// </summary>
            UM_RAD,
        };

    /// <summary>
    /// Returns data expressed in toUnit. The family is chosen from fromUnit only. The chosen helper
    /// then looks for toUnit in its own table, so a toUnit from another family (for example UM_MM
    /// to UM_GPM) gives back data unchanged rather than an error. The result alone cannot tell a
    /// real conversion from a pass-through.
    /// </summary>
    public static double Convert(Double data, UnitType fromUnit, UnitType toUnit)
    {
        // Identical units, or UM_EMPTY or UM_UNKNOWN on either side, return before dispatch. These
        // two markers therefore never reach a helper, and the value comes back exactly as passed.
        if ((fromUnit == toUnit) || (fromUnit == UnitType.UM_EMPTY) || (toUnit == UnitType.UM_EMPTY) || (fromUnit == UnitType.UM_UNKNOWN) || (toUnit == UnitType.UM_UNKNOWN))
            return data;
        // Assigned on every path of the switch below, including default, so it is always set
        // before the return.
        double convertedValue;
        // Dispatch on the source unit only. Each case group lists exactly the members its helper
        // has formulas for. A new unit must be added here and to both the outer and inner switches
        // of its helper, or it reaches default and passes through.
        switch (fromUnit)
        {
            // The distance members routed to ConvertDistance. Other members grouped as distance in
            // the enum, such as UM_NM, UM_FEET and UM_M, are not listed and reach the default
            // branch.
            case UnitType.UM_MM:
            case UnitType.UM_METER:
            case UnitType.UM_CM:
            case UnitType.UM_IN:
            // UM_FT is the pivot unit of ConvertDistance: every other distance factor there is
            // expressed as a count per one UM_FT.
            case UnitType.UM_FT:
                convertedValue = ConvertDistance(data, fromUnit, toUnit);
                break;
            // Velocity has only this pair, and ConvertVelocity converts between them with the same
            // 0.3048 factor that distance uses between UM_METER and UM_FT.
            case UnitType.UM_MPS:
            case UnitType.UM_FPS:
                convertedValue = ConvertVelocity(data, fromUnit, toUnit);
                break;
            // These are the nineteen flow members that ConvertFlow's tables cover. Flow-group
            // members outside this list, such as UM_CFS, UM_CMS, UM_CMH, UM_FT3PD, UM_FT3PMIN or
            // UM_M3PDAY, reach the default branch and come back unchanged.
            case UnitType.UM_GPM:
            case UnitType.UM_GPS:
            case UnitType.UM_GPH:
            case UnitType.UM_MGD:
            case UnitType.UM_LPS:
            case UnitType.UM_LPM:
            case UnitType.UM_LPH:
            case UnitType.UM_M3PS:
            case UnitType.UM_FT3PS:
            case UnitType.UM_M3PH:
            case UnitType.UM_GPD:
            case UnitType.UM_CMM:
            case UnitType.UM_CMD:
            case UnitType.UM_AFD:
            case UnitType.UM_CFM:
            case UnitType.UM_CFH:
            case UnitType.UM_CFD:
            case UnitType.UM_LPDAY:
            case UnitType.UM_AFPHR:
                convertedValue = ConvertFlow(data, fromUnit, toUnit);
                break;
            // Volume members for ConvertVolume, which pivots on UM_CF. UM_FT3 is not in this list
            // and passes through unchanged.
            case UnitType.UM_GAL:
            case UnitType.UM_LTR:
            case UnitType.UM_ML:
            case UnitType.UM_AF:
            case UnitType.UM_CF:
            case UnitType.UM_M3:
                convertedValue = ConvertVolume(data, fromUnit, toUnit);
                break;
            // Area members for ConvertArea, which pivots on UM_FT2.
            case UnitType.UM_CM2:
            case UnitType.UM_FT2:
            case UnitType.UM_IN2:
            case UnitType.UM_M2:
                convertedValue = ConvertArea(data, fromUnit, toUnit);
                break;
            // Temperature scales differ by an offset as well as a factor, so they use their own
            // formulas rather than a pivot table.
            case UnitType.UM_DEGREE_C:
            case UnitType.UM_DEGREE_F:
            case UnitType.UM_DEGREE_K:
                convertedValue = ConvertTemperature(data, fromUnit, toUnit);
                break;
            // Angular conversion is keyed on UM_DEG, not on UM_DEGREE or UM_DEGREE_C. Only the
            // UM_DEG and UM_RAD pair is converted.
            case UnitType.UM_DEG:
            case UnitType.UM_RAD:
                convertedValue = ConvertAngular(data, fromUnit, toUnit);
                break;
            default:
                convertedValue = data;    // Not found and Cannot convert
                break;
        }
        return convertedValue;
    }

    /// <summary>
    /// Converts among UM_MM, UM_METER, UM_IN, UM_CM and UM_FT through UM_FT. The value is divided
    /// by the source's count per UM_FT (304.8, 0.3048, 12 or 30.48) and multiplied by the target's
    /// count. For example, 1 UM_METER to UM_IN is 1 × (1/0.3048) × 12 ≈ 39.37. Results carry
    /// ordinary floating-point rounding, so a round trip may differ in the last digits.
    /// </summary>
    private static double ConvertDistance(Double data, UnitType fromUnit, UnitType toUnit)
    { 
        // Equal units return the input. The inner tables have no same-unit entries, so without
        // this check they would still return the input through the initial value; the check only
        // skips the switch.
        if (fromUnit == toUnit)
            return data;

        // Starting from data means any target missing from the inner switch, such as a unit of
        // another family, returns the input unchanged.
        double convertedValue = data;

      switch (fromUnit)
      {
        // Source UM_MM is scaled by 1/304.8 to reach UM_FT and then up to the target. Example: 100
        // UM_MM to UM_CM is 100 × (1/304.8) × 30.48 = 10, up to floating-point rounding.
        case UnitType.UM_MM:
            switch (toUnit)
            {
                case UnitType.UM_METER:
                    convertedValue = data * (1.0 / 304.8) * 0.3048;
                    break;
                case UnitType.UM_IN:
                    convertedValue = data * (1.0 / 304.8) * 12.0;
                    break;
                case UnitType.UM_CM:
                    convertedValue = data * (1.0 / 304.8) * 30.48;
                    break;
                case UnitType.UM_FT:
                    convertedValue = data * (1.0 / 304.8);
                    break;
            }
            break;
        // Source UM_METER is divided by 0.3048 to reach UM_FT. Example: 2 UM_METER to UM_MM is 2 ×
        // (1/0.3048) × 304.8 = 2000.
        case UnitType.UM_METER:
            switch (toUnit)
            {
                case UnitType.UM_MM:
                    convertedValue = data * (1.0 / 0.3048) * 304.8;
                    break;
                case UnitType.UM_IN:
                    convertedValue = data * (1.0 / 0.3048) * 12.0;
                    break;
                case UnitType.UM_CM:
                    convertedValue = data * (1.0 / 0.3048) * 30.48;
                    break;
                case UnitType.UM_FT:
                    convertedValue = data * (1.0 / 0.3048);
                    break;
            }
            break;
        // Source UM_IN counts 12 per UM_FT. Example: 6 UM_IN to UM_CM is 6 × (1/12) × 30.48 =
        // 15.24.
        case UnitType.UM_IN:
            switch (toUnit)
            {
                case UnitType.UM_MM:
                    convertedValue = data * (1.0 / 12.0) * 304.8;
                    break;
                case UnitType.UM_CM:
                    convertedValue = data * (1.0 / 12.0) * 30.48;
                    break;
                case UnitType.UM_FT:
                    convertedValue = data * (1.0 / 12.0);
                    break;
                case UnitType.UM_METER:
                    convertedValue = data * (1.0 / 12.0) * 0.3048;
                    break;
            }
            break;
        // Source UM_CM counts 30.48 per UM_FT. Example: 254 UM_CM to UM_IN is 254 × (1/30.48) × 12
        // = 100.
        case UnitType.UM_CM:
            switch (toUnit)
            {
                case UnitType.UM_MM:
                    convertedValue = data * (1.0 / 30.48) * 304.8;
                    break;
                case UnitType.UM_IN:
                    convertedValue = data * (1.0 / 30.48) * 12.0;
                    break;
                case UnitType.UM_FT:
                    convertedValue = data * (1.0 / 30.48);
                    break;
                case UnitType.UM_METER:
                    convertedValue = data * (1.0 / 30.48) * 0.3048;
                    break;
            }
            break;
        // Source UM_FT is the pivot itself, so each target needs one multiplication by that
        // target's per-UM_FT count. Example: 3 UM_FT to UM_IN is 36.
        case UnitType.UM_FT:
            switch (toUnit)
            {
                case UnitType.UM_MM:
                    convertedValue = data * 304.8;
                    break;
                case UnitType.UM_IN:
                    convertedValue = data * 12.0;
                    break;
                case UnitType.UM_CM:
                    convertedValue = data * 30.48;
                    break;
                case UnitType.UM_METER:
                    convertedValue = data * 0.3048;
                    break;
            }
            break;
       }
        return convertedValue;
    }

    /// <summary>
    /// Converts between UM_MPS and UM_FPS only, with 0.3048 UM_MPS per UM_FPS. Any other
    /// combination returns data unchanged.
    /// </summary>
    private static double ConvertVelocity(Double data, UnitType fromUnit, UnitType toUnit)
    {
        if (fromUnit == toUnit)
            return data;

        double convertedValue = data;

        if (fromUnit == UnitType.UM_MPS)
        {
            // Example: 10 UM_MPS to UM_FPS is 10 × (1/0.3048) ≈ 32.81.
            if ( toUnit == UnitType.UM_FPS )
                convertedValue = data * (1.0 / 0.3048);
        }
        else if (fromUnit == UnitType.UM_FPS)
        {
            // Example: 5 UM_FPS to UM_MPS is 5 × 0.3048 = 1.524.
            if ( toUnit == UnitType.UM_MPS )
                convertedValue = data * 0.3048;
        }
        return convertedValue;

    }

        /// <summary>
        /// Converts among the nineteen flow members routed by Convert, with UM_FT3PS as pivot. Each
        /// unit has one factor giving how many of it equal one UM_FT3PS. The source value is
        /// divided by its own factor and multiplied by the target's. Each factor is written out in
        /// every source block, so changing a unit's factor means editing its divisor in its own
        /// block and its multiplier row in every other block.
        /// </summary>
        private static double ConvertFlow(Double data, UnitType fromUnit, UnitType toUnit)
        {
            // Equal units return the input. No inner table has a same-unit entry, so this only
            // skips the switch.
            if (fromUnit == toUnit)
                return data;

            // Left as data when the target is not in the source's inner switch, which includes
            // every non-flow unit.
            double convertedValue = data;

            // The outer switch picks the source's divisor and the inner switch picks the target's
            // multiplier. Each inner switch lists the other eighteen flow units.
            switch (fromUnit)
            {
                // Source UM_AFD counts 1.984 per UM_FT3PS. Example: 1.984 UM_AFD to UM_CFM is
                // 1.984 × (1/1.984) × 60 = 60.
                case UnitType.UM_AFD:
                    switch (toUnit)
                    {
                        case UnitType.UM_FT3PS:
                            // The UM_FT3PS target needs no multiplier, because it is the pivot.
                            convertedValue = data * (1.0 / 1.984);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 1.984) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 1.984) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 1.984) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 1.984) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 1.984) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 1.984) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 1.984) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 1.984) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 1.984) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 1.984) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 1.984) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 1.984) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 1.984) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 1.984) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 1.984) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 1.984) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 1.984) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_FT3PS is the pivot, so this block has no divisor. Each line here shows
                // a unit's factor in its plainest form, and the other blocks reuse these factors
                // as multipliers and divisors.
                case UnitType.UM_FT3PS:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            // Example: 2 UM_FT3PS to UM_AFD is 2 × 1.984 = 3.968.
                            convertedValue = data * 1.984;
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * 0.082666;
                            break;
                    }
                    break;
                // Source UM_CFM counts 60 per UM_FT3PS. Example: 120 UM_CFM to UM_CFH is 120 ×
                // (1/60) × 3600 = 7200.
                case UnitType.UM_CFM:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 60.0) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            // Example: 90 UM_CFM to UM_FT3PS is 1.5.
                            convertedValue = data * (1.0 / 60.0);
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 60.0) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 60.0) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 60.0) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 60.0) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 60.0) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 60.0) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 60.0) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 60.0) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 60.0) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 60.0) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 60.0) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 60.0) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 60.0) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 60.0) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 60.0) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 60.0) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_CFH counts 3600 per UM_FT3PS. Example: 7200 UM_CFH to UM_CFM is 7200 ×
                // (1/3600) × 60 = 120.
                case UnitType.UM_CFH:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 3600.0) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            convertedValue = data * (1.0 / 3600.0);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 3600.0) * 60.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 3600.0) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 3600.0) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 3600.0) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 3600.0) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 3600.0) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 3600.0) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 3600.0) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 3600.0) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 3600.0) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 3600.0) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 3600.0) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 3600.0) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 3600.0) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 3600.0) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 3600.0) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_CFD counts 86400 per UM_FT3PS. Example: 86400 UM_CFD to UM_CFH is
                // 86400 × (1/86400) × 3600 = 3600.
                case UnitType.UM_CFD:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 86400.0) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            convertedValue = data * (1.0 / 86400.0);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 86400.0) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 86400.0) * 3600.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 86400.0) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 86400.0) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 86400.0) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 86400.0) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 86400.0) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 86400.0) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 86400.0) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 86400.0) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 86400.0) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 86400.0) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 86400.0) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 86400.0) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 86400.0) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 86400.0) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_M3PS counts 0.028316 per UM_FT3PS, so the divisor enlarges the value.
                // Example: 1 UM_M3PS to UM_LPS is 1 × (1/0.028316) × 28.31605 ≈ 1000.
                case UnitType.UM_M3PS:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 0.028316) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            // Example: 0.028316 UM_M3PS to UM_FT3PS is 1.
                            convertedValue = data * (1.0 / 0.028316);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 0.028316) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 0.028316) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 0.028316) * 86400.0;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 0.028316) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 0.028316) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 0.028316) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 0.028316) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 0.028316) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 0.028316) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 0.028316) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 0.028316) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 0.028316) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 0.028316) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 0.028316) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 0.028316) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 0.028316) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_CMM counts 1.699 per UM_FT3PS. Example: 1.699 UM_CMM to UM_M3PH is
                // 1.699 × (1/1.699) × 101.9375 = 101.9375.
                case UnitType.UM_CMM:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 1.699) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            convertedValue = data * (1.0 / 1.699);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 1.699) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 1.699) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 1.699) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 1.699) * 0.028316;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 1.699) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 1.699) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 1.699) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 1.699) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 1.699) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 1.699) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 1.699) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 1.699) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 1.699) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 1.699) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 1.699) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 1.699) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_M3PH counts 101.9375 per UM_FT3PS. Example: 101.9375 UM_M3PH to UM_CMD
                // is 2446.5.
                case UnitType.UM_M3PH:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 101.9375) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            convertedValue = data * (1.0 / 101.9375);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 101.9375) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 101.9375) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 101.9375) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 101.9375) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 101.9375) * 1.699;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 101.9375) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 101.9375) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 101.9375) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 101.9375) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 101.9375) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 101.9375) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 101.9375) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 101.9375) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 101.9375) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 101.9375) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 101.9375) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_GPD counts 646316.883 per UM_FT3PS, so readings shrink sharply toward
                // larger units. Example: 646316.883 UM_GPD to UM_MGD is 0.64632.
                case UnitType.UM_GPD:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 646316.883) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            convertedValue = data * (1.0 / 646316.883);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 646316.883) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 646316.883) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 646316.883) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 646316.883) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 646316.883) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 646316.883) * 101.9375;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 646316.883) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 646316.883) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 646316.883) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 646316.883) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 646316.883) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 646316.883) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 646316.883) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 646316.883) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 646316.883) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 646316.883) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_CMD counts 2446.5 per UM_FT3PS. Example: 2446.5 UM_CMD to UM_CFD is
                // 86400.
                case UnitType.UM_CMD:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 2446.5) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            convertedValue = data * (1.0 / 2446.5);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 2446.5) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 2446.5) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 2446.5) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 2446.5) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 2446.5) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 2446.5) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 2446.5) * 646316.883;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 2446.5) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 2446.5) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 2446.5) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 2446.5) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 2446.5) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 2446.5) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 2446.5) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 2446.5) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 2446.5) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_GPS counts 7.4805195 per UM_FT3PS. Example: 1 UM_GPS to UM_GPM is 1 ×
                // (1/7.4805195) × 448.83116883 ≈ 60.0.
                case UnitType.UM_GPS:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 7.4805195) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            convertedValue = data * (1.0 / 7.4805195);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 7.4805195) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 7.4805195) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 7.4805195) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 7.4805195) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 7.4805195) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 7.4805195) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 7.4805195) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 7.4805195) * 2446.5;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 7.4805195) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 7.4805195) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 7.4805195) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 7.4805195) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 7.4805195) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 7.4805195) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 7.4805195) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 7.4805195) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_GPM counts 448.83116883 per UM_FT3PS. Example: 1 UM_GPM to UM_LPM is 1
                // × (1/448.83116883) × 1698.963 ≈ 3.785.
                case UnitType.UM_GPM:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 448.83116883) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            // Example: 448.83116883 UM_GPM to UM_FT3PS is 1.
                            convertedValue = data * (1.0 / 448.83116883);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 448.83116883) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 448.83116883) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 448.83116883) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 448.83116883) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 448.83116883) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 448.83116883) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 448.83116883) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 448.83116883) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 448.83116883) * 7.4805195;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 448.83116883) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 448.83116883) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 448.83116883) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 448.83116883) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 448.83116883) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 448.83116883) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 448.83116883) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_GPH counts 26929.87 per UM_FT3PS. Example: 26929.87 UM_GPH to UM_GPS
                // is 7.4805195.
                case UnitType.UM_GPH:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 26929.87) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            convertedValue = data * (1.0 / 26929.87);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 26929.87) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 26929.87) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 26929.87) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 26929.87) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 26929.87) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 26929.87) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 26929.87) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 26929.87) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 26929.87) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 26929.87) * 448.83116883;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 26929.87) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 26929.87) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 26929.87) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 26929.87) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 26929.87) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 26929.87) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_LPS counts 28.31605 per UM_FT3PS. Example: 1 UM_LPS to UM_LPM is 1 ×
                // (1/28.31605) × 1698.963 = 60.
                case UnitType.UM_LPS:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 28.31605) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            convertedValue = data * (1.0 / 28.31605);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 28.31605) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 28.31605) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 28.31605) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 28.31605) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 28.31605) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 28.31605) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 28.31605) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 28.31605) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 28.31605) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 28.31605) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 28.31605) * 26929.87;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 28.31605) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 28.31605) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 28.31605) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 28.31605) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 28.31605) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_LPM counts 1698.963 per UM_FT3PS. Example: 60 UM_LPM to UM_LPH is 60 ×
                // (1/1698.963) × 101937.78 = 3600.
                case UnitType.UM_LPM:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 1698.963) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            convertedValue = data * (1.0 / 1698.963);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 1698.963) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 1698.963) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 1698.963) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 1698.963) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 1698.963) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 1698.963) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 1698.963) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 1698.963) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 1698.963) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 1698.963) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 1698.963) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 1698.963) * 28.31605;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 1698.963) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 1698.963) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 1698.963) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 1698.963) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_LPH counts 101937.78 per UM_FT3PS. Example: 3600 UM_LPH to UM_LPS is
                // 3600 × (1/101937.78) × 28.31605 ≈ 1.0.
                case UnitType.UM_LPH:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 101937.78) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            convertedValue = data * (1.0 / 101937.78);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 101937.78) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 101937.78) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 101937.78) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 101937.78) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 101937.78) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 101937.78) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 101937.78) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 101937.78) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 101937.78) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 101937.78) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 101937.78) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 101937.78) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 101937.78) * 1698.963;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 101937.78) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 101937.78) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 101937.78) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_MGD counts 0.64632 per UM_FT3PS. Example: 1 UM_MGD to UM_GPD is 1 ×
                // (1/0.64632) × 646316.883 ≈ 999995.
                case UnitType.UM_MGD:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 0.64632) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            convertedValue = data * (1.0 / 0.64632);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 0.64632) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 0.64632) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 0.64632) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 0.64632) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 0.64632) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 0.64632) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 0.64632) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 0.64632) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 0.64632) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 0.64632) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 0.64632) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 0.64632) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 0.64632) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 0.64632) * 101937.78;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 0.64632) * 2446506.72;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 0.64632) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_LPDAY counts 2446506.72 per UM_FT3PS, the largest factor in this
                // table. Example: 2446506.72 UM_LPDAY to UM_CMD is 2446.5.
                case UnitType.UM_LPDAY:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 2446506.72) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            convertedValue = data * (1.0 / 2446506.72);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 2446506.72) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 2446506.72) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 2446506.72) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 2446506.72) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 2446506.72) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 2446506.72) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 2446506.72) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 2446506.72) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 2446506.72) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 2446506.72) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 2446506.72) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 2446506.72) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 2446506.72) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 2446506.72) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 2446506.72) * 0.64632;
                            break;
                        case UnitType.UM_AFPHR:
                            convertedValue = data * (1.0 / 2446506.72) * 0.082666;
                            break;
                    }
                    break;
                // Source UM_AFPHR counts 0.082666 per UM_FT3PS. Example: 1 UM_AFPHR to UM_AFD is 1
                // × (1/0.082666) × 1.984 ≈ 24.0.
                case UnitType.UM_AFPHR:
                    switch (toUnit)
                    {
                        case UnitType.UM_AFD:
                            convertedValue = data * (1.0 / 0.082666) * 1.984;
                            break;
                        case UnitType.UM_FT3PS:
                            convertedValue = data * (1.0 / 0.082666);
                            break;
                        case UnitType.UM_CFM:
                            convertedValue = data * (1.0 / 0.082666) * 60.0;
                            break;
                        case UnitType.UM_CFH:
                            convertedValue = data * (1.0 / 0.082666) * 3600.0;
                            break;
                        case UnitType.UM_CFD:
                            convertedValue = data * (1.0 / 0.082666) * 86400.0;
                            break;
                        case UnitType.UM_M3PS:
                            convertedValue = data * (1.0 / 0.082666) * 0.028316;
                            break;
                        case UnitType.UM_CMM:
                            convertedValue = data * (1.0 / 0.082666) * 1.699;
                            break;
                        case UnitType.UM_M3PH:
                            convertedValue = data * (1.0 / 0.082666) * 101.9375;
                            break;
                        case UnitType.UM_GPD:
                            convertedValue = data * (1.0 / 0.082666) * 646316.883;
                            break;
                        case UnitType.UM_CMD:
                            convertedValue = data * (1.0 / 0.082666) * 2446.5;
                            break;
                        case UnitType.UM_GPS:
                            convertedValue = data * (1.0 / 0.082666) * 7.4805195;
                            break;
                        case UnitType.UM_GPM:
                            convertedValue = data * (1.0 / 0.082666) * 448.83116883;
                            break;
                        case UnitType.UM_GPH:
                            convertedValue = data * (1.0 / 0.082666) * 26929.87;
                            break;
                        case UnitType.UM_LPS:
                            convertedValue = data * (1.0 / 0.082666) * 28.31605;
                            break;
                        case UnitType.UM_LPM:
                            convertedValue = data * (1.0 / 0.082666) * 1698.963;
                            break;
                        case UnitType.UM_LPH:
                            convertedValue = data * (1.0 / 0.082666) * 101937.78;
                            break;
                        case UnitType.UM_MGD:
                            convertedValue = data * (1.0 / 0.082666) * 0.64632;
                            break;
                        case UnitType.UM_LPDAY:
                            convertedValue = data * (1.0 / 0.082666) * 2446506.72;
                            break;
                    }
                    break;
            }
            // An unmatched target leaves both switches with convertedValue still equal to data.
            return convertedValue;
        }

        /// <summary>
        /// Converts among UM_DEGREE_C, UM_DEGREE_F and UM_DEGREE_K with a separate formula for each
        /// of the six ordered pairs. An offset scale cannot be reached by one multiplier, so no
        /// pivot is used. Any other target returns data unchanged, and no range check is made, so
        /// values below the zero of UM_DEGREE_K still convert arithmetically.
        /// </summary>
        private static double ConvertTemperature(Double data, UnitType fromUnit, UnitType toUnit)
        {
            if (fromUnit == toUnit)
                return data;

            double convertedValue = data;
            switch (fromUnit)
            {
                case UnitType.UM_DEGREE_C:
                    switch (toUnit)
                    {
                        case UnitType.UM_DEGREE_F:
                            // Example: 100 UM_DEGREE_C gives 100 × 9 / 5 + 32 = 212.
                            convertedValue = data * 9.0 / 5.0 + 32.0;
                            break;
                        case UnitType.UM_DEGREE_K:
                            // Example: 25 UM_DEGREE_C gives about 298.15 UM_DEGREE_K.
                            convertedValue = data + 273.15f;
                            break;
                    }
                    break;
                case UnitType.UM_DEGREE_F:
                    switch (toUnit)
                    {
                        case UnitType.UM_DEGREE_C:
                            // The 32 offset is removed before scaling. Example: 212 UM_DEGREE_F
                            // gives (5/9) × 180, about 100.
                            convertedValue = (5.0f / 9.0f) * (data - 32.0);
                            break;
                        case UnitType.UM_DEGREE_K:
                            // This goes through the UM_DEGREE_C formula and then adds the
                            // UM_DEGREE_K offset. Example: 32 UM_DEGREE_F gives 0 + 273.15, about
                            // 273.15.
                            convertedValue = (5.0f / 9.0f) * (data - 32.0) + 273.15f;
                            break;
                    }
                    break;
                case UnitType.UM_DEGREE_K:
                    switch (toUnit)
                    {
                        case UnitType.UM_DEGREE_C:
                            // Example: 373.15 UM_DEGREE_K gives about 100 UM_DEGREE_C.
                            convertedValue = data - 273.15f;
                            break;
                        case UnitType.UM_DEGREE_F:
                            // 1.8 is the 9/5 factor from above. Example: 373.15 UM_DEGREE_K gives
                            // 1.8 × 100 + 32, about 212.
                            convertedValue = 1.8f * (data - 273.15f) + 32.0;
                            break;
                    }
                    break;
            }
            return convertedValue;
        }

        /// <summary>
        /// Converts among UM_ML, UM_AF, UM_CF, UM_GAL, UM_LTR and UM_M3 through UM_CF. Each unit
        /// has a count per UM_CF: 28316.847, 2.295684E-5, 1, 7.48052, 28.316847 and 0.02831685. The
        /// value is divided by the source's count and multiplied by the target's. Any other target
        /// returns data unchanged.
        /// </summary>
        private static double ConvertVolume(Double data, UnitType fromUnit, UnitType toUnit)
        {
            if (fromUnit == toUnit)
                return data;

            // Remains data when the target has no entry in the source's inner switch.
            double convertedValue = data;

            switch (fromUnit)
            {
                // Source UM_ML is divided by 28316.847 to reach UM_CF. Example: 1000 UM_ML to
                // UM_LTR is 1000 × (1/28316.847) × 28.316847 = 1.
                case UnitType.UM_ML:
                    switch (toUnit)
                    {
                        case UnitType.UM_AF:
                            // Both factors are far from 1, so the result for ordinary UM_ML
                            // readings is a very small number. Example: 28316.847 UM_ML gives
                            // 2.295684E-5 UM_AF.
                            convertedValue = data * (1.0 / 28316.847) * 2.295684E-5;
                            break;
                        case UnitType.UM_CF:
                            convertedValue = data * (1.0 / 28316.847);
                            break;
                        case UnitType.UM_GAL:
                            convertedValue = data * (1.0 / 28316.847) * 7.48052;
                            break;
                        case UnitType.UM_LTR:
                            convertedValue = data * (1.0 / 28316.847) * 28.316847;
                            break;
                        case UnitType.UM_M3:
                            convertedValue = data * (1.0 / 28316.847) * 0.02831685;
                            break;
                    }
                    break;
                // Source UM_AF counts only 2.295684E-5 per UM_CF, so dividing by it enlarges the
                // value. Example: 1 UM_AF to UM_CF is about 43560.
                case UnitType.UM_AF:
                    switch (toUnit)
                    {
                        case UnitType.UM_ML:
                            convertedValue = data * (1.0 / 2.295684E-5) * 28316.847;
                            break;
                        case UnitType.UM_CF:
                            convertedValue = data * (1.0 / 2.295684E-5);
                            break;
                        case UnitType.UM_GAL:
                            convertedValue = data * (1.0 / 2.295684E-5) * 7.48052;
                            break;
                        case UnitType.UM_LTR:
                            convertedValue = data * (1.0 / 2.295684E-5) * 28.316847;
                            break;
                        case UnitType.UM_M3:
                            convertedValue = data * (1.0 / 2.295684E-5) * 0.02831685;
                            break;
                    }
                    break;
                // Source UM_CF is the pivot, so each target is one multiplication by its count.
                // Example: 2 UM_CF to UM_GAL is 14.96104.
                case UnitType.UM_CF:
                    switch (toUnit)
                    {
                        case UnitType.UM_ML:
                            convertedValue = data * 28316.847;
                            break;
                        case UnitType.UM_AF:
                            convertedValue = data * 2.295684E-5;
                            break;
                        case UnitType.UM_GAL:
                            convertedValue = data * 7.48052;
                            break;
                        case UnitType.UM_LTR:
                            convertedValue = data * 28.316847;
                            break;
                        case UnitType.UM_M3:
                            convertedValue = data * 0.02831685;
                            break;
                    }
                    break;
                // Source UM_GAL counts 7.48052 per UM_CF. Example: 1 UM_GAL to UM_LTR is 1 ×
                // (1/7.48052) × 28.316847 ≈ 3.785.
                case UnitType.UM_GAL:
                    switch (toUnit)
                    {
                        case UnitType.UM_ML:
                            convertedValue = data * (1.0 / 7.48052) * 28316.847;
                            break;
                        case UnitType.UM_AF:
                            convertedValue = data * (1.0 / 7.48052) * 2.295684E-5;
                            break;
                        case UnitType.UM_CF:
                            convertedValue = data * (1.0 / 7.48052);
                            break;
                        case UnitType.UM_LTR:
                            convertedValue = data * (1.0 / 7.48052) * 28.316847;
                            break;
                        case UnitType.UM_M3:
                            convertedValue = data * (1.0 / 7.48052) * 0.02831685;
                            break;
                    }
                    break;
                // Source UM_LTR counts 28.316847 per UM_CF. Example: 1000 UM_LTR to UM_M3 is 1000
                // × (1/28.316847) × 0.02831685 ≈ 1.0.
                case UnitType.UM_LTR:
                    switch (toUnit)
                    {
                        case UnitType.UM_ML:
                            convertedValue = data * (1.0 / 28.316847) * 28316.847;
                            break;
                        case UnitType.UM_AF:
                            convertedValue = data * (1.0 / 28.316847) * 2.295684E-5;
                            break;
                        case UnitType.UM_CF:
                            convertedValue = data * (1.0 / 28.316847);
                            break;
                        case UnitType.UM_GAL:
                            convertedValue = data * (1.0 / 28.316847) * 7.48052;
                            break;
                        case UnitType.UM_M3:
                            convertedValue = data * (1.0 / 28.316847) * 0.02831685;
                            break;
                    }
                    break;
                // Source UM_M3 counts 0.02831685 per UM_CF. Example: 1 UM_M3 to UM_LTR is 1 ×
                // (1/0.02831685) × 28.316847 ≈ 1000.
                case UnitType.UM_M3:
                    switch (toUnit)
                    {
                        case UnitType.UM_ML:
                            convertedValue = data * (1.0 / 0.02831685) * 28316.847;
                            break;
                        case UnitType.UM_AF:
                            convertedValue = data * (1.0 / 0.02831685) * 2.295684E-5;
                            break;
                        case UnitType.UM_CF:
                            convertedValue = data * (1.0 / 0.02831685);
                            break;
                        case UnitType.UM_GAL:
                            convertedValue = data * (1.0 / 0.02831685) * 7.48052;
                            break;
                        case UnitType.UM_LTR:
                            convertedValue = data * (1.0 / 0.02831685) * 28.316847;
                            break;
                    }
                    break;
            }
            return convertedValue;
        }

        /// <summary>
        /// Converts among UM_CM2, UM_FT2, UM_IN2 and UM_M2 through UM_FT2, whose counts per UM_FT2
        /// are 929.0304014, 1, 144 and 0.09290304. The value is divided by the source's count and
        /// multiplied by the target's. Any other target returns data unchanged.
        /// </summary>
        private static double ConvertArea(Double data, UnitType fromUnit, UnitType toUnit)
        {
            if (fromUnit == toUnit)
                return data;

            // Remains data for any target not listed under the source.
            double convertedValue = data;

            switch (fromUnit)
            {
                // Source UM_CM2 is divided by 929.0304014 to reach UM_FT2. Example: 929.0304014
                // UM_CM2 to UM_IN2 is 144.
                case UnitType.UM_CM2:
                    switch (toUnit)
                    {
                        case UnitType.UM_FT2:
                            convertedValue = data * (1.0 / 929.0304014);
                            break;
                        case UnitType.UM_IN2:
                            convertedValue = data * (1.0 / 929.0304014) * 144.0;
                            break;
                        case UnitType.UM_M2:
                            convertedValue = data * (1.0 / 929.0304014) * 0.09290304;
                            break;
                    }
                    break;
                // Source UM_FT2 is the pivot, so each target is one multiplication. Example: 2
                // UM_FT2 to UM_IN2 is 288.
                case UnitType.UM_FT2:
                    switch (toUnit)
                    {
                        case UnitType.UM_CM2:
                            convertedValue = data * (929.0304014);
                            break;
                        case UnitType.UM_IN2:
                            convertedValue = data * 144.0;
                            break;
                        case UnitType.UM_M2:
                            convertedValue = data * 0.09290304;
                            break;
                    }
                    break;
                // Source UM_IN2 counts 144 per UM_FT2. Example: 1 UM_IN2 to UM_CM2 is 1 × (1/144)
                // × 929.0304014 ≈ 6.4516.
                case UnitType.UM_IN2:
                    switch (toUnit)
                    {
                        case UnitType.UM_CM2:
                            convertedValue = data * (1.0 / 144.0) * 929.0304014;
                            break;
                        case UnitType.UM_FT2:
                            convertedValue = data * (1.0 / 144.0);
                            break;
                        case UnitType.UM_M2:
                            convertedValue = data * (1.0 / 144.0) * 0.09290304;
                            break;
                    }
                    break;
                // Source UM_M2 counts 0.09290304 per UM_FT2. Example: 1 UM_M2 to UM_FT2 ≈ 10.764,
                // and to UM_CM2 ≈ 10000.
                case UnitType.UM_M2:
                    switch (toUnit)
                    {
                        case UnitType.UM_CM2:
                            convertedValue = data * (1.0 / 0.09290304) * 929.0304014;
                            break;
                        case UnitType.UM_FT2:
                            convertedValue = data * (1.0 / 0.09290304);
                            break;
                        case UnitType.UM_IN2:
                            convertedValue = data * (1.0 / 0.09290304) * 144.0;
                            break;
                    }
                    break;
            }
            return convertedValue;
        }

        /// <summary>
        /// Converts between UM_DEG and UM_RAD with the single factor 57.29577951, dividing for
        /// UM_DEG to UM_RAD and multiplying the other way. The value is not wrapped into any range.
        /// Any other target returns data unchanged.
        /// </summary>
        private static double ConvertAngular(Double data, UnitType fromUnit, UnitType toUnit)
        {
            if (fromUnit == toUnit)
                return data;

            double convertedValue = data;

            switch (fromUnit)
            {
                case UnitType.UM_DEG:
                    if (toUnit == UnitType.UM_RAD)
                        convertedValue = data / 57.29577951;
                    break;
                case UnitType.UM_RAD:
                    if (toUnit == UnitType.UM_DEG)
                        convertedValue = data * 57.29577951;
                    break;
            }
            return convertedValue;
        }
    }
}
