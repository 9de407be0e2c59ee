using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Weir Trapezoidal (Cipolletti) class
    /// </summary>
    public class WeirTrapCIP : PrimaryDeviceBase
    {
        // Constants
        private const double MIN_CREST_LEN_INCHES = 0.0;	// minimum crest length in inches
        /// <summary>
        /// The level is limited to the range from this value up to MaxLevelInches before the flow
        /// is computed.
        /// </summary>
        private const double MIN_LVL_INCHES = 0.0;		// minimum level in inches
        /// <summary>
        /// Discharge coefficient in Q = K L H^1.5, with L and H in feet and Q in ft^3/s.
        /// </summary>
        private const double K_CONST = 3.367;		// constant value for the flow calculation
        private const double MIN_FLOW_CFS = 0.0;		// minimum flow in ft^3/s

        /// <summary>
        /// Default constructor
        /// </summary>
        public WeirTrapCIP()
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
        /// This is a third of the crest length, and levels above it are limited to this value.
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
                return (PrimaryDeviceType.WeirTrapezoidCipolleti);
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

            // The crest length must be strictly positive.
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

                double crestLengthFt = Unit.Convert(CrestLengthInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);
                double levelFt = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

                // Example: a 24 in (2 ft) crest at a 0.5 ft head gives 3.367 x 2 x 0.3536, about
                // 2.38 cfs.
                double flowFt3PS = K_CONST * crestLengthFt * Math.Pow(levelFt, 1.5);

                // Clamps the result so a negative flow is never reported.
                if (flowFt3PS < MIN_FLOW_CFS)
                {
                    flowFt3PS = MIN_FLOW_CFS;
                }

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
