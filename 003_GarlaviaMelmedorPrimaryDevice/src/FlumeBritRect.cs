using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>Flume British Rect style Primary device operations</summary>
    public class FlumeBritRect : PrimaryDeviceBase
    {
        #region Constants

        /// <summary>
        /// The lower bound of the ratio accepted by Initialize. It equals the first entry of
        /// TABLEDATA.
        /// </summary>
        private const double MIN_RATIO_VAL = 0.1;

        /// <summary>
        /// The upper bound of the ratio accepted by Initialize. It equals the last entry of
        /// TABLEDATA.
        /// </summary>
        private const double MAX_RATIO_VAL = 0.7;

        private const double MIN_THROAT_LEN_IN = 0.0;

        // this value is used so we are not infinity
        private const double MIN_LVL_INCHES = 0.0;

        // this value is the maximum level output
        private const double MAX_LVL_INCHES = 10000000.0;

        // min. amount of flow returnable from this primary
        private const double MIN_FLOW_CFS = 0.0;

        #endregion Constants

        #region Private Data Members

        // Look-up table data
        /// <summary>Indices for look-up table</summary>
        private const int COL_RATIO = 0, COL_TABLECV = 1, TABLE_SZ = 28;

        /// <summary>
        /// Pairs of ratio and Cv, sorted by ascending ratio. The lookup below depends on that
        /// order.
        /// </summary>
        private static readonly double[,] TABLEDATA = new double[TABLE_SZ, 2] {
		    {0.10, 1.0022},
		    {0.15, 1.0051},
		    {0.20, 1.0091},
		    {0.22, 1.0110},
		    {0.24, 1.0132},
		    {0.26, 1.0155},
		    {0.28, 1.0181},
		    {0.30, 1.0209},
		    {0.32, 1.0240},
		    {0.34, 1.0272},
		    {0.36, 1.0308},
		    {0.38, 1.0346},
		    {0.40, 1.0386},
		    {0.42, 1.0430},
		    {0.44, 1.0476},
		    {0.46, 1.0526},
		    {0.48, 1.0579},
		    {0.50, 1.0635},
		    {0.52, 1.0695},
		    {0.54, 1.0760},
		    {0.56, 1.0829},
		    {0.58, 1.0901},
		    {0.60, 1.0980},
		    {0.62, 1.1065},
		    {0.64, 1.1154},
		    {0.66, 1.1253},
		    {0.68, 1.1354},
		    {0.70, 1.1469}
		};

        #endregion Private Data Members

        #region Public Properties

        /// <summary>Returns the throat width (in feet) of the Flume device.</summary>
        public double ThroatWidthFeet { get; private set; }

        /// <summary>Returns the throat legth (in feet) of the flume device.</summary>
        public double ThroatLengthFeet { get; private set; }

        /// <summary>Gets the co-efficient Cv calculated from the specified ratio [0.1 - 0.7].</summary>
        /// <remarks>
        ///	Ratio required is Ht (head inches) / Wt (throat width inches)
        ///	Table values are linearly interpolated.
        /// </remarks>
        private double CoefCv { get; set; }

        /// <summary>Returns the type of primary device</summary>
        public override PrimaryDeviceType Type
        {
            get
            {
                return PrimaryDeviceType.FlumeBritishRectangular;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>Initializes a new instance of the <see cref="FlumeBritRect"/> class that represents the unit of type primary device.</summary>
        public FlumeBritRect()
        {
            _isValid = false;
            ThroatWidthFeet = 0.0;
            ThroatLengthFeet = 0.0;
            CoefCv = 0.0;
        }

        /// <summary>Initializes this instance.</summary>
        /// <param name="argument1">The throat Width (in inches)</param>
        /// <param name="argument2">The head limit value (in inches).</param>
        /// <param name="argument3">The throat length (in inches).</param>
        /// <param name="argument4">Unused parameter for this primary type.</param>
        /// <param name="argument5">Unused parameter for this primary type.</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.SUCCESS</c> if successful; otherwise one of the error <c>PrimaryDeviceStatusType</c>
        /// </returns>
        public override PrimaryDeviceStatusType Initialize(Double argument1, Double argument2, Double argument3, Double argument4, Double argument5)
        {
            // Clears state first so a rejected call leaves the instance invalid.
            _isValid = false;
            ThroatWidthFeet = 0.0;
            ThroatLengthFeet = 0.0;
            CoefCv = 0.0;

            // Head / WidthInches  = number from table
            double Ratio = argument2 / argument1;

            // First thing, based on flume type, check for input ratios...
            if (!(Ratio >= MIN_RATIO_VAL && Ratio <= MAX_RATIO_VAL && argument3 > 0.0))
            {
                // Any ratio outside the table range and any non-positive throat length are
                // rejected. A NaN ratio fails every comparison and is rejected too.
                return PrimaryDeviceStatusType.Error;
            }

            // Set width and throat length to feet
            ThroatWidthFeet = Unit.Convert(argument1, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
            ThroatLengthFeet = Unit.Convert(argument3, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

            int nCounter = 0;
            // Finds the first row whose ratio is not below the input.
            while ((TABLEDATA[nCounter, COL_RATIO] < Ratio) && (nCounter <= TABLE_SZ))
            {
                ++nCounter;
            }

            // Check if we got an exact match
            if (TABLEDATA[nCounter, COL_RATIO] == Ratio)
            {
                CoefCv = TABLEDATA[nCounter, COL_TABLECV];
            }
            else
            {
                // interpolate the coefficient
                double pt1x = TABLEDATA[nCounter - 1, COL_RATIO];
                double pt1y = TABLEDATA[nCounter - 1, COL_TABLECV];
                double pt2x = TABLEDATA[nCounter, COL_RATIO];
                double pt2y = TABLEDATA[nCounter, COL_TABLECV];
                // Straight-line interpolation between the neighbouring rows. For example, a ratio
                // of 0.31 falls between 1.0209 and 1.0240, giving Cv = 1.02245.
                CoefCv = LinearInterpolate(pt1x, pt1y, pt2x, pt2y, Ratio);
            }

            // success
            _isValid = true;
            return PrimaryDeviceStatusType.Success;
        }

        /// <summary>Calculates the flow based on level and velocity.</summary>
        /// <param name="flowGallonsPerMinute">The calculated flow in Gallons per minute.</param>
        /// <param name="levelInches">The level (in inches).</param>
        /// <param name="velocityFeetPerSecond">The velocity (in feet per second).</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.SUCCESS</c> if the calculation is successful, otherwise, one of the error <c>PrimaryDeviceStatusType</c>.
        /// </returns>
        public override PrimaryDeviceStatusType CalculateFlow(out Double flowGallonsPerMinute, Double levelInches, Double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;
            if (_isValid)
            {									// First check if we are valid to process
                // The level is typically provided to us in inches, but we need it in feet.
                CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, MAX_LVL_INCHES);
                double head = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

                // This is the known british rectangular flume equation
                //
                // Q(cfs) = [3.088*Cv(stage/throat ratio)*Cb(length ratio)*b*H(1.5)]  per the ASTM D5540
                //          [3.088*               1.  *Cb(length ratio)*b*H(1.5)]  per the ASTM D1941
                //                                Cb = [1-0.006(length/b)]*[1-0.003(length/H)]**1.5
                //                                          where     length = throat length
                //                                                    b = throat width
                //                                                    H = head
                double flowCfs = 0.0;
                // Required because Cb divides the throat length by the head, so a zero head would
                // divide by zero.
                if (head > 0.0)
                {
                    // coefficient of length ratio
                    double coeffCb = (1.0 - (0.006 * ThroatLengthFeet / ThroatWidthFeet)) * Math.Pow(1.0 - (0.003 * ThroatLengthFeet / head), 1.5);

                    // Width and head are both in feet, so the result is in cubic feet per second.
                    flowCfs = 3.088 * CoefCv * coeffCb * ThroatWidthFeet * Math.Pow(head, 1.5);

                    // make sure we don't drop below min. per our spec.
                    if (!(flowCfs >= 0.0))
                    {
                        // Clamping to zero keeps a negative Cb term from producing a negative
                        // flow.
                        flowCfs = 0.0;
                    }
                }

                // convert Cfs to G/m
                flowGallonsPerMinute = Unit.Convert(flowCfs, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>Returns the max level required to complete a full open</summary>
        /// <returns>
        /// The maximum level output in inches.
        /// </returns>
        public override Double GetMaxLevel()
        {
            // Returns this large fixed cap, not a structural height. It is returned even when the
            // instance is not initialized.
            return MAX_LVL_INCHES;
        }
        #endregion Public Methods
    }
}
