using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Leopold-Lagco Flume Class.
    /// </summary>
    public class FlumeLeo : PrimaryDeviceBase
    {
        #region Private Data Types

        /// <summary>
        /// Flume size.
        /// </summary>
        private enum FlumeSizeType
        {
            /// <summary>
            /// Flume size 4 inches
            /// </summary>
            FLUME_SZ_4_IN = 0,

            /// <summary>
            /// Flume size 6 inches
            /// </summary>
            FLUME_SZ_6_IN = 1,

            /// <summary>
            /// Flume size 8 inches
            /// </summary>
            FLUME_SZ_8_IN = 2,

            /// <summary>
            /// Flume size 10 inches
            /// </summary>
            FLUME_SZ_10_IN = 3,

            /// <summary>
            /// Flume size 12 inches
            /// </summary>
            FLUME_SZ_12_FT = 4,

            /// <summary>
            /// Flume size 15 inches
            /// </summary>
            FLUME_SZ_15_FT = 5,

            /// <summary>
            /// Flume size 18 inches
            /// </summary>
            FLUME_SZ_18_FT = 6,

            /// <summary>
            /// Flume size 20 inches
            /// </summary>
            FLUME_SZ_20_FT = 7,

            /// <summary>
            /// Flume size 21 inches
            /// </summary>
            FLUME_SZ_21_FT = 8,

            /// <summary>
            /// Flume size 24 inches
            /// </summary>
            FLUME_SZ_24_FT = 9,

            /// <summary>
            /// Flume size 27 inches
            /// </summary>
            FLUME_SZ_27_FT = 10,

            /// <summary>
            /// Flume size 30 inches
            /// </summary>
            FLUME_SZ_30_FT = 11,

            /// <summary>
            /// Flume size 36 inches
            /// </summary>
            FLUME_SZ_36_FT = 12,

            /// <summary>
            /// Flume size 42 inches
            /// </summary>
            FLUME_SZ_42_FT = 13,

            /// <summary>
            /// Flume size 48 inches
            /// </summary>
            FLUME_SZ_48_FT = 14,

            /// <summary>
            /// Flume size 54 inches
            /// </summary>
            FLUME_SZ_54_FT = 15,

            /// <summary>
            /// Flume size 60 inches
            /// </summary>
            FLUME_SZ_60_FT = 16,

            /// <summary>
            /// Flume size 66 inches
            /// </summary>
            FLUME_SZ_66_FT = 17,

            /// <summary>
            /// Flume size 72 inches
            /// </summary>
            FLUME_SZ_72_FT = 18,

            /// <summary>
            /// Flume size number.
            /// </summary>
            FLUME_SZ_NUM = 19
        }

        #endregion // Private Data Types

        #region Data Table and Constants

        /// <summary>
        /// The data table.
        /// </summary>
        private const int COL_DIAMETER = 0;
        /// <summary>
        /// Column 1 holds the maximum head in feet for each row. Column 0 holds the throat width in
        /// inches, and Initialize matches against that column.
        /// </summary>
        private const int COL_MAXHEAD = 1;

        /// <summary>
        /// The row order must follow FlumeSizeType, because the enum value is used as the row
        /// index. Widths must be unique so that each one selects only one row.
        /// </summary>
        private static readonly double[,] TABLEDATA = new double[,] {
            { 4,  0.24 },       // 4"
            { 6,  0.35 },       // 6"
            { 8,  0.45 },       // 8"
            { 10, 0.60 },       // 10"
            { 12, 0.70 },       // 12"
            { 15, 0.90 },       // 15"
            { 18, 1.05 },       // 18"
            { 20, 1.17 },       // 20"
            { 21, 1.25 },       // 21"
            { 24, 1.40 },       // 24"
            { 27, 1.60 },       // 27"
            { 30, 1.75 },       // 30"
            { 36, 2.10 },       // 36"
            { 42, 2.45 },       // 42"
            { 48, 2.80 },       // 48"
            { 54, 3.15 },       // 54"
            { 60, 3.50 },       // 60"
            { 66, 3.90 },       // 66"
            { 72, 4.10 },       // 72"
        };

        /// <summary>
        /// The lowest level allowed is zero. There is no low-head blend here, because the power law
        /// already gives zero flow at zero head.
        /// </summary>
        private const double MIN_LVL_FT = 0.0;
        #endregion // Data Table and Constants

        #region Private Data

        /// <summary>
        /// Size of flume throat.
        /// </summary>
        private FlumeSizeType FlumeSize { get; set; }


        #endregion // Private Data

        #region Constructor, Properties, and Interface

        /// <summary>
        /// Initializes a new instance of the FlumeLeo class.
        /// </summary>
        public FlumeLeo()
        {
            _isValid        = false;
            DiameterInches  = 0.0;
            FlumeSize       = FlumeSizeType.FLUME_SZ_NUM;
        }

        /// <summary>
        /// Gets the flume throat width (in).
        /// </summary>
        public double DiameterInches { get; private set; }

        /// <summary>
        /// Flume Type.
        /// </summary>
        public override PrimaryDeviceType Type
        {
            get { return PrimaryDeviceType.FlumeLeopoldLagco; }
        }

        /// <summary>
        /// Initialize calculation.
        /// Sets the table pointers to the tables corresponding to the user specified nozzle type and size.
        /// </summary>
        /// <param name="argument1">Flume diameter in inches given the following values are valid (4, 6, 8, 10, 12, 15, 18, 20, 21, 24, 27, 30, 36, 42, 48, 54, 60, 66, 72).</param>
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
            DiameterInches  = 0.0;
            FlumeSize       = FlumeSizeType.FLUME_SZ_NUM;

            // The loop stops at the first width that matches. For example, 12 selects row 4. A
            // width that is not in the table, such as 5, returns Error.
            for (var szType = 0; szType < (int)FlumeSizeType.FLUME_SZ_NUM; szType++)
            {
                if (CompareFloat(TABLEDATA[szType, COL_DIAMETER], argument1))
                {
                    FlumeSize = (FlumeSizeType)szType;
                    DiameterInches = TABLEDATA[szType, COL_DIAMETER];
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
                var    level        = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                // The level is clamped to between 0 and this row's maximum head before the formula
                // is applied. For a 4 in flume, that range is 0 to 0.24 ft.
                CheckAndCfgLevel(ref level, MIN_LVL_FT, TABLEDATA[(int)FlumeSize, COL_MAXHEAD]);

                // The width is stored in inches but the formula needs feet. For example, 12 in
                // becomes 1 ft, so the diameter factor is 1.
                var diameter        = Unit.Convert(TABLEDATA[(int)FlumeSize, COL_DIAMETER], Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                // The formula is Q = 2.407 · D^0.953 · h^1.547, in cubic feet per second. For D =
                // 1 ft and h = 0.5 ft, Q is about 2.407 × 0.342, which is about 0.82 cfs.
                var rate            = (2.407 * (Math.Pow(diameter, 0.953) * Math.Pow(level, 1.547)));

                if (rate < 0.0)
                {
                    rate = 0.0;
                }

                // The formula gives flow in cubic feet per second. The caller receives gallons per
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
            // This returns the maximum head in inches, which is the same upper limit that
            // CalculateFlow clamps to. It returns 0 when no size is set.
            return IsValid ? Unit.Convert(TABLEDATA[(int)FlumeSize, COL_MAXHEAD], Unit.UnitType.UM_FT, Unit.UnitType.UM_IN) : 0;
        }

        #endregion // Constructor, Properties, and Interface
    }
}
