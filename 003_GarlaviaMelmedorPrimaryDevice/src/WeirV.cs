using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Weir V class
    /// </summary>
    public class WeirV : PrimaryDeviceBase
    {
        // Constants
        private const double MIN_ANG_DEG = 22.5;	// minimum v-notch angle in degrees
        /// <summary>
        /// The angle limits are inclusive. The Ce and Kh fits are only applied within them.
        /// </summary>
        private const double MAX_ANG_DEG = 120.0;	// maximum v-notch angle in degrees
        private const double MIN_LVL_INCHES = 0.0;	// minimum level in inches
        /// <summary>
        /// This fixed upper limit does not depend on the angle, and GetMaxLevel returns it even
        /// before Initialize.
        /// </summary>
        private const double MAX_LVL_INCHES = 24.0;	// maximum level in inches

        /// <summary>
        /// Default constructor
        /// </summary>
        public WeirV()
            : base()
        {
            // Initialize the base
            _isValid = false;

            // Initialize this device
            NotchAngleDegrees = 0.0;
            // Discharge coefficient from the angle polynomial. At 90 degrees it is about 0.5779.
            CoefE = 0.0;
            // Head correction in feet, added to the level. At 90 degrees it is about 0.0029 ft.
            HeadCorrKFeet = 0.0;
        }

        /// <summary>
        /// The v-notch angle in degrees (Input Argument 1)
        /// </summary>
        public double NotchAngleDegrees
        {
            get;
            private set;
        }

        /// <summary>
        /// The E coefficient derived from the angle
        /// </summary>
        private double CoefE
        {
            get;
            set;
        }

        /// <summary>
        /// The K coefficient derived from the angle
        /// </summary>
        private double HeadCorrKFeet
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
                return (PrimaryDeviceType.WeirVNotch);
            }
        }

        /// <summary>
        /// Initializes this instance with the indicated arguments.
        /// Argument 1 is required.
        /// </summary>
        /// <param name="argument1">The angle of the notch in degrees.</param>
        /// <param name="argument2">n/u</param>
        /// <param name="argument3">n/u</param>
        /// <param name="argument4">n/u</param>
        /// <param name="argument5">n/u</param>
        public override PrimaryDeviceStatusType Initialize(double argument1, double argument2, double argument3, double argument4, double argument5)
        {
            // The fields are reset first, so an angle out of range leaves the device invalid with
            // zero coefficients.
            _isValid = false;
            NotchAngleDegrees = 0.0;

            CoefE = 0.0;
            HeadCorrKFeet = 0.0;

            if (argument1 >= MIN_ANG_DEG && argument1 <= MAX_ANG_DEG)
            {
                NotchAngleDegrees = argument1;

                // The coefficients depend only on the angle, so they are computed once here.
                CoefE = 0.607165052 - (0.000874466963 * NotchAngleDegrees) + (0.00000610393334 * Math.Pow(NotchAngleDegrees, 2.0));
                HeadCorrKFeet = 0.0144902648 - (0.00033955535 * NotchAngleDegrees) + (0.00000329819003 * Math.Pow(NotchAngleDegrees, 2.0))
                    - (0.0000000106215442 * Math.Pow(NotchAngleDegrees, 3.0));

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
                // The level is passed by ref and is limited to between 0 and 24 in before use.
                this.CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, MAX_LVL_INCHES);

                double angleRads = Unit.Convert(NotchAngleDegrees, Unit.UnitType.UM_DEG, Unit.UnitType.UM_RAD);
                double levelFt = Unit.Convert(levelInches, Unit.UnitType.UM_IN, Unit.UnitType.UM_FT);

                double flowFt3PS;
                // Zero level is forced to zero flow, instead of the nonzero value that the head
                // correction alone would give.
                if (levelFt == 0.0)     // Prevent Divide-by-Zero
                {
                    flowFt3PS = 0.0;
                }
                else
                {
                    // Example: at 90 degrees, tan(45) = 1. A 0.5 ft level gives 4.28 x 0.5779 x
                    // 0.5029^2.5, about 0.44 cfs.
                    flowFt3PS = 4.28 * CoefE * Math.Tan(angleRads / 2.0) * Math.Pow(levelFt + HeadCorrKFeet, 2.5);
                }

                // Clamps the result so a negative flow is never reported.
                if (flowFt3PS < 0.0)
                {
                    flowFt3PS = 0.0;
                }

                flowGallonsPerMinute = Unit.Convert(flowFt3PS, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);

                return (PrimaryDeviceStatusType.Success);
            }

            return (PrimaryDeviceStatusType.Error);
        }

        /// <summary>
        /// Gets the maximum allowable level, in inches, for this instance.
        /// </summary>
        /// <returns>The maximum level, in inches, for this instance.</returns>
        public override double GetMaxLevel()
        {
            // Unlike the other weirs, this returns the fixed limit whether or not the device is
            // valid.
            return (MAX_LVL_INCHES);
        }
    }   // End class
}
