using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Weir Contracted Rectangular class
    /// </summary>
    public class WeirCr : PrimaryDeviceBase
    {
        // Constants
        private const double MIN_CREST_LEN_INCHES = 0.0;	// minimum crest length in inches
        /// <summary>
        /// The level is limited to the range from this value up to MaxLevelInches before the flow
        /// is computed.
        /// </summary>
        private const double MIN_LVL_INCHES = 0.0;		// minimum level in inches

        /// <summary>
        /// Default constructor
        /// </summary>
        public WeirCr()
            : base()
        {
            // Initialize the base
            _isValid = false;

            // Initialize this device
            CrestLengthInches = 0.0;
            MaxLevelInches = 0.0;
        }

        /// <summary>
        /// The crest length in inches (Input Argument 1)
        /// </summary>
        public double CrestLengthInches
        {
            get;
            private set;
        }

        /// <summary>
        /// This is a third of the crest length, which keeps the end-contraction term (L - 0.2H)
        /// positive. At H = L/3 the term is about 0.93 L.
        /// </summary>
        private double MaxLevelInches
        {
            get;
            set;
        }

        /// <summary>
        /// The type of primary device for this instance.
        /// </summary>
        public override PrimaryDeviceType Type
        {
            get
            {
                return (PrimaryDeviceType.WeirContractedRectangular);
            }
        }

        /// <summary>
        /// Initializes this instance with the indicated arguments.
        /// Argument 1 is required.
        /// </summary>
        /// <param name="argument1">The crest length in inches.</param>
        /// <param name="argument2">n/u</param>
        /// <param name="argument3">n/u</param>
        /// <param name="argument4">n/u</param>
        /// <param name="argument5">n/u</param>
        public override PrimaryDeviceStatusType Initialize(double argument1, double argument2, double argument3, double argument4, double argument5)
        {
            // The fields are reset first, so a rejected crest length leaves the device invalid.
            _isValid = false;
            CrestLengthInches = 0.0;
            MaxLevelInches = 0.0;

            // The crest length must be strictly positive. Zero or a negative value fails.
            if (argument1 > MIN_CREST_LEN_INCHES)
            {
                CrestLengthInches = argument1;
                MaxLevelInches = CrestLengthInches / 3.0;

                _isValid = true;
                return (PrimaryDeviceStatusType.Success);
            }

            return (PrimaryDeviceStatusType.Error);
        }

        /// <summary>
        /// Calculates the flow for the provided level and velocity.
        /// </summary>
        /// <param name="flowGallonsPerMinute">Output parameter that recieves the flow.</param>
        /// <param name="levelInches">The level in inches.</param>
        /// <param name="velocityFeetPerSecond">The velocity in feet per second. NOT USED</param>
        /// <returns>The status of this call.</returns>
        public override PrimaryDeviceStatusType CalculateFlow(out double flowGallonsPerMinute, double levelInches, double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;
            if (true == IsValid)
            {
                this.CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, MaxLevelInches);

                double levelFt = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                double crestLengthFt = Unit.Convert(CrestLengthInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                // Contracted rectangular weir: Q = 3.33 (L - 0.2H) H^1.5 in ft^3/s. Example: for a
                // 12 in crest at its 4 in maximum, 3.33 x 0.933 x 0.1925 is about 0.598 cfs.
                double flowFt3PS = 3.33 * (crestLengthFt - 0.2 * levelFt) * Math.Pow(levelFt, 1.5);

                // Clamps the result so a negative flow is never reported.
                if (flowFt3PS < 0.0)
                {
                    flowFt3PS = 0.0;
                }

                // The formula gives ft^3/s, and the caller receives gallons per minute.
                flowGallonsPerMinute = Unit.Convert(flowFt3PS, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);

                return (PrimaryDeviceStatusType.Success);
            }

            return (PrimaryDeviceStatusType.Error);
        }

        /// <summary>
        /// Gets the maximum allowable in inches level for this instance.
        /// </summary>
        /// <returns>The maximum level for this instance; zero if it is not valid.</returns>
        public override double GetMaxLevel()
        {
            if (false == IsValid)
            {
                return 0.0;
            }

            return MaxLevelInches;
        }
    }	// End class
}
