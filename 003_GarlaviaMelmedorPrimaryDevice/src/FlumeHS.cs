using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Flume H/HS.
    /// </summary>
    public class FlumeHS : PrimaryDeviceBase
    {
        #region Private Data Types

        /// <summary>
        /// Flume size.
        /// </summary>
        private enum FlumeSizeType
        {
            /// <summary>
            /// Flume size 0.4 ft
            /// </summary>
            FLUME_SZ_0_4_FT = 0,

            /// <summary>
            /// Flume size 0.6 ft
            /// </summary>
            FLUME_SZ_0_6_FT,

            /// <summary>
            /// Flume size 0.8 ft
            /// </summary>
            FLUME_SZ_0_8_FT,

            /// <summary>
            /// Flume size 1.0 ft
            /// </summary>
            FLUME_SZ_1_0_FT,

            /// <summary>
            /// Flume size number
            /// </summary>
            FLUME_SZ_NUM
        }

        /// <summary>
        /// Data table.
        /// </summary>
        private struct DataTblStruct
        {
            /// <summary>
            /// Gets or sets a value indicating the size of the flum in feet.
            /// </summary>
            public double SizeInFt { get; set; }

            /// <summary>
            /// Gets or sets a value indicating the list of coefficients.
            /// </summary>
            public double[] Coef { get; set; }

            /// <summary>
            /// Gets or sets a value indicating the list of exponents.
            /// </summary>
            public double[] Exp { get; set; }
        }


        #endregion // Private Data Types

        #region Data Table and Constants

        /// <summary>
        /// The data table.
        /// </summary>
        private static readonly DataTblStruct[] TABLEDATA = new[] {
            new DataTblStruct
            {
                // Each entry holds one throat size in feet plus four coefficient/exponent pairs.
                // Initialize matches sizes against SizeInFt, so each value must be unique, and the
                // row order must follow FlumeSizeType because the enum value is used as the row
                // index.
                SizeInFt  = 0.4,
                Coef      = new[] { 0.000109, -0.001305, 0.0732846, 0.6645462 },
                Exp       = new[] { 0.0, 0.5, 1.5, 2.5}
            },
            new DataTblStruct
            {
                SizeInFt  = 0.6,
                Coef      = new[] { -0.000037, -0.000430, 0.1031140, 0.6536600 },
                Exp       = new[] { 0.0, 0.5, 1.5, 2.5}
            },
            new DataTblStruct
            {
                SizeInFt  = 0.8,
                Coef      = new[] { -0.000250, 0.000955, 0.128973, 0.6627820 },
                Exp       = new[] { 0.0, 0.5, 1.5, 2.5}
            },
            new DataTblStruct
            {
                SizeInFt  = 1.0,
                Coef      = new[] { -0.000047, -0.000870, 0.1779190, 0.6433310 },
                Exp       = new[] { 0.0, 0.5, 1.5, 2.5}
            },
        };

        /// <summary>
        /// This head is given in inches and converted to feet before use. Below it, flow is taken
        /// on a straight line from zero up to the polynomial value at this head, not from the
        /// polynomial itself. At 0.24 in that head is 0.02 ft.
        /// </summary>
        private const double HEAD_LIMIT_INCHES = 0.24;

        private const double MIN_LVL_FT = 0.0;
        /// <summary>
        /// This is the number of terms summed from Coef and Exp. Every row must have at least this
        /// many entries in each array, or the loop runs past the end of the array.
        /// </summary>
        private const int POLY_ORDER = 4;
        #endregion // Data Table and Constants

        #region Private Data

        /// <summary>
        /// Size of flume throat.
        /// </summary>
        private FlumeSizeType FlumeSize { get; set; }

        #endregion // Private Data

        #region Constructor, Properties, and Interface

        /// <summary>
        /// Initializes a new instance of the FlumeHS class.
        /// </summary>
        public FlumeHS()
        {
            // The device starts unusable. CalculateFlow returns Error until Initialize finds a
            // matching size.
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
            get { return PrimaryDeviceType.FlumeHSmall; }
        }

        /// <summary>
        /// Initialize calculation.
        /// Sets the table pointers to the tables corresponding to the user specified nozzle type and size.
        /// </summary>
        /// <param name="argument1">Flume size in feet given the following values are valid (0.4, 0.6, 0.8, 1.0).</param>
        /// <param name="argument2">Ignored.</param>
        /// <param name="argument3">Ignored.</param>
        /// <param name="argument4">Unused.</param>
        /// <param name="argument5">Unused.</param>
        /// <returns>Error is returned for invalid size otherwise Success is returned.</returns>
        public override PrimaryDeviceStatusType Initialize(double argument1, double argument2, double argument3, double argument4, double argument5)
        {
            // State is reset before the search, so a failed Initialize leaves the device invalid
            // instead of keeping the size from an earlier successful call.
            _isValid        = false;
            FlumeSizeFeet   = 0.0;
            FlumeSize       = FlumeSizeType.FLUME_SZ_NUM;

            // The loop stops at the first row whose size matches. For example, 0.6 selects row 1.
            // A value that matches no row, such as 0.5, returns Error.
            for (var flmSz = 0; flmSz < (int)FlumeSizeType.FLUME_SZ_NUM; flmSz++)
            {
                // The match goes through CompareFloat instead of ==, so the size is matched with
                // that helper's tolerance rather than by exact binary equality.
                if (CompareFloat(argument1, TABLEDATA[flmSz].SizeInFt))
                {
                    FlumeSize = (FlumeSizeType)flmSz;
                    FlumeSizeFeet = TABLEDATA[flmSz].SizeInFt;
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
                // The table is in feet, so the level is converted first. The level is then clamped
                // between 0 and the throat size, so the table size also serves as the maximum
                // head.
                var    level    = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                CheckAndCfgLevel(ref level, MIN_LVL_FT, TABLEDATA[(int)FlumeSize].SizeInFt);

                var headLimit   = Unit.Convert(HEAD_LIMIT_INCHES, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                var rate        = 0.0;

                // Near zero head, the constant term alone would give a nonzero flow (for example,
                // 0.000109 for 0.4 ft). The straight line from the origin makes zero level give
                // zero flow.
                if (level < headLimit)
                {
                    var mnVal = 0.0;

                    for (var order = 0; order < POLY_ORDER; order++)
                    {
                        // The polynomial is evaluated once at the head limit so that the straight
                        // line meets the polynomial curve at that head.
                        mnVal += (TABLEDATA[(int)FlumeSize].Coef[order] * Math.Pow(headLimit, TABLEDATA[(int)FlumeSize].Exp[order]));
                    }

                    rate = LinearInterpolate(0.0, 0.0, headLimit, mnVal, level);
                }
                else
                {
                    for (var order = 0; order < POLY_ORDER; order++)
                    {
                        rate += (TABLEDATA[(int)FlumeSize].Coef[order] * Math.Pow(level, TABLEDATA[(int)FlumeSize].Exp[order]));
                    }
                }

                // Small negative coefficients can push the sum below zero near the low end, so a
                // negative result is forced to zero flow.
                if (rate < 0.0)
                {
                    rate = 0.0;
                }

                // The table gives flow in cubic feet per second. The caller receives gallons per
                // minute.
                flowGallonsPerMinute = Unit.Convert(rate, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);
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
            // This returns the throat size in inches, which is the same upper limit that
            // CalculateFlow clamps to. It returns 0 when no size is set.
            return IsValid ? Unit.Convert(TABLEDATA[(int)FlumeSize].SizeInFt, Unit.UnitType.UM_FT, Unit.UnitType.UM_IN) : 0;
        }

        #endregion // Constructor, Properties, and Interface
    }
}
