using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>Flume H Large Primary Device - ASTM D5242 commonly referred to as ISCO Open Channel Flow Measurement Handbook
    /// (Revised edition, Chapter 4)</summary>
    public class FlumeHL : PrimaryDeviceBase
    {
        #region Constants

        // Flume Limitation - per the ASTM D5242......
        // head limit is 0.02 feet which equals ~0.24 inches.
        private const double HEAD_LIMIT_INCHES = 0.24;

        private const double MIN_LVL_FT = 0.0;

        // number of terms per flume HL equation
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

        /// <summary>Enumerate our look-up table indicies.</summary>
        /// <remarks>
        /// Size of primary device = FLUME_SZ_NUM. itemized for convenience
        /// </remarks>
        private enum FlumeSizeType
        {
            FLUME_SZ_3_0_FT,
            FLUME_SZ_4_0_FT,
            FLUME_SZ_NUM
        };

        /// <summary>
        /// Each row's Coef and Exp arrays must each hold POLY_ORDER entries. The row order must
        /// match FlumeSizeType.
        /// </summary>
        private static readonly DataTblStruct[] TABLEDATA = new DataTblStruct[(int)FlumeSizeType.FLUME_SZ_NUM]
        {
            new DataTblStruct() { SizeInFt = 3.0,
                                Coef = new double[POLY_ORDER] { 0.000373, -0.00046, 1.877055, 3.038756 },
                                Exp = new double[POLY_ORDER] { 0.0, 0.5, 1.5, 2.5 }
                                },
            new DataTblStruct() { SizeInFt = 4.0,
                                Coef = new double[POLY_ORDER] { -0.00422, 0.014891, 2.47817, 3.046828 },
                                Exp = new double[POLY_ORDER] { 0.0, 0.5, 1.5, 2.5 }
                                }
        };

        #endregion Private Data Members

        #region Public Properties

        /// <summary>Returns the flume size as defined by the flume designed for in feet.</summary>
        public Double FlumeSizeFeet { get; private set; }

        /// <summary>Returns the specific equation to utilize based on size</summary>
        private FlumeSizeType FlumeSize { get; set; }

        /// <summary>Returns the type of primary device</summary>
        public override PrimaryDeviceType Type
        {
            get
            {
                return PrimaryDeviceType.FlumeHLarge;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>Creates a new instance of <see cref="FlumeHL"/> class to represent a primary device.</summary>
        public FlumeHL()
        {
            _isValid = false;
            FlumeSizeFeet = 0.0;
            FlumeSize = FlumeSizeType.FLUME_SZ_NUM;
        }

        /// <summary>Validates and initializes the flume device with the specified size in feet.</summary>
        /// <param name="argument1">The size in feet of the flume device.</param>
        /// <param name="argument2">Unused parameter for this primary type.</param>
        /// <param name="argument3">Unused parameter for this primary type.</param>
        ///	<param name="argument4">No parameter for this primary type</param>
        /// <param name="argument5">No parameter for this primary type</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.SUCCESS</c> if successful; otherwise, one of the error <c>PrimaryDeviceStatusType</c>
        /// </returns>
        /// <remarks>HL Flumes come in only 3'0" and 4'0" sizes</remarks>
        public override PrimaryDeviceStatusType Initialize(Double argument1, Double argument2, Double argument3, Double argument4, Double argument5)
        {
            // Clears state first so a rejected call leaves the instance invalid.
            _isValid = false;
            FlumeSizeFeet = 0.0;
            FlumeSize = FlumeSizeType.FLUME_SZ_NUM;

            // Only sizes that match a row are accepted. Any other size returns Error.
            for (int nLoop = 0; nLoop < (int)FlumeSizeType.FLUME_SZ_NUM; ++nLoop)
            {
                if (CompareFloat(argument1, TABLEDATA[nLoop].SizeInFt))
                {
                    FlumeSize = (FlumeSizeType)nLoop;	// found it
                    FlumeSizeFeet = TABLEDATA[nLoop].SizeInFt;

                    _isValid = true;
                    return PrimaryDeviceStatusType.Success;
                }
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>Calculates the flow based on level and velocity.</summary>
        /// <param name="flowGallonsPerMinute">The calculated flow in Gallons per minute.</param>
        /// <param name="levelInches">The level (in inches).</param>
        /// <param name="velocityFeetPerSecond">Unused parameter for this primary device type</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.SUCCESS</c> if the calculation is successful, otherwise, 
        /// one of the error values defined in <c>PrimaryDeviceStatusType</c>
        /// </returns>
        public override PrimaryDeviceStatusType CalculateFlow(out Double flowGallonsPerMinute, Double levelInches, Double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;
            if (_isValid)
            {
                // The level is typically provided to us in inches, but we need it in feet.
                double level = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                // The head is clamped between zero and the flume size in feet.
                CheckAndCfgLevel(ref level, MIN_LVL_FT, TABLEDATA[(int)FlumeSize].SizeInFt);

                // Per the ASTM spec. The head limit is 0.24 inches (0.02 ft), but the calc can be done
                // with any value of level below CHANNEL_HEIGHT feet if over the head limit.
                double headLimit = Unit.Convert(HEAD_LIMIT_INCHES, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

                //  equations change based on if we are below or above head limit
                double Qcfs = 0.0;
                // Below the limit, the series can go negative because of its negative low-order
                // terms. Flow is instead drawn as a straight line from zero flow at zero head to
                // the series value at the limit.
                if (level < headLimit)
                {
                    // Calculate Q at head limit
                    double qLimit = 0.0;
                    for (int nCounter = 0; nCounter < POLY_ORDER; ++nCounter)
                    {
                        qLimit += TABLEDATA[(int)FlumeSize].Coef[nCounter] * Math.Pow(headLimit, TABLEDATA[(int)FlumeSize].Exp[nCounter]);
                    }

                    // now interpolate gpm based on current level
                    Qcfs = LinearInterpolate(MIN_LVL_FT, 0.0, headLimit, qLimit, level);
                }
                else	// do normal calc
                {
                    for (int nCounter = 0; nCounter < POLY_ORDER; ++nCounter)
                    {
                        Qcfs += TABLEDATA[(int)FlumeSize].Coef[nCounter] * Math.Pow(level, TABLEDATA[(int)FlumeSize].Exp[nCounter]);
                    }
                }

                // don't let it go below 0
                if (Qcfs < 0.0)
                {
                    // Clamping guards against the series returning a small negative value.
                    Qcfs = 0.0;
                }

                // convert cubic feet per second to gal/m and return
                flowGallonsPerMinute = Unit.Convert(Qcfs, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>Returns the maximum level possible in inches.</summary>
        /// <returns>
        /// The max level possible in inches; 0 if primary not initialized.
        /// </returns>
        public override Double GetMaxLevel()
        {
            if (IsValid)
            {
                // The maximum level is the flume size converted to inches. For example, 3 ft gives
                // 36 inches.
                return Unit.Convert(TABLEDATA[(int)FlumeSize].SizeInFt, Unit.UnitType.UM_FT, Unit.UnitType.UM_IN);
            }

            return 0.0;
        }
        #endregion Public Methods
    }
}
