using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>Cut Throat Flume Primary Device</summary>
    public class FlumeCutThroat : PrimaryDeviceBase
    {
        #region Constants

        private const double MIN_LVL_INCHES = 0.0;            // Level is at least 0 inches

        // min. amount of flow returnable from this primary
        private const double MIN_FLOW_CFS = 0.0;

        #endregion Constants

        #region Private Data Members

        // Look-up table indices
        private const int COL_WIDTH = 0;

        private const int COL_LENGTH = 1;

        private const int COL_MAXHEAD = 2;

        private const int COL_K = 3;

        private const int COL_N = 4;

        /// <summary>Size of table for clean looping</summary>
        /// <remarks>
        /// Coded size is FLUME_SZ_NUM, but best design is to have a single file member
        /// defining the data for all series. It is done this way as table provided would
        /// require too much re-work with current structure.
        /// </remarks>
        private enum FlumeSizeType
        {
            FLUME_SZ_1IN_X_18IN,

            FLUME_SZ_2IN_X_18IN,

            FLUME_SZ_2IN_X_36IN,

            FLUME_SZ_3IN_X_54IN,

            FLUME_SZ_4IN_X_18IN,

            FLUME_SZ_4IN_X_36IN,

            FLUME_SZ_6IN_X_54IN,

            FLUME_SZ_8IN_X_18IN,

            FLUME_SZ_8IN_X_36IN,

            FLUME_SZ_12IN_X_54IN,

            FLUME_SZ_12IN_X_108IN,

            FLUME_SZ_16IN_X_36IN,

            FLUME_SZ_24IN_X_54IN,

            FLUME_SZ_24IN_X_108IN,

            FLUME_SZ_48IN_X_108IN,

            FLUME_SZ_72IN_X_108IN,

            FLUME_SZ_NUM,
        }

        /// <summary>Look-up table</summary>
        private static readonly double[,] TABLEDATA = new double[(int)FlumeSizeType.FLUME_SZ_NUM, 5] {
		    {1.0, 18.0, 0.5, 6.1, 2.15},
		    {2.0, 18.0, 0.5, 6.1, 2.15},
		    {2.0, 36.0, 1.0, 4.5, 1.84},
		    {3.0, 54.0, 1.5, 3.98, 1.72},
		    {4.0, 18.0, 0.5, 6.1, 2.15},
		    {4.0, 36.0, 1.0, 4.5, 1.84},
		    {6.0, 54.0, 1.5, 3.98, 1.72},
		    {8.0, 18.0, 0.5, 6.1, 2.15},
		    {8.0, 36.0, 1.0, 4.5, 1.84},
		    {12.0, 54.0, 1.5, 3.98, 1.72},
		    {12.0, 108.0, 2.59, 3.5, 1.56},
		    {16.0, 36.0, 1.0, 4.5, 1.84},
		    {24.0, 54.0, 1.5, 3.98, 1.72},
		    {24.0, 108.0, 2.59, 3.5, 1.56},
		    {48.0, 108.0, 2.59, 3.5, 1.56},
		    {72.0, 108.0, 2.59, 3.5, 1.56}
		};

        #endregion Private Data Members

        #region Public Properties

        /// <summary>Returns the throat width (in inches) of the flume device.</summary>
        public double ThroatWidthInches { get; private set; }

        /// <summary>Returns the throat length (in inches) of the flume device.</summary>
        public double FlumeLengthInches { get; private set; }

        /// <summary>Returns the array size for this flume.</summary>
        private FlumeSizeType FlumeSize { get; set; }

        /// <summary>Returns the type of primary device</summary>
        public override PrimaryDeviceType Type
        {
            get
            {
                return PrimaryDeviceType.FlumeCutThroat;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>Initializes a new instance of the <see cref="FlumeCutThroat"/> class.</summary>
        public FlumeCutThroat()
        {
            _isValid = false;
            ThroatWidthInches = 0.0;
            FlumeLengthInches = 0.0;
            FlumeSize = FlumeSizeType.FLUME_SZ_NUM;
        }

        /// <summary>Validates and Initializes the flume device with the specified dimensions.</summary>
        /// <param name="argument1">The width in inches of the cut throat device.</param>
        /// <param name="argument2">The length in inches of the cut throat device.</param>
        /// <param name="argument3">No parameter for this primary type</param>
        ///	<param name="argument4">No parameter for this primary type</param>
        /// <param name="argument5">No parameter for this primary type</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.SUCCESS</c> if successful; otherwise, one of the error PrimaryDeviceStatusType values
        /// </returns>
        public override PrimaryDeviceStatusType Initialize(Double argument1, Double argument2, Double argument3, Double argument4, Double argument5)
        {
            // Clears state first so a rejected call leaves the instance invalid.
            _isValid = false;
            ThroatWidthInches = 0.0;
            FlumeLengthInches = 0.0;
            FlumeSize = FlumeSizeType.FLUME_SZ_NUM;

            // Loop through our array checking for valid/expected inputs
            for (int nLoop = 0; nLoop < (int)FlumeSizeType.FLUME_SZ_NUM; ++nLoop)
            {
                if (CompareFloat(TABLEDATA[nLoop, COL_WIDTH], argument1) &&
                    CompareFloat(TABLEDATA[nLoop, COL_LENGTH], argument2))
                {
                    FlumeSize = (FlumeSizeType)nLoop;	// found it
                    ThroatWidthInches = TABLEDATA[nLoop, COL_WIDTH];
                    FlumeLengthInches = TABLEDATA[nLoop, COL_LENGTH];

                    // All checks must pass.....
                    _isValid = true;
                    return PrimaryDeviceStatusType.Success;
                }
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>Calculates the flow based on level and velocity.</summary>
        /// <param name="flowGallonsPerMinute">[out] The calculated flow in Gallons per minute.</param>
        /// <param name="levelInches">The level (in inches).</param>
        /// <param name="velocityFeetPerSecond">The velocity (in feet per second).</param>
        /// <returns>
        /// StatusType.SUCCESS if the calculation is successful, otherwise, 
        /// one of the error values defined in <c>StatusType</c></returns>
        public override PrimaryDeviceStatusType CalculateFlow(out Double flowGallonsPerMinute, Double levelInches, Double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;

            // First check if we are valid to process
            if (_isValid)
            {
                // Convert level to feet since we are dealing with cut throat devices sized in inches but that 
                // depend on feet inputs.
                double levelFeet = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

                // Take care of if we exceed our defined limits or are at a limit
                // for our primaries...
                CheckAndCfgLevel(ref levelFeet,
                                         Unit.Convert(MIN_LVL_INCHES, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT),
                                         TABLEDATA[(int)FlumeSize, COL_MAXHEAD]);

                // We can only accept width in feet, so convert to that unit.
                double flumeWidthFeet = Unit.Convert(TABLEDATA[(int)FlumeSize, COL_WIDTH],
                                                    Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

                // Cubic feet (flow) = K (coefficient) * ThroatWidthFeet^ 	1.025 * Level^ n (exponent)
                // this is our standard equation for the cutthroat flumes
                double tempFlow = TABLEDATA[(int)FlumeSize, COL_K] * Math.Pow(flumeWidthFeet, 1.025) *
                                                                        Math.Pow(levelFeet, TABLEDATA[(int)FlumeSize, COL_N]);

                // don't let it go below 0
                if (tempFlow < 0.0)
                {
                    tempFlow = 0.0;
                }

                // convert cubic feet per second to gal/m and return
                flowGallonsPerMinute = Unit.Convert(tempFlow, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);

                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>Returns the max level required to complete a full open</summary>
        /// <returns>
        /// The max level required to complete a full open in inches; 0 if primary not initialized.
        /// </returns>
        public override Double GetMaxLevel()
        {
            if (IsValid)
            {
                // The table head is stored in feet, so it is converted to inches. For example,
                // 2.59 ft gives about 31.1 inches.
                return Unit.Convert(TABLEDATA[(int)FlumeSize, COL_MAXHEAD], Unit.UnitType.UM_FT, Unit.UnitType.UM_IN);
            }

            return 0.0;
        }
        #endregion Public Methods
    }
}
