using System;

namespace Garlavia.Melmedor.PrimaryDevice
{
    /// <summary>
    /// Area-velocity primary for a circular pipe. Flow is the wetted circular-segment area times
    /// the measured velocity, so velocity must be supplied.
    /// </summary>
    public class AreaVelCirc : PrimaryDeviceBase
    {
        private const double MIN_DIAMETER_INCHES = 0.0;

        private const double MIN_LVL_INCHES = 0.0;

        /// <summary>
        /// Stays invalid until Initialize accepts a diameter, so every calculation returns Error
        /// before then.
        /// </summary>
        public AreaVelCirc()
        {
            _isValid = false;
            DiameterInches = 0.0;
        }

        public Double DiameterInches { get; private set; }

        /// <summary>Returns the type of primary device</summary>
        public override PrimaryDeviceType Type
        {
            get
            {
                return PrimaryDeviceType.AreaVelocityCircular;
            }
        }

        /// <summary>Initializes this instance.</summary>
        /// <param name="argument1">The primary device diameter in Inches.</param>
        /// <param name="argument2">Unused for this primary type.</param>
        /// <param name="argument3">Unused for this primary type.</param>
        /// <param name="argument4">Unused for this primary type.</param>
        /// <param name="argument5">Unused for this primary type.</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.SUCCESS</c> if successful; otherwise, one of the error Status types
        /// </returns>
        public override PrimaryDeviceStatusType Initialize(Double argument1, Double argument2, Double argument3, Double argument4, Double argument5)
        {
            // Clears state first so a rejected call leaves the instance invalid rather than
            // keeping an earlier diameter.
            _isValid = false;
            DiameterInches = 0.0;

            // The negated form also rejects NaN, because every comparison with NaN is false.
            if (!(argument1 > 0.0))
            {
                return PrimaryDeviceStatusType.Error;
            }

            DiameterInches = argument1;
            _isValid = true;

            return PrimaryDeviceStatusType.Success;
        }

        /// <summary>Calculates the flow based on level and velocity.</summary>
        /// <param name="flowGallonsPerMinute">[out] The calculated flow in Gallons per minute.</param>
        /// <param name="levelInches">The level (in inches).</param>
        /// <param name="velocityFeetPerSecond">The velocity (in feet per second).</param>
        /// <returns>
        /// <c>StatusType.SUCCESS</c> if the calculation is successful, otherwise, one of the error <c>StatusType</c>
        /// </returns>
        public override PrimaryDeviceStatusType CalculateFlow(out Double flowGallonsPerMinute, Double levelInches, Double velocityFeetPerSecond)
        {
            flowGallonsPerMinute = 0.0;
            double areaSquareInches;

            // Area is computed in square inches and the velocity is in feet per second, so the
            // area is converted to square feet before multiplying.
            if (IsValid && CalculateArea(levelInches, out areaSquareInches) == PrimaryDeviceStatusType.Success)
            {
                // convert to cubic ft per second then to gal/m and return
                double flow = Unit.Convert(areaSquareInches, Unit.UnitType.UM_IN2, Unit.UnitType.UM_FT2) * velocityFeetPerSecond;
                flowGallonsPerMinute = Unit.Convert(flow, Unit.UnitType.UM_FT3PS, Unit.UnitType.UM_GPM);
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;
        }

        /// <summary>Calculates the area based on the current level (in inches)</summary>
        /// <param name="levelInches">The level in inches.</param>
        /// <param name="areaSquareInches">The area in square inches.</param>
        /// <returns>
        /// <c>PrimaryDeviceStatusType.Success</c> calculation is successful; otherwise error value.</returns>
        public override PrimaryDeviceStatusType CalculateArea(double levelInches, out double areaSquareInches)
        {
            areaSquareInches = 0.0;	// return value

            if (IsValid)
            {
                // Reset the level as needed to close or part open
                CheckAndCfgLevel(ref levelInches, MIN_LVL_INCHES, DiameterInches);

                // The level is clamped to the range from zero to the diameter first, so the Acos
                // argument stays within -1..1. Theta is the central angle of the wetted segment: 0
                // when empty, pi at half full, 2*pi when full.
                double theta = 2.0 * Math.Acos((1.0 - (2.0 * levelInches / DiameterInches)));
                // Segment area is D^2/8 * (theta - sin theta). For example, D = 12 at level 6
                // gives theta = pi, so the area is 144/8 * pi = 56.55 square inches, which is half
                // the circle.
                areaSquareInches = (DiameterInches * DiameterInches / 8.0) * (theta - Math.Sin(theta));
                return PrimaryDeviceStatusType.Success;
            }

            return PrimaryDeviceStatusType.Error;	// not initialized
        }

        /// <summary>Returns the max level required to complete a full open</summary>
        /// <returns>
        /// <c>int</c> of the max level required to complete a full open; 0 if the object is not initialized.
        /// </returns>
        public override Double GetMaxLevel()
        {
            if (!IsValid)
            {
                return 0.0;
            }

            // A pipe is full at a level equal to its diameter.
            return DiameterInches;
        }
    }
}
