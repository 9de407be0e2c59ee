using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Parshall Flume Class.
    /// </summary>
    public class FlumePar : PrimaryDeviceBase
    {
        #region Private Data Types

        /// <summary>
        /// Throat size.
        /// </summary>
        private enum ThroatSizeType
        {
            /// <summary>
            /// Throat size 1 inch
            /// </summary>
            THROAT_SZ_1_IN = 0,

            /// <summary>
            /// Throat size 2 inches
            /// </summary>
            THROAT_SZ_2_IN,

            /// <summary>
            /// Throat size 3 inches
            /// </summary>
            THROAT_SZ_3_IN,

            /// <summary>
            /// Throat size 6 inches
            /// </summary>
            THROAT_SZ_6_IN,

            /// <summary>
            /// Throat size 9 inches
            /// </summary>
            THROAT_SZ_9_IN,

            /// <summary>
            /// Throat size 12 inches
            /// </summary>
            THROAT_SZ_12_FT,

            /// <summary>
            /// Throat size 18 inches
            /// </summary>
            THROAT_SZ_18_FT,

            /// <summary>
            /// Throat size 24 inches
            /// </summary>
            THROAT_SZ_24_FT,

            /// <summary>
            /// Throat size 30 inches
            /// </summary>
            THROAT_SZ_30_FT,

            /// <summary>
            /// Throat size 36 inches
            /// </summary>
            THROAT_SZ_36_FT,

            /// <summary>
            /// Throat size 48 inches
            /// </summary>
            THROAT_SZ_48_FT,

            /// <summary>
            /// Throat size 60 inches
            /// </summary>
            THROAT_SZ_60_FT,

            /// <summary>
            /// Throat size 72 inches
            /// </summary>
            THROAT_SZ_72_FT,

            /// <summary>
            /// Throat size 84 inches
            /// </summary>
            THROAT_SZ_84_FT,

            /// <summary>
            /// Throat size 96 inches
            /// </summary>
            THROAT_SZ_96_FT,

            /// <summary>
            /// Throat size 108 inches
            /// </summary>
            THROAT_SZ_108_FT,

            /// <summary>
            /// Throat size 120 inches
            /// </summary>
            THROAT_SZ_120_FT,

            /// <summary>
            /// Throat size 144 inches
            /// </summary>
            THROAT_SZ_144_FT,

            /// <summary>
            /// Throat size 180 inches
            /// </summary>
            THROAT_SZ_180_FT,

            /// <summary>
            /// Throat size 240 inches
            /// </summary>
            THROAT_SZ_240_FT,

            /// <summary>
            /// Throat size 300 inches
            /// </summary>
            THROAT_SZ_300_FT,

            /// <summary>
            /// Throat size 360 inches
            /// </summary>
            THROAT_SZ_360_FT,

            /// <summary>
            /// Throat size 480 inches
            /// </summary>
            THROAT_SZ_480_FT,

            /// <summary>
            /// Throat size 600 inches
            /// </summary>
            THROAT_SZ_600_FT,

            /// <summary>
            /// Throat size number
            /// </summary>
            THROAT_SZ_NUM
        }
        #endregion // Private Data Types

        #region Data Table

        /// <summary>
        /// The data table.
        /// </summary>
        private const int COL_THROATWIDTH   = 0;
        /// <summary>
        /// The columns are laid out as follows. Column 0 is the width in inches, which Initialize
        /// matches. Column 1 is K and column 2 is n, used in Q = K·h^n. Columns 3 and 4 are the
        /// minimum and maximum head, both in feet.
        /// </summary>
        private const int COL_K             = 1;
        /// <summary>
        /// Column 2 holds the exponent n. For example, a 6 in throat uses 1.58.
        /// </summary>
        private const int COL_N             = 2;
        /// <summary>
        /// Column 3 holds the minimum head. Below this head, flow is interpolated linearly down to
        /// zero instead of using the power law.
        /// </summary>
        private const int COL_MINHEAD       = 3;
        /// <summary>
        /// Column 4 holds the maximum head. Levels above it are clamped, and GetMaxLevel reports
        /// this value.
        /// </summary>
        private const int COL_MAXHEAD       = 4;

        /// <summary>
        /// The row order must follow ThroatSizeType, because the enum value is used as the row
        /// index. Widths must be unique.
        /// </summary>
        private static readonly double[,] TABLEDATA = new double[,] {
            { 1,      0.338,  1.55,     0.05,   0.69    },    // 1"
            { 2,      0.676,  1.55,     0.05,   0.79    },    // 2"
            { 3,      0.992,  1.55,     0.05,   1.09    },    // 3"
            { 6,      2.06,   1.58,     0.10,   1.29    },    // 6"
            { 9,      3.07,   1.53,     0.10,   1.59    },    // 9"
            { 12,     3.95,   1.55,     0.20,   2.50    },    // 12"
            { 18,     6.00,   1.538,    0.20,   2.50    },    // 18"
            { 24,     8.00,   1.55,     0.20,   2.50    },    // 24"
            { 30,     10.0,   1.55869,  0.20,   2.50    },    // 30"
            { 36,     12.0,   1.566,    0.20,   2.50    },    // 36"
            { 48,     16.0,   1.578,    0.20,   2.50    },    // 48"
            { 60,     20.0,   1.587,    0.25,   2.50    },    // 60"
            { 72,     24.0,   1.595,    0.25,   2.50    },    // 72"
            { 84,     28.0,   1.601,    0.30,   2.50    },    // 84"
            { 96,     32.0,   1.607,    0.30,   2.50    },    // 96"
            { 108,    36.0,   1.611,    0.30,   2.50    },    // 108"
            { 120,    39.38,  1.60,     0.10,   5.09    },    // 120"
            { 144,    46.75,  1.60,     0.10,   5.09    },    // 144"
            { 180,    57.81,  1.60,     0.30,   6.09    },    // 180"
            { 240,    76.25,  1.60,     0.30,   6.09    },    // 240"
            { 300,    94.69,  1.60,     0.30,   6.09    },    // 300"
            { 360,    113.13, 1.60,     0.30,   6.09    },    // 360"
            { 480,    150.00, 1.60,     0.30,   6.09    },    // 480"
            { 600,    186.88, 1.60,     0.30,   6.09    }     // 600"
        };
        #endregion // Data Table

        #region Private Data

        /// <summary>
        /// Size of flume throat.
        /// </summary>
        private ThroatSizeType FlumeSize { get; set; }

        #endregion // Private Data

        #region Constructor, Properties, and Interface

        /// <summary>
        /// Initializes a new instance of the FlumePar class.
        /// </summary>
        public FlumePar()
        {
            // The device starts unusable. CalculateFlow returns Error until Initialize finds a
            // matching width.
            _isValid        = false;
            ThroatWidthInches = 0.0;
            FlumeSize       = ThroatSizeType.THROAT_SZ_NUM;
        }

        /// <summary>
        /// Gets the flume throat width (in).
        /// </summary>
        public double ThroatWidthInches { get; private set; }

        /// <summary>
        /// Flume Type.
        /// </summary>
        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.FlumeParshall; }
        }

        /// <summary>
        /// Initialize calculation.
        /// Sets the table pointers to the tables corresponding to the user specified nozzle type and size.
        /// </summary>
        /// <param name="argument1">Flume size throat width given the following values are valid (1, 2, 3, 6, 9, 12, 18, 24, 30, 36, 48, 60, 72, 84, 96, 108, 120, 144, 180, 240, 300, 360, 480 and 600).</param>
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
            ThroatWidthInches = 0.0;
            FlumeSize       = ThroatSizeType.THROAT_SZ_NUM;

            // The loop stops at the first width that matches. For example, 12 selects row 5. A
            // width that is not in the table returns Error.
            for (var throatSz = 0; throatSz < (int)ThroatSizeType.THROAT_SZ_NUM; throatSz++)
            {
                if (CompareFloat(TABLEDATA[throatSz, COL_THROATWIDTH], argument1))
                {
                    FlumeSize = (ThroatSizeType)throatSz;
                    ThroatWidthInches = TABLEDATA[throatSz, COL_THROATWIDTH];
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
                var rate = 0.0;
                var level = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

                // Below the minimum head, the power law is replaced by a straight line from the
                // origin to its value at the minimum. This makes zero level give zero flow.
                if (level < TABLEDATA[(int)FlumeSize, COL_MINHEAD])
                {
                    // head is below minimum head level for this flume
                    // calculate point 0 for interpolation
                    var pt0A = TABLEDATA[(int)FlumeSize, COL_MINHEAD];
                    // This is the flow at the minimum head. For a 12 in throat, 3.95 × 0.20^1.55
                    // is about 0.32 cfs.
                    var pt0F = TABLEDATA[(int)FlumeSize, COL_K] * Math.Pow(TABLEDATA[(int)FlumeSize, COL_MINHEAD], TABLEDATA[(int)FlumeSize, COL_N]);

                    // interpolate
                    rate = LinearInterpolate(0.0, 0.0, pt0A, pt0F, level);
                }
                else
                {
                    // head is in normal range
                    CheckAndCfgLevel(ref level, TABLEDATA[(int)FlumeSize, COL_MINHEAD], TABLEDATA[(int)FlumeSize, COL_MAXHEAD]);
                    // The level was already clamped to the row's minimum and maximum head above.
                    // Readings over the maximum therefore give the flow at the maximum head.
                    rate = TABLEDATA[(int)FlumeSize, COL_K] * Math.Pow(level, TABLEDATA[(int)FlumeSize, COL_N]);
                }

                // Only a negative level can produce a negative result here, through the
                // interpolation. Such a result is forced to zero flow.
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
            // This returns the maximum head in inches, for example 2.50 ft becomes 30 in. It
            // returns 0 when no size is set.
            return IsValid ? Unit.Convert(TABLEDATA[(int)FlumeSize, COL_MAXHEAD], Unit.UnitType.UM_FT, Unit.UnitType.UM_IN) : 0;
        }

        #endregion // Constructor, Properties, and Interface
    }
}
