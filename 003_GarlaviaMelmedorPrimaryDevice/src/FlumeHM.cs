using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>Flume H Medium Primary Device</summary>
    /// <remarks>
    /// ASTM D5242 commonly referred to as ISCO Open Channel Flow Measurement Handbook (Revised edition, Appendix 2)
    /// </remarks>
    public class FlumeHM : PrimaryDeviceBase
    {
        #region Constants
        // Flume Limitation - per the ASTM D5242......
        // head limit is 0.02 feet which equals ~0.24 inches.
        private const double HEAD_LIMIT_INCHES = 0.24;

        private const double MIN_LVL_FT = 0.0;

        // number of terms per flume HM equation - all are power equations
        private const int POLY_ORDER = 4;

        #endregion Constants

        #region Private Data Members

        ////////////////////////
        // Flume Look Up Table
        ////////////////////////
        private struct DataTblStruct
        {
            public double SizeInFt { get; set; }

            public double[] Coef { get; set; }

            public double[] Exp { get; set; }
        }

        /// <summary>Enum of our flume look-up index values</summary>
        /// <remarks>FLUME_SZ_NUM is size of table. Pretty sure coding this way is safe.</remarks>
        private enum FlumeSizeType
        {
            FLUME_SZ_0_5_FT,

            FLUME_SZ_0_75_FT,

            FLUME_SZ_1_0_FT,

            FLUME_SZ_1_5_FT,

            FLUME_SZ_2_0_FT,

            FLUME_SZ_2_5_FT,

            FLUME_SZ_3_0_FT,

            FLUME_SZ_4_5_FT,

            FLUME_SZ_NUM
        };

        /// <summary>
        /// The array is sized from FLUME_SZ_NUM, so adding a size requires both a new enum member
        /// and a new row, in the same order. Exponents differ per row, for example 2.6 on the 0.75
        /// ft row.
        /// </summary>
        private static readonly DataTblStruct[] TABLEDATA = new DataTblStruct[(int)FlumeSizeType.FLUME_SZ_NUM]
        {
            new DataTblStruct() { SizeInFt = 0.5,
                                Coef = new double[POLY_ORDER] { 0.000112, -0.00195, 0.167309, 1.62001 },
                                Exp = new double[POLY_ORDER] { 0.0, 0.5, 1.5, 2.5 }
                                },
            new DataTblStruct() { SizeInFt = 0.75,
                                Coef = new double[POLY_ORDER] { 0.000522, -0.00602, 0.308582, 1.615606 },
                                Exp = new double[POLY_ORDER] { 0.0, 0.5, 1.5, 2.6 } },
            new DataTblStruct() { SizeInFt = 1.0,
                                Coef = new double[POLY_ORDER] { 0.000207, -0.00523, 0.274445, 1.691257 },
                                Exp = new double[POLY_ORDER] { 0.0, 0.5, 1.4, 2.5 } },
            new DataTblStruct() { SizeInFt = 1.5,
                                Coef = new double[POLY_ORDER] { -0.00014, -0.00141, 0.474778, 1.63086 },
                                Exp = new double[POLY_ORDER] { 0.0, 0.5, 1.5, 2.5 } },
            new DataTblStruct() { SizeInFt = 2.0,
                                Coef = new double[POLY_ORDER] { 0.000787, -0.01082, 0.745962, 1.511207 },
                                Exp = new double[POLY_ORDER] { 0.0, 0.5, 1.5, 2.6 } },
            new DataTblStruct() { SizeInFt = 2.5,
                                Coef = new double[POLY_ORDER] { 0.001499, -0.01992, 0.727294, 1.698273 },
                                Exp = new double[POLY_ORDER] { 0.0, 0.4, 1.4, 2.5 } },
            new DataTblStruct() { SizeInFt = 3.0,
                                Coef = new double[POLY_ORDER] { -0.00036, -0.00228, 0.95356, 1.614733 },
                                Exp = new double[POLY_ORDER] { 0.0, 0.4, 1.5, 2.5 } },
            new DataTblStruct() { SizeInFt = 4.5,
                                Coef = new double[POLY_ORDER] { 0.000752, -0.00261, 1.419935, 1.615803 },
                                Exp = new double[POLY_ORDER] { 0.0, 0.1, 1.5, 2.5 } }
        };

        #endregion Private Data Members

        #region Public Properties

        /// <summary>Returns the size of the flume as defined by the primary device (in feet)</summary>
        public Double FlumeSizeFeet { get; private set; }

        /// <summary>Returns the specific equation to utilize based on size</summary>
        private FlumeSizeType FlumeSize { get; set; }

        /// <summary>Returns the type of primary device</summary>
        public override PrimaryDeviceType Type
        {
            get
            {
                return PrimaryDeviceType.FlumeHMedium;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>Creates a new instance of <see cref="FlumeHM"/> to represent a medium HM primary device.</summary>
        public FlumeHM()
        {
            _isValid = false;
            FlumeSizeFeet = 0.0;
            FlumeSize = FlumeSizeType.FLUME_SZ_NUM;
        }

        /// <summary>Validates and Initializes the flume device with the specified size in feet.</summary>
        /// <param name="argument1">The size in feet of the flume device</param>
        /// <param name="argument2">Unused parameter for this primary type.</param>
        /// <param name="argument3">Unused parameter for this primary type.</param>
        ///	<param name="argument4">No parameter for this primary type</param>
        /// <param name="argument5">No parameter for this primary type</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.SUCCESS</c> if successful; otherwise, one of the error PrimaryDeviceStatusType values
        /// </returns>
        public override PrimaryDeviceStatusType Initialize(Double argument1, Double argument2, Double argument3, Double argument4, Double argument5)
        {
            // Clears state first so a rejected call leaves the instance invalid.
            _isValid = false;
            FlumeSizeFeet = 0.0;
            FlumeSize = FlumeSizeType.FLUME_SZ_NUM;

            // Loop through our array checking for valid/expected inputs
            for (int nLoop = 0; nLoop < (int)FlumeSizeType.FLUME_SZ_NUM; ++nLoop)
            {
                // Does the flume size match....if yes, then we are good.
                if (CompareFloat(argument1, TABLEDATA[nLoop].SizeInFt))
                {
                    FlumeSize = (FlumeSizeType)nLoop;	// found it
                    FlumeSizeFeet = TABLEDATA[nLoop].SizeInFt;

                    // All checks are fine.....
                    _isValid = true;
                    return PrimaryDeviceStatusType.Success;
                }
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>Calculates the flow based on level and velocity.</summary>
        /// <param name="flowGallonsPerMinute">The calculated flow in Gallons per minute.</param>
        /// <param name="levelInches">The level (in inches).</param>
        /// <param name="velocityFeetPerSecond">Unused parameter for this primary type.</param>
        /// <returns>StatusType.SUCCESS if the calculation is successful, otherwise, one of the error values defined in <c>StatusType</c></returns>
        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, Double levelInches, Double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;

            // First check if we are valid to process
            if (_isValid)
            {
                // The level is typically provided to us in inches, but we need it in feet.
                double level = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                // The head is clamped between zero and the flume size in feet, so the series is
                // never evaluated at a negative base.
                CheckAndCfgLevel(ref level, MIN_LVL_FT, TABLEDATA[(int)FlumeSize].SizeInFt);

                // Per the ASTM spec. The HM head limit is 0.24 inches (0.02 ft), but the calc can be done
                // with any value of level below CHANNEL_HEIGHT feet if over the head limit.
                double headLimit = Unit.Convert(HEAD_LIMIT_INCHES, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

                // Since the HM equations change based on if we are below or above head limit
                double Qcfs = 0.0;
                // Below the limit, flow is interpolated linearly from zero instead of using the
                // series, whose negative terms could otherwise dominate near zero head.
                if (level < headLimit)
                {
                    // Calculate Q at head limit
                    double qLimit = 0.0;
                    for (int nCounter = 0; nCounter < POLY_ORDER; ++nCounter)
                    {
                        qLimit += TABLEDATA[(int)FlumeSize].Coef[nCounter] * Math.Pow(headLimit, TABLEDATA[(int)FlumeSize].Exp[nCounter]);
                    }

                    // now interpolate q based on current level
                    Qcfs = LinearInterpolate(MIN_LVL_FT, 0.0, headLimit, qLimit, level);
                }
                else
                {
                    // do normal calc
                    for (int nCounter = 0; nCounter < POLY_ORDER; ++nCounter)
                    {
                        // Each term is Coef[i] * head^Exp[i], and the sum is in cubic feet per
                        // second.
                        Qcfs += TABLEDATA[(int)FlumeSize].Coef[nCounter] * Math.Pow(level, TABLEDATA[(int)FlumeSize].Exp[nCounter]);
                    }
                }

                // Don't let it below 0.
                if (Qcfs < 0.0)
                {
                    // Clamping guards against the series returning a small negative value.
                    Qcfs = 0.0;
                }

                // convert Cfs to G/m
                flowGallonsPerMinute = Unit.Convert(Qcfs, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>Returns the max level required to complete a full open</summary>
        /// <returns>
        /// <c>int</c> of the max level required to complete a full open; 0 if the object is not initialized.
        /// </returns>
        public override Double GetMaxLevel()
        {
            if (IsValid)
            {
                // The maximum level is the flume size converted to inches. For example, 4.5 ft
                // gives 54 inches.
                return Unit.Convert(TABLEDATA[(int)FlumeSize].SizeInFt, Unit.UnitType.UM_FT, Unit.UnitType.UM_IN);
            }

            return 0.0;
        }
        #endregion Public Methods
    }
}
