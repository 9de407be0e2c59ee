using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// PalmerBowlus Flume Class.
    /// </summary>
    public class FlumePB : PrimaryDeviceBase
    {
        #region Private Data Types
        /// <summary>
        /// Flume size.
        /// </summary>
        private enum FlumeSizeType
        {
            /// <summary>
            /// Flume size four inches
            /// </summary>
            FLUME_SZ_4_IN = 0,

            /// <summary>
            /// Flume size six inches
            /// </summary>
            FLUME_SZ_6_IN,

            /// <summary>
            /// Flume size eight inches
            /// </summary>
            FLUME_SZ_8_IN,

            /// <summary>
            /// Flume size ten inches
            /// </summary>
            FLUME_SZ_10_IN,

            /// <summary>
            /// Flume size twelve inches
            /// </summary>
            FLUME_SZ_12_FT,

            /// <summary>
            /// Flume size fifteen inches
            /// </summary>
            FLUME_SZ_15_FT,

            /// <summary>
            /// Flume size eighteen inches
            /// </summary>
            FLUME_SZ_18_FT,

            /// <summary>
            /// Flume size twenty-one inches
            /// </summary>
            FLUME_SZ_21_FT,

            /// <summary>
            /// Flume size twenty-four inches
            /// </summary>
            FLUME_SZ_24_FT,

            /// <summary>
            /// Flume size twenty-seven inches
            /// </summary>
            FLUME_SZ_27_FT,

            /// <summary>
            /// Flume size thirty inches
            /// </summary>
            FLUME_SZ_30_FT,

            /// <summary>
            /// Flume size thirty-six inches
            /// </summary>
            FLUME_SZ_36_FT,

            /// <summary>
            /// Flume size forty-two inches
            /// </summary>
            FLUME_SZ_42_FT,

            /// <summary>
            /// Flume size forty-eight inches
            /// </summary>
            FLUME_SZ_48_FT,

            /// <summary>
            /// Flume size sixty inches
            /// </summary>
            FLUME_SZ_60_FT,

            /// <summary>
            /// Flume size seventy-two inches
            /// </summary>
            FLUME_SZ_72_FT,

            /// <summary>
            /// Flume size number.
            /// </summary>
            FLUME_SZ_NUM
        }

        /// <summary>
        /// Table data structure.
        /// </summary>
        private struct DataTblStruct
        {
            /// <summary>
            /// Gets or sets a value indicating the width of the data table in inches.
            /// </summary>
            public double WidthIn { get; set; }

            /// <summary>
            /// Gets or sets a value indicating the minimum head value in feet.
            /// </summary>
            public double MinHeadFt { get; set; }

            /// <summary>
            /// Gets or sets a value indicating the maximum head value in feet.
            /// </summary>
            public double MaxHeadFt { get; set; }

            /// <summary>
            /// Gets or sets a value indicating the list of coefficients.
            /// </summary>
            public double[] Coef { get; set; }
        }
        #endregion // Private Data Types

        #region Data Table and Constants

        /// <summary>
        /// The data table.
        /// </summary>
        private static readonly DataTblStruct[] TABLEDATA = {
                             // Minimum Maximum
                             // head    head     0th      1st        2nd        3rd        4th        5th        6th        7th       8th
            new DataTblStruct { WidthIn = 4, MinHeadFt = 0.06, MaxHeadFt = 0.25, Coef = new[] {
                                  -0.000491374, +0.0522190, +1.815283, -3.352818, +7.682511, +79.03880, +113.3232, -2711.151, +5131.661 } },
            new DataTblStruct { WidthIn = 6, MinHeadFt = 0.07, MaxHeadFt = 0.35, Coef = new[] {
                                  -0.000252012, +0.0519320, +2.872653, -5.988129, +5.207215, +69.22870,  -89.3457,   -348.922,   +572.806 } },
            new DataTblStruct { WidthIn = 8, MinHeadFt = 0.09, MaxHeadFt = 0.50, Coef = new[] {
                                  -0.002211174, +0.1440560, +2.644594, -2.468403, +1.537941, +18.92084,   +4.94860,  -123.611,   +119.943 } },
            new DataTblStruct { WidthIn = 10, MinHeadFt = 0.11, MaxHeadFt = 0.60, Coef = new[] {
                                  -0.002568036, +0.1570070, +3.717063, -7.279155, +12.95768, +10.04462,  -30.7575,    -3.98900,   +20.724 } },
            new DataTblStruct { WidthIn = 12, MinHeadFt = 0.12, MaxHeadFt = 0.70, Coef = new[] {
                                   +0.001285249, +0.1608140, +4.074878, -4.868885, +5.194802, +5.391436,  -2.34930,   -15.9320,     +11.682 } },
            new DataTblStruct { WidthIn = 15, MinHeadFt = 0.14, MaxHeadFt = 0.90, Coef = new[] {
                                  -0.005446241, +0.3218920, +3.703519, -1.430430, +2.165814, -10.40607,   +32.1713,    -36.007,     +13.225 } },
            new DataTblStruct { WidthIn = 18, MinHeadFt = 0.16, MaxHeadFt = 1.05, Coef = new[] {
                                  +0.010862620, +0.0051880, +6.702144, -7.621502, +5.159058, +3.082969,  -1.41160,    -3.676,      +1.957 } },
            new DataTblStruct { WidthIn = 21, MinHeadFt = 0.18, MaxHeadFt = 1.25, Coef = new[] {
                                  -0.02750477,  +0.6890560, +4.144363, -1.761823, +1.672703, -0.342789,  +1.64920,    -2.110,      +0.656 } },
            new DataTblStruct { WidthIn = 24, MinHeadFt = 0.20, MaxHeadFt = 1.40, Coef = new[] {
                                  -0.002225281, +0.4208950, +5.930978, -3.470244, +0.746696, +3.182714,  -2.11100,    +0.058,      +0.141 } },
            new DataTblStruct { WidthIn = 27, MinHeadFt = 0.22, MaxHeadFt = 1.60, Coef = new[] {
                                  -0.009705140, +0.3540860, +6.791781, -3.986792, +1.071059, +2.255546,  -1.35300,    -0.005,      +0.084 } },
            new DataTblStruct { WidthIn = 30, MinHeadFt = 0.24, MaxHeadFt = 1.75, Coef = new[] {
                                  -0.200116800, +2.2385340, +2.207354, +1.185735, +0.374370, -0.386049,  +0.28000,    -0.168,      +0.033 } },
            new DataTblStruct { WidthIn = 36, MinHeadFt = 0.25, MaxHeadFt = 2.35, Coef = new[] {
                                  -0.084205270, +1.3599370, +5.845147, -1.647873, +0.509795, +0.413952,  -0.057,      -0.105,      +0.0261 } },
            new DataTblStruct { WidthIn = 42, MinHeadFt = 0.25, MaxHeadFt = 2.74, Coef = new[] {
                                  -0.083333500, +1.4310280, +7.047561, -2.475667, +1.037684, +0.102303,  -0.0446,     -0.035,      +0.008 } },
            new DataTblStruct { WidthIn = 48, MinHeadFt = 0.25, MaxHeadFt = 3.14, Coef = new[] {
                                  -0.053395340, +1.4414520, +7.813287, -2.012471, +0.265820, +0.384576,  -0.0875,     -0.020,      +0.005 } },
            new DataTblStruct { WidthIn = 60, MinHeadFt = 0.25, MaxHeadFt = 3.92, Coef = new[] {
                                  -0.614242800, +4.0075100, +6.591763, -1.186873, +0.318855, +0.215911,  -0.0987,     +0.012,       -0.0 } },
            new DataTblStruct { WidthIn = 72, MinHeadFt = 0.25, MaxHeadFt = 4.70, Coef = new[] {
                                  -0.358481400, +3.4188480, +8.675141, -1.269805, +0.156454, +0.085580,  -0.0048,     -0.005,      +0.001 } }  };


        /// <summary>
        /// This is the number of polynomial terms, with powers 0 through 8 of the head in feet.
        /// Every Coef array must hold at least 9 values, or the loop runs past the end of the
        /// array.
        /// </summary>
        private const int POLY_ORDER = 9;
        #endregion // Data Table and Constants

        #region Private Data

        /// <summary>
        /// Size of flume throat.
        /// </summary>
        private FlumeSizeType FlumeSize { get; set; }


        #endregion // Private Data

        #region Constructor, Properties, and Interface

        /// <summary>
        /// Initializes a new instance of the FlumePB class.
        /// </summary>
        public FlumePB()
        {
            // The device starts unusable. CalculateFlow returns Error until Initialize finds a
            // matching width.
            _isValid        = false;
            FlumeSizeFeet   = 0.0;
            FlumeSize       = FlumeSizeType.FLUME_SZ_NUM;
        }

        /// <summary>
        /// Gets the flume width in feet.
        /// </summary>
        public double FlumeSizeFeet { get; private set; }

        /// <summary>
        /// Flume Type.
        /// </summary>
        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.FlumePalmerBowlus; }
        }

        /// <summary>
        /// Initialize calculation.
        /// Sets the table pointers to the tables corresponding to the user specified nozzle type and size.
        /// </summary>
        /// <param name="argument1">Flume width in inches given the following values are valid (4, 6, 8, 10, 12, 15, 18, 21, 24, 27, 30, 36, 42, 48, 60, 72).</param>
        /// <param name="argument2">Ignored.</param>
        /// <param name="argument3">Ignored.</param>
        /// <param name="argument4">Ignored.</param>
        /// <param name="argument5">Unused.</param>
        /// <returns>Error is returned for invalid size otherwise Success is returned.</returns>
        public override PrimaryDeviceStatusType Initialize(double argument1, double argument2, double argument3, double argument4, double argument5)
        {
            // State is reset before the search, so a failed Initialize leaves the device invalid
            // instead of keeping the size from an earlier successful call.
            _isValid        = false;
            FlumeSizeFeet   = 0.0;
            FlumeSize       = FlumeSizeType.FLUME_SZ_NUM;

            // The loop stops at the first WidthIn that matches. For example, 15 selects row 5. Row
            // order must follow FlumeSizeType, because the enum value is used as the row index.
            for (var szType = 0; szType < (int)FlumeSizeType.FLUME_SZ_NUM; szType++)
            {
                if (CompareFloat(argument1, TABLEDATA[szType].WidthIn))
                {
                    FlumeSize = (FlumeSizeType)szType;
                    FlumeSizeFeet = Unit.Convert(TABLEDATA[szType].WidthIn, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                    _isValid = true;
                    return PrimaryDeviceStatusType.Success;
                }
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>
        /// Get flow based on level in inches and velocity in feet per second.
        /// This device does not utilize a velocity.
        /// </summary>
        /// <param name="flowGallonsPerMinute">Calculated flow returned to caller.</param>
        /// <param name="levelInches">Current channel level in inches.</param>
        /// <param name="velocityFeetPerSecond"></param>
        /// <returns>Returns Error if not initialized correctly. Otherwise, Success is returned.</returns>
        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, double levelInches, double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;

            if (_isValid)
            {
                var mnVal = 0.0;
                var level = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

                // Below the minimum head, the polynomial is not used directly. Flow is
                // interpolated on a straight line from the origin to the polynomial's value at the
                // minimum head, so zero level gives zero flow.
                if (level < TABLEDATA[(int)FlumeSize].MinHeadFt)
                {
                    var polyAtMin = 0.0;

                    for (var order = 0; order < POLY_ORDER; order++)
                    {
                        // The polynomial is evaluated at the minimum head, with the term index as
                        // the power. This value is the upper end of the interpolation line.
                        polyAtMin += (TABLEDATA[(int)FlumeSize].Coef[order] * Math.Pow(TABLEDATA[(int)FlumeSize].MinHeadFt, order));
                    }

                    mnVal = LinearInterpolate(0.0, 0.0, TABLEDATA[(int)FlumeSize].MinHeadFt, polyAtMin, level);
                }
                else
                {
                    // Within the normal range, the level is clamped to the row's maximum head.
                    // Readings above that head give the flow at the maximum.
                    CheckAndCfgLevel(ref level, TABLEDATA[(int)FlumeSize].MinHeadFt, TABLEDATA[(int)FlumeSize].MaxHeadFt);

                    for (var order = 0; order < POLY_ORDER; order++)
                    {
                        // Each term is Coef[i]·h^i. High-order coefficients are large, so clamping
                        // to the maximum head keeps the sum inside its fitted range.
                        mnVal += (TABLEDATA[(int)FlumeSize].Coef[order] * Math.Pow(level, order));
                    }
                }

                // A negative constant term can make the sum slightly negative near the minimum
                // head, so a negative result is forced to zero flow.
                if (mnVal < 0.0)
                {
                    mnVal = 0.0;
                }

                // The polynomial gives flow in cubic feet per second. The caller receives gallons
                // per minute.
                flowGallonsPerMinute = Unit.Convert(mnVal, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>
        /// Gets the max calculated level for currently initialized type.
        /// </summary>
        /// <returns></returns>
        public override double GetMaxLevel()
        {
            // This returns the maximum head in inches, for example 0.25 ft becomes 3 in for the 4
            // in size. It returns 0 when no size is set.
            return IsValid ? Unit.Convert(TABLEDATA[(int)FlumeSize].MaxHeadFt, Unit.UnitType.UM_FT, Unit.UnitType.UM_IN) : 0;
        }

        #endregion // Constructor, Properties, and Interface
    }
}
